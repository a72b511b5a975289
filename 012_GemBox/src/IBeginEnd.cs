/// <summary>
/// Contract of a Begin call paired with a matching End call.
/// </summary>
internal interface IBeginEnd
{
    void Begin();

    void End();
}

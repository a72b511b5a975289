/// <summary>
/// Single Finish call that takes no parameters and returns nothing.
/// </summary>
internal interface IResettable
{
    void Finish();
}

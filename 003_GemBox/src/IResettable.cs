/// <summary>
/// Extends IStreamCursor2 with Reset2, a second reset entry point.
/// </summary>
internal interface IResettable : IStreamCursor2
{
    void Reset2();
}

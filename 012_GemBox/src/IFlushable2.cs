/// <summary>
/// Exposes a single parameterless Flush operation for implementers to provide.
/// </summary>
internal interface IFlushable2
{
    void Flush();
}

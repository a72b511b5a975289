/// <summary>
/// Single-method contract for objects that support a Flush call.
/// </summary>
internal interface IFlushable
{
    void Flush();
}

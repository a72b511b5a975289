/// <summary>
/// Passes the ByteSource, cast to ushort, to the CodeBase constructor.
/// </summary>
internal sealed class CodeValue : CodeBase
{
    internal CodeValue(ByteSource value) : base((ushort)value)
    {
    }
}

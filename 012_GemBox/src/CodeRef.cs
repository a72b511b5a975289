/*
 * Wraps a ValueSource as a tag identifier by casting its value to ushort.
 */
using Dr = TiffTagId;

internal sealed class CodeRef : Dr
{
    internal CodeRef(ValueSource source) : base((ushort)source)
    {
    }
}

/*
 * Reads an element's 16-bit tag and 32-bit length. For tag 0x09 it returns a RejectingPolicy
 * without calling the reader; otherwise it passes tag, data, stream and the end position (start
 * plus length) to the supplied reader.
 */
using System;

internal static class TypedElementReader
{
    public static StreamFilterBase ReadElement( BigEndianReader stream,  long position,  EffectContext data,
        Func<ushort,  EffectContext,  BigEndianReader,  long, StreamFilterBase> reader)
    {
        ushort tag = stream.ReadEnumUInt16();
        uint length = stream.ReadUInt32Value();
        if (tag == 0x09)
        {
            return new RejectingPolicy();
        }

        return reader.Invoke(tag, data, stream, position + length);
    }
}

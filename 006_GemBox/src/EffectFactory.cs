/*
 * Seeks the reader to offset and reads a 16-bit value there. A value of 1 hands the same stream
 * and the original offset to TypedElementReader, while any other value yields a RejectingPolicy.
 */
using System;
using System.IO;

internal static class EffectFactory
{
    public static StreamFilterBase LoadChunk(BigEndianReader s, long offset, EffectContext tls, Func<ushort, EffectContext, BigEndianReader, long, StreamFilterBase> decompressXref)
    {
        s.SeekTo(offset, SeekOrigin.Begin);
        StreamFilterBase result;
        if (s.ReadEnumUInt16() == 1)
        {
            result = TypedElementReader.ReadElement(s, offset, tls, decompressXref);
        }
        else
        {
            result = new RejectingPolicy();
        }
        return result;
    }
}

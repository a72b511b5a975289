/*
 * Seeks to offset b and reads a 16-bit tag. A tag of 1 hands the reader and all arguments to
 * StageReader; any other tag yields an EmptyObject.
 */
using System;
using System.IO;

internal static class InlineReader
{
    public static LayoutStage ReadInline(BigEndianReader a, long b, EffectContext c, Func<ushort, EffectContext, BigEndianReader, long, LayoutStage> d)
    {
        a.SeekTo(b, SeekOrigin.Begin);

        if (a.ReadEnumUInt16() == 1u)
        {
            LayoutStage stage = StageReader.Read(a, b, c, d);
            return stage;
        }

        return new EmptyObject();
    }
}

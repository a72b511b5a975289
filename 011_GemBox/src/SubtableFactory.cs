/*
 * Reads a format and an extension offset; format 9 yields a SkipRenderer, and other formats go to
 * createSubtable at offset plus extension offset.
 */
using System;

static class SubtableFactory
{
    public static FillRendererBase CreateSubtable(BinaryStreamReader reader, long offset, LoadOptions2 options, Func<ushort, LoadOptions2, BinaryStreamReader, long, FillRendererBase> createSubtable)
    {
        var format = reader.bkqc();
        var extensionOffset = reader.bkql();
        if (format == 9)
            return new SkipRenderer();
        return createSubtable(format, options, reader, offset + extensionOffset);
    }
}

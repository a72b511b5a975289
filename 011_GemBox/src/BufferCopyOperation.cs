/*
 * Stores the settings, byte buffer and output stream passed in, and flattens a source's pixel rows
 * into one contiguous byte span by reinterpreting each row as raw bytes and writing the rows back
 * to back.
 */
using System;
using System.Runtime.InteropServices;

internal sealed partial class BufferCopyOperation : ctp
{
    public BufferCopyOperation(
        FilterContext imageProcessingConfiguration,
        bwm metadata,
        int width,
        int height,
        byte[] byteBuffer,
        dia outputStream)
        : base(metadata, width, height, fnx.None)
    {
        this.atcr = imageProcessingConfiguration;
        this.atcs = byteBuffer;
        this.atct = outputStream;
    }

    /// <summary>
    /// Rows are copied for indexes from 0 up to xuo() with no padding between them, so rows of 12
    /// bytes land at offsets 0, 12 and 24; a target shorter than the total byte length makes Slice
    /// or CopyTo throw.
    /// </summary>
    private static void WritePixelData(Span<byte> targetBuffer, PixelRowSource<RgbPixel> sourceBufferRows)
    {
        int offset = 0;

        for (int rowIndex = 0; rowIndex < sourceBufferRows.xuo(); rowIndex++)
        {
            Span<byte> rowBytes = MemoryMarshal.AsBytes(sourceBufferRows.xuu(rowIndex));
            rowBytes.CopyTo(targetBuffer.Slice(offset));

            offset += rowBytes.Length;
        }
    }

    /// <summary>
    /// Same back-to-back row copy as the RgbPixel overload, here for rows of gmp.
    /// </summary>
    private static void WritePixelData(Span<byte> targetBuffer, PixelRowSource<gmp> sourceBufferRows)
    {
        int offset = 0;

        for (int rowIndex = 0; rowIndex < sourceBufferRows.xuo(); rowIndex++)
        {
            Span<byte> rowBytes = MemoryMarshal.AsBytes(sourceBufferRows.xuu(rowIndex));
            rowBytes.CopyTo(targetBuffer.Slice(offset));

            offset += rowBytes.Length;
        }
    }

    protected override void __n6d72eeb4ce0ce0d15dbad8f2(bool clean)
    { }
}

/*
 * Turns one horizontal block of source pixels into scaled float channel values held in an owned
 * output buffer. Blend reads rows from the convolution state's buffer and multiplies each pixel by
 * the colour matrix chosen by the source's index. It then clamps the result, scales it by the
 * pixel buffer's maximum value and stores it in the output row. ClearOutput zeroes source rows,
 * and Dispose releases only the output buffer.
 */
using System;
using System.Diagnostics;

internal sealed class BufferedSpanBlender : IDisposable
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ColorSpace3 colorSpace;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly PixelBuffer2 pixelBuffer;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int rowCount;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ConvolutionState source;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly KernelSource kernels;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ImageBuffer<float> output;

    public ImageBuffer<float> GetOutput()
    {
        return output;
    }

    public void Dispose()
    {
        GetOutput().Dispose();
    }

    public void Blend(int blockIndex)
    {
        ImageBuffer<SourcePixel> pixels = source.GetBuffer();
        float maxValue = pixelBuffer.GetMaxValue();
        int outputWidth = GetOutput().GetWidth();
        // Blocks are rowCount rows tall, so block 3 with rowCount 8 reads source rows 24 through
        // 31.
        int firstRow = blockIndex * rowCount;
        ColorSpace3 targetColorSpace = source.GetColorSpace();
        ColorVector matrix = kernels.GetMatrices()[source.GetIndex()];
        ColorVector vector = default;
        for (int row = 0; row < rowCount; row++)
        {
            // The output row depends only on row and the colour space's row length, not on
            // blockIndex, so every call writes to the same output rows.
            int rowOffset = row * colorSpace.GetRowLength();
            Span<float> outputRow = GetOutput().GetRowSpan(rowOffset);
            Span<SourcePixel> pixelRow = pixels.GetRowSpan(firstRow + row);
            for (int x = 0; x < pixels.GetWidth(); x++)
            {
                vector.Load(ref pixelRow[x]);
                vector.Multiply(ref matrix);
                ColorMath.Clamp(ref vector);
                vector.Scale(maxValue);
                // Each source pixel fills channel-count floats in the output row, so with 3
                // channels pixel 5 starts at index 15.
                int index = x * colorSpace.GetChannelCount();
                vector.Store(ref outputRow[index], outputWidth, targetColorSpace.GetChannelCount(), targetColorSpace.GetRowLength());
            }
        }
    }

    public void ClearOutput()
    {
        // Zeroes every row of the source pixel buffer; the output buffer is left as it is.
        ImageBuffer<SourcePixel> pixels = source.GetBuffer();
        for (int row = 0; row < pixels.GetHeight(); row++)
            pixels.GetRowSpan(row).Clear();
    }

    public Span<float> GetRow(int row)
    {
        return GetOutput().GetRowSpan(row);
    }
}

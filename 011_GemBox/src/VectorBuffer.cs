/*
 * Keeps a sliding window of vector rows over the source, backed by three disposable buffers.
 */
using System;
using System.Numerics;
using System.Runtime.CompilerServices;

internal sealed partial class VectorBuffer<TPixel> : IDisposable
    where TPixel : unmanaged, IPixel<TPixel>
{
    public void Dispose()
    {
        this.windowBuffer.Dispose();
        this.horizontalBuffer.Dispose();
        this.verticalBuffer.Dispose();
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public Span<Vector4> GetVectorSpan(int column, int row)
    {
        // Buffer rows are indexed by column, and the offset within a row is the row index relative
        // to the window start.
        return this.windowBuffer.GetRowSpan(column).Slice(row - this.currentWindow.GetStart());
    }

    public void ResetWindow()
    {
        this.CalculateWindow(this.currentWindow);
    }

    private void SlideWindow()
    {
        // The next window overlaps the previous one by windowOverlap rows, and its end is clamped
        // to the source height. With size 8 and overlap 2, window [0,8) becomes [6,14), and only
        // the new rows from 8 on are recalculated.
        int start = this.currentWindow.GetEnd() - this.windowOverlap;
        int end = Math.Min(start + this.windowSize, this.source.GetHeight());
        MatrixExtensions.CopyRows<Vector4>(this.windowBuffer, this.windowSize - this.windowOverlap, 0, this.windowOverlap);
        this.currentWindow = new IndexRange(start, end);
        this.CalculateWindow(this.currentWindow.SliceFrom(this.windowOverlap));
    }
}

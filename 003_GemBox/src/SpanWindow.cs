/*
 * Keeps a buffer of Vector4 rows that covers a band of a taller source. The band slides down with
 * a fixed overlap of rows, which are reused instead of being loaded again.
 */
using System;
using System.Numerics;
using System.Runtime.CompilerServices;

sealed partial class SpanWindow<TElement> : IDisposable where TElement : unmanaged, IUnmanagedElement<TElement> {
  public void Dispose() {
    buffer.Dispose();
    firstResource.Dispose();
    secondResource.Dispose();
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public Span<Vector4> GetWindowSpan(int row, int column) {
    return buffer.GetRowSpan(row).Slice(column - currentRange.GetStart());
  }

  public void Reposition() {
    LoadRange(currentRange);
  }

  void Advance() {
    // For example, with range 0..8, window height 8 and overlap 2, the next range is 6..14,
    // clipped to the source height.
    int start = currentRange.GetEnd() - overlap;
    int end = Math.Min(start + windowHeight, source.GetHeight());

    // The overlap rows move to the top of the buffer first, so only rows past the overlap are
    // loaded.
    MemoryCopy.CopyRows<Vector4>(buffer, (windowHeight - overlap), 0, overlap);
    currentRange = new IndexRange(start, end);

    LoadRange(currentRange.SkipStart(overlap));
  }
}

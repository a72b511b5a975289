/*
 * Extension helpers that treat an IMemoryList<T> of memory segments as one long buffer: they fill
 * or clear every segment, slice one segment by a global offset, and copy between spans, other
 * segmented lists or converted element types. The copy routines share the private SegmentCursor,
 * which tracks a segment index and an offset inside that segment. Each loop asks the cursor how
 * much is left in the current segment, copies at most that many elements, then calls Advance, so
 * the cursor steps to the next segment exactly when one is used up. Guards check nulls, fixed size
 * and total lengths before any element moves.
 */
using System;
using System.Diagnostics;

internal static class SegmentedBufferExtensions
{
    /// <summary>
    /// Walks the segments through GetView and fills each one in turn, so every element of every
    /// segment is set whatever the segment sizes.
    /// </summary>
    internal static void FillAll<T>(this IMemoryList<T> segments, T value)
       where T : struct
    {
        var view = segments.GetView();
        while (view.MoveNext())
            view.GetCurrent().Span.Fill(value);
    }
    /// <summary>
    /// Same walk as FillAll, but each segment is reset to default(T).
    /// </summary>
    internal static void ClearAll<T>(this IMemoryList<T> segments)
       where T : struct
    {
        var view = segments.GetView();
        while (view.MoveNext())
            view.GetCurrent().Span.Clear();
    }
    /// <summary>
    /// Maps a global element offset to one segment and returns memory from it, so the result never
    /// crosses a segment boundary. Example with segments of 1024: offset 2500 gives index 2 and
    /// start 452, so length 500 ends at 952 and succeeds, while length 600 ends at 1052 and throws.
    /// </summary>
    internal static Memory<T> SliceMemory<T>(this IMemoryList<T> segments, long offset, int length)
       where T : struct
    {
        Guard.NotNull(segments, ResourceStrings.GetString(-1865155633));
        Guard.IsTrue(segments.IsFixedSize(), ResourceStrings.GetString(-1865155633), ResourceStrings.GetString(-1865156045));
        Guard.NotLessThan(length, 0, ResourceStrings.GetString(-1865257538));
        Guard.LessThan(offset, segments.GetTotalLength(), ResourceStrings.GetString(-1865156056));
        // The division assumes each segment starts at a multiple of GetSegmentLength, and the
        // fixed-size check above is required before it runs.
        var index = (int)Math.DivRem(offset, (long)segments.GetSegmentLength(), out long remainder);
        var start = (int)remainder;
        // The unsigned comparison rejects a negative index and an index past the last segment in a
        // single test.
        if ((uint)index >= segments.Count)
            throw new ArgumentOutOfRangeException(ResourceStrings.GetString(-1865156068));
        var end = start + length;
        var segment = segments[index];
        // The slice must fit inside the chosen segment; a request that runs into the next segment
        // throws instead of being split.
        if (end > segment.Length)
            throw new ArgumentOutOfRangeException(ResourceStrings.GetString(-1865156095));
        return segment.Slice(start, length);
    }
    /// <summary>
    /// Copies the whole segmented source, in order, into the front of destination; destination
    /// elements past the source's total length keep their values.
    /// </summary>
    internal static void CopyTo4<T>(this IMemoryList<T> source, Span<T> destination)
       where T : struct
    {
        Guard.NotNull(source, ResourceStrings.GetString(-1865252223));
        Guard.NotLessThan((long)destination.Length, source.GetTotalLength(), ResourceStrings.GetString(-1865155978));
        var cursor = new SegmentCursor<T>(source);
        long copied = 0;
        while (copied < source.GetTotalLength())
        {
            // Each pass copies the rest of the current segment, or less if the destination runs
            // short. The guard requires the destination to hold the whole source, so the loop ends
            // once copied reaches the total length.
            var count = Math.Min(cursor.RemainingInSegment(), destination.Length);
            cursor.GetSpan(count).CopyTo(destination);
            cursor.Advance(count);
            // Slicing the destination forward makes the next copy land directly after the previous
            // one.
            destination = destination.Slice(count);
            copied += count;
        }
    }
    /// <summary>
    /// Forwards to CopyFromReadOnly through the implicit Span to ReadOnlySpan conversion.
    /// </summary>
    internal static void CopyFrom<T>(this Span<T> source, IMemoryList<T> destination)
       where T : struct
        => CopyFromReadOnly<T>(source, destination);
    /// <summary>
    /// Writes the span into the segments starting at the first element and splits it at segment
    /// boundaries. The destination may be longer, and its tail is left untouched; an empty span
    /// copies nothing.
    /// </summary>
    internal static void CopyFromReadOnly<T>(this ReadOnlySpan<T> source, IMemoryList<T> destination)
       where T : struct
    {
        Guard.NotNull(destination, ResourceStrings.GetString(-1865155978));
        Guard.NotLessThan(destination.GetTotalLength(), (long)source.Length, ResourceStrings.GetString(-1865155978));
        var cursor = new SegmentCursor<T>(destination);
        while (source.IsEmpty is false)
        {
            // No more than what remains of the current segment is copied, so a span of 10 going
            // into segments of 4 is written as 4, 4 and 2 across three segments.
            var count = Math.Min(cursor.RemainingInSegment(), source.Length);
            source
                .Slice(0, count)
                .CopyTo(cursor.GetSpan(count));
            cursor.Advance(count);
            source = source.Slice(count);
        }
    }
    /// <summary>
    /// Copies all of source into the front of destination, even when the two lists are cut into
    /// segments of different sizes.
    /// </summary>
    internal static void CopySegments<T>(this IMemoryList<T> source, IMemoryList<T> destination)
       where T : struct
    {
        Guard.NotNull(source, ResourceStrings.GetString(-1865252223));
        Guard.NotNull(destination, ResourceStrings.GetString(-1865155978));
        Guard.IsTrue(source.IsFixedSize(), ResourceStrings.GetString(-1865252223), ResourceStrings.GetString(-1865155975));
        Guard.IsTrue(destination.IsFixedSize(), ResourceStrings.GetString(-1865155978), ResourceStrings.GetString(-1865156025));
        Guard.NotGreaterThan(source.GetTotalLength(), destination.GetTotalLength(), ResourceStrings.GetString(-1865155931));
        if (source.IsEmpty())
            return;
        long copied = 0;
        var sourceCursor = new SegmentCursor<T>(source);
        var destinationCursor = new SegmentCursor<T>(destination);
        while (copied < source.GetTotalLength())
        {
            int count;
            Span<T> sourceSpan, destinationSpan;
            // The step is the smaller of the two remaining counts, so at least one cursor reaches
            // its segment end on each pass. Example: source segments of 4 and destination segments
            // of 3 copy 3, then 1, then 2, then 2, then 1.
            count = Math.Min(sourceCursor.RemainingInSegment(), destinationCursor.RemainingInSegment());
            sourceSpan = sourceCursor.GetSpan(count);
            destinationSpan = destinationCursor.GetSpan(count);
            sourceSpan.CopyTo(destinationSpan);
            sourceCursor.Advance(count);
            destinationCursor.Advance(count);
            copied += count;
        }
    }
    /// <summary>
    /// Same lockstep walk as CopySegments, but each pair of equal-length spans goes to converter
    /// instead of being copied, so the converter sees pieces cut at whichever segment boundary
    /// comes first.
    /// </summary>
    internal static void CopyConverted<TSource, TTarget>(this IMemoryList<TSource> source, IMemoryList<TTarget> destination, SegmentConverter<TSource, TTarget> converter)
       where TSource : struct
       where TTarget : struct
    {
        Guard.NotNull(source, ResourceStrings.GetString(-1865252223));
        Guard.NotNull(destination, ResourceStrings.GetString(-1865155978));
        Guard.NotNull(converter, ResourceStrings.GetString(-1865155967));
        Guard.IsTrue(source.IsFixedSize(), ResourceStrings.GetString(-1865252223), ResourceStrings.GetString(-1865155975));
        Guard.IsTrue(destination.IsFixedSize(), ResourceStrings.GetString(-1865155978), ResourceStrings.GetString(-1865156025));
        Guard.NotGreaterThan(source.GetTotalLength(), destination.GetTotalLength(), ResourceStrings.GetString(-1865155931));
        if (source.IsEmpty())
            return;
        long converted = 0;
        var sourceCursor = new SegmentCursor<TSource>(source);
        var destinationCursor = new SegmentCursor<TTarget>(destination);
        while (converted < source.GetTotalLength())
        {
            int count;
            {
                Span<TSource> sourceSpan;
                Span<TTarget> destinationSpan;
                count = Math.Min(sourceCursor.RemainingInSegment(), destinationCursor.RemainingInSegment());
                sourceSpan = sourceCursor.GetSpan(count);
                destinationSpan = destinationCursor.GetSpan(count);
                // The source span is passed read-only, and writing the destination span is left to
                // the converter.
                converter.Invoke(
                    (ReadOnlySpan<TSource>)sourceSpan,
                    destinationSpan);
            }
            sourceCursor.Advance(count);
            destinationCursor.Advance(count);
            converted += count;
        }
    }
    /// <summary>
    /// Invokes action once per segment, in view order, with that segment's span.
    /// </summary>
    internal static void ForEachSegment<T>(this IMemoryList<T> segments, SpanAction<T> action)
       where T : struct
    {
        var view = segments.GetView();
        while (view.MoveNext())
        {
            var segment = view.GetCurrent();
            action.Invoke(
                segment.Span);
        }
    }
    /// <summary>
    /// Counts segments, not elements, so a list holding only zero-length segments is not reported
    /// empty.
    /// </summary>
    internal static bool IsEmpty<T>(this IMemoryList<T> segments)
       where T : struct
        => segments.Count == 0;

    /// <summary>
    /// Mutable position inside a segmented list, used by the copy routines. Because it is a struct
    /// it is kept in a local and advanced in place; a copy of it would move independently.
    /// </summary>
    private struct SegmentCursor<T>
       where T : struct
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly IMemoryList<T> segments;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int segmentIndex; // Index, current
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int segmentOffset; // Offset, current
        public SegmentCursor(IMemoryList<T> segments)
        {
            this.segments = segments;
            segmentIndex = 0;
            segmentOffset = 0;
        }
        private int CurrentSegmentLength()
            => segments[segmentIndex].Length;
        public Span<T> GetSpan(int length)
            => segments[segmentIndex].Span.Slice(segmentOffset, length);
        public int RemainingInSegment()
            => CurrentSegmentLength() - segmentOffset;
        /// <summary>
        /// Moves count elements forward within the current segment only. Example with segments of 4
        /// at offset 1: Advance(2) leaves offset 3, Advance(3) reaches 4 and moves to the next
        /// segment at offset 0, and Advance(4) passes the end and throws.
        /// </summary>
        public void Advance(int count)
        {
            var newOffset = segmentOffset + count;
            var segmentLength = CurrentSegmentLength();
            if (newOffset < segmentLength)
            {
                segmentOffset = newOffset;
                return;
            }
            else if (newOffset == segmentLength)
            {
                segmentIndex++;
                segmentOffset = 0;
                return;
            }
            else
                throw new ArgumentException(ResourceStrings.GetString(-1865155600), ResourceStrings.GetString(-1865155622));
        }
    }
}

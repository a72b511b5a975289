/*
 * Read-only list of memory segments that also reports its segment count, total length and whether
 * it is a single segment.
 */
using System;
using System.Collections.Generic;

internal interface IMemorySegmentList<T> : IReadOnlyList<Memory<T>>
    where T : struct
{
    int SegmentCount();

    long TotalLength();

    bool IsSingleSegment();

    MemorySegment<T> GetSegment();
}

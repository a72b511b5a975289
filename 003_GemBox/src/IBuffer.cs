using System;
using System.Buffers;
using System.Collections;
using System.Collections.Generic;
using System.IO;


/// <summary>
/// Segment exposes the backing array range, and GetPool returns the pool it came from. A null
/// length in Slice is passed on as "no explicit length".
/// </summary>
internal interface IBuffer<T> : IDisposable
{
    ArrayPool<T> GetPool();

    ArraySegment<T> Segment { get; }

    IDataCursor<T> Slice(int? length);
}

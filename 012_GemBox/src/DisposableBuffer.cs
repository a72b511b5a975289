/*
 * Disposable pooled buffer that exposes its ArrayPool and segment and can be copied into a
 * PooledBuffer3.
 */
using System;
using System.Buffers;

internal interface DisposableBuffer<T>
    : IDisposable
{
    ArrayPool<T> GetPool();

    ArraySegment<T> Segment
    {
        get;
    }

    PooledBuffer3<T> Copy(
        int? length
    );
}

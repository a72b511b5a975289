/*
 * Disposable buffer that can be configured with a length and a clear flag.
 */
using System;

internal interface PooledBuffer3<T> : DisposableBuffer<T>, IDisposable
{
    void Configure(int length, bool clear);
}

/*
 * Disposable buffer taken from an ArrayPool, exposing its segment and renting further leases.
 */
using System;
using System.Buffers;

internal interface IPooledBuffer<T> : IDisposable
{
	ArrayPool<T> GetPool();

	ArraySegment<T> Segment { get; }

	BufferLease<T> Rent(int? minimumLength);
}

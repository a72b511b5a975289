/*
 * Gives each thread its own lazily created scratch buffers, one of floats and one of T, all built
 * with the same allocator, size and stack-alloc flag; Dispose releases every thread's buffers.
 */
using System;
using System.Buffers;
using System.Threading;

internal sealed partial class ThreadLocalBuffer<T> : IDisposable
	where T : unmanaged, IUnmanagedCopyable<T>
{
	public ThreadLocalBuffer(akh allocator, int bufferSize, bool useStackAlloc = false)
	{
		// Passing true tracks all values, so Dispose can reach buffers created on other threads.
		buffers = new ThreadLocal<ThreadBuffers>(() => new ThreadBuffers(allocator, bufferSize, useStackAlloc), true);
	}

	public Span<float> RentFloats()
	{
		// The first call on a thread runs the factory to create that thread's buffers.
		return buffers!.Value!.FloatSpan();
	}

	public Span<T> RentElements()
	{
		return buffers!.Value!.ElementSpan();
	}

	public void Dispose()
	{
		if (buffers is not null)
		{
			// Values must be read before the ThreadLocal is disposed, since reading it afterwards
			// throws ObjectDisposedException.
			foreach (var data in buffers.Values)
				data.Dispose();

			buffers.Dispose();
			// Clearing the field makes any repeated Dispose call do nothing.
			buffers = null;
		}
	}

	private ThreadLocal<ThreadBuffers>? buffers;

	private sealed partial class ThreadBuffers : IDisposable
	{
		public Span<float> FloatSpan()
		{
			return FloatBuffer.Memory.Span;
		}

		public Span<T> ElementSpan()
		{
			return Buffer.Memory.Span;
		}

		public void Dispose()
		{
			FloatBuffer.Dispose();
			Buffer?.Dispose();
		}
	}
}

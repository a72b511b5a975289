/*
 * Gives each calling thread its own lazily created float and element buffers, and disposes all
 * threads' buffers together.
 */
using System;

internal sealed partial class ThreadLocalBuffers<T> : IDisposable where T : unmanaged, cdg<T>
{
	public ThreadLocalBuffers(end kind, int length, bool clear = false)
	{
		// Passing true tracks every thread's value, which Dispose needs to reach all created
		// buffers.
		this.jxj = new System.Threading.ThreadLocal<PerThreadBuffer>(() => new PerThreadBuffer(kind, length, clear), true);
	}

	public Span<float> GetFloatSpan()
	{
		return this.jxj.Value.GetFloatSpan();
	}

	public Span<T> GetElementSpan()
	{
		return this.jxj.Value.GetElementSpan();
	}

	public void Dispose()
	{
		// The field is cleared after the first Dispose, so repeated calls do nothing.
		if (this.jxj == null)
			return;

		foreach (var buffer in this.jxj.Values)
			buffer.Dispose();

		this.jxj.Dispose();
		this.jxj = null;
	}

	private sealed partial class PerThreadBuffer : IDisposable
	{
		public Span<float> GetFloatSpan()
		{
			return this.jxm.Memory.Span;
		}

		public Span<T> GetElementSpan()
		{
			return this.jxn.Memory.Span;
		}

		public void Dispose()
		{
			this.jxm.Dispose();
			this.jxn?.Dispose();
		}
	}
}

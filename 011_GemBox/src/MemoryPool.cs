/*
 * Base class for memory pools with per-pool byte limits, plus a shared pool built with default
 * options. Create always returns a NativeMemoryPool. A memory limit in the options, given in
 * megabytes, caps both the total memory and the size of each buffer.
 */
using System;
using System.Buffers;

internal abstract class MemoryPool
{
	/// <summary>
	/// Defaults to 4 GiB in a 64-bit process and 1 GiB otherwise.
	/// </summary>
	private long memoryLimit = Environment.Is64BitProcess ? 1024L * 1024L * 1024L * 4L : 1024L * 1024L * 1024L;
	private int bufferLength = 1024 * 1024 * 1024;

	protected internal abstract int CalculateAllocationAmount();

	public abstract IMemoryOwner<T> RentCore<T>(int length, AllocationMode mode)
		where T : struct;

	protected MemoryPool()
	{
	}

	private static readonly MemoryPool defaultPool = Create();

	public static MemoryPool GetShared() => defaultPool;

	internal long GetMaxMemoryBytes() => this.memoryLimit;
	private void SetMaxMemoryBytes(long value) => this.memoryLimit = value;

	internal int GetMaxBufferBytes() => this.bufferLength;
	private void SetMaxBufferBytes(int value) => this.bufferLength = value;

	public static MemoryPool Create() => Create(default(MemoryPoolOptions));

	public static MemoryPool Create(MemoryPoolOptions options)
	{
		var pool = new NativeMemoryPool(options.GetPoolCapacity());

		if (options.GetMemoryLimit().HasValue)
		{
			// Limit should be in Bytes so multiply MB by 1 MB.
			pool.SetMaxMemoryBytes(options.GetMemoryLimit().Value * 1024L * 1024L);
			// The buffer cap is lowered to the memory limit when that is smaller; for example, a
			// 256 MB limit gives buffers of 268435456 bytes instead of 1 GiB.
			pool.SetMaxBufferBytes((int)Math.Min(pool.GetMaxBufferBytes(), pool.GetMaxMemoryBytes()));
		}

		return pool;
	}

	public virtual MemoryBuffer<T> Rent<T>(int length, AllocationMode mode)
	{
		var buffer = new MemoryBuffer<T>(length);

		// The buffer is cleared only when AllocationMode.Clean is set.
		if (EnumHelper.HasFlag(mode, AllocationMode.Clean))
			buffer.GetSpan().Clear();

		return buffer;
	}

	public virtual void ReleaseRetainedResources() { }

	internal virtual RentedBuffer<T> AllocateUniformPixelBuffer<T>(long width, long height, int length, AllocationMode mode)
		where T : struct =>
		RentedBuffer<T>.Create(this, width, length, mode);
}

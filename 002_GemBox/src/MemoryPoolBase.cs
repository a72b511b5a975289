/*
 * Base for memory pools, with a shared default instance and byte limits. Create builds a
 * DefaultMemoryPool of the requested pool size. When a megabyte cap is given, Create converts it
 * to bytes and lowers the default size to fit under it. Allocate returns a pooled buffer and
 * zeroes it when the Clean flag is set. CreateBuffer allocates a memory group through this pool.
 */
using System;
using System.Buffers;

internal abstract class MemoryPoolBase
{
    protected internal abstract int GetAlignment();

    public abstract IMemoryOwner<T> Rent<T>(int length, AllocationFlags flags) where T : struct;

    /// <summary>
    /// The limit is 4 GiB in a 64-bit process and 1 GiB in a 32-bit one; the default size is 1 GiB.
    /// </summary>
    private long maxMemoryBytes = Environment.Is64BitProcess ? 4294967296L : 1073741824L;
    private int defaultMemoryBytes = 1073741824;

    protected MemoryPoolBase()
    {
    }

    /// <summary>
    /// Built once from default options when the type is first used.
    /// </summary>
    private static readonly MemoryPoolBase shared = CreateDefault();

    public static MemoryPoolBase GetShared()
    {
        return shared;
    }

    internal long GetMaxMemoryBytes()
    {
        return maxMemoryBytes;
    }

    private void SetMaxMemoryBytes(long value)
    {
        maxMemoryBytes = value;
    }

    internal int GetDefaultMemoryBytes()
    {
        return defaultMemoryBytes;
    }

    private void SetDefaultMemoryBytes(int value)
    {
        defaultMemoryBytes = value;
    }

    public static MemoryPoolBase CreateDefault()
    {
        return Create(default);
    }

    public static MemoryPoolBase Create(MemoryPoolOptions options)
    {
        DefaultMemoryPool pool = new DefaultMemoryPool(options.GetPoolSize());
        if (options.GetMaxMemoryMegabytes().HasValue)
        {
            // A 256 MB cap gives 268435456 bytes, and the default size drops from 1 GiB to that
            // value. A cap above 1 GiB leaves the default at 1 GiB, so the result of Math.Min
            // always fits the int cast.
            pool.SetMaxMemoryBytes(options.GetMaxMemoryMegabytes().Value * 1024L * 1024L);
            pool.SetDefaultMemoryBytes((int)Math.Min(pool.GetDefaultMemoryBytes(), pool.GetMaxMemoryBytes()));
        }
        return pool;
    }

    public virtual PooledBuffer<T> Allocate<T>(int length, AllocationFlags flags)
    {
        PooledBuffer<T> buffer = new PooledBuffer<T>(length);
        if (FlagHelpers.HasFlag(flags, AllocationFlags.Clean))
            buffer.GetSpan().Clear();
        return buffer;
    }

    /// <summary>
    /// Does nothing here unless a subclass overrides it.
    /// </summary>
    public virtual void Trim()
    {
    }

    internal virtual MemoryGroup<T> CreateBuffer<T>(long totalLength, long bufferLength, int alignment, AllocationFlags flags) where T : struct
    {
        return MemoryGroup<T>.Allocate(this, totalLength, alignment, flags);
    }
}

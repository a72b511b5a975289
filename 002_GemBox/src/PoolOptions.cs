/// <summary>
/// Bundles a memory pool source with a maximum count and a chunk size, all checked in the
/// constructor. The shorter constructor uses a chunk size of 4096, and Scale multiplies the chunk
/// size by a factor.
/// </summary>
internal readonly struct PoolOptions {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly MemoryPoolBase source;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int maxCount;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int chunkSize;
    public PoolOptions(int maxCount, int chunkSize, MemoryPoolBase source) {
        // A maxCount of -1 or any positive number passes. Zero and values below -1 throw.
        if (maxCount == 0 || maxCount < -1) {
            throw new System.ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898445610));
        }
        Guard2.RequireLessThanOrEqual(chunkSize, 0, ResourceStrings.ResolveString(1898445661));
        Guard2.RequireNotNull<MemoryPoolBase>(source, ResourceStrings.ResolveString(1898445689));
        this.maxCount = maxCount;
        this.chunkSize = chunkSize;
        this.source = source;
    }
    public PoolOptions(int maxCount, MemoryPoolBase source) : this(maxCount, 4096, source) {
    }
    public MemoryPoolBase GetSource() {
        return source;
    }
    public int GetMaxCount() {
        return maxCount;
    }
    public int GetChunkSize() {
        return chunkSize;
    }
    public PoolOptions Scale(int factor) {
        Guard2.RequireLessThanOrEqual(factor, 0, ResourceStrings.ResolveString(1898445671));
        // The result goes back through the constructor, so it is checked again. Example: a chunk
        // size of 4096 scaled by 4 gives 16384.
        return new PoolOptions(GetMaxCount(), GetChunkSize() * factor, GetSource());
    }
    public static PoolOptions FromOptions(ImageCache cache) {
        // The cache's parallelism becomes maxCount, so a parallelism of 0 throws here.
        return new PoolOptions(cache.GetParallelism(), cache.GetOptions());
    }
}

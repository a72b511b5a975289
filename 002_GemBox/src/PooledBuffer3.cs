/// <summary>
/// Stack-only view of T values backed by a byte array rented from the shared ArrayPool. The
/// constructor rents length times the size of T bytes and reinterprets them as T through
/// CastMemoryManager. It slices the memory to exactly length items, since the pool may hand back a
/// larger array. Dispose returns the array; the memory and span fields still point at it, so they
/// must not be used afterwards.
/// </summary>
internal ref struct PooledBuffer3<T> where T : unmanaged {
    private int length;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly byte[] buffer;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.Span<T> span;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private bool disposed;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.Memory<T> memory;
    public PooledBuffer3(int length) {
        Guard2.RequireLessThan(length, 0, ResourceStrings.ResolveString(1898440670));
        var itemSize = System.Runtime.CompilerServices.Unsafe.SizeOf<T>();
        var byteCount = length * itemSize;
        buffer = System.Buffers.ArrayPool<byte>.Shared.Rent(byteCount);
        this.length = length;
        var manager = new CastMemoryManager<T>(buffer);
        memory = manager.Memory.Slice(0, this.length);
        span = GetMemory().Span;
        disposed = false;
    }
    public readonly System.Memory<T> GetMemory() => memory;
    public System.Span<T> GetSpan() {
        if (buffer == null) ThrowDisposed();
        return span;
    }
    public void Dispose() {
        // The flag makes a second Dispose a no-op, so the array is never returned to the pool
        // twice.
        if (disposed) return;
        System.Buffers.ArrayPool<byte>.Shared.Return(buffer);
        length = 0;
        disposed = true;
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private static void ThrowDisposed() => throw new System.ObjectDisposedException(ResourceStrings.ResolveString(1898440659));
}

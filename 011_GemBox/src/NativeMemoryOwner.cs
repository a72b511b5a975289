/// <summary>
/// Represents an owning memory manager backed by unmanaged memory.
/// </summary>
/// <typeparam name="T0">The type of the stored items.</typeparam>
internal sealed unsafe class NativeMemoryOwner<T0> : System.Buffers.MemoryManager<T0>, IBatchCommand, IUnmanagedBuffer<T0>, System.Buffers.IMemoryOwner<T0>, System.IDisposable
    where T0 : unmanaged
{
    /// <summary>
    /// The item count.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int count;

    /// <summary>
    /// The unmanaged memory handle.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly TargetHolder memory;

    /// <summary>
    /// Set to 1 to indicate that dispose operation was requested.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int disposed;

    /// <summary>
    /// Initializes a new instance of the <see cref="NativeMemoryOwner{T0}"/> class.
    /// </summary>
    /// <param name="count">The item count.</param>
    /// <param name="memory">The unmanaged memory handle.</param>
    public NativeMemoryOwner(int count, TargetHolder memory)
    {
        this.count = count;
        this.memory = memory;
    }

    /// <summary>
    /// Gets the pointer to the unmanaged memory.
    /// </summary>
    /// <returns>The pointer to the unmanaged memory.</returns>
    public void* __n47c06b86fcec65e547d12628()
    {
        // The pointer is read on every call and is not cached in this object.
        return this.memory.TargetRef().axng();
    }

    /// <summary>
    /// Gets the item count.
    /// </summary>
    /// <returns>The item count.</returns>
    public int GetLength()
    {
        return this.count;
    }

    /// <summary>
    /// Gets the span of items.
    /// </summary>
    /// <returns>The span of items.</returns>
    public override System.Span<T0> GetSpan()
    {
        var pointer = this.__n47c06b86fcec65e547d12628();
        var length = this.count;

        // The span is only valid while the memory has not been disposed.
        return new System.Span<T0>(pointer, length);
    }

    /// <summary>
    /// Obtains a handle for the span memory and pins its location in memory.
    /// </summary>
    /// <param name="index">The index of the requested item.</param>
    /// <returns>The handle for the span memory.</returns>
    public override System.Buffers.MemoryHandle Pin(int index = 0)
    {
        // Pin and Unpin calls must be paired, since each Pin takes a hold that Unpin releases.
        this.memory.rok();
        var pointer = this.__n47c06b86fcec65e547d12628();
        var itemPointer = System.Runtime.CompilerServices.Unsafe.Add<T0>(pointer, index);
        System.Buffers.IPinnable pinnable = this;
        // The pinnable is this owner, so disposing the handle calls back into Unpin.
        return new System.Buffers.MemoryHandle(itemPointer, default, pinnable);
    }

    /// <summary>
    /// Releases the underlying allocated memory.
    /// </summary>
    /// <param name="disposing">Set to <see langword="true"/> to release all resources.</param>
    protected override void Dispose(bool disposing)
    {
        // The atomic exchange ensures the memory is released only once, even when Dispose is
        // called again or from several threads.
        if (System.Threading.Interlocked.Exchange(ref this.disposed, 1) == 1)
            return;

        this.memory.Dispose();
    }

    /// <inheritdoc/>
    public override void Unpin()
    {
        this.memory.rol();
    }

    public void BeginBatch()
    {
        this.memory.rok();
    }

    public void EndBatch()
    {
        this.memory.rol();
    }

    /// <summary>
    /// Abstracts allocation of the buffer on unmanaged memory.
    /// </summary>
    /// <param name="count">The item count.</param>
    /// <returns>A new instance of <see cref="NativeMemoryOwner{T0}"/> class.</returns>
    public static NativeMemoryOwner<T0> Allocate(int count)
    {
        // Item count times the element size, for example 100 four-byte items need 400 bytes.
        var byteCount = count * System.Runtime.CompilerServices.Unsafe.SizeOf<T0>();
        var memory = new TargetHolder.Invoker(far.axnj(byteCount));

        return new NativeMemoryOwner<T0>(count, memory);
    }
}

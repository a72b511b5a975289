/// <summary>
/// Exposes a Span&lt;T0&gt; over a byte array rented from the shared ArrayPool and hands the array
/// back through a reference-counted BufferReturner. Pin2 and Unpin2 add and drop references.
/// Dispose releases the manager's own hold and clears the buffer field, after which GetBuffer
/// returns null.
/// </summary>
internal sealed class PooledMemoryManager<T0> : PinnedMemoryManager<T0>, IReferenceTracked where T0 : struct
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int Length;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private BufferReturner Trackable;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private byte[]? Buffer;

    public PooledMemoryManager(int length)
    {
        // This is a byte count, not an element count: 10 ints give 40 bytes.
        this.Length = length * System.Runtime.CompilerServices.Unsafe.SizeOf<T0>();

        // Rent may return a larger array, so GetSpan slices to Length instead of using the whole
        // array.
        this.SetBuffer(System.Buffers.ArrayPool<byte>.Shared.Rent(this.Length));
        this.Trackable = new BufferReturner(this.GetBuffer());
    }

    public byte[]? GetBuffer() => this.Buffer;

    private void SetBuffer(byte[]? value) => this.Buffer = value;

    protected override void Dispose(bool disposing)
    {
        // A second Dispose finds the buffer already cleared and does nothing.
        if (this.GetBuffer() == null)
            return;

        this.Trackable.Dispose();
        this.SetBuffer(default);
    }

    public override System.Span<T0> GetSpan()
    {
        return System.Runtime.InteropServices.MemoryMarshal.Cast<byte, T0>(System.MemoryExtensions.AsSpan(this.GetBuffer(), 0, this.Length));
    }

    protected override object? GetPinnedObject() => this.GetBuffer();

    public void Pin2() => this.Trackable.AddReference();

    public void Unpin2() => this.Trackable.RemoveReference();

    private sealed class BufferReturner : ReferenceCounter
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private byte[]? Buffer;

        public BufferReturner(byte[]? value)
        {
            this.Buffer = value;
        }

        /// <summary>
        /// Called from the ReferenceCounter base. It returns the array without clearing it, so the
        /// next renter may see the old bytes.
        /// </summary>
        protected override void ReturnBuffer()
        {
            System.Buffers.ArrayPool<byte>.Shared.Return(this.Buffer!, false);
            this.Buffer = default;
        }
    }
}

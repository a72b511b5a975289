internal sealed partial class PooledBuffer3<TPixel> : cbo, System.IDisposable where TPixel : unmanaged, IPixel<TPixel> {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public RenderContext2 Handle {
        get {
            return handle;
        }
    }
    public int GetLength() {
        return length;
    }
    public int GetCapacity() {
        return capacity;
    }
    public System.ReadOnlyMemory<TPixel> GetMemory() {
        return memory;
    }
    ImageBuffer<byte> cbo.__nf7f76ba3b7b84a1a854f6119() {
        return owner;
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public System.ReadOnlySpan<byte> GetReadOnlySpan(int index) {
        return GetSpan(index);
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public System.Span<byte> GetSpan(int index) {
        return owner.nyb(index);
    }
    public void Dispose() {
        // The disposed flag makes a second Dispose call do nothing, so neither owner is released
        // twice.
        if (!disposed) {
            disposed = true;
            owner.Dispose();
            secondaryOwner.Dispose();
            // Both fields are cleared only after both Dispose calls have run, which lets the
            // second call still reach secondaryOwner.
            owner = null;
            secondaryOwner = null;
        }
    }
}

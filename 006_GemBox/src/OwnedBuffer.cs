internal sealed partial class OwnedBuffer<TPixel> : IImageBufferOwner, System.IDisposable where TPixel : unmanaged, IPixel<TPixel> {
    /// <summary>
    /// Hidden from debugger views.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public ExecutionSettings Source {
        get {
            return source;
        }
    }
    public int GetByteLength() {
        return byteLength;
    }
    public int GetOffset() {
        return offset;
    }
    public System.ReadOnlyMemory<TPixel> GetMemory() {
        return memory;
    }
    ImageBuffer<byte> IImageBufferOwner.GetBuffer() {
        return buffer;
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public System.ReadOnlySpan<byte> GetReadOnlySpan(int index) {
        return GetSpan(index);
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public System.Span<byte> GetSpan(int index) {
        return buffer.GetRowSpan(index);
    }
    public void Dispose() {
        // The flag makes repeated calls harmless. The buffer is disposed before the handle, and
        // both references are nulled afterwards.
        if (!disposed) {
            disposed = true;
            buffer.Dispose();
            ((System.IDisposable)handle).Dispose();
            buffer = null;
            handle = null;
        }
    }
}

/// <summary>
/// Presents a byte memory owner as memory of unmanaged T0 through a CastMemoryManager built over
/// the owner's bytes. It keeps the byte owner so that disposing this wrapper disposes the owner, at
/// most once.
/// </summary>
internal sealed class TypedMemoryOwner<T0> : System.Buffers.IMemoryOwner<T0>, System.IDisposable where T0 : unmanaged {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.Buffers.IMemoryOwner<byte> owner;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly CastMemoryManager<T0> memoryManager;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private bool disposed;
    public TypedMemoryOwner(System.Buffers.IMemoryOwner<byte> a) {
        owner = a;
        memoryManager = new CastMemoryManager<T0>(a.Memory);
    }

    public System.Memory<T0> Memory {
        get {
            return memoryManager.Memory;
        }
    }

    /// <summary>
    /// The disposed flag turns repeat calls into no-ops. With a false argument the flag is set
    /// without disposing the owner.
    /// </summary>
    private void Dispose(bool a) {
        if (!disposed) {
            if (a) {
                owner.Dispose();
            }
            disposed = true;
        }
    }

    public void Dispose() {
        Dispose(true);
    }
}

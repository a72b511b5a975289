/// <summary>
/// Immutable record of a chunk: its sequence number, its ChunkKind and an optional pooled byte
/// payload. The payload defaults to null, and the struct only hands the reference out; it never
/// disposes it, so the owner passed in stays responsible for its release.
/// </summary>
internal readonly struct ImageChunk
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int sequence ;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly ChunkKind kind ;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.Buffers.IMemoryOwner<byte> payload ;

    public ImageChunk ( int sequence , ChunkKind kind , System.Buffers.IMemoryOwner<byte> payload = null) {
        this.sequence = sequence ;
        this.kind = kind ;
        this.payload = payload ;
    }

    public int GetSequence () {
        return sequence ;
    }

    public ChunkKind GetKind () {
        return kind ;
    }

    public System.Buffers.IMemoryOwner<byte> GetPayload () {
        return payload ;
    }

    public bool HasStructuralKind () {
        // True only for Header, Palette and Data; every other ChunkKind returns false.
        return GetKind () == ChunkKind.Header || GetKind () == ChunkKind.Palette || GetKind () == ChunkKind.Data ;
    }
}

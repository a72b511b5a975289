/// <summary>
/// Encoding stream that reports PackBits compression and is built with BufferMode.None; disposal
/// releases its buffer if one is set.
/// </summary>
internal sealed class PackBitsStream : EncodeStream {
    private System.Buffers.IMemoryOwner<byte>? buffer = null;

    public PackBitsStream(System.IO.Stream stream, MemoryAllocatorBase storeMode, int width, int height) : base(stream, storeMode, width, height, BufferMode.None) {}

    public override cji GetCompression() {
        return cji.PackBits;
    }

    protected override void Dispose2(bool disposing) {
        buffer?.Dispose();
    }
}

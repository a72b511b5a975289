/// <summary>
/// Carries the mutable state of one frame: its index, a source HashSlotTable, width, height and
/// stride, a pooled uint buffer, a count, and arrays of tile and layer entries. Each member is a
/// plain getter and setter pair with no validation, and the constructor leaves all of them zero or
/// null, so callers must set whatever they later read.
/// </summary>
internal sealed class FrameState {
    private int index;
    private HashSlotTable source;
    private int width;
    private int height;
    private int stride;
    /// <summary>
    /// Only the owner reference is kept; nothing here disposes it, so releasing the buffer stays
    /// with the code that sets and clears it.
    /// </summary>
    private System.Buffers.IMemoryOwner<uint> buffer;
    private int count;
    private BufferState[] tiles;
    private PackedPosition[] layers;
    public FrameState() {
    }
    public int GetIndex() {
        return index;
    }
    public void SetIndex(int value) {
        index = value;
    }
    public HashSlotTable GetSource() {
        return source;
    }
    public void SetSource(HashSlotTable value) {
        source = value;
    }
    public int GetWidth() {
        return width;
    }
    public void SetWidth(int value) {
        width = value;
    }
    public int GetHeight() {
        return height;
    }
    public void SetHeight(int value) {
        height = value;
    }
    public int GetStride() {
        return stride;
    }
    public void SetStride(int value) {
        stride = value;
    }
    public System.Buffers.IMemoryOwner<uint> GetBuffer() {
        return buffer;
    }
    public void SetBuffer(System.Buffers.IMemoryOwner<uint> value) {
        buffer = value;
    }
    public int GetCount() {
        return count;
    }
    public void SetCount(int value) {
        count = value;
    }
    public BufferState[] GetTiles() {
        return tiles;
    }
    public void SetTiles(BufferState[] value) {
        tiles = value;
    }
    public PackedPosition[] GetLayers() {
        return layers;
    }
    public void SetLayers(PackedPosition[] value) {
        layers = value;
    }
}

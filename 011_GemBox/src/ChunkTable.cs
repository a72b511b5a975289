/// <summary>
/// Holds a jagged array of chunks together with a current chunk index, a chunk count and a chunk
/// size. The count and size are fixed when the object is built. The current index and the array can
/// be replaced later through their setters.
/// </summary>
internal sealed class ChunkTable {
    private int currentChunk;
    public int GetCurrentChunk() {
        return currentChunk;
    }
    public void SetCurrentChunk(int value) {
        currentChunk = value;
    }
    private readonly int chunkCount;
    public int GetChunkCount() {
        return chunkCount;
    }
    private readonly int chunkSize;
    public int GetChunkSize() {
        return chunkSize;
    }
    private byte[][] chunks;
    public byte[][] Chunks {
        get {
            return chunks;
        }
        set {
            chunks = value;
        }
    }
    public ChunkTable(int currentChunk, int chunkCount, int chunkSize) {
        SetCurrentChunk(currentChunk);
        this.chunkCount = chunkCount;
        this.chunkSize = chunkSize;
    }
}

/// <summary>
/// Holds the state of one block as plain fields set and read through accessors: its size, type and
/// flags, an offset, symbol and value arrays, and a position and count.
/// </summary>
internal sealed class BlockState {
    private int blockSize;
    private int blockType;
    private bool compressed;
    private bool checksum;
    private int offset;
    private short[] symbols;
    private int[] values;
    private int position;
    private int count;
    public BlockState() {
    }
    public void SetBlockSize(int value) {
        blockSize = value;
    }
    /// <summary>
    /// The low six bits give the type (0 to 63), which SetBlockType can later replace, and bit 64
    /// marks compression. The checksum test needs both bits 64 and 16. Flags of 80 give type 16
    /// with compression and checksum, but flags of 16 give type 16 with neither.
    /// </summary>
    public void SetFlags(short flags) {
        blockType = flags & 63;
        compressed = (flags & 64) == 64;
        checksum = (flags & 80) == 80;
    }
    public void SetOffset(int value) {
        offset = value;
    }
    public void SetSymbols(short[] value) {
        symbols = value;
    }
    public void SetValues(int[] value) {
        values = value;
    }
    public int[] GetValues() {
        return values;
    }
    public int GetBlockType() {
        return blockType;
    }
    public int GetBlockSize() {
        return blockSize;
    }
    public bool IsCompressed() {
        return compressed;
    }
    public bool HasChecksum() {
        return checksum;
    }
    public int GetOffset() {
        return offset;
    }
    public short[] GetSymbols() {
        return symbols;
    }
    public int GetPosition() {
        return position;
    }
    public void SetPosition(int value) {
        position = value;
    }
    public void SetCount(int value) {
        count = value;
    }
    public void SetBlockType(int value) {
        blockType = value;
    }
    public int GetCount() {
        return count;
    }
}

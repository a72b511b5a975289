/// <summary>
/// Holds a jagged byte array with an offset and a length, each readable and replaceable through its
/// own getter and setter, without checks on their values.
/// </summary>
internal sealed class ChunkSlice {
    private byte[][] blocks;
    private int offset;
    private int length;

    public ChunkSlice(byte[][] blocks, int offset, int length) {
        SetBlocks(blocks);
        SetOffset(offset);
        SetLength(length);
    }

    public byte[][] GetBlocks() => blocks;

    /// <summary>
    /// Stores the reference it is given, so null or any array is accepted.
    /// </summary>
    public void SetBlocks(byte[][] value) => blocks = value;

    public int GetOffset() => offset;

    public void SetOffset(int value) => offset = value;

    public int GetLength() => length;

    public void SetLength(int value) => length = value;
}

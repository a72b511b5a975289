/// <summary>
/// Reads a 16-byte header at the given offset and a block after it. The table offset is 16 plus the
/// block's cbrx value.
/// </summary>
internal sealed class SectionReader {
    private RecordHeader3 header;

    private BlockValue block;

    public SectionReader(byte[] data, int offset) {
        header = new RecordHeader3(data, offset);
        block = new BlockValue(data, offset + 16);
    }

    public int GetTableOffset() {
        return 16 + block.cbrx();
    }
}

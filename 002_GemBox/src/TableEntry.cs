internal sealed class TableEntry {
    private uint offset;
    private uint length;
    private sbyte flags;
    private sbyte padding;
    private sbyte state;
    private sbyte kind;
    public TableEntry() {}
    public uint GetOffset() => offset;
    public void SetOffset(uint value) {
        offset = value;
    }
    public uint GetLength() => length;
    public void SetLength(uint value) {
        length = value;
    }
    public sbyte GetFlags() => flags;
    public void SetFlags(sbyte value) {
        flags = value;
    }
    public sbyte GetPadding() => padding;
    public void SetPadding(sbyte value) {
        padding = value;
    }
    public sbyte GetState() => state;
    public void SetState(sbyte value) {
        state = value;
    }
    public sbyte GetKind() => kind;
    public void SetKind(sbyte value) {
        kind = value;
    }
}

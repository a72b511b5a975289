internal sealed class TableEntry {
    private uint offset;
    private uint length;
    private sbyte flags;
    private sbyte padding;
    private sbyte state;
    private sbyte kind;
    public TableEntry() {}
    public uint GetOffset() => offset;
    public void SetOffset(uint a) {
        offset = a;
    }
    public uint GetLength() => length;
    public void SetLength(uint a) {
        length = a;
    }
    public sbyte GetFlags() => flags;
    public void SetFlags(sbyte a) {
        flags = a;
    }
    public sbyte GetPadding() => padding;
    public void SetPadding(sbyte a) {
        padding = a;
    }
    public sbyte GetState() => state;
    public void SetState(sbyte a) {
        state = a;
    }
    public sbyte GetKind() => kind;
    public void SetKind(sbyte a) {
        kind = a;
    }
}

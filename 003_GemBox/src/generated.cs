/// <summary>
/// Keeps one int index, read through the reader's bmzg at construction and written back unchanged
/// through the writer in ProcessRecord.
/// </summary>
internal abstract class RowIndexedElement : RecordBase4 {
    private int index;
    public RowIndexedElement(BinaryRecordReader reader) {
        SetIndex(reader.bmzg());
    }
    public int Index() {
        return index;
    }
    public void SetIndex(int value) {
        index = value;
    }
    protected override void ProcessRecord(BinaryBitWriter writer) {
        writer.Write(Index());
    }
}

/// <summary>
/// Writes sheet records, marking each style list and anchored record as legacy or current according
/// to the writer's context before adding anchor data.
/// </summary>
internal sealed class RecordWriter : RecordWriterBase<SheetContext, SheetRecord, WriteContext>
{
    public RecordWriter()
    {
    }

    public override RecordList CreateStyleList()
    {
        RecordList list = new RecordList();
        list.Add(GetContext().IsLegacy() ? RecordFlag.Legacy : RecordFlag.Current);
        return list;
    }

    public override void WriteAnchoredRecord(RecordItem item, WriteContext context)
    {
        SheetRecord record = new SheetRecord(GetContext());
        record.Items().Add(GetContext().IsLegacy() ? RecordFlag.Legacy : RecordFlag.Current);
        // ReadIndex is called twice, filling the anchor's first two arguments in order, and both
        // remaining values are zero.
        record.Items().Add(new AnchorPoint(item.ReadIndex(), item.ReadIndex(), 0d, 0d));
        WriteRecord(record);
    }

    public override void Flush()
    {
    }
}

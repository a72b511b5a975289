/*
 * Reads and writes a binary record with id 0x2a8. The reader constructor reads a version, a
 * count-prefixed list of CellRangeBounds, a trailer blob and a footer layout, in that order.
 * ProcessRecord writes the same fields in the same order, so a record read in writes back out in
 * that layout. After the parameterless constructor, trailer and footer are null and ProcessRecord
 * throws unless both are set first.
 */
using System;
using System.Collections.Generic;

internal sealed class SheetRecord : RecordBase4
{
    private uint version;
    private BlobRecord trailer;
    private ChartLayout footer;
    /// <summary>
    /// Initialized so the reader constructor can add to it directly; SetItems replaces the whole
    /// list.
    /// </summary>
    private IList<CellRangeBounds> items = new List<CellRangeBounds>();

    public SheetRecord(BinaryRecordReader reader)
    {
        this.SetVersion(reader.ReadUInt32());
        // A count of zero or less adds no items.
        for (int count = reader.ReadInt32(), index = 0; index < count; index++)
        {
            this.GetItems().Add(new CellRangeBounds(reader));
        }
        this.SetTrailer(new BlobRecord(reader));
        this.SetFooter(new ChartLayout(reader));
    }

    public SheetRecord()
    {
    }

    public override int GetRecordId()
    {
        return 0x2a8;
    }

    public uint GetVersion()
    {
        return this.version;
    }

    public void SetVersion(uint value)
    {
        this.version = value;
    }

    public IList<CellRangeBounds> GetItems()
    {
        return this.items;
    }

    public void SetItems(IList<CellRangeBounds> value)
    {
        this.items = value;
    }

    public BlobRecord GetTrailer()
    {
        return this.trailer;
    }

    public void SetTrailer(BlobRecord value)
    {
        this.trailer = value;
    }

    public ChartLayout GetFooter()
    {
        return this.footer;
    }

    public void SetFooter(ChartLayout value)
    {
        this.footer = value;
    }

    protected override void ProcessRecord(BinaryBitWriter writer)
    {
        writer.Write(this.GetVersion());
        // Written as an int to match the ReadInt32 count prefix the reader expects.
        writer.Write(this.GetItems().Count);
        foreach (CellRangeBounds item in this.GetItems())
        {
            item.WriteTo(writer);
        }
        this.GetTrailer().WriteTo(writer);
        this.GetFooter().WriteTo(writer);
    }
}

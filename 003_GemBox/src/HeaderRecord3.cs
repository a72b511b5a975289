using System;
using System.Text;
using System.Globalization;
using System.Collections.Generic;
using GemBox.Spreadsheet;

internal sealed class HeaderRecord3 : RecordBase4
{
    private uint sequence;
    private int firstIndex;
    private int lastIndex;
    private ChartLayout payload;
    /// <summary>
    /// Reads sequence, first index, last index and then the layout. ProcessRecord writes them in
    /// the same order, so the two must change together.
    /// </summary>
    public HeaderRecord3(BinaryRecordReader reader)
    {
        SetSequence(reader.ReadUInt32());
        SetFirstIndex(reader.ReadInt32());
        SetLastIndex(reader.ReadInt32());
        SetPayload(new ChartLayout(reader));
    }
    public HeaderRecord3()
    {
    }
    public override int GetRecordId()
    {
        return 679;
    }
    public uint GetSequence()
    {
        return sequence;
    }
    public void SetSequence(uint value)
    {
        sequence = value;
    }
    public int GetFirstIndex()
    {
        return firstIndex;
    }
    public void SetFirstIndex(int value)
    {
        firstIndex = value;
    }
    public int GetLastIndex()
    {
        return lastIndex;
    }
    public void SetLastIndex(int value)
    {
        lastIndex = value;
    }
    public ChartLayout GetPayload()
    {
        return payload;
    }
    public void SetPayload(ChartLayout value)
    {
        payload = value;
    }
    protected override void ProcessRecord(BinaryBitWriter writer)
    {
        writer.Write(GetSequence());
        writer.Write(GetFirstIndex());
        writer.Write(GetLastIndex());
        // The payload must be set before writing. A record built with the empty constructor has
        // none.
        GetPayload().Write(writer);
    }
}

/*
 * Defines binary record types that each report a fixed numeric id and carry at most one value. A
 * reading constructor pulls the value from a BinaryRecordReader, and ProcessRecord writes it back
 * with a BinaryBitWriter, so the type and width read must match what is written. BlankRecord2
 * reads nothing and leaves writing to the base class. ExtendedRecord5 hands its payload handling
 * to RawPayloadRecord.
 */
using System;
using System.Text;
using System.Globalization;
using System.Collections.Generic;
using GemBox.Spreadsheet;
internal sealed class BlankRecord2 : RecordBase4
{
    public BlankRecord2(BinaryRecordReader reader)
    {
    }
    public BlankRecord2()
    {
    }
    public override int GetRecordId()
    {
        return 620;
    }
    protected override void ProcessRecord(BinaryBitWriter writer)
    {
        base.ProcessRecord(writer);
    }
}
internal sealed class TextRecord5 : RecordBase4
{
    private string text;
    public TextRecord5(BinaryRecordReader reader)
    {
        SetText(reader.ReadString());
    }
    public TextRecord5()
    {
    }
    public override int GetRecordId()
    {
        return 562;
    }
    public string GetText()
    {
        return text;
    }
    public void SetText(string value)
    {
        text = value;
    }
    protected override void ProcessRecord(BinaryBitWriter writer)
    {
        writer.WriteString(GetText());
    }
}
internal sealed class FlagRecord : RecordBase4
{
    private bool flag;
    public FlagRecord(BinaryRecordReader reader)
    {
        // Only a stored 1 becomes true, so any other integer, such as 2, reads as false and is
        // written back as 0.
        SetFlag(reader.ReadInt32() == 1);
    }
    public FlagRecord()
    {
    }
    public override int GetRecordId()
    {
        return 172;
    }
    public bool GetFlag()
    {
        return flag;
    }
    public void SetFlag(bool value)
    {
        flag = value;
    }
    protected override void ProcessRecord(BinaryBitWriter writer)
    {
        // Both branches are ints, so the flag is written as an int that matches the ReadInt32 in
        // the reading constructor.
        writer.Write(GetFlag() ? 1 : 0);
    }
}
internal sealed class ExtendedRecord5 : RawPayloadRecord
{
    public ExtendedRecord5(BinaryRecordReader reader)
      : base(reader)
    {
    }
    public override int GetRecordId()
    {
        return 548;
    }
}
internal sealed class CountRecord : RecordBase4
{
    private uint value;
    public CountRecord(BinaryRecordReader reader)
    {
        SetValue(reader.ReadUInt32());
    }
    public CountRecord()
    {
    }
    public override int GetRecordId()
    {
        return 505;
    }
    public uint GetValue()
    {
        return value;
    }
    public void SetValue(uint newValue)
    {
        value = newValue;
    }
    protected override void ProcessRecord(BinaryBitWriter writer)
    {
        writer.Write(GetValue());
    }
}

/*
 * Record holding a label string and a byte payload; the reader constructor and WriteTo must keep
 * the same order, string first and then the length-prefixed bytes.
 */
using System;

internal sealed class BlobRecord : RecordBase5
{
    private string label;
    private byte[] payload;


    public BlobRecord(BinaryRecordReader reader)
    {
        this.SetLabel(reader.ReadString());

        this.SetPayload(reader.ReadBytes());
    }


    /// <summary>
    /// Starts with an empty payload so WriteTo always has bytes to write; the label stays null
    /// until it is set.
    /// </summary>
    public BlobRecord()
    {
        this.SetPayload(Array.Empty<byte>());
    }


    public string GetLabel()
    {
        return this.label;
    }


    public void SetLabel(string label)
    {
        this.label = label;
    }


    public byte[] GetPayload()
    {
        return this.payload;
    }


    public void SetPayload(byte[] payload)
    {
        this.payload = payload;
    }


    public override void WriteTo(BinaryBitWriter writer)
    {
        writer.WriteString(this.GetLabel());

        writer.WriteBytesWithLength(this.GetPayload());
    }
}

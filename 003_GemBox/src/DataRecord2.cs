/// <summary>
/// Reads and writes a record made of a one-byte tag, one reserved byte and a SheetSettingsRecord2
/// body, and prints the tag and body as text.
/// </summary>
internal sealed class DataRecord2 : RecordBase5
{
    private byte tag;
    private SheetSettingsRecord2 body;

    public DataRecord2(BinaryRecordReader reader)
    {
        SetTag(reader.ReadByte());
        // This byte must still be consumed so that the body is read from the right position.
        reader.ReadByte(); // reserved
        SetBody(new SheetSettingsRecord2(reader));
    }

    /// <summary>
    /// Leaves the body null, so SetBody must be called before WriteTo or WriteContent.
    /// </summary>
    public DataRecord2()
    {
    }

    public byte GetTag()
    {
        return tag;
    }

    public void SetTag(byte value)
    {
        this.tag = value;
    }

    public SheetSettingsRecord2 GetBody()
    {
        return body;
    }

    public void SetBody(SheetSettingsRecord2 value)
    {
        this.body = value;
    }

    public override void WriteTo(BinaryBitWriter writer)
    {
        writer.Write(GetTag());
        // Writes zero into the reserved slot, keeping the layout the reading constructor expects.
        writer.Write((byte)0);
        GetBody().WriteTo(writer, false);
    }

    protected override void WriteContent(System.Text.StringBuilder builder)
    {
        builder.AppendLine(StringTable.GetLabel(-535151213) + GetTag().ToString());
        builder.AppendLine(
                StringTable.GetLabel(-535151176));

        this.GetBody().AppendText(builder);
    }
}

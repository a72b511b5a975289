/// <summary>
/// Reads and writes a record with id 43 laid out as version, a FlagBlock header, flags, length,
/// kind, rank, tier, one byte dropped on read and written as 0, a SheetSettingsRecord2 body,
/// checksum and name. The reader constructor consumes the fields in that order, ProcessRecord
/// writes them in the same order and AppendDebugText prints them as labeled lines, so all three
/// must change together.
/// </summary>
internal sealed class StreamRecord : RecordBase4
{
    private ushort version;

    private FlagBlock header;

    private ushort flags;

    private ushort length;

    private byte kind;

    private byte rank;

    private byte tier;

    private SheetSettingsRecord2 body;

    private byte checksum;

    private string name;

    public StreamRecord(BinaryRecordReader reader)
    {
        SetVersion(reader.bmzi());
        SetHeader(new FlagBlock(reader));
        SetFlags(reader.bmzi());
        SetLength(reader.bmzi());
        SetKind(reader.bmzc());
        SetRank(reader.bmzc());
        SetTier(reader.bmzc());
        // The byte is read and dropped, so a nonzero input value is lost and comes back as 0 when
        // the record is written.
        reader.bmzc();
        SetBody(new SheetSettingsRecord2(reader));
        SetChecksum(reader.bmzc());
        SetName(reader.bmzo());
    }

    public StreamRecord()
    {
        // Only the header is created; body and name stay null and the numeric fields zero, and
        // output then uses SheetSettingsRecord2.Default for the body.
        SetHeader(new FlagBlock());
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override int GetRecordId()
    {
        return 43;
    }

    public ushort GetVersion()
    {
        return version;
    }

    public void SetVersion(ushort value)
    {
        version = value;
    }

    public FlagBlock GetHeader()
    {
        return header;
    }

    public void SetHeader(FlagBlock value)
    {
        header = value;
    }

    public ushort GetFlags()
    {
        return flags;
    }

    public void SetFlags(ushort value)
    {
        flags = value;
    }

    public ushort GetLength()
    {
        return length;
    }

    public void SetLength(ushort value)
    {
        length = value;
    }

    public byte GetKind()
    {
        return kind;
    }

    public void SetKind(byte value)
    {
        kind = value;
    }

    public byte GetRank()
    {
        return rank;
    }

    public void SetRank(byte value)
    {
        rank = value;
    }

    public byte GetTier()
    {
        return tier;
    }

    public void SetTier(byte value)
    {
        tier = value;
    }

    public SheetSettingsRecord2 GetBody()
    {
        return body;
    }

    public void SetBody(SheetSettingsRecord2 value)
    {
        body = value;
    }

    public byte GetChecksum()
    {
        return checksum;
    }

    public void SetChecksum(byte value)
    {
        checksum = value;
    }

    public string GetName()
    {
        return name;
    }

    public void SetName(string value)
    {
        name = value;
    }

    protected override void ProcessRecord(BinaryBitWriter writer)
    {
        writer.Write(GetVersion());
        GetHeader().WriteTo(writer);
        writer.Write(GetFlags());
        writer.Write(GetLength());
        writer.Write(GetKind());
        writer.Write(GetRank());
        writer.Write(GetTier());
        // Keeps the position of the byte the reader constructor skips, so the body starts where
        // the reader expects it.
        writer.Write((byte)0);
        (GetBody() ?? SheetSettingsRecord2.Default).bmyu(writer, false);
        writer.Write(GetChecksum());
        writer.WriteString(GetName());
    }

    protected override void AppendDebugText(System.Text.StringBuilder builder)
    {
        builder.AppendLine(StringTable.GetLabel(-535154245) + GetVersion().ToString());
        GetHeader().AppendTo(builder);
        builder.AppendLine(StringTable.GetLabel(-535153929) + GetFlags().ToString());
        builder.AppendLine(StringTable.GetLabel(-535154152) + GetLength().ToString());
        builder.AppendLine(StringTable.GetLabel(-535154163) + GetKind().ToString());
        builder.AppendLine(StringTable.GetLabel(-535154127) + GetRank().ToString());
        builder.AppendLine(StringTable.GetLabel(-535154142) + GetTier().ToString());
        // The body's lines follow this label and come from Default when no body is set, matching
        // what ProcessRecord writes.
        builder.AppendLine(StringTable.GetLabel(-535154092));
        (GetBody() ?? SheetSettingsRecord2.Default).bmyt(builder);
        builder.AppendLine(StringTable.GetLabel(-535154109) + GetChecksum().ToString());
        builder.AppendLine(StringTable.GetLabel(-535154573) + GetName());
    }
}

/// <summary>
/// A binary record with id 669 that holds a ushort flags value plus integer width and height. The
/// reading constructor takes them from a BinaryRecordReader in flags, width, height order, and
/// ProcessRecord writes them back in that same order.
/// </summary>
internal sealed class HeaderRecord : RecordBase4
{
    private ushort flags;
    private int width;
    private int height;

    public HeaderRecord(BinaryRecordReader reader)
    {
        SetFlags(reader.bmzi());
        SetWidth(reader.bmzg());
        SetHeight(reader.bmzg());
    }

    public HeaderRecord()
    {
    }

    public override int GetRecordId() => 669;

    public ushort GetFlags() => flags;

    public void SetFlags(ushort value) => flags = value;

    public int GetWidth() => width;

    public void SetWidth(int value) => width = value;

    public int GetHeight() => height;

    public void SetHeight(int value) => height = value;

    protected override void ProcessRecord(BinaryBitWriter writer)
    {
        writer.Write(GetFlags());
        writer.Write(GetWidth());
        writer.Write(GetHeight());
    }
}

#nullable disable

/// <summary>
/// Keeps the pane payload as raw bytes, so it is written back unchanged without being parsed.
/// </summary>
internal sealed class PaneRecord : RawPayloadRecord
{
    public PaneRecord(BinaryRecordReader a) : base(a)
    {
    }

    public override int GetRecordId()
    {
        return 2071;
    }
}

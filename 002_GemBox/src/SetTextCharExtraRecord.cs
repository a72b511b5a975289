/// <summary>
/// Metafile record with one unsigned 16-bit value, its extra character spacing. Read takes only
/// that value, while Write emits the base record data before it. AppendDescription adds a line made
/// of a resolved label followed by the number. The attribute declares the record type and a size of
/// 4.
/// </summary>
[External.Wmf.WmfRecord(Type = WmfRecordType.META_SETTEXTCHAREXTRA, Size = 4)]
sealed class SetTextCharExtraRecord : WmfRecord2
{
    public SetTextCharExtraRecord()
    {
    }

    public ushort GetCharExtra()
    {
        return this.charExtra;
    }

    public void SetCharExtra(ushort value)
    {
        this.charExtra = value;
    }

    public sealed override void Read(System.IO.BinaryReader reader)
    {
        this.SetCharExtra(reader.ReadUInt16());
    }

    public sealed override void Write(System.IO.BinaryWriter writer)
    {
        base.Write(writer);
        writer.Write(this.GetCharExtra());
    }

    protected sealed override void AppendDescription(global::System.Text.StringBuilder builder)
    {
        base.AppendDescription(builder);
        builder.AppendLine(ResourceStrings.ResolveString(1898317267) + this.GetCharExtra().ToString());
    }

    private ushort charExtra;
}

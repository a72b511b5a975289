/*
 * WMF record holding one 16-bit text-alignment value. It reads the value, writes it, adds it to
 * the details text as a number and a name, and hands it to a drawing context through cwvn.
 */
using System.IO;
using System.Text;

[External.Wmf.WmfRecord(Type = MetafileRecordType.META_SETTEXTALIGN)]
internal sealed class SetTextAlignRecord : WmfRecord2
{
    private TextAlignFlags textAlign;

    public SetTextAlignRecord()
    {
    }

    public TextAlignFlags GetTextAlign()
    {
        return textAlign;
    }

    public void SetTextAlign(TextAlignFlags value)
    {
        this.textAlign = value;
    }

    public override void ReadFrom(BinaryReader reader)
    {
        this.SetTextAlign((TextAlignFlags)reader.ReadUInt16());

        // Any bytes the record length shows beyond the field are skipped; e.g. GetByteLength 10
        // moves the stream forward 2 bytes.
        if (GetByteLength() > 8u)
            reader.BaseStream.Seek(GetByteLength() - 8u, SeekOrigin.Current);
    }

    public override void WriteTo(BinaryWriter writer)
    {
        // The size is fixed at 4 before the base header is written, so a length read earlier does
        // not carry into the output.
        SetSize(4u);

        base.WriteTo(writer);

        writer.Write((ushort)this.GetTextAlign());
    }

    protected override void AppendDetails(StringBuilder text)
    {
        base.AppendDetails(text);

        text.AppendFormat(ResourceStrings.GetString(-1865300116), (ushort)this.GetTextAlign(), this.GetTextAlign().ToString()).AppendLine();
    }

    public override void __nff746b11ce04fafd0e72961b(DrawContext context)
    {
        context.cwvn(this.GetTextAlign());
    }
}

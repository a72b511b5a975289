/*
 * Reads, writes, describes and plays back a record that carries one 16-bit alignment value stored
 * as ClipState, which playback passes to DrawingContext2.SetClipState.
 */
using System.IO;
using System.Text;

#nullable disable
/// <summary>
/// The META_SETTEXTALIGN record sets the text-alignment mode for the playback device context.
/// </summary>
[External.Wmf.WmfRecord(Type = WmfRecordType.META_SETTEXTALIGN)]
internal sealed class SetTextAlignRecord : WmfRecord2
{
    private ClipState __TextAlignMode;

    public SetTextAlignRecord()
    {
    }

    public ClipState GetTextAlignment() => this.__TextAlignMode;

    public void SetTextAlignment(ClipState value) => this.__TextAlignMode = value;

    public override void Read(BinaryReader reader)
    {
        this.SetTextAlignment((ClipState)reader.ReadUInt16());
        // Bytes beyond the 8 that the code accounts for are skipped; a record with a byte length
        // of 12 skips 4 bytes, so the next record starts in the right place.
        if (this.GetByteLength() > 8U)
        {
            reader.BaseStream.Seek(this.GetByteLength() - 8U, System.IO.SeekOrigin.Current);
        }
    }

    public override void Write(BinaryWriter writer)
    {
        // The size is set before base.Write so that the header written there already carries it.
        this.SetRecordSize(4U);
        base.Write(writer);
        writer.Write((ushort)this.GetTextAlignment());
    }

    protected override void AppendDescription(StringBuilder sb)
    {
        base.AppendDescription(sb);
        sb.AppendFormat(ResourceStrings.ResolveString(1898317193), (ushort)this.GetTextAlignment(), this.GetTextAlignment().ToString()).AppendLine();
    }

    public override void __nea8dcac322bcebc51ac1b747(DrawingContext2 renderer)
    {
        renderer.SetClipState(this.GetTextAlignment());
    }
}
#nullable restore

/*
 * WMF window-extent record holding two signed 16-bit extents, which the WmfRecord2 overrides read,
 * write, describe and play.
 */
using System.IO;
using System.Text;
using External.Wmf;

[WmfRecord(Type = WmfRecordType.META_SETWINDOWEXT, Size = 5u)]
internal sealed class SetWindowExtRecord : WmfRecord2 {
    private short extentX;
    private short extentY;

    public SetWindowExtRecord() {
    }

    public short GetExtentX() {
        return extentX;
    }

    public void SetExtentX(short value) {
        extentX = value;
    }

    public short GetExtentY() {
        return extentY;
    }

    public void SetExtentY(short value) {
        extentY = value;
    }

    /// <summary>
    /// Reads only the two parameters, X then Y; Write emits them in the same order after the base
    /// data, so the two methods must stay in step.
    /// </summary>
    public override void Read(BinaryReader reader) {
        this.SetExtentX(reader.ReadInt16());
        this.SetExtentY(reader.ReadInt16());
    }

    public override void Write(BinaryWriter writer) {
        base.Write(writer);
        writer.Write(this.GetExtentX());
        writer.Write(this.GetExtentY());
    }

    protected override void AppendDescription(StringBuilder builder) {
        base.AppendDescription(builder);
        // Each extent gets its own line, prefixed by a resolved resource label.
        builder.AppendLine(ResourceStrings.ResolveString(1898316149) + this.GetExtentX());
        builder.AppendLine(ResourceStrings.ResolveString(1898316143) + this.GetExtentY());
    }

    /// <summary>
    /// The extents are passed to Scale in Y, X order.
    /// </summary>
    public override void Play(DrawingContext2 context) {
        context.Scale(this.GetExtentY(), this.GetExtentX());
    }
}

/*
 * Reads, writes, describes and dispatches a WMF META_SETWINDOWORG record holding a window origin
 * as two 16-bit values. The stream order is Y before X in both reading and writing, so a record
 * round-trips unchanged. The visitor and the getters expose the values as X and Y.
 */
using System.IO;
using External.Wmf;

[WmfRecord(Type = WmfRecordType.META_SETWINDOWORG, Size = 5u)]
internal sealed class SetWindowOriginRecord : WmfRecordBase {
    private short originX;
    public short GetOriginX() {
        return originX;
    }
    public void SetOriginX(short value) {
        originX = value;
    }
    private short originY;
    /// <returns>Vertical position of point.</returns>
    public short GetOriginY() {
        return originY;
    }
    public void SetOriginY(short value) {
        originY = value;
    }
    public SetWindowOriginRecord() {
    }
    public override void __n3feeae33f01038b13b820d0b(BinaryReader reader) {
        // Y is read first, and writing must keep this order for the values not to swap.
        SetOriginY(reader.ReadInt16());
        SetOriginX(reader.ReadInt16());
    }
    public override void __n4566adbcecd4dc6d93a4fb75(BinaryWriter writer) {
        // The base writes its part first, then the two values follow in the same Y-then-X order
        // used when reading.
        base.__n4566adbcecd4dc6d93a4fb75(writer);
        writer.Write(GetOriginY());
        writer.Write(GetOriginX());
    }
    protected override void AppendDescription(System.Text.StringBuilder builder) {
        base.AppendDescription(builder);
        builder.AppendLine("Y:   " + GetOriginY());
        builder.AppendLine("X:   " + GetOriginX());
    }
    public override void ApplyTo(RecordVisitor visitor) {
        // The visitor receives X then Y, which is the reverse of the stream order.
        visitor.bndh(GetOriginX(), GetOriginY());
    }
}

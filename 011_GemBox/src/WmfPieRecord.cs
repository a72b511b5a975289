using System.Text;
using External.Wmf;

using Rectangle = System.Drawing.Rectangle;
using Point = System.Drawing.Point;

/// <summary>
/// Represents a META_PIE record, which draws a pie-shaped wedge.
/// </summary>
[WmfRecord(Type = WmfRecordType.META_PIE, Size = 11)]
internal sealed class WmfPieRecord : WmfRecordBase {
    /// <summary>
    /// Fields follow the on-disk order of the record parameters, which is the reverse of bounds
    /// then start then end.
    /// </summary>
    private short endY;
    private short endX;
    private short startY;
    private short startX;
    private short bottom;
    private short right;
    private short top;
    private short left;

    /// <summary>
    /// Initializes a new instance of the <see cref="WmfPieRecord"/> class.
    /// </summary>
    public WmfPieRecord() {
    }

    public short GetEndY() {
        return endY;
    }

    public void SetEndY(short value) {
        endY = value;
    }

    public short GetEndX() {
        return endX;
    }

    public void SetEndX(short value) {
        endX = value;
    }

    public short GetStartY() {
        return startY;
    }

    public void SetStartY(short value) {
        startY = value;
    }

    public short GetStartX() {
        return startX;
    }

    public void SetStartX(short value) {
        startX = value;
    }

    public short GetBottom() {
        return bottom;
    }

    public void SetBottom(short value) {
        bottom = value;
    }

    public short GetRight() {
        return right;
    }

    public void SetRight(short value) {
        right = value;
    }

    public short GetTop() {
        return top;
    }

    public void SetTop(short value) {
        top = value;
    }

    public short GetLeft() {
        return left;
    }

    public void SetLeft(short value) {
        left = value;
    }

    /// <summary>
    /// Each coordinate is cut to 16 bits; values outside the short range wrap and are not clamped.
    /// </summary>
    public void SetBounds(
        Rectangle bounds,
        Point start,
        Point end) {
        SetEndY((short)end.Y);
        SetEndX((short)end.X);
        SetStartY((short)start.Y);
        SetStartX((short)start.X);
        SetBottom((short)bounds.Bottom);
        SetRight((short)bounds.Right);
        SetTop((short)bounds.Top);
        SetLeft((short)bounds.Left);
    }

    /// <summary>
    /// Reads the record content from the specified <see cref="System.IO.BinaryReader"/>.
    /// </summary>
    /// <param name="br">The <see cref="System.IO.BinaryReader"/> from which the record is read.</param>
    public override void __n3feeae33f01038b13b820d0b(System.IO.BinaryReader br) {
        // Read order must match the write order below: end point, start point, then bottom, right,
        // top, left.
        SetEndY(br.ReadInt16());
        SetEndX(br.ReadInt16());
        SetStartY(br.ReadInt16());
        SetStartX(br.ReadInt16());
        SetBottom(br.ReadInt16());
        SetRight(br.ReadInt16());
        SetTop(br.ReadInt16());
        SetLeft(br.ReadInt16());
    }

    /// <summary>
    /// Writes the record to the specified <see cref="System.IO.BinaryWriter"/>.
    /// </summary>
    /// <param name="bw">The <see cref="System.IO.BinaryWriter"/> to which the record is written.</param>
    public override void __n4566adbcecd4dc6d93a4fb75(System.IO.BinaryWriter bw) {
        // The base header is written first; the fixed size of 11 covers it plus these eight 16-bit
        // values.
        base.__n4566adbcecd4dc6d93a4fb75(bw);
        bw.Write(GetEndY());
        bw.Write(GetEndX());
        bw.Write(GetStartY());
        bw.Write(GetStartX());
        bw.Write(GetBottom());
        bw.Write(GetRight());
        bw.Write(GetTop());
        bw.Write(GetLeft());
    }

    /// <summary>
    /// Gets the record data string representation.
    /// </summary>
    /// <param name="sb">The <see cref="System.Text.StringBuilder"/> to which the record data is appended.</param>
    protected override void AppendDescription(StringBuilder sb) {
        base.AppendDescription(sb);
        sb.AppendLine(StringTable.bvwc(-1060895971) + GetEndY().ToString());
        sb.AppendLine(StringTable.bvwc(-1060895890) + GetEndX().ToString());
        sb.AppendLine(StringTable.bvwc(-1060895873) + GetStartY().ToString());
        sb.AppendLine(StringTable.bvwc(-1060895928) + GetStartX().ToString());
        sb.AppendLine(StringTable.bvwc(-1060896023) + GetBottom().ToString());
        sb.AppendLine(StringTable.bvwc(-1060896012) + GetRight().ToString());
        sb.AppendLine(StringTable.bvwc(-1060896058) + GetTop().ToString());
        sb.AppendLine(StringTable.bvwc(-1060896042) + GetLeft().ToString());
    }
}

using System;
using System.IO;
using System.Numerics;
using System.Text;

[External.Wmf.WmfRecord(Type = WmfRecordType.META_CREATEPENINDIRECT, Size = 8)]
internal sealed class CreatePenIndirectRecord : WmfRecord2
{
    /// <summary>
    /// The low byte holds the dash style, bits 8-11 hold the end cap, and bits 12-15 hold the line
    /// join.
    /// </summary>
    private const ItemKind PenStyleMask = (ItemKind)255;
    private const ItemKind PenEndCapMask = (ItemKind)3840;
    private const ItemKind PenJoinMask = (ItemKind)61440;

    private ItemKind penStyle; //A 16-bit unsigned integer that specifies the pen type.
    private Vector2 penWidth; //A WMF PointS Object that specifies the width and height, in logical units.If the width is 0, the pen is a single pixel wide, regardless ofthe scaling of the output device. If the height is 0, the pen is a single pixel high,regardless of the scaling of the output device.
    private Brush3 penColor; //A WMF ColorRef Object that specifies the color of the pen.

    public CreatePenIndirectRecord()
    {
        SetPenColor(BorderColor.Default);
        SetPenStyle(ItemKind.PS_COSMETIC);
        // By default the pen is 4 by 4 logical units, with a cosmetic style and the default border
        // color.
        SetPenWidth(new Vector2(4F, 4F));
    }

    public ItemKind GetPenStyle()
    {
        return penStyle;
    }

    public void SetPenStyle(ItemKind value)
    {
        penStyle = value;
    }

    public Vector2 GetPenWidth()
    {
        return penWidth;
    }

    public void SetPenWidth(Vector2 value)
    {
        penWidth = value;
    }

    public Brush3 GetPenColor()
    {
        return penColor;
    }

    public void SetPenColor(Brush3 value)
    {
        penColor = value;
    }

    public override void Read(BinaryReader reader)
    {
        // Record layout: a 16-bit style, then the width and height as signed 16-bit values, then
        // four color bytes read as R, G, B with the fourth byte ignored. Alpha is always 255.
        SetPenStyle((ItemKind)reader.ReadUInt16());
        short width = reader.ReadInt16();
        short height = reader.ReadInt16();
        SetPenWidth(new Vector2(width, height));
        byte[] color = reader.ReadBytes(4);
        SetPenColor(new Brush3(255, color[0], color[1], color[2]));
    }

    public override void Write(BinaryWriter writer)
    {
        base.Write(writer);
        writer.Write((ushort)GetPenStyle());
        // The sizes are written as unsigned 16-bit values, while Read reads them as signed; the
        // bit pattern is the same for values in the Int16 range.
        writer.Write((ushort)GetPenWidth().X);
        writer.Write((ushort)GetPenWidth().Y);
        GetPenColor().GetComponents(out _, out byte red, out byte green, out byte blue);
        writer.Write(red);
        writer.Write(green);
        writer.Write(blue);
        // The fourth byte of the ColorRef is written as zero.
        writer.Write((byte)0);
    }

    protected override void Describe(StringBuilder builder)
    {
        base.Describe(builder);
        _ = builder.AppendLine(StringTable.GetLabel(-535788263) + GetPenStyle().ToString());
        _ = builder.AppendLine(StringTable.GetLabel(-535789484) + GetPenWidth().ToString());
        _ = builder.AppendLine(StringTable.GetLabel(-535788573) + GetPenColor().ToString());
    }

    public override void WriteTo(WmfRenderContext context)
    {
        var dash = GetPenStyle() & PenStyleMask;

        DashPattern dashPattern;
        var strokeColor = GetPenColor();
        switch (dash)
        {
            // Unknown styles draw solid lines, as the cosmetic style does. The null style draws
            // nothing, so it gets the empty color, as a null brush does.
            default:
                dashPattern = default;
                break;
            case ItemKind.PS_NULL:
                dashPattern = default;
                strokeColor = Brush3.EmptyColor;
                break;
            case ItemKind.PS_COSMETIC:
                dashPattern = default;
                break;
            case ItemKind.PS_DASH:
                dashPattern = new DashPattern(new double[] { 4, 3 }, 0);
                break;
            case ItemKind.PS_DOT:
                dashPattern = new DashPattern(new double[] { 1, 3 }, 0);
                break;
            case ItemKind.PS_DASHDOT:
                dashPattern = new DashPattern(new double[] { 4, 3, 1, 3 }, 0);
                break;
            case ItemKind.PS_DASHDOTDOT:
                // The dash arrays give alternating on and off lengths. For example, 4,3 means 4
                // units drawn and then 3 units skipped.
                dashPattern = new DashPattern(new double[] { 3, 1, 1, 1, 1, 1 }, 0);
                break;
            case ItemKind.PS_ALTERNATE:
                dashPattern = new DashPattern(new double[] { 1, 1 }, 0);
                break;
        }

        var endCap = GetPenStyle() & PenEndCapMask;

        LineCap3 endCapStyle;
        switch (endCap)
        {
            // The cap bits decode to round unless they are exactly square or flat; the join bits
            // are handled the same way below.
            default:
                endCapStyle = LineCap3.Round;
                break;
            case ItemKind.PS_ENDCAP_SQUARE:
                endCapStyle = LineCap3.Square;
                break;
            case ItemKind.PS_ENDCAP_FLAT:
                endCapStyle = LineCap3.Flat;
                break;
        }

        var join = GetPenStyle() & PenJoinMask;

        LineJoin joinStyle;
        switch (join)
        {
            default:
                joinStyle = LineJoin.Round;
                break;
            case ItemKind.PS_JOIN_BEVEL:
                joinStyle = LineJoin.Bevel;
                break;
            case ItemKind.PS_JOIN_MITER:
                joinStyle = LineJoin.Miter;
                break;
        }

        // Only the X width is used, clamped to at least 1, so a zero-width pen is drawn one unit
        // wide. The height is ignored, and the miter limit is fixed at 10.
        var result = new Pen(strokeColor, Math.Max(1.0f, GetPenWidth().X), endCapStyle, joinStyle, 10, dashPattern);
        context.AddObject(result);
    }
}

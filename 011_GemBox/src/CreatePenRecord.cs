/*
 * Holds one WMF pen definition (style flags, a two-component width and a color) and moves it
 * between the binary record, a text description and a graphics context. ReadFrom and WriteTo share
 * a ten-byte field layout: a 16-bit style, 16-bit X and Y widths, and four color bytes.
 * ApplyToContext splits the style flags into dash, end-cap and join choices and passes them to the
 * context as one stroke.
 */
using System;
using System.IO;
using System.Numerics;
using System.Text;
[External.Wmf.WmfRecord(Type = WmfRecordType.META_CREATEPENINDIRECT, Size = 8)]
internal sealed class CreatePenRecord : WmfRecordBase
{
    private PenStyleFlags penStyle;
    private Vector2 penWidth;
    private ArgbColor penColor;

    /// <summary>
    /// A new record starts as a cosmetic pen, four units wide on both axes, colored
    /// DefaultStyle.asek.
    /// </summary>
    public CreatePenRecord()
    {
        SetPenColor(DefaultStyle.asek);
        SetPenStyle(PenStyleFlags.PS_COSMETIC);
        SetPenWidth(new Vector2(4, 4));
    }

    public PenStyleFlags GetPenStyle() => penStyle;

    public void SetPenStyle(PenStyleFlags value) => penStyle = value;

    public Vector2 GetPenWidth() => penWidth;

    public void SetPenWidth(Vector2 value) => penWidth = value;

    public ArgbColor GetPenColor() => penColor;

    public void SetPenColor(ArgbColor value) => penColor = value;

    public override void ReadFrom(BinaryReader reader)
    {
        SetPenStyle((PenStyleFlags)reader.ReadUInt16());
        var x = reader.ReadInt16();
        var y = reader.ReadInt16();
        SetPenWidth(new Vector2(x, y));

        // The fourth color byte is read but discarded. The first ArgbColor component is fixed at
        // 255, and bytes 0 to 2 fill the other three in order.
        var color = reader.ReadBytes(4);
        SetPenColor(new ArgbColor(255, color[0], color[1], color[2]));
    }

    public override void WriteTo(BinaryWriter writer)
    {
        base.WriteTo(writer);

        writer.Write((ushort)GetPenStyle());
        // The float widths are cast to ushort, so any fraction is dropped: a width of 4.7 is
        // written as 4.
        writer.Write((ushort)GetPenWidth().X);
        writer.Write((ushort)GetPenWidth().Y);

        // The first component from ptv is dropped and a zero byte pads the color to four bytes, so
        // ReadFrom restores that component as 255.
        GetPenColor().ptv(out _, out var red, out var green, out var blue);
        writer.Write(red);
        writer.Write(green);
        writer.Write(blue);
        writer.Write((byte)0);
    }

    protected override void AppendDescription(StringBuilder builder)
    {
        base.AppendDescription(builder);

        builder.AppendLine(StringLookup.ogo(-1326183144) + GetPenStyle().ToString());
        builder.AppendLine(StringLookup.ogo(-1326184369) + GetPenWidth().ToString());
        builder.AppendLine(StringLookup.ogo(-1326182626) + GetPenColor().ToString());
    }

    public override void ApplyToContext(GraphicsContext context)
    {
        // Only the low byte picks the dash pattern, so cap and join bits in the same value cannot
        // push it into the default branch.
        var style = GetPenStyle() & (PenStyleFlags)0xFF;

        DashPattern dash = style switch
        {
            PenStyleFlags.PS_NULL => default,
            PenStyleFlags.PS_COSMETIC => default,
            PenStyleFlags.PS_DASH => new DashPattern(new[] { 4d, 3d }, 0),
            PenStyleFlags.PS_DOT => new DashPattern(new[] { 1d, 3d }, 0),
            PenStyleFlags.PS_DASHDOT => new DashPattern(new[] { 4d, 3d, 1d, 3d }, 0),
            PenStyleFlags.PS_DASHDOTDOT => new DashPattern(new[] { 3d, 1d, 1d, 1d, 1d, 1d }, 0),
            PenStyleFlags.PS_ALTERNATE => new DashPattern(new[] { 1d, 1d }, 0),
            _ => default
        };

        // Cap bits other than square or flat, including none at all, give a round cap; the join
        // switch below falls back to round in the same way.
        var cap = (GetPenStyle() & (PenStyleFlags)0xF00) switch
        {
            PenStyleFlags.PS_ENDCAP_SQUARE => LineCap3.Square,
            PenStyleFlags.PS_ENDCAP_FLAT => LineCap3.Flat,
            _ => LineCap3.Round
        };

        var join = (GetPenStyle() & (PenStyleFlags)0xF000) switch
        {
            PenStyleFlags.PS_JOIN_BEVEL => LineJoin.Bevel,
            PenStyleFlags.PS_JOIN_MITER => LineJoin.Miter,
            _ => LineJoin.Round
        };

        // Only the X width is used, raised to at least 1, so a zero-width pen still strokes one
        // unit wide. The miter limit is fixed at 10. The null style draws nothing, so it gets the
        // empty color.
        var stroke = new StrokeStyle2(style == PenStyleFlags.PS_NULL ? default : GetPenColor(), Math.Max(1f, GetPenWidth().X), cap, join, 10, dash);
        context.rrq(stroke);
    }
}

using System;
using System.IO;
using System.Text;

using External.Wmf;

/// <summary>
/// Defines a logical brush used to paint figures.
/// </summary>
[WmfRecord(Type = MetafileRecordType.META_CREATEBRUSHINDIRECT, Size = 7)]
internal sealed class BrushRecord : WmfRecord2
{
    /// <summary>
    /// WMF logical brush record: a 16-bit style, 4 color bytes (R, G, B, then a reserved byte) and
    /// a 16-bit hatch.
    /// </summary>
    private BrushStyle brushStyle;
    private ColorValue2 color;
    private HatchStyle hatchStyle;

    public BrushRecord()
    {
        SetColor(PenColor.Default);
        SetBrushStyle(BrushStyle.BS_SOLID);
        SetHatchStyle(HatchStyle.HS_HORIZONTAL);
    }

    /// <summary>
    /// Gets or sets wmf brush style.
    /// </summary>
    public BrushStyle GetBrushStyle()
    {
        return brushStyle;
    }

    public void SetBrushStyle(BrushStyle value)
    {
        brushStyle = value;
    }

    /// <summary>
    /// Gets or sets wmf brush color.
    /// </summary>
    public ColorValue2 GetColor()
    {
        return color;
    }

    public void SetColor(ColorValue2 value)
    {
        color = value;
    }

    /// <summary>
    /// Gets or sets wmf brush hatch style.
    /// </summary>
    public HatchStyle GetHatchStyle()
    {
        return hatchStyle;
    }

    public void SetHatchStyle(HatchStyle value)
    {
        hatchStyle = value;
    }

    /// <summary>
    /// Read raw data.
    /// </summary>
    /// <param name="br"><see cref="BinaryReader"/> instance.</param>
    public override void ReadFrom(BinaryReader br)
    {
        SetBrushStyle((BrushStyle)br.ReadUInt16());
        var rgb = br.ReadBytes(4);
        // The fourth color byte is read but ignored, and alpha is always set to 255.
        SetColor(new ColorValue2(255, rgb[0], rgb[1], rgb[2]));
        SetHatchStyle((HatchStyle)br.ReadUInt16());
    }

    /// <summary>
    /// Write raw data.
    /// </summary>
    /// <param name="bw"><see cref="BinaryWriter"/> instance.</param>
    public override void WriteTo(BinaryWriter bw)
    {
        base.WriteTo(bw);
        bw.Write((ushort)GetBrushStyle());

        byte r, g, b, a;
        GetColor().GetArgb(out a, out r, out g, out b);
        bw.Write(r);
        bw.Write(g);
        bw.Write(b);
        // The reserved fourth color byte is always written as 0, and alpha is not stored.
        bw.Write((byte)0);

        bw.Write((ushort)GetHatchStyle());
    }

    protected override void AppendDetails(StringBuilder builder)
    {
        base.AppendDetails(builder);
        builder.AppendLine(ResourceStrings.GetString(-1865298367) + GetBrushStyle().ToString());
        builder.AppendLine(ResourceStrings.GetString(-1865298242) + GetColor().ToString());
        builder.AppendLine(ResourceStrings.GetString(-1865298259) + GetHatchStyle().ToString());
    }

    public override void Play(DrawContext output)
    {
        // A null-style brush paints transparent whatever its stored color.
        ColorValue2 brushColor = GetBrushStyle() == BrushStyle.BS_NULL ? ColorValue2.Transparent : GetColor();
        output.SetBrushColor(brushColor);
    }
}

/*
 * Holds one pixel's color and its x and y coordinates. Reading takes four color bytes, then y,
 * then x. Writing emits the base record data first and then the same layout. Y comes before x in
 * both directions, and the fourth color byte carries nothing.
 */
using System;
using System.Text;
using System.IO;

/// <summary>
/// Represents <c>META_SETPIXEL</c> Windows Metafile record, which sets the pixel at the specified coordinates to the specified color.
/// </summary>
[External.Wmf.WmfRecord(Type = WmfRecordType.META_SETPIXEL, Size = sizeof(uint) + 3)]
internal sealed class SetPixelRecord : WmfRecordBase
{
    private System.Drawing.Color color;

    private short y;

    private short x;

    /// <summary>
    /// Gets or sets the color of the pixel.
    /// </summary>
    /// <value>The color of the pixel.</value>
    public System.Drawing.Color GetPixelColor()
    {
        return this.color;
    }

    public void SetPixelColor(System.Drawing.Color value)
    {
        this.color = value;
    }

    /// <summary>
    /// Gets or sets the y-coordinate of the pixel - in logical units - to be set.
    /// </summary>
    /// <value>The y-coordinate of the pixel.</value>
    public short GetY()
    {
        return this.y;
    }

    public void SetY(short value)
    {
        this.y = value;
    }

    /// <summary>
    /// Gets or sets the x-coordinate of the pixel - in logical units - to be set.
    /// </summary>
    /// <value>The x-coordinate of the pixel.</value>
    public short GetX()
    {
        return this.x;
    }

    public void SetX(short value)
    {
        this.x = value;
    }

    /// <summary>
    /// The fourth byte is read and dropped. Color.FromArgb with three components always yields an
    /// opaque color with alpha 255.
    /// </summary>
    public override void __n3feeae33f01038b13b820d0b(BinaryReader reader)
    {
        byte[] b = reader.ReadBytes(4);
        this.SetPixelColor(System.Drawing.Color.FromArgb(b[0], b[1], b[2]));
        this.SetY(reader.ReadInt16());
        this.SetX(reader.ReadInt16());
    }

    public override void __n4566adbcecd4dc6d93a4fb75(BinaryWriter writer)
    {
        // The base data goes first. The zero byte pads the color to four bytes, so alpha is lost:
        // a color with alpha 128 reads back with alpha 255.
        base.__n4566adbcecd4dc6d93a4fb75(writer);
        writer.Write(GetPixelColor().R);
        writer.Write(GetPixelColor().G);
        writer.Write(GetPixelColor().B);
        writer.Write((byte)0);
        writer.Write(GetY());
        writer.Write(GetX());
    }

    /// <summary>
    /// Adds the color, y and x lines after the base description, each with a label taken from the
    /// string table.
    /// </summary>
    protected override void AppendDescription(StringBuilder builder)
    {
        base.AppendDescription(builder);
        builder.AppendLine(StringTable.bvwc(-1060895580) + GetPixelColor().ToString());
        builder.AppendLine(StringTable.bvwc(-1060895212) + GetY().ToString());
        builder.AppendLine(StringTable.bvwc(-1060895122) + GetX().ToString());
    }
}

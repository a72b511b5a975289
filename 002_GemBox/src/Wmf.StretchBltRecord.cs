using System.IO;
using System.Text;
using External.Wmf;

/// <summary>
/// Stretches a bitmap from a source rectangle into a destination rectangle.
/// </summary>
[WmfRecord(Type = WmfRecordType.META_STRETCHBLT, SizeIsVariable = true)]
internal sealed class StretchBltRecord : WmfRecord2
{
    #region Fields

    /// <summary>
    /// The fields are written in a fixed order in Write, not in their declaration order.
    /// </summary>
    private RasterOperation2 rasterOperation;

    private short widthSrc;
    private short heightSrc;
    private short yDest;
    private short xDest;
    private short width;
    private short height;
    private short ySrc;
    private short xSrc;

    private LookupTableBox? dibSrc;

    #endregion

    #region StretchBltRecord

    /// <summary>
    /// Initializes a new instance of the <see cref="StretchBltRecord"/> class.
    /// </summary>
    public StretchBltRecord() : base()
    {
    }

    /// <summary>
    /// Gets a raster-operation code that defines how the color data for the source rectangle
    /// is to be combined with the color data for the destination rectangle to achieve the final color.
    /// </summary>
    /// <returns>A raster-operation code.</returns>
    public RasterOperation2 RasterOperation()
    {
        return this.rasterOperation;
    }

    /// <summary>
    /// Sets a raster-operation code that defines how the color data for the source rectangle
    /// is to be combined with the color data for the destination rectangle to achieve the final color.
    /// </summary>
    /// <param name="value">A raster-operation code.</param>
    public void RasterOperation(RasterOperation2 value)
    {
        this.rasterOperation = value;
    }

    /// <summary>
    /// Gets the height, in logical units, of the source bitmap.
    /// </summary>
    /// <returns>A height value.</returns>
    public short SourceHeight()
    {
        return this.heightSrc;
    }

    /// <summary>
    /// Sets the height, in logical units, of the source bitmap.
    /// </summary>
    /// <param name="value">A height value.</param>
    public void SourceHeight(short value)
    {
        this.heightSrc = value;
    }

    /// <summary>
    /// Gets the width, in logical units, of the source bitmap.
    /// </summary>
    /// <returns>A width value.</returns>
    public short SourceWidth()
    {
        return this.widthSrc;
    }

    /// <summary>
    /// Sets the width, in logical units, of the source bitmap.
    /// </summary>
    /// <param name="value">A width value.</param>
    public void SourceWidth(short value)
    {
        this.widthSrc = value;
    }

    /// <summary>
    /// Gets the y-coordinate, in logical units, of the source bitmap.
    /// </summary>
    /// <returns>A y-coordinate.</returns>
    public short SourceY()
    {
        return this.ySrc;
    }

    /// <summary>
    /// Sets the y-coordinate, in logical units, of the source bitmap.
    /// </summary>
    /// <param name="value">A y-coordinate.</param>
    public void SourceY(short value)
    {
        this.ySrc = value;
    }

    /// <summary>
    /// Gets the x-coordinate, in logical units, of the source bitmap.
    /// </summary>
    /// <returns>A x-coordinate.</returns>
    public short SourceX()
    {
        return this.xSrc;
    }

    /// <summary>
    /// Sets the x-coordinate, in logical units, of the source bitmap.
    /// </summary>
    /// <param name="value">A x-coordinate.</param>
    public void SourceX(short value)
    {
        this.xSrc = value;
    }

    /// <summary>
    /// Gets the height, in logical units, of the destination rectangle.
    /// </summary>
    /// <returns>A height value.</returns>
    public short DestHeight()
    {
        return this.height;
    }

    /// <summary>
    /// Sets the height, in logical units, of the destination rectangle.
    /// </summary>
    /// <param name="value">A height value.</param>
    public void DestHeight(short value)
    {
        this.height = value;
    }

    /// <summary>
    /// Gets the width, in logical units, of the destination rectangle.
    /// </summary>
    /// <returns>A width value.</returns>
    public short DestWidth()
    {
        return this.width;
    }

    /// <summary>
    /// Sets the width, in logical units, of the destination rectangle.
    /// </summary>
    /// <param name="value">A width value.</param>
    public void DestWidth(short value)
    {
        this.width = value;
    }

    /// <summary>
    /// Gets the y-coordinate, in logical units, of the upper-left corner of the destination rectangle.
    /// </summary>
    /// <returns>A y-coordinate.</returns>
    public short DestY()
    {
        return this.yDest;
    }

    /// <summary>
    /// Sets the y-coordinate, in logical units, of the upper-left corner of the destination rectangle.
    /// </summary>
    /// <param name="value">A y-coordinate.</param>
    public void DestY(short value)
    {
        this.yDest = value;
    }

    /// <summary>
    /// Gets the x-coordinate, in logical units, of the upper-left corner of the destination rectangle.
    /// </summary>
    /// <returns>A x-coordinate.</returns>
    public short DestX()
    {
        return this.xDest;
    }

    /// <summary>
    /// Sets the x-coordinate, in logical units, of the upper-left corner of the destination rectangle.
    /// </summary>
    /// <param name="value">A x-coordinate.</param>
    public void DestX(short value)
    {
        this.xDest = value;
    }

    /// <summary>
    /// Gets the bitmap containing the source color data.
    /// </summary>
    /// <returns>The bitmap containing the source color data.</returns>
    public LookupTableBox? Bitmap()
    {
        return this.dibSrc;
    }

    /// <summary>
    /// Sets the bitmap containing the source color data.
    /// </summary>
    /// <param name="value">The bitmap containing the source color data.</param>
    public void Bitmap(LookupTableBox? value)
    {
        this.dibSrc = value;
    }

    /// <summary>
    /// Writes the contents of a WMF record to the output stream.
    /// </summary>
    public override void Write(BinaryWriter writer)
    {
        // The length is 24 plus either 2 for the placeholder when there is no bitmap, or the
        // bitmap's size. A bitmap whose size is 40, for example, gives 64. The length must be set
        // before base.Write, because the header is written there.
        this.SetByteLength((uint)(24 + (this.Bitmap() == null ? 2 : this.Bitmap()!.GetSize())));
        base.Write(writer);

        // The raster operation is written as a 32-bit value ahead of all the coordinates.
        writer.Write((uint)this.RasterOperation());
        // The source width and height are written only when a bitmap follows. Without a bitmap,
        // the record has no source extent.
        if (this.Bitmap() != null)
        {
            writer.Write(this.SourceHeight());
            writer.Write(this.SourceWidth());
        }

        writer.Write(this.SourceY());
        writer.Write(this.SourceX());
        // Without a bitmap, a zero short takes that position, so the destination fields that
        // follow keep a fixed layout.
        if (this.Bitmap() == null)
        {
            writer.Write((short)0);
        }

        // The destination fields are written height, width, y, x, which is the reverse of the
        // usual x-first order. Readers expect exactly this sequence.
        writer.Write(this.DestHeight());
        writer.Write(this.DestWidth());
        writer.Write(this.DestY());
        writer.Write(this.DestX());

        if (this.Bitmap() != null)
        {
            // The bitmap goes last and accounts for the variable part of the record length
            // computed above.
            BinaryWriterExtensions.WriteItem(writer, this.Bitmap()!);
        }
    }

    /// <summary>
    /// Appends a text which describes the WMF record to the specified <see cref="StringBuilder"/>.
    /// </summary>
    protected override void AppendDescription(StringBuilder builder)
    {
        base.AppendDescription(builder);

        // The description lists the fields in the same order and under the same bitmap condition
        // as Write, so the text matches the bytes.
        builder.AppendLine(ResourceStrings.ResolveString(1898319317) + this.RasterOperation().ToString());

        if (this.Bitmap() != null)
        {
            builder.AppendLine(ResourceStrings.ResolveString(1898316060) + this.SourceHeight().ToString());
            builder.AppendLine(ResourceStrings.ResolveString(1898316046) + this.SourceWidth().ToString());
        }

        builder.AppendLine(ResourceStrings.ResolveString(1898319357) + this.SourceY().ToString());
        builder.AppendLine(ResourceStrings.ResolveString(1898319346) + this.SourceX().ToString());
        builder.AppendLine(ResourceStrings.ResolveString(1898316095) + this.DestHeight().ToString());
        builder.AppendLine(ResourceStrings.ResolveString(1898316074) + this.DestWidth().ToString());
        builder.AppendLine(ResourceStrings.ResolveString(1898316292) + this.DestY().ToString());
        builder.AppendLine(ResourceStrings.ResolveString(1898316346) + this.DestX().ToString());

        // A record without a bitmap still gets a closing line, so the description always ends in a
        // predictable way.
        if (this.Bitmap() != null)
        {
            builder.AppendLine(ResourceStrings.ResolveString(1898316328));
            this.Bitmap()!.Describe(builder);
        }
        else
        {
            builder.AppendLine(ResourceStrings.ResolveString(1898316383));
        }
    }

    #endregion
}

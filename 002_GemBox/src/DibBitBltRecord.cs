/*
 * Models a WMF META_DIBBITBLT record whose bitmap is optional. Write emits its fields in one fixed
 * order: format, crop top and left, a zero word only when there is no image, the two source
 * values, render Y then X, and finally the image bytes. AppendDescription lists the same values in
 * the same order, then either the image's own description or a line marking that there is none, so
 * the two methods need to change together.
 */
using System.IO;
using System.Text;

[External.Wmf.WmfRecord(Type = WmfRecordType.META_DIBBITBLT, SizeIsVariable = true)]
internal sealed class DibBitBltRecord : CroppedImageDrawing
{

    #region Variables

    /// <summary>
    /// Written right after the crop values; SourceHeight and RenderHeight also return it.
    /// </summary>
    private short sourceX;

    /// <summary>
    /// Written after sourceX; SourceWidth and RenderWidth also return it.
    /// </summary>
    private short sourceY;

    #endregion

    public DibBitBltRecord()
    {
    }

    #region Properties .NET

    public short GetSourceX()
    {
        return sourceX;
    }

    public void SetSourceX(short value)
    {
        sourceX = value;
    }

    public short GetSourceY()
    {
        return sourceY;
    }

    public void SetSourceY(short value)
    {
        sourceY = value;
    }

    #endregion

    #region Methods .NET

    /// <inheritdoc />
    public override short SourceHeight()
    {
        return GetSourceX();
    }

    /// <inheritdoc />
    public override short SourceWidth()
    {
        return GetSourceY();
    }

    /// <inheritdoc />
    public override short RenderHeight()
    {
        return GetSourceX();
    }

    /// <inheritdoc />
    public override short RenderWidth()
    {
        return GetSourceY();
    }

    /// <inheritdoc />
    public override void Write(BinaryWriter writer)
    {
        // Length covers 22 bytes of fixed fields plus the image size, or 2 bytes for the
        // placeholder word when there is no image.
        SetByteLength((uint)(22 + (ImageData() == null ? 2 : ImageData().GetSize())));

        // Runs after SetByteLength, so the length is already final, and before any field of this
        // record is written.
        base.Write(writer);

        writer.Write((uint)Format());
        writer.Write(CropTop());
        writer.Write(CropLeft());

        // The zero word takes this position, between the crop values and the source values, only
        // when there is no bitmap.
        if (ImageData() == null)
            writer.Write((short)0);

        writer.Write(GetSourceX());
        writer.Write(GetSourceY());
        
        // Y comes before X here, and AppendDescription keeps the same order.
        writer.Write(RenderY());
        writer.Write(RenderX());

        if (ImageData() != null)
            ImageData().Write(writer);
    }

    /// <inheritdoc />
    protected override void AppendDescription(StringBuilder stringBuilder)
    {
        base.AppendDescription(stringBuilder);

        stringBuilder.AppendLine(ResourceStrings.ResolveString(1898319317) + Format().ToString());
        stringBuilder.AppendLine(ResourceStrings.ResolveString(1898319357) + CropTop().ToString());
        stringBuilder.AppendLine(ResourceStrings.ResolveString(1898319346) + CropLeft().ToString());

        stringBuilder.AppendLine(ResourceStrings.ResolveString(1898319335) + GetSourceX().ToString());
        stringBuilder.AppendLine(ResourceStrings.ResolveString(1898316310) + GetSourceY().ToString());
        
        stringBuilder.AppendLine(ResourceStrings.ResolveString(1898316292) + RenderY().ToString());
        stringBuilder.AppendLine(ResourceStrings.ResolveString(1898316346) + RenderX().ToString());

        if (ImageData() != null)
        {
            stringBuilder.AppendLine(ResourceStrings.ResolveString(1898316328));
            ImageData().AppendDescription(stringBuilder);
        }
        else
        {
            stringBuilder.AppendLine(ResourceStrings.ResolveString(1898316383));
        }
    }

    #endregion

}

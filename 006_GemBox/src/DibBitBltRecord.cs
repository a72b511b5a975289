/*
 * Represents a WMF DIB bit-block-transfer record whose stored height and width also serve as its
 * target size. Writing first sets the record length and lets the base class write its part. It
 * then emits the raster operation, source Y and X, a zero short only when there is no bitmap, then
 * height, width, destination Y and X, and last the bitmap itself. The description lists the same
 * fields in the same order.
 */
using System;
using External.Wmf;

[WmfRecord(Type = MetafileRecordType.META_DIBBITBLT, SizeIsVariable = true)]
internal sealed class DibBitBltRecord : BitBltRecordBase
{
    private short height;
    private short width;

    public DibBitBltRecord()
    {
    }

    public short GetHeight()
    {
        return this.height;
    }

    public void SetHeight(short a)
    {
        this.height = a;
    }

    public short GetWidth()
    {
        return this.width;
    }

    public void SetWidth(short a)
    {
        this.width = a;
    }

    public override short Height
    {
        get { return this.GetHeight(); }
    }



    public override short Width
    {
        get { return this.GetWidth(); }
    }



    /// <summary>
    /// The target size reuses the same height and width fields, so this record carries no separate
    /// destination size.
    /// </summary>
    public override short TargetHeight
    {
        get { return this.GetHeight(); }
    }



    public override short TargetWidth
    {
        get { return this.GetWidth(); }
    }



    public override void Write(System.IO.BinaryWriter a)
    {
        // Example: with no bitmap the length is 22 + 2 = 24, where the 2 covers the extra reserved
        // short written below.
        this.SetByteLength((uint) (22 + (this.GetBitmap() == null ? 2 : this.GetBitmap().GetSize() )));

        base.Write(a);

        a.Write(((uint) this.GetRasterOperation()));
        a.Write(this.GetSourceY());
        a.Write(this.GetSourceX());

        // The reserved zero short appears only when there is no bitmap, which matches the 2 added
        // to the length above.
        if (this.GetBitmap() == null)
        {
            a.Write((short) 0);
        }

        a.Write(this.GetHeight());
        a.Write(this.GetWidth());

        a.Write(this.GetDestY());
        a.Write(this.GetDestX());

        if (this.GetBitmap() != null)
        {
            this.GetBitmap().WriteTo(a);

        }
    }

    protected override void AppendDescription(System.Text.StringBuilder a)
    {
        base.AppendDescription(a);

        a.AppendLine(ResourceStrings.GetString(-1865298002) + this.GetRasterOperation().ToString());
        a.AppendLine(ResourceStrings.GetString(-1865298042) + this.GetSourceY().ToString());
        a.AppendLine(ResourceStrings.GetString(-1865298039) + this.GetSourceX().ToString());
        a.AppendLine(ResourceStrings.GetString(-1865297924) + this.GetHeight().ToString());
        a.AppendLine(ResourceStrings.GetString(-1865297939) + this.GetWidth().ToString());
        a.AppendLine(ResourceStrings.GetString(-1865297953) + this.GetDestY().ToString());
        a.AppendLine(ResourceStrings.GetString(-1865297983) + this.GetDestX().ToString());

        // The marker line depends on whether a bitmap is present, and the bitmap's details are
        // appended only when it exists.
        if (this.GetBitmap() != null)
        {
            a.AppendLine(ResourceStrings.GetString(-1865298381));
            this.GetBitmap().AppendDetails(a);

        }
        else
        {
            a.AppendLine(ResourceStrings.GetString(-1865298396));
        }
    }
}

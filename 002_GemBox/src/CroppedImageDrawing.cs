/// <summary>
/// Draws a bitmap record's image into a destination rectangle, cropping it first when needed. With
/// no image data it fills the rectangle instead. When bits 16 to 23 of the raster operation are not
/// 204, drawing is handed to the base record. Otherwise it caches a bitmap built from the image
/// data and converts the crop offsets and source size into fractional edges of the full image. A
/// negative render width or height mirrors the drawing.
/// </summary>
internal abstract class CroppedImageDrawing : WmfRecord2
{
    /// <summary>
    /// Filled on the first CreateBitmapSource call and never reset, so a later SetImageData call
    /// does not change the image that is drawn.
    /// </summary>
    private ImageSource2 bitmapSource;

    private RasterOperation2 format;

    private short cropTop;

    private short cropLeft;

    private short renderY;

    private short renderX;

    private DeviceIndependentBitmap imageData;

    public abstract short SourceWidth();

    public abstract short SourceHeight();

    public abstract short __n075fa36abab5b8212799fbfc();

    public abstract short RenderHeight();

    protected CroppedImageDrawing()
    {
    }

    public RasterOperation2 Format()
    {
        return format;
    }

    public void SetFormat(RasterOperation2 value)
    {
        format = value;
    }

    public short CropTop()
    {
        return cropTop;
    }

    public void SetCropTop(short value)
    {
        cropTop = value;
    }

    public short CropLeft()
    {
        return cropLeft;
    }

    public void SetCropLeft(short value)
    {
        cropLeft = value;
    }

    public short RenderY()
    {
        return renderY;
    }

    public void SetRenderY(short value)
    {
        renderY = value;
    }

    public short RenderX()
    {
        return renderX;
    }

    public void SetRenderX(short value)
    {
        renderX = value;
    }

    public DeviceIndependentBitmap ImageData()
    {
        return imageData;
    }

    public void SetImageData(DeviceIndependentBitmap value)
    {
        imageData = value;
    }

    /// <summary>
    /// Builds the image once from the memory stream of ImageData() and then returns the cached
    /// copy. The same stream is passed for all three stream arguments. ImageData() must be
    /// non-null; the draw method checks this before calling.
    /// </summary>
    protected ImageSource2 CreateBitmapSource()
    {
        if (bitmapSource == null)
        {
            System.IO.MemoryStream memoryStream = ImageData().ahcx();
            bitmapSource = new ImageSource2(memoryStream, memoryStream, ImageFormat2.Bmp, memoryStream, default(EdgeThickness), 0.0);
        }
        return bitmapSource;
    }

    public override void __nea8dcac322bcebc51ac1b747(DrawingContext2 g)
    {
        if (ImageData() == null)
        {
            // This path uses the signed render width and height, unlike the image path below. It
            // fills with the context's current fill paint and no stroke.
            g.GetCanvas().DrawRectangle(g.GetFillPaint(), default(Stroke), new PreciseRect(RenderX(), RenderY(), __n075fa36abab5b8212799fbfc(), RenderHeight()));
            return;
        }
        if (((uint)Format() >> 16 & 0xFFu) != 204)
        {
            base.__nea8dcac322bcebc51ac1b747(g);
            return;
        }

        DoubleSize imageSize;
        DoubleSize sourceSize = new DoubleSize(System.Math.Abs(SourceWidth()), System.Math.Abs(SourceHeight()));
        IRecordEntry image = ImageData().ahcr();
        // Runs before the crop step so that bitmapSource is set when WithCrop reads the field.
        ImageSource3 source = CreateBitmapSource();
        if (image is SizedRecord sizedRecord)
        {
            imageSize = new DoubleSize(sizedRecord.GetFirstField(), sizedRecord.GetSecondField());
        }
        else if (image is fat metafile)
        {
            imageSize = new DoubleSize(System.Math.Abs(metafile.avxu()), System.Math.Abs(metafile.avxw()));
        }
        else
        {
            imageSize = default(DoubleSize);
        }
        // Crops only when the full image size is known and the requested region differs from it.
        // Example: an image 100 wide with CropLeft 10 and source width 50 gives a left edge of
        // 10/100 = 0.1 and a right edge of (100 - 10 - 50)/100 = 0.4.
        if (imageSize.GetWidth() > 0.0 && imageSize.GetHeight() > 0.0 && (CropLeft() != 0 || CropTop() != 0 || sourceSize.GetWidth() != imageSize.GetWidth() || sourceSize.GetHeight() != imageSize.GetHeight()))
        {
            source = (ImageSource3)(object)bitmapSource.WithCrop(new EdgeThickness(CropLeft() / imageSize.GetWidth(), CropTop() / imageSize.GetHeight(), (imageSize.GetWidth() - CropLeft() - sourceSize.GetWidth()) / imageSize.GetWidth(), (imageSize.GetHeight() - CropTop() - sourceSize.GetHeight()) / imageSize.GetHeight()));
        }
        int num = System.Math.Sign(__n075fa36abab5b8212799fbfc());
        int num2 = System.Math.Sign(RenderHeight());
        short num3 = RenderX();
        short num4 = RenderY();
        short width = (short)System.Math.Abs(__n075fa36abab5b8212799fbfc());
        short height = (short)System.Math.Abs(RenderHeight());
        PreciseRect bounds = new PreciseRect(num3, num4, width, height);
        g.GetCanvas().Push();
        // A negative size is drawn at its absolute value and mirrored by a -1 scale about the
        // rectangle's centre. Push and Pop keep that transform limited to this image.
        if (num < 0 || num2 < 0)
        {
            g.GetCanvas().PrependTransform(System.Numerics.Matrix3x2.CreateScale(num, num2, new System.Numerics.Vector2((float)bounds.GetCenter().X, (float)bounds.GetCenter().Y)));
        }
        g.GetCanvas().DrawImage(source, bounds);
        g.GetCanvas().Pop();
    }
}

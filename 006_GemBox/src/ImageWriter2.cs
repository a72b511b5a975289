/*
 * Renders document content into an image stream in the format chosen by the export settings. Write
 * calls SaveImage, which picks an encoder for the ImageFormat and renders page 0 through
 * RenderPage. If the encoder implements IAnnotated and there is not exactly one page, SaveImage
 * also adds later pages before encoding. RenderPage can override a DrawingSurface scale while it
 * renders and then reports the output size in points through CalculatePath. ComputePixelSize
 * applies the same width and height rules in whole pixels, and both paths limit the result to
 * MaxPixelSize through DpiInfo.chqx.
 */
using System;
using System.Diagnostics;
using System.IO;

internal sealed class ImageWriter2 : BoxWriter
{
    /// <summary>
    /// This pixel-count cap is passed to DpiInfo.chqw and DpiInfo.chqx; 268435456 is 2^28, the same
    /// as 16384 × 16384.
    /// </summary>
    private const int MaxPixelSize = 268435456;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ExportSettings2 options;

    public ImageWriter2(ExportSettings2 options, InternalContext dc)
        : base(dc)
    {
        // Null options throw at construction, so later methods use options without checking it.
        if (options == null)
            throw new ArgumentNullException(ResourceStrings.GetString(-1865086575));

        this.options = options;
    }

    public override void Write(IObjectMap content, string path, Stream stream)
    {
        this.SaveImage(content, stream);
    }

    private void SaveImage(IObjectMap image, Stream stream)
    {
        ICatalog encoder;

        // Any format without a case here throws NotSupportedException before anything is rendered.
        switch (this.options.__n3f4b9ff407b7d0976b12b381())
        {
            case ImageFormat.Png:
                encoder = ItemDescriptor.GetInstance();
                break;
            case ImageFormat.Jpeg:
                encoder = iaq.buaq();
                break;
            case ImageFormat.Gif:
                encoder = egp.auyb();
                break;
            case ImageFormat.Tiff:
                encoder = GhaFactory.Instance();
                break;
            case ImageFormat.Bmp:
                encoder = DefaultFactory.GetInstance();
                break;
            default:
                throw new NotSupportedException(ResourceStrings.GetString(-1865086604));
        }

        // Page 0 stays alive until ataa has written it to the stream and is disposed when the
        // using block ends.
        using (Image<NormalizedVector4SourceC> primaryFrame = this.GetPrimaryFrame(image, 0))
        {
            // Extra pages are added only for IAnnotated encoders; other encoders write page 0
            // alone. Each extra page passes its first cydk entry to bjog on page 0's cydk and is
            // disposed right after.
            if (image.__n832fece2ad84de15087b6267() != 1 && encoder is IAnnotated)
            {
                for (int i = 1; i < image.__n832fece2ad84de15087b6267(); i++)
                {
                    using (Image<NormalizedVector4SourceC> frame = this.GetPrimaryFrame(image, i))
                        primaryFrame.cydk.bjog(frame.cydk[0]);
                }
            }

            primaryFrame.ataa(stream, sa.qay(this.options, primaryFrame));
        }
    }

    private Image<NormalizedVector4SourceC> GetPrimaryFrame(IObjectMap image, int index)
    {
        FloatPoint size;
        // The size computed by RenderPage is not needed here and is discarded.
        return RenderPage(image, index, this.options, this.context, out size);
    }

    internal static Image<NormalizedVector4SourceC> RenderPage(IObjectMap image, int index, PageSource source, object state, out FloatPoint size)
    {
        SizeD pageSize = image.GetEntry(index);
        Image<NormalizedVector4SourceC> result;

        // The scale is overridden only when state is a DrawingSurface whose GetScaleY has a value.
        // The new scale comes from DpiInfo.chqw, its resultX and resultY outputs are ignored, and
        // the scale is set back to 0 after aawt returns.
        DrawingSurface surface = state as DrawingSurface;
        if (surface != null && surface.GetScaleY().HasValue)
        {
            double resultX, resultY;
            surface.SetScaleY(DpiInfo.chqw(
                pageSize,
                source.__nfb26617a45ebd3606dbfb40e(),
                source.__n2c550ae590e3b795af4387a0(),
                DpiInfo.chqq(source),
                DpiInfo.chqr(source),
                MaxPixelSize,
                out resultX,
                out resultY));
            result = BoxWriter.aawt(image, index, source, state);
            surface.SetScaleY(0d);
        }
        else
        {
            result = BoxWriter.aawt(image, index, source, state);
        }

        // The bounds default to the full page size. They come from BoxWriter.ComputeBounds instead
        // when source.__nce54f8e55afd89669a45c088() returns true.
        FloatRect bounds = new FloatRect(0f, 0f, (float)pageSize.anzz(), (float)pageSize.aoab());
        if (source.__nce54f8e55afd89669a45c088())
            bounds = BoxWriter.ComputeBounds(image, index, state);

        // The width and height requested on the render result, together with the DPI, turn the
        // bounds size into the output size in points.
        size = ImageWriter2.CalculatePath(
            bounds.GetSize(),
            result.__n340ff2d6081c18e10392f956(),
            result.__n1436947845479ea5a069846f(),
            (float)DpiInfo.chqq(source),
            (float)DpiInfo.chqr(source));

        return result;
    }

    private static FloatPoint CalculatePath(FloatPoint imageSize, int? width, int? height, float dpiX, float dpiY)
    {
        bool scaled = true;
        // Pixels convert to points as pixels × 72 / DPI, so 800 px at 96 DPI is 600 pt. If only
        // one side is given, the other keeps imageSize's aspect ratio: 600 pt wide from 612×792
        // gives about 776.47 pt high.
        if (width.HasValue && height.HasValue)
        {
            imageSize = new FloatPoint(
                width.Value * 72 / dpiX,
                height.Value * 72 / dpiY);
        }
        else if (width.HasValue) 
        {
            float imageWidth = width.Value * 72 / dpiX;
            imageSize = new FloatPoint(imageWidth, (imageSize.GetY() * imageWidth) / imageSize.GetX());
        }
        else if (height.HasValue)
        {
            float imageHeight = height.Value * 72 / dpiY;
            imageSize = new FloatPoint((imageSize.GetX() * imageHeight) / imageSize.GetY(), imageHeight);
        }
        else
            scaled = false;

        // The image is scaled down if it is too large.
        double scale;
        // The cap is checked only if a width or height was given. When chqx returns true, both
        // sides are multiplied by the scale it returns.
        if (scaled && DpiInfo.chqx(
            MaxPixelSize, int.MaxValue, int.MaxValue,
            (int)(imageSize.GetX() * dpiX / 72f), (int)(imageSize.GetY() * dpiY / 72f), out scale))
        {
            imageSize = new FloatPoint((float)(imageSize.GetX() * scale), (float)(imageSize.GetY() * scale));
        }

        return imageSize;
    }

    /// <summary>
    /// Same rules as CalculatePath but in whole pixels; with neither dimension given both come from
    /// imageSize in points, e.g. 612 pt at 96 DPI floors to 816 px.
    /// </summary>
    internal static void ComputePixelSize(
        FloatPoint imageSize, int? width, int? height, double dpiX, double dpiY, out int renderWidth, out int renderHeight)
    {
        // Sizes that are given are used as they are. With only a width, the height follows the
        // aspect ratio times dpiY/dpiX: a 612×792 image with width 816 at equal DPI gets
        // floor(792×816/612) = 1056.
        if (width.HasValue && height.HasValue)
        {
            renderWidth = width.Value;
            renderHeight = height.Value;
        }
        else if (width.HasValue)
        {
            renderWidth = width.Value;
            renderHeight = (int)Math.Floor(imageSize.GetY() * width.Value / imageSize.GetX() * dpiY / dpiX);
        }
        else if (height.HasValue)
        {
            renderWidth = (int)Math.Floor(imageSize.GetX() * height.Value / imageSize.GetY() * dpiX / dpiY);
            renderHeight = height.Value;
        }
        else
        {
            // With no size given, points convert to pixels at each axis's DPI and are floored, so
            // a 792 pt height at 150 DPI gives 1650 px.
            renderWidth = (int)Math.Floor(imageSize.GetX() * dpiX / 72);
            renderHeight = (int)Math.Floor(imageSize.GetY() * dpiY / 72);
        }

        double scale;
        // Unlike CalculatePath, this method checks the cap in every branch, including when no size
        // was given.
        if (DpiInfo.chqx(
            MaxPixelSize, int.MaxValue, int.MaxValue, renderWidth, renderHeight, out scale))
        {
            renderWidth = (int)Math.Floor(renderWidth * scale);
            renderHeight = (int)Math.Floor(renderHeight * scale);
        }
    }
}

/// <summary>
/// Writes a document's pages as an image to a stream, picking the image format from the first index
/// of the image settings. Page 0 is always rendered. If there is more than one page and the format
/// is a MultiPageEncoder, every later page is rendered and its first frame is appended to the first
/// image, and each page image is disposed right after. The combined image is saved with an encoder
/// built from the settings. The static helpers convert between points (72 per inch) and pixels at
/// the settings' DPI, and they shrink results when LayoutHelpers.TryGetScaleFactor reports a scale.
/// </summary>
internal sealed class ImageStreamWriter : ImageExporter
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly IIndexRange imageSettings;

    public ImageStreamWriter(IIndexRange imageSettings, RenderCache cache) : base(cache)
    {
        this.imageSettings = imageSettings ?? throw new System.ArgumentNullException(ResourceStrings.ResolveString(1898157387));
    }

    public override void Write(IDocumentModel document, string fileName, System.IO.Stream stream)
    {
        WriteImages(document, stream);
    }

    private void WriteImages(IDocumentModel document, System.IO.Stream stream)
    {
        ImageFrame<Pixel> firstFrame;
        INamedResource format;
        // Only indexes 0 to 4 map to a format; any other index throws before anything is rendered.
        switch (imageSettings.GetFirstIndex())
        {
            case 0:
                {
                    format = BmpFactory.GetInstance();
                    break;
                }

            case 1:
                {
                    format = ImageDecoderFactory.GetInstance();
                    break;
                }

            case 2:
                {
                    format = ProviderSingleton.GetInstance();
                    break;
                }

            case 3:
                {
                    format = FormatDescriptor.GetInstance();
                    break;
                }

            case 4:
                {
                    format = StandardFilterDescriptor.GetInstance();
                    break;
                }

            default:
                throw new System.NotSupportedException(ResourceStrings.ResolveString(1898157288));
        }
        int pageIndex;
        ImageFrame<Pixel> pageFrame;
        INamedResource encoder = format;
        firstFrame = RenderPage(document, 0);
        try
        {
            // A single-page document, or a format that is not a MultiPageEncoder, saves only the
            // first page.
            if (document.PageCount != 1 && (object) encoder is MultiPageEncoder)
            {
                for (pageIndex = 1; pageIndex < document.PageCount; pageIndex++)
                {
                    pageFrame = RenderPage(document, pageIndex);
                    try
                    {
                        // Only the first frame of each page image is taken, and the finally block
                        // disposes the rest of that page image.
                        firstFrame.Frames.Add(pageFrame.Frames[0]);
                    }
                    finally
                    {
                        if (pageFrame != null)
                        {
                            ((System.IDisposable) pageFrame).Dispose();
                        }
                    }
                }
            }
            // Save runs inside the try block, so firstFrame is disposed even when encoding throws.
            firstFrame.Save(stream, ImageWriterHelper.CreateEncoder(imageSettings, firstFrame));
        }
        finally
        {
            if (firstFrame != null)
            {
                ((System.IDisposable) firstFrame).Dispose();
            }
        }
    }

    private ImageFrame<Pixel> RenderPage(IDocumentModel document, int pageIndex)
    {
        PageSize2 targetSize;
        // The computed target size is not needed for writing and is dropped.
        return RenderFrame(document, pageIndex, imageSettings, RenderOptions, out targetSize);
    }

    internal static ImageFrame<Pixel> RenderFrame(IDocumentModel document, int pageIndex, IImageSettings settings, object renderOptions, out PageSize2 targetSize)
    {
        DoubleSize pageSize = document.GetPage(pageIndex);
        ImageFrame<Pixel> frame;
        DrawingSurfaceBase surface = renderOptions as DrawingSurfaceBase;
        BoundsF bounds;
        // When the surface has a maximum width, it is replaced by a width computed from page size,
        // margins and DPI for this render. It is then set to 0 afterward.
        if (surface != null && surface.GetMaximumWidth().HasValue)
        {
            double scaleX, scaleY;
            surface.SetMaximumWidth(new System.Nullable<double>(LayoutHelpers.ComputeMaximumWidth(pageSize, settings.GetMarginLeft(), settings.GetMarginTop(), LayoutHelpers.GetDpiX(settings), LayoutHelpers.GetDpiY(settings), 268435456, out scaleX, out scaleY)));
            frame = ImageExporter.RenderPageImage(document, pageIndex, settings, renderOptions);
            surface.SetMaximumWidth(new System.Nullable<double>(0d));
        }
        else
        {
            frame = ImageExporter.RenderPageImage(document, pageIndex, settings, renderOptions);
        }
        // The bounds default to the full page in points; when the settings report grayscale, they
        // become the page's content bounds.
        bounds = new BoundsF(0f, 0f, (float) pageSize.GetWidth(), (float) pageSize.GetHeight());
        if (settings.IsGrayscale())
        {
            bounds = ImageExporter.GetContentBounds(document, pageIndex, renderOptions);
        }
        // The frame's pixel width and height are always passed, so ComputeTargetSize takes its
        // first branch here.
        targetSize = ComputeTargetSize(bounds.GetSize(), new System.Nullable<int>(frame.GetPixelWidth()), new System.Nullable<int>(frame.GetPixelHeight()), (float) LayoutHelpers.GetDpiX(settings), (float) LayoutHelpers.GetDpiY(settings));
        return frame;
    }

    private static PageSize2 ComputeTargetSize(PageSize2 size, System.Nullable<int> pixelWidth, System.Nullable<int> pixelHeight, float dpiX, float dpiY)
    {
        bool resized = true;
        double scale;
        if (pixelWidth.HasValue && pixelHeight.HasValue)
        {
            // Pixels become points, so 1700 px at 200 DPI gives 1700 * 72 / 200 = 612 points.
            size = new PageSize2(pixelWidth.Value * 72 / dpiX, pixelHeight.Value * 72 / dpiY);
        }
        else if (pixelWidth.HasValue)
        {
            float width = pixelWidth.Value * 72 / dpiX;
            // With only a width, the height keeps the page's aspect ratio; width 306 on a 612 x
            // 792 page gives height 396.
            size = new PageSize2(width, size.GetHeight() * width / size.GetWidth());
        }
        else if (pixelHeight.HasValue)
        {
            float height = pixelHeight.Value * 72 / dpiY;
            size = new PageSize2(size.GetWidth() * height / size.GetHeight(), height);
        }
        else
        {
            resized = false;
        }
        // The point size is turned back into pixels for the limit check, and a reported scale
        // shrinks both sides evenly.
        if (resized && LayoutHelpers.TryGetScaleFactor(268435456, int.MaxValue, int.MaxValue, (int) (size.GetWidth() * dpiX / 72f), (int) (size.GetHeight() * dpiY / 72f), out scale))
        {
            size = new PageSize2((float) (size.GetWidth() * scale), (float) (size.GetHeight() * scale));
        }
        return size;
    }

    internal static void ComputeTargetPixels(PageSize2 size, System.Nullable<int> pixelWidth, System.Nullable<int> pixelHeight, double dpiX, double dpiY, out int width, out int height)
    {
        if (pixelWidth.HasValue && pixelHeight.HasValue)
        {
            width = pixelWidth.Value;
            height = pixelHeight.Value;
        }
        else if (pixelWidth.HasValue)
        {
            width = pixelWidth.Value;
            // Height follows the aspect ratio and is corrected for unequal DPI; a 612 x 792 page
            // at 1224 px wide with equal DPI gives floor(792 * 1224 / 612) = 1584.
            height = (int) System.Math.Floor(size.GetHeight() * pixelWidth.Value / size.GetWidth() * dpiY / dpiX);
        }
        else if (pixelHeight.HasValue)
        {
            width = (int) System.Math.Floor(size.GetWidth() * pixelHeight.Value / size.GetHeight() * dpiX / dpiY);
            height = pixelHeight.Value;
        }
        else
        {
            // With no pixel sizes given, points convert at the DPI: 612 points at 150 DPI gives
            // floor(612 * 150 / 72) = 1275.
            width = (int) System.Math.Floor(size.GetWidth() * dpiX / 72d);
            height = (int) System.Math.Floor(size.GetHeight() * dpiY / 72d);
        }
        double scale;
        // Both sides are scaled and floored when the same limit used in ComputeTargetSize returns
        // a factor.
        if (LayoutHelpers.TryGetScaleFactor(268435456, int.MaxValue, int.MaxValue, width, height, out scale))
        {
            width = (int) System.Math.Floor(width * scale);
            height = (int) System.Math.Floor(height * scale);
        }
    }
}

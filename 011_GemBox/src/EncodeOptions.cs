/*
 * Holds the settings for exporting PDF pages as images or vector pictures, and performs that
 * export in Save. Setters store their values without checks, except SetRenderer, which throws on
 * unsupported renderers, and the DPI setters, which throw on values at or below zero. Save
 * resolves the renderer, prepares the document and opens three disposable scopes. It then sends
 * SVG and EMF to their own writers and every other format to the WPF, Skia or internal path. Each
 * path builds a drawing session and context, then passes a page writer and the range from
 * pageIndex and pageCount to ExportHelper.aevm.
 */
using System;
using System.IO;

internal sealed class EncodeOptions : SaveFormat, IFormatCodes, IRasterSource
{
    /// <summary>
    /// Reported through IRasterSource.IsProgressive.
    /// </summary>
    private bool exportFlag;
    private ImageFormat format;
    private int pageIndex;
    private BitonalMode quality;
    private CompressionMode compression;
    /// <summary>
    /// ResolveRenderer maps Default to a concrete choice at save time.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private ObjectSource2 renderer;
    private bool preserveAlpha;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private double dpiX = double.NaN;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private double dpiY = double.NaN;
    /// <summary>
    /// Together with pageIndex 0, the default range is one page starting at index 0.
    /// </summary>
    private int pageCount = 1;
    /// <summary>
    /// NaN means unset: IRasterSource.Gamma reports null for NaN and the value otherwise, and
    /// Threshold does the same for fixedHeight.
    /// </summary>
    private double fixedWidth = double.NaN;
    private double fixedHeight = double.NaN;
    private bool dither = true;
    private bool smoothing = true;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal AffineTransform2 settings = AffineTransform2.GetEmpty();
    public EncodeOptions()
    {
    }
    public EncodeOptions(ImageFormat format)
    {
        this.SetFormat(format);
    }
    internal bool GetExportFlag()
    {
        return this.exportFlag;
    }
    internal void SetExportFlag(bool value)
    {
        this.exportFlag = value;
    }
    public ImageFormat GetFormat()
    {
        return this.format;
    }
    public void SetFormat(ImageFormat value)
    {
        this.format = value;
    }
    public int GetPageIndex()
    {
        return this.pageIndex;
    }
    public void SetPageIndex(int value)
    {
        this.pageIndex = value;
    }
    public int GetPageCount()
    {
        return this.pageCount;
    }
    public void SetPageCount(int value)
    {
        this.pageCount = value;
    }
    public double GetFixedWidth()
    {
        return this.fixedWidth;
    }
    public void SetFixedWidth(double value)
    {
        this.fixedWidth = value;
    }
    public double GetFixedHeight()
    {
        return this.fixedHeight;
    }
    public void SetFixedHeight(double value)
    {
        this.fixedHeight = value;
    }
    public BitonalMode GetQuality()
    {
        return this.quality;
    }
    public void SetQuality(BitonalMode value)
    {
        this.quality = value;
    }
    public bool Dither
    {
        get
        {
            return this.dither;
        }
    }
    public void SetDither(bool value)
    {
        this.dither = value;
    }
    public CompressionMode GetCompression()
    {
        return this.compression;
    }
    public void SetCompression(CompressionMode value)
    {
        this.compression = value;
    }
    public ObjectSource2 GetRenderer()
    {
        return this.renderer;
    }
    /// <summary>
    /// Validates before storing. WPF calls WpfSupport.RequireSupport(false), Skia calls
    /// FeatureFlagB.bktg(), and Default and Internal pass as they are. None or any other value
    /// throws NotSupportedException and leaves the previous renderer in place.
    /// </summary>
    public void SetRenderer(ObjectSource2 value)
    {
        switch (value)
        {
            case ObjectSource2.WPF:
                WpfSupport.RequireSupport(false);
                break;
            case ObjectSource2.None:
                throw new System.NotSupportedException(StringTable.bvwc(-1061123827));
            case ObjectSource2.Skia:
                FeatureFlagB.bktg();
                break;
            case ObjectSource2.Default:
            case ObjectSource2.Internal:
                break;
            default:
                throw new System.NotSupportedException();
        }
        this.renderer = value;
    }
    /// <summary>
    /// Turns Default into a concrete renderer by trying, in order: WPF when rendering support is
    /// present, WPF with useFallback set when only the fallback is allowed, Skia when
    /// FeatureFlagB.bktf() is true, and otherwise Internal. Both WPF steps are skipped for SVG.
    /// Explicit renderers come back unchanged, and an unknown value throws.
    /// </summary>
    private ObjectSource2 ResolveRenderer(out bool useFallback)
    {
        useFallback = false;
        switch (this.renderer)
        {
            case ObjectSource2.Default:
                if (WpfSupport.IsRenderingSupported() && this.GetFormat() != ImageFormat.Svg)
                {
                    return ObjectSource2.WPF;
                }
                if (WpfSupport.AllowFallback() && this.GetFormat() != ImageFormat.Svg)
                {
                    useFallback = true;
                    return ObjectSource2.WPF;
                }
                if (FeatureFlagB.bktf())
                {
                    return ObjectSource2.Skia;
                }
                return ObjectSource2.Internal;
            default:
                throw new System.NotSupportedException();
            case ObjectSource2.None:
            case ObjectSource2.WPF:
            case ObjectSource2.Skia:
            case ObjectSource2.Internal:
                return this.renderer;
        }
    }
    /// <summary>
    /// Reads the same field as GetSmoothingFlag; both get/set pairs work on smoothing.
    /// </summary>
    public bool GetSmoothing()
    {
        return this.GetSmoothingFlag();
    }
    public void SetSmoothing(bool value)
    {
        this.SetSmoothingFlag(value);
    }
    public bool GetSmoothingFlag()
    {
        return this.smoothing;
    }
    public void SetSmoothingFlag(bool value)
    {
        this.smoothing = value;
    }
    public AffineTransform2 GetSettings()
    {
        return this.settings;
    }
    public void SetSettings(AffineTransform2 value)
    {
        this.settings = value;
    }
    public double DpiX
    {
        get
        {
            return this.dpiX;
        }
    }
    /// <summary>
    /// Zero or negative values throw ArgumentOutOfRangeException, with 0 passed to
    /// RangeFormatter.bqkr for the message.
    /// </summary>
    public void SetDpiX(double value)
    {
        if (value <= 0.0)
        {
            throw new System.ArgumentOutOfRangeException(StringTable.bvwc(-1061123767), (object)value, RangeFormatter.bqkr((object)0));
        }
        this.dpiX = value;
    }
    public double DpiY
    {
        get
        {
            return this.dpiY;
        }
    }
    public void SetDpiY(double value)
    {
        if (value <= 0.0)
        {
            throw new System.ArgumentOutOfRangeException(StringTable.bvwc(-1061123748), (object)value, RangeFormatter.bqkr((object)0));
        }
        this.dpiY = value;
    }
    internal bool GetPreserveAlpha()
    {
        return this.preserveAlpha;
    }
    internal void SetPreserveAlpha(bool value)
    {
        this.preserveAlpha = value;
    }
    /// <summary>
    /// The renderer is resolved first, so an unknown renderer value throws before PrepareForWrite
    /// touches the document.
    /// </summary>
    internal override void Save(PdfDocument document, System.IO.Stream stream, string fileName)
    {
        bool useFallback;
        ObjectSource2 resolvedRenderer = this.ResolveRenderer(out useFallback);
        document.PrepareForWrite();
        // The nested finally blocks dispose the canvas, the attachment scope and the guard in that
        // order, on the early returns and on exceptions alike.
        DocumentGuard guard = new DocumentGuard(document);
        try
        {
            AttachmentScope scope = new AttachmentScope(document);
            try
            {
                Canvas2 canvas = Canvas2.boea(document);
                try
                {
                    // SVG and EMF are chosen by format alone; for them the resolved renderer plays
                    // no part beyond ResolveRenderer having already run.
                    switch (this.GetFormat())
                    {
                        case ImageFormat.Svg:
                            this.SaveSvg(document, stream, fileName);
                            return;
                        case ImageFormat.Emf:
                            this.SaveEmf(document, stream, fileName);
                            return;
                    }
                    switch (resolvedRenderer)
                    {
                        case ObjectSource2.WPF:
                            // With the fallback flag set, the WPF save runs through
                            // ComputeBase.bnyi instead of being called directly.
                            if (useFallback)
                            {
                                ComputeBase.bnyi<PdfDocument, System.IO.Stream, string>(new System.Action<PdfDocument, System.IO.Stream, string>(this.SaveWithWpf), document, stream, fileName, false);
                                return;
                            }
                            this.SaveWithWpf(document, stream, fileName);
                            return;
                        case ObjectSource2.Skia:
                            this.SaveWithSkia(document, stream, fileName);
                            return;
                        case ObjectSource2.Internal:
                            this.SaveWithInternal(document, stream, fileName);
                            return;
                        default:
                            throw new System.NotSupportedException();
                        // A None renderer writes nothing and returns normally.
                        case ObjectSource2.None:
                            return;
                    }
                }
                finally
                {
                    if (canvas != null)
                    {
                        ((System.IDisposable)canvas).Dispose();
                    }
                }
            }
            finally
            {
                ((System.IDisposable)scope).Dispose();
            }
        }
        finally
        {
            ((System.IDisposable)guard).Dispose();
        }
    }
    /// <summary>
    /// Every save path follows the same pattern: open a DrawingSession for its renderer, create a
    /// context, and hand a page writer with the range from ExportHelper.aevr(document, pageIndex,
    /// pageCount) to ExportHelper.aevm together with the stream, file name and preserveAlpha. Here
    /// the context is a GlyphDrawingContext, set up with ykw(0.0), and the writer is a
    /// PageRenderer.
    /// </summary>
    private void SaveWithWpf(PdfDocument document, System.IO.Stream stream, string fileName)
    {
        using (DrawingSession session = new DrawingSession(document, this, ObjectSource2.WPF, DocumentPartKind.Kern, DeviceKind.Screen, false, true))
        {
            GlyphDrawingContext context = new GlyphDrawingContext(new RenderOptions2(null, TextEncodings.aqoy), session, !ExportHelper.aevc(this), false, false, true);
            context.ykw(0.0);
            ExportHelper.aevm(new PageRenderer(this, context), ExportHelper.aevr(document, this.GetPageIndex(), this.GetPageCount()), stream, fileName, this.GetPreserveAlpha());
        }
    }
    private void SaveWithSkia(PdfDocument document, System.IO.Stream stream, string fileName)
    {
        // The session's sixth argument is true unless the format is SVG. The writer is an
        // SvgWriter for SVG and a PictureConverter for anything else.
        using (DrawingSession session = new DrawingSession(document, this, ObjectSource2.Skia, DocumentPartKind.Kern, DeviceKind.Screen, this.GetFormat() != ImageFormat.Svg, false))
        {
            CanvasRenderer context = new CanvasRenderer(new RenderOptions2(null, TextEncodings.aqoz), !ExportHelper.aevc(this), false);
            context.ykw(0.0);
            // The using block disposes the context once the pages are written and before the
            // session is disposed.
            using (context)
            {
                ContentRenderer writer = this.GetFormat() == ImageFormat.Svg ? new SvgWriter(this, context) : (ContentRenderer)new PictureConverter(this, context);
                ExportHelper.aevm(writer, ExportHelper.aevr(document, this.GetPageIndex(), this.GetPageCount()), stream, fileName, this.GetPreserveAlpha());
            }
        }
    }
    private void SaveWithInternal(PdfDocument document, System.IO.Stream stream, string fileName)
    {
        using (DrawingSession session = new DrawingSession(document, this, ObjectSource2.Internal, DocumentPartKind.Kern, DeviceKind.Screen, false, false))
        {
            FontContext context = new FontContext(new RenderOptions2(null, TextEncodings.aqpa), !ExportHelper.aevc(this), false, false);
            context.ykw(0.0);
            using (context)
            {
                ExportHelper.aevm(new PageImageWriter(this, context), ExportHelper.aevr(document, this.GetPageIndex(), this.GetPageCount()), stream, fileName, this.GetPreserveAlpha());
            }
        }
    }
    /// <summary>
    /// EMF uses the internal renderer kind with DocumentPartKind.Names and an EmfContentRenderer;
    /// its context gets no ykw call.
    /// </summary>
    private void SaveEmf(PdfDocument document, System.IO.Stream stream, string fileName)
    {
        using (DrawingSession session = new DrawingSession(document, this, ObjectSource2.Internal, DocumentPartKind.Names, DeviceKind.Screen, false, false))
        {
            using (DrawingContextCache context = new DrawingContextCache(new RenderOptions2(null, TextEncodings.aqpa), !ExportHelper.aevc(this), false, false))
            {
                ExportHelper.aevm(new EmfContentRenderer(this, context), ExportHelper.aevr(document, this.GetPageIndex(), this.GetPageCount()), stream, fileName, this.GetPreserveAlpha());
            }
        }
    }
    /// <summary>
    /// SVG also uses the internal renderer kind, passes true as the session's sixth argument, and
    /// writes through External.Svg.SvgWriter.
    /// </summary>
    private void SaveSvg(PdfDocument document, System.IO.Stream stream, string fileName)
    {
        using (DrawingSession session = new DrawingSession(document, this, ObjectSource2.Internal, DocumentPartKind.Names, DeviceKind.Screen, true, false))
        {
            using (External.Svg.SvgDrawingRendererContext context = new External.Svg.SvgDrawingRendererContext(new RenderOptions2(null, TextEncodings.aqpa)))
            {
                ExportHelper.aevm(new External.Svg.SvgWriter(this, context), ExportHelper.aevr(document, this.GetPageIndex(), this.GetPageCount()), stream, fileName, this.GetPreserveAlpha());
            }
        }
    }
    /// <summary>
    /// Maps the extension of a path to new options with the matching format. Path.GetExtension
    /// keeps the leading dot, and the extension is upper-cased with ToUpperInvariant before
    /// comparison, so letter case in the path does not matter. JPEG and TIFF each match either of
    /// two table strings.
    /// </summary>
    internal static EncodeOptions FromExtension(string path)
    {
        Guard2.NotNull(path, StringTable.bvwc(-1060724560));
        string extension = System.IO.Path.GetExtension(path);
        // A path with no extension, such as "report", or one ending in a dot yields an empty
        // extension and throws InvalidOperationException.
        if (string.IsNullOrEmpty(extension))
        {
            throw new System.InvalidOperationException(StringTable.bvwc(-1061123753));
        }
        string upperExtension = extension.ToUpperInvariant();
        if (upperExtension == StringTable.bvwc(-1060921822))
        {
            return new EncodeOptions(ImageFormat.Bmp);
        }
        if (upperExtension == StringTable.bvwc(-1060795367))
        {
            return new EncodeOptions(ImageFormat.Gif);
        }
        if (upperExtension == StringTable.bvwc(-1060795342) || upperExtension == StringTable.bvwc(-1060795387))
        {
            return new EncodeOptions(ImageFormat.Jpeg);
        }
        if (upperExtension == StringTable.bvwc(-1060795329))
        {
            return new EncodeOptions(ImageFormat.Png);
        }
        if (upperExtension == StringTable.bvwc(-1060795284) || upperExtension == StringTable.bvwc(-1060795289))
        {
            return new EncodeOptions(ImageFormat.Tiff);
        }
        if (upperExtension == StringTable.bvwc(-1060921803))
        {
            return new EncodeOptions(ImageFormat.Wmp);
        }
        if (upperExtension == StringTable.bvwc(-1060921748))
        {
            return new EncodeOptions(ImageFormat.Svg);
        }
        // An extension that matches none of the table strings also throws
        // InvalidOperationException.
        throw new System.InvalidOperationException(StringTable.bvwc(-1061123487));
    }
    bool IRasterSource.IsPremultiplied()
    {
        return false;
    }
    /// <summary>
    /// Reports fixedWidth, or null while it is NaN.
    /// </summary>
    double? IRasterSource.Gamma()
    {
        if (!double.IsNaN(this.GetFixedWidth()))
        {
            return this.GetFixedWidth();
        }
        return default(double?);
    }
    /// <summary>
    /// Reports fixedHeight, or null while it is NaN.
    /// </summary>
    double? IRasterSource.Threshold()
    {
        if (!double.IsNaN(this.GetFixedHeight()))
        {
            return this.GetFixedHeight();
        }
        return default(double?);
    }
    /// <summary>
    /// Resolves the renderer on every call, so while renderer is Default, the quality passed to
    /// ExportHelper.aevg can change with WPF or Skia availability.
    /// </summary>
    int IRasterSource.Quality()
    {
        bool useFallback;
        return ExportHelper.aevg(this, (int)this.GetQuality(), this.ResolveRenderer(out useFallback) == ObjectSource2.Skia);
    }
    /// <summary>
    /// Exposes exportFlag.
    /// </summary>
    bool IRasterSource.IsProgressive()
    {
        return this.GetExportFlag();
    }
    /// <summary>
    /// Casts the format and compression enums to their underlying int values.
    /// </summary>
    int IFormatCodes.GetFormatCode()
    {
        return (int)this.GetFormat();
    }
    int IFormatCodes.GetCompressionCode()
    {
        return (int)this.GetCompression();
    }
}

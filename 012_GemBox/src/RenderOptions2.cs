/*
 * Turns the renderer's own drawing resources into WPF brushes, pens, tile brushes, images and
 * glyph typefaces, and caches each one per key for the life of the instance. On a miss, each
 * lookup builds the object through the key's own factory method and stores it, even when the
 * result is null. Glyph runs are rebuilt on every call from reusable buffers. A blend compositor
 * is created lazily and dropped when the DPI scale changes.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Numerics;
using System.Windows;
using System.Windows.Media;

internal sealed class RenderOptions2 : HandleFactoryBase
{
    private static readonly ImageFormat2[] supportedFormats = new ImageFormat2[] { ImageFormat2.Png, ImageFormat2.Jpeg, ImageFormat2.Tiff };

    /// <summary>
    /// Created on first use by GetTileBrush; each entry keeps the scale that was reported when its
    /// brush was built.
    /// </summary>
    private Dictionary<(LayerInfo, Bounds), (Brush, double)> tileBrushes;
    private readonly FormatContext formatContext;
    private readonly bool antialias;
    private readonly bool hint;
    private readonly ArcMode antialiasMode;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private DpiScale dpiScale;

    private BlendCompositor compositor;

    private readonly Dictionary<PaletteEntry, Brush> brushes = new Dictionary<PaletteEntry, Brush>();
    private readonly Dictionary<Pen2, Pen> pens = new Dictionary<Pen2, Pen>();
    private readonly Dictionary<object, CachedDrawing> visuals = new Dictionary<object, CachedDrawing>();
    private readonly Dictionary<ImageResource, ImageSource> images = new Dictionary<ImageResource, ImageSource>();
    private readonly Dictionary<TypefaceKey, GlyphTypeface> glyphTypefaces = new Dictionary<TypefaceKey, GlyphTypeface>();

    /// <summary>
    /// Scratch buffers passed by ref to ItemList.odd each time TryGetGlyphRun builds a run.
    /// </summary>
    private ItemList<ushort> glyphIndexBuffer = new ItemList<ushort>();
    private ItemList<double> advanceWidthBuffer = new ItemList<double>();
    private ItemList<Point> glyphOffsetBuffer = new ItemList<Point>();
    private ItemList<char> characterBuffer = new ItemList<char>();
    private ItemList<ushort> clusterMapBuffer = new ItemList<ushort>();

    public RenderOptions2(Configuration configuration, FormatContext formatContext, bool c = false, bool n = false, bool antialias = false, bool hint = false) : base(configuration, c, n)
    {
        this.formatContext = formatContext;
        this.antialias = antialias;
        this.hint = hint;
        antialiasMode = antialias ? ArcMode.Antialiased : ArcMode.Aliased;
    }

    internal bool ShouldAntialias()
    {
        return antialias;
    }

    internal bool ShouldHint()
    {
        return hint;
    }

    internal ArcMode GetAntialiasMode()
    {
        return antialiasMode;
    }

    internal DpiScale GetDpiScale()
    {
        return dpiScale;
    }

    internal void SetDpiScale(DpiScale value)
    {
        dpiScale = value;

        // A non-positive DpiScaleX leaves the compositor in place; otherwise it is dropped when
        // either axis differs, and the next GetCachedContext call rebuilds it with the new scale.
        if (value.DpiScaleX > 0d && compositor != null)
        {
            if (compositor.acps.DpiScaleX != value.DpiScaleX || compositor.acps.DpiScaleY != value.DpiScaleY)
                compositor = null;
        }
    }

    internal BlendCompositor GetCachedContext()
    {
        // Falls back to a 1 by 1 scale when no positive DPI has been set; the third argument is
        // the negation of the hinting flag.
        return compositor ?? (compositor = new BlendCompositor(dpiScale.DpiScaleX > 0d ? dpiScale : new DpiScale(1d, 1d), ShouldAntialias(), !ShouldHint()));
    }

    public override ImageFormat2[] SupportedFormats
    {
        get { return supportedFormats; }
    }

    protected override DrawingContext2 __n67ee87f95ce8ebc21986fadd(object visual)
    {
        if (visual is VisualHost host)
            return host.CreateRecorder(this);

        return null;
    }

    public Brush GetBrush(PaletteEntry entry)
    {
        // Entries for which sko() is true are answered with null and never cached.
        if (entry.sko())
            return null;

        if (!brushes.TryGetValue(entry, out Brush brush))
            brushes.Add(entry, brush = entry.slq(this));

        return brush;
    }

    public Pen GetPen(Pen2 pen)
    {
        if (pen.hyi())
            return null;

        // The pen's WPF brush comes from GetBrush, so pens and brushes share the same brush cache.
        if (!pens.TryGetValue(pen, out Pen result))
            pens.Add(pen, result = pen.hyu(GetBrush(pen.hyg())));

        return result;
    }

    public Brush GetTileBrush(LayerInfo layer, Rect rect, out double scale)
    {
        // Empty rectangles return a null brush with scale 1 and are never cached.
        if (rect.IsEmpty)
        {
            scale = 1d;
            return null;
        }

        (LayerInfo, Bounds) key = (layer, (Bounds)rect);

        // The key pairs the layer with the rectangle converted to Bounds; on a miss iyk builds the
        // brush and its scale, and both are stored together so later hits report the same scale.
        if (!(tileBrushes ?? (tileBrushes = new Dictionary<(LayerInfo, Bounds), (Brush, double)>())).TryGetValue(key, out (Brush, double) entry))
        {
            entry = (layer.iyk(this, rect, out scale), scale);
            tileBrushes.Add(key, entry);
        }

        scale = entry.Item2;
        return entry.Item1;
    }

    public CachedDrawing GetVisual(object key)
    {
        if (visuals.TryGetValue(key, out CachedDrawing drawing))
            return drawing;

        return null;
    }

    public void CacheVisual(object key, CachedDrawing drawing)
    {
        // Dictionary.Add throws ArgumentException when the key is already present, so each key can
        // be cached only once.
        visuals.Add(key, drawing);
    }

    public ImageSource GetImage(IRenderSource source)
    {
        // Only BitmapNode sources are resolved, through the anyx() indexer; a null resource or any
        // other source type yields null.
        if (source is BitmapNode node)
        {
            ImageResource resource = anyx()[node];
            if (resource != null)
            {
                if (!images.TryGetValue(resource, out ImageSource image))
                    images.Add(resource, image = resource.GetImageSource());

                return image;
            }
        }

        return null;
    }

    public bool TryGetGlyphRun(GlyphRun2 run, Vector2 origin, [NotNullWhen(true)] out GlyphRun glyphRun)
    {
        FontSpec font = run.Context.afcf();
        // A non-positive font size yields false and builds no run.
        if (font.GetSize() <= 0d)
        {
            glyphRun = null;
            return false;
        }

        double ratio = font.GetSizeRatio();
        GlyphTypeface typeface = GetGlyphTypeface(font.GetDescriptor());
        bool rightToLeft = run.Context.afcl() != 0;
        bool isSideways = false;
        double emSize = font.GetSize();

        IList<ushort> glyphIndices = ItemList<ushort>.odd<int, object>(ref glyphIndexBuffer, run.GetAdvances(), 32768, (index, state) => (ushort)index, null);
        Point baselineOrigin = GeometryExtensions.ToWpfPoint(in origin);
        // Each value from GetOffsets is multiplied by the size ratio; for example 600 with a ratio
        // of 0.01 gives an advance width of 6.
        IList<double> advanceWidths = ItemList<double>.odd<int, double>(ref advanceWidthBuffer, run.GetOffsets(), 8192, (advance, factor) => advance * factor, ratio);

        ArrayHelper<GlyphPoint> positions = run.GetPositions();
        IList<Point> glyphOffsets = null;
        // Offsets stay null when orw holds for the predicate that both coordinates are zero;
        // otherwise each position is scaled by the same ratio.
        if (!positions.orw(point => point.znc() == 0 && point.znd() == 0))
            glyphOffsets = ItemList<Point>.odd<GlyphPoint, double>(ref glyphOffsetBuffer, run.GetPositions(), 4096, (point, factor) => new Point(point.znc() * factor, point.znd() * factor), ratio);

        IList<char> characters = ItemList<char>.odd(ref characterBuffer, run.GetText(), 32768);
        string deviceFontName = font.GetDescriptor().agxn();

        IList<ushort> clusterMap = null;
        // For a non-contiguous run the cluster map is rebased to its first value, so 5, 5, 6, 7
        // becomes 0, 0, 1, 2.
        if (!run.IsContiguous())
            clusterMap = ItemList<ushort>.odd<int, int>(ref clusterMapBuffer, run.GetClusterMap(), 32768, (value, first) => (ushort)(value - first), run.GetClusterMap()[0]);

        glyphRun = new GlyphRun(typeface, rightToLeft ? 1 : 0, isSideways, emSize, glyphIndices, baselineOrigin, advanceWidths, glyphOffsets, characters, deviceFontName, clusterMap, null, run.Context.afch().tdi());
        return true;
    }

    private GlyphTypeface GetGlyphTypeface(FontDescriptor2 descriptor)
    {
        // Typefaces are keyed by akbe() of the descriptor's agxj() value and are created with the
        // format context and the antialias flag.
        TypefaceKey key = descriptor.agxj().akbe();

        if (!glyphTypefaces.TryGetValue(key, out GlyphTypeface typeface))
            glyphTypefaces.Add(key, typeface = descriptor.agxj().akdl(formatContext, ShouldAntialias()));

        return typeface;
    }
}

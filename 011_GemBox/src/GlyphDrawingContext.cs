/*
 * Turns document drawing values into WPF brushes, pens, image sources and glyph runs for rendering
 * into a VisualHolder. Each converted object is cached in a per-instance dictionary keyed by its
 * source value, so repeated requests reuse one object. Pens are built on brushes obtained through
 * GetBrush, so both caches fill together. The hinting and subpixel flags fixed at construction
 * choose the rendering mode, are passed to glyph typeface creation and configure the lazily
 * created DpiBlendCompositor, which SetDpiScale drops when the scale changes. TryGetGlyphRun
 * assembles a GlyphRun from glyph positions and refills shared buffers for each run.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Numerics;
using System.Windows;
using System.Windows.Media;

internal sealed class GlyphDrawingContext : DrawingContextBase {
    /// <summary>
    /// Caches map a source value to the WPF object built from it. Nothing in this class removes
    /// entries, so each object lives as long as this context and is shared by every later request
    /// with an equal key.
    /// </summary>
    private readonly System.Collections.Generic.Dictionary<BackgroundType, System.Windows.Media.Brush> brushes = new System.Collections.Generic.Dictionary<BackgroundType, System.Windows.Media.Brush>();
    private readonly System.Collections.Generic.Dictionary<Bounds, System.Windows.Media.Pen> pens = new System.Collections.Generic.Dictionary<Bounds, System.Windows.Media.Pen>();
    private readonly System.Collections.Generic.Dictionary<object, gqh> resources = new System.Collections.Generic.Dictionary<object, gqh>();
    private readonly System.Collections.Generic.Dictionary<are, System.Windows.Media.ImageSource> imageSources = new System.Collections.Generic.Dictionary<are, System.Windows.Media.ImageSource>();
    /// <summary>
    /// Created on the first GetRectBrush call with a non-empty rect. Each entry pairs the brush
    /// with the scale reported when it was built, so cache hits can return the same scale.
    /// </summary>
    private System.Collections.Generic.Dictionary<System.ValueTuple<LayerMask, Bounds3>, System.ValueTuple<System.Windows.Media.Brush, double>> rectBrushes;
    private readonly System.Collections.Generic.Dictionary<FontFace3, System.Windows.Media.GlyphTypeface> glyphTypefaces = new System.Collections.Generic.Dictionary<FontFace3, System.Windows.Media.GlyphTypeface>();
    /// <summary>
    /// Buffers are passed by ref to ByteBuffer4.bnte on every glyph run, so they are shared across
    /// calls. A run built earlier may therefore be backed by storage that a later call refills.
    /// </summary>
    private ByteBuffer4<ushort> glyphIndexBuffer = new ByteBuffer4<ushort>();
    private ByteBuffer4<double> advanceWidthBuffer = new ByteBuffer4<double>();
    private ByteBuffer4<System.Windows.Point> glyphOffsetBuffer = new ByteBuffer4<System.Windows.Point>();
    private ByteBuffer4<char> characterBuffer = new ByteBuffer4<char>();
    private ByteBuffer4<ushort> clusterMapBuffer = new ByteBuffer4<ushort>();
    private readonly FontCache fontCache;
    private readonly bool hintingEnabled;
    private readonly bool subpixelLayout;
    private readonly BoundsContext renderingMode;
    public GlyphDrawingContext(RenderOptions2 options, FontCache fontCache, bool baseFirstOption = default, bool baseSecondOption = default,
        bool hinting = default, bool subpixel = default)
        : base(options, baseFirstOption, baseSecondOption) {
        this.fontCache = fontCache;
        hintingEnabled = hinting;
        subpixelLayout = subpixel;
        // Hinting selects BoundsContext.Path and no hinting selects BoundsContext.Text, so the
        // mode cannot change after construction.
        renderingMode = hinting ? BoundsContext.Path : BoundsContext.Text;
    }
    private static readonly ImageFormat2[] supportedFormats = new ImageFormat2[] { ImageFormat2.Png, ImageFormat2.Jpeg, ImageFormat2.Tiff };
    internal bool IsHintingEnabled() {
        return hintingEnabled;
    }
    internal bool IsSubpixelLayout() {
        return subpixelLayout;
    }
    internal BoundsContext GetRenderingMode() {
        return renderingMode;
    }
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private System.Windows.DpiScale dpiScale;
    internal System.Windows.DpiScale GetDpiScale() {
        return dpiScale;
    }
    /// <summary>
    /// The scale is always stored, but the cached compositor is dropped only when the new X scale
    /// is positive and either axis differs from the compositor's Dpi. For example, a compositor
    /// built at 1.0×1.0 is discarded by a new value of 1.5×1.5, and the next GetScaledContext
    /// rebuilds it. A zero X scale keeps the old compositor.
    /// </summary>
    internal void SetDpiScale(System.Windows.DpiScale value) {
        dpiScale = value;
        if (value.DpiScaleX > 0) {
            if (scaledContext is { } context &&
                (context.Dpi.DpiScaleX != value.DpiScaleX ||
                context.Dpi.DpiScaleY != value.DpiScaleY)) {
                scaledContext = default;
            }
        }
    }
    private DpiBlendCompositor scaledContext;
    /// <summary>
    /// Built on first use and then reused. When no positive X scale has been set (for example, a
    /// default DpiScale), it falls back to 1×1. The hinting flag is passed as is and the subpixel
    /// flag is passed inverted.
    /// </summary>
    internal DpiBlendCompositor GetScaledContext() =>
        scaledContext ??= new DpiBlendCompositor(dpiScale.DpiScaleX > 0 ? dpiScale :
        new System.Windows.DpiScale(1, 1), IsHintingEnabled(), !IsSubpixelLayout());
    /// <inheritdoc/>
    public override ImageFormat2[] SupportedFormats {
        get {
            return supportedFormats;
        }
    }
    /// <inheritdoc/>
    protected override RenderTarget CreateDrawingContextCore(object target) {
        // Targets that are not a VisualHolder yield null instead of a writer.
        return target is VisualHolder holder ? holder.CreateWriter(this) : default;
    }
    /// <summary>
    /// Returns null without caching when zlc reports true. Otherwise the brush is built once by zme
    /// and reused for equal BackgroundType keys.
    /// </summary>
    public System.Windows.Media.Brush GetBrush(BackgroundType background) {
        if (background.zlc()) {
            return default;
        }
        if (!brushes.TryGetValue(background, out System.Windows.Media.Brush brush)) {
            brushes.Add(background, brush = background.zme(this));
        }
        return brush;
    }
    public System.Windows.Media.Pen GetPen(Bounds outline) {
        if (outline.aegr()) {
            return default;
        }
        if (!pens.TryGetValue(outline, out System.Windows.Media.Pen pen)) {
            // The pen's brush comes through GetBrush, so it is cached under the outline's aegp
            // value as well as inside the pen.
            pens.Add(outline, pen = outline.aehd(GetBrush(outline.aegp())));
        }
        return pen;
    }
    /// <summary>
    /// An empty rect gives a null brush with scale 1. Otherwise the key is the mask plus the rect
    /// converted to Bounds3. A cache miss builds the brush through amey, and a hit returns the
    /// scale stored with the first build.
    /// </summary>
    public System.Windows.Media.Brush GetRectBrush(LayerMask mask, System.Windows.Rect rect, out double scale) {
        if (rect.IsEmpty) {
            scale = 1;
            return default;
        }
        var bounds = ((Bounds3)rect);
        var cache = (rectBrushes ??= new());
        if (!cache.TryGetValue((mask, bounds), out var entry)) {
            // Arguments are evaluated left to right, so amey has already assigned the out scale
            // before the second tuple element reads it.
            cache.Add((mask, bounds), entry = ValueTuple.Create(mask.
                amey(this, rect, out scale), scale));
        }
        else {
            scale = entry.Item2;
        } return entry.Item1;
    }
    public gqh GetResource(object key) {
        // A missing key gives null rather than throwing. Use AddResource to register a value.
        return resources.TryGetValue(key, out var resource) ? resource : default;
    }
    /// <exception cref="ArgumentException">An element with the same key already exists in
    /// the <see cref="System.Collections.Generic.Dictionary{TKey,TValue}"/>.</exception>
    public void AddResource(object key, gqh resource) {
        resources.Add(key, resource);
    }
    /// <summary>
    /// Only an ImageItem whose ykm() lookup yields an are produces a source, and that source is
    /// cached per are. Any other content returns null.
    /// </summary>
    public System.Windows.Media.ImageSource GetImageSource(IContentBox content) {
        if (content is ImageItem item &&
            ykm()[item] is are image) {
            if (!imageSources.TryGetValue(image, out System.Windows.Media.ImageSource source)) {
                imageSources.Add(image, source = image.uhv());
            }
            return source;
        }
        return default;
    }
    /// <summary>
    /// Returns false with a null run when the em size from bdbo is not positive. Otherwise advances
    /// and offsets are multiplied by the bdbq scale. The bidi level is 1 when bpmm is non-default,
    /// and the run is never sideways.
    /// </summary>
    public bool TryGetGlyphRun(GlyphPositions positions, Vector2 origin,
        [NotNullWhen(true)] out System.Windows.Media.GlyphRun glyphRun) {
        fvd metrics = positions.cfkc.bpmg();
        if (metrics.bdbo() <= 0) {
            glyphRun = default;
            return default;
        }
        double scale = metrics.bdbq();
        var glyphTypeface = GetGlyphTypeface(metrics.bdbm());
        int bidiLevel = positions.cfkc.bpmm() != default ? 1 : 0;
        bool isSideways = false;
        double renderingEmSize = metrics.bdbo();
        var baselineOrigin = MatrixHelper.bvkd(origin);
        // Each glyph index is narrowed to ushort through a static lambda, so no capture or state
        // is needed.
        var glyphIndices = ByteBuffer4<ushort>.bnte<int, object>(ref glyphIndexBuffer, positions.anhc(), 32768,
            static (index, state) => (ushort)index, null);
        // Each advance is scaled. For example, an advance of 500 with scale 0.012 becomes 6.
        var advanceWidths = ByteBuffer4<double>.bnte(ref advanceWidthBuffer, positions.anhd(), 8192,
            (advance, factor) => advance * factor, scale);
        // Offsets are passed as null when bcep returns true for the test that both offset
        // components are zero. Otherwise each offset is scaled on both axes by the same factor as
        // the advances.
        System.Collections.Generic.IList<System.Windows.Point> glyphOffsets = !positions.anhe().bcep(offset => offset.rwq() == 0 && offset.rwr() == 0)
            ? ByteBuffer4<System.Windows.Point>.bnte(ref glyphOffsetBuffer, positions.anhe(), 4096, (ahf offset, double factor) => new System.Windows.Point(offset.rwq() * factor, offset.rwr() * factor), scale)
            : null;
        var characters = ByteBuffer4<char>.bnte(ref characterBuffer,
            positions.angz(), 32768);
        var deviceFontName = metrics.bdbm().kpy();

        // The cluster map is null when anhb is true. Otherwise each entry is rebased on the first
        // one, so clusters 10, 10, 11 become 0, 0, 1. This reads anha()[0], so that list must not
        // be empty in this case.
        System.Collections.Generic.IList<ushort> clusterMap = positions.anhb()
            ? null : ByteBuffer4<ushort>.bnte(ref clusterMapBuffer,
            positions.anha(), 32768, (cluster, first) => (ushort)(cluster - first),
            positions.anha()[0]);
        // Positional arguments follow the WPF GlyphRun constructor. The null fills the caret
        // stops, and the last argument supplies the language.
        glyphRun = new(glyphTypeface, bidiLevel, isSideways, renderingEmSize, glyphIndices, baselineOrigin, advanceWidths, glyphOffsets, characters, deviceFontName, clusterMap,
            null, positions.cfkc.bpmi().amcy());
        return true;
    }
    /// <summary>
    /// Typefaces are cached by the face from bsoy. They are created with this context's font cache
    /// and hinting flag, and that flag stays fixed, so every cached entry was built the same way.
    /// </summary>
    private System.Windows.Media.GlyphTypeface GetGlyphTypeface(FontEntry font) {
        var face = font.kpu().bsoy();
        if (!glyphTypefaces.TryGetValue(face, out var glyphTypeface)) {
            glyphTypefaces.Add(face, glyphTypeface = font.kpu().bsrf(fontCache, IsHintingEnabled()));
        }
        return glyphTypeface;
    }
}

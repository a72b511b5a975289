/*
 * Caches and hands out the SkiaSharp objects needed to draw onto an SKCanvas: paints, shaders,
 * color filters, fonts, decoded bitmaps and recorded pictures. Drawing contexts built by
 * CreateDrawingContextCore call back into the public Get methods, which look each object up by a
 * value key and create it only on the first request, so repeated draws reuse one native object.
 * Text goes through TryGetTextBlob, which fills two shared glyph buffers that GetGlyphPath and
 * GetGlyphBounds then read, so those must follow it for the same run. Dispose releases every
 * cached native object and must run once drawing is finished.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Numerics;
using System.Runtime.InteropServices;
using System.Text;
using SkiaSharp;

internal sealed class SkiaRenderer : DrawingContextHost, IDisposable {
    
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly ImageFormat[] SupportedFormats = new ImageFormat[] { ImageFormat.Png, ImageFormat.Jpeg };

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public override ImageFormat[] Resources {
        get { return SupportedFormats; }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Dictionary<PaintKey, SKPaint> paints = new Dictionary<PaintKey, SKPaint>();
    
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly List<IMetricsKey> fonts = new List<IMetricsKey>();

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Dictionary<object, CachedPicture> pictures = new Dictionary<object, CachedPicture>();

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Dictionary<IFormatter, SKBitmap> bitmaps = new Dictionary<IFormatter, SKBitmap>();

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Dictionary<PaintSource, SKShader> shaders;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Dictionary<SKColor, SKShader> colorShaders;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private SKPaint[] blendPaints;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Dictionary<LayerOptions, SKPaint> stylePaints;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private SKColorFilter luminosityFilter;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Dictionary<(ColorFilterKind, object), SKColorFilter> colorFilters;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private SKColor? fallbackColor;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Dictionary<byte[], SKBitmap> imageBitmaps = new Dictionary<byte[], SKBitmap>();

    
    public SkiaRenderer(DrawingSurface surface, bool b = false, bool c = false) : base(surface, b, c) {
        
    }

    
    public SKColor? GetFallbackColor() {
        return fallbackColor;
    }

    
    internal void SetFallbackColor(SKColor? color) {
        fallbackColor = color;
    }

    
    /// <summary>
    /// Only SKCanvas targets get a context; any other target returns null.
    /// </summary>
    protected override DrawingContext2 CreateDrawingContextCore(object target) {
        
        if (target is SKCanvas canvas) {
            return new SkiaDrawingContext(canvas, this);
        }
        
        return null;
    }

    
    /// <summary>
    /// The always-present caches are emptied, and the lazily created ones are set to null, so a
    /// later Get call would build a fresh cache.
    /// </summary>
    public void Dispose() {
        
        foreach (SKPaint paint in paints.Values) {
            paint.Dispose();
        }
        paints.Clear();
        
        foreach (IMetricsKey font in fonts) {
            font.ReleaseFont();
        }
        fonts.Clear();
        
        foreach (CachedPicture picture in pictures.Values) {
            picture.Dispose();
        }
        pictures.Clear();
        
        foreach (SKBitmap bitmap in bitmaps.Values) {
            bitmap?.Dispose();
        }
        bitmaps.Clear();
        
        if (shaders != null) {
            foreach (SKShader shader in shaders.Values) {
                shader?.Dispose();
            }
            shaders = null;
        }
        
        // Entries come from SKShader.CreateColor and are never null, unlike the shaders cache,
        // where CreateShader can store null.
        if (colorShaders != null) {
            foreach (SKShader shader in colorShaders.Values) {
                shader.Dispose();
            }
            colorShaders = null;
        }
        
        if (blendPaints != null) {
            
            for (int i = 0; i < blendPaints.Length; i++) {
                blendPaints[i]?.Dispose();
            }
            blendPaints = null;
        }

        if (stylePaints != null) {
            foreach (SKPaint paint in stylePaints.Values) {
                paint.Dispose();
            }
            stylePaints = null;
        }
        
        if (colorFilters != null) {
            foreach (SKColorFilter filter in colorFilters.Values) {
                filter.Dispose();
            }
            colorFilters = null;
        }
        luminosityFilter = null;
        
    }
    
    /// <summary>
    /// Tags the GetColorFilter cache key so different filters built from the same parameter value
    /// do not collide.
    /// </summary>
    private enum ColorFilterKind {
        BlendModeBackdrop = 0,
        TableUnpremul,
        TableTransferFunction,
        ColorMatrixLuminosityToAlpha,
        ColorMatrixOpacity,
        Compose
    }
    
    /// <summary>
    /// Cache key for paints. A fill key compares and hashes only the style's color, so fills that
    /// differ in width, dash or join share one paint. A stroke key compares the whole style.
    /// </summary>
    private readonly struct PaintKey : IEquatable<PaintKey> {
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly bool isStroke;

        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly StrokeStyle2 style;

        
        internal PaintKey(bool isStroke, StrokeStyle2 style) {
            
            this.isStroke = isStroke;
            this.style = style;
        }
    
        
        /// <summary>
        /// Builds an antialiased paint. Dash intervals and the dash offset are multiples of the
        /// stroke width: dashes [3, 1] with width 2 give intervals [6, 2], and an offset of 0.5
        /// becomes 1.
        /// </summary>
        internal SKPaint CreatePaint(SkiaRenderer renderer) {
            
            SKPaint paint = new SKPaint {
                IsAntialias = true
            };
            // A non-solid color source may install a shader here instead of a plain color.
            renderer.SetColor(paint, style.GetColor());
            if (isStroke) {
                
                paint.IsStroke = true;
                paint.StrokeWidth = (float)style.GetWidth();
                paint.StrokeCap = ToStrokeCap(style.GetLineCap());
                paint.StrokeJoin = ToStrokeJoin(style.GetLineJoin());
                paint.StrokeMiter = (float)style.GetMiterLimit();
                
                DashPattern dashes = style.GetDashPattern();
                if (!dashes.IsSolid()) {
                    
                    var intervals = new float[dashes.GetCount()];
                    for (int i = 0; i < intervals.Length; i++) {
                        intervals[i] = (float)(dashes[i] * style.GetWidth());
                    }
                    
                    paint.PathEffect = SKPathEffect.CreateDash(intervals, (float)(dashes.GetOffset() * style.GetWidth()));
                }
            }
            return paint;
        }
    
        
        public override bool Equals(object obj) {
            
            if (obj is PaintKey other) {
                return Equals(other);
            }
            return false;
        }
    
        public bool Equals(PaintKey other) {
            if (isStroke == other.isStroke) {
                
                if (!isStroke) {
                    // Fill keys ignore every field except color, which matches GetHashCode below.
                    return (style.GetColor() == other.style.GetColor());
                }
                return (style == other.style);
            }
            
            return false;
        }
    
        
        public override int GetHashCode() {
            
            if (!isStroke) {
                return style.GetColor().GetHashCode();
            }
            
            return style.GetHashCode();
        }
    
        
        public override string ToString() {
            
            StringBuilder builder = TextBuilder.Acquire(16);
            if (isStroke) {
                // The format text comes from StringLookup; the builder is pooled and returned by
                // GetStringAndRelease.
                builder.AppendFormat(null, StringLookup.Get(-1326305062), style);
            } else {
                builder.AppendFormat(null, StringLookup.Get(-1326305078), style.GetColor());
            }
            return TextBuilder.GetStringAndRelease(builder);
        }

        
        private static SKStrokeCap ToStrokeCap(LineCap3 cap) {
            switch (cap) {
                case LineCap3.Flat: {
                    return SKStrokeCap.Butt;
                }
                case LineCap3.Round: {
                    return SKStrokeCap.Round;
                }
                case LineCap3.Square: {
                    return SKStrokeCap.Square;
                }
                default: {
                    // Unrecognised caps fall back to Butt, the same as Flat.
                    return SKStrokeCap.Butt;
                }
            }
        
        }
        
        private static SKStrokeJoin ToStrokeJoin(LineJoin join) {
            switch (join) {
                case LineJoin.Miter: {
                    return SKStrokeJoin.Miter;
                }
                case LineJoin.Round: {
                    return SKStrokeJoin.Round;
                }
                case LineJoin.Bevel: {
                    return SKStrokeJoin.Bevel;
                }
                default: {
                    // Unrecognised joins fall back to Miter.
                    return SKStrokeJoin.Miter;
                }
            }
        
        }
    
    }

    
    /// <summary>
    /// Any style carrying this color maps to the same fill key, so each distinct color gets one
    /// cached paint.
    /// </summary>
    public SKPaint GetColorPaint(ArgbColor color) {
        
        bool isStroke = false;
        PaintKey key = new PaintKey(isStroke, new StrokeStyle2().WithColor(color));
        if (!paints.TryGetValue(key, out SKPaint paint)) {
            paints.Add(key, paint = key.CreatePaint(this));
        }
        return paint;
    }

    
    public SKPaint GetPenPaint(StrokeStyle2 style) {
        
        bool isStroke = true;
        PaintKey key = new PaintKey(isStroke, style);
        if (!paints.TryGetValue(key, out SKPaint paint)) {
            paints.Add(key, paint = key.CreatePaint(this));
        }
        return paint;
    }
    
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly SKBlendMode[] BlendModes = new[] { SKBlendMode.SrcOver, SKBlendMode.SrcOver, SKBlendMode.Multiply, SKBlendMode.Screen, SKBlendMode.Darken, SKBlendMode.Lighten, SKBlendMode.ColorDodge, SKBlendMode.ColorBurn, SKBlendMode.HardLight, SKBlendMode.SoftLight, SKBlendMode.Overlay, SKBlendMode.Difference, SKBlendMode.Exclusion, SKBlendMode.Hue, SKBlendMode.Saturation, SKBlendMode.Color, SKBlendMode.Luminosity };
    
    /// <summary>
    /// The index is the enum's integer value and must be 0 to 16, the length of BlendModes; entries
    /// 0 and 1 both map to SrcOver.
    /// </summary>
    public SKPaint GetBlendModePaint(BlendMode2 mode) {
        
        int index = (int)mode;
        SKPaint[] cache = blendPaints ?? (blendPaints = new SKPaint[BlendModes.Length]);
        // A reference into the array slot, so assigning the new paint below also stores it in the
        // cache.
        ref SKPaint paint = ref cache[index];
        if (paint == null) {
            paint = new SKPaint {
                BlendMode = BlendModes[index]
            };
        }
        return paint;
    }

    /// <summary>
    /// Paints built for each distinct LayerOptions value, cached for reuse.
    /// </summary>
    public SKPaint GetStylePaint(LayerOptions options) {
        
        Dictionary<LayerOptions, SKPaint> cache = stylePaints ?? (stylePaints = new Dictionary<LayerOptions, SKPaint>());
        if (!cache.TryGetValue(options, out SKPaint paint)) {
            cache.Add(options, paint = CreateStylePaint(options));
        }
        return paint;
    }

    /// <summary>
    /// Builds a DstIn paint, which keeps the destination only where this paint's alpha is nonzero,
    /// scaled by that alpha. A backdrop or transfer table adds a filter chain in this order:
    /// backdrop blend, luminosity to alpha, transfer table, then opacity. Opacity is removed from
    /// the color and reapplied as the last filter, so it scales the computed mask and is not
    /// applied before the luminosity is read.
    /// </summary>
    private SKPaint CreateStylePaint(LayerOptions options) {

        SKPaint paint = new SKPaint {
            IsAntialias = true,
            BlendMode = SKBlendMode.DstIn
        };
        ArgbColor color = options.GetColor();
        SKColorFilter filter = null;
        if (options.HasBackdrop() || options.GetTransferTable().Count > 0) {

            double opacity = color.GetOpacity();
            if (options.HasBackdrop()) {
                AddFilter(ref filter, GetColorFilter(ColorFilterKind.BlendModeBackdrop, color.GetOpaqueColor(), CreateBackdropFilter));
                // Shared with every other style paint through the luminosityFilter field.
                AddFilter(ref filter, luminosityFilter ?? (luminosityFilter = CreateLuminosityFilter()));
            }
            color = color.WithoutOpacity();
            if (options.GetTransferTable().Count > 0) {
                AddFilter(ref filter, GetColorFilter(ColorFilterKind.TableTransferFunction, options.GetTransferTable(), CreateTransferFilter));
            }
            // At full opacity the opacity filter is skipped because it would leave alpha
            // unchanged.
            if (opacity < 1.0) {
                AddFilter(ref filter, GetColorFilter(ColorFilterKind.ColorMatrixOpacity, opacity, CreateOpacityFilter));
            }
        }
        SetColor(paint, color);
        if (filter != null) {
            paint.ColorFilter = filter;
        }
        return paint;
    }

    /// <summary>
    /// Appends next to the chain; ComposeFilters applies the existing chain first, so filters run
    /// in the order they are added.
    /// </summary>
    private void AddFilter(ref SKColorFilter filter, SKColorFilter next) {

        if (filter == null) {
            filter = next;
            return;
        }
        // The cache key is the pair of filter instances, so repeating the same chain returns the
        // same composite.
        filter = GetColorFilter(ColorFilterKind.Compose, (filter, next), ComposeFilters);
    }

    private SKColorFilter GetColorFilter<T>(ColorFilterKind kind, T value, Func<T, SKColorFilter> create) {

        (ColorFilterKind, object) key = (kind, value);
        Dictionary<(ColorFilterKind, object), SKColorFilter> cache = colorFilters ?? (colorFilters = new Dictionary<(ColorFilterKind, object), SKColorFilter>());
        if (!cache.TryGetValue(key, out SKColorFilter filter)) {
            cache.Add(key, filter = create(value));
        }
        return filter;
    }

    /// <summary>
    /// Forces alpha to opaque, then writes luminance into alpha; both parts are cached under a null
    /// parameter.
    /// </summary>
    private SKColorFilter CreateLuminosityFilter() {

        SKColorFilter unpremul = GetColorFilter<object>(ColorFilterKind.TableUnpremul, null, CreateUnpremulFilter);
        SKColorFilter luminosity = GetColorFilter<object>(ColorFilterKind.ColorMatrixLuminosityToAlpha, null, CreateLuminosityToAlphaFilter);
        return GetColorFilter(ColorFilterKind.Compose, (unpremul, luminosity), ComposeFilters);
    }

    private static SKColorFilter CreateBackdropFilter(ArgbColor color) {
        // DstOver draws the backdrop color behind the content, so transparent areas take on the
        // backdrop color before luminance is read.
        return SKColorFilter.CreateBlendMode((SKColor)color, SKBlendMode.DstOver);
    }

    /// <summary>
    /// Table filter mapping every alpha to 255 while the identity tables leave red, green and blue
    /// unchanged.
    /// </summary>
    private static SKColorFilter CreateUnpremulFilter(object state) {

        byte[] alpha = new byte[256];
        for (int i = 0; i < alpha.Length; i++) {
            alpha[i] = 255;
        }
        byte[] identity = new byte[256];
        for (int i = 0; i < identity.Length; i++) {
            identity[i] = (byte)i;
        }
        return SKColorFilter.CreateTable(alpha, identity, identity, identity);
    }

    private static SKColorFilter CreateTransferFilter(ReadOnlyList<byte> table) {
        // The table is applied to alpha, and ZeroTable maps every red, green and blue value to 0,
        // leaving only the remapped alpha.
        return SKColorFilter.CreateTable(table.GetBuffer().ToArray(), ZeroTable, ZeroTable, ZeroTable);
    }

    private static SKColorFilter CreateLuminosityToAlphaFilter(object state) {
        // Skia's 4x5 row-major matrix: the first three rows zero red, green and blue, and the
        // alpha row sets A = 0.3R + 0.59G + 0.11B. For example, pure white gives alpha 1 and pure
        // red gives 0.3.
        return SKColorFilter.CreateColorMatrix(new float[] { 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0.3f, 0.59f, 0.11f, 0f, 0f });
    }

    private static SKColorFilter CreateOpacityFilter(double opacity) {
        // Only the alpha row is nonzero: A' = opacity × A. With opacity 0.5, an alpha of 200
        // becomes 100, and red, green and blue become 0.
        return SKColorFilter.CreateColorMatrix(new float[] { 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, (float)opacity, 0f });
    }

    private static SKColorFilter ComposeFilters((SKColorFilter, SKColorFilter) filters) {
        // CreateCompose(outer, inner) runs inner first, so Item1 is applied before Item2.
        return SKColorFilter.CreateCompose(filters.Item2, filters.Item1);
    }

    /// <summary>
    /// A solid source sets the color directly. Otherwise a shader is installed and the paint keeps
    /// only the color's alpha, which Skia uses to scale the shader. If no shader can be built, the
    /// color is used as a plain fill.
    /// </summary>
    private void SetColor(SKPaint paint, ArgbColor color) {

        PaintSource source = color.GetSource();
        if (source.IsSolid()) {
            paint.Color = (SKColor)color;
            return;
        }
        SKShader shader = GetShader(source);
        if (shader != null) {
            paint.Shader = shader;
            paint.Color = paint.Color.WithAlpha(color.GetAlpha());
            return;
        }
        paint.Color = (SKColor)color;
    }

    /// <summary>
    /// Returns false with null outputs for a zero or negative font size. Otherwise the glyph
    /// buffers are laid out at origin, and they stay filled for GetGlyphPath and GetGlyphBounds.
    /// </summary>
    public bool TryGetTextBlob(GlyphRun run, System.Numerics.Vector2 origin, [NotNullWhen(true)] out SKTextBlob blob, [NotNullWhen(true)] out SKFont font) {
        
        IMetricsKey metrics = run.Font.GetMetricsKey();
        
        if (metrics.GetSize() <= 0.0) {
            blob = null;
            font = null;
            return false;
        }
        
        font = GetFont(metrics);
        LayoutGlyphs(run, origin, metrics, font);
        // The ushort glyph IDs are passed as raw bytes, as the GlyphId encoding expects.
        blob = SKTextBlob.CreatePositioned(MemoryMarshal.AsBytes(glyphIds.AsSpan()), SKTextEncoding.GlyphId, font, glyphPositions.AsSpan());
        return true;
    }

    /// <summary>
    /// Strokes the path with the pen paint and takes the tight bounds of the outline, so stroke
    /// width, caps and joins count. The color is replaced with a fixed one so every color shares
    /// one cached paint.
    /// </summary>
    public DoubleRect GetPathBounds(SKPath path, StrokeStyle2 style) {
        
        using (SKPath fillPath = GetPenPaint(style.WithColor(DefaultStyle.OpaqueColor)).GetFillPath(path)) {
            return (DoubleRect)fillPath.TightBounds;
        }
        
    }

    /// <summary>
    /// Reads the glyph buffers left by the most recent TryGetTextBlob call.
    /// </summary>
    public SKPath GetGlyphPath(SKFont font) {
        return font.GetTextPath(MemoryMarshal.AsBytes(glyphIds.AsSpan()), SKTextEncoding.GlyphId, glyphPositions.AsSpan());
    }

    public DoubleRect GetGlyphBounds(SKFont font, StrokeStyle2 style) {
        using (SKPath path = GetGlyphPath(font)) {
            return GetPathBounds(path, style);
        }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly GrowableBuffer<ushort> glyphIds = new GrowableBuffer<ushort>();

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly GrowableBuffer<SKPoint> glyphPositions = new GrowableBuffer<SKPoint>();
    
    /// <summary>
    /// Converts the run's advances and offsets to positions in canvas units by multiplying by the
    /// metrics scale. Going left to right with scale 0.01, a glyph at x = 10 with advance 1000 puts
    /// the next glyph at x = 20.
    /// </summary>
    private void LayoutGlyphs(GlyphRun run, System.Numerics.Vector2 origin, IMetricsKey metrics, SKFont font) {
        
        ReadOnlyList<int> indices = run.GetGlyphIndices();
        ReadOnlyList<int> advances = run.GetAdvances();
        ReadOnlyList<GlyphOffset> offsets = run.GetOffsets();
        
        glyphIds.Clear();
        int count = indices.Count;
        glyphIds.EnsureCapacity(count);
        // Setting the count allows the loops below to index each slot directly.
        glyphIds.SetCount(count);
        
        glyphPositions.Clear();
        glyphPositions.EnsureCapacity(count);
        glyphPositions.SetCount(count);
        
        float x = origin.X;
        float y = origin.Y;
        float scale = (float)metrics.GetScale();
        if (run.Font.GetFlowDirection() == 0) {
            
            for (int i = 0; i < count; i++) {
                glyphIds[i] = (ushort)indices[i];
                GlyphOffset offset = offsets[i];
                // The Y offset is subtracted, so a positive offset moves the glyph up on Skia's
                // downward y axis.
                glyphPositions[i] = new SKPoint(x + offset.GetX() * scale, y - offset.GetY() * scale);
                x += advances[i] * scale;
            }
        } else {
            
            // Right to left: the pen moves left, and each glyph is drawn ending at the pen. To do
            // this, it is shifted left by its own advance taken from the font face table, indexed
            // by glyph ID rather than by position in the run.
            GlyphAdvances glyphAdvances = metrics.GetFontFace().GetAdvances();
            for (int i = 0; i < count; i++) {
                int glyph = indices[i];
                glyphIds[i] = (ushort)glyph;
                GlyphOffset offset = offsets[i];
                glyphPositions[i] = new SKPoint(x - (offset.GetX() + glyphAdvances[glyph]) * scale, y - offset.GetY() * scale);
                x -= advances[i] * scale;
            }
        }
        
        // Synthetic bold shifts every glyph by 1% of the font size to the right and up; a 20-unit
        // font moves by 0.2 on each axis.
        if (font.Embolden) {
            
            float dx = 0.01f * font.Size;
            float dy = -dx;
            for (int i = 0; i < count; i++) {
                glyphPositions.GetRef(i).Offset(dx, dy);
            }
        }
    }
    
    /// <summary>
    /// Only fonts that this call reports as newly created are recorded, so Dispose releases just
    /// those.
    /// </summary>
    private SKFont GetFont(IMetricsKey metrics) {
        
        SKFont font = metrics.CreateFont(out bool created);
        
        if (created) {
            fonts.Add(metrics);
        }
        return font;
    }

    /// <summary>
    /// Returns null when nothing is cached under the key.
    /// </summary>
    public CachedPicture GetCachedPicture(object key) {

        
        if (pictures.TryGetValue(key, out CachedPicture picture)) {
            return picture;
        }
        return null;
    }

    /// <summary>
    /// Dictionary.Add throws on a duplicate key, so callers check GetCachedPicture first.
    /// </summary>
    public void CachePicture(object key, CachedPicture picture) {
        pictures.Add(key, picture);
    }

    /// <summary>
    /// Null when the surface has no image for the source. Otherwise the decoded bitmap, or a cached
    /// null from a failed decode, is returned.
    /// </summary>
    public SKBitmap GetBitmap(IImageSource2 source) {
        
        IFormatter image = GetDrawingSurface()[source];
        
        if (image != null) {
            
            if (!bitmaps.TryGetValue(image, out SKBitmap bitmap)) {
                bitmaps.Add(image, bitmap = DecodeBitmap(image, FontContext.Default));
            }
            return bitmap;
        }
        return null;
    }

    /// <summary>
    /// First decodes the raw bytes with an SKCodec. If that yields nothing or throws, the bytes are
    /// converted to PNG through the font context and decoded again. Null is returned when both
    /// attempts fail.
    /// </summary>
    private SKBitmap DecodeBitmap(IFormatter image, FontContext context) {

        SKBitmap bitmap;
        // The byte array is pinned so the pointer passed to SKData stays valid while it is read.
        using (var buffer = new PinnedBuffer(image.GetData())) {
            try {
                using (var data = SKData.Create(buffer.GetPointer(), image.GetData().Length)) {
                    using (var codec = SKCodec.Create(data)) {
                        bitmap = codec != null ? SKBitmap.Decode(codec) : null;
                    }
                }
            } catch {
                bitmap = null;
            }
        }

        if (bitmap == null) {
            try {
                var stream = new MemoryStream(image.GetData());
                bitmap = SKBitmap.Decode(context.ConvertImage(stream, ImageFormat.Png));
            } catch {
                bitmap = null;
            }
        }
        return bitmap;
    }

    /// <summary>
    /// A null result from CreateShader is cached too, so SetColor keeps falling back to a plain
    /// color without rebuilding.
    /// </summary>
    private SKShader GetShader(PaintSource source) {
        
        Dictionary<PaintSource, SKShader> cache = shaders ?? (shaders = new Dictionary<PaintSource, SKShader>());
        if (!cache.TryGetValue(source, out SKShader shader)) {
            cache.Add(source, shader = CreateShader(source));
        }
        return shader;
    }

    /// <summary>
    /// Solid-color shaders, one per color, used as the background under inverted radial gradients.
    /// </summary>
    private SKShader GetColorShader(SKColor color) {
        Dictionary<SKColor, SKShader> cache = colorShaders ?? (colorShaders = new Dictionary<SKColor, SKShader>());
        if (!cache.TryGetValue(color, out SKShader shader)) {
            cache.Add(color, shader = SKShader.CreateColor(color));
        }
        return shader;
    }
    
    /// <summary>
    /// Gradient and pattern sources get shaders; any other type returns null.
    /// </summary>
    private SKShader CreateShader(PaintSource source) {
        switch (source.GetColorSpaceType()) {
            case ColorSpaceType.Gradient: {
                return CreateGradientShader((GradientBrush)source);
            }
            case ColorSpaceType.Pattern: {
                return CreatePatternShader((PatternBrush)source);
            }
            default: {
                return null;
            }
        }    
    }
    
    private SKShader CreateGradientShader(GradientBrush brush) {

        GradientSpec spec = brush.GetSpec();
        SKColor[] colors;
        float[] positions;

        switch (spec.GetKind()) {
            case GradientType.LinearVector: {

                LinearGradient linear = (LinearGradient)spec;
                GetGradientStops(brush, out colors, out positions);
                Vector2 start = linear.GetStart();
                Vector2 end = linear.GetEnd();
                return SKShader.CreateLinearGradient(MatrixHelper.ToSkia(in start), MatrixHelper.ToSkia(in end), colors, positions, GetTileMode(brush.GetSpread()), MatrixHelper.ToSkia(in linear.Transform));
            }
            // Skia's two-point conical gradient runs from a start circle to an end circle.
            // Normally it grows from a point at the origin to the full radius at the center. An
            // inverted gradient reverses the stops and runs from the full circle at the center
            // down to the origin point.
            case GradientType.Radial: {
                RadialGradient radial = (RadialGradient)spec;
                Vector2 startCenter, endCenter;
                float startRadius, endRadius;
                if (radial.IsInverted()) {
                    brush = brush.Reversed();
                    startCenter = radial.GetCenter();
                    startRadius = (float)radial.GetRadius();
                    endCenter = radial.GetOrigin();
                    endRadius = 0f;
                } else {
                    startCenter = radial.GetOrigin();
                    startRadius = 0f;
                    endCenter = radial.GetCenter();
                    endRadius = (float)radial.GetRadius();
                }
                GetGradientStops(brush, out colors, out positions);
                SKShader shader = SKShader.CreateTwoPointConicalGradient(MatrixHelper.ToSkia(in startCenter), startRadius, MatrixHelper.ToSkia(in endCenter), endRadius, colors, positions, GetTileMode(brush.GetSpread()), MatrixHelper.ToSkia(in radial.Transform));
                if (radial.IsInverted()) {
                    // The bare conical shader is stored under a derived key so Dispose frees it
                    // along with the composite. This relies on GetShader having already created
                    // the shaders dictionary.
                    shaders.Add(new GradientBrush(brush, new RadialGradient(radial.GetOrigin(), radial.GetCenter(), -radial.GetRadius(), radial.IsInverted(), radial.GetUnits(), in radial.Transform)), shader);
                    // With the default SrcOver, the gradient draws over a solid fill of the first
                    // stop color of the reversed brush. That fill covers the area that the conical
                    // shader leaves empty. At least one stop is needed.
                    shader = SKShader.CreateCompose(GetColorShader(colors[0]), shader);
                }
                return shader;
            }
            default: {
                return null;
            }
        }
    }

    /// <summary>
    /// Colors and positions are copied stop by stop in brush order; positions are the stop offsets
    /// cast to float.
    /// </summary>
    private static void GetGradientStops(GradientBrush brush, out SKColor[] colors, out float[] positions) {
        
        colors = new SKColor[brush.GetStopCount()];
        positions = new float[brush.GetStopCount()];
        
        for (int i = 0; i < brush.GetStopCount(); i++) {
            GradientStop stop = brush[i];
            colors[i] = (SKColor)stop.GetColor();
            positions[i] = (float)stop.GetOffset();
        }
    }
    
    /// <summary>
    /// Reflect maps to Mirror and Repeat to Repeat; any other spread clamps to the edge colors.
    /// </summary>
    private static SKShaderTileMode GetTileMode(GradientSpread spread) {
        switch (spread) {
            case GradientSpread.Reflect: {
                return SKShaderTileMode.Mirror;
            }
            case GradientSpread.Repeat: {
                return SKShaderTileMode.Repeat;
            }
            default: {
                return SKShaderTileMode.Clamp;
            }
        }    
    }

    
    /// <summary>
    /// Only Bounded image fills are supported. The tile content is recorded once into a
    /// CachedPicture, which is cached before drawing, and any exception while recording yields a
    /// null shader. The picture is then tiled with a matrix mapping the viewport onto the region,
    /// scaled and offset.
    /// </summary>
    private SKShader CreatePatternShader(PatternBrush pattern) {
        
        if (pattern.GetFill().GetFillKind() != ImageFillMode.Bounded) {
            return null;
        }
        
        SKPicture picture;
        try {
            PictureSource source = pattern.GetSource();
            bool isDrawable = source.IsDrawable;
            // Drawable sources share one recording per DataKey; other sources are keyed by their
            // own identity.
            object key = isDrawable ? source.DataKey : source;
            CachedPicture cached = GetCachedPicture(key);
            if (cached == null) {
                cached = new CachedPicture(source.Size, this);
                CachePicture(key, cached);
                DrawingContext2 context = cached.CreateDrawingContext();
                using (context) {
                    if (isDrawable) {
                        source.Draw(context);
                    } else {
                        context.DrawImage((IImage)source, new DoubleRect(cached.Bounds));
                    }
                }
            }
            picture = cached.Picture;
            if (picture == null) {
                return null;
            }
        } catch {
            return null;
        }

        ImageBrush brush = (ImageBrush)pattern.GetFill();
        GetTileModes(brush.GetTileAlignment(), out var tileX, out var tileY);
        var rect = picture.CullRect;
        double width = rect.Width, height = rect.Height;

        DoubleRect viewport = brush.GetViewport();
        // The viewport is relative to the picture's size. For a 100×50 picture, a viewport of (0,
        // 0, 0.5, 1) becomes (0, 0, 50, 50).
        viewport = new DoubleRect(viewport.GetX() * width, viewport.GetY() * height, viewport.GetWidth() * width, viewport.GetHeight() * height);

        DoubleRect region = brush.GetRegion();
        // Scale and translation map the viewport onto the region. Viewport (0, 0, 50, 50) with
        // region (10, 20, 100, 100) gives a scale of 2 on each axis and an offset of (10, 20).
        double scaleX = region.GetWidth() / viewport.GetWidth(), scaleY = region.GetHeight() / viewport.GetHeight();
        System.Numerics.Matrix3x2 matrix = MatrixFactory.Create(scaleX, 0.0, 0.0, scaleY, region.GetX() - viewport.GetX() * scaleX, region.GetY() - viewport.GetY() * scaleY);
        MatrixHelper.Multiply(ref matrix, in brush.Transform);
        
        // The viewport rectangle becomes the tile bounds, so only that part of the picture
        // repeats.
        return picture.ToShader(tileX, tileY, MatrixHelper.ToSkia(in matrix), (SKRect)viewport);
    }

    /// <summary>
    /// A null alignment disables tiling: Decal leaves everything outside one tile transparent. Each
    /// flipped axis mirrors, the rest repeat, and unknown flag values clamp.
    /// </summary>
    private static void GetTileModes(AxisFlags? flip, out SKShaderTileMode tileX, out SKShaderTileMode tileY) {
        if (flip.HasValue) {
            switch (flip.GetValueOrDefault()) {
                case AxisFlags.None: {
                    tileX = SKShaderTileMode.Repeat;
                    tileY = SKShaderTileMode.Repeat;
                    return;
                }
                case AxisFlags.Horizontal: {
                    tileX = SKShaderTileMode.Mirror;
                    tileY = SKShaderTileMode.Repeat;
                    return;
                }
                case AxisFlags.Vertical: {
                    tileX = SKShaderTileMode.Repeat;
                    tileY = SKShaderTileMode.Mirror;
                    return;
                }
                case AxisFlags.Both: {
                    tileX = SKShaderTileMode.Mirror;
                    tileY = SKShaderTileMode.Mirror;
                    return;
                }
                default: {
                    tileX = SKShaderTileMode.Clamp;
                    tileY = SKShaderTileMode.Clamp;
                    return;
                }
            }
        }
        tileX = SKShaderTileMode.Decal;
        tileY = SKShaderTileMode.Decal;
    }
    
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static readonly SKSamplingOptions DefaultSampling = new SKSamplingOptions(SKFilterMode.Linear, SKMipmapMode.Nearest);
    
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly byte[] ZeroTable = new byte[256];
    
}

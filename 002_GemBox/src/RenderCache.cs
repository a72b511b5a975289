/*
 * Caches rendering resources so that repeated draws reuse them instead of rebuilding them. It
 * holds paints, pens, clip masks, rasterized images and reusable layers, each keyed by the source
 * object plus the transform or settings it was built for. Every dictionary starts null and is
 * created on its first lookup. GetPaint sends solid brushes to a per-brush cache and all other
 * brushes to a per-(brush, matrix) cache filled by the CreateBrush overloads. GetPen builds pens
 * through CreatePen, which takes its paint from GetPaint, and pattern paints rasterize their
 * source through MakeImageKey, FindImage or GetRenderedImage. GetLayer keeps at most 16 layers and
 * evicts the least recently used one; Dispose disposes loaded frames and layers and clears the
 * image, brush, device-brush, pen and mask dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Numerics;
using System.Text;

internal sealed partial class RenderCache : DrawingSurfaceBase, IDisposable
{
    /// <summary>
    /// Images keyed by the source's data key and the matrix's maximum scale rounded to three
    /// decimals (see MakeImageKey); read by FindImage and written by AddImage.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Dictionary<ValueTuple<object, double>, ImageSource3>? imageCache;

    /// <summary>
    /// Paints for solid brushes, keyed by the brush alone because GetPaint builds a solid paint
    /// without using the matrix.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Dictionary<Brush4, Equatable>? brushCache;

    /// <summary>
    /// Gradient and pattern paints keyed by brush and matrix, because the transform stored in each
    /// paint is derived from that matrix. A null result from CreateBrush is stored too.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Dictionary<ValueTuple<Brush4, Matrix3x2>, Equatable>? deviceBrushCache;

    /// <summary>
    /// Pens keyed by stroke, matrix and page transform; used when the paint is not solid or the
    /// page transform is not identity.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Dictionary<ValueTuple<Stroke, Matrix3x2, Matrix3x2>, DecorationEffect>? penCache;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Dictionary<Stroke, DecorationEffect>? absolutePenCache;

    /// <summary>
    /// Layers handed out by GetLayer, at most 16 at a time; each entry is disposed when it is
    /// evicted or when Dispose runs.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Dictionary<CacheKey, TextDecorationRenderer>? layerCache;

    /// <summary>
    /// The same keys as layerCache, ordered from most recently used (first) to least recently used
    /// (last). The last key is the one evicted.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private LinkedList<CacheKey>? layerCacheKeys;

    /// <summary>
    /// Masks built from a geometry for one matrix and flattening tolerance; see GetMask.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Dictionary<ValueTuple<PathGeometry4, Matrix3x2, float>, DrawOptions>? maskCache;

    /// <summary>
    /// Passes the renderer and two of the flags to the base class; every cache here stays null
    /// until its first lookup.
    /// </summary>
    public RenderCache(BitmapCache renderer, bool colorMaskSupport = false, bool forceLoadingCachedImages = false, bool extraOption = false) : base(renderer, colorMaskSupport, forceLoadingCachedImages)
    {
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly ImageFormat3[] _fileFormats = new[] { ImageFormat3.Png, ImageFormat3.Jpeg, ImageFormat3.Tiff };

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public override ImageFormat3[] ChildNodes => _fileFormats;

    /// <summary>
    /// Only a RenderSurface&lt;Pixel&gt; gets a context: a DrawingLayers bound to this cache, so
    /// its drawing shares these caches. Any other input returns null, even though the return type
    /// is non-nullable.
    /// </summary>
    protected override DrawingContext3 CreateDrawingContextCore(object parsedImageData)
    {
        if (parsedImageData is RenderSurface<Pixel> surface)
        {
            return new DrawingLayers(surface, this);
        }

        return null!;
    }

    public void Dispose()
    {
        // Loaded frames are disposed before the dictionary is cleared, because clearing drops the
        // only references held here. Null frames are skipped.
        if (imageCacheReaders is not null)
        {
            foreach (KeyValuePair<CachedImage, ImageFrame<Pixel>> item in imageCacheReaders)
            {
                item.Value?.Dispose();
            }

            imageCacheReaders.Clear();
        }

        // Layers are disposed for the same reason. GetLayer disposes a layer when it evicts it, so
        // each layer is disposed once.
        if (layerCache is not null)
        {
            foreach (KeyValuePair<CacheKey, TextDecorationRenderer> item in layerCache)
            {
                item.Value.Dispose();
            }

            layerCache?.Clear();
        }

        // The remaining dictionaries are only emptied; their values are not disposed one by one.
        imageCache?.Clear();
        layerCacheKeys?.Clear();
        brushCache?.Clear();
        deviceBrushCache?.Clear();
        penCache?.Clear();
        maskCache?.Clear();
    }

    /// <summary>
    /// Two matrices share an image entry when their maximum scales round to the same value. For
    /// example, 2.0004 and 1.9996 both become 2.000, while 2.0006 becomes 2.001 and gets its own
    /// rasterization.
    /// </summary>
    public static ValueTuple<object, double> MakeImageKey(object imageDataKey, in Matrix3x2 matrix)
    {
        // Round the factor at 0.001 so that cache for tiny zoom changes doesn't consume too much memory.
        double factor = GeometryHelpers.GetMaxScale(matrix);
        factor = Math.Round(factor, 3);

        return ValueTuple.Create(imageDataKey, factor);
    }

    /// <summary>
    /// Converts a non-solid brush into a device paint. None gives null, and a solid color gives a
    /// BrushWrapper. Gradient and pattern kinds go to the overloads below with the brush's opacity,
    /// and any other kind gives null. GetPaint calls this only on a cache miss.
    /// </summary>
    private Equatable? CreateBrush(Brush4 brush, Matrix3x2 graphicsStateMatrix)
    {
        if (brush.IsNone())
        {
            return null;
        }

        ColorSpace2 colorSpace = brush.GetColorSpace();

        if (colorSpace.IsSolid())
        {
            return new BrushWrapper((Brush2)brush);
        }

        switch (colorSpace.GetKind())
        {
            case ColorSpaceKind2.Gradient:
                return CreateBrush((LinearGradientBrush)colorSpace, brush.GetOpacity(), graphicsStateMatrix);
            case ColorSpaceKind2.Pattern:
                return CreateBrush((PatternPaint)colorSpace, brush.GetOpacity(), graphicsStateMatrix);
            default:
                return null;
        }
    }

    /// <summary>
    /// Builds the stop array, then normalizes the gradient's geometry to a linear-vector or radial
    /// form. The paint's matrix maps device points back into gradient space.
    /// </summary>
    private Equatable? CreateBrush(LinearGradientBrush gradient, double opacity, Matrix3x2 graphicsStateMatrix)
    {
        var stops = new GradientStop[gradient.GetStopCount()];

        for (int i = 0; i < gradient.GetStopCount(); i++)
        {
            GradientStopData stopData = gradient[i];
            Brush4 stopBrush = stopData.GetBrush();

            // The brush opacity scales each stop's own opacity. For example, a stop at 0.5 inside
            // a brush at 0.4 ends up at 0.2. At exactly 1 the stop brush is used unchanged.
            if (opacity != 1d)
            {
                stopBrush = stopBrush.WithOpacity(stopBrush.GetOpacity() * opacity);
            }

            Brush2 stopColor = (Brush2)stopBrush;
            stops[i] = new GradientStop((float)stopData.GetOffset(), in stopColor);
        }

        Transformable transform = gradient.GetTransform();
        GradientType kind = transform.GetKind();
        Matrix3x2 identity = Matrix3x2.Identity;

        // Angle and path gradients are rewritten against the unit rectangle in bounding-box units
        // with an identity matrix, so only the two kinds handled by the switch below remain.
        if (kind == GradientType.LinearAngle)
        {
            transform = ((LinearAngleGradient)transform).ToLinearGradient(in PreciseRect.Unit, CoordinateMode2.RelativeToBoundingBox, in identity);
            kind = GradientType.LinearVector;
        }
        else if (kind == GradientType.Path)
        {
            transform = ((PathGradient)transform).ToRadialGradient(in PreciseRect.Unit, CoordinateMode2.RelativeToBoundingBox, in identity);
            kind = GradientType.Radial;
        }

        switch (kind)
        {
            case GradientType.LinearVector:
                var linear = (LinearGradientShader)transform;
                // The gradient's own transform is prepended, so it applies before the graphics
                // state matrix. Inverting the product gives the device-to-gradient mapping the
                // paint needs. The radial case below follows the same steps.
                Matrix3x2 linearMatrix = graphicsStateMatrix;
                MatrixExtensions.PrependTransform(ref linearMatrix, in linear.Transform);
                MatrixExtensions.Invert(ref linearMatrix);
                return new LinearGradientPaint((FloatPoint2)linear.GetStartPoint(), (FloatPoint2)linear.GetEndPoint(), GetSpreadMode(gradient.GetSpreadMethod()), linearMatrix, stops);
            case GradientType.Radial:
                var radial = (RadialGradient)transform;
                Matrix3x2 radialMatrix = graphicsStateMatrix;
                MatrixExtensions.PrependTransform(ref radialMatrix, in radial.Transform);
                MatrixExtensions.Invert(ref radialMatrix);
                return new RadialGradientPaint((FloatPoint2)radial.GetOrigin(), (FloatPoint2)radial.GetCenter(), (float)radial.GetRadius(), GetSpreadMode(gradient.GetSpreadMethod()), radialMatrix, stops);
            default:
                return null;
        }
    }

    /// <summary>
    /// Reflect and Repeat map directly; every other spread method becomes SpreadMode.None.
    /// </summary>
    private static SpreadMode GetSpreadMode(SpreadMethod spreadMethod)
    {
        return spreadMethod switch
        {
            SpreadMethod.Reflect => SpreadMode.Reflect,
            SpreadMethod.Repeat => SpreadMode.Repeat,
            _ => SpreadMode.None
        };
    }

    /// <summary>
    /// Builds an image paint from a pattern. A bounded mask is used as the viewport brush directly;
    /// otherwise one is created over the unit rectangle, which may replace source through the ref
    /// argument. The source becomes a frame, and the paint's transform maps device points to frame
    /// pixels.
    /// </summary>
    private Equatable CreateBrush(PatternPaint pattern, double opacity, Matrix3x2 matrix)
    {
        ImageBase source = pattern.GetSource();
        TransformedBrush transformedBrush;

        if (pattern.GetMask().GetDescriptor() == BoundsMode.Bounded)
        {
            transformedBrush = (TransformedBrush)pattern.GetMask();
        }
        else
        {
            Matrix3x2 identity = Matrix3x2.Identity;
            transformedBrush = TransformedBrush.CreateViewportBrush(ref source, pattern.GetMask(), in PreciseRect.Unit, CoordinateMode2.RelativeToBoundingBox, in identity);
        }

        ImagePaintBuilder builder = new ImagePaintBuilder().SetOpacity((float)opacity).SetViewportMode(transformedBrush.GetViewportMode());

        try
        {
            // matrix is a by-value copy, so prepending the brush transform here does not affect
            // the caller's matrix or the key GetPaint used.
            MatrixExtensions.PrependTransform(ref matrix, in transformedBrush.Transform2);

            ImageFrame<Pixel>? frame;

            // A non-drawable source is treated as a bitmap and loaded through GetRenderedImage. A
            // drawable source is rasterized at the scale of the combined matrix.
            if (!source.IsDrawable)
            {
                frame = GetRenderedImage((BitmapImageSource)source);
            }
            else
            {
                ValueTuple<object, double> imageKey = MakeImageKey(source.DataKey, in matrix);
                ImageSource3? cachedImage = FindImage(imageKey);
                ImageDescriptor descriptor;

                // An existing ImageDescriptor for the same key is reused as is. A different cached
                // image is replayed into a new descriptor; with nothing cached, the source draws
                // itself into it.
                if (cachedImage is ImageDescriptor existingDescriptor)
                {
                    descriptor = existingDescriptor;
                }
                else
                {
                    // The new descriptor is sized to the source, built for the combined matrix,
                    // and given this cache.
                    descriptor = new ImageDescriptor(source.Size, matrix, this);

                    // The context is disposed at the end of this block, before
                    // descriptor.resources is read below.
                    using (DrawingContext3 context = descriptor.Open())
                    {
                        if (cachedImage is not null)
                        {
                            ((IReplayable)cachedImage).Replay(context, new PreciseRect(0d, 0d, source.Size.GetWidth(), source.Size.GetHeight()));
                        }
                        else
                        {
                            source.Draw(context);
                        }
                    }
                }

                frame = descriptor.resources;
            }

            builder.SetImage(frame);

            ColorSpace3 imageSize = ImageFrameInfo.GetSize(frame);
            PreciseRect viewport = transformedBrush.GetViewport();
            PreciseRect viewbox = transformedBrush.GetViewbox();
            // Scale converts viewbox units into frame pixels per viewport fraction. For example, a
            // viewbox width of 100, a frame width of 200 and a viewport width of 0.5 give 100 /
            // (200 * 0.5) = 1.
            var scale = new Vector2(
                (float)(viewbox.GetWidth() / (imageSize.GetWidth() * viewport.GetWidth())),
                (float)(viewbox.GetHeight() / (imageSize.GetHeight() * viewport.GetHeight())));

            // The translate and scale are prepended before inverting, so the inverted matrix takes
            // device points through the brush transform into frame coordinates, offset by the
            // viewbox origin.
            MatrixExtensions.PrependTranslate(ref matrix, viewbox.GetX(), viewbox.GetY());
            MatrixExtensions.PrependScale(ref matrix, scale.X, scale.Y);
            MatrixExtensions.Invert(ref matrix);
            builder.SetTransform(matrix);

            BoundsF bounds = (BoundsF)ImageFrameInfo.GetBounds(frame);

            // The viewport is stored as fractions of the unit rectangle and is scaled to the frame
            // bounds here. For example, bounds (0,0,200,100) and viewport (0.25,0,0.5,1) give
            // bounds (50,0,100,100).
            if (viewport != PreciseRect.Unit)
            {
                float x = (float)viewport.GetX() * bounds.GetWidth();
                float y = (float)viewport.GetY() * bounds.GetHeight();
                float width = (float)viewport.GetWidth() * bounds.GetWidth();
                float height = (float)viewport.GetHeight() * bounds.GetHeight();
                bounds = new BoundsF(x + bounds.GetX(), y + bounds.GetY(), width, height);
            }

            builder.SetBounds(bounds);
        }
        catch
        {
        }

        return builder.Build();
    }

    /// <summary>
    /// A stroke with zero or negative thickness becomes a transparent paint effect. Otherwise
    /// dashes are converted to floats and the paint comes from GetPaint, so it is cached with the
    /// matrix. Caps and joins are then mapped to the style's own enums.
    /// </summary>
    private DecorationEffect CreatePen(Stroke stroke, Matrix3x2 matrix, Matrix3x2 pageTransform)
    {
        if (stroke.GetThickness() <= 0d)
        {
            return new DecorationPaint(Brush2.Transparent);
        }

        DashPattern dashPattern = stroke.GetDash();
        float[]? dashes = null;

        // An empty dash pattern leaves dashes null, and that also sends a non-pattern stroke to
        // the plain DecorationPaint result below.
        if (dashPattern.GetCount() > 0)
        {
            dashes = new float[dashPattern.GetCount()];

            for (var i = 0; i < dashes.Length; ++i)
            {
                dashes[i] = (float)dashPattern[i];
            }
        }

        Equatable? paint = GetPaint(stroke.GetPaint(), matrix);
        var strokeStyle = new StrokeStyle2(paint, (float)stroke.GetThickness(), pageTransform, dashes);
        strokeStyle.SetDashOffset((float)stroke.GetDash().GetOffset());

        CapKind cap = stroke.GetCap() switch
        {
            StrokeCap.Round => CapKind.Round,
            StrokeCap.Square => CapKind.Square,
            _ => CapKind.Butt
        };
        strokeStyle.SetEndCap(cap);

        LineJoin2 join = stroke.GetJoin() switch
        {
            StrokeJoin.Round => LineJoin2.Round,
            StrokeJoin.Bevel => LineJoin2.Square,
            _ => LineJoin2.Miter
        };
        strokeStyle.SetStartCap(join);

        // Only a non-pattern paint with no dashes gets a DecorationPaint. A pattern paint or any
        // dash array gets a DashedStroke around the same style.
        if (!(stroke.GetPaint().GetColorSpace() is PatternPaint) && dashes == null)
        {
            return new DecorationPaint(strokeStyle);
        }

        return new DashedStroke(strokeStyle);
    }

    /// <summary>
    /// None gives null. Solid brushes are looked up by brush alone; all others are looked up by
    /// brush and matrix and built by CreateBrush on a miss.
    /// </summary>
    public Equatable? GetPaint(Brush4 brush, Matrix3x2 matrix)
    {
        if (brush.IsNone())
        {
            return null;
        }

        if (brush.GetColorSpace().IsSolid())
        {
            if (!(brushCache ??= new Dictionary<Brush4, Equatable>(16)).TryGetValue(brush, out Equatable? paint))
            {
                paint = new BrushWrapper((Brush2)brush);
                brushCache.Add(brush, paint);
            }

            return paint;
        }

        var cacheKey = ValueTuple.Create(brush, matrix);

        if (!(deviceBrushCache ??= new Dictionary<ValueTuple<Brush4, Matrix3x2>, Equatable>(16)).TryGetValue(cacheKey, out Equatable? devicePaint))
        {
            devicePaint = CreateBrush(brush, matrix);
            deviceBrushCache.Add(cacheKey, devicePaint!);
        }

        return devicePaint;
    }

    /// <summary>
    /// Uses an identity page transform, so a stroke with solid paint always lands in
    /// absolutePenCache.
    /// </summary>
    public DecorationEffect? GetPen(Stroke stroke, Matrix3x2 matrix)
    {
        return GetPen(stroke, matrix, Matrix3x2.Identity);
    }

    public DecorationEffect? GetPen(Stroke stroke, Matrix3x2 matrix, Matrix3x2 pageTransform)
    {
        // Invisible strokes return null and add no cache entry.
        if (stroke.IsInvisible())
        {
            return null;
        }

        DecorationEffect? pen;

        // Pens with solid paint and an identity page transform are cached by stroke alone,
        // ignoring matrix; the first pen built for such a stroke is returned for every later matrix.
        if (stroke.GetPaint().GetColorSpace().IsSolid() && pageTransform.IsIdentity)
        {
            absolutePenCache ??= new Dictionary<Stroke, DecorationEffect>(16);

            if (!absolutePenCache.TryGetValue(stroke, out pen))
            {
                pen = CreatePen(stroke, matrix, pageTransform);
                absolutePenCache.Add(stroke, pen);
            }
        }
        else
        {
            // Both matrices are part of the key because CreatePen passes matrix to GetPaint and
            // pageTransform to the stroke style.
            var cacheKey = ValueTuple.Create(stroke, matrix, pageTransform);
            penCache ??= new Dictionary<ValueTuple<Stroke, Matrix3x2, Matrix3x2>, DecorationEffect>(8);

            if (!penCache.TryGetValue(cacheKey, out pen))
            {
                pen = CreatePen(stroke, matrix, pageTransform);
                penCache.Add(cacheKey, pen);
            }
        }

        return pen;
    }

    /// <summary>
    /// Tolerance is part of the key, so the same geometry and matrix at two tolerances yield two
    /// separate masks.
    /// </summary>
    public DrawOptions GetMask(PathGeometry4 geometry, Matrix3x2 matrix, float tolerance)
    {
        var cacheKey = ValueTuple.Create(geometry, matrix, tolerance);

        if (!(maskCache ??= new Dictionary<ValueTuple<PathGeometry4, Matrix3x2, float>, DrawOptions>(32)).TryGetValue(cacheKey, out DrawOptions? mask))
        {
            mask = geometry.CreateMask(matrix, true, tolerance);
            maskCache.Add(cacheKey, mask);
        }

        return mask;
    }

    /// <summary>
    /// Creating imageCache on this first lookup is what lets AddImage use the null-forgiving
    /// operator, so FindImage must run at least once before AddImage.
    /// </summary>
    public ImageSource3? FindImage(ValueTuple<object, double> cacheKey)
    {
        if (!(imageCache ??= new Dictionary<ValueTuple<object, double>, ImageSource3>(8)).TryGetValue(cacheKey, out ImageSource3? image))
        {
            return null;
        }

        return image;
    }

    /// <summary>
    /// Dictionary.Add throws if the key is already present, so callers add an image only after
    /// FindImage has returned null for that key.
    /// </summary>
    public void AddImage(ValueTuple<object, double> cacheKey, ImageSource3 image)
    {
        imageCache!.Add(cacheKey, image);
    }

    /// <summary>
    /// Resolves the bitmap to a CachedImage through the owner context and returns null if none
    /// exists. Each CachedImage's frame is loaded once with the default encoder chain and kept in
    /// imageCacheReaders, which Dispose later disposes.
    /// </summary>
    public ImageFrame<Pixel>? GetRenderedImage(BitmapImageSource imageSource)
    {
        CachedImage cachedImage = GetOwnerContext()[imageSource];

        if (cachedImage == null)
        {
            return null;
        }

        if (!(imageCacheReaders ??= new Dictionary<CachedImage, ImageFrame<Pixel>>(8)).TryGetValue(cachedImage, out ImageFrame<Pixel>? frame))
        {
            frame = LoadImageFrame(cachedImage, EncoderChain.Default);
            imageCacheReaders.Add(cachedImage, frame);
        }

        return frame;
    }

    /// <summary>
    /// The key combines the region's transform, the encoder's enabled flag and level, paint, pen
    /// and the source's mask. A hit is moved to the front of the recency list and has its
    /// decorations cleared before it is reused.
    /// </summary>
    internal TextDecorationRenderer GetLayer(ClipRegion region, LayerSource source, Equatable paint, DecorationEffect pen)
    {
        EncoderOptions2 encoderOptions = region.GetEncoderOptions();
        var cacheKey = new CacheKey(region.GetTransform(), encoderOptions.GetEnabled(), encoderOptions.GetLevel(), paint, pen, source.GetMask());

        layerCache ??= new Dictionary<CacheKey, TextDecorationRenderer>(16);
        layerCacheKeys ??= new LinkedList<CacheKey>();

        if (layerCache.TryGetValue(cacheKey, out TextDecorationRenderer? layer))
        {
            layerCacheKeys.Remove(cacheKey);
            layerCacheKeys.AddFirst(cacheKey);
            layer.ClearDecorations();

            return layer;
        }

        // When the cache is full, the last key in the list is the least recently used one; that
        // layer is disposed and removed before the new one is added. For example, with 16 layers A
        // to P, A being most recent, a new request Q evicts P.
        if (layerCache.Count == 16)
        {
            // Remove the least recently used item.
            CacheKey lastKey = layerCacheKeys.Last!.Value;
            layerCacheKeys.RemoveLast();

            layerCache[lastKey].Dispose();
            layerCache.Remove(lastKey);
        }

        layer = new TextDecorationRenderer(source, region, ImageCache.GetDefault().GetOptions(), pen, paint, 0, ResultCache2.GetInstance());

        layerCache.Add(cacheKey, layer);
        layerCacheKeys.AddFirst(cacheKey);

        return layer;
    }

    /// <summary>
    /// Value-type key that compares all six fields. A key must not be changed through its setters
    /// while it is stored in layerCache, because its hash code would change.
    /// </summary>
    private struct CacheKey : IEquatable<CacheKey>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Matrix3x2 _transform;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool _antialias;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _quality;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Equatable _paint;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private DecorationEffect _pen;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private DrawOptions _mask;

        public CacheKey(Matrix3x2 transform, bool antialias, int quality, Equatable paint, DecorationEffect pen, DrawOptions mask)
        {
            _transform = transform;
            _antialias = antialias;
            _quality = quality;
            _paint = paint;
            _pen = pen;
            _mask = mask;
        }

        public readonly Matrix3x2 GetTransform() => _transform;

        public void SetTransform(Matrix3x2 transform) => _transform = transform;

        public readonly bool GetAntialias() => _antialias;

        public void SetAntialias(bool antialias) => _antialias = antialias;

        public readonly int GetQuality() => _quality;

        public void SetQuality(int quality) => _quality = quality;

        public readonly Equatable GetPaint() => _paint;

        public void SetPaint(Equatable paint) => _paint = paint;

        public readonly DecorationEffect GetPen() => _pen;

        public void SetPen(DecorationEffect pen) => _pen = pen;

        public readonly DrawOptions GetMask() => _mask;

        public void SetMask(DrawOptions mask) => _mask = mask;

        /// <summary>
        /// Writes resource-string labels and field values, then closes with a space and a brace.
        /// </summary>
        public override readonly string ToString()
        {
            var sb = new StringBuilder(ResourceStrings.ResolveString(1898283622));
            sb.Append(ResourceStrings.ResolveString(1898437097));

            if (Append(sb))
            {
                sb.Append(' ');
            }

            sb.Append('}');

            return sb.ToString();
        }

        /// <summary>
        /// Writes each field after its label and always returns true, so ToString always adds the
        /// trailing space.
        /// </summary>
        private readonly bool Append(StringBuilder sb)
        {
            sb.Append(ResourceStrings.ResolveString(1898283657));
            sb.Append(GetTransform().ToString());
            sb.Append(ResourceStrings.ResolveString(1898283700));
            sb.Append(GetAntialias().ToString());
            sb.Append(ResourceStrings.ResolveString(1898283681));
            sb.Append(GetQuality().ToString());
            sb.Append(ResourceStrings.ResolveString(1898283715));
            sb.Append((object)GetPaint());
            sb.Append(ResourceStrings.ResolveString(1898283756));
            sb.Append((object)GetPen());
            sb.Append(ResourceStrings.ResolveString(1898432216));
            sb.Append((object)GetMask());

            return true;
        }

        /// <summary>
        /// Both operators delegate to Equals(CacheKey), so they agree with dictionary lookups.
        /// </summary>
        public static bool operator !=(CacheKey left, CacheKey right) => !(left == right);

        public static bool operator ==(CacheKey left, CacheKey right) => left.Equals(right);

        /// <summary>
        /// Folds each field's hash, in declaration order, into a running value by multiply-and-add;
        /// in the default unchecked context overflow wraps. Keys that are Equal produce the same
        /// hash.
        /// </summary>
        public override readonly int GetHashCode()
        {
            int hashCode = EqualityComparer<Matrix3x2>.Default.GetHashCode(_transform);

            hashCode = hashCode * -1521134295 + EqualityComparer<bool>.Default.GetHashCode(_antialias);
            hashCode = hashCode * -1521134295 + EqualityComparer<int>.Default.GetHashCode(_quality);
            hashCode = hashCode * -1521134295 + EqualityComparer<Equatable>.Default.GetHashCode(_paint);
            hashCode = hashCode * -1521134295 + EqualityComparer<DecorationEffect>.Default.GetHashCode(_pen);
            hashCode = hashCode * -1521134295 + EqualityComparer<DrawOptions>.Default.GetHashCode(_mask);

            return hashCode;
        }

        /// <summary>
        /// Only a boxed CacheKey can be equal; null or any other type gives false.
        /// </summary>
        public override readonly bool Equals(object? obj) => obj is CacheKey && Equals((CacheKey)obj);

        /// <summary>
        /// Compares every field with its default comparer, so paint, pen and mask are compared
        /// through their own Equals.
        /// </summary>
        public readonly bool Equals(CacheKey other)
        {
            return EqualityComparer<Matrix3x2>.Default.Equals(_transform, other._transform)
                && EqualityComparer<bool>.Default.Equals(_antialias, other._antialias)
                && EqualityComparer<int>.Default.Equals(_quality, other._quality)
                && EqualityComparer<Equatable>.Default.Equals(_paint, other._paint)
                && EqualityComparer<DecorationEffect>.Default.Equals(_pen, other._pen)
                && EqualityComparer<DrawOptions>.Default.Equals(_mask, other._mask);
        }

        /// <summary>
        /// Lets a key be split into its six fields with tuple syntax.
        /// </summary>
        public readonly void Deconstruct(out Matrix3x2 transform, out bool antialias, out int quality, out Equatable paint, out DecorationEffect pen, out DrawOptions mask)
        {
            transform = GetTransform();
            antialias = GetAntialias();
            quality = GetQuality();
            paint = GetPaint();
            pen = GetPen();
            mask = GetMask();
        }
    }
}

/*
 * Builds rendering objects (brushes, strokes, path geometries, pattern targets, image frames and
 * drawing results) and memoizes each kind in its own dictionary, created on first use and keyed by
 * the inputs that determine the object. GetBrush and GetStroke call CreateBrush or CreateStroke
 * only on a cache miss. A pattern brush renders its vector content once into an rg target, and
 * later calls reuse that target while the source and the rounded transform value match.
 * GetOrCreateDrawing holds at most 16 results and evicts the least recently used one. Dispose
 * disposes the cached image frames and drawing results before clearing them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Numerics;
using System.Text;

internal sealed partial class GradientCacheRenderer : HandleFactoryBase, IDisposable
{
    /// <summary>
    /// Pattern render targets keyed by MakeGradientKey, so one content source drawn at nearly the
    /// same transform value reuses one target.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Dictionary<(object, double), rg> renderTargetDistinctObjSizeMap;

    /// <summary>
    /// Brushes for colours whose fill passes the solid check, keyed by colour alone because the
    /// transform does not affect them.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Dictionary<PaletteEntry, EquatableBase> brushCache;

    /// <summary>
    /// Gradient and pattern brushes, keyed by colour and transform because CreateBrush bakes the
    /// transform into the brush.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Dictionary<(PaletteEntry, Matrix3x2), EquatableBase> interpolatedBrushCache;

    /// <summary>
    /// Strokes that need both transforms in the key: pens with a non-solid brush, or any pen with a
    /// non-identity stroke transform.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Dictionary<(Pen2, Matrix3x2, Matrix3x2), EffectBase> interpolatedPenCache;

    /// <summary>
    /// Strokes for solid-brush pens with an identity stroke transform, keyed by pen alone.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Dictionary<Pen2, EffectBase> penCache;

    /// <summary>
    /// Drawing results, capped at 16 entries; recentKeys orders the same keys from most to least
    /// recently used.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Dictionary<DrawingKey, ImageOptions> resultCache;

    /// <summary>
    /// Kept in step with resultCache: every key added or evicted there is added to or removed from
    /// this list in the same call.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private LinkedList<DrawingKey> recentKeys;

    /// <summary>
    /// Path geometries keyed by path, transform and tolerance; float and matrix values must match
    /// exactly for a hit.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Dictionary<(VectorPath, Matrix3x2, float), IArgumentSet> effectCache;

    public GradientCacheRenderer(Configuration configuration, bool option1 = false, bool option2 = false, bool option3 = false)
        : base(configuration, option1, option2)
    {
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly ImageFormat2[] supportedFormats = new ImageFormat2[3] { ImageFormat2.Png, ImageFormat2.Jpeg, ImageFormat2.Tiff };

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public override ImageFormat2[] SupportedFormats => supportedFormats;

    /// <summary>
    /// Only ru&lt;doo&gt; targets get a context; for any other target this returns null, and
    /// callers must handle that.
    /// </summary>
    protected override DrawingContext2 CreateDrawingContext(object target)
    {
        if (target is ru<doo> surface)
        {
            return new fg(surface, this);
        }
        return null;
    }

    public void Dispose()
    {
        // This map is filled by GetImageFrame, and its frames are disposed here before the map is
        // cleared.
        if (aizv != null)
        {
            foreach (KeyValuePair<ImageResource, BufferDescriptor<doo>> item in aizv)
            {
                item.Value.Dispose();
            }
            aizv.Clear();
        }
        // Drawing results are disposable and are owned by this cache, so each one is disposed
        // before the map is emptied.
        if (resultCache != null)
        {
            foreach (KeyValuePair<DrawingKey, ImageOptions> item2 in resultCache)
            {
                item2.Value.Dispose();
            }
            resultCache?.Clear();
        }
        renderTargetDistinctObjSizeMap?.Clear();
        recentKeys?.Clear();
        brushCache?.Clear();
        interpolatedBrushCache?.Clear();
        interpolatedPenCache?.Clear();
        effectCache?.Clear();
    }

    /// <summary>
    /// Pairs a content source with a single value derived from the transform, which makes the pair
    /// usable as a key in renderTargetDistinctObjSizeMap.
    /// </summary>
    public static (object, double) MakeGradientKey(object source, in Matrix3x2 transform)
    {
        double num = VectorFactory.pyc(transform);
        // Rounding to 3 decimals lets nearly equal transforms share a target: 1.00049 and 0.9996
        // both become 1.0.
        num = Math.Round(num, 3);
        return (source, num);
    }

    /// <summary>
    /// Returns null when sko() is true, and also for a fill kind other than gradient or pattern;
    /// skq() is passed on as the opacity.
    /// </summary>
    private EquatableBase CreateBrush(PaletteEntry color, Matrix3x2 transform)
    {
        if (color.sko())
        {
            return null;
        }
        BoundsCalculator fill = color.skp();
        // Fills passing this check become a plain ExtentMeasure and ignore the transform.
        if (fill.__ne05bca2232fe018a8419eb4a())
        {
            return new ExtentMeasure((Color3)color);
        }
        switch (fill.__ne81178397d929b072df80a76())
        {
            case ColorSpace.Gradient:
                return CreateBrush((FontFile4)(object)fill, color.skq(), transform);
            case ColorSpace.Pattern:
                return CreateBrush((FontCollection2)(object)fill, color.skq(), transform);
        }
        return null;
    }

    /// <summary>
    /// Turns a gradient into a linear (dgc) or radial (rd) brush: it builds the colour stops,
    /// reduces the geometry to one of those two shapes, and combines the transform.
    /// </summary>
    private EquatableBase CreateBrush(FontFile4 gradient, double opacity, Matrix3x2 transform)
    {
        FloatWithValue[] stops = new FloatWithValue[gradient.akrq()];
        for (int i = 0; i < gradient.akrq(); i++)
        {
            GlyphCell stop = gradient[i];
            PaletteEntry stopColor = stop.mpb();
            // Each stop's skq() value is multiplied by opacity, e.g. 0.8 × 0.5 = 0.4; at opacity
            // 1.0 the stop colour is used unchanged.
            if (opacity != 1.0)
            {
                stopColor = stopColor.slb(stopColor.skq() * opacity);
            }
            stops[i] = new FloatWithValue((float)stop.mpc(), (Color3)stopColor);
        }
        // Angle and path geometries are first converted relative to Bounds.kez and then fall
        // through via goto into the vector or radial case. Any other kind returns null.
        BrushBase geometry = gradient.akrm();
        switch (geometry.GetKind())
        {
            case CurveKind.LinearAngle:
                {
                    AngledGradientBrush angled = (AngledGradientBrush)(object)geometry;
                    geometry = angled.CreateBounds(Bounds.kez, ArcMode.Relative, Matrix3x2.Identity);
                    goto case CurveKind.LinearVector;
                }
            case CurveKind.Path:
                {
                    axk pathGradient = (axk)(object)geometry;
                    geometry = pathGradient.pus(Bounds.kez, ArcMode.Relative, Matrix3x2.Identity);
                    goto case CurveKind.Radial;
                }
            case CurveKind.LinearVector:
                {
                    TransformedLine line = (TransformedLine)(object)geometry;
                    // The geometry's own matrix fva is applied first, then the caller's transform,
                    // and the combined matrix is inverted before it is handed to the brush.
                    Matrix3x2 brushTransform = transform;
                    GeometryExtensions.Prepend(ref brushTransform, in line.fva);
                    GeometryExtensions.Invert(ref brushTransform);
                    EdgeMode edgeMode = ToEdgeMode(gradient.akrn());
                    return new dgc((Argument)line.GetStartPoint(), (Argument)line.GetEndPoint(), edgeMode, brushTransform, stops);
                }
            case CurveKind.Radial:
                {
                    ka radial = (ka)(object)geometry;
                    Matrix3x2 brushTransform = transform;
                    GeometryExtensions.Prepend(ref brushTransform, in radial.fva);
                    GeometryExtensions.Invert(ref brushTransform);
                    EdgeMode edgeMode = ToEdgeMode(gradient.akrn());
                    return new rd((Argument)radial.hoh(), (Argument)radial.hog(), (float)radial.hoi(), edgeMode, brushTransform, stops);
                }
        }
        return null;
    }

    /// <summary>
    /// Reflect and Repeat map one to one; any other spread method becomes EdgeMode.None.
    /// </summary>
    private static EdgeMode ToEdgeMode(SpreadMethod spreadMethod)
    {
        return spreadMethod switch
        {
            SpreadMethod.Reflect => EdgeMode.Reflect,
            SpreadMethod.Repeat => EdgeMode.Repeat,
            _ => EdgeMode.None,
        };
    }

    /// <summary>
    /// Builds an image-based brush from a pattern. The source is either a bitmap frame or vector
    /// content rendered into a cached target, and the matrix and source rectangle are derived from
    /// the tile's viewbox and viewport.
    /// </summary>
    private EquatableBase CreateBrush(FontCollection2 pattern, double opacity, Matrix3x2 transform)
    {
        PatternBase content = pattern.ahbo();
        cxx tile;
        // A Bounded fill is used as the tile directly. Otherwise a tile is built from the content
        // relative to Bounds.kez, and that call may also replace content through its ref
        // parameter.
        if (pattern.ahbp().__n6c0c71c0829ba04e5849a30e() == ImageFillMode.Bounded)
        {
            tile = (cxx)(object)pattern.ahbp();
        }
        else
        {
            KeyBase mode = pattern.ahbp();
            Matrix3x2 identity = Matrix3x2.Identity;
            tile = cxx.aczo(ref content, mode, Bounds.kez, ArcMode.Relative, identity);
        }
        // Opacity and tile settings go into the builder first, so abjr() at the end always has
        // them.
        cpv builder = new cpv().abjq((float)opacity).abjo(tile.aczf());
        try
        {
            // The tile's matrix acze is applied before the caller's transform, and the gradient
            // key below uses this combined matrix.
            GeometryExtensions.Prepend(ref transform, in tile.acze);
            BufferDescriptor<doo> value;
            // Content failing this check is treated as a bitmap and goes through the frame cache.
            // Other content is rendered into an rg target.
            if (!content.__n64f4880cded64427c85ca846())
            {
                value = GetImageFrame((BitmapNode)(object)content);
            }
            else
            {
                (object, double) key = MakeGradientKey(content.Source(), transform);
                // The target is cached before anything is drawn into it, and the drawing context
                // is disposed in finally even if drawing throws.
                rg target = GetCachedGradient(key);
                if (target == null)
                {
                    target = new rg(content.__n10af60314f2df7cedac24721(), transform, this);
                    CacheGradient(key, target);
                    DrawingContext2 context = target.jie();
                    try
                    {
                        content.__n5fe0dd6b7c02545dfc00bb05(context);
                    }
                    finally
                    {
                        ((IDisposable)context)?.Dispose();
                    }
                }
                // Both paths end with a frame in value, which the scale and source-rectangle steps
                // below use.
                value = target.aowr;
            }
            builder.abjl(value);
            Handle size = SizeExtensions.ToSize(value);
            Bounds viewbox = tile.aczh();
            Bounds viewport = tile.aczj();
            // Scale per axis = viewport extent / (frame extent × viewbox extent). For example,
            // viewport kfi() 50, frame ahtk() 100 and viewbox kfi() 0.5 give an X scale of 50 /
            // (100 × 0.5) = 1.
            Vector2 vector = new Vector2((float)(viewport.kfi() / (size.ahtk() * viewbox.kfi())), (float)(viewport.kfk() / (size.ahtm() * viewbox.kfk())));
            // The translation to the viewport origin and then the scale are prepended, and the
            // whole matrix is inverted before abjp receives it.
            GeometryExtensions.PrependTranslation(ref transform, viewport.kfe(), viewport.kfg());
            Matrix3x2 scale = Matrix3x2.CreateScale(vector.X, vector.Y);
            GeometryExtensions.Prepend(ref transform, in scale);
            GeometryExtensions.Invert(ref transform);
            builder.abjp(transform);
            LayoutOptions2 sourceRect = (LayoutOptions2)SizeExtensions.ToRect(value);
            // A viewbox other than Bounds.kez is read as fractions of the frame rectangle. With
            // kfe 0.25, kfi 0.5, abwe 200 and abwa 0, the source rectangle gets x = 50 and width =
            // 100.
            if (viewbox != Bounds.kez)
            {
                float num = (float)viewbox.kfe() * sourceRect.abwe();
                float num2 = (float)viewbox.kfg() * sourceRect.abwg();
                float num3 = (float)viewbox.kfi() * sourceRect.abwe();
                float num4 = (float)viewbox.kfk() * sourceRect.abwg();
                sourceRect = new LayoutOptions2(num + sourceRect.abwa(), num2 + sourceRect.abwc(), num3, num4);
            }
            builder.abjn(sourceRect);
        }
        catch
        {
        }
        return builder.abjr();
    }

    /// <summary>
    /// Pens with zero or negative width get a MeasuredMargin built from Color3.eyp and no brush.
    /// Otherwise the pen's brush, width, dash values, cap and join are copied into StrokeOptions.
    /// </summary>
    private EffectBase CreateStroke(Pen2 pen, Matrix3x2 brushTransform, Matrix3x2 strokeTransform)
    {
        if (pen.hyh() <= 0.0)
        {
            return new MeasuredMargin(Color3.eyp);
        }
        float[] array = null;
        // The dash array stays null when the pen has no dash entries; the return choice below
        // depends on that null.
        if (pen.hyn().anak() > 0)
        {
            array = new float[pen.hyn().anak()];
            for (int i = 0; i < array.Length; i++)
            {
                array[i] = (float)pen.hyn()[i];
            }
        }
        // The brush goes through GetBrush, so strokes share cached brushes with fills.
        EquatableBase brush = GetBrush(pen.hyg(), brushTransform);
        StrokeOptions options = new StrokeOptions(brush, (float)pen.hyh(), strokeTransform, array);
        LineCap cap = pen.hyk() switch
        {
            RoundMode.Round => LineCap.Round,
            RoundMode.Square => LineCap.Square,
            _ => LineCap.Butt,
        };
        options.SetEndCap(cap);
        // Bevel joins map to LineJoinStyle.Square, round joins to Round, and every other join to
        // Miter.
        LineJoinStyle join = pen.hyl() switch
        {
            LineJoin.Round => LineJoinStyle.Round,
            LineJoin.Bevel => LineJoinStyle.Square,
            _ => LineJoinStyle.Miter,
        };
        options.SetStartCap(join);
        // A pen with a pattern fill or with dashes gets a DashedStroke; every other pen gets a
        // MeasuredMargin.
        if (!(pen.hyg().skp() is FontCollection2) && array == null)
        {
            return new MeasuredMargin(options);
        }
        return new DashedStroke(options);
    }

    /// <summary>
    /// Returns null when sko() is true. A null result from CreateBrush is cached as well, so later
    /// equal calls return null without rebuilding.
    /// </summary>
    public EquatableBase GetBrush(PaletteEntry color, Matrix3x2 transform)
    {
        if (color.sko())
        {
            return null;
        }
        // The transform is left out of this key because solid brushes are built without it.
        if (color.skp().__ne05bca2232fe018a8419eb4a())
        {
            if (brushCache == null)
            {
                brushCache = new Dictionary<PaletteEntry, EquatableBase>(16);
            }
            if (!brushCache.TryGetValue(color, out EquatableBase value))
            {
                Dictionary<PaletteEntry, EquatableBase> dictionary = brushCache;
                EquatableBase brush = new ExtentMeasure((Color3)color);
                value = brush;
                dictionary.Add(color, brush);
            }
            return value;
        }
        else
        {
            (PaletteEntry, Matrix3x2) key = (color, transform);
            // Gradient and pattern brushes depend on the transform, so equal colours under
            // different matrices get separate entries.
            if (interpolatedBrushCache == null)
            {
                interpolatedBrushCache = new Dictionary<(PaletteEntry, Matrix3x2), EquatableBase>(16);
            }
            if (!interpolatedBrushCache.TryGetValue(key, out EquatableBase value2))
            {
                Dictionary<(PaletteEntry, Matrix3x2), EquatableBase> dictionary2 = interpolatedBrushCache;
                EquatableBase brush2 = CreateBrush(color, transform);
                value2 = brush2;
                dictionary2.Add(key, brush2);
            }
            return value2;
        }
    }

    /// <summary>
    /// Uses the identity stroke transform, so solid-brush pens can hit penCache.
    /// </summary>
    public EffectBase GetStroke(Pen2 pen, Matrix3x2 brushTransform)
    {
        return GetStroke(pen, brushTransform, Matrix3x2.Identity);
    }

    public EffectBase GetStroke(Pen2 pen, Matrix3x2 brushTransform, Matrix3x2 strokeTransform)
    {
        // When hyi() is true, no stroke is built or cached and the result is null.
        if (pen.hyi())
        {
            return null;
        }
        EffectBase value;
        // Pens whose brush passes this check and whose strokeTransform is the identity are cached
        // by pen alone. The stroke built on the first call therefore keeps that call's
        // brushTransform for later calls with an equal pen. Other pens are keyed by both transforms.
        if (pen.hyg().skp().__ne05bca2232fe018a8419eb4a() && strokeTransform.IsIdentity)
        {
            Dictionary<Pen2, EffectBase> dictionary = penCache;
            if (dictionary == null)
            {
                dictionary = (penCache = new Dictionary<Pen2, EffectBase>(16));
            }
            if (!dictionary.TryGetValue(pen, out value))
            {
                penCache.Add(pen, value = CreateStroke(pen, brushTransform, strokeTransform));
            }
        }
        else
        {
            (Pen2, Matrix3x2, Matrix3x2) key = (pen, brushTransform, strokeTransform);
            Dictionary<(Pen2, Matrix3x2, Matrix3x2), EffectBase> dictionary2 = interpolatedPenCache;
            if (dictionary2 == null)
            {
                dictionary2 = (interpolatedPenCache = new Dictionary<(Pen2, Matrix3x2, Matrix3x2), EffectBase>(8));
            }
            if (!dictionary2.TryGetValue(key, out value))
            {
                interpolatedPenCache.Add(key, value = CreateStroke(pen, brushTransform, strokeTransform));
            }
        }
        return value;
    }

    /// <summary>
    /// Converts a path to geometry with ToPathGeometry(transform, true, tolerance) once per exact
    /// triple; a tolerance of 0.25 and one of 0.2500001 get separate entries.
    /// </summary>
    public IArgumentSet GetEffect(VectorPath path, Matrix3x2 transform, float tolerance)
    {
        (VectorPath, Matrix3x2, float) key = (path, transform, tolerance);
        if (effectCache == null)
        {
            effectCache = new Dictionary<(VectorPath, Matrix3x2, float), IArgumentSet>(32);
        }
        if (!effectCache.TryGetValue(key, out IArgumentSet value))
        {
            effectCache.Add(key, value = path.ToPathGeometry(transform, true, tolerance));
        }
        return value;
    }

    /// <summary>
    /// Also creates the map, so CacheGradient must be called only after this method; on a miss it
    /// returns null.
    /// </summary>
    public rg GetCachedGradient((object, double) key)
    {
        if (renderTargetDistinctObjSizeMap == null)
        {
            renderTargetDistinctObjSizeMap = new Dictionary<(object, double), rg>(8);
        }
        if (renderTargetDistinctObjSizeMap.TryGetValue(key, out var value))
        {
            return value;
        }
        return null;
    }

    /// <summary>
    /// Relies on GetCachedGradient having created the map. Add throws on a duplicate key, and
    /// target must be an rg at runtime or the cast throws.
    /// </summary>
    public void CacheGradient((object, double) key, IRenderSource target)
    {
        renderTargetDistinctObjSizeMap.Add(key, (rg)(object)target);
    }

    /// <summary>
    /// Returns null when anyx() has no resource for the node. Otherwise the frame is built by ajao
    /// with RenderChain.SafeChain once per resource and then reused until Dispose.
    /// </summary>
    public BufferDescriptor<doo> GetImageFrame(BitmapNode node)
    {
        ImageResource item = anyx()[node];
        if (item == null)
        {
            return null;
        }
        if (aizv == null)
        {
            aizv = new Dictionary<ImageResource, BufferDescriptor<doo>>(8);
        }
        if (!aizv.TryGetValue(item, out var value))
        {
            aizv.Add(item, value = ajao(item, RenderChain.SafeChain));
        }
        return value;
    }

    /// <summary>
    /// Returns a cached ImageOptions for an equal anchor, shape, brush, stroke and source key, or
    /// builds one and evicts the least recently used entry when 16 are held.
    /// </summary>
    internal ImageOptions GetOrCreateDrawing(Anchor anchor, jn source, EquatableBase brush, EffectBase stroke)
    {
        Shape shape = anchor.pfj();
        // The brush and stroke are part of the key, so the same anchor drawn with other cached
        // brush or stroke objects gets a separate entry.
        DrawingKey key = new DrawingKey(anchor.pfn(), shape.ywo(), shape.ywq(), brush, stroke, source.hkb());
        if (resultCache == null)
        {
            resultCache = new Dictionary<DrawingKey, ImageOptions>(16);
        }
        if (recentKeys == null)
        {
            recentKeys = new LinkedList<DrawingKey>();
        }
        // On a hit the key moves to the front of recentKeys and aeai() is called on the value
        // before it is returned.
        if (resultCache.TryGetValue(key, out var value))
        {
            recentKeys.Remove(key);
            recentKeys.AddFirst(key);
            value.aeai();
            return value;
        }
        // When the cache is full, the key at the tail (the one used longest ago) is removed from
        // both structures and its value is disposed. A 17th distinct key therefore evicts the
        // oldest of the 16.
        if (resultCache.Count == 16)
        {
            DrawingKey value2 = recentKeys.Last.Value;
            recentKeys.RemoveLast();
            resultCache[value2].Dispose();
            resultCache.Remove(value2);
        }
        // The new result uses the default context's allocator, not this renderer's configuration.
        value = new ImageOptions(source, anchor, RenderContext.GetDefault().GetAllocator(), stroke, brush, 0, LruCache.Instance());
        resultCache.Add(key, value);
        recentKeys.AddFirst(key);
        return value;
    }

    /// <summary>
    /// Value-type key that compares all six members, so two drawings match only when the transform,
    /// flags, index, brush, stroke and geometry are all equal.
    /// </summary>
    private struct DrawingKey : IEquatable<DrawingKey>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Matrix3x2 transform;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool enabled;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int index;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private EquatableBase brush;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private EffectBase stroke;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private IArgumentSet effect;

        public DrawingKey(Matrix3x2 transform, bool enabled, int index, EquatableBase brush, EffectBase stroke, IArgumentSet effect)
        {
            this.transform = transform;
            this.enabled = enabled;
            this.index = index;
            this.brush = brush;
            this.stroke = stroke;
            this.effect = effect;
        }

        public readonly Matrix3x2 GetTransform() => transform;

        public void SetTransform(Matrix3x2 value) { transform = value; }

        public readonly bool GetEnabled() => enabled;

        public void SetEnabled(bool value) { enabled = value; }

        public readonly int GetIndex() => index;

        public void SetIndex(int value) { index = value; }

        public readonly EquatableBase GetBrush() => brush;

        public void SetBrush(EquatableBase value) { brush = value; }

        public readonly EffectBase GetStroke() => stroke;

        public void SetStroke(EffectBase value) { stroke = value; }

        public readonly IArgumentSet GetEffect() => effect;

        public void SetEffect(IArgumentSet value) { effect = value; }

        /// <summary>
        /// Built from resource strings; PrintMembers always returns true, so a space always comes
        /// before the closing brace.
        /// </summary>
        public readonly override string ToString()
        {
            StringBuilder stringBuilder = new StringBuilder(StringResources.GetString(1104350140));
            stringBuilder.Append(StringResources.GetString(1104295694));
            if (PrintMembers(stringBuilder))
            {
                stringBuilder.Append(' ');
            }
            stringBuilder.Append('}');
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Appends each member after its resource-string label, in declaration order.
        /// </summary>
        private readonly bool PrintMembers(StringBuilder builder)
        {
            builder.Append(StringResources.GetString(1104350161));
            builder.Append(GetTransform().ToString());
            builder.Append(StringResources.GetString(1104350146));
            builder.Append(GetEnabled().ToString());
            builder.Append(StringResources.GetString(1104350201));
            builder.Append(GetIndex().ToString());
            builder.Append(StringResources.GetString(1104349979));
            builder.Append((object)GetBrush());
            builder.Append(StringResources.GetString(1104349962));
            builder.Append((object)GetStroke());
            builder.Append(StringResources.GetString(1104350011));
            builder.Append((object)GetEffect());
            return true;
        }

        public static bool operator !=(DrawingKey left, DrawingKey right)
        {
            return !(left == right);
        }

        public static bool operator ==(DrawingKey left, DrawingKey right)
        {
            return left.Equals(right);
        }

        /// <summary>
        /// Folds the hash of each member in with the multiplier -1521134295; overflow wraps in C#'s
        /// default unchecked context.
        /// </summary>
        public readonly override int GetHashCode()
        {
            return ((((((EqualityComparer<Matrix3x2>.Default.GetHashCode(transform) * -1521134295 + EqualityComparer<bool>.Default.GetHashCode(enabled)) * -1521134295) + EqualityComparer<int>.Default.GetHashCode(index)) * -1521134295) + EqualityComparer<EquatableBase>.Default.GetHashCode(brush)) * -1521134295 + EqualityComparer<EffectBase>.Default.GetHashCode(stroke)) * -1521134295 + EqualityComparer<IArgumentSet>.Default.GetHashCode(effect);
        }

        public readonly override bool Equals(object obj)
        {
            return obj is DrawingKey && Equals((DrawingKey)obj);
        }

        /// <summary>
        /// Brush, stroke and geometry are compared through their own Equals via the default
        /// comparer.
        /// </summary>
        public readonly bool Equals(DrawingKey other)
        {
            return EqualityComparer<Matrix3x2>.Default.Equals(transform, other.transform) && EqualityComparer<bool>.Default.Equals(enabled, other.enabled) && EqualityComparer<int>.Default.Equals(index, other.index) && EqualityComparer<EquatableBase>.Default.Equals(brush, other.brush) && EqualityComparer<EffectBase>.Default.Equals(stroke, other.stroke) && EqualityComparer<IArgumentSet>.Default.Equals(effect, other.effect);
        }

        /// <summary>
        /// Lets callers unpack the key into its six members through the getters.
        /// </summary>
        public readonly void Deconstruct(out Matrix3x2 transformValue, out bool enabledValue, out int indexValue, out EquatableBase brushValue, out EffectBase strokeValue, out IArgumentSet effectValue)
        {
            transformValue = GetTransform();
            enabledValue = GetEnabled();
            indexValue = GetIndex();
            brushValue = GetBrush();
            strokeValue = GetStroke();
            effectValue = GetEffect();
        }
    }
}

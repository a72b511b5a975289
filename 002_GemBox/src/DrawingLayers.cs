/*
 * Turns drawing commands for shapes, text and images into raster output on a RenderSurface<Pixel>,
 * while keeping a stack of saved surface properties and clips. Each drawing call first returns if
 * the current clip has empty bounds, then reads the surface's current transform. RenderShape maps
 * the clip into that transform's space, sets the brush bounds and emits the fill and then the
 * stroke. Push and Pop save and restore surface properties together with the clip, IntersectClip
 * narrows the top layer's clip, and PopLayer composites a finished layer surface back onto its
 * parent with a mask, opacity and blend mode. The constructor pushes one layer and Close pops it
 * and throws if any remain, so every Push must be matched by a Pop. BitWriter2 packs bits
 * high-bit-first into a growing byte array, and EncoderContextSet holds three BitState objects.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Numerics;

internal sealed partial class DrawingLayers : DrawingContext3 {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly RenderCache renderer;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly DrawingLayers.LayerStack clipStack;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly Matrix3x2 baseTransform;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly Matrix3x2 inverseBaseTransform;

    /// <summary>
    /// bhmf holds the DrawItem entries that PopLayer composites, and bhma is the surface that all
    /// drawing goes to. The closing Push creates the root layer that Close later pops.
    /// </summary>
    public DrawingLayers(RenderSurface<Pixel> surface, RenderCache cache) {
        bhmf = new Stack<DrawingLayers.DrawItem>();
        bhma = surface;
        renderer = cache;
        clipStack = new DrawingLayers.LayerStack();
        // The chained assignment copies the transform into both fields, and only
        // inverseBaseTransform is inverted on the next line.
        inverseBaseTransform = baseTransform = TransformExtensions.GetTransform((IGraphicsBuilder)surface);
        MatrixExtensions.Invert(ref inverseBaseTransform);
        Push();
    }

    internal ImageFrame<Pixel> GetSurface() {
        return bhma.__ne2cc4f969cb4a1fda2db4118();
    }

    public override int PageNumber {
        get {
            return renderer.GetNestingLevel();
        }
    }

    public override int LineNumber {
        get {
            return renderer.GetDepth();
        }
        set {
            renderer.SetDepth(value);
        }
    }

    public override void Close() {
        // Pop throws if the stack is already empty; any layer still left after it means a Push had
        // no matching Pop.
        Pop();
        if (!clipStack.IsEmpty()) {
            throw new InvalidOperationException(ResourceStrings.ResolveString(1898436739));
        }
    }

    public override void Clear(Brush4 brush) {
        // When the brush passes this check it goes straight to fqy.azla. Otherwise the whole frame
        // is filled as a rectangle.
        if (brush.jeq().__n72c18ee2c1de448b36ed68d8()) {
            fqy.azla((IGraphicsBuilder)bhma, (Brush2)brush);
            return;
        }
        ImageFrame<Pixel> frame = bhma.__ne2cc4f969cb4a1fda2db4118();
        // The frame's pixel rectangle is mapped through the inverted current transform into user
        // space, so the filled rectangle covers the whole frame after the transform. For example,
        // with a scale of 2 a 100x50 frame becomes bounds of 50x25.
        Matrix3x2 inverse = TransformExtensions.GetTransform((IGraphicsBuilder)bhma);
        MatrixExtensions.Invert(ref inverse);
        BoundsF bounds = new BoundsF(0f, 0f, (float)frame.__nc4b9d14dbab6598351e501c1(), (float)frame.__nfbd340a5b52a96b852d09a12());
        MatrixExtensions.ApplyToFloatBounds(in inverse, ref bounds);
        Brush4 fill = brush;
        // A default Stroke is passed with stroke thickness 0, so Clear only fills.
        Stroke noStroke = default(Stroke);
        ConversionContext shape = new ConversionContext(bounds);
        PreciseRect fillRect = (PreciseRect)bounds;
        TransformContext fillBounds = new TransformContext(in fillRect);
        PreciseRect strokeRect = (PreciseRect)bounds;
        this.RenderShape<TransformContext, RectStrokeSpec>(fill, noStroke, (DrawOptions)shape, fillBounds, new RectStrokeSpec(in strokeRect, 0d));
    }

    public override void DrawLine(Stroke stroke, Vector2 start, Vector2 end) {
        if (clipStack.IsClipEmpty()) {
            return;
        }
        // For a zero-length segment a round cap first stamps a circle of radius thickness/2 filled
        // with the stroke's paint; any other cap draws nothing.
        if (start == end) {
            if (stroke.GetCap() == StrokeCap.Round) {
                DrawEllipse(stroke.GetPaint(), default(Stroke), start, new DoubleSize(stroke.GetThickness() / 2d));
            } else {
                return;
            }
        }
        RunSequence line = new RunSequence(new FloatPoint2[]{
            new FloatPoint2(start.X, start.Y),
            new FloatPoint2(end.X, end.Y)
        });
        // Brush4.jei is passed as the fill. The stroke bounds come from LineFillOperation built
        // from the two endpoints and the stroke.
        this.RenderShape<DrawingLayers.ShapeBounds, LineFillOperation>(Brush4.jei, stroke, (DrawOptions)line, new DrawingLayers.ShapeBounds(line), new LineFillOperation(start, end, in stroke));
    }

    public override void DrawRectangle(Brush4 fill, Stroke stroke, PreciseRect rect) {
        if (clipStack.IsClipEmpty()) {
            return;
        }
        // The fill bounds come from the rectangle itself, and the stroke bounds are widened by the
        // stroke thickness through RectStrokeSpec.
        this.RenderShape<TransformContext, RectStrokeSpec>(fill, stroke, (DrawOptions)new ConversionContext((BoundsF)rect), new TransformContext(in rect), new RectStrokeSpec(in rect, stroke.GetThickness()));
    }

    public override void DrawRoundedRectangle(Brush4 fill, Stroke stroke, PreciseRect rect, DoubleSize radius) {
        if (clipStack.IsClipEmpty()) {
            return;
        }
        float radiusX = (float)radius.GetWidth();
        float radiusY = (float)radius.GetHeight();
        DrawOptions path;
        BoundsF bounds = (BoundsF)rect;
        using (PathBuilder2 builder = new PathBuilder2()) {
            // Traces the outline clockwise: top edge, top-right arc starting at 270 degrees, right
            // edge, bottom-right arc at 0, bottom edge, bottom-left arc at 90, left edge, top-left
            // arc at 180. Each arc sweeps 90 degrees with the given x and y radii, and the figure
            // is closed.
            path = builder.AddLine(bounds.akxb() + radiusX, bounds.akwy(), bounds.akwz() - radiusX, bounds.akwy()).AddArc(new FloatPoint2(bounds.akwz() - radiusX, bounds.akwy() + radiusY), radiusX, radiusY, 0f, 270f, 90f).AddLine(bounds.akwz(), bounds.akwy() + radiusY, bounds.akwz(), bounds.akxa() - radiusY).AddArc(new FloatPoint2(bounds.akwz() - radiusX, bounds.akxa() - radiusY), radiusX, radiusY, 0f, 0f, 90f).AddLine(bounds.akwz() - radiusX, bounds.akxa(), bounds.akxb() + radiusX, bounds.akxa()).AddArc(new FloatPoint2(bounds.akxb() + radiusX, bounds.akxa() - radiusY), radiusX, radiusY, 0f, 90f, 90f).AddLine(bounds.akxb(), bounds.akxa() - radiusY, bounds.akxb(), bounds.akwy() + radiusY).AddArc(new FloatPoint2(bounds.akxb() + radiusX, bounds.akwy() + radiusY), radiusX, radiusY, 0f, 180f, 90f).CloseFigure().ToDrawable();
        }
        this.RenderShape<TransformContext, RectStrokeSpec>(fill, stroke, path, new TransformContext(in rect), new RectStrokeSpec(in rect, stroke.GetThickness()));
    }

    public override void DrawEllipse(Brush4 fill, Stroke stroke, Vector2 center, DoubleSize radius) {
        if (clipStack.IsClipEmpty()) {
            return;
        }
        // global::ShapeBounds selects the top-level type of that name, not the nested struct. The
        // type arguments are in the other order here: EllipseFillOperation gives the fill bounds
        // and ShapeBounds, which takes the stroke thickness, gives the stroke bounds.
        this.RenderShape<EllipseFillOperation, global::ShapeBounds>(fill, stroke, (DrawOptions)new EllipseShape((FloatPoint2)center, (PageSize2)radius), new EllipseFillOperation(center, radius), new global::ShapeBounds(center, radius, stroke.GetThickness()));
    }

    public override void DrawPolyline(Stroke stroke, Vector2[] points) {
        if (clipStack.IsClipEmpty()) {
            return;
        }
        if (stroke.IsInvisible()) {
            return;
        }
        using (PathBuilder2 builder = new PathBuilder2()) {
            builder.StartNewFigure();
            // points[0] is read unconditionally, so the array must hold at least one point.
            builder.MoveTo((FloatPoint2)points[0]);
            for (int index = 1; index < points.Length; index++) {
                builder.LineTo((FloatPoint2)points[index]);
            }
            DrawOptions path = builder.ToDrawable();
            RenderShape(Brush4.jei, stroke, path);
        }
    }

    public override void DrawPolygon(Brush4 fill, Stroke stroke, Vector2[] points, FillRule2 fillRule) {
        if (clipStack.IsClipEmpty()) {
            return;
        }
        // Points are copied into FloatPoint2 form for ShapeGroup. Bounds come from the non-generic
        // RenderShape.
        FloatPoint2[] vertices = new FloatPoint2[points.Length];
        for (int index = 0; index < points.Length; index++) {
            vertices[index] = (FloatPoint2)points[index];
        }
        RenderShape(fill, stroke, (DrawOptions)new ShapeGroup(vertices));
    }

    public override void DrawPath(Brush4 fill, Stroke stroke, PathGeometry4 geometry) {
        if (clipStack.IsClipEmpty()) {
            return;
        }
        // The geometry is flattened with an identity transform and a tolerance scaled to the
        // current transform, so curves are as fine as the device pixels.
        DrawOptions mask = renderer.GetMask(geometry, System.Numerics.Matrix3x2.Identity, GetFlatnessTolerance());
        BoundsF bounds = mask.__ne37fa8a11a02e3e87e879e39();
        // Returns only when both bound values are zero; one zero value alone still draws.
        if (bounds.akwp() == 0f && bounds.akwr() == 0f) {
            return;
        }
        // ClipShapeBounds can switch between this mask and a shape built from the geometry.
        // ConditionalTransformStep gets the surface and renderer for the stroke.
        this.RenderShape<DrawingLayers.ClipShapeBounds, DrawingLayers.ConditionalTransformStep>(fill, stroke, mask, new DrawingLayers.ClipShapeBounds(geometry, mask), new DrawingLayers.ConditionalTransformStep(geometry, mask, in stroke, bhma, renderer, null));
    }

    private protected override void DrawPathCore(Brush4 fill, Stroke stroke, PathGeometry4 geometry) {
        if (clipStack.IsClipEmpty()) {
            return;
        }
        // Unlike RenderShape, this path applies no brush bounds and sets no dnf property. It sends
        // the fill and the stroke straight to the surface with the clip mapped into the current
        // space.
        DrawOptions shape = geometry.afru(true);
        Matrix3x2 transform = TransformExtensions.GetTransform((IGraphicsBuilder)bhma);
        DrawOptions clip = clipStack.GetClipInSpace(in transform);
        if (!fill.jep()) {
            FillExtensions.AddFill((IGraphicsBuilder)bhma, renderer.GetPaint(fill, transform), shape, clip);
        }
        if (!stroke.IsInvisible()) {
            ShapeExtensions.ApplyStroke((IGraphicsBuilder)bhma, renderer.auzr(stroke, transform, Matrix3x2.Identity), shape, clip);
        }
    }

    public override void DrawGlyphRun(GlyphRun4 glyphRun, Vector2 origin) {
        DrawGlyphRunCore(glyphRun, Matrix3x2.CreateTranslation(origin), default(Stroke));
    }

    public override void DrawGlyphRun(GlyphRun4 glyphRun, Matrix3x2 transform, Stroke stroke) {
        DrawGlyphRunCore(glyphRun, transform, stroke);
    }

    private void DrawGlyphRunCore(GlyphRun4 glyphRun, Matrix3x2 transform, Stroke stroke) {
        TextContext2 context = glyphRun.Context;
        Brush4 fill = context.lyp();
        // Returns early when there is neither a fill nor a visible stroke.
        if (fill.jep() && stroke.IsInvisible()) {
            return;
        }
        if (clipStack.IsClipEmpty()) {
            return;
        }
        // If there is no fill, the outline gets PreciseRect.bgot as its fill bounds.
        PreciseRect fillBounds = PreciseRect.bgot;
        // The fill bounds are computed first because the outline brush below takes them as an
        // argument.
        if (!fill.jep()) {
            DeferredGlyphRun deferred = new DeferredGlyphRun(in glyphRun, in transform, bqvy);
            BoundsExtensions.ApplyBounds<DeferredGlyphRun>(ref fill, ref deferred, CoordinateMode2.Absolute);
            fillBounds = deferred.GetBaseBounds();
        }
        if (!stroke.IsInvisible()) {
            ShadowBrush outline = new ShadowBrush(in glyphRun, in transform, bqvy, stroke.GetThickness(), fillBounds);
            BoundsExtensions.ApplyBounds<ShadowBrush>(ref stroke, ref outline, CoordinateMode2.Absolute);
        }
        // The translation is split off: origin is passed separately to the layer key and to
        // AddPositionedText, and only the remaining linear part is combined with the draw context
        // matrix.
        Vector2 origin = transform.Translation;
        transform.Translation = default(Vector2);
        ClipRegion drawContext = TransformExtensions.CreateDrawContext(bhma);
        // current is read before the draw context is modified, so the paint and effect are built
        // against the unmodified matrix.
        Matrix3x2 current = drawContext.anmf();
        if (!transform.IsIdentity) {
            drawContext.anmg(Matrix3x2.Multiply(transform, current));
        }
        Equatable paint = renderer.GetPaint(fill, current);
        DecorationEffect effect = renderer.auzr(stroke, current, current);
        // Text layers are looked up by this key, which carries the origin of the run along with a
        // value taken from the run's context.
        eue layerKey = new eue(context.lyl().baaj());
        layerKey.kag(origin);
        TextDecorationRenderer decoration = renderer.GetLayer(drawContext, layerKey, paint, effect);
        PageContentExtensions.AddPositionedText(bhma, drawContext, origin, glyphRun, paint, effect, decoration, clipStack.CurrentClip());
    }

    public override void DrawImage(ImageSource3 source, PreciseRect rect) {
        // ImageDescriptor sources drawn here include those that CreateImageSourceCore created;
        // their frame is drawn directly.
        if (source is ImageDescriptor descriptor) {
            ImageFrame<Pixel> frame = descriptor.resources;
            DrawImageCore(frame, rect);
            return;
        }
        if (source is BitmapImageSource bitmap) {
            // A null render result is skipped with nothing drawn.
            ImageFrame<Pixel> rendered = renderer.GetRenderedImage(bitmap);
            if (rendered == null) {
                return;
            }
            DrawImageCore(rendered, rect);
            return;
        }
        // Replayable sources draw themselves back into this context at rect. Any other source type
        // is ignored.
        if (source is IReplayable replayable) {
            replayable.__na8fc65f5e532ad3da0db05a1(this, rect);
        }
    }

    private void DrawImageCore(ImageFrame<Pixel> image, PreciseRect rect) {
        if (clipStack.IsClipEmpty()) {
            return;
        }
        ColorSpace3 target = iy.kzw(bhma.__ne2cc4f969cb4a1fda2db4118());
        Matrix3x2 transform = TransformExtensions.GetTransform((IGraphicsBuilder)bhma);
        ColorSpace3 source = iy.kzw(image);
        // Maps the image's extent onto rect: the x scale is rect width divided by source.aezv(),
        // the y scale is rect height divided by source.aezx(), and the offset is the rect origin.
        // For example, a rect 100 wide over an aezv() of 200 gives an x scale of 0.5.
        Matrix3x2 placement = new Matrix3x2((float)(rect.GetWidth() / source.aezv()), 0f, 0f, (float)(rect.GetHeight() / source.aezx()), (float)rect.GetX(), (float)rect.GetY());
        // Prepending makes the placement act first, so image coordinates go to rect space and then
        // through the surface transform.
        MatrixExtensions.PrependTransform(ref transform, in placement);
        PreciseRect bounds = new PreciseRect(0d, 0d, (double)source.aezv(), (double)source.aezx());
        MatrixExtensions.ApplyToDoubleBounds(in transform, ref bounds);
        // Culling: the draw is skipped when the transformed bounds lie entirely past the target's
        // extent or entirely before zero on either axis.
        if (bounds.GetLeft() > target.aezv() || bounds.GetTop() > target.aezx() || bounds.GetRight() < 0d || bounds.GetBottom() < 0d) {
            return;
        }
        PageContentExtensions.DrawTransformedImage(bhma, image, transform, 1f, clipStack.CurrentClip(), null);
    }

    private void RenderShape<TBoundsProvider, TRenderBoundsProvider>(Brush4 fill, Stroke stroke, DrawOptions shape, TBoundsProvider fillBounds, TRenderBoundsProvider strokeBounds) where TBoundsProvider : BoundsProvider where TRenderBoundsProvider : BoundsProvider {
        Matrix3x2 transform = TransformExtensions.GetTransform((IGraphicsBuilder)bhma);
        // The stored device-space clip is mapped into the current user space. The result is cached
        // on the top layer.
        DrawOptions clip = clipStack.GetClipInSpace(in transform);
        // A nonzero value from the shape is kept in the surface properties under typeof(dnf) while
        // the fill and stroke are emitted, and it is removed after both.
        if (shape.__n8bbe2f3f529b661915ebb55f() != 0) {
            IDictionary<object, object> properties = bhma.GetProperties();
            Type key = typeof(dnf);
            dnf value = new dnf();
            value.aler(shape.__n8bbe2f3f529b661915ebb55f());
            properties[key] = value;
        }
        if (!fill.jep()) {
            // Brush coordinates are resolved against the shape's bounds before the paint is
            // created. The fill goes before the stroke, so the stroke paints over it.
            BoundsExtensions.ApplyBounds<TBoundsProvider>(ref fill, ref fillBounds, CoordinateMode2.Absolute);
            FillExtensions.AddFill((IGraphicsBuilder)bhma, renderer.GetPaint(fill, transform), shape, clip);
        }
        if (!stroke.IsInvisible()) {
            BoundsExtensions.ApplyBounds<TRenderBoundsProvider>(ref stroke, ref strokeBounds, CoordinateMode2.Absolute);
            ShapeExtensions.ApplyStroke((IGraphicsBuilder)bhma, renderer.auzr(stroke, transform, Matrix3x2.Identity), shape, clip);
        }
        if (shape.__n8bbe2f3f529b661915ebb55f() != 0) {
            bhma.GetProperties().Remove(typeof(dnf));
        }
    }

    private void RenderShape(Brush4 fill, Stroke stroke, DrawOptions shape) {
        // The fill bounds are taken lazily from the shape. The stroke uses ConstantTransformStep
        // with the surface and renderer.
        this.RenderShape<DrawingLayers.ShapeBounds, DrawingLayers.ConstantTransformStep>(fill, stroke, shape, new DrawingLayers.ShapeBounds(shape), new DrawingLayers.ConstantTransformStep(shape, in stroke, bhma, renderer));
    }

    public override void PopLayer() {
        // The snapshot is taken before Pop, because Pop replaces the layer surface's properties
        // with those saved at Push. The snapshot is copied onto the parent later.
        List<KeyValuePair<object, object>> savedProperties = Enumerable.ToList<KeyValuePair<object, object>>(bhma.GetProperties());
        Pop();
        // Pop must be called before taking the DrawItem. At this point bhma is still the layer
        // surface, whose frame is then taken out.
        DrawingLayers.DrawItem item = bhmf.Pop();
        ImageFrame<Pixel> layer = bhma.__ne2cc4f969cb4a1fda2db4118();
        try {
            float opacity = 1f;
            MaskedPaint mask = item.opacity?.Flatten();
            if (mask != null) {
                // When the mask paint passes this check, its jer() value becomes a constant
                // opacity. Otherwise bhml applies the mask to the layer frame.
                if (mask.GetPaint().jeq().__n72c18ee2c1de448b36ed68d8()) {
                    opacity = (float)mask.GetPaint().jer();
                } else {
                    Matrix3x2 maskTransform;
                    // The mask transform comes from the transform stored in the properties of the
                    // new top layer if one is there, and otherwise from the surface's current
                    // transform.
                    if (clipStack.TryPeek(out DrawingLayers.LayerState state)) {
                        Matrix3x2? storedTransform = TransformExtensions.TryGetTransform((IDictionary<object, object>)state.Properties);
                        if (storedTransform.HasValue) {
                            maskTransform = storedTransform.GetValueOrDefault();
                        } else {
                            maskTransform = TransformExtensions.GetTransform((IGraphicsBuilder)bhma);
                        }
                    } else {
                        maskTransform = TransformExtensions.GetTransform((IGraphicsBuilder)bhma);
                    }
                    bhml(layer, mask, maskTransform, renderer);
                }
            }
            // Maps each BlendMode to the Filter of the same name; any other value falls back to
            // Normal.
            Filter blendFilter;
            switch (item.transform) {
                case BlendMode.Normal: 
                    blendFilter = Filter.Normal;
                    break;
                case BlendMode.Multiply: 
                    blendFilter = Filter.Multiply;
                    break;
                case BlendMode.Screen: 
                    blendFilter = Filter.Screen;
                    break;
                case BlendMode.Darken: 
                    blendFilter = Filter.Darken;
                    break;
                case BlendMode.Lighten: 
                    blendFilter = Filter.Lighten;
                    break;
                case BlendMode.ColorDodge: 
                    blendFilter = Filter.ColorDodge;
                    break;
                case BlendMode.ColorBurn: 
                    blendFilter = Filter.ColorBurn;
                    break;
                case BlendMode.HardLight: 
                    blendFilter = Filter.HardLight;
                    break;
                case BlendMode.SoftLight: 
                    blendFilter = Filter.SoftLight;
                    break;
                case BlendMode.Overlay: 
                    blendFilter = Filter.Overlay;
                    break;
                case BlendMode.Difference: 
                    blendFilter = Filter.Difference;
                    break;
                case BlendMode.Exclusion: 
                    blendFilter = Filter.Exclusion;
                    break;
                case BlendMode.Hue: 
                    blendFilter = Filter.Hue;
                    break;
                case BlendMode.Saturation: 
                    blendFilter = Filter.Saturation;
                    break;
                case BlendMode.Color: 
                    blendFilter = Filter.Color;
                    break;
                case BlendMode.Luminosity: 
                    blendFilter = Filter.Luminosity;
                    break;
                default: 
                    blendFilter = Filter.Normal;
                    break;
            }
            // Switches drawing back to the parent surface kept in the DrawItem, and then appends
            // the layer frame to it with the chosen blend and opacity.
            bhma = item.geometry;
            ContentExtensions2.AppendTextOperator((IGraphicsBuilder)bhma, layer, blendFilter, opacity, null);
            IDictionary<object, object> properties = bhma.GetProperties();
            // The parent's properties are replaced with the layer's properties from before Pop.
            properties.Clear();
            foreach (KeyValuePair<object, object> entry in savedProperties) {
                entry.Deconstruct(out object key, out object value);
                properties.Add(key, value);
            }
        } finally {
            // The layer frame is disposed even if compositing throws.
            if (layer != null) {
                ((IDisposable)layer).Dispose();
            }
        }
    }

    public override void Push() {
        // Saves a copy of the surface properties and the current clip as a new top layer.
        clipStack.PushLayer(bhma);
    }

    public override void Pop() {
        // Restores the surface properties saved by the matching Push and drops any barrier layers
        // that were pushed above it.
        clipStack.PopLayer2(bhma);
    }

    public override void PrependTransform(Matrix3x2 transform) {
        Matrix3x2 current = TransformExtensions.GetTransform((IGraphicsBuilder)bhma);
        // The new transform is prepended to the current one, so it acts first on incoming
        // coordinates.
        MatrixExtensions.PrependTransform(ref current, in transform);
        DrawingLayers.LayerState state;
        if (clipStack.TryPeek(out state)) {
            // Clears the top layer's cached user-space clip, so that GetClipInSpace rebuilds it.
            state.SetTransformedClip(null);
        }
        TransformExtensions.WithTransform((IGraphicsBuilder)bhma, current);
    }

    public override void IntersectClip(PreciseRect rect) {
        Matrix3x2 transform = TransformExtensions.GetTransform((IGraphicsBuilder)bhma);
        // The rectangle is mapped into device space before the intersection, because clips are
        // stored in device space.
        MatrixExtensions.ApplyToDoubleBounds(in transform, ref rect);
        DrawingLayers.LayerState state;
        if (clipStack.TryPeek(out state)) {
            state.ApplyClip(clipStack, bhma, new ConversionContext((BoundsF)rect));
        }
    }

    public override void IntersectClip(PathGeometry4 geometry) {
        Matrix3x2 transform = TransformExtensions.GetTransform((IGraphicsBuilder)bhma);
        // The mask is built under the current transform with a flatness tolerance of 1, which puts
        // it in device space like the other clips.
        DrawOptions mask = renderer.GetMask(geometry, transform, 1f);
        ClipToGeometry(mask);
    }

    public override void IntersectClip(IEnumerable<ValueTuple<GlyphRun4, Matrix3x2>> glyphRuns) {
        Matrix3x2 transform = TransformExtensions.GetTransform((IGraphicsBuilder)bhma);
        // All the glyph runs are merged into one geometry and clipped as a single mask.
        PathGeometry4 geometry = GlyphRun4.ToGeometry(glyphRuns);
        ClipToGeometry(renderer.GetMask(geometry, transform, 1f));
    }

    private void ClipToGeometry(DrawOptions mask) {
        DrawingLayers.LayerState state;
        if (clipStack.TryPeek(out state)) {
            // Does nothing when no layer exists.
            state.ApplyClip(clipStack, bhma, mask.__n90b6c0fb07fc021a3bd3a27b());
        }
    }

    /// <summary>
    /// Hyperlinks, bookmarks, signatures and comments have no raster output here: these members do
    /// nothing or return false or null.
    /// </summary>
    public override void BeginHyperlink(string uri, bool isExternal, int pageIndex, string name) {
    }

    public override void EndHyperlink(PreciseRect rect) {
    }

    public override bool IsSignatureAnnotation(object annotation) {
        return false;
    }

    public override DrawingContext3 CreateSignatureDrawingContext(PreciseRect rect) {
        return null;
    }

    public override object SignatureDetached {
        get {
            return null;
        }
    }

    public override bool CreateBookmarksUsingHeadings {
        get {
            return false;
        }
    }

    public override bool CreateBookmarksUsingBookmarks {
        get {
            return false;
        }
    }

    public override void AddBookmark(int level, string title) {
    }

    public override ImageSource3 GetImageSource(object key) {
        RenderCache cache = renderer;
        object imageKey = key;
        Matrix3x2 transform = TransformExtensions.GetTransform((IGraphicsBuilder)bhma);
        // The cache key joins the caller's key with the current transform, so the same key drawn
        // under a different transform misses and gets its own image.
        return cache.FindImage(RenderCache.MakeImageKey(imageKey, in transform));
    }

    protected override DrawingContext3 CreateImageSourceCore(object key, DoubleSize size, out ImageSource3 imageSource) {
        Matrix3x2 transform = TransformExtensions.GetTransform((IGraphicsBuilder)bhma);
        // Registers the descriptor under the same key form that GetImageSource looks up. The
        // caller draws the image content through the context returned by beel().
        ImageDescriptor descriptor = new ImageDescriptor(size, transform, renderer);
        renderer.AddImage(RenderCache.MakeImageKey(key, in transform), descriptor);
        imageSource = descriptor;
        return descriptor.beel();
    }

    public override void WriteComment(string comment) {
    }

    private float GetFlatnessTolerance() {
        Matrix3x2 transform = TransformExtensions.GetTransform((IGraphicsBuilder)bhma);
        float tolerance = 1f;
        Vector2 scale, translation;
        float rotation;
        Matrix3x2 remainder;
        if (MatrixExtensions.Decompose(in transform, out translation, out scale, out rotation, out remainder)) {
            // Uses the larger absolute scale, so flattening stays within one device pixel. For
            // example, scales of 2 and 4 give min(0.5, 0.25) = 0.25. If the transform cannot be
            // decomposed, the tolerance stays 1.
            tolerance = Math.Min(1f / Math.Abs(scale.X), 1f / Math.Abs(scale.Y));
        }
        return tolerance;
    }


    #region Nested Types

    /// <summary>
    /// One saved layer: a properties snapshot, the clip, a cached copy of the clip in user space
    /// with the transform it was made for, and a barrier flag.
    /// </summary>
    private sealed class LayerState {
        private readonly Dictionary<object, object> properties;
        private DrawOptions clip;
        /// <summary>
        /// Cache filled by GetClipInSpace and cleared by PrependTransform.
        /// </summary>
        private DrawOptions clipTransformed;
        /// <summary>
        /// The transform the cached clip was computed for; it is compared on each lookup.
        /// </summary>
        private System.Numerics.Matrix3x2 transform;
        private bool isBarrier;

        public LayerState(Dictionary<object, object> properties) {
            this.properties = properties;
        }

        public Dictionary<object, object> Properties {
            get {
                return properties;
            }
        }

        public DrawOptions GetClip() {
            return clip;
        }

        public void SetClip(DrawOptions value) {
            clip = value;
        }

        public DrawOptions GetTransformedClip() {
            return clipTransformed;
        }

        public void SetTransformedClip(DrawOptions value) {
            clipTransformed = value;
        }

        public System.Numerics.Matrix3x2 GetTransform() {
            return transform;
        }

        public void SetTransform(System.Numerics.Matrix3x2 value) {
            transform = value;
        }

        public bool IsBarrier() {
            return isBarrier;
        }

        public void SetBarrier(bool value) {
            isBarrier = value;
        }

        /// <summary>
        /// Clips are kept as intersections. If Intersect throws, a new layer carrying just the
        /// region is pushed and marked as a barrier. PopLayer2 then pops through
        /// barriers, so one Pop undoes both layers.
        /// </summary>
        public void ApplyClip(DrawingLayers.LayerStack stack, RenderSurface<Pixel> surface, DrawOptions region) {
            // The region is first passed through the same call that ClipToGeometry applies, and
            // the result is what gets stored or intersected.
            region = region.__n90b6c0fb07fc021a3bd3a27b();
            // With no clip yet, the region becomes the clip as is.
            if (GetClip() == null) {
                SetClip(region);
                return;
            }
            // When ReferenceComparer.aitq reports the stored clip and the region equal, the clip
            // is left unchanged.
            if (!ReferenceComparer.aitq(GetClip(), region)) {
                try {
                    SetClip(DrawingHelper.Intersect(GetClip(), new DrawOptions[]{ region }));
                } catch (Exception) {
                    // PushLayer copies the current surface properties, so popping the barrier
                    // together with the layer under it restores the properties of that layer.
                    DrawingLayers.LayerState layer = stack.PushLayer(surface);
                    layer.SetClip(region);
                    layer.SetBarrier(true);
                }
            }
        }
    }

    /// <summary>
    /// Stack of LayerState entries. Only the top entry is read for the clip.
    /// </summary>
    private sealed class LayerStack {
        private readonly Stack<DrawingLayers.LayerState> layers = new Stack<DrawingLayers.LayerState>();

        public LayerStack() {
        }

        public bool IsEmpty() {
            return layers.Count == 0;
        }

        public DrawingLayers.LayerState PeekTop() {
            return layers.Peek();
        }

        public bool TryPeek([NotNullWhen(true)] out DrawingLayers.LayerState state) {
            if (IsEmpty()) {
                state = null;
                return false;
            }
            state = layers.Peek();
            return true;
        }

        public DrawOptions CurrentClip() {
            if (!IsEmpty()) {
                return layers.Peek().GetClip();
            }
            return null;
        }

        public void SetCurrentClip(DrawOptions clip) {
            layers.Peek().SetClip(clip);
        }

        /// <summary>
        /// A null clip means no clipping, so it is not empty. Otherwise the clip is empty when
        /// either bound value is zero; for example, an akwp() of 0 makes every draw call return
        /// early.
        /// </summary>
        public bool IsClipEmpty() {
            DrawOptions clip = CurrentClip();
            if (clip == null) {
                return false;
            }
            BoundsF bounds = clip.__ne37fa8a11a02e3e87e879e39();
            if (bounds.akwp() != 0f && bounds.akwr() != 0f) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns the device-space clip mapped by the inverse of the transform. For example, under
        /// a scale of 2 a 100x100 device clip becomes 50x50.
        /// </summary>
        public DrawOptions GetClipInSpace(in System.Numerics.Matrix3x2 transform) {
            if (CurrentClip() == null) {
                return null;
            }
            DrawingLayers.LayerState state = layers.Peek();
            DrawOptions transformedClip = state.GetTransformedClip();
            // Rebuilds only when no cached value exists or the stored transform differs from this
            // one.
            if (transformedClip == null || state.GetTransform() != transform) {
                System.Numerics.Matrix3x2 inverse = transform;
                MatrixExtensions.Invert(ref inverse);
                state.SetTransformedClip(transformedClip = state.GetClip().__nd99f1b0e35bfd8bb93e733e1(inverse));
                state.SetTransform(transform);
            }
            return transformedClip;
        }

        public DrawingLayers.LayerState PushLayer(RenderSurface<Pixel> surface) {
            // The properties are copied into a fresh dictionary, so later changes to the surface
            // do not alter the saved state.
            Dictionary<object, object> properties = new Dictionary<object, object>(surface.GetProperties().Count);
            foreach (KeyValuePair<object, object> entry in surface.GetProperties()) {
                properties.Add(entry.Key, entry.Value);
            }
            DrawingLayers.LayerState state = new DrawingLayers.LayerState(properties);
            // The new layer starts with the same clip object as the layer below it.
            state.SetClip(CurrentClip());
            layers.Push(state);
            return state;
        }

        /// <summary>
        /// Throws when the stack is empty.
        /// </summary>
        public void PopLayer2(RenderSurface<Pixel> surface) {
            if (IsEmpty()) {
                throw new InvalidOperationException(ResourceStrings.ResolveString(1898436757));
            }
            DrawingLayers.LayerState state;
            // Barrier layers are discarded until a non-barrier layer is popped, and that layer's
            // saved properties replace the surface's properties. For example, with layers root, L1
            // and then a barrier on top, one call removes both the barrier and L1.
            do {
                state = layers.Pop();
            } while (state.IsBarrier());
            surface.GetProperties().Clear();
            foreach (KeyValuePair<object, object> entry in state.Properties) {
                ((ICollection<KeyValuePair<object, object>>)surface.GetProperties()).Add(entry);
            }
        }
    }

    /// <summary>
    /// Bounds source for RenderShape that reads the bounds from the shape itself, with an identity
    /// transform.
    /// </summary>
    private struct ShapeBounds : BoundsProvider {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly DrawOptions shape;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private PreciseRect cachedBounds;

        public ShapeBounds(DrawOptions shape) {
            this.shape = shape;
            // PreciseRect.bgot marks the bounds as not yet computed: GetBounds computes them from
            // the shape while cachedBounds.IsNegative() is true.
            cachedBounds = PreciseRect.bgot;
        }

        /// <summary>
        /// Anti-aliasing does not change the shape used, so this does nothing.
        /// </summary>
        public void SetAntiAliasing(bool value) {
        }

        [System.Runtime.CompilerServices.SpecialName]
        public PreciseRect GetBounds() {
            if (cachedBounds.IsNegative()) {
                cachedBounds = (PreciseRect)shape.__ne37fa8a11a02e3e87e879e39();
            }
            return cachedBounds;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public System.Numerics.Matrix3x2 __n7afbece169e7a21a5eacb298() {
            return System.Numerics.Matrix3x2.Identity;
        }
    }

    /// <summary>
    /// The caller sets the fields before ApplyPixelFilter runs; width and height limit the loops
    /// over rows and columns.
    /// </summary>
    private sealed class MaskPixelFilter {
        public bool isGrayscale;
        public bool useLookup;
        public Slice2<byte> lookupTable;
        public float opacity;
        public int width;
        public int height;

        public MaskPixelFilter() {
        }

        /// <summary>
        /// Scales each target pixel's bias value by a factor read from the matching mask pixel. The
        /// mask must cover at least width by height pixels.
        /// </summary>
        internal void ApplyPixelFilter(ac<Pixel> target, ac<Pixel> mask) {
            float factor;
            for (int row = 0; row < height; row++) {
                int column;
                int level;
                Span<Pixel> targetRow = target.hzl(row);
                Span<Pixel> maskRow = mask.hzl(row);
                for (column = 0; column < width; column++) {
                    ref Pixel pixel = ref targetRow[column];
                    // Pixels whose bias is zero are left unchanged.
                    if (pixel.bias != 0) {
                        ref Pixel maskPixel = ref maskRow[column];
                        if (isGrayscale) {
                            // Grayscale mode weights biar, biaq and biap by 0.3, 0.59 and 0.11;
                            // for example, a mask pixel with biar 255 and the other two 0 gives
                            // 0.3. Otherwise the mask's own bias value over 255 is the factor.
                            factor = 0.3f * ((float)maskPixel.biar / 255f) + 0.59f * ((float)maskPixel.biaq / 255f) + 0.11f * ((float)maskPixel.biap / 255f);
                        } else {
                            factor = (float)maskPixel.bias / 255f;
                        }
                        if (useLookup) {
                            // The factor is turned into a table index from 0 to 255: for example,
                            // 0.3 gives (int)76.5 = 76, and the factor becomes lookupTable[76] /
                            // 255.
                            level = (int)(factor * 255f);
                            level = Math.Max(0, Math.Min(255, level));
                            factor = lookupTable[level] / 255f;
                        }
                        factor *= opacity;
                        // The result is truncated toward zero: bias 200 with a factor of 0.3 and
                        // opacity 1 becomes 60.
                        pixel.bias = (byte)((float)pixel.bias * factor);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Bounds source for DrawPath that chooses between the flattened mask and a shape built from
    /// the geometry, depending on anti-aliasing and the geometry's afrx() transform.
    /// </summary>
    private struct ClipShapeBounds : BoundsProvider {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly PathGeometry4 geometry;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly DrawOptions fallbackShape;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private DrawOptions computedShape;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private bool useFallback;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private PreciseRect cachedBounds;

        public ClipShapeBounds(PathGeometry4 geometry, DrawOptions fallbackShape) {
            computedShape = null;
            this.geometry = geometry;
            this.fallbackShape = fallbackShape;
            // Starts with the fallback mask. The bounds are computed on first use.
            useFallback = true;
            cachedBounds = PreciseRect.bgot;
        }

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal DrawOptions CachedShape {
            get {
                return computedShape;
            }
        }

        /// <summary>
        /// The computed shape is built once and then reused through the ref parameter. It is only
        /// reached when useFallback is false, so it is always built with afru(false).
        /// </summary>
        internal static DrawOptions SelectShape(PathGeometry4 geometry, DrawOptions fallback, bool useFallback, ref DrawOptions computed) {
            if (useFallback) {
                return fallback;
            }
            if (computed == null) {
                computed = geometry.afru(useFallback);
            }
            return computed;
        }

        public void SetAntiAliasing(bool value) {
            // The fallback is wanted when anti-aliasing is off or afrx() is identity; the flag
            // flips only when it differs from that and clears the cached bounds. For example,
            // value true with a non-identity afrx() switches from the fallback to the computed
            // shape.
            if (useFallback != (!value || geometry.afrx().IsIdentity)) {
                useFallback = !useFallback;
                cachedBounds = PreciseRect.bgot;
            }
        }

        [System.Runtime.CompilerServices.SpecialName]
        public PreciseRect GetBounds() {
            if (cachedBounds.IsNegative()) {
                cachedBounds = (PreciseRect)SelectShape(geometry, fallbackShape, useFallback, ref computedShape).__ne37fa8a11a02e3e87e879e39();
            }
            return cachedBounds;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public System.Numerics.Matrix3x2 __n7afbece169e7a21a5eacb298() {
            // The geometry's own transform applies only to the computed shape; the fallback mask
            // uses identity.
            if (!useFallback) {
                return geometry.afrx();
            }
            return System.Numerics.Matrix3x2.Identity;
        }
    }

    #endregion
}

/// <summary>
/// Writes bits high bit first into a byte buffer that grows by 16 bytes at a time. The buffer is
/// only OR-ed into, so it must start zeroed, which Reset ensures.
/// </summary>
internal sealed class BitWriter2 {
    #region Fields

    internal byte[] buffer;
    /// <summary>
    /// Index of the byte being filled.
    /// </summary>
    internal int position; 
    /// <summary>
    /// Number of unwritten bits left in the current byte; it is 8 when that byte is still empty.
    /// </summary>
    internal int freeBits = 8;

    #endregion

    #region Constructors and Destructors

    public BitWriter2() {
        buffer = new byte[32];
    }

    #endregion

    #region Methods

    /// <summary>
    /// Returns a count of bytes in use: position, plus one when a partly filled byte exists.
    /// </summary>
    public int GetBitLength() {
        if (freeBits == 8) {
            return position;
        }
        return position + 1;
    }

    public byte[] GetBuffer() {
        return buffer;
    }

    public void Reset() {
        position = 0;
        freeBits = 8;
        // Zeroing is required because writes only OR bits in.
        ArrayFiller.Fill(buffer, 0);
    }

    public void WriteBit(int bit) {
        // Fills from bit 7 down: the first bit written to an empty byte lands at 0x80.
        buffer[position] |= (byte)(bit << --freeBits);
        if (freeBits > 0) {
            return;
        }
        // After a byte completes, the next byte gets 8 free bits, or only 7 when the completed
        // byte equals the value of Parsing.zjx(255L). In a 7-bit byte the top bit is never written
        // and stays zero.
        if (buffer[position] != (byte)Parsing.zjx(255L)) {
            freeBits = 8;
        } else {
            freeBits = 7;
        }
        ++position;
        // Grows the buffer as soon as position reaches its end, so the current byte always exists.
        if (position == buffer.Length) {
            byte[] previous = buffer;
            buffer = new byte[previous.Length + 16];
            Array.Copy(previous, 0, buffer, 0, previous.Length);
        }
    }

    public void WriteBits(int value, int count) {
        // Free bits = (bytes from position to end) * 8 - 8 + freeBits, since << binds weaker than
        // -. When this is no more than count + 2, the buffer grows by 16 bytes; for example, a
        // length of 32, position 30 and freeBits 5 give 13, which grows for a count of 12.
        if ((buffer.Length - position << 3) - 8 + freeBits <= count + 2) {
            byte[] previous = buffer;
            buffer = new byte[previous.Length + 16];
            Array.Copy(previous, 0, buffer, 0, previous.Length);
        }
        // If the value reaches the end of the current byte, its top freeBits bits finish that
        // byte. Whole further bytes are then filled in the loop below, with the same 7-or-8 rule.
        if (count >= freeBits) {
            count -= freeBits;
            buffer[position] |= (byte)(value >> count);
            if (buffer[position] != (byte)Parsing.zjx(255L)) {
                freeBits = 8;
            } else {
                freeBits = 7;
            }
            ++position;
            while (count >= freeBits) {
                count -= freeBits;
                // Clearing bit freeBits keeps the top bit zero when a byte has only 7 free bits.
                buffer[position] |= (byte)(value >> count & ~(1 << freeBits));
                if (buffer[position] != (byte)Parsing.zjx(255L)) {
                    freeBits = 8;
                } else {
                    freeBits = 7;
                }
                ++position;
            }
        }
        // The remaining low count bits go just below the bits already used. For example, with
        // freeBits 3, value 11010b and count 5: 110 completes the byte, then 10 lands at 0x80 of
        // the next byte, leaving freeBits at 6.
        if (count > 0) {
            freeBits -= count;
            buffer[position] |= (byte)((value & (1 << count) - 1) << freeBits);
        }
        // A write that ends exactly on a byte boundary completes the byte here.
        if (freeBits == 0) {
            if (buffer[position] != (byte)Parsing.zjx(255L)) {
                freeBits = 8;
            } else {
                freeBits = 7;
            }
            ++position;
        }
    }

    /// <summary>
    /// A null target gets an array of exactly the bytes in use. A given target must hold at least
    /// that many bytes.
    /// </summary>
    public byte[] ToArray(byte[] target) {
        if (target == null) {
            target = new byte[freeBits == 8 ? position : position + 1];
        }
        Array.Copy(buffer, 0, target, 0, freeBits == 8 ? position : position + 1);
        return target;
    }

    public override string ToString() {
        // The bit total is position * 8 + (8 - freeBits); for example, position 2 with freeBits 5
        // gives 19.
        return ResourceStrings.ResolveString(1898373149) + (position * 8 + (8 - freeBits)).ToString() + ResourceStrings.ResolveString(1898373131) + position.ToString() + ResourceStrings.ResolveString(1898373174) + freeBits.ToString();
    }

    #endregion
}

/// <summary>
/// Holds three BitState objects, all created in the constructor; GetContexts returns the same array
/// each time, so callers share and change the same instances.
/// </summary>
internal sealed class EncoderContextSet {
    private readonly BitState[] contexts;

    public EncoderContextSet() {
        contexts = new BitState[3];
        for (int index = 0; index < 3; index++) {
            GetContexts()[index] = new BitState();
        }
    }

    public BitState[] GetContexts() {
        return contexts;
    }
}

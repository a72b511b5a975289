/*
 * Renders vector shapes, text and images onto a pixel render target by turning each draw call into
 * a path plus bounds providers. Most shapes go through one generic Render routine, which fills and
 * strokes using brushes and strokes obtained from the shared GradientCacheRenderer. A LayerStack
 * of LayerFrame objects holds, for each Save, the current clip and a copy of the target's
 * metadata. Restore pops a frame and writes that metadata back, and the Draw overloads narrow the
 * top frame's clip instead of painting. Flush restores, pops a SavedState from gga and composites
 * the finished layer onto its target with a blend mode and opacity. The constructor performs one
 * Save, and Complete performs the matching Restore and throws if frames remain.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Numerics;

internal sealed partial class ShapeRenderer : DrawingContext2
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly GradientCacheRenderer renderer;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly LayerStack layers;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Matrix3x2 initialTransform;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Matrix3x2 inverseTransform;

    public ShapeRenderer(IRenderTarget<Pixel> target, GradientCacheRenderer renderer)
    {
        // Saved states popped one per Flush call; each Flush needs a pushed state, because
        // Stack.Pop throws on an empty stack.
        gga = new Stack<SavedState>();

        this.gfv = target;
        this.renderer = renderer;
        this.layers = new LayerStack();

        // Both fields start as the target's transform, and only the inverse field is then
        // inverted.
        this.inverseTransform = this.initialTransform = MatrixExtensions.GetTransform((Element3)target);
        GeometryExtensions.Invert(ref this.inverseTransform);

        // Pushes the base frame that Complete later pops; without it the first Restore would throw
        // because the stack is empty.
        this.Save();
    }

    public override int GetBaseDepth()
    {
        return this.renderer.anza();
    }

    public override int GetDepth()
    {
        return this.renderer.anzc();
    }

    public override void SetDepth(int value)
    {
        this.renderer.anzd(value);
    }

    public override void Complete()
    {
        // Pops the constructor's base frame; any frame still on the stack after that means Save
        // and Restore calls did not balance, so Complete throws.
        this.Restore();

        if (!this.layers.IsEmpty())
        {
            throw new InvalidOperationException(StringResources.GetString(1104349787));
        }
    }

    /// <summary>
    /// When skp() on the entry reports true, the color goes straight to ShapeUtil.jqk; otherwise a
    /// rectangle covering the whole pixel buffer is filled through Render.
    /// </summary>
    public override void ClipTo(PaletteEntry entry)
    {
        if (entry.skp().__ne05bca2232fe018a8419eb4a())
        {
            ShapeUtil.jqk((Element3)this.gfv, (Color3)entry);
            return;
        }

        BufferDescriptor<Pixel> buffer = this.gfv.__n1221fc45f8c87cd0eea3de96();
        // Maps the buffer rectangle back through the inverted transform, so that the current
        // transform carries it onto the buffer exactly; for example, a scale of 2 over a 200 by
        // 100 buffer gives a 100 by 50 user-space area.
        Matrix3x2 transform = MatrixExtensions.GetTransform((Element3)this.gfv);
        GeometryExtensions.Invert(ref transform);
        LayoutOptions2 area = new LayoutOptions2(0f, 0f, (float)buffer.__nea3c22fc87f2f393470b7108(), (float)buffer.__n0eeaa02d111b4e8164b8bcec());
        GeometryExtensions.TransformInPlace(in transform, ref area);
        Bounds bounds = (Bounds)area;
        this.Render<RectFill, RectStroke>(entry, default(Pen2), new BoxSpacing(area), new RectFill(in bounds), new RectStroke(in bounds, 0d));
    }

    public override void DrawLine(Pen2 pen, Vector2 from, Vector2 to)
    {
        // When the clip has no area nothing can show, so every drawing method returns early on
        // this check.
        if (this.layers.IsClipEmpty())
        {
            return;
        }

        // A zero-length line shows only with round caps, as a dot whose size is half the pen width
        // (4 gives 2), filled with the pen's hyg() entry; other caps draw nothing.
        if (from == to)
        {
            if (pen.hyk() == RoundMode.Round)
            {
                this.DrawPointStyled(pen.hyg(), default(Pen2), from, new DoubleSize(pen.hyh() / 2d));
            }
            else
            {
                return;
            }
        }

        // Builds a two-point path that is stroked only; StaticBoundsSource gives its raw extent,
        // and StrokeGeometry gives bounds that include the pen.
        ShapeBase2 path = new ShapeBase2(new Argument[] { new Argument(from.X, from.Y), new Argument(to.X, to.Y) });

        this.Render<StaticBoundsSource, StrokeGeometry>(PaletteEntry.skh, pen, path,
                new StaticBoundsSource(path), new StrokeGeometry(from, to, in pen));
    }

    public override void DrawRectangle(PaletteEntry fill, Pen2 pen, Bounds bounds)
    {
        if (this.layers.IsClipEmpty())
        {
            return;
        }

        // RectStroke receives the pen width so that the stroke's bounds grow by the line
        // thickness, while RectFill uses the bare rectangle.
        this.Render<RectFill, RectStroke>(fill, pen, new BoxSpacing((LayoutOptions2)bounds), new RectFill(in bounds), new RectStroke(in bounds, pen.hyh()));
    }

    public override void DrawRectangleStyled(PaletteEntry fill, Pen2 pen, Bounds bounds, DoubleSize radius)
    {
        if (this.layers.IsClipEmpty())
        {
            return;
        }

        float radiusX = (float)radius.akxy();
        float radiusY = (float)radius.akya();
        LayoutOptions2 rect = (LayoutOptions2)bounds;
        IArgumentSet path;
        // Traces each edge shortened by the radius at both ends, joined by four 90-degree arcs
        // centered one radius in from each corner and starting at 270, 0, 90 and 180 degrees; with
        // a width of 100 and a radius of 10, each horizontal edge is 80 long.
        using (agm builder = new agm())
        {
            path = builder
                .mnj(rect.abwq() + radiusX, rect.abwn(), rect.abwo() - radiusX, rect.abwn())
                .mns(new Argument(rect.abwo() - radiusX, rect.abwn() + radiusY), radiusX, radiusY, 0f, 270f, 90f)
                .mnj(rect.abwo(), rect.abwn() + radiusY, rect.abwo(), rect.abwp() - radiusY)
                .mns(new Argument(rect.abwo() - radiusX, rect.abwp() - radiusY), radiusX, radiusY, 0f, 0f, 90f)
                .mnj(rect.abwo() - radiusX, rect.abwp(), rect.abwq() + radiusX, rect.abwp())
                .mns(new Argument(rect.abwq() + radiusX, rect.abwp() - radiusY), radiusX, radiusY, 0f, 90f, 90f)
                .mnj(rect.abwq(), rect.abwp() - radiusY, rect.abwq(), rect.abwn() + radiusY)
                .mns(new Argument(rect.abwq() + radiusX, rect.abwn() + radiusY), radiusX, radiusY, 0f, 180f, 90f)
                .mnu()
                .mnw();
        }

        this.Render<RectFill, RectStroke>(fill, pen, path, new RectFill(in bounds), new RectStroke(in bounds, pen.hyh()));
    }

    public override void DrawPointStyled(PaletteEntry fill, Pen2 pen, Vector2 point, DoubleSize size)
    {
        if (this.layers.IsClipEmpty())
        {
            return;
        }

        // Draws an ellipse centered on the point; the fill bounds come from point and size, and
        // OvalStroke adds the pen width for the stroke.
        this.Render<BoundsBox, OvalStroke>(fill, pen, new dgs((Argument)point, (ScaleVector)size), new BoundsBox(point, size), new OvalStroke(point, size, pen.hyh()));
    }

    public override void DrawPolyline(Pen2 pen, Vector2[] points)
    {
        if (this.layers.IsClipEmpty())
        {
            return;
        }

        // A polyline is never filled here, so a pen that Render would not stroke (hyi() true)
        // leaves nothing to draw.
        if (pen.hyi())
        {
            return;
        }

        using (agm builder = new agm())
        {
            builder.mnt();
            // The array must hold at least one point, since the first entry starts the figure and
            // each later entry appends a segment.
            builder.mnh((Argument)points[0]);
            for (int index = 1; index < points.Length; index++)
            {
                builder.mni((Argument)points[index]);
            }
            IArgumentSet path = builder.mnw();
            this.Render(PaletteEntry.skh, pen, path);
        }
    }

    public override void DrawPolylineWithPaint(PaletteEntry fill, Pen2 pen, Vector2[] points, PointEffect effect)
    {
        if (this.layers.IsClipEmpty())
        {
            return;
        }

        // Copies the points into an ArgumentSet, which is then filled and stroked through the same
        // Render path as a polyline.
        Argument[] arguments = new Argument[points.Length];
        for (int index = 0; index < points.Length; index++)
        {
            arguments[index] = (Argument)points[index];
        }
        this.Render(fill, pen, (IArgumentSet)new ArgumentSet(arguments));
    }

    public override void Render(PaletteEntry fill, Pen2 pen, VectorPath path)
    {
        if (this.layers.IsClipEmpty())
        {
            return;
        }

        // Flattens the path with a tolerance derived from the current scale, so curves get finer
        // segments as zoom increases.
        IArgumentSet baked = this.renderer.GetEffect(path, Matrix3x2.Identity, this.GetFlatteningTolerance());
        LayoutOptions2 extent = baked.__n044dbd6a007ca3ed425dbef0();
        // A flattened path whose extent is zero in both values covers nothing, so it is skipped
        // before any brush or stroke is built.
        if (extent.abwe() == 0f && extent.abwg() == 0f)
        {
            return;
        }
        // CachedTransformBounds can switch between the flattened path and the untransformed
        // geometry, and fj computes the stroke bounds from both.
        this.Render<CachedTransformBounds, fj>(fill, pen, baked, new CachedTransformBounds(path, baked), new fj(path, baked, in pen, this.gfv, this.renderer, null));
    }

    private protected override void DrawCore(PaletteEntry fill, Pen2 pen, VectorPath path)
    {
        if (this.layers.IsClipEmpty())
        {
            return;
        }

        // Unlike Render, this path fills and strokes with the given fill and pen directly, with no
        // bounds providers and no UpdateBounds step.
        IArgumentSet geometry = path.ToPathGeometry(true);

        Matrix3x2 transform = MatrixExtensions.GetTransform((Element3)this.gfv);
        // The clip is stored in device space, and GetBoundsFor maps it into the space of the
        // current transform to match the geometry.
        IArgumentSet clip = this.layers.GetBoundsFor(in transform);

        if (!fill.sko())
        {
            InvocationDispatch.Dispatch((Element3)this.gfv, this.renderer.GetBrush(fill, transform), geometry, clip);
        }

        if (!pen.hyi())
        {
            LayoutEngine.ApplyStyle((Element3)this.gfv, this.renderer.GetStroke(pen, transform, Matrix3x2.Identity), geometry, clip);
        }
    }

    public override void DrawText(GlyphRun2 run, Vector2 position)
    {
        this.DrawGlyphRun(run, Matrix3x2.CreateTranslation(position), default(Pen2));
    }

    public override void DrawText(GlyphRun2 run, Matrix3x2 transform, Pen2 pen)
    {
        this.DrawGlyphRun(run, transform, pen);
    }

    private void DrawGlyphRun(GlyphRun2 run, Matrix3x2 transform, Pen2 pen)
    {
        LayoutSource source = run.Context;
        PaletteEntry fill = source.afcj();
        // Returns when there is neither a fill (sko()) nor a pen (hyi()), before any layout work
        // is done.
        if (fill.sko() && pen.hyi())
        {
            return;
        }
        if (this.layers.IsClipEmpty())
        {
            return;
        }

        // The fill bounds stay kex unless a fill exists; they are then passed to the stroke
        // provider so the stroke bounds can take account of the fill.
        Bounds fillBounds = Bounds.kex;
        if (!fill.sko())
        {
            dx fillProvider = new dx(in run, in transform, this.Parent);
            BoundsExtensions.UpdateBounds(ref fill, ref fillProvider, ArcMode.Absolute);
            fillBounds = fillProvider.gam();
        }

        if (!pen.hyi())
        {
            deg strokeProvider = new deg(in run, in transform, this.Parent, pen.hyh(), fillBounds);
            BoundsExtensions.UpdateBounds(ref pen, ref strokeProvider, ArcMode.Absolute);
        }

        // Splits the translation off the glyph transform: the offset positions the layout, and the
        // rest is multiplied onto the anchor's matrix.
        Vector2 offset = transform.Translation;
        transform.Translation = default(Vector2);

        Anchor anchor = MatrixExtensions.Capture(this.gfv);
        Matrix3x2 current = anchor.pfn();
        if (!transform.IsIdentity)
        {
            // The brush and stroke below are built from current, the matrix read before this
            // multiplication.
            anchor.pfo(Matrix3x2.Multiply(transform, current));
        }

        EquatableBase brush = this.renderer.GetBrush(fill, current);
        EffectBase stroke = this.renderer.GetStroke(pen, current, current);
        jn layout = new jn(source.afcf().ajio());
        layout.xvm(offset);
        ImageOptions options = this.renderer.GetOrCreateDrawing(anchor, layout, brush, stroke);
        // Draws the run with the prepared drawing options and the top frame's clip, which is null
        // when there is no clip.
        csj.abxc(this.gfv, anchor, offset, run, brush, stroke, options, this.layers.CurrentBounds());
    }

    public override void DrawImage(IRenderSource source, Bounds bounds)
    {
        // An rg source draws its aowr buffer, and a BitmapNode draws the frame the renderer
        // returns for it; any other source, or a null frame, draws nothing.
        rg rendered = source as rg;
        if (rendered != null)
        {
            this.DrawImage(rendered.aowr, bounds);
            return;
        }

        BitmapNode node = source as BitmapNode;
        if (node == null)
        {
            return;
        }

        BufferDescriptor<Pixel> frame = this.renderer.GetImageFrame(node);
        if (frame != null)
        {
            this.DrawImage(frame, bounds);
        }
    }

    private void DrawImage(BufferDescriptor<Pixel> image, Bounds bounds)
    {
        if (this.layers.IsClipEmpty())
        {
            return;
        }

        Handle targetSize = SizeExtensions.ToSize(this.gfv.__n1221fc45f8c87cd0eea3de96());

        Matrix3x2 transform = MatrixExtensions.GetTransform((Element3)this.gfv);

        Handle imageSize = SizeExtensions.ToSize(image);

        // Scales image pixels to the target bounds and moves them to the position given by kfe()
        // and kfg(); for example, a 200 by 100 image in 50 by 25 bounds scales by 0.25 on each
        // axis.
        Matrix3x2 placement = new Matrix3x2((float)(bounds.kfi() / imageSize.ahtk()), 0f, 0f, (float)(bounds.kfk() / imageSize.ahtm()), (float)bounds.kfe(), (float)bounds.kfg());
        // Prepending applies the placement first, so image pixels reach device space through
        // placement followed by the current transform.
        GeometryExtensions.Prepend(ref transform, in placement);

        Bounds deviceBounds = new Bounds(0d, 0d, (double)imageSize.ahtk(), (double)imageSize.ahtm());
        GeometryExtensions.TransformInPlace(in transform, ref deviceBounds);

        // Skips drawing when the image rectangle, mapped to device space, has kfs() or kft()
        // beyond the target width or height, or kfu() or kfv() below zero.
        if (deviceBounds.kfs() > targetSize.ahtk() || deviceBounds.kft() > targetSize.ahtm() ||
            deviceBounds.kfu() < 0d || deviceBounds.kfv() < 0d)
        {
            return;
        }

        // Draws the image at full opacity with the transform built above and the current clip.
        csj.abxd(this.gfv, image, transform, 1f, this.layers.CurrentBounds(), null);
    }

    private void Render<TBoundsProvider, TRenderBoundsProvider>(PaletteEntry fill,
                Pen2 pen, IArgumentSet path, TBoundsProvider areaBoundsProvider,
                TRenderBoundsProvider renderBoundsProvider)
        where TBoundsProvider : BoundsProvider where TRenderBoundsProvider : BoundsProvider
    {
        // Brushes and strokes are built against the target's current transform, and the clip is
        // mapped into the same space.
        Matrix3x2 matrix = MatrixExtensions.GetTransform((Element3)this.gfv);

        IArgumentSet clip = this.layers.GetBoundsFor(in matrix);

        // A path with a non-default transform has it stored as the color source of a
        // BooleanOptions entry in the target metadata, keyed by type, for the duration of this
        // draw.
        if (path.GetTransform() != default)
        {
            IDictionary<object, object> metadata = this.gfv.GetMetadata();
            Type key = typeof(BooleanOptions);
            BooleanOptions options = new BooleanOptions();
            options.SetColorSource(path.GetTransform());
            metadata[key] = options;
        }

        // The fill is dispatched before the stroke, so the stroke paints over it; each step first
        // lets its own provider update the fill or pen bounds.
        if (!fill.sko())
        {
            BoundsExtensions.UpdateBounds(ref fill, ref areaBoundsProvider, ArcMode.Absolute);

            InvocationDispatch.Dispatch((Element3)this.gfv, this.renderer.GetBrush(fill, matrix), path, clip);
        }

        if (!pen.hyi())
        {
            BoundsExtensions.UpdateBounds(ref pen, ref renderBoundsProvider, ArcMode.Absolute);

            LayoutEngine.ApplyStyle((Element3)this.gfv, this.renderer.GetStroke(pen, matrix, Matrix3x2.Identity), path, clip);
        }

        // Removes the temporary BooleanOptions entry so that later draws do not see this path's
        // transform.
        if (path.GetTransform() != default)
        {
            this.gfv.GetMetadata().Remove(typeof(BooleanOptions));
        }
    }

    private void Render(PaletteEntry fill, Pen2 pen, IArgumentSet path)
    {
        // Fills use the path's plain extent, and fh supplies stroke bounds from the path, the pen,
        // the target and the renderer.
        this.Render<StaticBoundsSource, fh>(fill, pen, path,
                new StaticBoundsSource(path), new fh(path, in pen, this.gfv, this.renderer));
    }

    public override void Flush()
    {
        // The metadata is copied before Restore because Restore overwrites it with the popped
        // frame's copy; the snapshot is later put on the parent target.
        List<KeyValuePair<object, object>> metadata = this.gfv.GetMetadata().ToList();
        this.Restore();
        SavedState state = gga.Pop();
        // The buffer of the layer being finished; it is disposed in the finally block even if
        // compositing throws.
        BufferDescriptor<Pixel> layer = this.gfv.__n1221fc45f8c87cd0eea3de96();
        try
        {
            float opacity = 1f;
            LayerInfo info = state.ggx?.iyg();
            if (info != null)
            {
                // When skp() on the layer's entry reports true, the entry only supplies an opacity
                // (skq()); otherwise ggd processes the layer with a transform.
                if (info.iyd().skp().__ne05bca2232fe018a8419eb4a())
                {
                    opacity = (float)info.iyd().skq();
                }
                else
                {
                    Matrix3x2 transform;
                    LayerFrame frame;
                    // Prefers a transform stored in the top frame's saved metadata and falls back
                    // to the target's current transform.
                    if (this.layers.TryPeek(out frame))
                    {
                        Matrix3x2? stored = MatrixExtensions.ReadTransform(frame.Properties);
                        if (stored.HasValue)
                        {
                            transform = stored.GetValueOrDefault();
                        }
                        else
                        {
                            transform = MatrixExtensions.GetTransform((Element3)this.gfv);
                        }
                    }
                    else
                    {
                        transform = MatrixExtensions.GetTransform((Element3)this.gfv);
                    }
                    ggd(layer, info, transform, this.renderer);
                }
            }

            // Maps the saved blend mode onto the compositing mode of the same name; any unlisted
            // value composites as Normal.
            Point blendMode = state.ggw switch
            {
                BlendMode.Normal => Point.Normal,
                BlendMode.Multiply => Point.Multiply,
                BlendMode.Screen => Point.Screen,
                BlendMode.Darken => Point.Darken,
                BlendMode.Lighten => Point.Lighten,
                BlendMode.ColorDodge => Point.ColorDodge,
                BlendMode.ColorBurn => Point.ColorBurn,
                BlendMode.HardLight => Point.HardLight,
                BlendMode.SoftLight => Point.SoftLight,
                BlendMode.Overlay => Point.Overlay,
                BlendMode.Difference => Point.Difference,
                BlendMode.Exclusion => Point.Exclusion,
                BlendMode.Hue => Point.Hue,
                BlendMode.Saturation => Point.Saturation,
                BlendMode.Color => Point.Color,
                BlendMode.Luminosity => Point.Luminosity,
                _ => Point.Normal,
            };

            // Switches back to the target saved with the state, then composites the finished layer
            // onto it.
            this.gfv = state.ggv;
            EffectExtensions4.ApplyEffect((Element3)this.gfv, (Element2)layer, blendMode, opacity, null);

            IDictionary<object, object> target = this.gfv.GetMetadata();
            // Replaces the parent target's metadata with the snapshot taken before Restore.
            target.Clear();
            foreach (KeyValuePair<object, object> pair in metadata)
            {
                target.Add(pair.Key, pair.Value);
            }
        }
        finally
        {
            if (layer != null)
            {
                ((IDisposable)layer).Dispose();
            }
        }
    }

    public override void Save()
    {
        // The new frame copies the target's metadata and starts with the current clip.
        this.layers.PushLayer(this.gfv);
    }

    public override void Restore()
    {
        // Throws on an empty stack, pops any discarded frames it meets along with the first frame
        // that is not discarded, and restores that frame's metadata onto the target.
        this.layers.PopLayer(this.gfv);
    }

    public override void SetTransform(Matrix3x2 transform)
    {
        Matrix3x2 matrix = MatrixExtensions.GetTransform((Element3)this.gfv);
        // Prepending makes the new transform apply in local coordinates before the existing one.
        GeometryExtensions.Prepend(ref matrix, in transform);
        LayerFrame frame;
        if (this.layers.TryPeek(out frame))
        {
            // Drops the top frame's cached user-space clip, so that GetBoundsFor recomputes it for
            // the new transform.
            frame.SetCachedBounds(null);
        }
        MatrixExtensions.SetTransform((Element3)this.gfv, matrix);
    }

    public override void Draw(Bounds rectangle)
    {
        Matrix3x2 matrix = MatrixExtensions.GetTransform((Element3)this.gfv);
        // Clip regions are kept in device space, so the rectangle is transformed before it is
        // merged into the top frame.
        GeometryExtensions.TransformInPlace(in matrix, ref rectangle);
        LayerFrame frame;
        if (this.layers.TryPeek(out frame))
        {
            frame.MergeClip(this.layers, this.gfv, new BoxSpacing((LayoutOptions2)rectangle));
        }
    }

    public override void Draw(VectorPath path)
    {
        Matrix3x2 matrix = MatrixExtensions.GetTransform((Element3)this.gfv);
        // Flattens the clip path straight into device space with a tolerance of 1.
        IArgumentSet clip = this.renderer.GetEffect(path, matrix, 1f);
        this.ApplyClip(clip);
    }

    public override void Draw(IEnumerable<(GlyphRun2, Matrix3x2)> runs)
    {
        Matrix3x2 matrix = MatrixExtensions.GetTransform((Element3)this.gfv);
        // Merges all glyph runs into one path so the text outline forms a single clip.
        VectorPath path = GlyphRun2.ToCombinedPath(runs);
        this.ApplyClip(this.renderer.GetEffect(path, matrix, 1f));
    }

    private void ApplyClip(IArgumentSet clip)
    {
        LayerFrame frame;
        if (this.layers.TryPeek(out frame))
        {
            // Clips are merged only into an existing frame; with an empty stack the call does
            // nothing.
            frame.MergeClip(this.layers, this.gfv, clip.Clone());
        }
    }

    /// <summary>
    /// Like ClipRect2, WriteMessage and SetName, this method ignores its arguments and does
    /// nothing.
    /// </summary>
    public override void __naf81d6b415baab7c92748f4e(string target, bool data, int number, string value)
    {
    }

    public override void ClipRect2(Bounds bounds)
    {
    }

    /// <summary>
    /// Matches, IsRoot and IsLocked return false and the two methods after this one return null,
    /// whatever their inputs.
    /// </summary>
    public override bool Matches(object value)
    {
        return false;
    }

    public override DrawingContext2 __nf7da63c19a806d1dbadab01b(Bounds bounds)
    {
        return null;
    }

    public override object GetTarget()
    {
        return null;
    }

    public override bool IsRoot()
    {
        return false;
    }

    public override bool IsLocked()
    {
        return false;
    }

    public override void WriteMessage(int code, string message)
    {
    }

    public override IRenderSource LoadImage(object key)
    {
        GradientCacheRenderer cache = this.renderer;
        object item = key;
        Matrix3x2 transform = MatrixExtensions.GetTransform((Element3)this.gfv);
        // Images are cached under the key combined with the current transform, so an image cached
        // under one transform is not found under another.
        return cache.GetCachedGradient(GradientCacheRenderer.MakeGradientKey(item, in transform));
    }

    protected override DrawingContext2 CreateContext(object key, DoubleSize size, out IRenderSource source)
    {
        Matrix3x2 transform = MatrixExtensions.GetTransform((Element3)this.gfv);
        // Creates an offscreen image for the current transform and caches it under the same key
        // scheme that LoadImage uses, then returns a context for drawing into it.
        rg image = new rg(size, transform, this.renderer);
        this.renderer.CacheGradient(GradientCacheRenderer.MakeGradientKey(key, in transform), image);
        source = image;
        return image.jie();
    }

    public override void SetName(string name)
    {
    }

    private float GetFlatteningTolerance()
    {
        Matrix3x2 transform = MatrixExtensions.GetTransform((Element3)this.gfv);
        float tolerance = 1f;
        Vector2 translation;
        Vector2 scale;
        float rotation;
        Matrix3x2 skew;
        // The tolerance is the reciprocal of the larger absolute scale, so a scale of (4, 2) gives
        // min(0.25, 0.5) = 0.25; if the matrix cannot be decomposed, the tolerance stays 1.
        if (GeometryExtensions.Decompose(in transform, out translation, out scale, out rotation, out skew))
        {
            tolerance = Math.Min(1f / Math.Abs(scale.X), 1f / Math.Abs(scale.Y));
        }
        return tolerance;
    }

    private struct StaticBoundsSource : BoundsProvider
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly IArgumentSet source;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Bounds bounds;

        public StaticBoundsSource(IArgumentSet source)
        {
            this.source = source;
            // Bounds start as kex; while kfm() reports true, the next request computes them from
            // the source's extent and keeps the result.
            this.bounds = Bounds.kex;
        }

        public void SetEnabled(bool enabled)
        {
        }

        public Bounds __n044dbd6a007ca3ed425dbef0()
        {
            if (this.bounds.kfm())
            {
                this.bounds = (Bounds)this.source.__n044dbd6a007ca3ed425dbef0();
            }

            return this.bounds;
        }

        public Matrix3x2 GetMatrix()
        {
            return Matrix3x2.Identity;
        }
    }

    /// <summary>
    /// Scales each target pixel's ahic channel by a factor taken from the matching mask pixel;
    /// width and height must not exceed either buffer.
    /// </summary>
    private sealed class AlphaMaskApplier
    {
        public bool useLuminance;
        public bool useLookup;
        public ArrayHelper<byte> lookupTable;
        public float opacity;
        public int width;
        public int height;

        public AlphaMaskApplier()
        {
        }

        internal void ApplyAlphaMask(ers<Pixel> target, ers<Pixel> mask)
        {
            float factor;
            for (int row = 0; row < this.height; row++)
            {
                Span<Pixel> targetRow = target.aojq(row);
                Span<Pixel> maskRow = mask.aojq(row);
                for (int column = 0; column < this.width; column++)
                {
                    ref Pixel pixel = ref targetRow[column];
                    // A pixel whose ahic is zero stays zero after scaling, so it is skipped.
                    if (pixel.ahic != 0)
                    {
                        ref Pixel maskPixel = ref maskRow[column];
                        if (this.useLuminance)
                        {
                            // Luminance mode weights the mask's ahib, ahia and ahhz channels by
                            // 0.3, 0.59 and 0.11; the other mode uses the mask's ahic channel.
                            factor = 0.3f * (maskPixel.ahib / 255f) + 0.59f * (maskPixel.ahia / 255f) + 0.11f * (maskPixel.ahhz / 255f);
                        }
                        else
                        {
                            factor = maskPixel.ahic / 255f;
                        }

                        if (this.useLookup)
                        {
                            // The lookup index is the factor times 255, clamped to 0 through 255,
                            // and the table entry divided by 255 replaces the factor.
                            int index = (int)(factor * 255f);
                            index = Math.Max(0, Math.Min(255, index));
                            factor = this.lookupTable[index] / 255f;
                        }

                        factor *= this.opacity;
                        // For example, a mask ahic of 128 with opacity 0.5 gives about 0.251, so a
                        // target ahic of 200 becomes 50 after the byte cast truncates.
                        pixel.ahic = (byte)(pixel.ahic * factor);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reports bounds either from the flattened path or from the path's untransformed geometry,
    /// which is built on demand and kept in cached.
    /// </summary>
    private struct CachedTransformBounds : BoundsProvider
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly VectorPath path;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly IArgumentSet baked;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private IArgumentSet cached;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool useBaked;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Bounds bounds;

        public CachedTransformBounds(VectorPath path, IArgumentSet baked)
        {
            this.cached = null;
            this.path = path;
            this.baked = baked;
            this.useBaked = true;
            this.bounds = Bounds.kex;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal IArgumentSet CachedBounds => this.cached;

        /// <summary>
        /// With useBaked the flattened path is returned; otherwise ToPathGeometry(false) is built
        /// once and reused through the ref field.
        /// </summary>
        internal static IArgumentSet ResolveBounds(VectorPath path, IArgumentSet baked, bool useBaked, ref IArgumentSet cached)
        {
            if (useBaked)
            {
                return baked;
            }

            if (cached == null)
            {
                cached = path.ToPathGeometry(useBaked);
            }

            return cached;
        }

        public void SetEnabled(bool enabled)
        {
            // The flattened path is used when the provider is disabled or the path's transform is
            // the identity; on any change the mode flips and the bounds are recomputed.
            if (this.useBaked != (!enabled || this.path.GetTransform().IsIdentity))
            {
                this.useBaked = !this.useBaked;
                this.bounds = Bounds.kex;
            }
        }

        public Bounds __n044dbd6a007ca3ed425dbef0()
        {
            if (this.bounds.kfm())
            {
                this.bounds = (Bounds)ResolveBounds(this.path, this.baked, this.useBaked, ref this.cached).__n044dbd6a007ca3ed425dbef0();
            }

            return this.bounds;
        }

        public Matrix3x2 GetMatrix()
        {
            // Without the flattened path the bounds are in the path's own space, so its transform
            // is reported so that callers can map them.
            if (!this.useBaked)
            {
                return this.path.GetTransform();
            }

            return Matrix3x2.Identity;
        }
    }

    private sealed class LayerStack
    {
        private readonly Stack<LayerFrame> frames = new Stack<LayerFrame>();

        public LayerStack()
        {
        }

        public bool IsEmpty()
        {
            return this.frames.Count == 0;
        }

        public LayerFrame PeekLayer()
        {
            return this.frames.Peek();
        }

        public bool TryPeek([NotNullWhen(true)] out LayerFrame frame)
        {
            if (this.IsEmpty())
            {
                frame = null;
                return false;
            }

            frame = this.frames.Peek();
            return true;
        }

        public IArgumentSet CurrentBounds()
        {
            if (!this.IsEmpty())
            {
                return this.frames.Peek().GetBounds();
            }
            return null;
        }

        public void SetCurrentBounds(IArgumentSet bounds)
        {
            this.frames.Peek().SetBounds(bounds);
        }

        public bool IsClipEmpty()
        {
            // No clip means drawing is unlimited; a clip whose extent is zero in either value is
            // empty.
            IArgumentSet clip = this.CurrentBounds();
            if (clip == null)
            {
                return false;
            }
            LayoutOptions2 extent = clip.__n044dbd6a007ca3ed425dbef0();
            if (extent.abwe() != 0f && extent.abwg() != 0f)
            {
                return false;
            }
            return true;
        }

        public IArgumentSet GetBoundsFor(in Matrix3x2 transform)
        {
            if (this.CurrentBounds() == null)
            {
                return null;
            }
            LayerFrame frame = this.frames.Peek();
            IArgumentSet bounds = frame.GetCachedBounds();
            // The user-space clip is cached for each frame and rebuilt whenever it is missing or
            // the transform differs from the one it was built for.
            if (bounds == null || frame.GetCachedTransform() != transform)
            {
                Matrix3x2 inverse = transform;
                GeometryExtensions.Invert(ref inverse);
                bounds = frame.GetBounds().Transform(inverse);
                frame.SetCachedBounds(bounds);
                frame.SetCachedTransform(transform);
            }
            return bounds;
        }

        public LayerFrame PushLayer(IRenderTarget<Pixel> target)
        {
            Dictionary<object, object> properties = new Dictionary<object, object>(target.GetMetadata().Count);
            foreach (KeyValuePair<object, object> pair in target.GetMetadata())
            {
                properties.Add(pair.Key, pair.Value);
            }
            LayerFrame frame = new LayerFrame(properties);
            // A pushed frame starts with the same clip as the frame beneath it.
            frame.SetBounds(this.CurrentBounds());
            this.frames.Push(frame);
            return frame;
        }

        public void PopLayer(IRenderTarget<Pixel> target)
        {
            if (this.IsEmpty())
            {
                throw new InvalidOperationException(StringResources.GetString(1104376069));
            }
            LayerFrame frame;
            // Frames discarded by a failed clip merge are removed in the same pop as the next
            // frame that is not discarded.
            do
            {
                frame = this.frames.Pop();
            }
            while (frame.IsDiscarded());
            target.GetMetadata().Clear();
            foreach (KeyValuePair<object, object> pair in frame.Properties)
            {
                target.GetMetadata().Add(pair.Key, pair.Value);
            }
        }
    }

    private sealed class LayerFrame
    {
        private readonly Dictionary<object, object> properties;
        /// <summary>
        /// Device-space clip for this frame; null means no clip.
        /// </summary>
        private IArgumentSet bounds;
        private IArgumentSet cachedBounds;
        private Matrix3x2 cachedTransform;
        private bool discarded;

        public LayerFrame(Dictionary<object, object> properties)
        {
            this.properties = properties;
        }

        public Dictionary<object, object> Properties => this.properties;

        public IArgumentSet GetBounds()
        {
            return this.bounds;
        }

        public void SetBounds(IArgumentSet value)
        {
            this.bounds = value;
            // A new clip invalidates the cached user-space copy.
            this.cachedBounds = null;
        }

        public IArgumentSet GetCachedBounds()
        {
            return this.cachedBounds;
        }

        public void SetCachedBounds(IArgumentSet value)
        {
            this.cachedBounds = value;
        }

        public Matrix3x2 GetCachedTransform()
        {
            return this.cachedTransform;
        }

        public void SetCachedTransform(Matrix3x2 value)
        {
            this.cachedTransform = value;
        }

        public bool IsDiscarded()
        {
            return this.discarded;
        }

        public void SetDiscarded(bool value)
        {
            this.discarded = value;
        }

        public void MergeClip(LayerStack stack, IRenderTarget<Pixel> target, IArgumentSet clip)
        {
            clip = clip.Clone();
            // The first clip on a frame is taken as it is; later clips are intersected with it
            // unless jdv reports true for the pair.
            if (this.GetBounds() == null)
            {
                this.SetBounds(clip);
                return;
            }
            if (!ArgumentComparer.jdv(this.GetBounds(), clip))
            {
                try
                {
                    this.SetBounds(ShapeBooleanExtensions.Intersect(this.GetBounds(), new IArgumentSet[] { clip }));
                }
                catch (Exception)
                {
                    // If the intersection throws, this frame is marked discarded and a new frame
                    // whose clip is only the new region is pushed; that frame copies the target's
                    // current metadata.
                    this.SetDiscarded(true);
                    stack.PushLayer(target).SetBounds(clip);
                }
            }
        }
    }
}

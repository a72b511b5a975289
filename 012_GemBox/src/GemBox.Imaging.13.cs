/// <summary>
/// Draws shapes, text, images and clips onto a SkiaSharp canvas for the DrawingContext2 model.
/// Before each fill or stroke it reports the area to be covered through
/// BoundsExtensions.UpdateBounds, using one of the nested BoundsProvider structs, each of which
/// computes and caches its bounds on demand. Paints, bitmaps, text blobs, outlines and pictures all
/// come from the shared SkiaCanvasRenderer. Transforms from SetTransform and clips from the Draw
/// overloads go to the canvas at once and are also logged in records, with the matrix, rectangle or
/// path kept in a side list. Save marks the log length and Restore trims the log back to that mark;
/// PushLayer opens a Skia save layer and Flush closes it, then replays the logged transforms and
/// clips made since the push. SetLink stores a pending URL that the next ClipRect2 draws as an
/// annotation.
/// </summary>
internal class SkiaPainter : DrawingContext2
{
    /// <summary>
    /// Target of every draw, clip and save call; the painter does not dispose it.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly SkiaSharp.SKCanvas canvas;

    /// <summary>
    /// Shared source of paints, bitmaps, text blobs, outlines and pictures; it also holds the depth
    /// read and written by the depth accessors.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly SkiaCanvasRenderer renderer;

    /// <summary>
    /// One entry per open PushLayer: the layer (possibly rebuilt for the local matrix), the save
    /// count that SaveLayer returned, and the lengths of records and saveMarks at push time; Flush
    /// pops an entry and uses its first three values.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.Collections.Generic.Stack<System.ValueTuple<LayerInfo, int, int, int>> layers = new System.Collections.Generic.Stack<System.ValueTuple<LayerInfo, int, int, int>>();

    /// <summary>
    /// Ordered log of transforms and clips applied and not yet undone by Restore; each entry names
    /// a kind and an index into matrices, clipRects or clipPaths.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.Collections.Generic.List<System.ValueTuple<SkiaPainter.RecordKind, int>> records = new System.Collections.Generic.List<System.ValueTuple<SkiaPainter.RecordKind, int>>();

    /// <summary>
    /// records.Count at each Save; Restore pops it to know how much of the log to drop, and
    /// GetLocalMatrix peeks it.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.Collections.Generic.Stack<int> saveMarks = new System.Collections.Generic.Stack<int>();

    /// <summary>
    /// Created on first use by AddItem, and indexed by entries in records; items are only appended
    /// here, and Restore cuts the tail from the first index logged after a save mark.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private System.Collections.Generic.List<SkiaSharp.SKMatrix> matrices;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private System.Collections.Generic.List<SkiaSharp.SKRect> clipRects;

    /// <summary>
    /// Clip paths are owned by this painter: Restore disposes the ones it removes, and Complete
    /// disposes the rest.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private System.Collections.Generic.List<SkiaSharp.SKPath> clipPaths;

    /// <summary>
    /// Set by SetLink and consumed by the next ClipRect2; null means no link is pending, and an
    /// empty string means a link that is consumed without drawing an annotation.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private string pendingUrl;

    public SkiaPainter(SkiaSharp.SKCanvas canvas, SkiaCanvasRenderer renderer)
    {
        this.canvas = canvas;
        this.renderer = renderer;
    }

    /// <summary>
    /// The depth accessors only forward to the renderer; this painter keeps no depth of its own.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public override int GetBaseDepth()
    {
        return renderer.anza();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override int GetDepth()
    {
        return renderer.anzc();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override void SetDepth(int depth)
    {
        renderer.anzd(depth);
    }

    /// <summary>
    /// Disposes every clip path still held and empties the list.
    /// </summary>
    public override void Complete()
    {
        if (clipPaths != null)
        {
            for (int i = 0; i < clipPaths.Count; i++)
            {
                ((SkiaSharp.SKNativeObject)clipPaths[i]).Dispose();
            }

            clipPaths.Clear();
        }
    }

    /// <summary>
    /// Fills the whole current clip area: LocalClipBounds is the clip's bounding box in current
    /// local coordinates, so the rectangle covers everything that can still be drawn.
    /// </summary>
    public override void ClipTo(PaletteEntry color)
    {
        SkiaSharp.SKPaint paint = renderer.GetColorPaint(color);
        canvas.DrawRect(canvas.LocalClipBounds, paint);
    }

    /// <summary>
    /// Strokes a two-point path, with no fill. The path's tight bounds are passed to UpdateBounds
    /// with the pen before the draw call.
    /// </summary>
    public override void DrawLine(Pen2 pen, System.Numerics.Vector2 start, System.Numerics.Vector2 end)
    {
        SkiaSharp.SKPathBuilder builder = new SkiaSharp.SKPathBuilder();
        try
        {
            builder.MoveTo(GeometryExtensions.ToSKPoint(in start));
            builder.LineTo(GeometryExtensions.ToSKPoint(in end));
            // Snapshot yields a standalone path, so the builder can be disposed in the finally
            // after the path's using block ends.
            using (SkiaSharp.SKPath path = builder.Snapshot())
            {
                SkiaPainter.SimplePathBounds bounds = new SkiaPainter.SimplePathBounds(path);
                BoundsExtensions.UpdateBounds<SkiaPainter.SimplePathBounds>(ref pen, ref bounds, ArcMode.Absolute);
                canvas.DrawPath(path, renderer.GetStrokePaint(pen));
                return;
            }
        }
        finally
        {
            ((System.IDisposable)builder).Dispose();
        }
    }

    /// <summary>
    /// Fill and stroke are skipped independently: the fill when fill.sko() is true, and the stroke
    /// when pen.hyi() is true. The fill is drawn first so the stroke lies on top, and each part
    /// reports its own bounds before it is drawn.
    /// </summary>
    public override void DrawRectangle(PaletteEntry fill, Pen2 pen, Bounds bounds)
    {
        SkiaSharp.SKRect rect = (SkiaSharp.SKRect)bounds;
        if (!fill.sko())
        {
            RectFill fillBounds = new RectFill(in bounds);
            BoundsExtensions.UpdateBounds<RectFill>(ref fill, ref fillBounds, ArcMode.Absolute);
            canvas.DrawRect(rect, renderer.GetColorPaint(fill));
        }

        if (!pen.hyi())
        {
            RectStroke strokeBounds = new RectStroke(in bounds, pen.hyh());
            BoundsExtensions.UpdateBounds<RectStroke>(ref pen, ref strokeBounds, ArcMode.Absolute);
            canvas.DrawRect(rect, renderer.GetStrokePaint(pen));
        }
    }

    /// <summary>
    /// Uses the same fill-then-stroke order as DrawRectangle, with a single rounded rectangle whose
    /// x and y corner radii are radius.akxy() and radius.akya(). The SKRoundRect is disposed on
    /// every exit.
    /// </summary>
    public override void DrawRectangleStyled(PaletteEntry fill, Pen2 pen, Bounds bounds, DoubleSize radius)
    {
        SkiaSharp.SKRoundRect roundRect = new SkiaSharp.SKRoundRect((SkiaSharp.SKRect)bounds, (float)radius.akxy(), (float)radius.akya());
        try
        {
            if (!fill.sko())
            {
                RectFill fillBounds = new RectFill(in bounds);
                BoundsExtensions.UpdateBounds<RectFill>(ref fill, ref fillBounds, ArcMode.Absolute);
                canvas.DrawRoundRect(roundRect, renderer.GetColorPaint(fill));
            }

            if (!pen.hyi())
            {
                RectStroke strokeBounds = new RectStroke(in bounds, pen.hyh());
                BoundsExtensions.UpdateBounds<RectStroke>(ref pen, ref strokeBounds, ArcMode.Absolute);
                canvas.DrawRoundRect(roundRect, renderer.GetStrokePaint(pen));
            }
        }
        finally
        {
            ((System.IDisposable)roundRect).Dispose();
        }
    }

    /// <summary>
    /// Draws an oval placed by center and size. fillBounds stays Bounds.kex unless the fill is
    /// drawn; in that case the fill box's cached bounds are passed on to OvalStroke for the stroke
    /// pass.
    /// </summary>
    public override void DrawPointStyled(PaletteEntry fill, Pen2 pen, System.Numerics.Vector2 center, DoubleSize size)
    {
        SkiaSharp.SKPoint point = GeometryExtensions.ToSKPoint(in center);
        SkiaSharp.SKSize ovalSize = (SkiaSharp.SKSize)size;
        Bounds fillBounds = Bounds.kex;
        if (!fill.sko())
        {
            BoundsBox box = new BoundsBox(center, size);
            BoundsExtensions.UpdateBounds<BoundsBox>(ref fill, ref box, ArcMode.Absolute);
            fillBounds = box.GetCachedBounds();
            canvas.DrawOval(point, ovalSize, renderer.GetColorPaint(fill));
        }

        if (!pen.hyi())
        {
            OvalStroke stroke = new OvalStroke(center, size, pen.hyh(), fillBounds);
            BoundsExtensions.UpdateBounds<OvalStroke>(ref pen, ref stroke, ArcMode.Absolute);
            canvas.DrawOval(point, ovalSize, renderer.GetStrokePaint(pen));
        }
    }

    /// <summary>
    /// Turns all the points into a path through the VectorPath builder and draws it through
    /// RenderPath with PaletteEntry.skh as the fill; the SKPath is disposed after drawing.
    /// </summary>
    public override void DrawPolyline(Pen2 pen, System.Numerics.Vector2[] points)
    {
        using (SkiaSharp.SKPath path = (SkiaSharp.SKPath)new VectorPath().CreateBuilder().aiaq(points, points.Length).__n7d3b620e79532259189c58e1())
        {
            RenderPath(PaletteEntry.skh, pen, path);
        }
    }

    /// <summary>
    /// Works like DrawPolyline, except that the builder first receives the effect, the points are
    /// added with both flags true, and the caller's fill goes to RenderPath.
    /// </summary>
    public override void DrawPolylineWithPaint(PaletteEntry fill, Pen2 pen, System.Numerics.Vector2[] points, PointEffect effect)
    {
        using (SkiaSharp.SKPath path = (SkiaSharp.SKPath)new VectorPath().CreateBuilder().__n170d09c92f723afbc22e7967(effect).aiar(points, points.Length, true, true).__n7d3b620e79532259189c58e1())
        {
            RenderPath(fill, pen, path);
        }
    }

    /// <summary>
    /// Converts the VectorPath once with ToSKPath(true) and uses that SKPath for both passes.
    /// tightPath receives any untransformed path that TightPathBounds builds while its bounds are
    /// computed. That path is handed to the stroke bounds for reuse and disposed in finally,
    /// because neither struct disposes it.
    /// </summary>
    public override void Render(PaletteEntry fill, Pen2 pen, VectorPath path)
    {
        SkiaSharp.SKPath tightPath = null;
        try
        {
            using (SkiaSharp.SKPath skPath = path.ToSKPath(true))
            {
                if (!fill.sko())
                {
                    SkiaPainter.TightPathBounds fillBounds = new SkiaPainter.TightPathBounds(path, skPath);
                    BoundsExtensions.UpdateBounds<SkiaPainter.TightPathBounds>(ref fill, ref fillBounds, ArcMode.Absolute);
                    // ResultPath stays null unless SelectPath ran with useTransformedPath false
                    // during UpdateBounds.
                    tightPath = fillBounds.ResultPath;
                    canvas.DrawPath(skPath, renderer.GetColorPaint(fill));
                }

                if (!pen.hyi())
                {
                    SkiaPainter.TransformedPathBounds strokeBounds = new SkiaPainter.TransformedPathBounds(path, skPath, in pen, renderer, tightPath);
                    BoundsExtensions.UpdateBounds<SkiaPainter.TransformedPathBounds>(ref pen, ref strokeBounds, ArcMode.Absolute);
                    canvas.DrawPath(skPath, renderer.GetStrokePaint(pen));
                }

                return;
            }
        }
        finally
        {
            ((SkiaSharp.SKNativeObject)tightPath)?.Dispose();
        }
    }

    /// <summary>
    /// Draws fill then stroke, as Render does, but reports no bounds.
    /// </summary>
    private protected override void DrawCore(PaletteEntry fill, Pen2 pen, VectorPath path)
    {
        using (SkiaSharp.SKPath skPath = path.ToSKPath(true))
        {
            if (!fill.sko())
            {
                canvas.DrawPath(skPath, renderer.GetColorPaint(fill));
            }

            if (!pen.hyi())
            {
                canvas.DrawPath(skPath, renderer.GetStrokePaint(pen));
            }
        }
    }

    /// <summary>
    /// Draws only the fill of a glyph run. The origin goes into TryCreateTextBlob and the blob is
    /// drawn at 0,0; when TryCreateTextBlob returns false, nothing is drawn. The fill comes from
    /// glyphs.aowf.afcj().
    /// </summary>
    public override void DrawText(GlyphRun2 glyphs, System.Numerics.Vector2 origin)
    {
        SkiaSharp.SKTextBlob blob;
        SkiaSharp.SKFont font;
        if (renderer.TryCreateTextBlob(glyphs, origin, out blob, out font))
        {
            using (blob)
            {
                PaletteEntry fill = glyphs.aowf.afcj();
                SkiaPainter.TextBlobBounds bounds = new SkiaPainter.TextBlobBounds(blob, font, origin);
                BoundsExtensions.UpdateBounds<SkiaPainter.TextBlobBounds>(ref fill, ref bounds, ArcMode.Absolute);
                canvas.DrawText(blob, 0f, 0f, renderer.GetColorPaint(fill));
            }
        }
    }

    /// <summary>
    /// Splits transform into its translation, which becomes the blob origin, and its remaining
    /// linear part, which picks a branch. An identity part draws the blob directly, fill then
    /// stroke. A non-identity part with calculator.__ne05bca2232fe018a8419eb4a() and pen.hyi() both
    /// true draws the blob under a temporary canvas matrix. Anything else converts the glyphs to an
    /// outline and draws it through RenderPath.
    /// </summary>
    public override void DrawText(GlyphRun2 glyphs, System.Numerics.Matrix3x2 transform, Pen2 pen)
    {
        SkiaSharp.SKTextBlob blob;
        SkiaSharp.SKFont font;
        System.Numerics.Vector2 origin = transform.Translation;
        if (renderer.TryCreateTextBlob(glyphs, origin, out blob, out font))
        {
            SkiaSharp.SKTextBlob ownedBlob = blob;
            try
            {
                // Clearing the translation leaves only the linear part, so the IsIdentity test
                // below detects scale, rotation or skew; a pure translation by (5, 7), for
                // example, becomes identity here.
                transform.Translation = default(System.Numerics.Vector2);
                PaletteEntry fill = glyphs.aowf.afcj();
                BoundsCalculator calculator = fill.skp();
                if (transform.IsIdentity)
                {
                    SkiaPainter.TextFontBounds strokeBounds;
                    if (!fill.sko())
                    {
                        SkiaPainter.TextBlobBounds fillBounds = new SkiaPainter.TextBlobBounds(blob, font, origin);
                        BoundsExtensions.UpdateBounds<SkiaPainter.TextBlobBounds>(ref fill, ref fillBounds, ArcMode.Absolute);
                        canvas.DrawText(blob, 0f, 0f, renderer.GetColorPaint(fill));
                    }

                    // Stroke bounds come from the font and pen through TextFontBounds rather than
                    // from the blob.
                    if (!pen.hyi())
                    {
                        strokeBounds = new SkiaPainter.TextFontBounds(renderer, font, in pen);
                        BoundsExtensions.UpdateBounds<SkiaPainter.TextFontBounds>(ref pen, ref strokeBounds, ArcMode.Absolute);
                        canvas.DrawText(blob, 0f, 0f, renderer.GetStrokePaint(pen));
                        return;
                    }
                }
                else
                {
                    if (calculator.__ne05bca2232fe018a8419eb4a() && pen.hyi())
                    {
                        // Save and Restore confine the concatenated matrix to this single draw;
                        // this branch reports no bounds.
                        canvas.Save();
                        SkiaSharp.SKCanvas target = canvas;
                        SkiaSharp.SKMatrix matrix = GeometryExtensions.ToSKMatrix(in transform);
                        target.Concat(ref matrix);
                        canvas.DrawText(blob, 0f, 0f, renderer.GetColorPaint(fill));
                        canvas.Restore();
                        return;
                    }

                    // The outline from GetTextPath is owned and disposed here. An empty outline
                    // draws nothing, and a non-empty one is transformed in place before being
                    // drawn.
                    SkiaSharp.SKPath textPath = renderer.GetTextPath(font);
                    try
                    {
                        if (!textPath.IsEmpty)
                        {
                            SkiaSharp.SKPath target = textPath;
                            SkiaSharp.SKMatrix matrix = GeometryExtensions.ToSKMatrix(in transform);
                            target.Transform(ref matrix);
                            RenderPath(fill, pen, textPath);
                        }

                        return;
                    }
                    finally
                    {
                        if (textPath != null)
                        {
                            ((System.IDisposable)textPath).Dispose();
                        }
                    }
                }
            }
            finally
            {
                // The blob is disposed on every exit, including the early returns above.
                if ((object)ownedBlob != null)
                {
                    ((System.IDisposable)ownedBlob).Dispose();
                }
            }
        }
    }

    /// <summary>
    /// PictureNode sources are replayed as recorded pictures, and BitmapNode sources are drawn as
    /// bitmaps into the bounds rectangle. Any other source, a picture node without a picture, or a
    /// null bitmap draws nothing.
    /// </summary>
    public override void DrawImage(IRenderSource source, Bounds bounds)
    {
        SkiaSharp.SKPicture picture;
        SkiaSharp.SKBitmap bitmap;
        PictureNode pictureNode = source as PictureNode;
        BitmapNode bitmapNode;
        if (pictureNode == null)
        {
            bitmapNode = source as BitmapNode;
            if (bitmapNode == null)
            {
                return;
            }
        }
        else
        {
            picture = pictureNode.aoxo;
            if (picture == null)
            {
                return;
            }

            DoubleSize size = pictureNode.mpe;
            SkiaSharp.SKCanvas target = canvas;
            SkiaSharp.SKPicture drawnPicture = picture;
            // Maps the picture's recorded size onto bounds. Each x becomes x * bounds.kfi() /
            // size.akxy() + bounds.kfe(), and each y becomes y * bounds.kfk() / size.akya() +
            // bounds.kfg(). For example, kfi 200 over akxy 100 gives a horizontal scale of 2.
            SkiaSharp.SKMatrix matrix = new SkiaSharp.SKMatrix((float)(bounds.kfi() / size.akxy()), 0f, (float)bounds.kfe(), 0f, (float)(bounds.kfk() / size.akya()), (float)bounds.kfg(), 0f, 0f, 1f);
            target.DrawPicture(drawnPicture, ref matrix, (SkiaSharp.SKPaint)null);
            return;
        }

        bitmap = renderer.GetBitmap(bitmapNode);
        if (bitmap != null)
        {
            // Drawn with the renderer's DefaultSampling and no paint.
            canvas.DrawBitmap(bitmap, (SkiaSharp.SKRect)bounds, SkiaCanvasRenderer.DefaultSampling, (SkiaSharp.SKPaint)null);
        }
    }

    /// <summary>
    /// Shared fill-then-stroke routine for SKPaths already in final coordinates, so both providers
    /// report an identity transform. Fill bounds are the path's tight bounds, and stroke bounds
    /// come from renderer.GetPathBounds with the pen. The caller keeps ownership of the path.
    /// </summary>
    private void RenderPath(PaletteEntry fill, Pen2 pen, SkiaSharp.SKPath path)
    {
        if (!fill.sko())
        {
            SkiaPainter.SimplePathBounds fillBounds = new SkiaPainter.SimplePathBounds(path);
            BoundsExtensions.UpdateBounds<SkiaPainter.SimplePathBounds>(ref fill, ref fillBounds, ArcMode.Absolute);
            canvas.DrawPath(path, renderer.GetColorPaint(fill));
        }

        if (!pen.hyi())
        {
            SkiaPainter.PathBounds strokeBounds = new SkiaPainter.PathBounds(path, in pen, renderer);
            BoundsExtensions.UpdateBounds<SkiaPainter.PathBounds>(ref pen, ref strokeBounds, ArcMode.Absolute);
            canvas.DrawPath(path, renderer.GetStrokePaint(pen));
        }
    }

    /// <summary>
    /// Opens a Skia save layer that is composited with the blend-mode paint, and records what Flush
    /// needs to close it. When a layer is given, an extra canvas.Save follows so that Flush can
    /// first return to just inside the layer before drawing the layer's pattern paint.
    /// </summary>
    public override void PushLayer(BlendMode blendMode = BlendMode.Normal, LayerInfo layer = null)
    {
        bool hasLayer = layer != null;
        if (layer != null)
        {
            PaletteEntry fill = layer.iyd();
            // The layer is rebuilt when fill.skp().__ne05bca2232fe018a8419eb4a() is false and the
            // matrices set since the innermost Save form an invertible, non-identity matrix. The
            // inverse goes to calculator.__nc37648403ade88afe7ac2875, fill.skz makes a new fill
            // from the result, and iyc() and iye() are carried over. A singular local matrix keeps
            // the original layer.
            if (!fill.skp().__ne05bca2232fe018a8419eb4a())
            {
                SkiaSharp.SKMatrix localMatrix = GetLocalMatrix();
                SkiaSharp.SKMatrix inverse;
                if (!localMatrix.IsIdentity && localMatrix.TryInvert(out inverse))
                {
                    bool flag = layer.iyc();
                    BoundsCalculator calculator = fill.skp();
                    System.Numerics.Matrix3x2 inverseMatrix = GeometryExtensions.FromSKMatrix(in inverse);
                    layer = new LayerInfo(flag, fill.skz(calculator.__nc37648403ade88afe7ac2875(in inverseMatrix)), layer.iye());
                }
            }
        }

        // SaveLayer returns the save count before the layer was pushed, so restoring to it later
        // removes the layer and every save made inside it. Example: at save count 1, SaveLayer
        // returns 1 and raises the count to 2, and the extra Save below raises it to 3.
        layers.Push(new System.ValueTuple<LayerInfo, int, int, int>(layer, canvas.SaveLayer(renderer.GetBlendModePaint(blendMode)), records.Count, saveMarks.Count));
        if (hasLayer)
        {
            canvas.Save();
        }
    }

    /// <summary>
    /// Closes the innermost PushLayer, so each call must pair with a PushLayer or Pop throws on the
    /// empty stack. With a layer, RestoreToCount(Item2 + 1) returns to just inside the save layer
    /// (count 2 in the PushLayer example), and the pattern paint is drawn over the whole clip
    /// there. RestoreToCount(Item2) then composites the layer with its blend paint.
    /// </summary>
    public override void Flush()
    {
        System.ValueTuple<LayerInfo, int, int, int> entry = layers.Pop();
        LayerInfo layer = entry.Item1;
        if (layer != null)
        {
            canvas.RestoreToCount(entry.Item2 + 1);
            canvas.DrawPaint(renderer.GetPatternPaint(layer));
        }

        canvas.RestoreToCount(entry.Item2);
        // Restoring to the layer's count discarded every matrix and clip applied since the push.
        // The log entries from Item3 onward that Restore has not removed are replayed in order, so
        // those transforms and clips stay in effect after the layer closes. The replay writes only
        // to the canvas, so the log does not grow.
        for (int i = entry.Item3; i < records.Count; i++)
        {
            System.ValueTuple<SkiaPainter.RecordKind, int> record = records[i];
            switch (record.Item1)
            {
                case SkiaPainter.RecordKind.ConcatMatrix:
                    SkiaSharp.SKCanvas target = canvas;
                    SkiaSharp.SKMatrix matrix = matrices[record.Item2];
                    target.Concat(ref matrix);
                    continue;
                case SkiaPainter.RecordKind.ClipRect:
                    canvas.ClipRect(clipRects[record.Item2], SkiaSharp.SKClipOperation.Intersect, false);
                    continue;
                case SkiaPainter.RecordKind.ClipPath:
                    // ClipPath leaves the switch to reach the clip call below; any other kind is
                    // skipped.
                    break;
                default:
                    continue;
            }

            canvas.ClipPath(clipPaths[record.Item2], SkiaSharp.SKClipOperation.Intersect, false);
        }
    }

    /// <summary>
    /// Each Save must be matched by one Restore, because both the canvas and saveMarks are pushed
    /// here.
    /// </summary>
    public override void Save()
    {
        canvas.Save();
        saveMarks.Push(records.Count);
    }

    /// <summary>
    /// Undoes one Save on the canvas, then drops every log entry added since the matching mark,
    /// along with the stored items those entries point to. Items are only appended, so the first
    /// index of each kind found after the mark is where that kind's list is cut. For example, with
    /// matrices [A, B, C] and a first logged index of 1, B and C are removed. The scan stops once
    /// all three kinds are found.
    /// </summary>
    public override void Restore()
    {
        canvas.Restore();
        int start = saveMarks.Pop();
        int count = records.Count - start;
        if (count > 0)
        {
            int firstMatrix = -1;
            int firstClipRect = -1;
            int firstClipPath = -1;
            for (int i = start; i < records.Count && (firstMatrix < 0 || (firstClipRect < 0 || firstClipPath < 0)); i++)
            {
                System.ValueTuple<SkiaPainter.RecordKind, int> record = records[i];
                switch (record.Item1)
                {
                    case SkiaPainter.RecordKind.ConcatMatrix:
                        if (firstMatrix < 0)
                        {
                            firstMatrix = record.Item2;
                        }

                        break;
                    case SkiaPainter.RecordKind.ClipRect:
                        if (firstClipRect < 0)
                        {
                            firstClipRect = record.Item2;
                        }

                        break;
                    case SkiaPainter.RecordKind.ClipPath:
                        if (firstClipPath < 0)
                        {
                            firstClipPath = record.Item2;
                        }

                        break;
                }
            }

            records.RemoveRange(start, count);
            if (firstMatrix >= 0)
            {
                matrices.RemoveRange(firstMatrix, matrices.Count - firstMatrix);
            }

            if (firstClipRect >= 0)
            {
                clipRects.RemoveRange(firstClipRect, clipRects.Count - firstClipRect);
            }

            // Clip paths are native objects owned by this painter, so they are disposed before
            // being removed.
            if (firstClipPath >= 0)
            {
                for (int i = firstClipPath; i < clipPaths.Count; i++)
                {
                    ((SkiaSharp.SKNativeObject)clipPaths[i]).Dispose();
                }

                clipPaths.RemoveRange(firstClipPath, clipPaths.Count - firstClipPath);
            }
        }
    }

    /// <summary>
    /// Concatenates onto the current canvas matrix rather than replacing it, and logs the matrix so
    /// that Restore, Flush and GetLocalMatrix can account for it.
    /// </summary>
    public override void SetTransform(System.Numerics.Matrix3x2 matrix)
    {
        AddMatrix(GeometryExtensions.ToSKMatrix(in matrix));
    }

    /// <summary>
    /// Applies the matrix to the canvas first, then logs it with the index that AddItem returns.
    /// </summary>
    private void AddMatrix(SkiaSharp.SKMatrix matrix)
    {
        canvas.Concat(ref matrix);
        records.Add(new System.ValueTuple<SkiaPainter.RecordKind, int>(SkiaPainter.RecordKind.ConcatMatrix, AddItem<SkiaSharp.SKMatrix>(ref matrices, matrix)));
    }

    /// <summary>
    /// Intersects the clip with the rectangle without antialiasing and logs it.
    /// </summary>
    public override void Draw(Bounds bounds)
    {
        AddClipRect((SkiaSharp.SKRect)bounds);
    }

    private void AddClipRect(SkiaSharp.SKRect rect)
    {
        canvas.ClipRect(rect, SkiaSharp.SKClipOperation.Intersect, false);
        records.Add(new System.ValueTuple<SkiaPainter.RecordKind, int>(SkiaPainter.RecordKind.ClipRect, AddItem<SkiaSharp.SKRect>(ref clipRects, rect)));
    }

    /// <summary>
    /// The SKPath from ToSKPath goes to AddClipPath, which stores it in clipPaths; it stays alive
    /// until Restore or Complete disposes it.
    /// </summary>
    public override void Draw(VectorPath path)
    {
        AddClipPath(path.ToSKPath(true));
    }

    private void AddClipPath(SkiaSharp.SKPath path)
    {
        canvas.ClipPath(path, SkiaSharp.SKClipOperation.Intersect, false);
        records.Add(new System.ValueTuple<SkiaPainter.RecordKind, int>(SkiaPainter.RecordKind.ClipPath, AddItem<SkiaSharp.SKPath>(ref clipPaths, path)));
    }

    /// <summary>
    /// Clips to the union of all glyph outlines. Each run's translation goes into
    /// TryCreateTextBlob, and its remaining linear part is applied to the outline from GetTextPath.
    /// Runs whose blob fails or whose outline is empty add nothing, and each run's blob and outline
    /// are disposed before the next run.
    /// </summary>
    public override void Draw(System.Collections.Generic.IEnumerable<System.ValueTuple<GlyphRun2, System.Numerics.Matrix3x2>> glyphRuns)
    {
        SkiaSharp.SKPath clip = new SkiaSharp.SKPath()
        {
            FillType = SkiaSharp.SKPathFillType.Winding,
        };
        SkiaSharp.SKPath.OpBuilder opBuilder = new SkiaSharp.SKPath.OpBuilder();
        bool resolved;
        try
        {
            foreach (System.ValueTuple<GlyphRun2, System.Numerics.Matrix3x2> run in glyphRuns)
            {
                GlyphRun2 glyphs = run.Item1;
                System.Numerics.Matrix3x2 transform = run.Item2;
                SkiaSharp.SKTextBlob blob;
                SkiaSharp.SKFont font;
                if (renderer.TryCreateTextBlob(glyphs, transform.Translation, out blob, out font))
                {
                    SkiaSharp.SKTextBlob ownedBlob = blob;
                    try
                    {
                        SkiaSharp.SKPath textPath = renderer.GetTextPath(font);
                        try
                        {
                            if (textPath.IsEmpty)
                            {
                                continue;
                            }

                            System.Numerics.Matrix3x2 glyphTransform = transform;
                            glyphTransform.Translation = default(System.Numerics.Vector2);
                            SkiaSharp.SKPath target = textPath;
                            SkiaSharp.SKMatrix matrix = GeometryExtensions.ToSKMatrix(in glyphTransform);
                            target.Transform(ref matrix);
                            opBuilder.Add(textPath, SkiaSharp.SKPathOp.Union);
                            continue;
                        }
                        finally
                        {
                            if (textPath != null)
                            {
                                ((System.IDisposable)textPath).Dispose();
                            }
                        }
                    }
                    finally
                    {
                        if ((object)ownedBlob != null)
                        {
                            ((System.IDisposable)ownedBlob).Dispose();
                        }
                    }
                }
            }

            // Resolve writes the union into clip; the builder is disposed whether or not it
            // succeeds.
            resolved = opBuilder.Resolve(clip);
        }
        finally
        {
            ((System.IDisposable)opBuilder).Dispose();
        }

        // A successful, non-empty union becomes an owned, logged clip path. Otherwise the path is
        // disposed and no clip is added, which leaves the current clip unchanged.
        if (resolved && !clip.IsEmpty)
        {
            AddClipPath(clip);
            return;
        }

        ((SkiaSharp.SKNativeObject)clip).Dispose();
    }

    /// <summary>
    /// A negative pageIndex stores the uri, normalized through System.Uri when it parses as
    /// relative or absolute and kept as given otherwise. Any other pageIndex stores an empty
    /// string, which ClipRect2 consumes without drawing.
    /// </summary>
    public override void SetLink(string uri, bool flag, int pageIndex, string anchor)
    {
        if (pageIndex < 0)
        {
            System.Uri parsed;
            pendingUrl = System.Uri.TryCreate(uri, System.UriKind.RelativeOrAbsolute, out parsed) ? parsed.ToString() : uri;
        }
        else
        {
            pendingUrl = string.Empty;
        }
    }

    /// <summary>
    /// Consumes the pending link: a non-empty URL is drawn as a URL annotation over bounds, and
    /// pendingUrl then returns to null in both cases, so one SetLink yields at most one annotation.
    /// </summary>
    public override void ClipRect2(Bounds bounds)
    {
        if (pendingUrl != null)
        {
            if (!string.IsNullOrEmpty(pendingUrl))
            {
                canvas.DrawUrlAnnotation((SkiaSharp.SKRect)bounds, pendingUrl);
            }

            pendingUrl = null;
        }
    }

    /// <summary>
    /// This painter never reports a match.
    /// </summary>
    public override bool Matches(object other)
    {
        return false;
    }

    /// <summary>
    /// No clipped sub-context is offered; callers receive null.
    /// </summary>
    public override DrawingContext2 CreateClippedContext(Bounds bounds)
    {
        return null;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override object GetTarget()
    {
        return null;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override bool IsRoot()
    {
        return false;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override bool IsLocked()
    {
        return false;
    }

    /// <summary>
    /// Messages are ignored by this painter.
    /// </summary>
    public override void WriteMessage(int code, string message)
    {
    }

    /// <summary>
    /// Looks the key up in the renderer's picture store, the same store that CreateContext fills.
    /// </summary>
    public override IRenderSource LoadImage(object key)
    {
        return renderer.GetPicture(key);
    }

    /// <summary>
    /// Creates a PictureNode of the given size and registers it with the renderer under key, so
    /// LoadImage can find it later. It returns node.mpj() as the context to draw into, with source
    /// set to the node.
    /// </summary>
    protected override DrawingContext2 CreateContext(object key, DoubleSize size, out IRenderSource source)
    {
        PictureNode node = new PictureNode(size, renderer);
        renderer.AddPicture(key, node);
        source = node;
        return node.mpj();
    }

    /// <summary>
    /// Names are ignored by this painter.
    /// </summary>
    public override void SetName(string name)
    {
    }

    /// <summary>
    /// Returns the product of the matrices logged since the innermost Save, in the order they were
    /// concatenated. It is identity when no Save is open or nothing was logged. PreConcat
    /// multiplies each matrix on the right, matching canvas.Concat, so logging S then T yields S·T.
    /// </summary>
    private SkiaSharp.SKMatrix GetLocalMatrix()
    {
        SkiaSharp.SKMatrix result = SkiaSharp.SKMatrix.Identity;
        if (saveMarks.Count > 0)
        {
            for (int i = saveMarks.Peek(); i < records.Count; i++)
            {
                System.ValueTuple<SkiaPainter.RecordKind, int> record = records[i];
                if (record.Item1 == SkiaPainter.RecordKind.ConcatMatrix)
                {
                    result = result.PreConcat(matrices[record.Item2]);
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Creates the list on first use through the ref parameter and returns the index of the item
    /// just added, for example 0 for the first item.
    /// </summary>
    private static int AddItem<T>(ref System.Collections.Generic.List<T> list, T item)
    {
        System.Collections.Generic.List<T> target = list ?? (list = new System.Collections.Generic.List<T>());
        target.Add(item);
        return list.Count - 1;
    }

    /// <summary>
    /// Bounds of a drawn text blob in canvas coordinates with an identity transform; SetInverted
    /// has no effect.
    /// </summary>
    private struct TextBlobBounds : BoundsProvider
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly SkiaSharp.SKTextBlob blob;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly SkiaSharp.SKFont font;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly System.Numerics.Vector2 origin;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private Bounds bounds;

        public TextBlobBounds(SkiaSharp.SKTextBlob blob, SkiaSharp.SKFont font, System.Numerics.Vector2 origin)
        {
            this.blob = blob;
            this.font = font;
            this.origin = origin;
            bounds = Bounds.kex;
        }

        public void SetInverted(bool inverted)
        {
        }

        [System.Runtime.CompilerServices.SpecialName]
        public Bounds GetBounds()
        {
            // bounds starts as Bounds.kex and is recomputed and cached only while bounds.kfm() is
            // true.
            if (bounds.kfm())
            {
                bounds = ComputeBounds();
            }

            return bounds;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public System.Numerics.Matrix3x2 GetTransform()
        {
            return System.Numerics.Matrix3x2.Identity;
        }

        /// <summary>
        /// Adjusts the blob's bounds for font.SkewX and font.Embolden.
        /// </summary>
        private Bounds ComputeBounds()
        {
            SkiaSharp.SKRect rect = blob.Bounds;
            // Skew shifts each side edge by SkewX times its vertical distance from origin.Y.
            // Example: with SkewX -0.25, origin.Y 0, top -10 and bottom 3, the left edge moves by
            // -0.75 and the right edge by +2.5.
            if (font.SkewX != 0f)
            {
                rect = new SkiaSharp.SKRect((float)(rect.Left + font.SkewX * (rect.Bottom - origin.Y)), rect.Top, (float)(rect.Right - font.SkewX * (origin.Y - rect.Top)), rect.Bottom);
            }

            if (font.Embolden)
            {
                // Emboldening grows each side by 1% of the font size, for example by 0.2 at size
                // 20.
                float inflation = 0.01f * font.Size;
                rect.Inflate(inflation, inflation);
            }

            return (Bounds)rect;
        }
    }

    /// <summary>
    /// Stroke bounds of a final-coordinate SKPath, computed by renderer.GetPathBounds with the pen;
    /// the transform is identity and SetInverted is ignored.
    /// </summary>
    private struct PathBounds : BoundsProvider
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly SkiaSharp.SKPath path;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly Pen2 pen;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly SkiaCanvasRenderer renderer;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private Bounds bounds;

        public PathBounds(SkiaSharp.SKPath path, in Pen2 pen, SkiaCanvasRenderer renderer)
        {
            this.path = path;
            this.pen = pen;
            this.renderer = renderer;
            bounds = Bounds.kex;
        }

        public void SetInverted(bool inverted)
        {
        }

        [System.Runtime.CompilerServices.SpecialName]
        public Bounds GetBounds()
        {
            if (bounds.kfm())
            {
                bounds = renderer.GetPathBounds(path, pen);
            }

            return bounds;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public System.Numerics.Matrix3x2 GetTransform()
        {
            return System.Numerics.Matrix3x2.Identity;
        }
    }

    /// <summary>
    /// Stroke bounds for Render. By default it measures the transformed SKPath and reports an
    /// identity transform. After SetInverted(true) on a source with a non-identity transform, it
    /// measures the untransformed path and reports source.GetTransform(). An untransformed path
    /// passed in is reused instead of rebuilt.
    /// </summary>
    private struct TransformedPathBounds : BoundsProvider
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly VectorPath source;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly SkiaSharp.SKPath path;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly Pen2 pen;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly SkiaCanvasRenderer renderer;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private SkiaSharp.SKPath untransformedPath;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private bool useTransformedPath;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private Bounds bounds;

        public TransformedPathBounds(VectorPath source, SkiaSharp.SKPath path, in Pen2 pen, SkiaCanvasRenderer renderer, SkiaSharp.SKPath untransformedPath = null)
        {
            this.source = source;
            this.path = path;
            this.pen = pen;
            this.renderer = renderer;
            this.untransformedPath = untransformedPath;
            useTransformedPath = true;
            bounds = Bounds.kex;
        }

        public void SetInverted(bool inverted)
        {
            // The wanted mode is !inverted || (source transform is identity); only when that
            // differs from the current mode is the mode flipped and the cache reset. Example:
            // inverted true with a scaled source sets useTransformedPath to false.
            if (useTransformedPath != (!inverted || source.GetTransform().IsIdentity))
            {
                useTransformedPath = !useTransformedPath;
                bounds = Bounds.kex;
            }
        }

        [System.Runtime.CompilerServices.SpecialName]
        public Bounds GetBounds()
        {
            if (bounds.kfm())
            {
                bounds = renderer.GetPathBounds(SkiaPainter.TightPathBounds.SelectPath(source, path, useTransformedPath, ref untransformedPath), pen);
            }

            return bounds;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public System.Numerics.Matrix3x2 GetTransform()
        {
            if (!useTransformedPath)
            {
                return source.GetTransform();
            }

            return System.Numerics.Matrix3x2.Identity;
        }
    }

    /// <summary>
    /// Fill bounds for Render: the tight bounds of either the transformed SKPath or the
    /// untransformed path, chosen by the same SetInverted rule as TransformedPathBounds. Any
    /// untransformed path it builds is exposed through ResultPath for reuse and disposal by the
    /// caller.
    /// </summary>
    private struct TightPathBounds : BoundsProvider
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly VectorPath source;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly SkiaSharp.SKPath path;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private SkiaSharp.SKPath untransformedPath;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private bool useTransformedPath;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private Bounds bounds;

        public TightPathBounds(VectorPath source, SkiaSharp.SKPath path)
        {
            untransformedPath = null;
            this.source = source;
            this.path = path;
            useTransformedPath = true;
            bounds = Bounds.kex;
        }

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal SkiaSharp.SKPath ResultPath
        {
            get
            {
                return untransformedPath;
            }
        }

        /// <summary>
        /// Returns path when useTransformedPath is true. Otherwise it builds source.ToSKPath(false)
        /// once and stores it in the ref field, so later calls reuse it and its owner can dispose
        /// it.
        /// </summary>
        internal static SkiaSharp.SKPath SelectPath(VectorPath source, SkiaSharp.SKPath path, bool useTransformedPath, ref SkiaSharp.SKPath untransformedPath)
        {
            if (useTransformedPath)
            {
                return path;
            }

            if (untransformedPath == null)
            {
                untransformedPath = source.ToSKPath(useTransformedPath);
            }

            return untransformedPath;
        }

        public void SetInverted(bool inverted)
        {
            if (useTransformedPath != (!inverted || source.GetTransform().IsIdentity))
            {
                useTransformedPath = !useTransformedPath;
                bounds = Bounds.kex;
            }
        }

        [System.Runtime.CompilerServices.SpecialName]
        public Bounds GetBounds()
        {
            if (bounds.kfm())
            {
                bounds = (Bounds)SelectPath(source, path, useTransformedPath, ref untransformedPath).TightBounds;
            }

            return bounds;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public System.Numerics.Matrix3x2 GetTransform()
        {
            if (!useTransformedPath)
            {
                return source.GetTransform();
            }

            return System.Numerics.Matrix3x2.Identity;
        }
    }

    /// <summary>
    /// Tight bounds of an SKPath already in final coordinates, with an identity transform;
    /// SetInverted is ignored.
    /// </summary>
    private struct SimplePathBounds : BoundsProvider
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly SkiaSharp.SKPath path;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private Bounds bounds;

        public SimplePathBounds(SkiaSharp.SKPath path)
        {
            this.path = path;
            bounds = Bounds.kex;
        }

        public void SetInverted(bool inverted)
        {
        }

        [System.Runtime.CompilerServices.SpecialName]
        public Bounds GetBounds()
        {
            if (bounds.kfm())
            {
                bounds = (Bounds)path.TightBounds;
            }

            return bounds;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public System.Numerics.Matrix3x2 GetTransform()
        {
            return System.Numerics.Matrix3x2.Identity;
        }
    }

    /// <summary>
    /// Stroke bounds for identity-transform text, measured by renderer.MeasureTextBounds from the
    /// font and pen.
    /// </summary>
    private struct TextFontBounds : BoundsProvider
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly SkiaCanvasRenderer renderer;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly SkiaSharp.SKFont font;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly Pen2 pen;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private Bounds bounds;

        public TextFontBounds(SkiaCanvasRenderer renderer, SkiaSharp.SKFont font, in Pen2 pen)
        {
            this.renderer = renderer;
            this.font = font;
            this.pen = pen;
            bounds = Bounds.kex;
        }

        public void SetInverted(bool inverted)
        {
        }

        [System.Runtime.CompilerServices.SpecialName]
        public Bounds GetBounds()
        {
            if (bounds.kfm())
            {
                bounds = renderer.MeasureTextBounds(font, pen);
            }

            return bounds;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public System.Numerics.Matrix3x2 GetTransform()
        {
            return System.Numerics.Matrix3x2.Identity;
        }
    }

    /// <summary>
    /// Entry kinds in records; the kind selects whether Item2 indexes matrices, clipRects or
    /// clipPaths.
    /// </summary>
    private enum RecordKind
    {
        ConcatMatrix,

        ClipRect,

        ClipPath,
    }
}

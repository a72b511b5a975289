/// <summary>
/// Records drawing commands instead of running them. Every drawing, state, hyperlink, bookmark and
/// comment call is wrapped in a closure and added to a FIFO queue. Each drawn shape is also added
/// to the path builder held in clip, so GetClipBounds can report the area covered so far. Queries
/// such as page number, signature support and image sources go straight to the wrapped context.
/// Nothing in this class runs the queue: a caller must take it from GetPendingActions and invoke
/// the actions in order.
/// </summary>
internal sealed class DeferredDrawingContext : DrawingContext3
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly DrawingContext3 inner;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private PathGeometry4.PathBuilder2 clip = new PathGeometry4.PathBuilder();
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.Collections.Generic.Queue<System.Action> pendingActions = new System.Collections.Generic.Queue<System.Action>();
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private System.Numerics.Matrix3x2 transform = System.Numerics.Matrix3x2.Identity;

    public DeferredDrawingContext(DrawingContext3 innerContext)
    {
        inner = innerContext;
    }

    internal PathGeometry4.PathBuilder2 GetClip()
    {
        return clip;
    }

    private void SetClip(PathGeometry4.PathBuilder2 value)
    {
        clip = value;
    }

    public System.Collections.Generic.Queue<System.Action> GetPendingActions()
    {
        return pendingActions;
    }

    public System.Numerics.Matrix3x2 GetCurrentTransform()
    {
        return transform;
    }

    public PreciseRect GetClipBounds()
    {
        var current = GetClip();
        // Checks at most two builders: the current one, then the one returned by afvb(). If
        // neither is a PathBuilder, the result is PreciseRect.bgot.
        for (int i = 0; i < 2; i++)
        {
            if (current is PathGeometry4.PathBuilder builder)
            {
                return builder.afuu();
            }
            else
            {
                current = current.afvb();
            }
        }
        return PreciseRect.bgot;
    }

    /// <inheritdoc />
    public override int PageNumber => inner.PageNumber;

    /// <inheritdoc />
    public override int LineNumber
    {
        get => inner.LineNumber;
        set => inner.LineNumber = value;
    }

    /// <inheritdoc />
    public override void Close()
    {
        // Close is deferred as well, so the wrapped context closes only when the queue reaches
        // this action, after every drawing queued before it.
        GetPendingActions().Enqueue(() => CloseInner());
    }

    /// <inheritdoc />
    public override void Clear(Brush4 brush)
    {
        GetPendingActions().Enqueue(() => inner.Clear(brush));
    }

    /// <inheritdoc />
    public override void DrawLine(Stroke pen, System.Numerics.Vector2 start, System.Numerics.Vector2 end)
    {
        // Every Draw method takes the same two steps: grow the tracked area with the shape's
        // geometry, then queue the real call with the captured arguments.
        SetClip(GetClip().afvc(start, end));
        GetPendingActions().Enqueue(() => inner.DrawLine(pen, start, end));
    }

    /// <inheritdoc />
    public override void DrawRectangle(Brush4 brush, Stroke pen, PreciseRect rect)
    {
        SetClip(GetClip().__ne6d567265c16fb91d71c5d87(rect, true, true));
        GetPendingActions().Enqueue(() => inner.DrawRectangle(brush, pen, rect));
    }

    /// <inheritdoc />
    public override void DrawRoundedRectangle(Brush4 brush, Stroke pen, PreciseRect rect, DoubleSize radius)
    {
        // Rounded corners are ignored for the tracked area; the whole rectangle is added.
        SetClip(GetClip().__ne6d567265c16fb91d71c5d87(rect, true, true));
        GetPendingActions().Enqueue(() => inner.DrawRoundedRectangle(brush, pen, rect, radius));
    }

    /// <inheritdoc />
    public override void DrawEllipse(Brush4 brush, Stroke pen, System.Numerics.Vector2 center, DoubleSize radius)
    {
        SetClip(GetClip().afve(center, radius, true, true));
        GetPendingActions().Enqueue(() => inner.DrawEllipse(brush, pen, center, radius));
    }

    /// <inheritdoc />
    public override void DrawPolyline(Stroke pen, System.Numerics.Vector2[] points)
    {
        // The lambda captures the points array itself, not a snapshot. Changing its items before
        // the queue runs changes what the wrapped context draws, while the tracked area keeps the
        // values from call time.
        SetClip(GetClip().afvg(points, points.Length));
        GetPendingActions().Enqueue(() => inner.DrawPolyline(pen, points));
    }

    /// <inheritdoc />
    public override void DrawPolygon(Brush4 brush, Stroke pen, System.Numerics.Vector2[] points, FillRule2 fillRule)
    {
        SetClip(GetClip().afvh(points, points.Length, true, true));
        GetPendingActions().Enqueue(() => inner.DrawPolygon(brush, pen, points, fillRule));
    }

    /// <inheritdoc />
    public override void DrawPath(Brush4 brush, Stroke pen, PathGeometry4 geometry)
    {
        SetClip(GetClip().afvk(geometry));
        GetPendingActions().Enqueue(() => inner.DrawPath(brush, pen, geometry));
    }

    /// <inheritdoc />
    private protected override void DrawPathCore(Brush4 brush, Stroke pen, PathGeometry4 geometry)
    {
        // DrawPath in this class queues its call directly and does not reach this method. Any call
        // to it throws NotSupportedException.
        throw new System.NotSupportedException();
    }

    /// <inheritdoc />
    public override void DrawGlyphRun(GlyphRun4 glyphRun, System.Numerics.Vector2 origin)
    {
        // The tracked area for text is an estimate: a rectangle at origin, as wide as the run and
        // as tall as the font ascent. For example, origin (5, 20), width 40 and ascent 10 add a 40
        // by 10 rectangle at (5, 20).
        TextFont font = glyphRun.Context.lyl();
        double width = glyphRun.GetWidth();
        double ascent = font.GetAscent();
        SetClip(GetClip().__ne6d567265c16fb91d71c5d87(new PreciseRect(origin, new DoubleSize(width, ascent)), true, true));
        GetPendingActions().Enqueue(() => inner.DrawGlyphRun(glyphRun, origin));
    }

    /// <inheritdoc />
    public override void DrawGlyphRun(GlyphRun4 glyphRun, System.Numerics.Matrix3x2 matrix, Stroke pen)
    {
        TextFont font = glyphRun.Context.lyl();
        double width = glyphRun.GetWidth();
        double ascent = font.GetAscent();
        // Here the same width-by-ascent rectangle starts at the zero point, and
        // ApplyToDoubleBounds maps it through the glyph matrix. The matrix therefore supplies both
        // position and scale.
        var bounds = new PreciseRect(default(System.Numerics.Vector2), new DoubleSize(width, ascent));
        MatrixExtensions.ApplyToDoubleBounds(in matrix, ref bounds);
        SetClip(GetClip().__ne6d567265c16fb91d71c5d87(bounds, true, true));
        GetPendingActions().Enqueue(() => inner.DrawGlyphRun(glyphRun, matrix, pen));
    }

    /// <inheritdoc />
    public override void DrawImage(ImageSource3 image, PreciseRect rect)
    {
        SetClip(GetClip().__ne6d567265c16fb91d71c5d87(rect, true, true));
        GetPendingActions().Enqueue(() => inner.DrawImage(image, rect));
    }

    /// <inheritdoc />
    public override void DrawRectangleWithRadii(Brush4 brush, Stroke pen, PreciseRect rect, double topLeft, double topRight, double bottomRight, double bottomLeft)
    {
        SetClip(GetClip().afvj(rect, topLeft, topRight, bottomRight, bottomLeft, true, true));
        GetPendingActions().Enqueue(() => inner.DrawRectangleWithRadii(brush, pen, rect, topLeft, topRight, bottomRight, bottomLeft));
    }

    /// <inheritdoc />
    public override void Push()
    {
        // Push and Pop reach the wrapped context only when the queue runs. The clip builder and
        // transform kept here are not saved or restored by them.
        GetPendingActions().Enqueue(() => PushInner());
    }

    /// <inheritdoc />
    public override void Pop()
    {
        GetPendingActions().Enqueue(() => PopInner());
    }

    /// <inheritdoc />
    public override void PrependTransform(System.Numerics.Matrix3x2 matrix)
    {
        // The two branches use the matrix differently. With a PathBuilder, the matrix goes to afva
        // and replaces the stored transform. Otherwise it is prepended to the stored transform,
        // and the combined matrix is applied through the builder.
        var current = GetClip();
        if (current is PathGeometry4.PathBuilder builder)
        {
            SetClip(builder.afva(matrix));
            transform = matrix;
        }
        else
        {
            MatrixExtensions.PrependTransform(ref transform, in matrix);
            SetClip(current.__n5c234f3d69895b9e52790158(transform));
        }
        // Whichever branch ran, the wrapped context receives only the new matrix.
        GetPendingActions().Enqueue(() => inner.PrependTransform(matrix));
    }

    /// <inheritdoc />
    public override void IntersectClip(PreciseRect rect)
    {
        // Clip changes are only queued; they do not shrink the area tracked in clip.
        GetPendingActions().Enqueue(() => inner.IntersectClip(rect));
    }

    /// <inheritdoc />
    public override void IntersectClip(PathGeometry4 geometry)
    {
        GetPendingActions().Enqueue(() => inner.IntersectClip(geometry));
    }

    /// <inheritdoc />
    public override void IntersectClip(System.Collections.Generic.IEnumerable<(GlyphRun4, System.Numerics.Matrix3x2)> clipItems)
    {
        GetPendingActions().Enqueue(() => inner.IntersectClip(clipItems));
    }

    /// <inheritdoc />
    public override void BeginHyperlink(string target, bool isInternal, int pageIndex, string tooltip)
    {
        GetPendingActions().Enqueue(() => inner.BeginHyperlink(target, isInternal, pageIndex, tooltip));
    }

    /// <inheritdoc />
    public override void EndHyperlink(PreciseRect rect)
    {
        GetPendingActions().Enqueue(() => inner.EndHyperlink(rect));
    }

    /// <inheritdoc />
    public override bool IsSignatureAnnotation(object annotation)
    {
        // Queries run at once rather than being queued, so their answers reflect the wrapped
        // context before any pending action has run.
        return inner.IsSignatureAnnotation(annotation);
    }

    /// <inheritdoc />
    public override DrawingContext3 CreateSignatureDrawingContext(PreciseRect rect)
    {
        return inner.CreateSignatureDrawingContext(rect);
    }

    /// <inheritdoc />
    public override object SignatureDetached => inner.SignatureDetached;

    /// <inheritdoc />
    public override bool CreateBookmarksUsingHeadings => inner.CreateBookmarksUsingHeadings;

    /// <inheritdoc />
    public override bool CreateBookmarksUsingBookmarks => inner.CreateBookmarksUsingBookmarks;

    /// <inheritdoc />
    public override void AddBookmark(int level, string title)
    {
        GetPendingActions().Enqueue(() => inner.AddBookmark(level, title));
    }

    /// <inheritdoc />
    public override ImageSource3 GetImageSource(object source)
    {
        return inner.GetImageSource(source);
    }

    /// <inheritdoc />
    protected override DrawingContext3 CreateImageSourceCore(object source, DoubleSize size, out ImageSource3 imageSource)
    {
        // Also immediate. Whatever inner.axns returns is handed back as is, so drawing on that
        // context does not pass through this queue.
        return inner.axns(source, size, out imageSource);
    }

    /// <summary>
    /// Writes a comment.
    /// </summary>
    public override void WriteComment(string text)
    {
        GetPendingActions().Enqueue(() => inner.WriteComment(text));
    }

    /// <inheritdoc />
    [System.Runtime.CompilerServices.SpecialName]
    public override bool HasSignatureFeature()
    {
        return inner.HasSignatureFeature();
    }

    /// <summary>
    /// Close, Push and Pop queue these helpers, which call the wrapped context only when their
    /// action runs.
    /// </summary>
    private void CloseInner()
    {
        inner.Close();
    }

    private void PushInner()
    {
        inner.Push();
    }

    private void PopInner()
    {
        inner.Pop();
    }
}

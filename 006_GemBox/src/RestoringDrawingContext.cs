/*
 * Wraps another drawing context and forwards each drawing call unchanged, while it tracks the
 * changes it must undo on Close. The first write to LineNumber or to Metadata records the inner
 * value from before that write. Close pops every Push still outstanding from this wrapper, then
 * restores the recorded values. Pop refuses to go below the wrapper's own pushes, so state pushed
 * before the wrapper cannot be popped through it. Layers, and contexts created for signatures or
 * image sources, pass straight through and are not undone.
 */
using System;
using System.Diagnostics;
using System.Numerics;

internal sealed class RestoringDrawingContext: DrawingContextBase
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly DrawingContextBase inner;

    /// <summary>
    /// Stays empty until LineNumber is first set, and after that holds the inner value from before
    /// any change.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    CachedResult<int> savedLineNumber;

    /// <summary>
    /// Same as savedLineNumber, but for Metadata.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    CachedResult<ClipState> savedMetadata;

    /// <summary>
    /// Counts the Push calls made through this wrapper and not yet popped. It never drops below
    /// zero, because Pop checks it first.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    int pushCount;

    internal RestoringDrawingContext(DrawingContextBase inner)
    {
        this.inner = inner;
    }

    public override int PageNumber
    {
        get { return inner.PageNumber; }
    }

    public override int LineNumber
    {
        get { return inner.LineNumber; }
        // Only the first write is recorded. With inner LineNumber 5, setting 7 and then 9 keeps 5
        // stored, and Close restores 5.
        set
        {
            if (!savedLineNumber.HasValue())
            {
                savedLineNumber = new CachedResult<int>(inner.LineNumber);
            }

            inner.LineNumber = value;
        }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public override ClipState Metadata
    {
        get { return inner.Metadata; }
        set
        {
            if (!savedMetadata.HasValue())
            {
                savedMetadata = new CachedResult<ClipState>(inner.Metadata);
            }

            inner.Metadata = value;
        }
    }

    /// <summary>
    /// Pops the outstanding pushes first, then writes back the recorded values. The recorded values
    /// are not cleared, so a second Close pops nothing and restores them again.
    /// </summary>
    public override void Close()
    {
        while (pushCount > 0)
        {
            inner.Pop();
            pushCount = pushCount - 1;
        }

        if (savedLineNumber.HasValue())
        {
            inner.LineNumber = savedLineNumber.GetValue();
        }

        if (savedMetadata.HasValue())
        {
            inner.Metadata = savedMetadata.GetValue();
        }
    }

    public override void Clear(ColorValue2 color)
    {
        inner.Clear(color);
    }

    public override void DrawLine(Pen2 pen, Vector2 start, Vector2 end)
    {
        inner.DrawLine(pen, start, end);
    }

    public override void DrawRectangle(ColorValue2 fill, Pen2 pen, Bounds bounds)
    {
        inner.DrawRectangle(fill, pen, bounds);
    }

    public override void DrawGeometry(ColorValue2 fill, Pen2 pen, Bounds bounds, SizeD size)
    {
        inner.DrawGeometry(fill, pen, bounds, size);
    }

    public override void DrawEllipse(ColorValue2 fill, Pen2 pen, Vector2 center, SizeD radius)
    {
        inner.DrawEllipse(fill, pen, center, radius);
    }

    public override void DrawPolyline(Pen2 pen, Vector2[] points)
    {
        inner.DrawPolyline(pen, points);
    }

    public override void DrawPolygon(ColorValue2 fill, Pen2 pen, Vector2[] points, FillRule fillRule)
    {
        inner.DrawPolygon(fill, pen, points, fillRule);
    }

    public override void DrawRoundedRectangle(ColorValue2 fill, Pen2 pen, Bounds bounds, double radiusX, double radiusY)
    {
        inner.DrawRoundedRectangle(fill, pen, bounds, radiusX, radiusY);
    }

    public override void DrawPath(ColorValue2 fill, Pen2 pen, PathBuilder path)
    {
        inner.DrawPath(fill, pen, path);
    }

    /// <summary>
    /// DrawPath is overridden to forward to inner, so this class's own DrawPath does not reach this
    /// core.
    /// </summary>
    private protected override void DrawPathCore(ColorValue2 fill, Pen2 pen, PathBuilder path)
    {
        throw new NotSupportedException();
    }

    public override void DrawGlyphRun(TextRun4 glyphRun, Vector2 origin)
    {
        inner.DrawGlyphRun(glyphRun, origin);
    }

    public override void DrawGlyphRun(TextRun4 glyphRun, Matrix3x2 transform, Pen2 pen)
    {
        inner.DrawGlyphRun(glyphRun, transform, pen);
    }

    public override void DrawImage(CachedResource image, Bounds bounds)
    {
        inner.DrawImage(image, bounds);
    }

    public override void DrawCurve(ColorValue2 fill, Pen2 pen, Bounds bounds, double startAngle, double sweepAngle, double radiusX, double radiusY)
    {
        inner.DrawCurve(fill, pen, bounds, startAngle, sweepAngle, radiusX, radiusY);
    }

    /// <summary>
    /// Layers are not counted, so Close does not pop them.
    /// </summary>
    public override void PushLayer(BlendMode2 mode = BlendMode2.Normal, ColorValue color = null)
    {
        inner.PushLayer(mode, color);
    }

    public override void PopLayer()
    {
        inner.PopLayer();
    }

    public override void Push()
    {
        inner.Push();
        pushCount++;
    }

    public override void Pop()
    {
        // When none of this wrapper's pushes are open, the method throws before it touches inner.
        if (pushCount <= 0)
        {
            throw new InvalidOperationException();
        }

        inner.Pop();
        pushCount--;
    }

    public override void PrependTransform(Matrix3x2 transform)
    {
        inner.PrependTransform(transform);
    }

    public override void IntersectClip(Bounds bounds)
    {
        inner.IntersectClip(bounds);
    }

    public override void IntersectClip(PathBuilder path)
    {
        inner.IntersectClip(path);
    }

    public override void IntersectClip(System.Collections.Generic.IEnumerable<System.ValueTuple<TextRun4, Matrix3x2>> glyphRuns)
    {
        inner.IntersectClip(glyphRuns);
    }

    public override void BeginHyperlink(string target, bool isExternal, int pageIndex, string tooltip)
    {
        inner.BeginHyperlink(target, isExternal, pageIndex, tooltip);
    }

    public override void EndHyperlink(Bounds bounds)
    {
        inner.EndHyperlink(bounds);
    }

    public override bool IsSignatureAnnotation(object annotation)
    {
        return inner.IsSignatureAnnotation(annotation);
    }

    /// <summary>
    /// The returned context comes from inner without a wrapper, so changes made through it are not
    /// undone by Close.
    /// </summary>
    public override DrawingContextBase CreateSignatureDrawingContext(Bounds bounds)
    {
        return inner.CreateSignatureDrawingContext(bounds);
    }

    public override object SignatureDetached
    {
        get { return inner.SignatureDetached; }
    }

    public override bool CreateBookmarksUsingHeadings
    {
        get { return inner.CreateBookmarksUsingHeadings; }
    }

    public override bool CreateBookmarksUsingBookmarks
    {
        get { return inner.CreateBookmarksUsingBookmarks; }
    }

    public override void AddBookmark(int level, string title)
    {
        inner.AddBookmark(level, title);
    }

    public override CachedResource GetImageSource(object key)
    {
        return inner.GetImageSource(key);
    }

    /// <summary>
    /// Hands out the inner context that CreateImageSource returns, not a wrapped one.
    /// </summary>
    sealed protected override DrawingContextBase CreateImageSourceCore(object key, SizeD size, out CachedResource image)
    {
        return inner.CreateImageSource(key, size, out image);
    }

    public override void WriteComment(string comment)
    {
        inner.WriteComment(comment);
    }
}

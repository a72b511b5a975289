/*
 * Wraps another drawing context and turns each drawing, state, clip, hyperlink, bookmark and
 * comment call into a closure queued in pendingActions instead of running it at once. Nothing in
 * this class dequeues them, so whoever holds GetPendingActions decides when they reach the inner
 * context. Geometric calls also hand their shape to the current PathBuilder.Figure and keep the
 * figure it returns, building a chain that describes what will be drawn before anything is
 * replayed. Queries and resource lookups, such as PageNumber, signature and bookmark settings and
 * image sources, go straight to the inner context.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Numerics;
using GemBox.Document;

internal sealed class DeferredDrawingContext2 : DrawingContextBase
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly DrawingContextBase inner;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PathBuilder.Figure currentNode;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Queue<Action> pendingActions;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Matrix3x2 currentTransform;

    public DeferredDrawingContext2(DrawingContextBase inner)
    {
        this.inner = inner;
        currentNode = new PathBuilder.kzo();
        pendingActions = new Queue<Action>();
        currentTransform = Matrix3x2.Identity;
    }

    internal PathBuilder.Figure GetCurrentNode()
    {
        return currentNode;
    }

    private void SetCurrentNode(PathBuilder.Figure node)
    {
        currentNode = node;
    }

    public Queue<Action> GetPendingActions()
    {
        return pendingActions;
    }

    public Matrix3x2 GetCurrentTransform()
    {
        return currentTransform;
    }

    public Bounds ResolveCurrentClip()
    {
        var node = GetCurrentNode();

        for (var i = 0; i < 2; i++)
        {
            if (node is PathBuilder.kzo { } root) return root.ctdl();
            node = node.ctbt();
        }

        return Bounds.baho;
    }

    public override int PageNumber
    {
        get { return this.inner.PageNumber; }
    }

    public override int LineNumber
    {
        get { return this.inner.LineNumber; }
        set { this.inner.LineNumber = value; }
    }

    public override void Close()
    {
        GetPendingActions().Enqueue(CloseInner);
    }

    private void CloseInner()
    {
        inner.Close();
    }

    public override void Clear(ColorValue2 color)
    {
        GetPendingActions().Enqueue(() => inner.Clear(color));
    }

    public override void DrawLine(Pen2 pen, Vector2 start, Vector2 end)
    {
        // The figure chain is updated immediately while the actual drawing waits in the queue;
        // both happen together so the chain matches what replay will draw.
        SetCurrentNode(GetCurrentNode().ctbu(start, end));
        GetPendingActions().Enqueue(() => inner.DrawLine(pen, start, end));
    }

    public override void DrawRectangle(ColorValue2 brush, Pen2 pen, Bounds bounds)
    {
        SetCurrentNode(GetCurrentNode().__nbd2e7efefde731475d1f2e54(bounds, true, true));
        GetPendingActions().Enqueue(() => inner.DrawRectangle(brush, pen, bounds));
    }

    public override void DrawRoundedRectangle(ColorValue2 brush, Pen2 pen, Bounds bounds, SizeD radius)
    {
        SetCurrentNode(GetCurrentNode().__nbd2e7efefde731475d1f2e54(bounds, true, true));
        GetPendingActions().Enqueue(() => inner.DrawRoundedRectangle(brush, pen, bounds, radius));
    }

    public override void DrawEllipse(ColorValue2 brush, Pen2 pen, Vector2 center, SizeD radius)
    {
        SetCurrentNode(GetCurrentNode().ctbw(center, radius, true, true));
        GetPendingActions().Enqueue(() => inner.DrawEllipse(brush, pen, center, radius));
    }

    public override void __n003eedbe7d961fe39d7f4a4e(Pen2 pen, Vector2[] points)
    {
        // The lambda holds the same points array, so changes to it before replay also change what
        // the inner context draws.
        SetCurrentNode(GetCurrentNode().ctby(points, points.Length));
        GetPendingActions().Enqueue(() => inner.__n003eedbe7d961fe39d7f4a4e(pen, points));
    }

    public override void __na4531d5369fb6a834dffa285(ColorValue2 brush, Pen2 pen, Vector2[] points, FillRule fillRule)
    {
        SetCurrentNode(GetCurrentNode().ctbz(points, points.Length, true, true));
        GetPendingActions().Enqueue(() => inner.__na4531d5369fb6a834dffa285(brush, pen, points, fillRule));
    }

    public override void DrawPath(ColorValue2 brush, Pen2 pen, PathBuilder path)
    {
        SetCurrentNode(GetCurrentNode().ctcc(path));
        GetPendingActions().Enqueue(() => inner.DrawPath(brush, pen, path));
    }

    private protected override void DrawPathCore(ColorValue2 brush, Pen2 pen, PathBuilder path)
    {
        throw new NotSupportedException();
    }

    public override void DrawGlyphRun(TextRun4 glyphRun, Vector2 origin)
    {
        // The run's box is taken as its width by the font ascent, placed at origin.
        var font = glyphRun.Font.cawy();
        var width = glyphRun.GetWidth();
        var ascent = font.Ascent();

        SetCurrentNode(GetCurrentNode().__nbd2e7efefde731475d1f2e54(new Bounds(origin, new SizeD(width, ascent)), true, true));
        GetPendingActions().Enqueue(() => inner.DrawGlyphRun(glyphRun, origin));
    }

    public override void DrawGlyphRun(TextRun4 glyphRun, Matrix3x2 transform, Pen2 pen)
    {
        var font = glyphRun.Font.cawy();
        var width = glyphRun.GetWidth();
        var ascent = font.Ascent();
        // Starts from a box at the zero origin and lets MatrixExtensions.ntd update it by ref with
        // the transform before it is added to the chain.
        var bounds = new Bounds(default(Vector2), new SizeD(width, ascent));
        MatrixExtensions.ntd(in transform, ref bounds);

        SetCurrentNode(GetCurrentNode().__nbd2e7efefde731475d1f2e54(bounds, true, true));
        GetPendingActions().Enqueue(() => inner.DrawGlyphRun(glyphRun, transform, pen));
    }

    public override void DrawImage(CachedResource image, Bounds bounds)
    {
        SetCurrentNode(GetCurrentNode().__nbd2e7efefde731475d1f2e54(bounds, true, true));
        GetPendingActions().Enqueue(() => inner.DrawImage(image, bounds));
    }

    public override void DrawCurvedRectangle(ColorValue2 brush, Pen2 pen, Bounds bounds, double curve1, double curve2, double curve3, double curve4)
    {
        SetCurrentNode(GetCurrentNode().ctcb(bounds, curve1, curve2, curve3, curve4, true, true));
        GetPendingActions().Enqueue(() => inner.DrawCurvedRectangle(brush, pen, bounds, curve1, curve2, curve3, curve4));
    }

    public override void Push()
    {
        GetPendingActions().Enqueue(() =>
        {
            inner.Push();
        });
    }

    public override void Pop()
    {
        GetPendingActions().Enqueue(PopInner);
    }

    private void PopInner()
    {
        inner.Pop();
    }

    public override void PrependTransform(Matrix3x2 transform)
    {
        var node = GetCurrentNode();

        if (node is PathBuilder.kzo { } root)
        {
            SetCurrentNode(root.ctbs(transform));
            currentTransform = transform;
        }
        else
        {
            MatrixExtensions.PrependMultiply(ref currentTransform, in transform);
            SetCurrentNode(node.__nba44777d44676ee15075ce2a(currentTransform));
        }

        GetPendingActions().Enqueue(() => inner.PrependTransform(transform));
    }

    public override void IntersectClip(Bounds clip)
    {
        GetPendingActions().Enqueue(() => inner.IntersectClip(clip));
    }

    public override void IntersectClip(PathBuilder clip)
    {
        var path = clip;
        GetPendingActions().Enqueue(() => inner.IntersectClip(path));
    }

    public override void IntersectClip(IEnumerable<ValueTuple<TextRun4, Matrix3x2>> clip)
    {
        var glyphs = clip;
        GetPendingActions().Enqueue(() => inner.IntersectClip(glyphs));
    }

    public override void BeginHyperlink(string uri, bool highlight, int page, string tooltip)
    {
        GetPendingActions().Enqueue(() => inner.BeginHyperlink(uri, highlight, page, tooltip));
    }

    public override void EndHyperlink(Bounds bounds)
    {
        GetPendingActions().Enqueue(() => inner.EndHyperlink(bounds));
    }

    public override bool IsSignatureAnnotation(object annotation)
    {
        return inner.IsSignatureAnnotation(annotation);
    }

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
        GetPendingActions().Enqueue(() => inner.AddBookmark(level, title));
    }

    public override CachedResource GetImageSource(object source)
    {
        return inner.GetImageSource(source);
    }

    protected override DrawingContextBase CreateImageSourceCore(object source, SizeD size, out CachedResource image)
    {
        return inner.bztt(source, size, out image);
    }

    public override void WriteComment(string comment)
    {
        var text = comment;
        GetPendingActions().Enqueue(() => inner.WriteComment(text));
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override bool IsTaggedPdf()
    {
        return inner.IsTaggedPdf();
    }
}

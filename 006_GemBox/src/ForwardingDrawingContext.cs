/*
 * Wraps another DrawingContextBase and passes every property read and write straight to it. It
 * does the same for every drawing, layer, transform, clip, hyperlink, bookmark, signature, image
 * and comment call, returning the inner results unchanged. The wrapper keeps no state besides the
 * inner reference, so page and line numbers, the push/pop stack and transforms all live in the
 * inner context. A subclass can override a single member and still get the inner context's
 * behavior for all the others.
 */
using System;
using System.Collections.Generic;
using System.Numerics;

internal class ForwardingDrawingContext : DrawingContextBase
{
    [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly DrawingContextBase inner;

    /// <summary>
    /// There is no null check, so a null context makes the first forwarded call throw
    /// NullReferenceException.
    /// </summary>
    public ForwardingDrawingContext(DrawingContextBase context) => this.inner = context;

    public override int PageNumber => this.inner.PageNumber;

    /// <summary>
    /// The setter writes through, so a change made via the wrapper is seen by anything else holding
    /// the inner context.
    /// </summary>
    public override int LineNumber { get => this.inner.LineNumber; set => this.inner.LineNumber = value; }

    [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public override ClipState ExtraData { get => this.inner.ExtraData; set => this.inner.ExtraData = value; }

    public override void Close() => this.inner.Close();

    public override void Clear(ColorValue2 color) => this.inner.Clear(color);

    public override void DrawLine(Pen2 pen, Vector2 start, Vector2 end) => this.inner.DrawLine(pen, start, end);

    public override void DrawRectangle(ColorValue2 color, Pen2 pen, Bounds rect) => this.inner.DrawRectangle(color, pen, rect);

    public override void DrawRectangleStyled(ColorValue2 color, Pen2 pen, Bounds rect, SizeD cornerRadius) => this.inner.DrawRectangleStyled(color, pen, rect, cornerRadius);

    public override void DrawEllipse(ColorValue2 color, Pen2 pen, Vector2 radius, SizeD size) => this.inner.DrawEllipse(color, pen, radius, size);

    public override void __n003eedbe7d961fe39d7f4a4e(Pen2 pen, Vector2[] points) => this.inner.__n003eedbe7d961fe39d7f4a4e(pen, points);

    public override void __na4531d5369fb6a834dffa285(ColorValue2 color, Pen2 pen, Vector2[] points, FillRule fillRule) => this.inner.__na4531d5369fb6a834dffa285(color, pen, points, fillRule);

    public override void DrawRoundedRectangle(ColorValue2 color, Pen2 pen, Bounds rect, double startAngle, double sweepAngle) => this.inner.DrawRoundedRectangle(color, pen, rect, startAngle, sweepAngle);

    public override void DrawPath(ColorValue2 color, Pen2 pen, PathBuilder path) => this.inner.DrawPath(color, pen, path);

    /// <summary>
    /// Throws NotSupportedException. Path drawing on this class goes through the overridden
    /// DrawPath, which forwards to the inner context.
    /// </summary>
    private protected override void DrawPathCore(ColorValue2 color, Pen2 pen, PathBuilder path) => throw new NotSupportedException();

    public override void __nc780e4baba0bbaf570f98648(GemBox.Drawing.FormattedText text, Vector2 source, float parse = 1) => this.inner.__nc780e4baba0bbaf570f98648(text, source, parse);

    public override void DrawGlyphRun(TextRun4 run, Vector2 origin) => this.inner.DrawGlyphRun(run, origin);

    public override void DrawGlyphRun(TextRun4 run, Matrix3x2 transform, Pen2 pen) => this.inner.DrawGlyphRun(run, transform, pen);

    public override void DrawImage(CachedResource src, Bounds rect) => this.inner.DrawImage(src, rect);

    public override void DrawRectangleCoords(ColorValue2 color, Pen2 pen, Bounds rect, double pos, double height, double y, double x) => this.inner.DrawRectangleCoords(color, pen, rect, pos, height, y, x);

    /// <summary>
    /// Default arguments are taken from the static type of the reference used, so a call made
    /// through a DrawingContextBase reference uses that declaration's defaults, not these.
    /// </summary>
    public override void PushLayer(BlendMode2 blendingMode = BlendMode2.Normal, ColorValue opacityMask = null) => this.inner.PushLayer(blendingMode, opacityMask);

    public override void PopLayer() => this.inner.PopLayer();

    public override void Push() => this.inner.Push();

    public override void Pop() => this.inner.Pop();

    public override void PrependTransform(Matrix3x2 matrix) => this.inner.PrependTransform(matrix);

    public override void IntersectClip(Bounds rect) => this.inner.IntersectClip(rect);

    public override void IntersectClip(PathBuilder path) => this.inner.IntersectClip(path);

    public override void IntersectClip(IEnumerable<(TextRun4, Matrix3x2)> runs) => this.inner.IntersectClip(runs);

    public override void BeginHyperlink(string url, bool isLocal, int textLength, string toolTip)
    => this.inner.BeginHyperlink(url, isLocal, textLength, toolTip);

    public override void EndHyperlink(Bounds rect) => this.inner.EndHyperlink(rect);

    public override bool IsSignatureAnnotation(object annotation) => this.inner.IsSignatureAnnotation(annotation);

    /// <summary>
    /// The returned context comes directly from the inner context and is not wrapped in a
    /// forwarder.
    /// </summary>
    public override DrawingContextBase CreateSignatureDrawingContext(Bounds rect) => this.inner.CreateSignatureDrawingContext(rect);

    public override object SignatureDetached => this.inner.SignatureDetached;

    public override bool CreateBookmarksUsingHeadings => this.inner.CreateBookmarksUsingHeadings;

    public override bool CreateBookmarksUsingBookmarks => this.inner.CreateBookmarksUsingBookmarks;

    public override void AddBookmark(int index, string text) => this.inner.AddBookmark(index, text);

    public override CachedResource GetImageSource(object image) => this.inner.GetImageSource(image);

    /// <summary>
    /// C# lets a class call a protected member only through its own type, so inner's
    /// CreateImageSourceCore cannot be called here; the call goes through inner.bztt instead.
    /// </summary>
    protected override DrawingContextBase CreateImageSourceCore(object image, SizeD originalSize, out CachedResource emptyImageSource)
    => this.inner.bztt(image, originalSize, out emptyImageSource);

    public override void WriteComment(string value) => this.inner.WriteComment(value);
}

/*
 * Wraps another drawing context, recording each drawing or state call as a queued action instead
 * of running it, while growing a path builder with the shape each call would cover so the total
 * extent can be read before anything is drawn. Depth, query, image-loading and child-context calls
 * go straight to the wrapped context. Draw calls update the geometry first and then enqueue a
 * closure over the same arguments. SetTransform changes how later shapes are added to the
 * geometry. Nothing here runs the queue; whoever takes it from GetPendingCalls replays it against
 * the wrapped context.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Numerics;

internal sealed class DeferredRenderTarget : DrawingContext2 {
    /// <summary>
    /// The context that every queued action and every forwarded query targets.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly DrawingContext2 inner;
    /// <summary>
    /// Starts as a bare BoundsBuilder; each draw call replaces it with the builder returned from
    /// its Add or Append method.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private VectorPath.PathBuilder geometry = new VectorPath.BoundsBuilder();
    /// <summary>
    /// Closures capture their arguments, so an array passed to DrawPolyline and changed before
    /// replay is drawn as changed.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Queue<Action> pendingCalls = new Queue<Action>();
    /// <summary>
    /// Only SetTransform changes this; it stays identity until then.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Matrix3x2 transform = Matrix3x2.Identity;

    public DeferredRenderTarget(DrawingContext2 a) => inner = a;

    internal VectorPath.PathBuilder GetGeometry() => geometry;

    private void SetGeometry(VectorPath.PathBuilder a) => geometry = a;

    public Queue<Action> GetPendingCalls() => pendingCalls;

    public Matrix3x2 GetTransform() => transform;

    /// <summary>
    /// Looks at the current builder and then at most one level below it through Unwrap. If neither
    /// is a BoundsBuilder it returns Bounds.Empty, so deeper wrapping gives no extent.
    /// </summary>
    public Bounds GetBounds() {
        var a = GetGeometry();

        for (var _ = 0; _ < 2; _++)
            if (a is VectorPath.BoundsBuilder) return ((VectorPath.BoundsBuilder)a).GetRectangle();
            else a = a.Unwrap();

        return Bounds.Empty;
    }

    /// <summary>
    /// Depth is read and set on the wrapped context right away, not queued, so it does not reflect
    /// calls still waiting in the queue.
    /// </summary>
    public override int GetBaseDepth() => inner.GetBaseDepth();
    public override int GetDepth() => inner.GetDepth();
    public override void SetDepth(int a) => inner.SetDepth(a);
    public override void Complete() => GetPendingCalls().Enqueue(CompleteInner);
    public override void ClipTo(PaletteEntry a) => GetPendingCalls().Enqueue(() => inner.ClipTo(a));

    public override void DrawLine(Pen2 a, Vector2 b, Vector2 c) {
        SetGeometry(GetGeometry().AddLineFrom(b, c));

        GetPendingCalls().Enqueue(() => {
            inner.DrawLine(a, b, c);
        });
    }

    public override void DrawRectangle(PaletteEntry a, Pen2 b, Bounds c) {
        SetGeometry(GetGeometry().AddRectangle(c, true, true));
        GetPendingCalls().Enqueue(() => inner.DrawRectangle(a, b, c));
    }

    public override void DrawRectangleStyled(PaletteEntry a, Pen2 b, Bounds c, DoubleSize n) {
        SetGeometry(GetGeometry().AddRectangle(c, true, true));
        GetPendingCalls().Enqueue(() => inner.DrawRectangleStyled(a, b, c, n));
    }

    public override void DrawPointStyled(PaletteEntry a, Pen2 b, Vector2 c, DoubleSize n) {
        SetGeometry(GetGeometry().AddEllipse(c, n, true, true));
        GetPendingCalls().Enqueue(() => inner.DrawPointStyled(a, b, c, n));
    }

    public override void DrawPolyline(Pen2 a, Vector2[] b) {
        SetGeometry(GetGeometry().AddPolyline(b, b.Length));

        GetPendingCalls().Enqueue(() => {
            inner.DrawPolyline(a, b);
        });
    }

    public override void DrawPolylineWithPaint(PaletteEntry a, Pen2 b, Vector2[] c, PointEffect n) {
        SetGeometry(GetGeometry().AddPolyline(c, c.Length, true, true));
        GetPendingCalls().Enqueue(() => inner.DrawPolylineWithPaint(a, b, c, n));
    }

    public override void Render(PaletteEntry a, Pen2 b, VectorPath c) {
        SetGeometry(GetGeometry().AppendPath(c));
        GetPendingCalls().Enqueue(() => inner.Render(a, b, c));
    }

    /// <summary>
    /// Throws NotSupportedException.
    /// </summary>
    private protected override void DrawCore(PaletteEntry a, Pen2 b, VectorPath c) => throw new NotSupportedException();

    /// <summary>
    /// The covered area is a rectangle placed at the draw origin, sized from the run's line height
    /// and its font's scaled ascent.
    /// </summary>
    public override void DrawText(GlyphRun2 a, Vector2 b) {
        var c = a.Context.GetFont();
        var n = a.GetLineHeight();
        var o = c.GetScaledAscent();

        SetGeometry(GetGeometry().AddRectangle(new Bounds(b, new DoubleSize(n, o)), true, true));
        GetPendingCalls().Enqueue(() => inner.DrawText(a, b));
    }

    /// <summary>
    /// Builds the same text rectangle at the origin, moves it through the given matrix in place,
    /// and only then adds it.
    /// </summary>
    public override void DrawText(GlyphRun2 a, Matrix3x2 b, Pen2 c) {
        var s = a.Context.GetFont();
        var n = a.GetLineHeight();
        var o = s.GetScaledAscent();

        var x = new Bounds(Vector2.Zero, new DoubleSize(n, o));
        GeometryExtensions.TransformInPlace(b, ref x);

        SetGeometry(GetGeometry().AddRectangle(x, true, true));
        GetPendingCalls().Enqueue(() => inner.DrawText(a, b, c));
    }

    public override void DrawImage(IRenderSource a, Bounds b) {
        SetGeometry(GetGeometry().AddRectangle(b, true, true));
        GetPendingCalls().Enqueue(() => inner.DrawImage(a, b));
    }

    public override void DrawArc(PaletteEntry a, Pen2 b, Bounds c, double n, double o, double s, double x) {
        SetGeometry(GetGeometry().AddArc(c, n, o, s, x, true, true));
        GetPendingCalls().Enqueue(() => inner.DrawArc(a, b, c, n, o, s, x));
    }

    public override void Save() => GetPendingCalls().Enqueue(SaveInner);
    public override void Restore() => GetPendingCalls().Enqueue(RestoreInner);

    /// <summary>
    /// With a bare BoundsBuilder the matrix wraps it and replaces the stored transform. After that,
    /// each new matrix is prepended to the stored one and the combined matrix is set on the current
    /// builder. So a second call builds on the first rather than replacing it.
    /// </summary>
    public override void SetTransform(Matrix3x2 a) {
        var b = GetGeometry();

        if (b is VectorPath.BoundsBuilder) {
            SetGeometry(((VectorPath.BoundsBuilder)b).WrapTransforming(a));
            transform = a;
        } else {
            GeometryExtensions.Prepend(ref transform, a);
            SetGeometry(b.SetTransform(transform));
        }

        // The wrapped context receives only the single matrix passed here, not the combined one.
        GetPendingCalls().Enqueue(() => inner.SetTransform(a));
    }

    public override void Draw(Bounds a) => GetPendingCalls().Enqueue(() => inner.Draw(a));
    public override void Draw(VectorPath a) => GetPendingCalls().Enqueue(() => inner.Draw(a));
    public override void Draw(IEnumerable<(GlyphRun2, Matrix3x2)> a) => GetPendingCalls().Enqueue(() => inner.Draw(a));
    public override void DrawString(string a, bool b, int c, string n) => GetPendingCalls().Enqueue(() => inner.DrawString(a, b, c, n));
    public override void ClipRect2(Bounds a) => GetPendingCalls().Enqueue(() => inner.ClipRect2(a));
    public override bool Matches(object a) => inner.Matches(a);
    public override DrawingContext2 CreateSubContext(Bounds a) => inner.CreateSubContext(a);
    public override object GetTarget() => inner.GetTarget();
    public override bool IsRoot() => inner.IsRoot();
    public override bool IsLocked() => inner.IsLocked();
    public override void WriteMessage(int a, string b) => GetPendingCalls().Enqueue(() => inner.WriteMessage(a, b));
    public override IRenderSource LoadImage(object a) => inner.LoadImage(a);
    /// <summary>
    /// Creates the child through the wrapped context immediately, not deferred.
    /// </summary>
    protected override DrawingContext2 CreateContext(object a, DoubleSize b, out IRenderSource c) => inner.CreateChild(a, b, out c);
    public override void SetName(string a) => GetPendingCalls().Enqueue(() => inner.SetName(a));
    public override bool GetIsCached() => inner.GetIsCached();

    /// <summary>
    /// Named helpers so Complete, Save and Restore can enqueue method groups.
    /// </summary>
    private void CompleteInner() => inner.Complete();
    private void SaveInner() => inner.Save();
    private void RestoreInner() => inner.Restore();
}

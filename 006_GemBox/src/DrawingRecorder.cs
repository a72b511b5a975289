/*
 * Receives path commands through the DrawingContext2 interface and feeds each segment, together
 * with its start point, into a gbu transform state. On every EndPath it stores the object that
 * state returns into a list, which GetReader exposes through fnd. currentPoint carries the end of
 * the previous segment, so the first line or curve of a figure starts from the point set by the
 * odd-named move method. Subclasses customize behavior by overriding the protected virtual hooks,
 * which by default do nothing or return true. DrawArc builds a pixel-snapped rectangle along a
 * line by issuing the same interface calls, so it is recorded like any other path.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Numerics;
using System.Runtime.CompilerServices;

internal class DrawingRecorder : DrawingContext2, IDisposable
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Vector2 currentPoint;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PathState pathState;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    protected bool isDisposed;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly gbu transformState;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly List<Brush3> items = new List<Brush3>();

    public DrawingRecorder() => this.transformState = new gbu();

    public DrawingRecorder(Matrix3x2 transform) => this.transformState = new gbu(transform);

    public IPathSegments GetReader() => new fnd(this.items);

    internal List<Brush3> GetRecordedItems() => this.items;

    protected gbu GetTransformState() => this.transformState;

    void DrawingContext2.Flush() => this.Flush();

    void DrawingContext2.AddSegment(in RectF bounds) => this.AddSegment(in bounds);

    bool DrawingContext2.TryIntersect(in RectF bounds, in PathState state)
    {
        // The state is saved before the hook runs, so GetGeometry and DrawArc later read from the
        // most recent state passed here.
        this.pathState = state;
        this.GetTransformState().bgts();
        return this.TryIntersect(in bounds, in state);
    }

    void DrawingContext2.BeginFigure() => this.GetTransformState().bgtn();

    void DrawingContext2.CubicTo(Vector2 control1, Vector2 control2, Vector2 end)
    {
        this.GetTransformState().bgtk((Coordinate)this.currentPoint, (Coordinate)control1, (Coordinate)control2, (Coordinate)end);
        this.currentPoint = end;
    }

    void DrawingContext2.EndPath()
    {
        // The item is added before the EndPath hook so the hook can see it. If ShouldKeepGroup
        // then returns false, that same last item is removed again.
        this.items.Add(this.GetTransformState().bgtq());
        this.EndPath();
        if (!this.ShouldKeepGroup())
            this.items.RemoveAt(this.items.Count - 1);
    }

    void DrawingContext2.CloseFigure() => this.GetTransformState().bgto();

    void DrawingContext2.LineTo(Vector2 point)
    {
        this.GetTransformState().bgtd((Coordinate)this.currentPoint, (Coordinate)point);
        this.currentPoint = point;
    }

    /// <summary>
    /// Calls bgtn just as BeginFigure does, then moves currentPoint without passing any segment to
    /// the transform state.
    /// </summary>
    void DrawingContext2.__ne7099cedcba0fe113dc23079(Vector2 point)
    {
        this.GetTransformState().bgtn();
        this.currentPoint = point;
    }

    void DrawingContext2.QuadTo(Vector2 control, Vector2 end)
    {
        this.GetTransformState().bgtj((Coordinate)this.currentPoint, (Coordinate)control, (Coordinate)end);
        this.currentPoint = end;
    }

    protected virtual void AddSegment(in RectF bounds) { }

    protected virtual bool TryIntersect(in RectF bounds, in PathState state) => true;

    protected virtual void EndPath() { }

    protected virtual bool ShouldKeepGroup() => true;

    protected virtual void Flush() { }

    public virtual FillMode4 GetGeometry() => this.pathState.cgoc().btbq();

    /// <summary>
    /// Draws nothing when thickness is zero. Otherwise thickness is rounded to a whole number of at
    /// least 1, so 0.3 becomes 1 and 2.6 becomes 3.
    /// </summary>
    public virtual void DrawArc(FillMode4 mode, Vector2 start, Vector2 end, float thickness)
    {
        if (thickness == 0f)
            return;

        thickness = MathF.Max(1f, (float)Math.Round(thickness));
        // Explicit interface members are reachable only through an interface reference, which is
        // why this local is needed.
        DrawingContext2 context = this;

        TextDirection2 direction = this.pathState.cgob();
        // The unsigned compare is true only for direction values 1 and 2, because 0 − 1 wraps to a
        // large uint. For those values the half-thickness extends along x; otherwise it extends
        // along y.
        bool isVertical = (uint)((int)direction - 1) <= 1u;
        Vector2 halfThickness = isVertical ? new Vector2(thickness * 0.5f, 0f) : new Vector2(0f, thickness * 0.5f);

        start = (Vector2)SnapToPixel((Coordinate)start, (int)thickness, isVertical);
        end = (Vector2)SnapToPixel((Coordinate)end, (int)thickness, isVertical);

        // The corners start low, start high, end high, end low are in outline order, so the four
        // edges below trace the rectangle without crossing.
        Vector2 startLow = start - halfThickness;
        Vector2 startHigh = start + halfThickness;
        Vector2 endHigh = end + halfThickness;
        Vector2 endLow = end - halfThickness;

        Vector2 offset = Vector2.Zero;
        // Overline and Underline shift the whole rectangle by half a thickness to opposite sides
        // of the line. Any other mode leaves it centered.
        if (mode == FillMode4.Overline)
            offset = isVertical ? new Vector2(thickness * 0.5f, 0f) : new Vector2(0f, -(thickness * 0.5f));
        else if (mode == FillMode4.Underline)
            offset = isVertical ? new Vector2(-(thickness * 0.5f), 0f) : new Vector2(0f, thickness * 0.5f);

        context.BeginFigure();
        context.__ne7099cedcba0fe113dc23079((Vector2)SnapToPixel((Coordinate)(startLow + offset)));
        context.LineTo((Vector2)SnapToPixel((Coordinate)(startHigh + offset)));
        context.LineTo((Vector2)SnapToPixel((Coordinate)(endHigh + offset)));
        context.LineTo((Vector2)SnapToPixel((Coordinate)(endLow + offset)));
        context.CloseFigure();
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    protected static LineStyle SnapToPixel(Coordinate point) => LineStyle.bejq(point);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    protected static Coordinate SnapToPixel(Coordinate point, int thickness, bool isVertical)
    {
        // Even thickness uses the plain bejq result. Odd thickness shifts it by half a unit across
        // the line; for example, thickness 3 on a horizontal line adds 0.5 to y.
        if ((thickness & 1) == 0)
            return (Coordinate)LineStyle.bejq(point);

        if (isVertical)
            return (Coordinate)((Vector2)LineStyle.bejq(point) + new Vector2(0.5f, 0f));

        return (Coordinate)((Vector2)LineStyle.bejq(point) + new Vector2(0f, 0.5f));
    }

    /// <summary>
    /// Disposes the transform state only when called with disposing true. The flag makes any
    /// repeated call do nothing.
    /// </summary>
    protected virtual void Dispose7(bool disposing)
    {
        if (this.isDisposed)
            return;

        if (disposing)
            this.GetTransformState().Dispose();

        this.isDisposed = true;
    }

    public void Dispose()
    {
        if (this.isDisposed)
            return;

        this.Dispose7(true);
        GC.SuppressFinalize(this);
    }
}

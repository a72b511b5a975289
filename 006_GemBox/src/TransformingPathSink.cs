/*
 * Wraps another DrawingContext2, mapping each point passed to MoveTo, CurveTo, QuadraticTo, AddArc
 * and __ne7099cedcba0fe113dc23079 through Transform before forwarding it, and tracks whether a
 * figure is open. Calls that start or extend a figure set the flag and closing calls clear it, and
 * __ne7099cedcba0fe113dc23079 uses it to end an open figure first. As a mutable struct, a copy
 * made by passing or boxing keeps its own flag.
 */
using System.Diagnostics;
using System.Numerics;
using System.Runtime.CompilerServices;

internal struct TransformingPathSink : DrawingContext2
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly DrawingContext2 target;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    Vector2 min;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    Vector2 max;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    Vector2 reference;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    Matrix3x2 matrix;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    bool inFigure;

    public TransformingPathSink(DrawingContext2 target, Vector2 min, Vector2 max, Vector2 reference, Matrix3x2 matrix)
    {
        this.target = target;
        this.min = min;
        this.max = max;
        this.reference = reference;
        this.matrix = matrix;
        this.SetInFigure(false);
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    static readonly Vector2 FlipY = new Vector2(1f, -1f);

    public readonly bool IsInFigure() => this.inFigure;
    public void SetInFigure(bool value) => this.inFigure = value;

    public void BeginFigure()
    {
        this.SetInFigure(true);
        this.target.BeginFigure();
    }
    
    /// <summary>
    /// start and end are forwarded as given, not transformed.
    /// </summary>
    public bool TryDrawSegment(in RectF start, in PathState end)
    {
        this.SetInFigure(false);
        return this.target.__n5799e7024262d12c5cb02a50(in start, in end);
    }
    
    public void DrawSegment(in RectF endPoint)
    {
        this.SetInFigure(false);
        this.target.__n49641ed1fb7ae0c3ed31d46b(in endPoint);
    }

    public void EndFigure()
    {
        this.SetInFigure(false);
        this.target.EndFigure();
    }

    public void FinishPath()
    {
        this.SetInFigure(false);
        this.target.FinishPath();
    }

    public void FillPath()
    {
        this.SetInFigure(false);
        this.target.FillPath();
    }

    public void MoveTo(Vector2 point)
    {
        this.SetInFigure(true);
        this.target.MoveTo(this.Transform(point));
    }

    public void __ne7099cedcba0fe113dc23079(Vector2 point)
    {
        if (this.IsInFigure())
            this.EndFigure();

        this.BeginFigure();
        this.target.__ne7099cedcba0fe113dc23079(this.Transform(point));
        this.SetInFigure(true);
    }

    public void CurveTo(Vector2 point1, Vector2 point2, Vector2 point3)
    {
        this.SetInFigure(true);
        this.target.CurveTo(this.Transform(point1), this.Transform(point2), this.Transform(point3));
    }

    public void QuadraticTo(Vector2 point, Vector2 oppositePoint)
    {
        this.SetInFigure(true);
        this.target.QuadraticTo(this.Transform(point), this.Transform(oppositePoint));
    }

    public FillMode4 GetCurrentState()
    {
        return this.target.GetCurrentState();
    }

    public void AddArc(FillMode4 state, Vector2 max, Vector2 oppositePoint, float halfHeight)
    {
        // Only the two points are transformed; state and halfHeight pass through as given.
        this.target.AddArc(state, this.Transform(max), this.Transform(oppositePoint), halfHeight);
    }

    /// <summary>
    /// Example: v (1, 2), max (2, 2), reference (0, 0), the identity matrix and min (0, 10) give
    /// (2, 4), flipped to (2, -4), then shifted to (2, 6).
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    Vector2 Transform(Vector2 v)
    {
        // p = R(M * p + Mr) + Mb.
        return Vector2.Transform((v * this.max + this.reference), this.matrix) * FlipY + this.min;
    }

    /// <summary>
    /// These interface members forward to TryDrawSegment and DrawSegment, so they clear the figure
    /// flag too.
    /// </summary>
    bool DrawingContext2.__n5799e7024262d12c5cb02a50(in RectF start, in PathState end) => this.TryDrawSegment(in start, in end);
    void DrawingContext2.__n49641ed1fb7ae0c3ed31d46b(in RectF endPoint) => this.DrawSegment(in endPoint);
}

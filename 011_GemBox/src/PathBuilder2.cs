/*
 * Builds vector geometry one figure at a time, from lines, cubic curves (quadratics are converted)
 * and arc elements. Every point is mapped through combinedTransform, which is localTransform
 * followed by baseTransform, at the moment it is added. Changing the transform later therefore
 * leaves segments already added untouched. currentPoint stays in untransformed coordinates so the
 * relative methods LineTo, CurveTo and ArcTo can pass it back through the transform. figures
 * always ends with currentFigure. ToGeometry turns each non-empty figure into a geometry that
 * carries the stroke and opacity.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Numerics;

internal sealed class PathBuilder2 : IDisposable
{
    /// <summary>
    /// Attached to every geometry, and to the group, that ToGeometry produces.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private StrokeStyle2 stroke;

    /// <summary>
    /// Fixed at construction; every local transform is multiplied by it.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Matrix3x2 baseTransform;

    /// <summary>
    /// Always the last entry of figures, because ClearFigures and BeginFigure add each new figure
    /// to the list as soon as they create it.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PathFigure currentFigure;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly GemBox.Collections.PooledList<PathFigure> figures = new GemBox.Collections.PooledList<PathFigure>();

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private float opacity = 1;

    /// <summary>
    /// Recomputed after every change to localTransform. With System.Numerics row vectors, local *
    /// base applies the local transform first and the base second.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Matrix3x2 combinedTransform;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Matrix3x2 localTransform;

    /// <summary>
    /// Held before transformation. Storing the transformed point would apply the transform twice
    /// when the next relative segment starts from it.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Vector2 currentPoint;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool disposed;

    public PathBuilder2()
        : this(Matrix3x2.Identity)
    {
    }

    /// <summary>
    /// ClearFigures creates the first figure, and ResetTransform makes combinedTransform equal
    /// baseTransform.
    /// </summary>
    public PathBuilder2(Matrix3x2 transform)
    {
        baseTransform = transform;
        ClearFigures();
        ResetTransform();
    }

    public Vector2 GetCurrentPoint() => currentPoint;
    public Matrix3x2 GetTransform() => combinedTransform;
    public float GetOpacity() => opacity;
    public void SetOpacity(float value) => opacity = value;
    /// <summary>
    /// Replaces the local transform instead of composing with it.
    /// </summary>
    public PathBuilder2 SetTransform(Matrix3x2 transform)
    {
        localTransform = transform;
        combinedTransform = localTransform * baseTransform;
        return this;
    }
    public PathBuilder2 SetStroke(StrokeStyle2 value) { stroke = value; return this; }
    public PathBuilder2 WithOpacity(float value) { SetOpacity(value); return this; }
    /// <summary>
    /// Overwrites only the translation part and keeps any rotation or scale. A translation of (5,0)
    /// followed by Translate((2,3)) gives (2,3), not (7,3).
    /// </summary>
    public PathBuilder2 Translate(Metrics offset)
    {
        localTransform.Translation = (Vector2)offset;
        combinedTransform = localTransform * baseTransform;
        return this;
    }
    public PathBuilder2 ResetTransform()
    {
        localTransform = Matrix3x2.Identity;
        combinedTransform = localTransform * baseTransform;
        return this;
    }
    public PathBuilder2 ClearTranslation()
    {
        localTransform.Translation = Vector2.Zero;
        combinedTransform = localTransform * baseTransform;
        return this;
    }
    /// <summary>
    /// Starts a new figure unless the current one is still empty, then moves the pen without adding
    /// a segment.
    /// </summary>
    public PathBuilder2 MoveTo(Metrics point)
    {
        BeginFigure();
        currentPoint = (Vector2)point;
        return this;
    }

    public PathBuilder2 LineTo(Metrics point) => AddLine((Metrics)currentPoint, point);
    public PathBuilder2 LineTo(float xa, float ya) => LineTo(new Metrics(xa, ya));

    /// <summary>
    /// currentPoint takes the untransformed end before the points are mapped. The identity check
    /// skips two matrix multiplications in the common case.
    /// </summary>
    public PathBuilder2 AddLine(Metrics start, Metrics end)
    {
        var transform = combinedTransform;
        currentPoint = (Vector2)end;
        if (!transform.IsIdentity) {
            start = Metrics.Transform(start, transform);
            end = Metrics.Transform(end, transform);
        }
        currentFigure.AddLine(start, end);
        return this;
    }

    public PathBuilder2 AddLine(float xa, float ya, float xb, float yb) => AddLine(new Metrics(xa, ya), new Metrics(xb, yb));

    /// <summary>
    /// The points are copied into a pooled list, which the using statement returns to the pool, and
    /// then transformed in place. Consecutive points are joined, so 3 points add 2 lines. The first
    /// point is not joined to currentPoint, and a single point only moves currentPoint.
    /// </summary>
    public PathBuilder2 PolyLineTo(IEnumerable<Metrics> source)
    {
        Guard.NotNull(source, nameof(source));
        using var points = new GemBox.Collections.PooledList<Metrics>(source);
        if (points.Count == 0)
            return this;

        currentPoint = (Vector2)points[^1];
        if (!combinedTransform.IsIdentity)
            for (int i = 0; i < points.Count; i++)
                points[i] = (Metrics)Vector2.Transform((Vector2)points[i], combinedTransform);

        for (int i = 1; i < points.Count; i++)
            currentFigure.AddLine(points[i - 1], points[i]);

        return this;
    }

    /// <summary>
    /// When a transform applies, a new array is filled, so the caller's array is left unchanged.
    /// </summary>
    public PathBuilder2 PolyLineTo(Metrics[] points)
    {
        Guard.NotNull(points, nameof(points));
        if (points.Length == 0)
            return this;

        currentPoint = (Vector2)points[^1];
        if (!combinedTransform.IsIdentity) {
            var newA = new Metrics[points.Length];
            for (int i = 0; i < points.Length; i++)
                newA[i] = (Metrics)Vector2.Transform((Vector2)points[i], combinedTransform);

            points = newA;
        }

        for (int i = 1; i < points.Length; i++)
            currentFigure.AddLine(points[i - 1], points[i]);

        return this;
    }

    /// <summary>
    /// The element is added exactly as given, with no transform, and currentPoint is not updated.
    /// </summary>
    public PathBuilder2 AddElement(PathElement element)
    {
        Guard.NotNull(element, nameof(element));
        currentFigure.AddElement(element);
        return this;
    }

    /// <summary>
    /// currentPoint comes from the element's untransformed end point, and the element is then
    /// replaced by its transformed copy.
    /// </summary>
    public PathBuilder2 AddTransformedElement(PathElement element)
    {
        Guard.NotNull(element, nameof(element));
        currentPoint = (Vector2)element.GetEndPoint();
        element = element.Transform(combinedTransform);
        currentFigure.AddElement(element);
        return this;
    }

    public PathBuilder2 QuadraticCurveTo(Vector2 control, Vector2 end) => AddQuadraticCurve((Metrics)currentPoint, (Metrics)control, (Metrics)end);
    public PathBuilder2 CubicCurveTo(Vector2 control1, Vector2 control2, Vector2 end) => AddCubicCurve((Metrics)currentPoint, (Metrics)control1, (Metrics)control2, (Metrics)end);

    /// <summary>
    /// Converts to a cubic whose two control points lie two thirds of the way from each end toward
    /// the quadratic control. For start (0,0), control (3,3) and end (6,0), the cubic controls are
    /// (2,2) and (4,2).
    /// </summary>
    public PathBuilder2 AddQuadraticCurve(Metrics start, Metrics control, Metrics end)
    {
        // Quadratic bezier control points.
        var p0 = (Vector2)start;
        var p1 = (Vector2)control;
        var p2 = (Vector2)end;

        // Quadratic bezier control points calculation.
        // http://fontforge.org/bezier.html
        var xb = p0 + (p1 - p0) * 2f / 3f;
        var xc = p2 + (p1 - p2) * 2f / 3f;

        return AddCubicCurve(start,
            (Metrics)xb,
            (Metrics)xc,
            end);
    }

    /// <summary>
    /// Same order as AddLine: record the untransformed end, then map all four points when the
    /// transform is not identity.
    /// </summary>
    public PathBuilder2 AddCubicCurve(Metrics start, Metrics control1, Metrics control2, Metrics end)
    {
        var transform = combinedTransform;

        currentPoint = (Vector2)end;
        if (!transform.IsIdentity) {
            start = Metrics.Transform(start, transform);
            control1 = Metrics.Transform(control1, transform);
            control2 = Metrics.Transform(control2, transform);
            end = Metrics.Transform(end, transform);
        }

        currentFigure.AddCubic(start, control1, control2, end);
        return this;
    }

    /// <summary>
    /// The arc starts at currentPoint. AddTransformedElement then moves currentPoint to the arc's
    /// end.
    /// </summary>
    public PathBuilder2 ArcTo(float radiusX, float radiusY, float rotation, bool largeArc, bool sweep, Metrics end) => AddArc((Metrics)currentPoint, radiusX, radiusY, rotation, largeArc, sweep, end);

    public PathBuilder2 AddArc(Metrics start, float radiusX, float radiusY, float rotation, bool largeArc, bool sweep, Metrics end) =>
        AddTransformedElement(new ArcElement(start, end, new Size2(radiusX, radiusY), rotation, largeArc, sweep));

    /// <summary>
    /// The centre is the midpoint of the bounds, and the radii are half the width and half the
    /// height. Bounds with left 0, right 10, top 0 and bottom 4 give centre (5,2) and radii 5 and
    /// 2.
    /// </summary>
    public PathBuilder2 AddArc(FillStyle bounds, float startAngle, float sweepAngle, float rotation) =>
        AddArc((bounds.GetLeft() + bounds.GetRight()) / 2f,
            (bounds.GetTop() + bounds.GetBottom()) / 2f,
            bounds.GetWidth() / 2f,
            bounds.GetHeight() / 2f,
            startAngle,
            sweepAngle,
            rotation);

    public PathBuilder2 AddArc(BoxRect bounds, int startAngle, int sweepAngle, int rotation) => AddArc((FillStyle)bounds, startAngle, sweepAngle, rotation);

    public PathBuilder2 AddArc(Metrics center, float radiusX, float radiusY, float startAngle, float sweepAngle, float rotation) =>
        AddArc(center.GetX(),
            center.GetY(),
            radiusX,
            radiusY,
            startAngle,
            sweepAngle,
            rotation);

    public PathBuilder2 AddArc(Anchor2 center, int radiusX, int radiusY, int startAngle, int sweepAngle, int rotation) =>
        AddArc((Metrics)center, radiusX, radiusY, startAngle, sweepAngle, rotation);

    public PathBuilder2 AddArc(int centerX, int centerY, int radiusX, int radiusY, int startAngle, int sweepAngle, int rotation) =>
        AddTransformedElement(new ArcElement(new Metrics(centerX, centerY),
            new Size2(radiusX, radiusY),
            startAngle,
            sweepAngle,
            rotation));

    public PathBuilder2 AddArc(float centerX, float centerY, float radiusX, float radiusY, float startAngle, float sweepAngle, float rotation) =>
        AddTransformedElement(new ArcElement(new Metrics(centerX, centerY),
            new Size2(radiusX, radiusY),
            startAngle,
            sweepAngle,
            rotation));

    /// <summary>
    /// An empty current figure is reused, with its closed flag cleared, so a run of MoveTo calls
    /// does not pile up empty figures.
    /// </summary>
    public PathBuilder2 BeginFigure()
    {
        if (!currentFigure.IsEmpty()) {
            currentFigure = new PathFigure();
            figures.Add(currentFigure);
        } else {
            currentFigure.SetClosed(false);
        }

        return this;
    }

    /// <summary>
    /// If the current figure was empty, BeginFigure's reuse branch sets closed back to false, so an
    /// empty figure never stays marked closed.
    /// </summary>
    public PathBuilder2 CloseFigure()
    {
        currentFigure.SetClosed(true);
        BeginFigure();
        return this;
    }

    /// <summary>
    /// The last figure is the current one, so CloseFigure both closes it and starts a fresh figure
    /// after it.
    /// </summary>
    public PathBuilder2 CloseAllFigures()
    {
        for (int i = 0; i < figures.Count; i++)
            figures[i].SetClosed(true);
        CloseFigure();
        return this;
    }

    /// <summary>
    /// Empty figures are skipped. A count of 0 gives an empty geometry, 1 gives that figure's own
    /// geometry, and more than 1 gives a GeometryGroup whose children and the group itself all get
    /// the stroke and opacity.
    /// </summary>
    public IPathShape ToGeometry()
    {
        int count = Enumerable.Count(figures, figure => !figure.IsEmpty());
        switch (count) {
            case 0:
                return PathGeometry.CreateEmpty();

            case 1:
                for (int i = 0; i < figures.Count; i++) {
                    PathFigure path = figures[i];
                    if (!path.IsEmpty()) {
                        var data = path.ToGeometry();
                        data.SetStroke(stroke);
                        data.SetOpacity(GetOpacity());
                        return data;
                    }
                }
                return PathGeometry.CreateEmpty();

            default:
                var datas = new IPathShape[count];
                int index = 0;
                for (int i = 0; i < figures.Count; i++) {
                    PathFigure path = figures[i];
                    if (!path.IsEmpty()) {

                        IPathShape data = path.ToGeometry();
                        data.SetStroke(stroke);
                        data.SetOpacity(GetOpacity());

                        datas[index++] = data;
                    }
                }

                var result = new GeometryGroup(datas);
                result.SetOpacity(GetOpacity());
                result.SetStroke(stroke);
                return result;
        }
    }

    /// <summary>
    /// Clears figures, transform and current point, but keeps the stroke, opacity and base
    /// transform.
    /// </summary>
    public PathBuilder2 Reset()
    {
        ClearFigures();
        ResetTransform();
        currentPoint = default;
        return this;
    }

    /// <summary>
    /// Old figures are disposed before the list is cleared, so their pooled lists are returned. The
    /// new current figure is then added, so the list is never left empty.
    /// </summary>
    public void ClearFigures()
    {
        currentFigure = new PathFigure();
        foreach (var path in figures)
            path.Dispose();
        figures.Clear();
        figures.Add(currentFigure);
    }

    /// <summary>
    /// The disposed flag makes a second Dispose call do nothing.
    /// </summary>
    protected void DisposeResources(bool disposing)
    {
        if (this.disposed)
            return;

        if (disposing) {
            foreach (var path in figures)
                path.Dispose();
            figures.Clear();
            figures.Dispose();
        }

        this.disposed = true;
    }

    public void Dispose()
    {
        this.DisposeResources(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// One subpath. commands keeps the order of every segment, and whole elements sit in a separate
    /// list that commands refer to by index.
    /// </summary>
    private sealed class PathFigure : IDisposable
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly GemBox.Collections.PooledList<PathCommand> commands = new GemBox.Collections.PooledList<PathCommand>();

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private GemBox.Collections.PooledList<PathElement> elements;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool disposed;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool closed;

        public PathFigure()
        {
        }

        public bool IsClosed() => closed;

        public void SetClosed(bool value) => closed = value;

        public bool IsEmpty()
        {
            return commands.Count == 0;
        }

        public void AddLine(Metrics start, Metrics end)
        {
            commands.Add(PathCommand.CreateLine(start, end));
        }

        public void AddCubic(Metrics start, Metrics control1, Metrics control2, Metrics end)
        {
            commands.Add(PathCommand.CreateCubic(start, control1, control2, end));
        }

        /// <summary>
        /// The list is created lazily. The index is taken before Add, so it is the position the
        /// element ends up at.
        /// </summary>
        public void AddElement(PathElement element)
        {
            if (elements == null)
                elements = new GemBox.Collections.PooledList<PathElement>();
            commands.Add(PathCommand.CreateElement(element, elements.Count));
            elements.Add(element);
        }

        /// <summary>
        /// A closed figure becomes TransformableContent and an open one becomes PathGeometry.
        /// Elements are copied to an array, or an empty array is used when none were added.
        /// </summary>
        public IPathShape ToGeometry()
        {
            if (this.IsClosed())
                return new TransformableContent(commands, elements?.ToArray() ?? Array.Empty<PathElement>());
            else
                return new PathGeometry(commands, elements?.ToArray() ?? Array.Empty<PathElement>());
        }

        /// <summary>
        /// Returns both pooled lists; elements may be null if no element was ever added.
        /// </summary>
        protected void DisposeResources(bool disposing)
        {
            if (this.disposed)
                return;

            if (disposing) {
                commands.Dispose();
                elements?.Dispose();
            }

            this.disposed = true;
        }

        public void Dispose()
        {
            this.DisposeResources(true);
            GC.SuppressFinalize(this);
        }
    }
}

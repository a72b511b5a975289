/*
 * Stores a vector path as two parallel compact arrays. One holds a byte-sized kind per segment,
 * with stroke and join flags packed above the low four bits; the other is a flat list of points,
 * of which each kind consumes a fixed count. The path also keeps a fill rule, a join mode and a
 * transform. Paths are written through a PathBuilder from CreateBuilder, whose PathRecorder fills
 * the arrays and installs them on the path in Build, and are read back through PathEnumerator,
 * which walks both arrays in step and yields PathSegment2 views that are cast to typed segment
 * structs. Conversions to and from GDI+, SkiaSharp, WPF and IArgumentSet geometry all enumerate
 * segments, switch on the kind and replay them into the target, flattening arcs with ArcFlattener
 * where the target lacks a matching arc call. Other PathBuilder subclasses reuse the same replay
 * to measure bounds, flatten curves or apply a matrix, and WithTransform and WithFillRule return
 * shallow copies that share the arrays.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Numerics;
using SkiaSharp;

internal sealed partial class VectorPath : IEnumerable<VectorPath.PathSegment2>
{
    /// <summary>
    /// The kind values 1 to 5 fit in the low four bits, so masking with 15 strips the two flag bits
    /// stored at 64 and 128. Example: a raw entry of 132 is NotStrokedFlag (128) plus 4, which
    /// masks to 4, a Bezier that is not stroked.
    /// </summary>
    private const SegmentKind KindMask = (SegmentKind)15;
    /// <summary>
    /// Marks a drawing segment as smooth-joined. On a Figure entry the same bit records that the
    /// figure is closed, because MoveTo passes isClosed into the isSmoothJoin slot of AddKinds and
    /// the FigureSegment cast reads it back as IsClosed.
    /// </summary>
    private const SegmentKind SmoothJoinFlag = (SegmentKind)64;
    /// <summary>
    /// Marks a drawing segment as not stroked. On a Figure entry the same bit means the figure is
    /// not filled, since MoveTo passes isFilled where AddKinds expects isStroked.
    /// </summary>
    private const SegmentKind NotStrokedFlag = (SegmentKind)128;

    /// <summary>
    /// One entry per segment, Figure entries included, in path order; only the first segmentCount
    /// entries are meaningful because the array can keep spare capacity.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private SegmentKind[] segmentKinds;

    /// <summary>
    /// Number of used entries in segmentKinds; zero is what IsEmpty tests, so a path holding a lone
    /// figure start is not empty.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int segmentCount;

    /// <summary>
    /// Flat point store read in step with segmentKinds: a Figure or Line uses one point, a
    /// quadratic two, a cubic three and an arc three (radii, packed flags and rotation angle, end
    /// point).
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Vector2[] points;

    /// <summary>
    /// Number of used entries in points, equal to the sum of the per-kind point counts over all
    /// segments.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int pointCount;

    /// <summary>
    /// Every conversion maps Nonzero to the target's winding rule and any other value to even-odd
    /// or alternate.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PointEffect fillRule;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private JoinMode joinMode;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool forceClosed;

    /// <summary>
    /// Bounds with the transform applied, computed on first request by GetCachedBounds;
    /// WithTransform clears it on the copy because the copy carries a different transform.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Bounds? cachedBounds;

    /// <summary>
    /// The stored points stay untransformed; the matrix is applied on output by the GraphicsPath
    /// conversion, by ToSKPath and ToPathGeometry when asked, and by transformed bounds.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Matrix3x2 transform = Matrix3x2.Identity;

    public VectorPath()
    {
    }

    /// <summary>
    /// GraphicsPath.AddLine and AddBezier take an explicit start point while this path stores only
    /// end points, so the loop tracks currentPoint itself and updates it after each segment.
    /// </summary>
    public static implicit operator GraphicsPath(VectorPath path)
    {
        if (path == null)
        {
            return null;
        }

        // Nonzero becomes Winding; every other fill rule becomes Alternate.
        var result = new GraphicsPath { FillMode = path.GetFillRule() == PointEffect.Nonzero ? FillMode.Winding : FillMode.Alternate };
        var currentPoint = PointF.Empty;
        bool isClosed = false;

        using (var enumerator = path.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                var segment = enumerator.Current;

                switch (segment.GetKind())
                {
                    case SegmentKind.Figure:
                        // A figure's closed flag is applied only when the next figure starts or
                        // the loop ends, so CloseFigure always acts on the figure the flag came
                        // from.
                        if (isClosed)
                        {
                            result.CloseFigure();
                        }

                        var figure = (FigureSegment)segment;
                        result.StartFigure();
                        currentPoint = GeometryExtensions.ToPointF(figure.GetStart());
                        isClosed = figure.IsClosed();
                        break;

                    case SegmentKind.Line:
                        var line = (LineSegment2)segment;
                        result.AddLine(currentPoint, GeometryExtensions.ToPointF(line.GetPoint()));
                        currentPoint = GeometryExtensions.ToPointF(line.GetPoint());
                        break;

                    case SegmentKind.QuadraticBezier:
                        // GraphicsPath has no quadratic call, so the curve is raised to an
                        // equivalent cubic from the current point using QuadraticSegment.ToCubic.
                        var quadratic = ((QuadraticSegment)segment).ToCubic(currentPoint.ToVector2());
                        result.AddBezier(currentPoint, GeometryExtensions.ToPointF(quadratic.GetControl1()), GeometryExtensions.ToPointF(quadratic.GetControl2()), GeometryExtensions.ToPointF(quadratic.GetEnd()));
                        currentPoint = GeometryExtensions.ToPointF(quadratic.GetEnd());
                        break;

                    case SegmentKind.Bezier:
                        var bezier = (CubicSegment)segment;
                        result.AddBezier(currentPoint, GeometryExtensions.ToPointF(bezier.GetControl1()), GeometryExtensions.ToPointF(bezier.GetControl2()), GeometryExtensions.ToPointF(bezier.GetEnd()));
                        currentPoint = GeometryExtensions.ToPointF(bezier.GetEnd());
                        break;

                    case SegmentKind.Arc:
                        var arc = (ArcSegment2)segment;
                        // The flattener measures from the current point. A positive count yields
                        // cubics, zero means a radius collapsed and the arc becomes a straight
                        // line, and a negative count (start and end coincide) adds nothing and
                        // leaves currentPoint as it was.
                        var flattener = arc.Flatten(currentPoint.ToVector2());

                        if (flattener.GetSegmentCount() > 0)
                        {
                            while (flattener.MoveNext())
                            {
                                var arcBezier = flattener.Current;
                                result.AddBezier(currentPoint, GeometryExtensions.ToPointF(arcBezier.GetControl1()), GeometryExtensions.ToPointF(arcBezier.GetControl2()), GeometryExtensions.ToPointF(arcBezier.GetEnd()));
                                currentPoint = GeometryExtensions.ToPointF(arcBezier.GetEnd());
                            }
                        }
                        else if (flattener.GetSegmentCount() == 0)
                        {
                            result.AddLine(currentPoint, GeometryExtensions.ToPointF(arc.GetEndPoint()));
                            currentPoint = GeometryExtensions.ToPointF(arc.GetEndPoint());
                        }

                        break;
                }
            }
        }

        // The last figure has no following Figure entry to close it, so its flag is applied here.
        if (isClosed)
        {
            result.CloseFigure();
        }

        // Unlike ToSKPath and ToPathGeometry, this conversion always bakes the path transform into
        // the result.
        var pathTransform = path.GetTransform();
        result.Transform(GeometryExtensions.ToDrawingMatrix(in pathTransform));

        return result;
    }

    /// <summary>
    /// Rebuilds a path from the GDI+ point and type arrays, walking them with a manual index
    /// because a Bezier run consumes two or three points in one iteration.
    /// </summary>
    public static implicit operator VectorPath(GraphicsPath graphicsPath)
    {
        if (graphicsPath is null)
        {
            return null;
        }

        var builder = new VectorPath().CreateBuilder().SetFillRule(graphicsPath.FillMode == FillMode.Winding ? PointEffect.Nonzero : PointEffect.EvenOdd);
        var data = graphicsPath.PathData;
        // Start of the figure still open, used to add an explicit edge back to it; cleared when a
        // CloseSubpath flag finishes the figure.
        PointF? figureStart = null;

        // Both arrays are bounded because the index is advanced inside the loop for curves.
        for (int i = 0; i < data.Points.Length && i < data.Types.Length; i++)
        {
            var type = (PathPointType)data.Types[i];
            var point = data.Points[i];

            // Bezier is tested first because its type value 3 contains the Line bit 1, so a Bezier
            // point would also pass the Line test.
            if (IsPointType(type, PathPointType.Bezier))
            {
                // The Bezier point at i is the first control and the next point follows; if a
                // third point is also typed Bezier the run is a cubic ending on it, otherwise the
                // two points form a quadratic with the second as its end.
                var control = data.Points[++i];

                if (data.Types.Length > i + 1 && IsPointType((PathPointType)data.Types[i + 1], PathPointType.Bezier))
                {
                    var end = data.Points[++i];
                    builder.CubicTo(point.ToVector2(), control.ToVector2(), end.ToVector2(), true, false);
                }
                else
                {
                    builder.QuadTo(point.ToVector2(), control.ToVector2(), true, false);
                }

                // The closing flag is set on the last point of the curve.
                if (i < data.Types.Length)
                {
                    // Without re-reading the type from the last consumed point, a subpath ending
                    // with a curve would never see its CloseSubpath bit.
                    type = (PathPointType)data.Types[i];
                }
            }
            else if (IsPointType(type, PathPointType.Line))
            {
                builder.LineTo(point.ToVector2(), true, false);
            }

            // On close, an explicit line back to the figure's start is recorded before Close marks
            // the figure closed, so the closing edge exists as a real segment.
            if (IsPointType(type, PathPointType.CloseSubpath))
            {
                if (figureStart.HasValue)
                {
                    builder.LineTo(figureStart.Value.ToVector2(), true, false);
                }

                builder.Close();
                figureStart = null;
            }

            // Start has the value 0, so it is compared exactly; IsPointType with a zero flag would
            // be true for every type. An earlier figure that was never closed first gets a line
            // back to its own start, then a new filled, open figure begins.
            if (type == PathPointType.Start)
            {
                if (figureStart.HasValue)
                {
                    builder.LineTo(figureStart.Value.ToVector2(), true, false);
                }

                builder.MoveTo(point.ToVector2(), true, false);
                figureStart = point;
            }
        }

        return builder.Build();
    }

    /// <summary>
    /// True when every bit of flag is set in type. Example: a Bezier point carrying CloseSubpath
    /// has type 0x83, which passes the Bezier, Line and CloseSubpath tests.
    /// </summary>
    private static bool IsPointType(PathPointType type, PathPointType flag)
    {
        return (type & flag) == flag;
    }

    public IArgumentSet ToPathGeometry(bool applyTransform)
    {
        // Uses the identity matrix and a tolerance of 1.
        return ToPathGeometry(Matrix3x2.Identity, applyTransform, 1f);
    }

    /// <summary>
    /// The matrix is combined with the path transform only when applyTransform is set; with
    /// applyTransform false it is not used at all.
    /// </summary>
    public IArgumentSet ToPathGeometry(Matrix3x2 matrix, bool applyTransform, float tolerance)
    {
        using var builder = new GeometryBuilder();

        if (applyTransform)
        {
            builder.SetTransform(GetTransform() * matrix);
        }

        // The fill rule is passed by its numeric value.
        builder.SetFillRule((FillRule)GetFillRule());
        builder.SetTolerance(tolerance);

        bool isClosed = false;

        using (var enumerator = GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                var segment = enumerator.Current;

                switch (segment.GetKind())
                {
                    case SegmentKind.Figure:
                        // As in the GraphicsPath conversion, a figure's close is deferred until
                        // the next figure or the end of the loop.
                        if (isClosed)
                        {
                            builder.CloseFigure();
                        }

                        var figure = (FigureSegment)segment;
                        builder.BeginFigure((Argument)figure.GetStart());
                        isClosed = figure.IsClosed();
                        break;

                    case SegmentKind.Line:
                        var line = (LineSegment2)segment;
                        builder.LineTo((Argument)line.GetPoint());
                        break;

                    case SegmentKind.QuadraticBezier:
                        var quadratic = (QuadraticSegment)segment;
                        builder.QuadTo(quadratic.GetControl(), quadratic.GetEnd());
                        break;

                    case SegmentKind.Bezier:
                        var bezier = (CubicSegment)segment;
                        builder.CubicTo(bezier.GetControl1(), bezier.GetControl2(), bezier.GetEnd());
                        break;

                    case SegmentKind.Arc:
                        var arc = (ArcSegment2)segment;
                        // Arcs become cubics measured from the builder's own current point, since
                        // GeometryBuilder receives no arc calls.
                        var flattener = arc.Flatten(builder.GetCurrentPoint());

                        while (flattener.MoveNext())
                        {
                            var arcBezier = flattener.Current;
                            builder.CubicTo(arcBezier.GetControl1(), arcBezier.GetControl2(), arcBezier.GetEnd());
                        }

                        break;
                }
            }
        }

        if (isClosed)
        {
            builder.CloseFigure();
        }

        return builder.Build();
    }

    public static VectorPath FromPathGeometry(IArgumentSet source)
    {
        // A null source gives null; otherwise the source writes itself into a fresh recorder and
        // decides which builder calls are made.
        if (source == null)
        {
            return null;
        }

        var builder = new VectorPath().CreateBuilder();
        source.WriteTo(builder);
        return builder.Build();
    }

    public bool IsEmpty()
    {
        // Figure entries count too, so a path holding only a MoveTo is not empty.
        return segmentCount == 0;
    }

    public Matrix3x2 GetTransform()
    {
        return transform;
    }

    private void SetTransform(Matrix3x2 value)
    {
        transform = value;
    }

    public PointEffect GetFillRule()
    {
        return fillRule;
    }

    private void SetFillRule(PointEffect value)
    {
        fillRule = value;
    }

    public JoinMode GetJoinMode()
    {
        return joinMode;
    }

    private void SetJoinMode(JoinMode value)
    {
        joinMode = value;
    }

    internal bool GetForceClosed()
    {
        return forceClosed;
    }

    internal void SetForceClosed(bool value)
    {
        forceClosed = value;
    }

    public PathBuilder CreateBuilder()
    {
        // The recorder writes into this same instance on Build, replacing its arrays, fill rule,
        // join mode and transform, so building through it changes this path in place.
        return new PathRecorder(this);
    }

    public PathEnumerator GetEnumerator()
    {
        // Returns the struct enumerator so foreach over a VectorPath avoids boxing; the two
        // interface implementations below box it.
        return new PathEnumerator(this);
    }

    IEnumerator<PathSegment2> IEnumerable<PathSegment2>.GetEnumerator()
    {
        return GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    internal int GetSegmentCount()
    {
        return segmentCount;
    }

    internal int GetPointCount()
    {
        return pointCount;
    }

    /// <summary>
    /// Returns the raw entry with the flag bits still set; callers mask with KindMask when they
    /// need the kind alone.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal SegmentKind this[int index] => segmentKinds[index];

    internal Vector2 GetPoint(int index)
    {
        return points[index];
    }

    public Bounds GetCachedBounds()
    {
        // Transformed bounds are computed once and kept until a WithTransform copy resets them.
        if (!cachedBounds.HasValue)
        {
            cachedBounds = ComputeBounds(true);
        }

        return cachedBounds.GetValueOrDefault();
    }

    public Bounds GetBounds(bool applyTransform)
    {
        // Untransformed bounds are recomputed on every call; only transformed bounds are cached.
        if (!applyTransform)
        {
            return ComputeBounds(false);
        }

        return GetCachedBounds();
    }

    /// <summary>
    /// Feeds every segment into a BoundsBuilder, wrapping it in a TransformingBuilder when the
    /// transform is not identity, so points are transformed before they are measured; curves add
    /// their extreme points rather than their control points.
    /// </summary>
    private Bounds ComputeBounds(bool applyTransform)
    {
        if (IsEmpty())
        {
            return Bounds.Empty;
        }

        var boundsBuilder = new BoundsBuilder();

        if (applyTransform)
        {
            boundsBuilder.WrapTransforming(GetTransform()).AppendPath(this);
        }
        else
        {
            boundsBuilder.AppendPath(this);
        }

        return boundsBuilder.GetRectangle();
    }

    private Bounds GetBounds(bool applyTransform, Bounds untransformedBounds)
    {
        // Lets a caller that already holds untransformed bounds skip recomputing them; an empty
        // value counts as not supplied.
        if (!applyTransform && !untransformedBounds.IsEmpty())
        {
            return untransformedBounds;
        }

        return GetBounds(applyTransform);
    }

    public Bounds GetStrokeBounds(in Pen2 pen, bool applyTransform, double miterLimit)
    {
        return GetStrokeBounds(in pen, applyTransform, Bounds.Empty, miterLimit);
    }

    /// <summary>
    /// Chooses the cheapest method that fits. No stroke or an invisible pen gives the plain bounds;
    /// round caps with round joins inflate them by half the thickness; a path of only horizontal
    /// and vertical lines uses TryGetAxisAlignedStrokeBounds; everything else, including paths that
    /// mix stroked and unstroked segments, goes to StrokeBoundsCalculator.
    /// </summary>
    internal Bounds GetStrokeBounds(in Pen2 pen, bool applyTransform, Bounds untransformedBounds, double miterLimit)
    {
        if (IsEmpty())
        {
            return Bounds.Empty;
        }

        // Only the stroke answer is used; isStroked is null when stroked and unstroked items are
        // mixed.
        CountFlags(out _, out bool? isStroked);

        Bounds result;

        if (isStroked == false || pen.IsInvisible())
        {
            result = GetBounds(applyTransform, untransformedBounds);
        }
        else if (isStroked == true)
        {
            // With round caps and round joins the stroke reaches half the thickness from the path
            // and no further, so inflating the geometry bounds by that amount is enough; a
            // thickness of 4 inflates by 2.
            if (pen.GetLineCap() == RoundMode.Round && pen.GetLineJoin() == JoinStyle.Round)
            {
                result = GetBounds(applyTransform, untransformedBounds);

                if (!result.IsEmpty())
                {
                    result = Bounds.Inflate(result, pen.GetThickness() / 2d);
                }
            }
            else if (!TryGetAxisAlignedStrokeBounds(in pen, applyTransform, out result))
            {
                result = StrokeBoundsCalculator.Calculate(this, applyTransform, in pen, miterLimit, 2, true);
            }
        }
        else
        {
            result = StrokeBoundsCalculator.Calculate(this, applyTransform, in pen, miterLimit, 2, true);
        }

        return result;
    }

    public bool TryGetRectangle(out Bounds rectangle)
    {
        // Recognises an axis-aligned rectangle in one of two forms: a closed figure with three
        // lines and an implied closing edge, or an open figure of four lines whose last returns to
        // the start.
        rectangle = default;

        bool hasClosingLine = false;

        // The assignment runs only when the count is not 4, so hasClosingLine is true exactly for
        // the five-segment form.
        if (segmentCount == 4 || (hasClosingLine = segmentCount == 5))
        {
            Vector2 start, second, third, fourth;

            using (var enumerator = GetEnumerator())
            {
                if (!enumerator.MoveNext() || enumerator.Current.GetKind() != SegmentKind.Figure)
                {
                    return false;
                }

                var figure = (FigureSegment)enumerator.Current;
                start = figure.GetStart();
                bool isClosed = figure.IsClosed();

                if (!enumerator.MoveNext() || enumerator.Current.GetKind() != SegmentKind.Line)
                {
                    return false;
                }

                second = ((LineSegment2)enumerator.Current).GetPoint();

                if (!enumerator.MoveNext() || enumerator.Current.GetKind() != SegmentKind.Line)
                {
                    return false;
                }

                third = ((LineSegment2)enumerator.Current).GetPoint();

                if (!enumerator.MoveNext() || enumerator.Current.GetKind() != SegmentKind.Line)
                {
                    return false;
                }

                fourth = ((LineSegment2)enumerator.Current).GetPoint();

                if (hasClosingLine)
                {
                    if (!enumerator.MoveNext() || enumerator.Current.GetKind() != SegmentKind.Line)
                    {
                        return false;
                    }

                    // The five-segment form must be open and end exactly on its start; a closed
                    // figure with an explicit return edge is rejected, as is a four-segment figure
                    // that is not closed.
                    if (isClosed || ((LineSegment2)enumerator.Current).GetPoint() != start)
                    {
                        return false;
                    }
                }
                else if (!isClosed)
                {
                    return false;
                }
            }

            // A first edge along X is checked here. Example: (0,0), (10,0), (10,5), (0,5) gives X
            // 0, Y 0, width 10 and height 5.
            if (start.Y == second.Y)
            {
                if (third.Y == fourth.Y && start.X == fourth.X && second.X == third.X)
                {
                    rectangle = new Bounds(Math.Min(start.X, second.X), Math.Min(start.Y, fourth.Y), Math.Abs(second.X - start.X), Math.Abs(fourth.Y - start.Y));
                    return true;
                }
            }
            else if (start.X == second.X && third.X == fourth.X && start.Y == fourth.Y && second.Y == third.Y)
            {
                // A first edge along Y. Example: (0,0), (0,5), (10,5), (10,0) gives X 0, Y 0,
                // width 10 and height 5, because the minimum and the absolute difference make the
                // result independent of direction.
                rectangle = new Bounds(Math.Min(start.X, fourth.X), Math.Min(start.Y, second.Y), Math.Abs(fourth.X - start.X), Math.Abs(second.Y - start.Y));
                return true;
            }
        }

        return false;
    }

    public VectorPath Outline(bool applyTransform, float maxX, float maxY)
    {
        // Outlining runs in PathOutliner, which writes into a fresh recorder whose built path is
        // returned as a new instance.
        return PathOutliner.Outline(this, new VectorPath().CreateBuilder(), applyTransform, maxX, maxY).Build();
    }

    /// <summary>
    /// Computes exact stroke bounds for paths made only of horizontal and vertical lines. It
    /// returns false as soon as it meets a curve, a diagonal line, a closed figure whose last line
    /// does not return to its start, or, with applyTransform set, a non-identity transform. Extents
    /// are gathered into min and max and then inflated by half the thickness; flat caps on open
    /// figures first pull each free end inward by half the thickness, so the later inflation
    /// cancels along the line's own axis.
    /// </summary>
    private bool TryGetAxisAlignedStrokeBounds(in Pen2 pen, bool applyTransform, out Bounds bounds)
    {
        if (applyTransform)
        {
            if (!GetTransform().IsIdentity)
            {
                bounds = Bounds.Empty;
                return false;
            }
        }

        bool isFlatCap = pen.GetLineCap() == RoundMode.Flat;
        bool isOpen = false;
        // True for the first line of a figure, whose start point has not yet been added to the
        // extents.
        bool isFirstLine = false;

        // Start at opposite extremes so that the first value given to Extend sets both min and
        // max.
        double minX = double.MaxValue;
        double minY = double.MaxValue;
        double maxX = double.MinValue;
        double maxY = double.MinValue;

        double halfThickness = pen.GetThickness() / 2d;

        Vector2 figureStart = default;
        Vector2 previous = default;

        // IsFigureBoundary is true when the line just read is the last segment of its figure,
        // because the enumerator's index already points one past it.
        var enumerator = GetEnumerator();

        while (enumerator.MoveNext())
        {
            switch (enumerator.Current.GetKind())
            {
                case SegmentKind.Figure:
                    var figure = (FigureSegment)enumerator.Current;
                    isOpen = !figure.IsClosed();
                    previous = figureStart = figure.GetStart();
                    isFirstLine = true;
                    break;

                case SegmentKind.Line:
                    var current = ((LineSegment2)enumerator.Current).GetPoint();

                    // Horizontal line: its Y is added from the start point once per figure, since
                    // every later point of a connected run has already been added, and X comes
                    // from both ends.
                    if (previous.Y == current.Y)
                    {
                        if (isFirstLine)
                        {
                            Extend(previous.Y, ref minY, ref maxY);
                        }

                        if (isOpen)
                        {
                            if (isFlatCap)
                            {
                                if (isFirstLine)
                                {
                                    // Example: open line (0,0) to (10,0), thickness 2, flat cap:
                                    // the start X is pushed to 1 and the end X to 9 while Y stays
                                    // 0; inflating by 1 gives X 0 to 10 and Y -1 to 1, so the flat
                                    // ends do not overhang.
                                    Extend(previous.X + (current.X - previous.X >= 0f ? halfThickness : -halfThickness), ref minX, ref maxX);
                                }
                                else
                                {
                                    Extend(previous.X, ref minX, ref maxX);
                                }

                                // Only the figure's last line has a free end; inner corners keep
                                // the exact point.
                                if (enumerator.IsFigureBoundary())
                                {
                                    Extend(current.X + (previous.X - current.X <= 0f ? -halfThickness : halfThickness), ref minX, ref maxX);
                                }
                                else
                                {
                                    Extend(current.X, ref minX, ref maxX);
                                }
                            }
                            else
                            {
                                // Round and square caps reach half the thickness past each end,
                                // which the final inflation already covers.
                                if (isFirstLine)
                                {
                                    Extend(previous.X, ref minX, ref maxX);
                                }

                                Extend(current.X, ref minX, ref maxX);
                            }
                        }
                        else
                        {
                            // Closed figures have no caps, but one is accepted only when its last
                            // line ends on the figure start, so no implicit diagonal closing edge
                            // goes unmeasured.
                            if (enumerator.IsFigureBoundary())
                            {
                                if (current.X != figureStart.X || current.Y != figureStart.Y)
                                {
                                    bounds = Bounds.Empty;
                                    return false;
                                }
                            }

                            if (isFirstLine)
                            {
                                Extend(previous.X, ref minX, ref maxX);
                            }

                            Extend(current.X, ref minX, ref maxX);
                        }
                    }
                    else if (previous.X == current.X)
                    {
                        // Vertical line: the same rules as the horizontal branch with the axes
                        // swapped.
                        if (isFirstLine)
                        {
                            Extend(previous.X, ref minX, ref maxX);
                        }

                        if (isOpen)
                        {
                            if (isFlatCap)
                            {
                                if (isFirstLine)
                                {
                                    Extend(previous.Y + (current.Y - previous.Y >= 0f ? halfThickness : -halfThickness), ref minY, ref maxY);
                                }
                                else
                                {
                                    Extend(previous.Y, ref minY, ref maxY);
                                }

                                if (enumerator.IsFigureBoundary())
                                {
                                    Extend(current.Y + (previous.Y - current.Y <= 0f ? -halfThickness : halfThickness), ref minY, ref maxY);
                                }
                                else
                                {
                                    Extend(current.Y, ref minY, ref maxY);
                                }
                            }
                            else
                            {
                                if (isFirstLine)
                                {
                                    Extend(previous.Y, ref minY, ref maxY);
                                }

                                Extend(current.Y, ref minY, ref maxY);
                            }
                        }
                        else
                        {
                            if (enumerator.IsFigureBoundary())
                            {
                                if (current.X != figureStart.X || current.Y != figureStart.Y)
                                {
                                    bounds = Bounds.Empty;
                                    return false;
                                }
                            }

                            if (isFirstLine)
                            {
                                Extend(previous.Y, ref minY, ref maxY);
                            }

                            Extend(current.Y, ref minY, ref maxY);
                        }
                    }
                    else
                    {
                        // A line that is neither horizontal nor vertical makes the shortcut give
                        // up.
                        bounds = Bounds.Empty;
                        return false;
                    }

                    isFirstLine = false;
                    previous = current;
                    break;

                default:
                    // Quadratic, cubic and arc segments are not handled by this shortcut.
                    bounds = Bounds.Empty;
                    return false;
            }
        }

        // Example: a closed square (0,0), (10,0), (10,10), (0,10) back to (0,0) with thickness 2
        // gathers 0 to 10 on both axes, then inflates to -1 to 11.
        bounds = new Bounds(minX, minY, maxX - minX, maxY - minY);
        bounds = Bounds.Inflate(bounds, halfThickness);

        return true;
    }

    /// <summary>
    /// Widens the range from min to max to include value. Both tests run, so the first call on the
    /// inverted starting range sets both ends.
    /// </summary>
    private static void Extend(double value, ref double min, ref double max)
    {
        if (value < min)
        {
            min = value;
        }

        if (value > max)
        {
            max = value;
        }
    }

    /// <summary>
    /// An identity matrix returns this same instance. Otherwise the result is a shallow copy
    /// sharing segmentKinds and points, carrying the current transform combined with matrix by
    /// GeometryExtensions.Prepend and having its cached bounds cleared.
    /// </summary>
    public VectorPath WithTransform(Matrix3x2 matrix)
    {
        if (matrix.IsIdentity)
        {
            return this;
        }

        var current = GetTransform();
        GeometryExtensions.Prepend(ref matrix, in current);

        var result = (VectorPath)MemberwiseClone();
        result.SetTransform(matrix);
        result.cachedBounds = default;

        return result;
    }

    /// <summary>
    /// A shallow copy sharing the arrays; cached bounds are kept because the fill rule does not
    /// change the outline.
    /// </summary>
    public VectorPath WithFillRule(PointEffect value)
    {
        if (value == GetFillRule())
        {
            return this;
        }

        var result = (VectorPath)MemberwiseClone();
        result.SetFillRule(value);

        return result;
    }

    /// <summary>
    /// Classifies the path in one pass. A Figure entry counts as filled or unfilled, and a closed
    /// figure also counts as one stroked item; each drawing segment counts as stroked or unstroked.
    /// Example: one closed filled figure of three unstroked lines gives filledFigures 1,
    /// strokedCount 1 and unstrokedCount 3, so isFilled is true and isStroked is null.
    /// </summary>
    internal void CountFlags(out bool? isFilled, out bool? isStroked)
    {
        int filledFigures = 0;
        int unfilledFigures = 0;
        int strokedCount = 0;
        int unstrokedCount = 0;

        using (var enumerator = GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                var segment = enumerator.Current;

                if (segment.GetKind() == SegmentKind.Figure)
                {
                    var figure = (FigureSegment)segment;

                    if (figure.IsFilled())
                    {
                        filledFigures++;
                    }
                    else
                    {
                        unfilledFigures++;
                    }

                    if (figure.IsClosed())
                    {
                        strokedCount++;
                    }
                }
                else if (segment.IsStroked())
                {
                    strokedCount++;
                }
                else
                {
                    unstrokedCount++;
                }
            }
        }

        // Both filled and unfilled figures give no definite answer.
        if (filledFigures > 0 && unfilledFigures > 0)
        {
            isFilled = null;
        }
        else if (filledFigures > 0)
        {
            isFilled = true;
        }
        else
        {
            isFilled = false;
        }

        // Null means mixed; false covers both all-unstroked segments and a path with no drawing
        // segments or closed figures at all.
        if (strokedCount > 0 && unstrokedCount > 0)
        {
            isStroked = null;
            return;
        }

        if (strokedCount > 0)
        {
            isStroked = true;
            return;
        }

        isStroked = false;
    }

    public static VectorPath Combine(VectorPath path, VectorPath clip, BooleanOp operation, Matrix3x2 transform, double tolerance)
    {
        // The whole boolean operation runs in PathCombiner.
        return PathCombiner.Combine(path, clip, operation, transform, tolerance, 2);
    }

    /// <summary>
    /// SkiaSharp has quadratic and endpoint-arc calls, so quadratics and arcs are passed through
    /// natively instead of being raised or flattened as in the GDI+ conversion.
    /// </summary>
    public SKPath ToSKPath(bool applyTransform)
    {
        using var builder = new SKPathBuilder();

        // Nonzero becomes Winding and any other rule EvenOdd.
        builder.FillType = GetFillRule() == PointEffect.Nonzero ? SKPathFillType.Winding : SKPathFillType.EvenOdd;

        bool isClosed = false;

        using (var enumerator = GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                var segment = enumerator.Current;

                switch (segment.GetKind())
                {
                    case SegmentKind.Figure:
                        if (isClosed)
                        {
                            builder.Close();
                        }

                        var figure = (FigureSegment)segment;
                        builder.MoveTo(GeometryExtensions.ToSKPoint(figure.GetStart()));
                        isClosed = figure.IsClosed();
                        break;

                    case SegmentKind.Line:
                        var line = (LineSegment2)segment;
                        builder.LineTo(GeometryExtensions.ToSKPoint(line.GetPoint()));
                        break;

                    case SegmentKind.QuadraticBezier:
                        var quadratic = (QuadraticSegment)segment;
                        builder.QuadTo(GeometryExtensions.ToSKPoint(quadratic.GetControl()), GeometryExtensions.ToSKPoint(quadratic.GetEnd()));
                        break;

                    case SegmentKind.Bezier:
                        var bezier = (CubicSegment)segment;
                        builder.CubicTo(GeometryExtensions.ToSKPoint(bezier.GetControl1()), GeometryExtensions.ToSKPoint(bezier.GetControl2()), GeometryExtensions.ToSKPoint(bezier.GetEnd()));
                        break;

                    case SegmentKind.Arc:
                        var arc = (ArcSegment2)segment;
                        // Radii, rotation in degrees, large-arc choice, sweep direction and end
                        // point map one to one onto SkiaSharp's endpoint arc parameters.
                        builder.ArcTo(
                            ((SKSize)arc.GetRadii()).ToPoint(),
                            (float)arc.GetRotationAngle(),
                            arc.IsLargeArc() ? SKPathArcSize.Large : SKPathArcSize.Small,
                            arc.IsClockwise() ? SKPathDirection.Clockwise : SKPathDirection.CounterClockwise,
                            GeometryExtensions.ToSKPoint(arc.GetEndPoint()));
                        break;
                }
            }
        }

        if (isClosed)
        {
            builder.Close();
        }

        // The transform is applied to the finished path, not to each point as it is added.
        var result = builder.Snapshot();

        if (applyTransform)
        {
            var pathTransform = GetTransform();
            var matrix = GeometryExtensions.ToSKMatrix(in pathTransform);
            result.Transform(in matrix);
        }

        return result;
    }

    public static implicit operator SKPath(VectorPath path)
    {
        // Null stays null; the transform is always applied.
        return path?.ToSKPath(true);
    }

    /// <summary>
    /// Rebuilds a path from SkiaSharp's raw verbs. For Line, Quad and Cubic the raw iterator
    /// repeats the current point in verbPoints[0], so new points start at index 1, while a Move
    /// carries its point at index 0; four slots fit the largest verb, a cubic.
    /// </summary>
    public static implicit operator VectorPath(SKPath skPath)
    {
        if (skPath is null)
        {
            return null;
        }

        var builder = new VectorPath().CreateBuilder();
        builder.SetFillRule(skPath.FillType == SKPathFillType.Winding ? PointEffect.Nonzero : PointEffect.EvenOdd);

        var verbPoints = new SKPoint[4];
        SKPathVerb verb;

        using (var iterator = skPath.CreateRawIterator())
        {
            while ((verb = iterator.Next(verbPoints)) != SKPathVerb.Done)
            {
                switch (verb)
                {
                    case SKPathVerb.Move:
                        // Each Move starts a filled, open figure; a later Close verb marks it
                        // closed.
                        builder.MoveTo(GeometryExtensions.ToVector2(in verbPoints[0]), true, false);
                        break;
                    case SKPathVerb.Line:
                        builder.LineTo(GeometryExtensions.ToVector2(in verbPoints[1]), true, false);
                        break;
                    case SKPathVerb.Quad:
                        builder.QuadTo(GeometryExtensions.ToVector2(in verbPoints[1]), GeometryExtensions.ToVector2(in verbPoints[2]), true, false);
                        break;
                    // A conic keeps its control and end point but its weight is not carried over,
                    // so it is recorded as a plain quadratic.
                    case SKPathVerb.Conic:
                        builder.QuadTo(GeometryExtensions.ToVector2(in verbPoints[1]), GeometryExtensions.ToVector2(in verbPoints[2]), true, false);
                        break;
                    case SKPathVerb.Cubic:
                        builder.CubicTo(GeometryExtensions.ToVector2(in verbPoints[1]), GeometryExtensions.ToVector2(in verbPoints[2]), GeometryExtensions.ToVector2(in verbPoints[3]), true, false);
                        break;
                    case SKPathVerb.Close:
                        builder.Close();
                        break;
                }
            }
        }

        return builder.Build();
    }

    /// <summary>
    /// Writes the segments into a WPF StreamGeometry, returning false at the first unfilled figure,
    /// unstroked segment or smooth-joined segment; in either case the using block disposes the
    /// context.
    /// </summary>
    private bool TryFillStreamGeometry(System.Windows.Media.StreamGeometry streamGeometry)
    {
        using (var context = streamGeometry.Open())
        {
            using (var enumerator = GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    var segment = enumerator.Current;

                    switch (segment.GetKind())
                    {
                        case SegmentKind.Figure:
                            var figure = (FigureSegment)segment;

                            if (!figure.IsFilled())
                            {
                                return false;
                            }

                            // The check above means figures reach this call only when filled.
                            context.BeginFigure(GeometryExtensions.ToWpfPoint(figure.GetStart()), figure.IsFilled(), figure.IsClosed());
                            break;

                        case SegmentKind.Line:
                            var line = (LineSegment2)segment;

                            if (!line.IsStroked() || line.IsSmoothJoin())
                            {
                                return false;
                            }

                            context.LineTo(GeometryExtensions.ToWpfPoint(line.GetPoint()), line.IsStroked(), line.IsSmoothJoin());
                            break;

                        case SegmentKind.QuadraticBezier:
                            var quadratic = (QuadraticSegment)segment;

                            if (!quadratic.IsStroked() || quadratic.IsSmoothJoin())
                            {
                                return false;
                            }

                            context.QuadraticBezierTo(GeometryExtensions.ToWpfPoint(quadratic.GetControl()), GeometryExtensions.ToWpfPoint(quadratic.GetEnd()), quadratic.IsStroked(), quadratic.IsSmoothJoin());
                            break;

                        case SegmentKind.Bezier:
                            var bezier = (CubicSegment)segment;

                            if (!bezier.IsStroked() || bezier.IsSmoothJoin())
                            {
                                return false;
                            }

                            context.BezierTo(GeometryExtensions.ToWpfPoint(bezier.GetControl1()), GeometryExtensions.ToWpfPoint(bezier.GetControl2()), GeometryExtensions.ToWpfPoint(bezier.GetEnd()), bezier.IsStroked(), bezier.IsSmoothJoin());
                            break;

                        case SegmentKind.Arc:
                            var arc = (ArcSegment2)segment;

                            if (!arc.IsStroked() || arc.IsSmoothJoin())
                            {
                                return false;
                            }

                            context.ArcTo(
                                GeometryExtensions.ToWpfPoint(arc.GetEndPoint()),
                                (System.Windows.Size)arc.GetRadii(),
                                arc.GetRotationAngle(),
                                arc.IsLargeArc(),
                                arc.IsClockwise() ? System.Windows.Media.SweepDirection.Clockwise : System.Windows.Media.SweepDirection.Counterclockwise,
                                arc.IsStroked(),
                                arc.IsSmoothJoin());
                            break;
                    }
                }
            }
        }

        return true;
    }

    public static implicit operator System.Windows.Media.Geometry(VectorPath path)
    {
        // Null stays null; otherwise the conversion goes through ToWpfGeometry.
        if (path == null)
        {
            return null;
        }

        return path.ToWpfGeometry(true, false);
    }

    /// <summary>
    /// LineGeometry, EllipseGeometry and RectangleGeometry are rebuilt from their parameters with
    /// the builder's shape helpers. Any other geometry is turned into a PathGeometry, by WPF if
    /// needed, and copied figure by figure. Each branch takes over the geometry's Transform through
    /// GeometryExtensions.FromWpfTransform.
    /// </summary>
    public static implicit operator VectorPath(System.Windows.Media.Geometry geometry)
    {
        if (geometry is null)
        {
            return null;
        }

        var builder = new VectorPath().CreateBuilder();

        switch (geometry)
        {
            case System.Windows.Media.LineGeometry lineGeometry:
                // A line becomes an unfilled, open figure holding one stroked line.
                builder.SetTransform(GeometryExtensions.FromWpfTransform(lineGeometry.Transform))
                    .AddLineFrom(GeometryExtensions.ToVector2(lineGeometry.StartPoint), GeometryExtensions.ToVector2(lineGeometry.EndPoint));
                break;

            case System.Windows.Media.EllipseGeometry ellipseGeometry:
                // An ellipse becomes a filled, closed figure of four smooth cubics.
                builder.SetTransform(GeometryExtensions.FromWpfTransform(ellipseGeometry.Transform))
                    .AddEllipse(GeometryExtensions.ToVector2(ellipseGeometry.Center), new DoubleSize(ellipseGeometry.RadiusX, ellipseGeometry.RadiusY), true, true);
                break;

            case System.Windows.Media.RectangleGeometry rectangleGeometry:
                // A zero radius in either direction falls back to a plain rectangle inside
                // AddRoundedRect.
                builder.SetTransform(GeometryExtensions.FromWpfTransform(rectangleGeometry.Transform))
                    .AddRoundedRect((Bounds)rectangleGeometry.Rect, new DoubleSize(rectangleGeometry.RadiusX, rectangleGeometry.RadiusY), true, true);
                break;

            default:
                // Only this branch sets a fill rule; the simple shapes above leave the recorder's
                // default.
                var pathGeometry = geometry as System.Windows.Media.PathGeometry ?? System.Windows.Media.PathGeometry.CreateFromGeometry(geometry);

                builder.SetTransform(GeometryExtensions.FromWpfTransform(pathGeometry.Transform))
                    .SetFillRule(pathGeometry.FillRule == System.Windows.Media.FillRule.Nonzero ? PointEffect.Nonzero : PointEffect.EvenOdd);

                foreach (System.Windows.Media.PathFigure figure in pathGeometry.Figures)
                {
                    // WPF's filled and closed flags go straight into the Figure entry.
                    builder.MoveTo(GeometryExtensions.ToVector2(figure.StartPoint), figure.IsFilled, figure.IsClosed);

                    foreach (System.Windows.Media.PathSegment segment in figure.Segments)
                    {
                        switch (segment)
                        {
                            case System.Windows.Media.LineSegment lineSegment:
                                builder.LineTo(GeometryExtensions.ToVector2(lineSegment.Point), lineSegment.IsStroked, lineSegment.IsSmoothJoin);
                                continue;

                            case System.Windows.Media.QuadraticBezierSegment quadraticSegment:
                                builder.QuadTo(GeometryExtensions.ToVector2(quadraticSegment.Point1), GeometryExtensions.ToVector2(quadraticSegment.Point2), quadraticSegment.IsStroked, quadraticSegment.IsSmoothJoin);
                                continue;

                            case System.Windows.Media.BezierSegment bezierSegment:
                                builder.CubicTo(GeometryExtensions.ToVector2(bezierSegment.Point1), GeometryExtensions.ToVector2(bezierSegment.Point2), GeometryExtensions.ToVector2(bezierSegment.Point3), bezierSegment.IsStroked, bezierSegment.IsSmoothJoin);
                                continue;

                            case System.Windows.Media.ArcSegment arcSegment:
                                builder.ArcTo((DoubleSize)arcSegment.Size, GeometryExtensions.ToVector2(arcSegment.Point), arcSegment.SweepDirection == System.Windows.Media.SweepDirection.Clockwise, arcSegment.IsLargeArc, arcSegment.RotationAngle, arcSegment.IsStroked, arcSegment.IsSmoothJoin);
                                continue;

                            case System.Windows.Media.PolyLineSegment polyLineSegment:
                                // The poly segments pass a lazily projected sequence plus the
                                // point count, which the recorder uses to size its arrays before
                                // reading.
                                builder.PolyLineTo(polyLineSegment.Points.Select(point => GeometryExtensions.ToVector2(in point)), polyLineSegment.Points.Count, polyLineSegment.IsStroked, polyLineSegment.IsSmoothJoin);
                                continue;

                            case System.Windows.Media.PolyQuadraticBezierSegment polyQuadraticSegment:
                                builder.PolyQuadTo(polyQuadraticSegment.Points.Select(point => GeometryExtensions.ToVector2(in point)), polyQuadraticSegment.Points.Count, polyQuadraticSegment.IsStroked, polyQuadraticSegment.IsSmoothJoin);
                                continue;

                            case System.Windows.Media.PolyBezierSegment polyBezierSegment:
                                builder.PolyCubicTo(polyBezierSegment.Points.Select(point => GeometryExtensions.ToVector2(in point)), polyBezierSegment.Points.Count, polyBezierSegment.IsStroked, polyBezierSegment.IsSmoothJoin);
                                continue;
                        }
                    }
                }

                break;
        }

        return builder.Build();
    }

    /// <summary>
    /// Walks segmentKinds and points in step: segmentIndex is the next kind to read and pointIndex
    /// the first point of that segment, advanced by the kind's point count after each read. As a
    /// mutable struct it must be held in a variable, or passed by ref as CopyFigure takes it, for
    /// its position to carry over between calls.
    /// </summary>
    public struct PathEnumerator : IEnumerator<PathSegment2>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly VectorPath path;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int segmentIndex;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int pointIndex;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PathSegment2 current;

        internal PathEnumerator(VectorPath path)
        {
            this.path = path;
            segmentIndex = 0;
            pointIndex = 0;
            current = default;
        }

        public readonly PathSegment2 Current => current;

        private void SetCurrent(PathSegment2 value)
        {
            current = value;
        }

        /// <summary>
        /// Example: kinds Figure, Line, Bezier start their segments at point offsets 0, 1 and 2,
        /// and pointIndex ends at 5.
        /// </summary>
        public bool MoveNext()
        {
            if (segmentIndex < path.GetSegmentCount())
            {
                SetCurrent(new PathSegment2(path, pointIndex, path[segmentIndex]));
                segmentIndex++;
                pointIndex += PathSegment2.CountPointsFor(Current.GetKind());
                return true;
            }

            // After the end, Current is default, whose kind is 0; AdvanceToNextFigure and
            // AppendFigures rely on that to stop.
            SetCurrent(default);
            return false;
        }

        public void Reset()
        {
            segmentIndex = 0;
            pointIndex = 0;
            SetCurrent(default);
        }

        public void Dispose()
        {
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        object IEnumerator.Current => Current;

        public bool IsFigureBoundary()
        {
            // Looks at the entry after Current, since segmentIndex already points there: true when
            // Current is the last segment of the path or the next entry starts a new figure.
            return segmentIndex >= path.GetSegmentCount() || (path[segmentIndex] & KindMask) == SegmentKind.Figure;
        }

        /// <summary>
        /// Skips drawing segments until the next Figure entry and returns true there. When the path
        /// ends first, Current becomes default with kind 0, which ends the inner loop, and the
        /// result is false.
        /// </summary>
        public bool AdvanceToNextFigure()
        {
            if (!MoveNext())
            {
                return false;
            }

            while (Current.GetKind() > SegmentKind.Figure)
            {
                MoveNext();
            }

            return Current.GetKind() == SegmentKind.Figure;
        }
    }

    /// <summary>
    /// A line's end point with its flags; its start is the previous segment's end.
    /// </summary>
    public readonly struct LineSegment2
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly Vector2 point;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly bool isStroked;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly bool isSmoothJoin;

        public LineSegment2(Vector2 point, bool isStroked = true, bool isSmoothJoin = false)
        {
            this.point = point;
            this.isStroked = isStroked;
            this.isSmoothJoin = isSmoothJoin;
        }

        public Vector2 GetPoint()
        {
            return point;
        }

        public bool IsStroked()
        {
            return isStroked;
        }

        public bool IsSmoothJoin()
        {
            return isSmoothJoin;
        }

        public override string ToString() => FormatWith(null, null);

        public string FormatWith(string format, IFormatProvider provider)
        {
            // Formats the end point with the given format and provider, then appends the flag text
            // from FormatFlags.
            return string.Format(provider, StringResources.GetString(1104276591), GetPoint().ToString(format, provider)) + PathSegment2.FormatFlags(IsStroked(), IsSmoothJoin());
        }
    }

    /// <summary>
    /// Base for builders that convert quadratic curves and arcs to cubic curves.
    /// </summary>
    public abstract class PathBuilderBase : PathBuilder
    {
        /// <summary>
        /// End of the last segment; derived builders must keep it current, because QuadTo and ArcTo
        /// below convert from it.
        /// </summary>
        protected Vector2 currentPoint;

        protected PathBuilderBase()
        {
        }

        public override PathBuilder QuadTo(Vector2 control, Vector2 end, bool isStroked = true, bool isSmoothJoin = false)
        {
            // Raises the quadratic to a cubic from currentPoint and hands it to the derived
            // CubicTo, so derived builders only handle cubics.
            var cubic = new QuadraticSegment(control, end, isStroked, isSmoothJoin).ToCubic(currentPoint);

            CubicTo(cubic.GetControl1(), cubic.GetControl2(), cubic.GetEnd(), cubic.IsStroked(), cubic.IsSmoothJoin());

            return this;
        }

        public override PathBuilder ArcTo(DoubleSize radii, Vector2 point, bool isClockwise = false, bool isLargeArc = false, double rotationAngle = 0d, bool isStroked = true, bool isSmoothJoin = false)
        {
            // A positive count replays the arc as cubics, zero draws a line to the end, and a
            // negative count (end equal to start) only moves currentPoint.
            var flattener = new ArcSegment2(radii, point, isClockwise, isLargeArc, rotationAngle, isStroked, isSmoothJoin).Flatten(currentPoint);

            if (flattener.GetSegmentCount() > 0)
            {
                while (flattener.MoveNext())
                {
                    var cubic = flattener.Current;

                    CubicTo(cubic.GetControl1(), cubic.GetControl2(), cubic.GetEnd(), cubic.IsStroked(), cubic.IsSmoothJoin());
                }
            }
            else if (flattener.GetSegmentCount() == 0)
            {
                LineTo(point, isStroked, isSmoothJoin);
            }
            else
            {
                currentPoint = point;
            }

            return this;
        }
    }

    /// <summary>
    /// A view into a path that holds the path, the segment's first point index and the raw kind;
    /// points are read only when it is cast to a typed segment.
    /// </summary>
    public readonly struct PathSegment2 : IFormattable
    {
        /// <summary>
        /// Point counts indexed by kind: 0 for no segment, 1 for Figure and Line, 2 for a
        /// quadratic, 3 for a cubic and 3 for an arc.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly int[] PointCounts = new int[] { 0, 1, 1, 2, 3, 3 };

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly VectorPath path;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly int pointIndex;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly SegmentKind rawKind;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly SegmentKind kind;

        internal PathSegment2(VectorPath path, int pointIndex, SegmentKind rawKind)
        {
            this.path = path;
            this.pointIndex = pointIndex;
            this.rawKind = rawKind;
            // The kind is kept with flags stripped; rawKind keeps the flag bits for IsStroked and
            // IsSmoothJoin.
            kind = this.rawKind & KindMask;
        }

        internal static int CountPointsFor(SegmentKind kind)
        {
            return PointCounts[(byte)kind];
        }

        public SegmentKind GetKind()
        {
            return kind;
        }

        public bool IsStroked()
        {
            return (rawKind & NotStrokedFlag) == 0;
        }

        public bool IsSmoothJoin()
        {
            return (rawKind & SmoothJoinFlag) != 0;
        }

        public Vector2 GetEndPoint()
        {
            Vector2 result;

            // The end is the last of the segment's points; for an arc it is the third point, after
            // radii and the packed flags. Default, kind 0, returns the zero vector.
            switch (GetKind())
            {
                case SegmentKind.Figure:
                    result = path.GetPoint(pointIndex);
                    break;
                case SegmentKind.Line:
                    result = path.GetPoint(pointIndex);
                    break;
                case SegmentKind.QuadraticBezier:
                    result = path.GetPoint(pointIndex + 1);
                    break;
                case SegmentKind.Bezier:
                    result = path.GetPoint(pointIndex + 2);
                    break;
                case SegmentKind.Arc:
                    result = path.GetPoint(pointIndex + 2);
                    break;
                default:
                    result = default;
                    break;
            }

            return result;
        }

        public override string ToString()
        {
            return ToString(null, null);
        }

        public string ToString(string format, IFormatProvider provider)
        {
            string result;

            switch (GetKind())
            {
                case SegmentKind.Figure:
                    result = ((FigureSegment)this).FormatFigure(format, provider);
                    break;
                case SegmentKind.Line:
                    result = ((LineSegment2)this).FormatWith(format, provider);
                    break;
                case SegmentKind.QuadraticBezier:
                    result = ((QuadraticSegment)this).FormatQuad(format, provider);
                    break;
                case SegmentKind.Bezier:
                    result = ((CubicSegment)this).FormatCubic(format, provider);
                    break;
                case SegmentKind.Arc:
                    result = ((ArcSegment2)this).FormatArc(format, provider);
                    break;
                default:
                    result = string.Empty + FormatFlags(IsStroked(), IsSmoothJoin());
                    break;
            }

            return result;
        }

        internal static string FormatFlags(bool isStroked, bool isSmoothJoin)
        {
            // Adds text only for an unstroked or smooth-joined segment, so ordinary segments
            // format without suffixes.
            return (!isStroked ? StringResources.GetString(1104276952) : string.Empty) + (isSmoothJoin ? StringResources.GetString(1104276978) : string.Empty);
        }

        public static explicit operator FigureSegment(PathSegment2 segment)
        {
            // For a Figure entry the stroked bit is read back as IsFilled and the smooth-join bit
            // as IsClosed, matching how PathRecorder.MoveTo stored them.
            return new FigureSegment(segment.path.GetPoint(segment.pointIndex), segment.IsStroked(), segment.IsSmoothJoin());
        }

        public static explicit operator LineSegment2(PathSegment2 segment)
        {
            return new LineSegment2(segment.path.GetPoint(segment.pointIndex), segment.IsStroked(), segment.IsSmoothJoin());
        }

        public static explicit operator QuadraticSegment(PathSegment2 segment)
        {
            return new QuadraticSegment(segment.path.GetPoint(segment.pointIndex), segment.path.GetPoint(segment.pointIndex + 1), segment.IsStroked(), segment.IsSmoothJoin());
        }

        public static explicit operator CubicSegment(PathSegment2 segment)
        {
            return new CubicSegment(segment.path.GetPoint(segment.pointIndex), segment.path.GetPoint(segment.pointIndex + 1), segment.path.GetPoint(segment.pointIndex + 2), segment.IsStroked(), segment.IsSmoothJoin());
        }

        public static explicit operator ArcSegment2(PathSegment2 segment)
        {
            // Arc points are radii, then a point whose X holds the flag bits as a float (1
            // clockwise, 2 large arc) and whose Y holds the rotation angle, then the end. Example:
            // X stored as 3 means clockwise and large.
            var radii = segment.path.GetPoint(segment.pointIndex);
            var flagsAndAngle = segment.path.GetPoint(segment.pointIndex + 1);
            int flags = (int)flagsAndAngle.X;

            return new ArcSegment2(new DoubleSize(radii.X, radii.Y), segment.path.GetPoint(segment.pointIndex + 2), (flags & 1) != 0, (flags & 2) != 0, flagsAndAngle.Y, segment.IsStroked(), segment.IsSmoothJoin());
        }
    }

    /// <summary>
    /// Computes the bounding rectangle of everything written to it.
    /// </summary>
    public sealed class BoundsBuilder : PathBuilderBase
    {
        /// <summary>
        /// Running extremes of every point included; GetRectangle turns them into position and
        /// size.
        /// </summary>
        private Vector2 min;
        private Vector2 max;

        /// <summary>
        /// Starts at the float extremes so the first included point sets both min and max.
        /// </summary>
        public BoundsBuilder()
        {
            min = new Vector2(float.MaxValue, float.MaxValue);
            max = new Vector2(float.MinValue, float.MinValue);
        }

        public Bounds GetRectangle()
        {
            return new Bounds(min.X, min.Y, max.X - min.X, max.Y - min.Y);
        }

        public override PathBuilder MoveTo(Vector2 point, bool isFilled = true, bool isClosed = false)
        {
            currentPoint = point;
            IncludeCurrentPoint();
            return this;
        }

        /// <summary>
        /// Closing adds no point, because the closing edge runs back to the figure start, which
        /// MoveTo already included.
        /// </summary>
        public override PathBuilder Close()
        {
            currentPoint = default;
            return this;
        }

        /// <summary>
        /// Includes both end points and each point where the curve's X or Y derivative is zero
        /// inside the open range 0 to 1; together these bound the curve exactly, and the control
        /// points themselves are never included.
        /// </summary>
        public override PathBuilder CubicTo(Vector2 control1, Vector2 control2, Vector2 end, bool isStroked = true, bool isSmoothJoin = false)
        {
            var start = currentPoint;

            Include(start);
            Include(end);

            // Coefficients of the derivative of the curve.
            var a = -start + 3f * control1 - 3f * control2 + end;
            var b = start - 2f * control1 + control2;
            var c = control1 - start;

            // The derivative is 3(a t² + 2b t + c); the constant 3 is dropped, and SolveQuadratic
            // receives b and doubles it itself.
            var rootsX = SolveQuadratic(a.X, b.X, c.X);
            var rootsY = SolveQuadratic(a.Y, b.Y, c.Y);

            foreach (var root in rootsX)
            {
                if (root > 0d && root < 1d)
                {
                    var point = Evaluate(start, control1, control2, end, root);
                    Include(point);
                }
            }

            foreach (var root in rootsY)
            {
                if (root > 0d && root < 1d)
                {
                    var point = Evaluate(start, control1, control2, end, root);
                    Include(point);
                }
            }

            currentPoint = end;

            return this;
        }

        /// <summary>
        /// Solves a t² + 2b t + c = 0 and keeps roots strictly between 0 and 1. With a near zero
        /// the equation is linear: a 0, b 1, c -1 gives t = 0.5. A negative discriminant gives no
        /// roots.
        /// </summary>
        private double[] SolveQuadratic(double a, double b, double c)
        {
            if (Math.Abs(a) < 1e-12)
            {
                if (Math.Abs(b) < 1e-12)
                {
                    return Array.Empty<double>();
                }

                var t = -c / (2d * b);

                if (!(t > 0d) || !(t < 1d))
                {
                    return Array.Empty<double>();
                }

                return new double[] { t };
            }

            var bb = 2d * b;
            var discriminant = bb * bb - 4d * a * c;

            if (discriminant < 0d)
            {
                return Array.Empty<double>();
            }

            var sqrt = Math.Sqrt(discriminant);
            var aa = 2d * a;

            var x1 = (-bb - sqrt) / aa;
            var x2 = (-bb + sqrt) / aa;

            var roots = new List<double>(2);

            if (x1 > 0d && x1 < 1d)
            {
                roots.Add(x1);
            }

            // A double root is returned once.
            if (x2 > 0d && x2 < 1d && Math.Abs(x2 - x1) > 1e-12)
            {
                roots.Add(x2);
            }

            return roots.ToArray();
        }

        /// <summary>
        /// Cubic Bernstein form evaluated in double precision and narrowed to float.
        /// </summary>
        private Vector2 Evaluate(Vector2 p1, Vector2 p2, Vector2 p3, Vector2 p4, double t)
        {
            var r = 1d - t;
            var r2 = r * r;
            var r3 = r2 * r;
            var t2 = t * t;
            var t3 = t2 * t;

            return new Vector2(
                (float)(r3 * p1.X + 3d * r2 * t * p2.X + 3d * r * t2 * p3.X + t3 * p4.X),
                (float)(r3 * p1.Y + 3d * r2 * t * p2.Y + 3d * r * t2 * p3.Y + t3 * p4.Y));
        }

        private void Include(Vector2 point)
        {
            if (point.X < min.X)
            {
                min.X = point.X;
            }

            if (point.Y < min.Y)
            {
                min.Y = point.Y;
            }

            if (point.X > max.X)
            {
                max.X = point.X;
            }

            if (point.Y > max.Y)
            {
                max.Y = point.Y;
            }
        }

        public override PathBuilder LineTo(Vector2 point, bool isStroked = true, bool isSmoothJoin = false)
        {
            currentPoint = point;
            IncludeCurrentPoint();
            return this;
        }

        private void IncludeCurrentPoint()
        {
            if (currentPoint.X < min.X)
            {
                min.X = currentPoint.X;
            }

            if (currentPoint.Y < min.Y)
            {
                min.Y = currentPoint.Y;
            }

            if (currentPoint.X > max.X)
            {
                max.X = currentPoint.X;
            }

            if (currentPoint.Y > max.Y)
            {
                max.Y = currentPoint.Y;
            }
        }
    }

    /// <summary>
    /// Base for builders that receive cubic curves as sequences of lines.
    /// </summary>
    public abstract class FlatteningBuilder : PathBuilderBase
    {
        /// <summary>
        /// Compared with BezierSpan.GetFlatnessMetric, which is in squared units, so the tolerance
        /// is squared; a tolerance of 0.5 gives 16 × 0.25 = 4.
        /// </summary>
        private readonly double flatnessThreshold;
        /// <summary>
        /// Parameter, within the cubic being flattened, of the end of the line just emitted, so a
        /// subclass can read it inside LineTo.
        /// </summary>
        private double currentT;
        /// <summary>
        /// One stack reused for every cubic; each enumeration drains it before CubicTo returns.
        /// </summary>
        private readonly Stack<BezierSpan> spans = new Stack<BezierSpan>();

        protected FlatteningBuilder(double tolerance)
        {
            flatnessThreshold = 16d * tolerance * tolerance;
        }

        protected double GetCurrentT()
        {
            return currentT;
        }

        /// <summary>
        /// Turns the cubic into lines by repeated halving; each line ends on a span end, so the
        /// last ends exactly on end. Subclasses therefore see curves only as LineTo calls, with
        /// quadratics and arcs arriving here through the base class conversions.
        /// </summary>
        public override PathBuilder CubicTo(Vector2 control1, Vector2 control2, Vector2 end, bool isStroked = true, bool isSmoothJoin = false)
        {
            var enumerator = new FlattenEnumerator(new BezierSpan(currentPoint, control1, control2, end, 0d, 1d), flatnessThreshold, spans);

            while (enumerator.MoveNext())
            {
                currentT = enumerator.GetCurrentT();
                LineTo(enumerator.Current, isStroked, isSmoothJoin);
            }

            return this;
        }
    }

    /// <summary>
    /// Collects segments into growable arrays and installs them on its target path in Build;
    /// figureIndex points at the Figure entry of the figure being written, which Close and Reverse
    /// modify.
    /// </summary>
    private sealed class PathRecorder : PathBuilder
    {
        private readonly VectorPath path;
        private PointEffect fillRule;
        private int segmentCount;
        private int pointCount;
        private Matrix3x2 transform = Matrix3x2.Identity;
        private JoinMode joinMode = JoinMode.Normal;
        /// <summary>
        /// Both arrays start with four slots and grow by doubling.
        /// </summary>
        private SegmentKind[] segmentKinds = new SegmentKind[4];
        private Vector2[] points = new Vector2[4];
        /// <summary>
        /// Stays -1 until the first MoveTo.
        /// </summary>
        private int figureIndex = -1;

        internal PathRecorder(VectorPath path)
        {
            this.path = path;
        }

        public override PathBuilder SetTransform(Matrix3x2 matrix)
        {
            transform = matrix;
            return this;
        }

        public override PathBuilder SetFillRule(PointEffect value)
        {
            fillRule = value;
            return this;
        }

        public override PathBuilder SetJoinMode(JoinMode value)
        {
            joinMode = value;
            return this;
        }

        public override PathBuilder MoveTo(Vector2 point, bool isFilled = true, bool isClosed = false)
        {
            figureIndex = segmentCount;
            AddKinds(SegmentKind.Figure, isFilled, isClosed, 1);
            EnsurePointCapacity(1);
            points[pointCount++] = point;
            return this;
        }

        public override PathBuilder Close()
        {
            // Marks the current figure closed by setting the smooth-join bit on its Figure entry,
            // which the FigureSegment cast reads as IsClosed; no closing segment is added.
            segmentKinds[figureIndex] |= SmoothJoinFlag;
            return this;
        }

        public override PathBuilder LineTo(Vector2 point, bool isStroked = true, bool isSmoothJoin = false)
        {
            AddKinds(SegmentKind.Line, isStroked, isSmoothJoin, 1);
            EnsurePointCapacity(1);
            points[pointCount++] = point;
            return this;
        }

        public override PathBuilder QuadTo(Vector2 control, Vector2 end, bool isStroked = true, bool isSmoothJoin = false)
        {
            // A quadratic stores its control point, then its end.
            AddKinds(SegmentKind.QuadraticBezier, isStroked, isSmoothJoin, 1);
            EnsurePointCapacity(2);
            points[pointCount] = control;
            points[pointCount + 1] = end;
            pointCount += 2;
            return this;
        }

        public override PathBuilder CubicTo(Vector2 control1, Vector2 control2, Vector2 end, bool isStroked = true, bool isSmoothJoin = false)
        {
            AddKinds(SegmentKind.Bezier, isStroked, isSmoothJoin, 1);
            EnsurePointCapacity(3);
            points[pointCount] = control1;
            points[pointCount + 1] = control2;
            points[pointCount + 2] = end;
            pointCount += 3;
            return this;
        }

        public override PathBuilder ArcTo(DoubleSize radii, Vector2 point, bool isClockwise = false, bool isLargeArc = false, double rotationAngle = 0d, bool isStroked = true, bool isSmoothJoin = false)
        {
            // Packs the arc into three points: the radii, then the flag bits with the rotation
            // angle, then the end. Example: a clockwise large arc rotated 30 degrees stores (3,
            // 30) in the middle point.
            AddKinds(SegmentKind.Arc, isStroked, isSmoothJoin, 1);
            EnsurePointCapacity(3);
            points[pointCount] = VectorFactory.Create(radii.GetWidth(), radii.GetHeight());

            int flags = isClockwise ? 1 : 0;

            if (isLargeArc)
            {
                flags |= 2;
            }

            points[pointCount + 1] = VectorFactory.Create((float)flags, rotationAngle);
            points[pointCount + 2] = point;
            pointCount += 3;
            return this;
        }

        public override PathBuilder PolyLineTo(IEnumerable<Vector2> polyPoints, int count, bool isStroked = true, bool isSmoothJoin = false)
        {
            // count is the number of points, one Line entry each.
            AddKinds(SegmentKind.Line, isStroked, isSmoothJoin, count);
            AddPoints(polyPoints, count);
            return this;
        }

        public override PathBuilder PolyQuadTo(IEnumerable<Vector2> polyPoints, int count, bool isStroked = true, bool isSmoothJoin = false)
        {
            // count is the number of points, two per quadratic, so 6 points add 3 entries.
            AddKinds(SegmentKind.QuadraticBezier, isStroked, isSmoothJoin, count / 2);
            AddPoints(polyPoints, count);
            return this;
        }

        public override PathBuilder PolyCubicTo(IEnumerable<Vector2> polyPoints, int count, bool isStroked = true, bool isSmoothJoin = false)
        {
            // count is the number of points, three per cubic, so 9 points add 3 entries.
            AddKinds(SegmentKind.Bezier, isStroked, isSmoothJoin, count / 3);
            AddPoints(polyPoints, count);
            return this;
        }

        /// <summary>
        /// Reverses the direction of the current figure.
        /// </summary>
        public override PathBuilder Reverse()
        {
            // Includes the Figure entry, so a figure with no drawing segments, or no figure at
            // all, is returned unchanged.
            int figureSegmentCount = segmentCount - figureIndex;

            if (figureSegmentCount <= 1)
            {
                return this;
            }

            int firstSegment = figureIndex + 1;
            bool allLines = true;
            // Starts at 1 for the figure's own start point.
            int figurePointCount = 1;

            for (int i = firstSegment; i < segmentCount; i++)
            {
                var kind = segmentKinds[i] & KindMask;

                if (kind != SegmentKind.Line)
                {
                    allLines = false;
                    figurePointCount += PathSegment2.CountPointsFor(kind);
                }
                else
                {
                    figurePointCount++;
                }
            }

            // The figure's points are the last figurePointCount points, because the current figure
            // is always the last one written.
            int pointIndex = pointCount - figurePointCount;

            if (allLines)
            {
                // A figure of only lines is a plain list of vertices, so reversing the block in
                // place makes the old last end point the new start and reverses the rest.
                Array.Reverse(points, pointIndex, figurePointCount);
            }
            else
            {
                // Example: start A, line to B, cubic C1, C2, D. Original holds A B C1 C2 D and the
                // new start is D; the cubic is visited first with remaining 2 and writes C2, C1,
                // B, then the line with remaining 1 writes A, giving D C2 C1 B A.
                var original = new Vector2[figurePointCount];
                Array.Copy(points, pointIndex, original, 0, figurePointCount);

                points[pointIndex] = points[pointCount - 1];
                pointIndex++;

                int remaining = figurePointCount;

                for (int i = segmentCount - 1; i > figureIndex; i--)
                {
                    var kind = segmentKinds[i] & KindMask;
                    int count = PathSegment2.CountPointsFor(kind);
                    // After subtracting, original[remaining] is the segment's first point and
                    // original[remaining - 1] the point it started from, which becomes its new
                    // end.
                    remaining -= count;

                    switch (kind)
                    {
                        case SegmentKind.Line:
                            points[pointIndex] = original[remaining - 1];
                            break;

                        case SegmentKind.QuadraticBezier:
                            points[pointIndex] = original[remaining];
                            points[pointIndex + 1] = original[remaining - 1];
                            break;

                        case SegmentKind.Bezier:
                            points[pointIndex] = original[remaining + 1];
                            points[pointIndex + 1] = original[remaining];
                            points[pointIndex + 2] = original[remaining - 1];
                            break;

                        // The radii stay and the old start becomes the new end; bit 1 is flipped
                        // to reverse the sweep, while the large-arc bit stays.
                        case SegmentKind.Arc:
                            var flagsAndAngle = original[remaining + 1];
                            int flags = (int)flagsAndAngle.X;

                            // The reversed arc runs in the opposite direction.
                            if ((flags & 1) == 0)
                            {
                                flags |= 1;
                            }
                            else
                            {
                                flags &= ~1;
                            }

                            float angle = flagsAndAngle.Y;

                            if (angle != 0f)
                            {
                                // The rotation is kept, only normalized, so the reversed arc lies
                                // on the same ellipse. 0 is left untouched.
                                angle = VectorFactory.NormalizeDegrees(angle);
                            }

                            points[pointIndex] = original[remaining];
                            points[pointIndex + 1] = new Vector2(flags, angle);
                            points[pointIndex + 2] = original[remaining - 1];
                            break;
                    }

                    pointIndex += count;
                }
            }

            // Before the kinds are reversed, each drawing segment takes the next one's smooth-join
            // bit and the last takes the first's. With bits f1, f2, f3 on s1, s2, s3, the loop
            // gives s1 f2, s2 f3, s3 f1, and the reversal yields s3 f1, s2 f3, s1 f2. A single
            // drawing segment keeps its own bit.
            if (figureSegmentCount > 2)
            {
                ref SegmentKind previous = ref segmentKinds[firstSegment];
                bool firstIsSmooth = (previous & SmoothJoinFlag) != 0;

                for (int i = firstSegment + 1; i < segmentCount; i++)
                {
                    ref SegmentKind current = ref segmentKinds[i];

                    if ((current & SmoothJoinFlag) != 0)
                    {
                        previous |= SmoothJoinFlag;
                    }
                    else
                    {
                        previous &= ~SmoothJoinFlag;
                    }

                    previous = ref current;
                }

                if (firstIsSmooth)
                {
                    previous |= SmoothJoinFlag;
                }
                else
                {
                    previous &= ~SmoothJoinFlag;
                }
            }

            // Only the drawing segments are reversed, so the Figure entry stays first; each
            // NotStrokedFlag moves with its own segment.
            Array.Reverse(segmentKinds, firstSegment, segmentCount - firstSegment);

            return this;
        }

        /// <summary>
        /// Trims spare capacity and installs the arrays, transform, fill rule and join mode on the
        /// target path, replacing whatever it held.
        /// </summary>
        public override VectorPath Build()
        {
            TrimKinds();
            TrimPoints();

            path.SetTransform(transform);
            path.SetFillRule(fillRule);
            path.SetJoinMode(joinMode);
            path.segmentKinds = segmentKinds;
            path.segmentCount = segmentCount;
            path.points = points;
            path.pointCount = pointCount;

            return path;
        }

        /// <summary>
        /// Adds count entries of one kind, all with the same flags, one per poly segment. Example:
        /// PolyLineTo with 3 points adds three Line entries.
        /// </summary>
        private void AddKinds(SegmentKind kind, bool isStroked, bool isSmoothJoin, int count)
        {
            if (!isStroked)
            {
                kind |= NotStrokedFlag;
            }

            if (isSmoothJoin)
            {
                kind |= SmoothJoinFlag;
            }

            EnsureKindCapacity(count);
            segmentKinds[segmentCount++] = kind;

            if (count > 1)
            {
                count--;

                for (int i = 0; i < count; i++)
                {
                    segmentKinds[segmentCount + i] = kind;
                }

                segmentCount += count;
            }
        }

        private void AddPoints(IEnumerable<Vector2> source, int count)
        {
            EnsurePointCapacity(count);

            using (var enumerator = source.GetEnumerator())
            {
                for (int i = 0; i < count; i++)
                {
                    enumerator.MoveNext();
                    points[pointCount + i] = enumerator.Current;
                }
            }

            pointCount += count;
        }

        private void EnsureKindCapacity(int count)
        {
            // Doubles the array, or grows straight to the required size when doubling falls short.
            // Example: length 4 needing 11 grows to 11; needing 6 it grows to 8.
            int required = segmentCount + count;

            if (segmentKinds.Length < required)
            {
                int capacity = segmentKinds.Length * 2;

                if (capacity < required)
                {
                    capacity = required;
                }

                Array.Resize(ref segmentKinds, capacity);
            }
        }

        private void EnsurePointCapacity(int count)
        {
            int required = pointCount + count;

            if (points.Length < required)
            {
                int capacity = points.Length * 2;

                if (capacity < required)
                {
                    capacity = required;
                }

                Array.Resize(ref points, capacity);
            }
        }

        private void TrimKinds()
        {
            // Shrinks only when more than about a tenth of the array is unused: 10 used of 16 is
            // below 14 and trims to 10, while 15 of 16 is kept.
            if (segmentCount < (int)(segmentKinds.Length * 0.9))
            {
                Array.Resize(ref segmentKinds, segmentCount);
            }
        }

        private void TrimPoints()
        {
            if (pointCount < (int)(points.Length * 0.9))
            {
                Array.Resize(ref points, pointCount);
            }
        }
    }

    /// <summary>
    /// Applies a matrix to every point before forwarding it to inner. Its own currentPoint stays in
    /// untransformed coordinates because arcs are flattened from it before transformation. Arcs are
    /// forwarded as arcs only under an identity matrix; otherwise their cubic pieces are
    /// transformed point by point, since radii and rotation are not run through the matrix here.
    /// </summary>
    private sealed class TransformingBuilder : PathBuilder
    {
        internal readonly PathBuilder inner;
        private bool isTransformed;
        private Vector2 currentPoint;
        private Matrix3x2 transform = Matrix3x2.Identity;

        internal TransformingBuilder(PathBuilder inner)
        {
            this.inner = inner;
        }

        public override PathBuilder SetTransform(Matrix3x2 matrix)
        {
            // The matrix stays on this wrapper and is not forwarded to inner.
            transform = matrix;
            isTransformed = !transform.IsIdentity;
            return this;
        }

        public override PathBuilder SetFillRule(PointEffect value)
        {
            // The fill rule belongs to the built path, so it goes straight to inner.
            inner.SetFillRule(value);
            return this;
        }

        public override PathBuilder MoveTo(Vector2 point, bool isFilled = true, bool isClosed = false)
        {
            currentPoint = point;

            if (isTransformed)
            {
                point = GeometryExtensions.TransformPoint(in transform, in point);
            }

            inner.MoveTo(point, isFilled, isClosed);
            return this;
        }

        public override PathBuilder Close()
        {
            currentPoint = default;
            inner.Close();
            return this;
        }

        public override PathBuilder LineTo(Vector2 point, bool isStroked = true, bool isSmoothJoin = false)
        {
            currentPoint = point;

            if (isTransformed)
            {
                point = GeometryExtensions.TransformPoint(in transform, in point);
            }

            inner.LineTo(point, isStroked, isSmoothJoin);
            return this;
        }

        /// <summary>
        /// The matrix is affine, which maps a curve's control points to the control points of the
        /// image, so transforming the two points transforms the quadratic exactly.
        /// </summary>
        public override PathBuilder QuadTo(Vector2 control, Vector2 end, bool isStroked = true, bool isSmoothJoin = false)
        {
            currentPoint = end;

            if (isTransformed)
            {
                control = GeometryExtensions.TransformPoint(in transform, in control);
                end = GeometryExtensions.TransformPoint(in transform, in end);
            }

            inner.QuadTo(control, end, isStroked, isSmoothJoin);
            return this;
        }

        public override PathBuilder CubicTo(Vector2 control1, Vector2 control2, Vector2 end, bool isStroked = true, bool isSmoothJoin = false)
        {
            currentPoint = end;

            if (isTransformed)
            {
                control1 = GeometryExtensions.TransformPoint(in transform, in control1);
                control2 = GeometryExtensions.TransformPoint(in transform, in control2);
                end = GeometryExtensions.TransformPoint(in transform, in end);
            }

            inner.CubicTo(control1, control2, end, isStroked, isSmoothJoin);
            return this;
        }

        public override PathBuilder ArcTo(DoubleSize radii, Vector2 point, bool isClockwise = false, bool isLargeArc = false, double rotationAngle = 0d, bool isStroked = true, bool isSmoothJoin = false)
        {
            if (isTransformed)
            {
                // Flattened from the untransformed current point; the CubicTo calls below apply
                // the matrix.
                var flattener = new ArcSegment2(radii, point, isClockwise, isLargeArc, rotationAngle, isStroked, isSmoothJoin).Flatten(currentPoint);

                if (flattener.GetSegmentCount() > 0)
                {
                    while (flattener.MoveNext())
                    {
                        var cubic = flattener.Current;
                        CubicTo(cubic.GetControl1(), cubic.GetControl2(), cubic.GetEnd(), cubic.IsStroked(), cubic.IsSmoothJoin());
                    }
                }
                else if (flattener.GetSegmentCount() == 0)
                {
                    LineTo(point, isStroked, isSmoothJoin);
                }
                else
                {
                    currentPoint = point;
                }
            }
            else
            {
                currentPoint = point;
                inner.ArcTo(radii, point, isClockwise, isLargeArc, rotationAngle, isStroked, isSmoothJoin);
            }

            return this;
        }

        public override PathBuilder AddRectangle(Bounds bounds, bool isFilled = true, bool isClosed = true)
        {
            // With a transform, the base class issues MoveTo and LineTo calls that are transformed
            // one by one and track currentPoint. Without one, inner draws the rectangle and
            // currentPoint is set to top-left for a closed rectangle, where the closing edge
            // returns, or to bottom-left, where the base method's last line ends.
            if (isTransformed)
            {
                base.AddRectangle(bounds, isFilled, isClosed);
            }
            else
            {
                currentPoint = isClosed ? bounds.GetTopLeft() : bounds.GetBottomLeft();
                inner.AddRectangle(bounds, isFilled, isClosed);
            }

            return this;
        }

        public override VectorPath Build()
        {
            return inner.Build();
        }
    }

    /// <summary>
    /// Yields the end points of a cubic's flat-enough pieces in order along the curve. A span that
    /// is not flat is split at its midpoint and both halves pushed, second first, so the first half
    /// is examined next.
    /// </summary>
    private struct FlattenEnumerator : IEnumerator<Vector2>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly BezierSpan span;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly double tolerance;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly Stack<BezierSpan> stack;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Vector2 current;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private double currentT;

        internal FlattenEnumerator(BezierSpan span, double tolerance, Stack<BezierSpan> stack)
        {
            double metric = span.GetFlatnessMetric();

            this.span = span;
            // The threshold is at least the fourth root of the whole curve's metric; a metric of
            // 10000 raises it to at least 10.
            this.tolerance = Math.Max(tolerance, Math.Pow(metric, 0.25));
            this.stack = stack;
            this.stack.Push(this.span);
            current = default;
            currentT = 0d;
        }

        public readonly Vector2 Current => current;

        private void SetCurrent(Vector2 value)
        {
            current = value;
        }

        public readonly double GetCurrentT()
        {
            return currentT;
        }

        private void SetCurrentT(double value)
        {
            currentT = value;
        }

        /// <summary>
        /// Each flat span yields its end point and end parameter. Example: a flat span over t 0 to
        /// 0.25 returns its end point with 0.25. Splitting continues until the stack is empty.
        /// </summary>
        public bool MoveNext()
        {
            while (stack != null && stack.Count > 0)
            {
                var next = stack.Pop();

                if (next.IsFlatEnough(tolerance))
                {
                    SetCurrent(next.End);
                    SetCurrentT(next.EndT);
                    return true;
                }

                next.Split(out var first, out var second);
                stack.Push(second);
                stack.Push(first);
            }

            return false;
        }

        public void Reset()
        {
            // Clears the shared stack and seeds it with the whole span again.
            stack.Clear();
            stack.Push(span);
            SetCurrent(default);
            SetCurrentT(0d);
        }

        public void Dispose()
        {
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        object IEnumerator.Current => Current;
    }

    /// <summary>
    /// A cubic's two controls and end with its flags; its start is the previous segment's end.
    /// </summary>
    public readonly struct CubicSegment
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly Vector2 control1;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly Vector2 control2;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly Vector2 end;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly bool isStroked;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly bool isSmoothJoin;

        public CubicSegment(Vector2 control1, Vector2 control2, Vector2 end, bool isStroked = true, bool isSmoothJoin = false)
        {
            this.control1 = control1;
            this.control2 = control2;
            this.end = end;
            this.isStroked = isStroked;
            this.isSmoothJoin = isSmoothJoin;
        }

        public Vector2 GetControl1()
        {
            return control1;
        }

        public Vector2 GetControl2()
        {
            return control2;
        }

        public Vector2 GetEnd()
        {
            return end;
        }

        public bool IsStroked()
        {
            return isStroked;
        }

        public bool IsSmoothJoin()
        {
            return isSmoothJoin;
        }

        public override string ToString() => FormatCubic(null, null);

        public string FormatCubic(string format, IFormatProvider provider)
        {
            return string.Format(provider, StringResources.GetString(1104276720), GetControl1().ToString(format, provider), GetControl2().ToString(format, provider), GetEnd().ToString(format, provider)) + PathSegment2.FormatFlags(IsStroked(), IsSmoothJoin());
        }

        /// <summary>
        /// Cardinal-spline step from start to end: the first control moves from start along (end -
        /// previous) × tension, and the second moves back from end along (next - start) × tension.
        /// Example: previous (0,0), start (1,0), end (2,0), next (3,0) and tension 0.25 give both
        /// controls at (1.5,0).
        /// </summary>
        public static CubicSegment FromSpline(Vector2 previous, Vector2 start, Vector2 end, Vector2 next, double tension, bool isStroked, bool isSmoothJoin)
        {
            return new CubicSegment(
                VectorFactory.Create(start.X + tension * (end.X - previous.X), start.Y + tension * (end.Y - previous.Y)),
                VectorFactory.Create(end.X - tension * (next.X - start.X), end.Y - tension * (next.Y - start.Y)),
                end,
                isStroked,
                isSmoothJoin);
        }

        /// <summary>
        /// Samples the curve at from, from + third, to - third and to, then solves for the controls
        /// of the cubic through those points at parameters 0, 1/3, 2/3 and 1; since a piece of a
        /// cubic is itself a cubic, this reproduces the piece up to rounding. The full range
        /// returns the curve unchanged.
        /// </summary>
        public CubicSegment Subsegment(Vector2 start, double from, double to, out Vector2 subsegmentStart)
        {
            if (from == 0d && to == 1d)
            {
                subsegmentStart = start;
                return this;
            }

            subsegmentStart = PointAt(start, from);

            double third = (to - from) / 3d;

            var point1 = PointAt(start, from + third);
            var point2 = PointAt(start, to - third);
            var point3 = PointAt(start, to);

            var newControl1 = VectorFactory.Create(SolveControl1(subsegmentStart.X, point1.X, point2.X, point3.X), SolveControl1(subsegmentStart.Y, point1.Y, point2.Y, point3.Y));
            var newControl2 = VectorFactory.Create(SolveControl2(subsegmentStart.X, point1.X, point2.X, point3.X), SolveControl2(subsegmentStart.Y, point1.Y, point2.Y, point3.Y));

            return new CubicSegment(newControl1, newControl2, point3, IsStroked(), IsSmoothJoin());
        }

        private Vector2 PointAt(Vector2 start, double t)
        {
            return VectorFactory.Create(Evaluate(start.X, GetControl1().X, GetControl2().X, GetEnd().X, t), Evaluate(start.Y, GetControl1().Y, GetControl2().Y, GetEnd().Y, t));
        }

        internal double GetAngleAt(Vector2 start, double t)
        {
            // Approximates the direction at t by the chord of the piece from t - 0.1 to t + 0.1,
            // clamped to 0 to 1. Atan2 takes dx first, so the angle is measured from the Y axis: a
            // chord along +X gives -π/2.
            double delta = 0.1;
            double from = Math.Max(0d, t - delta);
            double to = Math.Min(1d, t + delta);

            var subsegmentEnd = Subsegment(start, from, to, out start).GetEnd();

            float dx = subsegmentEnd.X - start.X;
            float dy = subsegmentEnd.Y - start.Y;

            return -Math.Atan2(dx, dy);
        }

        private static double Evaluate(double p0, double p1, double p2, double p3, double t)
        {
            double t2 = t * t;
            double r = 1d - t;
            double r2 = r * r;

            return r2 * r * p0 + 3d * r2 * t * p1 + 3d * r * t2 * p2 + t2 * t * p3;
        }

        private static double SolveControl1(double p0, double p1, double p2, double p3)
        {
            // Controls of the cubic through p0 to p3 at t 0, 1/3, 2/3 and 1. Example: p = 0, 1, 2,
            // 3 gives (18 - 18 + 6) / 6 = 1 here and (-9 + 36 - 15) / 6 = 2 in SolveControl2, the
            // evenly spaced straight line.
            return (-5d * p0 + 18d * p1 - 9d * p2 + 2d * p3) / 6d;
        }

        private static double SolveControl2(double p0, double p1, double p2, double p3)
        {
            return (2d * p0 - 9d * p1 + 18d * p2 - 5d * p3) / 6d;
        }
    }

    /// <summary>
    /// A piece of a cubic together with the parameter range it covers in the original curve.
    /// </summary>
    private readonly struct BezierSpan
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public readonly Vector2 Start;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public readonly Vector2 Control1;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public readonly Vector2 Control2;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public readonly Vector2 End;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public readonly double StartT;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public readonly double EndT;

        public BezierSpan(Vector2 start, Vector2 control1, Vector2 control2, Vector2 end, double startT, double endT)
        {
            Start = start;
            Control1 = control1;
            Control2 = control2;
            End = end;
            StartT = startT;
            EndT = endT;
        }

        /// <summary>
        /// Midpoint subdivision: three rounds of averaging give the shared split point, and the
        /// parameter range is halved to match. Example: a straight cubic (0,0), (1,0), (2,0), (3,0)
        /// splits at (1.5,0).
        /// </summary>
        public void Split(out BezierSpan first, out BezierSpan second)
        {
            var middle = (Control1 + Control2) / 2f;
            var left = (Start + Control1) / 2f;
            var right = (Control2 + End) / 2f;
            var leftMiddle = (left + middle) / 2f;
            var rightMiddle = (middle + right) / 2f;
            var splitPoint = (leftMiddle + rightMiddle) / 2f;
            double splitT = (StartT + EndT) / 2d;

            first = new BezierSpan(Start, left, leftMiddle, splitPoint, StartT, splitT);
            second = new BezierSpan(splitPoint, rightMiddle, right, End, splitT, EndT);
        }

        public bool IsFlatEnough(double tolerance)
        {
            return GetFlatnessMetric() <= tolerance;
        }

        public double GetFlatnessMetric()
        {
            // u and v are three times each control point's distance from where it would sit on the
            // straight line from Start to End; the larger squared component on each axis is
            // summed. A straight cubic with controls at the thirds gives 0.
            var u = 3f * Control1 - 2f * Start - End;
            var v = 3f * Control2 - 2f * End - Start;

            double ux = u.X * u.X;
            double uy = u.Y * u.Y;
            double vx = v.X * v.X;
            double vy = v.Y * v.Y;

            if (ux < vx)
            {
                ux = vx;
            }

            if (uy < vy)
            {
                uy = vy;
            }

            return ux + uy;
        }
    }

    /// <summary>
    /// Receives path figures and segments and produces a shape from them.
    /// </summary>
    public abstract class PathBuilder
    {
        /// <summary>
        /// The six drawing calls every builder must implement; every shape helper below is composed
        /// from them.
        /// </summary>
        public abstract PathBuilder MoveTo(Vector2 point, bool isFilled, bool isClosed);

        public abstract PathBuilder Close();

        public abstract PathBuilder LineTo(Vector2 point, bool isStroked, bool isSmoothJoin);

        public abstract PathBuilder QuadTo(Vector2 control, Vector2 end, bool isStroked, bool isSmoothJoin);

        public abstract PathBuilder CubicTo(Vector2 control1, Vector2 control2, Vector2 end, bool isStroked, bool isSmoothJoin);

        public abstract PathBuilder ArcTo(DoubleSize radii, Vector2 point, bool isClockwise, bool isLargeArc, double rotationAngle, bool isStroked, bool isSmoothJoin);

        protected PathBuilder()
        {
        }

        public virtual PathBuilder SetTransform(Matrix3x2 matrix)
        {
            // These setters throw unless overridden: PathRecorder overrides all three, while
            // TransformingBuilder overrides only SetTransform and SetFillRule.
            throw new NotSupportedException();
        }

        public virtual PathBuilder SetFillRule(PointEffect value)
        {
            throw new NotSupportedException();
        }

        public virtual PathBuilder SetJoinMode(JoinMode value)
        {
            throw new NotSupportedException();
        }

        public virtual PathBuilder PolyLineTo(IEnumerable<Vector2> points, int count, bool isStroked, bool isSmoothJoin)
        {
            // Takes count points, one per line; NextPoint does not check whether the sequence ran
            // out.
            using (var enumerator = points.GetEnumerator())
            {
                for (int i = 0; i < count; i++)
                {
                    LineTo(NextPoint(enumerator), isStroked, isSmoothJoin);
                }
            }

            return this;
        }

        public virtual PathBuilder PolyQuadTo(IEnumerable<Vector2> points, int count, bool isStroked, bool isSmoothJoin)
        {
            // count is the number of points, two per quadratic.
            using (var enumerator = points.GetEnumerator())
            {
                for (int i = 0; i < count; i += 2)
                {
                    QuadTo(NextPoint(enumerator), NextPoint(enumerator), isStroked, isSmoothJoin);
                }
            }

            return this;
        }

        public virtual PathBuilder PolyCubicTo(IEnumerable<Vector2> points, int count, bool isStroked, bool isSmoothJoin)
        {
            using (var enumerator = points.GetEnumerator())
            {
                // count is the number of points, three per cubic.
                for (int i = 0; i < count; i += 3)
                {
                    CubicTo(NextPoint(enumerator), NextPoint(enumerator), NextPoint(enumerator), isStroked, isSmoothJoin);
                }
            }

            return this;
        }

        public virtual PathBuilder Reverse()
        {
            throw new NotSupportedException();
        }

        public virtual VectorPath Build()
        {
            throw new NotSupportedException();
        }

        private static Vector2 NextPoint(IEnumerator<Vector2> enumerator)
        {
            enumerator.MoveNext();
            return enumerator.Current;
        }

        public PathBuilder WrapTransforming()
        {
            // Wraps this builder with an identity matrix until SetTransform is called on the
            // wrapper.
            return new TransformingBuilder(this);
        }

        public PathBuilder WrapTransforming(Matrix3x2 matrix)
        {
            // An identity matrix returns this builder unwrapped, so no per-point work is added.
            if (!matrix.IsIdentity)
            {
                return new TransformingBuilder(this).SetTransform(matrix);
            }

            return this;
        }

        public PathBuilder Unwrap()
        {
            // Removes one level of wrapping only.
            if (!(this is TransformingBuilder transformingBuilder))
            {
                return this;
            }

            return transformingBuilder.inner;
        }

        public PathBuilder ArcTo(ref Vector2 point, DoubleSize radii, double startAngle, double sweepAngle, Matrix3x2 transform, bool isStroked, bool isSmoothJoin)
        {
            // Only the diagonal entries M11 and M22 scale the radii.
            var transformedRadii = new DoubleSize(radii.GetWidth() * transform.M11, radii.GetHeight() * transform.M22);

            if (Math.Abs(sweepAngle) > 2 * Math.PI)
            {
                // Sweeps beyond a full turn are clamped to ±2π; 3π becomes 2π.
                sweepAngle = Math.Sign(sweepAngle) * 2 * Math.PI;
            }

            // An endpoint arc whose end equals its start draws nothing, because ArcFlattener
            // treats coincident points as empty, so a full turn is emitted as two half-turns with
            // distinct ends.
            if (Math.Abs(sweepAngle) != 2 * Math.PI)
            {
                // FromEndpoints advances point to the arc's end in untransformed space; only the
                // copy passed to ArcTo is transformed, so point stays valid for the next call and
                // for the caller.
                var arc = ArcSegment2.FromEndpoints(ref point, radii, startAngle, sweepAngle, isStroked, isSmoothJoin);
                ArcTo(transformedRadii, GeometryExtensions.TransformPoint(in transform, in point), arc.IsClockwise(), arc.IsLargeArc(), arc.GetRotationAngle(), arc.IsStroked(), arc.IsSmoothJoin());
            }
            else
            {
                // A full ellipse is drawn as two halves.
                sweepAngle /= 2d;

                var arc = ArcSegment2.FromEndpoints(ref point, radii, startAngle, sweepAngle, isStroked, isSmoothJoin);
                ArcTo(transformedRadii, GeometryExtensions.TransformPoint(in transform, in point), arc.IsClockwise(), arc.IsLargeArc(), arc.GetRotationAngle(), arc.IsStroked(), arc.IsSmoothJoin());

                startAngle += sweepAngle;

                arc = ArcSegment2.FromEndpoints(ref point, radii, startAngle, sweepAngle, isStroked, isSmoothJoin);
                ArcTo(transformedRadii, GeometryExtensions.TransformPoint(in transform, in point), arc.IsClockwise(), arc.IsLargeArc(), arc.GetRotationAngle(), arc.IsStroked(), arc.IsSmoothJoin());
            }

            return this;
        }

        public PathBuilder AddLineFrom(Vector2 start, Vector2 end)
        {
            return MoveTo(start, false, false).LineTo(end, true, false);
        }

        public virtual PathBuilder AddRectangle(Bounds bounds, bool isFilled, bool isClosed)
        {
            // Draws top-left, top-right, bottom-right, bottom-left; the edge back to the start is
            // left to the figure's closed flag, and the edges are stroked only when isClosed is
            // true.
            double left = bounds.GetLeft();
            double top = bounds.GetTop();
            double right = bounds.GetRight();
            double bottom = bounds.GetBottom();

            return MoveTo(VectorFactory.Create(left, top), isFilled, isClosed)
                .LineTo(VectorFactory.Create(right, top), isClosed, false)
                .LineTo(VectorFactory.Create(right, bottom), isClosed, false)
                .LineTo(VectorFactory.Create(left, bottom), isClosed, false);
        }

        public PathBuilder AddRoundedRect(Bounds bounds, DoubleSize radius, bool isFilled, bool isClosed)
        {
            // A zero radius on either axis would collapse every corner, so a plain rectangle is
            // drawn instead.
            if (radius.GetWidth() == 0d || radius.GetHeight() == 0d)
            {
                return AddRectangle(bounds, isFilled, isClosed);
            }

            return AddRoundedRect(bounds, radius, radius, radius, radius, isFilled, isClosed);
        }

        /// <summary>
        /// Each corner radius is clamped to half the width and half the height. The outline starts
        /// on the left edge below the top-left corner and runs across the top, down the right and
        /// along the bottom, with corner cubics and straight edges all marked smooth; the left edge
        /// is left to the closed flag.
        /// </summary>
        public PathBuilder AddRoundedRect(Bounds bounds, DoubleSize topLeftRadius, DoubleSize topRightRadius, DoubleSize bottomRightRadius, DoubleSize bottomLeftRadius, bool isFilled, bool isClosed)
        {
            // Equals 1 − 0.5522847498307935, so each control point sits 0.5523 × radius from its
            // arc end, measured along the edge from the corner.
            const double ControlFactor = 0.44771525016920655;

            double left = bounds.GetLeft();
            double top = bounds.GetTop();
            double right = bounds.GetRight();
            double bottom = bounds.GetBottom();

            double topLeftWidth = Math.Min(topLeftRadius.GetWidth(), bounds.GetWidth() / 2d);
            double topLeftHeight = Math.Min(topLeftRadius.GetHeight(), bounds.GetHeight() / 2d);
            double topRightWidth = Math.Min(topRightRadius.GetWidth(), bounds.GetWidth() / 2d);
            double topRightHeight = Math.Min(topRightRadius.GetHeight(), bounds.GetHeight() / 2d);
            double bottomRightWidth = Math.Min(bottomRightRadius.GetWidth(), bounds.GetWidth() / 2d);
            double bottomRightHeight = Math.Min(bottomRightRadius.GetHeight(), bounds.GetHeight() / 2d);
            double bottomLeftWidth = Math.Min(bottomLeftRadius.GetWidth(), bounds.GetWidth() / 2d);
            double bottomLeftHeight = Math.Min(bottomLeftRadius.GetHeight(), bounds.GetHeight() / 2d);

            double controlWidth1 = ControlFactor * topLeftWidth;
            double controlHeight1 = ControlFactor * topLeftHeight;
            double controlWidth2 = ControlFactor * topRightWidth;
            double controlHeight2 = ControlFactor * topRightHeight;
            double controlWidth3 = ControlFactor * bottomRightWidth;
            double controlHeight3 = ControlFactor * bottomRightHeight;
            double controlWidth4 = ControlFactor * bottomLeftWidth;
            double controlHeight4 = ControlFactor * bottomLeftHeight;

            double topLeftControlX = left + controlWidth1;
            double topLeftControlY = top + controlHeight1;
            double topRightControlX = right - controlWidth2;
            double topRightControlY = top + controlHeight2;
            double bottomRightControlX = right - controlWidth3;
            double bottomRightControlY = bottom - controlHeight3;
            double bottomLeftControlX = left + controlWidth4;
            double bottomLeftControlY = bottom - controlHeight4;

            double topLeftEndX = left + topLeftWidth;
            double topLeftStartY = top + topLeftHeight;
            double topRightStartX = right - topRightWidth;
            double topRightEndY = top + topRightHeight;
            double bottomRightEndX = right - bottomRightWidth;
            double bottomRightStartY = bottom - bottomRightHeight;
            double bottomLeftStartX = left + bottomLeftWidth;
            double bottomLeftEndY = bottom - bottomLeftHeight;

            return MoveTo(VectorFactory.Create(left, topLeftStartY), isFilled, isClosed)
                .CubicTo(VectorFactory.Create(left, topLeftControlY), VectorFactory.Create(topLeftControlX, top), VectorFactory.Create(topLeftEndX, top), isClosed, true)
                .LineTo(VectorFactory.Create(topRightStartX, top), isClosed, true)
                .CubicTo(VectorFactory.Create(topRightControlX, top), VectorFactory.Create(right, topRightControlY), VectorFactory.Create(right, topRightEndY), isClosed, true)
                .LineTo(VectorFactory.Create(right, bottomRightStartY), isClosed, true)
                .CubicTo(VectorFactory.Create(right, bottomRightControlY), VectorFactory.Create(bottomRightControlX, bottom), VectorFactory.Create(bottomRightEndX, bottom), isClosed, true)
                .LineTo(VectorFactory.Create(bottomLeftStartX, bottom), isClosed, true)
                .CubicTo(VectorFactory.Create(bottomLeftControlX, bottom), VectorFactory.Create(left, bottomLeftControlY), VectorFactory.Create(left, bottomLeftEndY), isClosed, true);
        }

        public PathBuilder AddEllipse(Vector2 center, DoubleSize radius, bool isFilled, bool isClosed)
        {
            // 0.5522847498307935 below is the usual 4(√2 − 1)/3 for approximating a quarter circle
            // with one cubic. The figure starts at the rightmost point and passes the bottom, left
            // and top, clockwise in a Y-down space, back to the start with four smooth cubics.
            double left = center.X - radius.GetWidth();
            double top = center.Y - radius.GetHeight();
            double right = center.X + radius.GetWidth();
            double bottom = center.Y + radius.GetHeight();

            double controlWidth = radius.GetWidth() * 0.5522847498307935;
            double controlHeight = radius.GetHeight() * 0.5522847498307935;
            double leftControl = center.X - controlWidth;
            double topControl = center.Y - controlHeight;
            double rightControl = center.X + controlWidth;
            double bottomControl = center.Y + controlHeight;

            return MoveTo(VectorFactory.Create(right, center.Y), isFilled, isClosed)
                .CubicTo(VectorFactory.Create(right, bottomControl), VectorFactory.Create(rightControl, bottom), VectorFactory.Create(center.X, bottom), isClosed, true)
                .CubicTo(VectorFactory.Create(leftControl, bottom), VectorFactory.Create(left, bottomControl), VectorFactory.Create(left, center.Y), isClosed, true)
                .CubicTo(VectorFactory.Create(left, topControl), VectorFactory.Create(leftControl, top), VectorFactory.Create(center.X, top), isClosed, true)
                .CubicTo(VectorFactory.Create(rightControl, top), VectorFactory.Create(right, topControl), VectorFactory.Create(right, center.Y), isClosed, true);
        }

        public PathBuilder AddCircle(Vector2 center, double radius, bool isFilled, bool isClosed)
        {
            return AddEllipse(center, new DoubleSize(radius, radius), isFilled, isClosed);
        }

        public PathBuilder AddPolyline(IEnumerable<Vector2> points, int count)
        {
            // An unfilled open polyline with stroked lines; the sequence is enumerated twice, by
            // First and by Skip.
            return MoveTo(points.First(), false, false).PolyLineTo(points.Skip(1), count - 1, true, false);
        }

        public PathBuilder AddPolyline(IEnumerable<Vector2> points, int count, bool isFilled, bool isClosed)
        {
            // The lines are stroked only when isClosed is true.
            return MoveTo(points.First(), isFilled, isClosed).PolyLineTo(points.Skip(1), count - 1, isClosed, false);
        }

        public PathBuilder AddArc(Bounds bounds, double startAngle, double sweepAngle, bool isFilled, bool isClosed)
        {
            return AddArc(bounds, startAngle, sweepAngle, 0d, 1d, isFilled, isClosed);
        }

        public PathBuilder AddArc(Bounds bounds, double startAngle, double sweepAngle, double innerRatio, double scale, bool isFilled, bool isClosed)
        {
            // Shrinks the bounds around their center by scale and divides innerRatio by scale, so
            // the inner edge keeps its size relative to the original bounds. Example: 100 × 100
            // bounds at 0,0 with scale 0.5 become 50 × 50 at 25,25, and innerRatio 0.4 becomes
            // 0.8, an inner radius of 20.
            double width = bounds.GetWidth() * scale;
            double height = bounds.GetHeight() * scale;

            bounds = new Bounds(bounds.GetX() + (bounds.GetWidth() - width) / 2d, bounds.GetY() + (bounds.GetHeight() - height) / 2d, width, height);
            innerRatio /= scale;

            var radii = new DoubleSize(bounds.GetWidth() / 2d, bounds.GetHeight() / 2d);
            var center = VectorFactory.Create(bounds.GetX() + radii.GetWidth(), bounds.GetY() + radii.GetHeight());
            // The angles are in radians; the start point lies on the ellipse at startAngle.
            var point = VectorFactory.Create(center.X + radii.GetWidth() * Math.Cos(startAngle), center.Y + radii.GetHeight() * Math.Sin(startAngle));

            var builder = MoveTo(point, isFilled, isClosed).ArcTo(ref point, radii, startAngle, sweepAngle, Matrix3x2.Identity, isClosed, false);

            // The inner point lies on the same ray from the center as the outer arc's end, scaled
            // by innerRatio.
            var innerPoint = VectorFactory.Create(center.X + (point.X - center.X) * innerRatio, center.Y + (point.Y - center.Y) * innerRatio);

            // The inner arc runs back from the end angle with the sweep negated, so the outer arc,
            // the connecting line and the inner arc trace the shape in one direction.
            return builder.LineTo(innerPoint, true, false)
                .ArcTo(ref innerPoint, new DoubleSize(radii.GetWidth() * innerRatio, radii.GetHeight() * innerRatio), startAngle + sweepAngle, -sweepAngle, Matrix3x2.Identity, isClosed, false);
        }

        public PathBuilder AppendPath(VectorPath path)
        {
            // Replays every segment in order through the derived builder's calls.
            using (var enumerator = path.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    var segment = enumerator.Current;
                    AppendSegment(segment);
                }
            }

            return this;
        }

        public PathBuilder CopyFigure(ref PathEnumerator enumerator)
        {
            // Expects Current on a Figure entry. It copies that figure and its drawing segments
            // and leaves the enumerator on the next Figure entry, or past the end with Current
            // default.
            var figure = (FigureSegment)enumerator.Current;
            MoveTo(figure.GetStart(), figure.IsFilled(), figure.IsClosed());

            while (enumerator.MoveNext() && enumerator.Current.GetKind() > SegmentKind.Figure)
            {
                AppendSegment(enumerator.Current);
            }

            return this;
        }

        public PathBuilder AppendSegment(PathSegment2 segment)
        {
            return AppendSegmentTo(segment, segment.GetEndPoint());
        }

        public PathBuilder AppendSegmentTo(PathSegment2 segment, Vector2 endPoint)
        {
            // Uses endPoint in place of the segment's own end while taking every other point and
            // flag from the segment.
            switch (segment.GetKind())
            {
                case SegmentKind.Figure:
                    var figure = (FigureSegment)segment;
                    MoveTo(endPoint, figure.IsFilled(), figure.IsClosed());
                    break;

                case SegmentKind.Line:
                    var line = (LineSegment2)segment;
                    LineTo(endPoint, line.IsStroked(), line.IsSmoothJoin());
                    break;

                case SegmentKind.QuadraticBezier:
                    var quadratic = (QuadraticSegment)segment;
                    QuadTo(quadratic.GetControl(), endPoint, quadratic.IsStroked(), quadratic.IsSmoothJoin());
                    break;

                case SegmentKind.Bezier:
                    var bezier = (CubicSegment)segment;
                    CubicTo(bezier.GetControl1(), bezier.GetControl2(), endPoint, bezier.IsStroked(), bezier.IsSmoothJoin());
                    break;

                case SegmentKind.Arc:
                    var arc = (ArcSegment2)segment;
                    ArcTo(arc.GetRadii(), endPoint, arc.IsClockwise(), arc.IsLargeArc(), arc.GetRotationAngle(), arc.IsStroked(), arc.IsSmoothJoin());
                    break;
            }

            return this;
        }

        public PathBuilder AppendFigures(VectorPath path)
        {
            // Copies only filled figures. The loop relies on CopyFigure and AdvanceToNextFigure
            // both stopping on the next Figure entry, and on a default Current having kind 0 at
            // the end, which also makes an empty path copy nothing.
            var enumerator = path.GetEnumerator();
            enumerator.MoveNext();

            while (enumerator.Current.GetKind() > 0)
            {
                if (((FigureSegment)enumerator.Current).IsFilled())
                {
                    CopyFigure(ref enumerator);
                }
                else
                {
                    enumerator.AdvanceToNextFigure();
                }
            }

            return this;
        }

        public PathBuilder AppendOutline(VectorPath path)
        {
            // Copies only the stroked parts. Each run of stroked segments becomes an unfilled,
            // open figure starting where the run starts, and any unstroked segment breaks the run.
            // A closed figure with no break is closed with Close; after a break, an explicit line
            // from the last point back to the figure start finishes it.
            bool isClosed = false;
            bool isDrawing = false;
            bool isContinuous = true;
            Vector2 figureStart = default;
            Vector2 lastPoint = default;

            using (var enumerator = path.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    var segment = enumerator.Current;

                    switch (segment.GetKind())
                    {
                        case SegmentKind.Figure:
                            if (isClosed)
                            {
                                // The previous figure is finished when a new one starts; the same
                                // logic repeats after the loop for the last figure.
                                if (isContinuous)
                                {
                                    if (isDrawing)
                                    {
                                        Close();
                                    }
                                }
                                else
                                {
                                    if (!isDrawing)
                                    {
                                        // If the previous figure ended on an unstroked segment, a
                                        // new unfilled figure starts at its last point just to
                                        // carry the closing edge.
                                        MoveTo(lastPoint, false, false);
                                    }

                                    LineTo(figureStart, true, false);
                                }
                            }

                            var figure = (FigureSegment)segment;
                            isClosed = figure.IsClosed();
                            isDrawing = false;
                            isContinuous = true;
                            figureStart = figure.GetStart();
                            lastPoint = figureStart;
                            break;

                        case SegmentKind.Line:
                            var line = (LineSegment2)segment;

                            if (line.IsStroked())
                            {
                                if (!isDrawing)
                                {
                                    MoveTo(lastPoint, false, false);
                                    isDrawing = true;
                                }

                                LineTo(line.GetPoint(), line.IsStroked(), line.IsSmoothJoin());
                            }
                            else
                            {
                                isDrawing = false;
                                isContinuous = false;
                            }

                            // lastPoint advances even over unstroked segments, so the next stroked
                            // run starts in the right place.
                            lastPoint = line.GetPoint();
                            break;

                        case SegmentKind.QuadraticBezier:
                            var quadratic = (QuadraticSegment)segment;

                            if (quadratic.IsStroked())
                            {
                                if (!isDrawing)
                                {
                                    MoveTo(lastPoint, false, false);
                                    isDrawing = true;
                                }

                                QuadTo(quadratic.GetControl(), quadratic.GetEnd(), quadratic.IsStroked(), quadratic.IsSmoothJoin());
                            }
                            else
                            {
                                isDrawing = false;
                                isContinuous = false;
                            }

                            lastPoint = quadratic.GetEnd();
                            break;

                        case SegmentKind.Bezier:
                            var bezier = (CubicSegment)segment;

                            if (bezier.IsStroked())
                            {
                                if (!isDrawing)
                                {
                                    MoveTo(lastPoint, false, false);
                                    isDrawing = true;
                                }

                                CubicTo(bezier.GetControl1(), bezier.GetControl2(), bezier.GetEnd(), bezier.IsStroked(), bezier.IsSmoothJoin());
                            }
                            else
                            {
                                isDrawing = false;
                                isContinuous = false;
                            }

                            lastPoint = bezier.GetEnd();
                            break;

                        case SegmentKind.Arc:
                            var arc = (ArcSegment2)segment;

                            if (arc.IsStroked())
                            {
                                if (!isDrawing)
                                {
                                    MoveTo(lastPoint, false, false);
                                    isDrawing = true;
                                }

                                ArcTo(arc.GetRadii(), arc.GetEndPoint(), arc.IsClockwise(), arc.IsLargeArc(), arc.GetRotationAngle(), arc.IsStroked(), arc.IsSmoothJoin());
                            }
                            else
                            {
                                isDrawing = false;
                                isContinuous = false;
                            }

                            lastPoint = arc.GetEndPoint();
                            break;
                    }
                }
            }

            if (isClosed)
            {
                if (isContinuous)
                {
                    Close();
                }
                else
                {
                    if (!isDrawing)
                    {
                        MoveTo(lastPoint, false, false);
                    }

                    LineTo(figureStart, true, false);
                }
            }

            return this;
        }
    }

    public readonly struct QuadraticSegment
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly Vector2 control;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly Vector2 end;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly bool isStroked;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly bool isSmoothJoin;

        public QuadraticSegment(Vector2 control, Vector2 end, bool isStroked = true, bool isSmoothJoin = false)
        {
            this.control = control;
            this.end = end;
            this.isStroked = isStroked;
            this.isSmoothJoin = isSmoothJoin;
        }

        /// <summary>
        /// A quadratic's control and end with its flags; its start is the previous segment's end.
        /// </summary>
        public Vector2 GetControl()
        {
            return control;
        }

        public Vector2 GetEnd()
        {
            return end;
        }

        public bool IsStroked()
        {
            return isStroked;
        }

        public bool IsSmoothJoin()
        {
            return isSmoothJoin;
        }

        public override string ToString() => FormatQuad(null, null);

        public string FormatQuad(string format, IFormatProvider provider)
        {
            return string.Format(provider, StringResources.GetString(1104276865), GetControl().ToString(format, provider), GetEnd().ToString(format, provider)) + PathSegment2.FormatFlags(IsStroked(), IsSmoothJoin());
        }

        // The start point is the end point of the previous segment.
        public CubicSegment ToCubic(Vector2 start)
        {
            // Degree elevation: each cubic control lies two thirds of the way from an end toward
            // the quadratic control. Example: start (0,0), control (3,3) and end (6,0) give
            // controls (2,2) and (4,2).
            return new CubicSegment(start + 2f / 3f * (GetControl() - start), GetEnd() + 2f / 3f * (GetControl() - GetEnd()), GetEnd(), IsStroked(), IsSmoothJoin());
        }
    }

    /// <summary>
    /// Endpoint-form elliptical arc with radii, end point, sweep direction, large-arc choice and
    /// rotation in degrees; its start is the previous segment's end.
    /// </summary>
    public readonly struct ArcSegment2
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly DoubleSize radii;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly Vector2 endPoint;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly bool isClockwise;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly bool isLargeArc;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly double rotationAngle;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly bool isStroked;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly bool isSmoothJoin;

        public ArcSegment2(DoubleSize radii, Vector2 endPoint, bool isClockwise = false, bool isLargeArc = false, double rotationAngle = 0d, bool isStroked = true, bool isSmoothJoin = false)
        {
            this.radii = radii;
            this.endPoint = endPoint;
            this.isClockwise = isClockwise;
            this.isLargeArc = isLargeArc;
            this.rotationAngle = rotationAngle;
            this.isStroked = isStroked;
            this.isSmoothJoin = isSmoothJoin;
        }

        public DoubleSize GetRadii()
        {
            return radii;
        }

        public Vector2 GetEndPoint()
        {
            return endPoint;
        }

        public bool IsClockwise()
        {
            return isClockwise;
        }

        public bool IsLargeArc()
        {
            return isLargeArc;
        }

        public double GetRotationAngle()
        {
            return rotationAngle;
        }

        public bool IsStroked()
        {
            return isStroked;
        }

        public bool IsSmoothJoin()
        {
            return isSmoothJoin;
        }

        public override string ToString() => FormatArc(null, null);

        public string FormatArc(string format, IFormatProvider provider)
        {
            // Lists the end point, then optional markers for clockwise, large arc and a non-zero
            // rotation, then the flag text.
            return string.Format(provider, StringResources.GetString(1104277349), GetEndPoint().ToString(format, provider))
                + (IsClockwise() ? StringResources.GetString(1104276636) : string.Empty)
                + (IsLargeArc() ? StringResources.GetString(1104276647) : string.Empty)
                + (GetRotationAngle() != 0d ? StringResources.GetString(1104276697) + GetRotationAngle().ToString(format, provider) : string.Empty)
                + PathSegment2.FormatFlags(IsStroked(), IsSmoothJoin());
        }

        /// <summary>
        /// Moves point, taken to lie on the ellipse at startAngle, to the ellipse point at
        /// startAngle + sweepAngle by adding the difference of the two ellipse positions, and
        /// returns an arc to it with rotation 0, clockwise when the sweep is positive and large
        /// when it exceeds π. Example: radius 10, start 0, sweep π/2 and point (10,0) give the new
        /// point (0,10).
        /// </summary>
        public static ArcSegment2 FromEndpoints(ref Vector2 point, DoubleSize radii, double startAngle, double sweepAngle, bool isStroked, bool isSmoothJoin)
        {
            double endAngle = startAngle + sweepAngle;
            startAngle = NormalizeRadians(startAngle);
            endAngle = NormalizeRadians(endAngle);

            // For unequal radii the angles are converted to parametric angles before the ellipse
            // positions are computed.
            if (radii.GetWidth() != radii.GetHeight())
            {
                startAngle = AdjustForEllipse(startAngle, radii);
                endAngle = AdjustForEllipse(endAngle, radii);
            }

            point = VectorFactory.Create(radii.GetWidth() * Math.Cos(endAngle), radii.GetHeight() * Math.Sin(endAngle))
                + (point - VectorFactory.Create(radii.GetWidth() * Math.Cos(startAngle), radii.GetHeight() * Math.Sin(startAngle)));

            return new ArcSegment2(radii, point, sweepAngle > 0d, Math.Abs(sweepAngle) > Math.PI, 0d, isStroked, isSmoothJoin);
        }

        public ArcFlattener Flatten(Vector2 startPoint)
        {
            return new ArcFlattener(startPoint, this);
        }

        /// <summary>
        /// Maps any angle into the range 0 to 2π; -π/2 becomes 3π/2.
        /// </summary>
        private static double NormalizeRadians(double angle)
        {
            angle %= 2 * Math.PI;

            if (angle < 0d)
            {
                angle = 2 * Math.PI + angle;
            }

            return angle;
        }

        /// <summary>
        /// Returns the parametric angle θ with tan θ = (rx / ry) · tan φ, in the same half-turn as
        /// φ; angles whose tangent is near zero, such as 0 and π, are returned unchanged. Example:
        /// rx 2, ry 1 and φ = π/4 give π/2 − atan(0.5) ≈ 1.107, whose tangent is 2.
        /// </summary>
        private static double AdjustForEllipse(double angle, DoubleSize radii)
        {
            double tan = Math.Tan(angle);

            if (Math.Abs(tan) > 1e-10)
            {
                return (angle < Math.PI ? Math.PI / 2 : 3 * Math.PI / 2) - Math.Atan(radii.GetHeight() / radii.GetWidth() / tan);
            }

            return angle;
        }

        /// <returns>The radius, or 0 when it is negative or too small for the given distance.</returns>
        private static double ClampRadius(double lengthSquared, double radius)
        {
            // Example: with lengthSquared 100, any radius whose square exceeds 1e-10 is kept, so
            // 1e-6 becomes 0.
            if (radius * radius > lengthSquared * 1e-12)
            {
                if (!(radius < 0d))
                {
                    return radius;
                }

                return 0d;
            }

            return 0d;
        }

        /// <returns>The number of cubic curves the arc is split into.</returns>
        private static int ComputeArcParts(Vector2 start, Vector2 end, bool isLargeArc, bool isClockwise, out double cos, out double sin)
        {
            // Start and end are unit vectors from the ellipse center, so cos and sin first hold
            // the cosine and sine of the angle between them. A non-negative cosine gives one part
            // for the small arc, returned with these raw values, and four for the large; a
            // negative cosine gives two for the small arc and three for the large. Example: start
            // (1,0), end (-1,0), small and clockwise: cos -1, two parts, angle π, step π/2.
            cos = start.X * end.X + start.Y * end.Y;
            sin = start.X * end.Y - start.Y * end.X;

            int partsCount;

            if (cos >= 0d)
            {
                if (isLargeArc)
                {
                    partsCount = 4;
                }
                else
                {
                    return 1;
                }
            }
            else if (isLargeArc)
            {
                partsCount = 3;
            }
            else
            {
                partsCount = 2;
            }

            double angle = Math.Atan2(sin, cos);

            // A clockwise arc keeps its angle positive and any other keeps it negative, so the
            // step turns the right way.
            if (isClockwise)
            {
                if (angle < 0d)
                {
                    angle += 2 * Math.PI;
                }
            }
            else if (angle > 0d)
            {
                angle -= 2 * Math.PI;
            }

            angle /= partsCount;

            cos = Math.Cos(angle);
            sin = Math.Sin(angle);

            return partsCount;
        }

        /// <summary>
        /// Computes the control point distance of a cubic curve that approximates a unit arc.
        /// </summary>
        private static double ComputeKappa(double cos, double radius)
        {
            // With radius 1, halfSquared is cos²(θ/2) and the root of sinSquared is sin(θ/2),
            // giving 4(1 − cos(θ/2)) / (3 sin(θ/2)), which equals (4/3)·tan(θ/4). Example: a
            // quarter turn (cos 0) gives about 0.5523. Very small steps return 0.
            double radiusSquared = radius * radius;
            double kappa = 0d;

            double halfSquared = (radiusSquared + cos) / 2d;

            if (halfSquared < 0d)
            {
                return kappa;
            }

            double sinSquared = radiusSquared - halfSquared;

            if (sinSquared <= 0d)
            {
                return kappa;
            }

            sinSquared = Math.Sqrt(sinSquared);
            halfSquared = Math.Sqrt(halfSquared);

            kappa = 4d * (radius - halfSquared) / 3d;

            if (kappa <= sinSquared * 1e-06)
            {
                kappa = 0d;
            }
            else
            {
                kappa = 4d * (radius - halfSquared) / sinSquared / 3d;
            }

            return kappa;
        }

        /// <summary>
        /// Emits the arc as GetSegmentCount cubics. The work happens in a space where the arc's
        /// ellipse is the unit circle centered at the origin, and matrix maps that space back to
        /// path coordinates. Each step rotates currentPoint by the per-part angle and places
        /// control points along the tangents scaled by kappa.
        /// </summary>
        public struct ArcFlattener : IEnumerator<CubicSegment>
        {
            /// <summary>
            /// -2 when start and end coincide (count -1), -1 when a radius is zero (count 0, which
            /// callers draw as a line), otherwise the number of parts minus one.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private readonly int lastIndex;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private readonly Vector2 unitStart;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private readonly Vector2 unitEnd;

            /// <summary>
            /// Used as the exact end of the last cubic so rounding in the rotations never moves the
            /// arc's end.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private readonly Vector2 endPoint;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private readonly Matrix3x2 matrix;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private readonly double cos;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private readonly double sin;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private readonly double kappa;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private readonly bool isStroked;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private readonly bool isSmoothJoin;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private Vector2 currentPoint;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private Vector2 currentTangent;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private Vector2 nextTangent;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private int index;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private CubicSegment current;

            internal ArcFlattener(Vector2 startPoint, ArcSegment2 arc)
            {
                // Holds half the vector from start to end; the chord midpoint is added later
                // through the matrix translation.
                var center = new Vector2((arc.GetEndPoint().X - startPoint.X) / 2f, (arc.GetEndPoint().Y - startPoint.Y) / 2f);
                float lengthSquared = center.X * center.X + center.Y * center.Y;

                if (lengthSquared < 1e-12)
                {
                    // Start and end coincide: nothing is drawn.
                    lastIndex = -2;
                    unitStart = default;
                    unitEnd = default;
                    matrix = Matrix3x2.Identity;
                    cos = 0d;
                    sin = 0d;
                    kappa = 0d;
                }
                else
                {
                    // Radii that are negative or tiny compared with the chord become 0.
                    var radii = new DoubleSize(ClampRadius(lengthSquared, arc.GetRadii().GetWidth()), ClampRadius(lengthSquared, arc.GetRadii().GetHeight()));

                    if (radii.GetWidth() == 0d || radii.GetHeight() == 0d)
                    {
                        // A zero radius turns the arc into a line.
                        lastIndex = -1;
                        unitStart = default;
                        unitEnd = default;
                        matrix = default;
                        cos = 0d;
                        sin = 0d;
                        kappa = 0d;
                    }
                    else
                    {
                        // The rotation is in degrees and is negated so the half-chord is turned
                        // into the ellipse's own axes.
                        double angle = -arc.GetRotationAngle() * (Math.PI / 180);
                        double angleCos = Math.Cos(angle);
                        double angleSin = Math.Sin(angle);

                        double rotatedX = center.X * angleCos - center.Y * angleSin;
                        center = VectorFactory.Create(rotatedX, center.X * angleSin + center.Y * angleCos);
                        // Dividing by the radii maps the ellipse onto the unit circle, so the
                        // half-chord's squared length shows whether the chord fits: above 1 the
                        // radii are too small.
                        center = VectorFactory.Create(center.X / radii.GetWidth(), center.Y / radii.GetHeight());

                        lengthSquared = center.X * center.X + center.Y * center.Y;

                        bool isRadiusTooSmall = false;
                        Vector2 offset;

                        // Radii too small: both are scaled up by the half-chord length so the
                        // chord becomes a diameter, the center sits at the chord midpoint with
                        // zero offset, and the half-chord is normalized to unit length. Example: a
                        // half-chord length of 2 doubles both radii.
                        if (lengthSquared > 1f)
                        {
                            double scale = Math.Sqrt(lengthSquared);
                            radii = new DoubleSize(radii.GetWidth() * scale, radii.GetHeight() * scale);
                            offset = new Vector2(0f, 0f);
                            isRadiusTooSmall = true;
                            center = VectorFactory.Create(center.X / scale, center.Y / scale);
                        }
                        else
                        {
                            // Otherwise the center lies off the midpoint on the chord's
                            // perpendicular at distance √(1 − L), which is factor times the
                            // half-chord length, and the side depends on whether the large-arc and
                            // clockwise flags differ. Example: L 0.5 gives factor 1, so the offset
                            // is as long as the half-chord.
                            double factor = Math.Sqrt((1f - lengthSquared) / lengthSquared);

                            if (arc.IsLargeArc() != arc.IsClockwise())
                            {
                                offset = VectorFactory.Create(-factor * center.Y, factor * center.X);
                            }
                            else
                            {
                                offset = VectorFactory.Create(factor * center.Y, -factor * center.X);
                            }
                        }

                        // Start and end measured from the center; both have unit length because
                        // the half-chord and offset are perpendicular and their squared lengths
                        // sum to 1.
                        unitStart = new Vector2(-center.X - offset.X, -center.Y - offset.Y);
                        unitEnd = new Vector2(center.X - offset.X, center.Y - offset.Y);

                        // Combines the radii, the rotation and the chord midpoint, so unit-space
                        // points map back to path coordinates.
                        matrix = VectorFactory.CreateMatrix(
                            angleCos * radii.GetWidth(),
                            -angleSin * radii.GetWidth(),
                            angleSin * radii.GetHeight(),
                            angleCos * radii.GetHeight(),
                            (arc.GetEndPoint().X + startPoint.X) / 2f,
                            (arc.GetEndPoint().Y + startPoint.Y) / 2f);

                        if (!isRadiusTooSmall)
                        {
                            // Moves the translation from the chord midpoint to the true ellipse
                            // center by adding the mapped offset.
                            matrix.M31 += matrix.M11 * offset.X + matrix.M21 * offset.Y;
                            matrix.M32 += matrix.M12 * offset.X + matrix.M22 * offset.Y;
                        }

                        // kappa is computed for one part's rotation, since every part turns
                        // through the same angle.
                        lastIndex = ComputeArcParts(unitStart, unitEnd, arc.IsLargeArc(), arc.IsClockwise(), out cos, out sin) - 1;
                        kappa = ComputeKappa(cos, 1d);

                        if (!arc.IsClockwise())
                        {
                            // A counterclockwise arc turns the other way, so its tangent offsets
                            // point the other way too.
                            kappa = -kappa;
                        }
                    }
                }

                endPoint = arc.GetEndPoint();
                isStroked = arc.IsStroked();
                isSmoothJoin = arc.IsSmoothJoin();
                currentPoint = unitStart;
                // At a point p on the unit circle the tangent is (-p.Y, p.X); scaled by kappa it
                // gives the control offset.
                currentTangent = VectorFactory.Create(-kappa * currentPoint.Y, kappa * currentPoint.X);
                nextTangent = default;
                index = 0;
                current = default;
            }

            public readonly CubicSegment Current => current;

            private void SetCurrent(CubicSegment value)
            {
                current = value;
            }

            public int GetSegmentCount()
            {
                return lastIndex + 1;
            }

            public bool MoveNext()
            {
                // Intermediate parts rotate the point by the step and map both controls and the
                // end through the matrix; the final part below ends on unitEnd and the stored
                // endPoint. A negative lastIndex fails both tests, so nothing is yielded.
                if (index < lastIndex)
                {
                    var next = VectorFactory.Create(currentPoint.X * cos - currentPoint.Y * sin, currentPoint.X * sin + currentPoint.Y * cos);
                    nextTangent = VectorFactory.Create(-kappa * next.Y, kappa * next.X);

                    SetCurrent(new CubicSegment(
                        GeometryExtensions.TransformPoint(in matrix, currentPoint + currentTangent),
                        GeometryExtensions.TransformPoint(in matrix, next - nextTangent),
                        GeometryExtensions.TransformPoint(in matrix, in next),
                        isStroked,
                        isSmoothJoin));

                    currentPoint = next;
                    currentTangent = nextTangent;
                    index++;

                    return true;
                }

                if (index == lastIndex)
                {
                    nextTangent = VectorFactory.Create(-kappa * unitEnd.Y, kappa * unitEnd.X);

                    SetCurrent(new CubicSegment(
                        GeometryExtensions.TransformPoint(in matrix, currentPoint + currentTangent),
                        GeometryExtensions.TransformPoint(in matrix, unitEnd - nextTangent),
                        endPoint,
                        isStroked,
                        isSmoothJoin));

                    index++;

                    return true;
                }

                SetCurrent(default);
                return false;
            }

            public void Reset()
            {
                currentPoint = unitStart;
                currentTangent = VectorFactory.Create(-kappa * currentPoint.Y, kappa * currentPoint.X);
                nextTangent = default;
                index = 0;
                SetCurrent(default);
            }

            public void Dispose()
            {
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            object IEnumerator.Current => Current;
        }
    }

    /// <summary>
    /// A figure's start with its filled and closed flags, read from the Figure entry's two flag
    /// bits.
    /// </summary>
    public readonly struct FigureSegment
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly Vector2 start;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly bool isFilled;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly bool isClosed;

        public FigureSegment(Vector2 start, bool isFilled = true, bool isClosed = false)
        {
            this.start = start;
            this.isFilled = isFilled;
            this.isClosed = isClosed;
        }

        public Vector2 GetStart()
        {
            return start;
        }

        public bool IsFilled()
        {
            return isFilled;
        }

        public bool IsClosed()
        {
            return isClosed;
        }

        public override string ToString() => FormatFigure(null, null);

        public string FormatFigure(string format, IFormatProvider provider)
        {
            // Lists the start point, then optional markers for a closed and an unfilled figure.
            return string.Format(provider, StringResources.GetString(1104276542), GetStart().ToString(format, provider))
                + (IsClosed() ? StringResources.GetString(1104276572) : string.Empty)
                + (!IsFilled() ? StringResources.GetString(1104276596) : string.Empty);
        }
    }

    /// <summary>
    /// The operation that Combine hands to PathCombiner.
    /// </summary>
    public enum BooleanOp
    {
        Union = 0,
        Intersect = 1,
        Xor = 2,
        Exclude = 3,
    }

    /// <summary>
    /// Values start at 1 so that 0, the kind of a default PathSegment2, means no segment; all stay
    /// below 16 to fit under KindMask.
    /// </summary>
    public enum SegmentKind : byte
    {
        Figure = 1,
        Line = 2,
        QuadraticBezier = 3,
        Bezier = 4,
        Arc = 5,
    }
}

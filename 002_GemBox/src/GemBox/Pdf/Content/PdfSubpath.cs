/*
 * Holds one subpath of a PDF path: a start point, a closed flag and an ordered segment collection
 * whose parent is this instance. Changes made through StartPoint and IsClosed send a change notice
 * to the graphics-state owner of the collection holding the subpath; a detached subpath sends
 * none. The same data leaves in three forms: AppendTo replays it into a geometry builder,
 * WritePath emits content operators, and ToPdfArray builds nested number arrays. Predicates such
 * as IsDot, IsRectangle and HasContent classify the shape from its points and flags.
 */
namespace GemBox.Pdf.Content;

using System.Collections.Generic;
using System.Diagnostics;
using GemBox.Pdf.Objects;

/// <summary>
/// Represents subpath as a set of connected segments having start and end points.
/// </summary>
public sealed partial class PdfSubpath
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PdfPoint startPoint;
    /// <summary>
    /// When set, ToPdfArray repeats the start point at the end, and WritePath may emit a rectangle
    /// operator or a close operator.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool isClosed;
    /// <exclude/>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal PdfSubpathCollection? ownerCollection;
    /// <summary>
    /// Built once by the private core constructor, which makes this subpath the parent of the
    /// segment list.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly PdfLineSegmentCollection segments;

    /// <summary>
    /// A subpath with only a start point and no segments. If it is closed, IsDot treats it as a
    /// dot.
    /// </summary>
    internal PdfSubpath(PdfPoint startPoint, bool isClosed)
        : this(
            startPoint,
            isClosed,
            [])
    {
    }

    /// <summary>
    /// Builds a rectangle from one corner and signed offsets to the opposite corner. For example,
    /// start (10,20) with offsets 30 and 40 gives the opposite corner (40,60).
    /// </summary>
    internal PdfSubpath(
        PdfPoint startPoint,
        double destinationOffsetX,
        double destinationOffsetY,
        bool isClosed = true)
        : this(
            startPoint,
            isClosed,
            new List<PdfLineSegment>(3))
    {
        // The list gets capacity 3 before AddRectangleCorners fills it from the start point and
        // the computed opposite corner.
        this.Segments.AddRectangleCorners(
            startPoint,
            startPoint.X + destinationOffsetX,
            startPoint.Y + destinationOffsetY);
    }

    /// <summary>
    /// An open subpath made of one straight segment from startPoint to endPoint.
    /// </summary>
    internal PdfSubpath(PdfPoint startPoint, PdfPoint endPoint)
        : this(
            startPoint,
            false,
            new List<PdfLineSegment>(1)
            {
                new(endPoint)
            })
    {
    }

    /// <summary>
    /// Each given point becomes its own straight segment, in argument order. The overloads below do
    /// the same for four and five points.
    /// </summary>
    internal PdfSubpath(
        PdfPoint startPoint,
        bool isClosed,
        PdfPoint point1,
        PdfPoint point2,
        PdfPoint endPoint)
        : this(
            startPoint,
            isClosed,
            new List<PdfLineSegment>(3)
            {
                new(point1),
                new(point2),
                new(endPoint)
            })
    {
    }

    internal PdfSubpath(
        PdfPoint startPoint,
        bool isClosed,
        PdfPoint point1,
        PdfPoint point2,
        PdfPoint point3,
        PdfPoint endPoint)
        : this(
            startPoint,
            isClosed,
            new List<PdfLineSegment>(4)
            {
                new(point1),
                new(point2),
                new(point3),
                new(endPoint)
            })
    {
    }

    internal PdfSubpath(
        PdfPoint startPoint,
        bool isClosed,
        PdfPoint point1,
        PdfPoint point2,
        PdfPoint point3,
        PdfPoint point4,
        PdfPoint endPoint)
        : this(
            startPoint,
            isClosed,
            new List<PdfLineSegment>(5)
            {
                new(point1),
                new(point2),
                new(point3),
                new(point4),
                new(endPoint)
            })
    {
    }

    /// <summary>
    /// Forwarding the array as IList makes the call bind to the list overload, not back to this
    /// one.
    /// </summary>
    internal PdfSubpath(
        PdfPoint startPoint,
        bool isClosed,
        params PdfPoint[] generatedPoints)
        : this(startPoint, isClosed, generatedPoints as IList<PdfPoint>)
    {
    }

    /// <summary>
    /// PdfLineSegmentCollection.FromPoints builds the segments, reading the point list from index
    /// 0.
    /// </summary>
    internal PdfSubpath(
        PdfPoint startPoint,
        bool isClosed,
        IList<PdfPoint> generatedPoints)
        : this(
            startPoint,
            isClosed,
            PdfLineSegmentCollection.FromPoints(generatedPoints, 0))
    {
    }

    // Clones data without the parent.
    private PdfSubpath(PdfSubpath source) :
        this(
            source.startPoint,
            source.isClosed,
            new List<PdfLineSegment>(source.Segments))
    {
    }

    private PdfSubpath(
        PdfPoint startPoint,
        bool isClosed,
        List<PdfLineSegment> segments)
    {
        this.startPoint = startPoint;
        this.isClosed = isClosed;
        // Wraps the list in a segment collection whose parent is this subpath.
        this.segments = new(this, segments);
    }

    /// <exclude/>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly ArrayElementInfo pointArrayDescriptor = new(PdfObjectType2.Array, 0, PdfRequirement.Required, null);

    /// <summary>
    /// Replays the subpath into a geometry builder and shifts every point by offset. The closed
    /// flag reaches MoveTo only when stroking. Each segment draws itself through Draw, so the
    /// segment type decides between line and curve output.
    /// </summary>
    internal void AppendTo(PathGeometry4.PathBuilder2 builder, PdfPoint offset, bool checkClosed, bool isStroke)
    {
        builder.MoveTo(this.startPoint.ToOffsetVector2(offset), checkClosed, this.isClosed && isStroke);

        var segments = this.Segments;

        for (int i = 0; i < segments.Count; i++)
        {
            segments[i].Draw(builder, offset, isStroke);
        }
    }

    /// <summary>
    /// Gets collection of <see cref="PdfLineSegment"/> specifying segments which are all straight
    /// or have both control points defined. Straight segments use only the endpoints of the lines,
    /// whereas curved segments use two control points and an endpoint.
    /// </summary>
    public PdfLineSegmentCollection Segments => this.segments;

    /// <summary>
    /// Gets or sets the start point specifying the initial point of the subpath.
    /// </summary>
    public PdfPoint StartPoint
    {
        get => this.startPoint;
        set
        {
            // If the value is equal, the setter returns early, so assigning the same point sends
            // no change notice.
            if (this.startPoint != value)
            {
                this.startPoint = value;
                this.NotifyChanged();
            }
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the subpath should be closed to create a closed shape.
    /// </summary>
    public bool IsClosed
    {
        get => this.isClosed;
        set
        {
            // Same rule as StartPoint: a notice is sent only when the flag actually flips.
            if (this.isClosed != value)
            {
                this.isClosed = value;
                this.NotifyChanged();
            }
        }
    }

    /// <summary>
    /// Creates a new instance of <see cref="PdfSubpath"/> class
    /// whose values are equal to the values of this instance. The new and the original
    /// object won't be connected and changing the values of one of these two won't affect the other.
    /// </summary>
    public PdfSubpath Clone() => new(this);

    /// <exclude/>
    internal void NotifyChanged() => this.ownerCollection?.stateOwner.OnChanged();

    /// <summary>
    /// Returns the end point of the last segment, or the start point when there are no segments.
    /// SubpathCollectionWriter uses this as its current point when it continues a non-empty
    /// collection.
    /// </summary>
    internal PdfPoint GetEndPoint()
    {
        if (this.Segments.Count > 0)
        {
            return this.Segments[this.Segments.Count - 1].EndPoint;
        }

        return this.StartPoint;
    }

    /// <summary>
    /// A dot is either a closed subpath with no segments, or a subpath whose segments all end at
    /// the start point, as AllEndingAt reports. For example, start (5,5) with one line to (5,5) is
    /// a dot.
    /// </summary>
    internal bool IsDot()
        => this.Segments.Count == 0 && this.IsClosed
        || this.Segments.AllEndingAt(this.StartPoint);

    /// <summary>
    /// A subpath that is not a dot is always visible. A dot is visible only when the owner's paint
    /// mode includes stroke and the line cap is round. The dot branch dereferences ownerCollection,
    /// so the subpath must be attached to a collection.
    /// </summary>
    internal bool IsVisibleAsStroke()
        => !this.IsDot()
        || PaintOperatorExtensions.HasPaint(this.ownerCollection!.stateOwner.GetPaintMode(), PathPaintMode.Stroke)
        && this.ownerCollection!.stateOwner.GetLineCap() == PdfLineCap.Round;

    /// <summary>
    /// True when there is at least one segment or the subpath is closed. An open subpath with only
    /// a start point has no content.
    /// </summary>
    internal bool HasContent()
        => this.Segments.Count > 0 || this.IsClosed;

    /// <summary>
    /// Tests for an axis-aligned rectangle made of straight edges, in either direction. A closed
    /// subpath needs exactly three segments, because closing supplies the fourth edge. An open one
    /// needs four, and the fourth must be straight and end at the start point.
    /// </summary>
    internal bool IsRectangle()
    {
        var startPoint = this.StartPoint;
        var segments = this.Segments;

        const int MaxResult = 4;
        int expectedSegments;

        if (this.IsClosed)
        {
            expectedSegments = MaxResult - 1;
        }
        else
        {
            expectedSegments = MaxResult;

            if (segments.Count != expectedSegments)
            {
                return false;
            }

            // Index 3 is in range because the count was just checked to be four.
            var lastSegment = segments[3];

            if (!lastSegment.IsStraight || lastSegment.EndPoint != startPoint)
            {
                return false;
            }
        }

        if (segments.Count != expectedSegments)
        {
            return false;
        }

        var firstSegment = segments[0];

        if (!firstSegment.IsStraight)
        {
            return false;
        }

        var horizontalPoint = firstSegment.EndPoint;

        var secondSegment = segments[1];

        if (!secondSegment.IsStraight)
        {
            return false;
        }

        var diagonalPoint = secondSegment.EndPoint;

        var thirdSegment = segments[2];

        if (!thirdSegment.IsStraight)
        {
            return false;
        }

        var verticalPoint = thirdSegment.EndPoint;

        // If the first edge is horizontal, the second must be vertical. Example: (0,0), (10,0),
        // (10,5), (0,5) passes. A degenerate case such as all points equal also passes.
        if (startPoint.Y == horizontalPoint.Y)
        {
            return diagonalPoint.Y == verticalPoint.Y
                && startPoint.X == verticalPoint.X
                && horizontalPoint.X == diagonalPoint.X;
        }

        // This is the vertical-first order. Example: (0,0), (0,5), (10,5), (10,0) passes all four
        // checks.
        return startPoint.X == horizontalPoint.X
            && diagonalPoint.X == verticalPoint.X
            && startPoint.Y == verticalPoint.Y
            && horizontalPoint.Y == diagonalPoint.Y;
    }

    /// <summary>
    /// Transforms the start point and then the segments in place. No notice is sent here;
    /// PdfSubpathCollection.Transform sends one after all subpaths are done.
    /// </summary>
    internal void ApplyTransform(in PdfMatrix matrix)
    {
        this.startPoint = matrix.Transform(this.startPoint);
        this.Segments.TransformSegments(in matrix);
    }

    /// <summary>
    /// Returns whether the output closed the subpath. A closed shape that TryGetRectangleSize
    /// recognises becomes a single rectangle operator. Otherwise the method writes a move-to and
    /// the segments, and adds a close operator only when the subpath is closed and isFillRule is
    /// set.
    /// </summary>
    internal bool WritePath(ContentWriter writer, bool isFillRule)
    {
        if (this.IsClosed && this.Segments.TryGetRectangleSize(this.startPoint, out var radiusX, out var radiusY))
        {
            writer.WriteRectangle(this.startPoint, radiusX, radiusY);
            return true;
        }

        writer.WriteMoveTo(this.startPoint);
        this.Segments.WriteSegments(writer, this.startPoint);

        if (this.IsClosed && isFillRule)
        {
            writer.WriteClose();
            return true;
        }

        return false;
    }

    /// <summary>
    /// Produces [x y] for the start point, then [x y] for each straight segment or [c1x c1y c2x c2y
    /// x y] for each curve. Example: a closed subpath with start (0,0) and a line to (1,0) gives
    /// [[0 0] [1 0] [0 0]].
    /// </summary>
    internal PdfArray ToPdfArray()
    {
        var startPoint = this.StartPoint;

        // The capacity counts the start entry plus one entry per segment. The extra closing entry
        // is not included.
        var data = PdfArray.Create(1 + this.Segments.Count);
        var start = PdfArray.Create(2);

        start.Add(PdfNumber.Create(startPoint.X));
        start.Add(PdfNumber.Create(startPoint.Y));
        data.Add(start);

        for (var i = 0; i < this.Segments.Count; i++)
        {
            var segment = this.Segments[i];
            PdfArray point;

            if (segment.IsStraight)
            {
                point = PdfArray.Create(2);

                var endPoint = segment.EndPoint;

                point.Add(PdfNumber.Create(endPoint.X));
                point.Add(PdfNumber.Create(endPoint.Y));
            }
            else
            {
                point = PdfArray.Create(6);

                var controlPoint = segment.ControlPoint1;

                point.Add(PdfNumber.Create(controlPoint.X));
                point.Add(PdfNumber.Create(controlPoint.Y));

                controlPoint = segment.ControlPoint2;

                point.Add(PdfNumber.Create(controlPoint.X));
                point.Add(PdfNumber.Create(controlPoint.Y));

                var endPoint = segment.EndPoint;

                point.Add(PdfNumber.Create(endPoint.X));
                point.Add(PdfNumber.Create(endPoint.Y));
            }

            data.Add(point);
        }

        if (this.IsClosed)
        {
            // A closed subpath is marked by repeating the start point. A clone is added so the
            // start array object does not appear twice in the result.
            data.Add(start.Clone(true));
        }

        return data;
    }
}

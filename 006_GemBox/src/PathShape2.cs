using System.Collections.Generic;
using System.Diagnostics;

#pragma warning disable 1591

/// <summary>
/// Vector path representing shape, clip and other similar things. It consists of
/// multiple subpaths ('End' in each subpath is 'Start' of next subpath), optionally closed.
/// Each subpath is series of points and lines that connect those points. 
/// </summary>
internal sealed class PathShape2
{
    internal PathShape2(Point2D start, bool close) : this(start, close, new List<PairedValue>()) { }
    /// <summary>
    /// Builds three line pieces from start using the given width and height; closed by default, so
    /// the fourth side comes from closing.
    /// </summary>
    internal PathShape2(Point2D start, double addX, double addY, bool close = true)
        : this(start, close, new List<PairedValue>(3))
    {
        GetSegments().zql(start, start.X() + addX, start.Y() + addY);
    }
    internal PathShape2(Point2D start, Point2D end)
        : this(start, false, new List<PairedValue>(1) { new PairedValue(end) }) { }
    internal PathShape2(Point2D start, bool close, Point2D ca, Point2D cb, Point2D end)
        : this(start, close, new List<PairedValue>(3) { new PairedValue(ca), new PairedValue(cb), new PairedValue(end) }) { }
    internal PathShape2(Point2D start, bool close, Point2D ca, Point2D cb, Point2D c, Point2D end)
        : this(start, close, new List<PairedValue>(4) { new PairedValue(ca), new PairedValue(cb), new PairedValue(c), new PairedValue(end) }) { }
    internal PathShape2(Point2D start, bool close, Point2D ca, Point2D cb, Point2D c, Point2D d, Point2D end)
        : this(start, close, new List<PairedValue>(5) { new PairedValue(ca), new PairedValue(cb), new PairedValue(c), new PairedValue(d), new PairedValue(end) }) { }
    internal PathShape2(Point2D start, bool close, params Point2D[] elems) : this(start, close, (IList<Point2D>)elems) { }
    internal PathShape2(Point2D start, bool close, IList<Point2D> elems) : this(start, close, SegmentList.zqo(elems, 0)) { }

    /// <summary>
    /// Copies the piece list so edits to the clone do not touch this path; the owner is not copied.
    /// </summary>
    private PathShape2(PathShape2 clone) : this(clone.start, clone.isClosed, new List<PairedValue>(clone.GetSegments())) { }

    private PathShape2(Point2D start, bool close, List<PairedValue> list)
    {
        this.start = start;
        isClosed = close;
        segments = new SegmentList(this, list);
    }

    /// <summary>
    /// Start point of a subpath
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Point2D start;

    /// <summary>
    /// Whether path should be closed, i.e. whether end of last subpath is same as start of first subpath.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool isClosed;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal PathList owner;

    /// <summary>
    /// Holds the pieces of simple path with usual 2D coordinates. Path
    /// is built from start and pieces.
    /// </summary>
    private readonly SegmentList segments;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly RequirementWrapper defaultArrayType = 
        new RequirementWrapper(PdfObjectType2.Array, 0, PdfRequirement.Required, null);

    /// <summary>
    /// Every point is offset by the vector from start to the target, and closing is asked for only
    /// when the last subpath is included.
    /// </summary>
    internal void Draw(PathBuilder.Figure cr, Point2D to, bool addToBounds, bool includeLastSubpath)
    {
        cr.__n009f3fd79748a6457983b780(start.VectorTo(to), addToBounds, isClosed && includeLastSubpath);

        PairedValue piece;
        SegmentList subpathData = GetSegments();
        for (int i = 0; i < subpathData.Count; i++)
        {
            piece = subpathData[i];
            piece.ApplyTo(cr, to, includeLastSubpath);
        }
    }

    /// <summary>
    /// Pieces that make up path.
    /// </summary>
    public SegmentList GetSegments() => segments;

    /// <summary>
    /// Start point of path.
    /// </summary>
    public Point2D GetStartPoint() => start;

    /// <summary>
    /// Start point of path.
    /// </summary>
    public void SetStartPoint(Point2D value)
    {
        // Notifies only on a real change so the owner's cached shape is not reset needlessly.
        if (start != value)
        {
            start = value;
            NotifyChanged();
        }
    }

    /// <summary>
    /// Specifies whether path should be closed,i.e.whether end of last subpath is same as start of first subpath.
    /// </summary>
    public bool GetIsClosed() => isClosed;

    public void SetIsClosed(bool value)
    {
        if (isClosed != value)
        {
            isClosed = value;
            NotifyChanged();
        }
    }

    /// <summary>
    /// Clones path into new instance
    /// </summary>
    public PathShape2 Clone() => new PathShape2(this);

    /// <summary>
    /// Reset cached scene shape
    /// </summary>
    internal void NotifyChanged() => owner?.Context.__nef76fd8a41b8ea4670d5b1fc();

    /// <summary>
    /// End point of path.
    /// </summary>
    internal Point2D GetEndPoint() => GetSegments().Count > 0 ?
        GetSegments()[GetSegments().Count - 1].GetValue() : GetStartPoint();

    /// <summary>
    /// Whether path is empty, i.e. has no pieces except maybe straight line to start point, if closed.
    /// </summary>
    internal bool IsEmpty() => GetSegments().Count == 0 && GetIsClosed() || GetSegments().zqs(GetStartPoint());
    /// <summary>
    /// An empty path is still stroked when round caps are in use, since a zero-length stroke with
    /// round caps still paints a dot; this needs an owner.
    /// </summary>
    internal bool NeedsStroke() =>
			!IsEmpty() || PaintModeExtensions.HasFlag(owner.Context.__neb2380d421cabf67a7055462(), PaintTarget.Stroke) && owner.Context.__n15d53ce066913a3ec79d09eb() == LineCapStyle.Round;

    /// <summary>
    /// Whether path is NOT empty.
    /// </summary>
    internal bool HasSegments() => GetSegments().Count > 0 || GetIsClosed();

    /// <summary>
    /// Whether path is rectangle.
    /// </summary>
    internal bool IsRectangle()
    {
        PairedValue piece;

        Point2D startPoint = GetStartPoint();
        SegmentList pieces = GetSegments();

        // A closed rectangle needs three corners, since closing supplies the fourth side; an open
        // one needs a fourth line back to the start.
        if (isClosed)
        {
            if (pieces.Count != 3)
            {
                return false;
            }
        }
        else
        {
            if (pieces.Count != 4)
            {
                return false;
            }
            piece = pieces[3];
            if (!piece.IsSingle() || piece.GetValue() != startPoint)
            {
                return false;
            }
        }

        piece = pieces[0];
        if (!piece.IsSingle())
        {
            return false;
        }
        Point2D p0 = piece.GetValue();

        piece = pieces[1];
        if (!piece.IsSingle())
        {
            return false;
        }
        Point2D p1 = piece.GetValue();

        piece = pieces[2];
        if (!piece.IsSingle())
        {
            return false;
        }
        Point2D p2 = piece.GetValue();

        // Accepts either winding: the first edge may be horizontal or vertical, and the other
        // sides must alternate to match. Only axis-aligned rectangles pass.
        return startPoint.Y() == p0.Y() ?
            p1.Y() == p2.Y() && startPoint.X() == p2.X() && p0.X() == p1.X() :
            startPoint.X() == p0.X() && p1.X() == p2.X() && startPoint.Y() == p2.Y() && p0.Y() == p1.Y();
    }

    internal void Transform(in Matrix move)
    {
        start = move.byjr(start);
        GetSegments().zqp(in move);
    }

    internal bool Render(ColorPainter writer, bool includeLastSubpath)
    {
        // A closed path whose pieces form a simple shape is written in one call, skipping the
        // separate move and line commands.
        if (isClosed && GetSegments().zqt(start, out double startX, out double startY))
        {
            writer.__n94457eee5667c498380bfe75(start, startX, startY);
            return true;
        }

        writer.__n906215e074572ddd8ef8f6d4(start);

        GetSegments().zqu(writer, start);

        // Non-short-circuit AND; both are plain bools, so it acts like &&. Returns true only when
        // a close command was written.
        if (isClosed & includeLastSubpath)
        {
            writer.__na0471e74bb2c7249135f5a27();
            return true;
        }
        return false;
    }

    internal PdfArray ToPathData()
    {
        // One entry for the move-to plus one per piece; a close adds one more.
        var commandSet = PdfArray.cdkw(1 + GetSegments().Count);

        var moveTo = PdfArray.cdkw(2);
        moveTo.Add(NumericObject.Create(start.X()));
        moveTo.Add(NumericObject.Create(start.Y()));
        commandSet.Add(moveTo);

        PairedValue piece;
        for (int i = 0; i < GetSegments().Count; i++)
        {
            piece = GetSegments()[i];
            PdfArray command;
            // A single point is a line of two numbers; otherwise a curve of two control points and
            // an end, six numbers.
            if (piece.IsSingle())
            {
                command = PdfArray.cdkw(2);

                Point2D end = piece.GetValue();
                command.Add(NumericObject.Create(end.X()));
                command.Add(NumericObject.Create(end.Y()));
            }
            else
            {
                command = PdfArray.cdkw(6);

                Point2D c1 = piece.GetFirst();
                command.Add(NumericObject.Create(c1.X()));
                command.Add(NumericObject.Create(c1.Y()));

                Point2D c2 = piece.GetSecond();
                command.Add(NumericObject.Create(c2.X()));
                command.Add(NumericObject.Create(c2.Y()));

                Point2D end = piece.GetValue();
                command.Add(NumericObject.Create(end.X()));
                command.Add(NumericObject.Create(end.Y()));
            }
            commandSet.Add(command);
        }

        if (isClosed)
        {
            // Closing is written as a copy of the move-to command, not as a reference to the same
            // array.
            commandSet.Add(moveTo.cdlc(true));
        }

        return commandSet;
    }
}
#pragma warning restore 1591

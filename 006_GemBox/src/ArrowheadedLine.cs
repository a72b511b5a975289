/// <summary>
/// Produces the drawable outline of a custom-geometry line shape with optional arrowheads at either
/// end. GetPaths asks the base class for the geometry's paths. For each configured end it takes the
/// three segments nearest that end and lets CreateArrow build the arrowhead and possibly a
/// pulled-back point. It then rewrites the first or last path to use that point and appends the
/// arrowhead as an extra path. AddArrowheadFigure draws the arrowhead pointing along +Y from the
/// tip, and RotateAround turns it by the angle from GetEndAngle.
/// </summary>
internal sealed class ArrowheadedLine : vw
{
    private readonly CustomGeometry geometry;
    /// <summary>
    /// Null means no arrowhead at the start of the line; GetPaths tests this before doing any arrow
    /// work.
    /// </summary>
    private PositionAnchor startArrow;
    /// <summary>
    /// Same rule for the end of the line, which GetPaths handles before the start.
    /// </summary>
    private PositionAnchor endArrow;

    public ArrowheadedLine(CustomGeometry geometry, System.Collections.Generic.IDictionary<string, double> adjustments) : base(adjustments)
    {
        this.geometry = geometry;
    }

    public override Bounds ComputeBounds(ShapeBounds shapeBounds)
    {
        // Returned whenever the geometry cannot give a usable box: no geometry, a zero value in
        // either size slot, or baic() true.
        Bounds defaultBounds = new Bounds(shapeBounds.Left(), shapeBounds.Top(), shapeBounds.Width(), shapeBounds.Height());
        if (this.geometry == null)
        {
            return defaultBounds;
        }

        PageLayoutOptions layoutOptions = this.qwm(shapeBounds, this.geometry);
        gsb shape = this.geometry.bbwv();
        Bounds bounds = shape.blft(layoutOptions, default(System.Numerics.Vector2));
        if (bounds.bahy() == 0 || bounds.baia() == 0 || bounds.baic())
        {
            return defaultBounds;
        }

        // The measured box is relative to the shape, so its first two values are shifted by the
        // shape's Left and Top; e.g. an offset of (5, 2) in a shape at (100, 40) gives a box at
        // (105, 42).
        return new Bounds(bounds.baii() + shapeBounds.Left(), bounds.baij() + shapeBounds.Top(), bounds.bahy(), bounds.baia());
    }

    public override PathBuilder[] GetPaths(ShapeBounds shapeBounds)
    {
        PathBuilder[] paths = this.__n96b0e8b4a11c6540e2c105dc(shapeBounds, this.geometry);
        // With no arrowheads the base paths are returned as they are, without copying them into a
        // list.
        if (this.GetStartArrow() is null && this.GetEndArrow() is null)
        {
            return paths;
        }

        System.Collections.Generic.List<PathBuilder> result = System.Linq.Enumerable.ToList(paths);
        if (this.GetEndArrow() != null)
        {
            PathBuilder lastPath = System.Linq.Enumerable.Last(paths);
            // Reversing before Take makes lastSegments[0] the final segment (whose end is the
            // tip), [1] the one before it and [2] the one before that, which is the order
            // CreateArrow reads them in.
            PathBuilder.PathSegment[] lastSegments = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Take(System.Linq.Enumerable.Reverse(lastPath), 3));
            System.Nullable<System.Numerics.Vector2> endPoint;
            PathBuilder endArrowPath = CreateArrow(this.GetEndArrow(), lastSegments, out endPoint);
            // A value means CreateArrow pulled back the point before the tip so the stroke stops
            // short of the arrowhead; the last path is then rebuilt.
            if (endPoint.HasValue)
            {
                PathBuilder.Figure figure = new PathBuilder().csvq();
                int segmentCount = System.Linq.Enumerable.Count(lastPath);
                PathBuilder.PathSegmentEnumerator enumerator = lastPath.csvr();
                int index = 0;
                // Copies all but the last two segments and stops with the enumerator on the
                // second-to-last one; with 3 segments it copies segment 0 and leaves Current on
                // segment 1.
                while (enumerator.MoveNext() && index < segmentCount - 2)
                {
                    figure.ctce(enumerator.Current);
                    index++;
                }

                // The second-to-last segment is added with the new point and the final segment is
                // dropped.
                figure.ctcf(enumerator.Current, endPoint.Value);
                // Replaces the last path in place, so the arrowhead path appended next comes after
                // all geometry paths.
                result[paths.Length - 1] = figure.__n9d2434347907ad9620bdbacc();
            }

            result.Add(endArrowPath);
        }

        if (this.GetStartArrow() != null)
        {
            // Taken in forward order, so firstSegments[0] is the figure start (the tip for this
            // end) and [1] and [2] lead into the line.
            PathBuilder.PathSegment[] firstSegments = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Take(paths[0], 3));
            System.Nullable<System.Numerics.Vector2> startPoint;
            PathBuilder startArrowPath = CreateArrow(this.GetStartArrow(), firstSegments, out startPoint);
            if (startPoint.HasValue)
            {
                // Read from result rather than paths, so when the geometry has a single path the
                // end-arrow rebuild above is kept.
                PathBuilder firstPath = result[0];
                PathBuilder.Figure figure = new PathBuilder().csvq();
                PathBuilder.PathSegmentEnumerator enumerator = firstPath.csvr();
                // The first segment is re-added with the new start point, the extra MoveNext skips
                // the second segment, and the rest are copied unchanged.
                enumerator.MoveNext();
                PathBuilder.PathSegment firstSegment = enumerator.Current;
                figure.ctcf(firstSegment, startPoint.Value);
                enumerator.MoveNext();
                while (enumerator.MoveNext())
                {
                    figure.ctce(enumerator.Current);
                }

                result[0] = figure.__n9d2434347907ad9620bdbacc();
            }

            // The end arrowhead, when present, was added first, so the result order is geometry
            // paths, end arrowhead, start arrowhead.
            result.Add(startArrowPath);
        }

        return result.ToArray();
    }

    /// <summary>
    /// Negative size components are clamped to 0, e.g. (-3, 5) becomes (0, 5).
    /// </summary>
    public override SizeD __n7e311e6fdf00a98efaf65eba(SizeD size)
    {
        return new SizeD(System.Math.Max(size.anzz(), 0), System.Math.Max(size.aoab(), 0));
    }

    public PositionAnchor GetStartArrow()
    {
        return this.startArrow;
    }

    public void SetStartArrow(PositionAnchor value)
    {
        this.startArrow = value;
    }

    public PositionAnchor GetEndArrow()
    {
        return this.endArrow;
    }

    public void SetEndArrow(PositionAnchor value)
    {
        this.endArrow = value;
    }

    /// <summary>
    /// Builds the arrowhead as if the line ran along +Y into the tip. The wings sit length units
    /// back at tip.Y - length and halfWidth to each side, and each point is then turned about the
    /// tip by angle. With OffsetX 6, OffsetY 9, tip (0,0) and angle 0 the wings are (3,-9) and
    /// (-3,-9).
    /// </summary>
    private static void AddArrowheadFigure(PathBuilder.Figure figure, PositionAnchor arrow, System.Numerics.Vector2 tip, double angle)
    {
        float halfWidth = (float)arrow.GetOffsetX() / 2f;
        float length = (float)arrow.GetOffsetY();
        Anchor2 anchor = arrow.GetAnchor();
        switch (anchor)
        {
            case Anchor2.Arrow:
                {
                    System.Numerics.Vector2 right = new System.Numerics.Vector2(tip.X + halfWidth, tip.Y - length);
                    System.Numerics.Vector2 left = new System.Numerics.Vector2(tip.X - halfWidth, tip.Y - length);
                    // Arrow is an open V drawn tip, right wing, back to tip, left wing, so no edge
                    // joins the two wings.
                    figure.__n009f3fd79748a6457983b780(tip, true, false).__nb0c926a6880f740b9459881e(RotateAround(tip, right, angle), true, false).__nb0c926a6880f740b9459881e(tip, true, false).__nb0c926a6880f740b9459881e(RotateAround(tip, left, angle), true, false);
                    return;
                }

            case Anchor2.Triangle:
                {
                    System.Numerics.Vector2 right = new System.Numerics.Vector2(tip.X + halfWidth, tip.Y - length);
                    System.Numerics.Vector2 left = new System.Numerics.Vector2(tip.X - halfWidth, tip.Y - length);
                    // Triangle uses the tip and both wings, three points in all.
                    figure.__n009f3fd79748a6457983b780(tip, true, true).__nb0c926a6880f740b9459881e(RotateAround(tip, right, angle), true, false).__nb0c926a6880f740b9459881e(RotateAround(tip, left, angle), true, false);
                    return;
                }

            case Anchor2.Stealth:
                {
                    System.Numerics.Vector2 right = new System.Numerics.Vector2(tip.X + halfWidth, tip.Y - length);
                    // Stealth adds a notch on the axis halfway back, (0,-4.5) in the example
                    // above, which gives a concave base.
                    System.Numerics.Vector2 notch = new System.Numerics.Vector2(tip.X, tip.Y - length / 2f);
                    System.Numerics.Vector2 left = new System.Numerics.Vector2(tip.X - halfWidth, tip.Y - length);
                    figure.__n009f3fd79748a6457983b780(tip, true, true).__nb0c926a6880f740b9459881e(RotateAround(tip, right, angle), true, false).__nb0c926a6880f740b9459881e(RotateAround(tip, notch, angle), true, false).__nb0c926a6880f740b9459881e(RotateAround(tip, left, angle), true, false);
                    return;
                }

            case Anchor2.Oval:
                // Oval is centred on the tip with radius min(OffsetY, OffsetX)/2 in both
                // directions, e.g. min(9,6)/2 = 3; angle is not applied.
                figure.ctbw(tip, new SizeD(System.Math.Min(length, arrow.GetOffsetX()) / 2, System.Math.Min(length, arrow.GetOffsetX()) / 2), true, true);
                return;
            case Anchor2.Diamond:
                {
                    // Diamond, unlike the other shapes, is centred on the tip: it reaches length/2
                    // forward and back and halfWidth to each side, and the last call returns to
                    // top to close it.
                    System.Numerics.Vector2 top = new System.Numerics.Vector2(tip.X, tip.Y - length / 2f);
                    System.Numerics.Vector2 right = new System.Numerics.Vector2(tip.X + halfWidth, tip.Y);
                    System.Numerics.Vector2 bottom = new System.Numerics.Vector2(tip.X, tip.Y + length / 2f);
                    System.Numerics.Vector2 left = new System.Numerics.Vector2(tip.X - halfWidth, tip.Y);
                    figure.__n009f3fd79748a6457983b780(tip, true, true).__nb0c926a6880f740b9459881e(RotateAround(tip, top, angle), true, false).__nb0c926a6880f740b9459881e(RotateAround(tip, right, angle), true, false).__nb0c926a6880f740b9459881e(RotateAround(tip, bottom, angle), true, false).__nb0c926a6880f740b9459881e(RotateAround(tip, left, angle), true, false).__nb0c926a6880f740b9459881e(RotateAround(tip, top, angle), true, false);
                    return;
                }

            // Other anchor values add nothing, so CreateArrowhead returns a path with no points.
            default:
                return;
        }
    }

    /// <summary>
    /// Standard 2-D rotation of point about center by angle radians; with center (0,0), point
    /// (3,-9) and angle π/2 the result is (9,3).
    /// </summary>
    private static System.Numerics.Vector2 RotateAround(System.Numerics.Vector2 center, System.Numerics.Vector2 point, double angle)
    {
        System.Numerics.Vector2 offset = new System.Numerics.Vector2(point.X - center.X, point.Y - center.Y);
        System.Numerics.Vector2 rotated = PolygonGeometry2.CreateVector(offset.X * System.Math.Cos(angle) - offset.Y * System.Math.Sin(angle), offset.X * System.Math.Sin(angle) + offset.Y * System.Math.Cos(angle));
        return new System.Numerics.Vector2(rotated.X + center.X, rotated.Y + center.Y);
    }

    private static PathBuilder CreateArrowhead(PositionAnchor arrow, System.Numerics.Vector2 tip, double angle)
    {
        PathBuilder.Figure figure = new PathBuilder().csvq().__n68183a8967e1fa1f39f6ce68(FillRule.Nonzero);
        AddArrowheadFigure(figure, arrow, tip, angle);
        return figure.__n9d2434347907ad9620bdbacc();
    }

    /// <summary>
    /// Returns, in radians, the direction in which the segment arrives at its end, in the
    /// convention AddArrowheadFigure expects: 0 means travelling toward +Y.
    /// </summary>
    private static double GetEndAngle(PathBuilder.PathSegment segment, System.Numerics.Vector2 point, double position)
    {
        PathBuilder.SegmentKind kind = segment.ctbh();
        switch (kind)
        {
            case PathBuilder.SegmentKind.QuadraticBezier:
                {
                    PathBuilder.PathQuadraticBezier quadratic = (PathBuilder.PathQuadraticBezier)segment;
                    PathBuilder.PathBezier bezier = quadratic.cszt(point);
                    return bezier.ctaq(point, position);
                }

            case PathBuilder.SegmentKind.Figure:
            case PathBuilder.SegmentKind.Line:
                {
                    System.Numerics.Vector2 end = segment.ctbk();
                    // For a straight segment this is -Atan2(dx, dy); e.g. point (0,0) with end
                    // (0,10) gives 0, and end (10,0) gives -π/2, which rotates the wings back
                    // along -X.
                    return -System.Math.Atan2(end.X - point.X, end.Y - point.Y);
                }

            case PathBuilder.SegmentKind.Bezier:
                return ((PathBuilder.PathBezier)segment).ctaq(point, position);
            case PathBuilder.SegmentKind.Arc:
                {
                    PathBuilder.PathArc arc = (PathBuilder.PathArc)segment;
                    // The arc is split into Bézier pieces starting from point, and only the last
                    // piece sets the angle; an arc that yields no pieces gives 0.
                    PathBuilder.PathArc.kyy beziers = arc.csxs(point);
                    if (!beziers.MoveNext())
                    {
                        return default(double);
                    }

                    PathBuilder.PathBezier lastBezier = beziers.Current;
                    while (beziers.MoveNext())
                    {
                        lastBezier = beziers.Current;
                    }

                    return lastBezier.ctaq(point, position);
                }

            // Unhandled segment kinds give angle 0.
            default:
                return default(double);
        }
    }

    /// <summary>
    /// Pulls the point before the tip back along the line when it lies closer to the tip than the
    /// arrow length. It moves toward previous by sqrt(arrowLength² − distance²); with arrowLength
    /// 10 and distance 6 it moves 8 units. Returns false and leaves end unchanged when the point is
    /// already at least arrowLength away or almost on the tip.
    /// </summary>
    private static bool TryShortenLine(System.Numerics.Vector2 end, System.Numerics.Vector2 tip, System.Numerics.Vector2 previous, double arrowLength, out System.Numerics.Vector2 shortenedEnd)
    {
        System.Numerics.Vector2 difference = end - tip;
        float distance = difference.Length();
        shortenedEnd = end;
        if (distance >= arrowLength)
        {
            return false;
        }

        if (distance < 0.0001)
        {
            return false;
        }

        double shift = System.Math.Sqrt(arrowLength * arrowLength - distance * distance);
        System.Numerics.Vector2 direction = new System.Numerics.Vector2(previous.X - end.X, previous.Y - end.Y);
        direction = System.Numerics.Vector2.Normalize(direction);
        direction *= (float)shift;
        end += direction;
        shortenedEnd = end;
        return true;
    }

    private static PathBuilder CreateArrow(PositionAnchor arrow, PathBuilder.PathSegment[] segments, out System.Nullable<System.Numerics.Vector2> newEnd)
    {
        // segments[1] is read without a check, so the path end needs at least two segments; end is
        // the end point of the segment before the tip segment.
        System.Numerics.Vector2 end = segments[1].ctbk();
        PathBuilder.PathSegment tipSegment = segments[0];
        newEnd = null;
        System.Numerics.Vector2 shortenedEnd;
        // Shortening needs a third point for its direction, so with only two segments the line is
        // never pulled back.
        if (segments.Length >= 3 && TryShortenLine(end, tipSegment.ctbk(), segments[2].ctbk(), arrow.GetOffsetY(), out shortenedEnd))
        {
            newEnd = shortenedEnd;
        }

        // The angle is measured from the pulled-back point when there is one, otherwise from the
        // original end.
        double angle = GetEndAngle(tipSegment, newEnd.GetValueOrDefault(end), 1);
        PathBuilder arrowPath = CreateArrowhead(arrow, tipSegment.ctbk(), angle);
        arrowPath.csvo(true);
        return arrowPath;
    }
}

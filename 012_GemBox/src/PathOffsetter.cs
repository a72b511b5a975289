/*
 * Offsets groups of paths by a distance and unions the result. Each AddPath or AddPaths call
 * stores a PathGroup with its own join and end style. Execute runs DoGroupOffset on every group;
 * it picks a signed delta, fills the shared normals list with per-edge unit normals and passes
 * each path to OffsetPolygon, OffsetOpenJoined or OffsetOpenPath. Those call OffsetPoint per
 * vertex, which emits join points through DoMiter, DoSquare, DoBevel or DoRound into solution. A
 * PathClipper then merges solution into the caller's container with RegionCombineMode.Union.
 * Groups stay queued across Execute calls until ClearGroups.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;

internal sealed class PathOffsetter
{
    /// <summary>
    /// Signed offset for the current group. DoGroupOffset sets it per group, and when DeltaFunction
    /// is set, OffsetPoint and OffsetOpenPath overwrite it per vertex.
    /// </summary>
    private double groupDelta;
    /// <summary>
    /// Holds the delta passed to Execute, unchanged; each group derives groupDelta from it.
    /// </summary>
    private double delta;
    /// <summary>
    /// Derived from the miter limit in ExecuteInternal; OffsetPoint takes a miter join only when
    /// cosA exceeds this value minus 1.
    /// </summary>
    private double miterThreshold;
    /// <summary>
    /// Round-join stepping values: steps per radian, plus the sine and cosine of one step. They are
    /// computed per group, or per vertex in DoRound when a DeltaFunction is set.
    /// </summary>
    private double stepsPerRadian;
    private double stepSin;
    private double stepCos;
    /// <summary>
    /// Join and end style of the group being processed; endType is switched temporarily for
    /// two-point joined paths.
    /// </summary>
    private StrokeJoin joinType;
    private PathEndStyle endType;
    private double arcTolerance;
    private bool preserveCollinear;
    private double miterLimit;
    private bool forceClosed;
    private bool isReversed;
    private DeltaProvider deltaFunction;
    private bcl.ZFillHandler postProcessor;
    private readonly List<PathGroup> groups = new List<PathGroup>();
    /// <summary>
    /// Unit normal of each edge of the current path. Entry i belongs to the edge from vertex i to
    /// i+1, and the last entry to the closing edge. The list is also handed to DeltaFunction.
    /// </summary>
    private readonly ShareValue normals = new ShareValue(0);
    /// <summary>
    /// Raw offset output of all groups, gathered before the union in Execute.
    /// </summary>
    private readonly CollectorSource solution = new CollectorSource(0);

    /// <summary>
    /// Defaults are miter limit 2, arc tolerance 0 so a delta-dependent tolerance is used,
    /// collinear points preserved, and no forced closing or reversal.
    /// </summary>
    public PathOffsetter(double miterLimit = 2d, double arcTolerance = 0.0d, bool forceClosed = false,
        bool isReversed = false)
    {
        SetMiterLimit(miterLimit);
        SetArcTolerance(arcTolerance);
        SetPreserveCollinear(true);
        SetForceClosed(forceClosed);
        SetIsReversed(isReversed);

        PostProcessor = null;

    } // PathOffsetter(double, double, bool, bool)

    /// <summary>
    /// When the delta's magnitude falls below this, the vertex is copied through instead of being
    /// offset.
    /// </summary>
    private static double Tolerance = 1E-12;

    public double GetArcTolerance()
        => arcTolerance;

    public void SetArcTolerance(double value)
    {
        arcTolerance = value;

    } // SetArcTolerance(double)

    public bool GetPreserveCollinear()
        => preserveCollinear;

    public void SetPreserveCollinear(bool value)
    {
        preserveCollinear = value;

    } // SetPreserveCollinear(bool)

    public double GetMiterLimit()
        => miterLimit;

    public void SetMiterLimit(double value)
    {
        miterLimit = value;

    } // SetMiterLimit(double)

    public bool GetForceClosed()
        => forceClosed;

    public void SetForceClosed(bool value)
    {
        forceClosed = value;

    } // SetForceClosed(bool)

    public bool GetIsReversed()
        => isReversed;

    public void SetIsReversed(bool value)
    {
        isReversed = value;

    } // SetIsReversed(bool)

    /// <summary>
    /// When set, it is called for each vertex and each open-path cap to supply that point's delta,
    /// replacing the group's uniform delta.
    /// </summary>
    public DeltaProvider DeltaFunction
    {
        get
        {
            return deltaFunction;
        }
        set
        {
            deltaFunction = value;
        }

    } // DeltaFunction { DeltaProvider }

    /// <summary>
    /// Handed to the PathClipper's aoxn member in both Execute overloads.
    /// </summary>
    public bcl.ZFillHandler PostProcessor
    {
        get
        {
            return postProcessor;
        }
        set
        {
            postProcessor = value;
        }

    } // PostProcessor { bcl.ZFillHandler }

    public void ClearGroups()
    {
        groups.Clear();

    } // ClearGroups()

    /// <summary>
    /// Empty paths are ignored; any other path becomes a one-path group.
    /// </summary>
    public void AddPath(ExecutionContext path, StrokeJoin joinType, PathEndStyle endType)
    {
        if (path.Count == 0)
        {
            return;
        }
        CollectorSource paths = new CollectorSource(1);
        paths.Add(path);
        AddPaths(paths, joinType, endType);

    } // AddPath(ExecutionContext, StrokeJoin, PathEndStyle)

    /// <summary>
    /// Each non-empty call adds a separate group, so paths added in different calls are offset with
    /// their own join and end style.
    /// </summary>
    public void AddPaths(CollectorSource paths, StrokeJoin joinType, PathEndStyle endType)
    {
        if (paths.Count == 0)
        {
            return;
        }
        groups.Add(new PathGroup(paths, joinType, endType));

    } // AddPaths(CollectorSource, StrokeJoin, PathEndStyle)

    /// <summary>
    /// Rebuilds solution from all queued groups without merging them; the Execute overloads do the
    /// union afterwards.
    /// </summary>
    private void ExecuteInternal(double requestedDelta)
    {
        // reset output
        solution.Clear();

        if (groups.Count == 0)
        {
            return;
        }

        // Deltas under half a unit in magnitude, such as 0.3 or -0.4, pass the input paths through
        // unchanged, open ones included.
        if (Math.Abs(requestedDelta) < 0.5)
        {
            // negligible delta, just copy through
            foreach (PathGroup group in groups)
            {
                foreach (ExecutionContext path in group.inputPaths)
                {
                    solution.Add(path);
                }
            }
        }
        else
        {
            delta = requestedDelta;
            // A miter limit of 1 or less yields 2. Since cosA never exceeds 1, the miter test in
            // OffsetPoint then always fails, and sharp miter joins fall back to DoSquare.
            miterThreshold = GetMiterLimit() <= 1.0 ?
                2.0 :
                2.0 / MathHelper.akps(GetMiterLimit());
            foreach (PathGroup group in groups)
            {
                DoGroupOffset(group);
            }
        }

    } // ExecuteInternal(double)

    /// <summary>
    /// Clears the caller's list, offsets every group into solution, then unions solution into
    /// solutionPaths; with no groups the list is left empty.
    /// </summary>
    public void Execute(double delta, CollectorSource solutionPaths)
    {
        solutionPaths.Clear();
        ExecuteInternal(delta);

        if (groups.Count == 0)
        {
            return;
        }

        PathClipper clipper = new PathClipper();
        clipper.rbd(GetForceClosed());
        // rbf receives true when exactly one of IsReversed and the first group's isNegative is
        // set. Only groups[0] decides this and the fill rule below.
        clipper.rbf(!(GetIsReversed() == groups[0].isNegative));
        clipper.aoxn = PostProcessor;
        clipper.mot(solution);
        // Negative polygon groups carry a negated delta, so their output is unioned with the
        // negative fill rule to match.
        if (groups[0].isNegative)
        {
            clipper.mow(RegionCombineMode.Union, FillRule2.Negative, solutionPaths);
        }
        else
        {
            clipper.mow(RegionCombineMode.Union, FillRule2.Positive, solutionPaths);
        }

    } // Execute(double, CollectorSource)

    /// <summary>
    /// Same pipeline as the list overload, except that acly is called on the frame first and the
    /// frame receives the union result.
    /// </summary>
    public void Execute(double delta, DefaultFrame frame)
    {
        frame.acly();
        ExecuteInternal(delta);

        if (groups.Count == 0)
        {
            return;
        }

        PathClipper clipper = new PathClipper();
        clipper.rbd(GetForceClosed());
        clipper.rbf(!(GetIsReversed() == groups[0].isNegative));
        clipper.aoxn = PostProcessor;
        clipper.mot(solution);
        if (groups[0].isNegative)
        {
            clipper.mow(RegionCombineMode.Union, FillRule2.Negative, frame);
        }
        else
        {
            clipper.mow(RegionCombineMode.Union, FillRule2.Positive, frame);
        }

    } // Execute(double, DefaultFrame)

    /// <summary>
    /// Returns the edge direction normalised and rotated a quarter turn to (dy, -dx). For example,
    /// from (0,0) to (10,0) it gives (0,-1). Coincident points give the zero vector.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static Vector22 ComputeNormal(NodeValue point1, NodeValue point2)
    {
        double dx = point2.yuy - point1.yuy;
        double dy = point2.yuz - point1.yuz;
        if (dx == 0 && dy == 0)
        {
            return default(Vector22);
        }
        double inverseLength = 1.0 / Math.Sqrt(dx * dx + dy * dy);
        dx *= inverseLength;
        dy *= inverseLength;
        return new Vector22(dy, -dx, 0L);

    } // ComputeNormal(NodeValue, NodeValue)

    /// <summary>
    /// Executes with delta 1.0, which passes the 0.5 cut-off in ExecuteInternal, while each point's
    /// real delta comes from deltaProvider. The provider stays set for later calls.
    /// </summary>
    public void ExecuteWithFunction(DeltaProvider deltaProvider, CollectorSource solutionPaths)
    {
        DeltaFunction = deltaProvider;
        Execute(1.0, solutionPaths);

    } // ExecuteWithFunction(DeltaProvider, CollectorSource)

    /// <summary>
    /// Sets index to the path holding the point with the largest yuz, with ties going to the
    /// smaller yuy. Index stays -1 when no point qualifies, which makes DoGroupOffset skip the
    /// group. Bounds are widened along the way.
    /// </summary>
    private static void GetBoundsAndLowestPolyIndex(CollectorSource paths, out int index, out Bounds2 bounds)
    {
        // find the lowest point (the leftmost of equally low ones)
        bounds = new Bounds2(false);
        long minX = long.MinValue;
        index = -1;
        for (int i = 0; i < paths.Count; i++)
        {
            foreach (NodeValue point in paths[i])
            {
                if (point.yuz >= bounds.anxu)
                {
                    if (point.yuz > bounds.anxu || point.yuy < minX)
                    {
                        index = i;
                        minX = point.yuy;
                        bounds.anxu = point.yuz;
                    }
                }
                else if (point.yuz < bounds.anxs)
                {
                    bounds.anxs = point.yuz;
                }
                if (point.yuy > bounds.anxt)
                {
                    bounds.anxt = point.yuy;
                }
                else if (point.yuy < bounds.anxr)
                {
                    bounds.anxr = point.yuy;
                }
            }
        }

    } // GetBoundsAndLowestPolyIndex(CollectorSource, out int, out Bounds2)

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static Vector22 TranslatePoint(Vector22 point, double dx, double dy)
        => new Vector22(point.ajsq + dx, point.ajsr + dy, point.ajss);

    /// <summary>
    /// Mirrors point through pivot and keeps point's ajss; point (1,2) about pivot (3,3) gives
    /// (5,4).
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static Vector22 ReflectPoint(Vector22 point, Vector22 pivot)
        => new Vector22(pivot.ajsq + (pivot.ajsq - point.ajsq),
            pivot.ajsr + (pivot.ajsr - point.ajsr), point.ajss);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static bool AlmostZero(double value, double epsilon)
        => Math.Abs(value) < epsilon;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static double Hypotenuse(double x, double y)
        => Math.Sqrt(Math.Pow(x, 2) + Math.Pow(y, 2));

    /// <summary>
    /// Vectors shorter than 0.001 become the zero vector instead of being scaled up.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static Vector22 NormalizeVector(Vector22 vector)
    {
        double length = Hypotenuse(vector.ajsq, vector.ajsr);
        if (AlmostZero(length, 0.001))
        {
            return new Vector22(0L, 0L, 0L);
        }
        double inverseLength = 1.0 / length;
        return new Vector22(vector.ajsq * inverseLength, vector.ajsr * inverseLength, 0L);

    } // NormalizeVector(Vector22)

    /// <summary>
    /// Returns the unit bisector of two directions, or zero when they cancel out.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static Vector22 GetAvgUnitVector(Vector22 vector1, Vector22 vector2)
    => NormalizeVector(new Vector22(vector1.ajsq + vector2.ajsq, vector1.ajsr + vector2.ajsr, 0L));

    /// <summary>
    /// Intersects two infinite lines in slope-intercept form, handling a vertical line through its
    /// x. Two vertical or two parallel lines yield the origin. Example: lines (0,0)-(2,2) and
    /// (0,2)-(2,0) have slopes 1 and -1 and intercepts 0 and 2, so x = 2/2 = 1 and the result is
    /// (1,1).
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static Vector22 IntersectPoint(Vector22 line1Start, Vector22 line1End, Vector22 line2Start, Vector22 line2End)
    {
        double slope1;
        double slope2;
        double slopeB;
        double slopeA;
        double intercept1;
        double intersectX, interceptB;
        if (GeometryUtils.IsNearZero(line1Start.ajsq - line1End.ajsq))
        {
            if (GeometryUtils.IsNearZero(line2Start.ajsq - line2End.ajsq))
            {
                return new Vector22(0L, 0L, 0L);
            }
            slopeB = (line2End.ajsr - line2Start.ajsr) / (line2End.ajsq - line2Start.ajsq);
            interceptB = line2Start.ajsr - slopeB * line2Start.ajsq;
            return new Vector22(line1Start.ajsq, slopeB * line1Start.ajsq + interceptB, 0L);
        }
        double interceptA;
        if (GeometryUtils.IsNearZero(line2Start.ajsq - line2End.ajsq))
        {
            slopeA = (line1End.ajsr - line1Start.ajsr) / (line1End.ajsq - line1Start.ajsq);
            interceptA = line1Start.ajsr - slopeA * line1Start.ajsq;
            return new Vector22(line2Start.ajsq, slopeA * line2Start.ajsq + interceptA, 0L);
        }
        slope1 = (line1End.ajsr - line1Start.ajsr) / (line1End.ajsq - line1Start.ajsq);
        intercept1 = line1Start.ajsr - slope1 * line1Start.ajsq;
        slope2 = (line2End.ajsr - line2Start.ajsr) / (line2End.ajsq - line2Start.ajsq);
        double intercept2 = line2Start.ajsr - slope2 * line2Start.ajsq;
        if (GeometryUtils.IsNearZero(slope1 - slope2))
        {
            return new Vector22(0L, 0L, 0L);
        }
        intersectX = (intercept2 - intercept1) / (slope1 - slope2);
        return new Vector22(intersectX, slope1 * intersectX + intercept1, 0L);

    } // IntersectPoint(Vector22, Vector22, Vector22, Vector22)

    /// <summary>
    /// Moves a vertex along a unit normal by groupDelta, keeping its yva.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private NodeValue GetPerpendic(NodeValue point, Vector22 normal)
        => new NodeValue(point.yuy + normal.ajsq * groupDelta, point.yuz + normal.ajsr * groupDelta, point.yva);

    // transform to new vertex
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private Vector22 GetPerpendicD(NodeValue point, Vector22 normal)
        => new Vector22(point.yuy + normal.ajsq * groupDelta, point.yuz + normal.ajsr * groupDelta, point.yva);

    // by butting
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private void DoBevel(PathGroup group, ExecutionContext path, int j, int k)
    {
        NodeValue point1, point2;
        // At a path end it emits two points at plus and minus the absolute delta along the edge
        // normal, giving a flat cap. At a join it emits the vertex offset along the previous
        // edge's normal, then along the next edge's normal.
        if (j == k)
        {
            double absDelta = Math.Abs(groupDelta);
            point1 = new NodeValue(
                path[j].yuy - absDelta * normals[j].ajsq,
                path[j].yuz - absDelta * normals[j].ajsr,
                0d);
            point2 = new NodeValue(
                path[j].yuy + absDelta * normals[j].ajsq,
                path[j].yuz + absDelta * normals[j].ajsr,
                0d);
        }
        else
        {
            point1 = new NodeValue(
                path[j].yuy + groupDelta * normals[k].ajsq,
                path[j].yuz + groupDelta * normals[k].ajsr,
                0d);
            point2 = new NodeValue(
                path[j].yuy + groupDelta * normals[j].ajsq,
                path[j].yuz + groupDelta * normals[j].ajsr,
                0d);
        }
        group.currentOutput.Add(point1);
        group.currentOutput.Add(point2);

    } // DoBevel(PathGroup, ExecutionContext, int, int)

    // by squaring
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private void DoSquare(PathGroup group, ExecutionContext path, int j, int k)
    {
        Vector22 direction;
        // For a cap, the direction points back along the edge. For a join, it is the unit bisector
        // of the incoming edge direction and the reversed outgoing one, pointing away from the
        // corner.
        if (j == k)
        {
            direction = new Vector22(
                normals[j].ajsr,
                -normals[j].ajsq,
                0L);
        }
        else
        {
            direction = GetAvgUnitVector(
                new Vector22(-normals[k].ajsr,
                    normals[k].ajsq, 0L),
                new Vector22(normals[j].ajsr,
                    -normals[j].ajsq, 0L));
        }
        Vector22 pointQ, point3;
        double absDelta = Math.Abs(groupDelta);
        // pointQ is the vertex pushed out by the absolute delta along that direction. point1 and
        // point2 span the square's outer side through pointQ, perpendicular to the direction.
        pointQ = new Vector22(path[j]);
        pointQ = TranslatePoint(pointQ, absDelta * direction.ajsq, absDelta * direction.ajsr);
        Vector22 point1 = TranslatePoint(pointQ, groupDelta * direction.ajsr, groupDelta * -direction.ajsq);
        Vector22 point2 = TranslatePoint(pointQ, groupDelta * -direction.ajsr, groupDelta * direction.ajsq);
        // The outer side is cut where it meets the previous edge's offset line, and the second
        // corner is that point mirrored through pointQ.
        point3 = GetPerpendicD(path[k], normals[k]);
        Vector22 endIntersection, intersection, point4;
        // A cap has no previous edge, so the offset line is drawn from point3 along the direction
        // instead, and the two corners are added in the opposite order.
        if (j == k)
        {
            Vector22 endPoint4 = new Vector22(point3.ajsq + direction.ajsq * groupDelta,
                point3.ajsr + direction.ajsr * groupDelta, 0L);
            endIntersection = IntersectPoint(point1, point2, point3, endPoint4);
            endIntersection.ajss = pointQ.ajss;
            group.currentOutput.Add(new NodeValue(ReflectPoint(endIntersection, pointQ)));
            group.currentOutput.Add(new NodeValue(endIntersection));
            return;
        }
        point4 = GetPerpendicD(path[j], normals[k]);
        intersection = IntersectPoint(point1, point2, point3, point4);
        intersection.ajss = pointQ.ajss;
        group.currentOutput.Add(new NodeValue(intersection));
        group.currentOutput.Add(new NodeValue(ReflectPoint(intersection, pointQ)));

    } // DoSquare(PathGroup, ExecutionContext, int, int)

    // by joining with intersection
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private void DoMiter(PathGroup group, ExecutionContext path, int j, int k, double cosA)
    {
        // Places the single point where the two offset edges meet. Example: a right angle has cosA
        // = 0, and with normals (0,-1) and (1,0) and delta 10 the scale is 10, giving the vertex
        // plus (10,-10).
        double scale = groupDelta / (cosA + 1);
        group.currentOutput.Add(new NodeValue(
            path[j].yuy + (normals[k].ajsq + normals[j].ajsq) * scale,
            path[j].yuz + (normals[k].ajsr + normals[j].ajsr) * scale,
            path[j].yva));
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private void DoRound(PathGroup group, ExecutionContext path, int j, int k, double angle)
    {
        NodeValue point;
        Vector22 offset;
        double stepsPer360;
        int i;
        double absDelta;
        int steps;
        // With a DeltaFunction the delta changes per vertex, so the step values computed once per
        // group in DoGroupOffset are recomputed here.
        if (DeltaFunction != null)
        {
            absDelta = Math.Abs(groupDelta);
            double tolerance = GetArcTolerance() > 0.01 ?
                GetArcTolerance() :
                Math.Log10(2.0 + absDelta) * 0.25;
            // Sets the steps per full turn so each chord stays within tolerance of the arc.
            // Example: delta 10 with the default tolerance log10(12)*0.25 ≈ 0.27 gives acos(0.973)
            // ≈ 0.232, so about 13.5 steps, each near 0.465 radians.
            stepsPer360 = Math.PI / Math.Acos(1.0 - tolerance / absDelta);
            stepSin = Math.Sin(2.0 * Math.PI / stepsPer360);
            stepCos = Math.Cos(2.0 * Math.PI / stepsPer360);
            // A negative delta rotates the other way.
            if (groupDelta < 0.0)
            {
                stepSin = -stepSin;
            }
            stepsPerRadian = stepsPer360 / (2.0 * Math.PI);
        }
        point = path[j];
        offset = new Vector22(
            normals[k].ajsq * groupDelta,
            normals[k].ajsr * groupDelta,
            0L);
        if (j == k)
        {
            offset.ajsu();
        }
        group.currentOutput.Add(new NodeValue(
            point.yuy + offset.ajsq,
            point.yuz + offset.ajsr,
            point.yva));
        // Emits steps minus 1 intermediate points between the first and last arc points. Example:
        // a right angle at 13.5 steps per turn gives ceil(2.15*1.571) = 4, so 3 rotated points and
        // 5 points in all.
        for (steps = (int)Math.Ceiling(stepsPerRadian * Math.Abs(angle)), i = 1; i < steps; i++)
        {
            offset = new Vector22(
                offset.ajsq * stepCos - stepSin * offset.ajsr,
                offset.ajsq * stepSin + offset.ajsr * stepCos,
                0);
            group.currentOutput.Add(new NodeValue(
                point.yuy + offset.ajsq,
                point.yuz + offset.ajsr,
                point.yva));
        }
        // Ends on the offset of the next edge, so the arc meets it exactly.
        group.currentOutput.Add(GetPerpendic(point, normals[j]));

    } // DoRound(PathGroup, ExecutionContext, int, int, double)

    /// <summary>
    /// Called only after DoGroupOffset has dealt with empty and one-point paths.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private void BuildNormals(ExecutionContext path)
    {
        int count = path.Count;
        normals.Clear();
        normals.Capacity = count;
        for (int i = 0; i < count - 1; i++)
        {
            normals.Add(ComputeNormal(path[i], path[i + 1]));
        }
        normals.Add(ComputeNormal(path[count - 1], path[0]));

    } // BuildNormals(ExecutionContext)

    /// <summary>
    /// Emits the offset points for vertex j, where k is the previous edge index. sinA and cosA of
    /// the angle between the two edge normals pick the join. On return k is set to j, so the next
    /// vertex joins against this edge.
    /// </summary>
    private void OffsetPoint(PathGroup group, ExecutionContext path, int j, ref int k)
    {
        double sinA = GeometryUtils.Cross2D(normals[j], normals[k]);
        double cosA = GeometryUtils.Dot2D(normals[j], normals[k]);
        // Clamps sinA to the range -1 to 1.
        if (sinA > 1.0)
        {
            sinA = 1.0;
        }
        else if (sinA < -1.0)
        {
            sinA = -1.0;
        }
        // Negative polygon groups negate their delta in DoGroupOffset, so the provider's value is
        // negated the same way here.
        if (DeltaFunction != null)
        {
            groupDelta = DeltaFunction(path, normals, j, k);
            if (group.isNegative)
            {
                groupDelta = -groupDelta;
            }
        }
        // Returns before k = j, so after a zero-delta vertex the next call still measures against
        // the earlier edge.
        if (Math.Abs(groupDelta) < Tolerance)
        {
            group.currentOutput.Add(path[j]);
            return;
        }
        // At an inner corner it emits the vertex itself between the two edge offsets and leaves
        // the overlap to the union in Execute. Nearly reversed edges (cosA ≤ -0.99) skip this
        // branch and get a regular join.
        if (cosA > -0.99 && sinA * groupDelta < 0.0)
        {
            group.currentOutput.Add(GetPerpendic(path[j], normals[k]));
            group.currentOutput.Add(path[j]);
            group.currentOutput.Add(GetPerpendic(path[j], normals[j]));
        }
        else if (cosA > 0.999)
        {
            // The edges are almost collinear, so a single miter point is used whatever the join
            // type.
            DoMiter(group, path, j, k, cosA);
        }
        else if (joinType == StrokeJoin.Miter)
        {
            // Miters within the limit become a single point; sharper ones are squared off.
            if (cosA > miterThreshold - 1.0)
            {
                DoMiter(group, path, j, k, cosA);
            }
            else
            {
                DoSquare(group, path, j, k);
            }
        }
        else if (cosA > 0.99 || joinType == StrokeJoin.Bevel)
        {
            // Nearly straight corners get a bevel even for round and square joins.
            DoBevel(group, path, j, k);
        }
        else if (joinType == StrokeJoin.Round)
        {
            // Atan2 gives the signed turn angle, which DoRound uses only to size the number of
            // steps.
            DoRound(group, path, j, k, Math.Atan2(sinA, cosA));
        }
        else
        {
            DoSquare(group, path, j, k);
        }
        k = j;

    } // OffsetPoint(PathGroup, ExecutionContext, int, ref int)

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private void OffsetPolygon(PathGroup group, ExecutionContext path)
    {
        int i, count;
        double doubleDelta;
        int previous;
        // skip paths that would vanish completely when offset against their orientation
        if (MathHelper.akos(path) < 0.0 != groupDelta < 0.0)
        {
            // Example: delta -5 against a path 8 units wide gives 10 > 8, so the path is dropped.
            Bounds2 bounds = MathHelper.akpq(path);
            doubleDelta = Math.Abs(groupDelta) * 2.0;
            if (doubleDelta > bounds.anxv() || doubleDelta > bounds.anxx())
            {
                return;
            }
        }
        group.currentOutput = new ExecutionContext(0);
        count = path.Count;
        // Starting previous at the last index makes vertex 0 join the closing edge with edge 0.
        previous = count - 1;
        for (i = 0; i < count; i++)
        {
            OffsetPoint(group, path, i, ref previous);
        }
        group.solution.Add(group.currentOutput);

    } // OffsetPolygon(PathGroup, ExecutionContext)

    /// <summary>
    /// Offsets the path as a closed loop, then again after akpo and a normals rebuild, adding two
    /// separate outputs to the group.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private void OffsetOpenJoined(PathGroup group, ExecutionContext path)
    {
        OffsetPolygon(group, path);
        path = MathHelper.akpo(path);
        BuildNormals(path);
        OffsetPolygon(group, path);

    } // OffsetOpenJoined(PathGroup, ExecutionContext)

    /// <summary>
    /// Traces one outline around an open path: start cap, interior vertices going forward, end cap,
    /// then the vertices going back, all into one output.
    /// </summary>
    private void OffsetOpenPath(PathGroup group, ExecutionContext path)
    {
        group.currentOutput = new ExecutionContext(0);
        int highIndex = path.Count - 1;

        // Open groups have isNegative false, so unlike OffsetPoint no negation is applied here.
        if (DeltaFunction != null)
        {
            groupDelta = DeltaFunction(path, normals, 0, 0);
        }
        if (Math.Abs(groupDelta) < Tolerance)
        {
            group.currentOutput.Add(path[0]);
        }
        else
        {
            switch (endType)
            {
            case PathEndStyle.Butt:
                DoBevel(group, path, 0, 0);
                break;
            case PathEndStyle.Round:
                DoRound(group, path, 0, 0, Math.PI);
                break;
            default:
                DoSquare(group, path, 0, 0);
                break;
            }
        }
        int i;
        int j = 1;
        int k;
        int previous = 0;
        // Interior vertices 1 to highIndex-1 are each joined against the edge before them; with
        // three points only vertex 1 is visited.
        for (; j < highIndex; j++)
        {
            OffsetPoint(group, path, j, ref previous);
        }
        // Walking down lets each normals[i-1] be read before it is overwritten. Afterwards entry i
        // holds the reversed normal of the edge ending at i, matching the backward traversal.
        for (i = highIndex; i > 0; i--)
        {
            normals[i] = new Vector22(-normals[i - 1].ajsq, -normals[i - 1].ajsr, 0L);
        }
        // Entry 0 is not written by the shift above. Giving it the end edge's reversed normal
        // makes it the previous edge for the first backward step.
        normals[0] = normals[highIndex];
        if (DeltaFunction != null)
        {
            groupDelta = DeltaFunction(path, normals, highIndex, highIndex);
        }
        if (Math.Abs(groupDelta) < Tolerance)
        {
            group.currentOutput.Add(path[highIndex]);
        }
        else
        {
            switch (endType)
            {
            case PathEndStyle.Butt:
                DoBevel(group, path, highIndex, highIndex);
                break;
            case PathEndStyle.Round:
                DoRound(group, path, highIndex, highIndex, Math.PI);
                break;
            default:
                DoSquare(group, path, highIndex, highIndex);
                break;
            }
        }
        k = highIndex;
        int backPrevious = 0;
        // The first backward vertex compares with normals[0], which equals its own normal, so the
        // near-collinear miter emits a plain offset point.
        for (; k > 0; k--)
        {
            OffsetPoint(group, path, k, ref backPrevious);
        }
        group.solution.Add(group.currentOutput);

    } // OffsetOpenPath(PathGroup, ExecutionContext)

    /// <summary>
    /// Sets up per-group state and offsets every path of the group into group.solution, then moves
    /// those results into solution.
    /// </summary>
    private void DoGroupOffset(PathGroup group)
    {
        ExecutionContext path;
        int count, offset;
        double absDelta, stepsPer360, radius;
        bool isJoined;
        int lowestIndex;
        double area, arcTol;
        int steps;
        if (group.endType == PathEndStyle.Polygon)
        {
            Bounds2 bounds;
            // Orientation comes from the path holding the extreme point found by
            // GetBoundsAndLowestPolyIndex; a group with no such point is skipped entirely.
            GetBoundsAndLowestPolyIndex(group.inputPaths, out lowestIndex, out bounds);
            if (lowestIndex < 0)
            {
                return;
            }
            area = MathHelper.akos(group.inputPaths[lowestIndex]);
            // A negative akos value marks the group negative and negates the delta, so one
            // requested delta acts alike on both orientations.
            group.isNegative = area < 0.0;
            if (group.isNegative)
            {
                groupDelta = -delta;
            }
            else
            {
                groupDelta = delta;
            }
        }
        else
        {
            group.isNegative = false;
            // Open paths are offset by half the absolute delta on each side, so delta 10 gives an
            // outline 10 units wide.
            groupDelta = Math.Abs(delta) * 0.5;
        }
        absDelta = Math.Abs(groupDelta);

        joinType = group.joinType;
        endType = group.endType;

        // Round step values are computed once per group here; with a DeltaFunction, DoRound
        // recomputes them per vertex instead.
        if (DeltaFunction == null)
        {
            if (group.joinType == StrokeJoin.Round || group.endType == PathEndStyle.Round)
            {
                arcTol = GetArcTolerance() > 0.01 ?
                    GetArcTolerance() :
                    Math.Log10(2.0 + absDelta) * 0.25;
                stepsPer360 = Math.PI / Math.Acos(1.0 - arcTol / absDelta);
                stepSin = Math.Sin(2.0 * Math.PI / stepsPer360);
                stepCos = Math.Cos(2.0 * Math.PI / stepsPer360);
                if (groupDelta < 0.0)
                {
                    stepSin = -stepSin;
                }
                stepsPerRadian = stepsPer360 / (2.0 * Math.PI);
            }
        }
        // Joined and polygon groups pass true to akpv.
        isJoined = group.endType == PathEndStyle.Joined || group.endType == PathEndStyle.Polygon;
        foreach (ExecutionContext inputPath in group.inputPaths)
        {
            path = MathHelper.akpv(inputPath, isJoined);
            count = path.Count;
            if (count == 0)
            {
                continue;
            }
            // Polygons with fewer than three points enclose no area and are skipped.
            if (count < 3 && endType == PathEndStyle.Polygon)
            {
                continue;
            }
            // A lone point becomes a circle for round ends, or an axis-aligned square otherwise,
            // both carrying the point's yva.
            if (count == 1)
            {
                group.currentOutput = new ExecutionContext(0);
                if (group.endType == PathEndStyle.Round)
                {
                    radius = absDelta;
                    // Uses a full turn of steps at the per-group rate; when absDelta is 10 with
                    // the default tolerance, that is ceil(13.5) = 14.
                    steps = (int)Math.Ceiling(stepsPerRadian * 2.0 * Math.PI);
                    group.currentOutput = MathHelper.akqj(path[0], radius, radius, steps);
                    group.currentOutput = GeometryUtils.WithZCoordinate(group.currentOutput, path[0].yva);
                }
                else
                {
                    // The half-side is groupDelta rounded up. Example: a point at (10,10) in an
                    // open group with delta 3 gets groupDelta 1.5 and half-side 2, so the corners
                    // run from (8,8) to (12,12).
                    offset = (int)Math.Ceiling(groupDelta);
                    Bounds2 square = new Bounds2(
                        path[0].yuy - offset,
                        path[0].yuz - offset,
                        path[0].yuy + offset,
                        path[0].yuz + offset);
                    group.currentOutput = square.anyd();
                    group.currentOutput = GeometryUtils.WithZCoordinate(group.currentOutput, path[0].yva);
                }
                group.solution.Add(group.currentOutput);
                continue;
            }
            // A joined two-point path is offset as an open segment, with round caps for round
            // joins and square caps otherwise.
            if (count == 2 && group.endType == PathEndStyle.Joined)
            {
                if (group.joinType == StrokeJoin.Round)
                {
                    endType = PathEndStyle.Round;
                }
                else
                {
                    endType = PathEndStyle.Square;
                }
            }
            BuildNormals(path);
            if (endType == PathEndStyle.Polygon)
            {
                OffsetPolygon(group, path);
            }
            else if (endType == PathEndStyle.Joined)
            {
                OffsetOpenJoined(group, path);
            }
            else
            {
                OffsetOpenPath(group, path);
            }
            // Restores the group's end style after the two-point override, so the next path starts
            // from it.
            endType = group.endType;
        }
        // Clearing group.solution after copying lets the same groups run again without duplicating
        // output.
        solution.AddRange(group.solution);
        group.solution.Clear();
    } // DoGroupOffset(PathGroup)

    /// <summary>
    /// Per-group state: the input paths and styles, the output path under construction, the
    /// finished outputs, and the orientation flag that decides the delta sign and fill rule.
    /// </summary>
    private sealed class PathGroup
    {
        internal CollectorSource inputPaths;
        internal ExecutionContext currentOutput;
        internal CollectorSource solution;
        internal StrokeJoin joinType;
        internal PathEndStyle endType;
        internal bool isNegative;

        public PathGroup(CollectorSource paths, StrokeJoin join, PathEndStyle end = PathEndStyle.Polygon)
        {
            inputPaths = new CollectorSource(paths);
            joinType = join;
            endType = end;
            currentOutput = new ExecutionContext(0);
            solution = new CollectorSource(0);
            isNegative = false;

        } // PathGroup(CollectorSource, StrokeJoin, PathEndStyle)
    } // class PathGroup


    /// <summary>
    /// Returns the delta for vertex currentIndex given the previous edge index; open-path caps pass
    /// the same index twice.
    /// </summary>
    public delegate double DeltaProvider(ExecutionContext path, ShareValue normals, int currentIndex, int previousIndex);

} // class PathOffsetter

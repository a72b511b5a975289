/*
 * Represents a bicubic Bézier patch by sixteen 2D control points and provides evaluation,
 * extraction of a sub-patch over parameter ranges, a bounding-box query and a flatness-based hit
 * test. Split runs the curve routine SplitCurve, built on the de Casteljau step Subdivide, down
 * each column along u and then across each row along v. TryHitTest relies on IsFlat, which
 * compares the control points with where they would lie on a bilinear sheet spanned by the
 * corners. The struct is readonly, so each operation returns new values and leaves the patch
 * unchanged.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal readonly struct BezierPatch
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly PointD Point00, Point01, Point02, Point03;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly PointD Point10, Point11, Point12, Point13;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly PointD Point20, Point21, Point22, Point23;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly PointD Point30, Point31, Point32, Point33;

    public BezierPatch(
        PointD p00, PointD p01, PointD p02, PointD p03,
        PointD p10, PointD p11, PointD p12, PointD p13,
        PointD p20, PointD p21, PointD p22, PointD p23,
        PointD p30, PointD p31, PointD p32, PointD p33)
    {
        Point00 = p00;
        Point01 = p01;
        Point02 = p02;
        Point03 = p03;

        Point10 = p10;
        Point11 = p11;
        Point12 = p12;
        Point13 = p13;

        Point20 = p20;
        Point21 = p21;
        Point22 = p22;
        Point23 = p23;

        Point30 = p30;
        Point31 = p31;
        Point32 = p32;
        Point33 = p33;
    }

    /// <summary>
    /// Sums all sixteen control points, each weighted by a cubic Bernstein term in u times one in
    /// v; each set of four weights adds up to 1.
    /// </summary>
    public PointD Evaluate(double u, double v)
    {
        double oneMinusU = 1 - u;
        double oneMinusV = 1 - v;

        double bu0, bu1, bu2, bu3, bv0, bv1, bv2, bv3;

        double oneMinusU2 = oneMinusU * oneMinusU;
        double oneMinusV2 = oneMinusV * oneMinusV;

        double u2 = u * u;
        double v2 = v * v;

        // For u = 0.5 these are 0.125, 0.375, 0.375 and 0.125; for u = 0 only bu0 is 1, so that
        // edge of the surface depends only on the row-0 points.
        bu0 = oneMinusU2 * oneMinusU;
        bu1 = 3 * u * oneMinusU2;
        bu2 = 3 * u2 * oneMinusU;
        bu3 = u2 * u;

        bv0 = oneMinusV2 * oneMinusV;
        bv1 = 3 * v * oneMinusV2;
        bv2 = 3 * v2 * oneMinusV;
        bv3 = v2 * v;

        return
            bu0 * bv0 * Point00 +
            bu0 * bv1 * Point01 +
            bu0 * bv2 * Point02 +
            bu0 * bv3 * Point03 +

            bu1 * bv0 * Point10 +
            bu1 * bv1 * Point11 +
            bu1 * bv2 * Point12 +
            bu1 * bv3 * Point13 +

            bu2 * bv0 * Point20 +
            bu2 * bv1 * Point21 +
            bu2 * bv2 * Point22 +
            bu2 * bv3 * Point23 +

            bu3 * bv0 * Point30 +
            bu3 * bv1 * Point31 +
            bu3 * bv2 * Point32 +
            bu3 * bv3 * Point33;
    }

    /// <summary>
    /// Returns the part of the patch over uRange × vRange, re-parameterised to [0,1] in both
    /// directions. Row k, slot j of the spans becomes the new PointKJ.
    /// </summary>
    public BezierPatch Split(DecodeRange uRange, DecodeRange vRange)
    {
        Span<PointD> row0 = stackalloc PointD[4];

        Span<PointD> row1 = stackalloc PointD[4];
        Span<PointD> row2 = stackalloc PointD[4];
        Span<PointD> row3 = stackalloc PointD[4];

        SplitCurve(Point00, Point10, Point20, Point30,
            uRange, out row0[0], out row1[0], out row2[0], out row3[0]);

        SplitCurve(Point01, Point11, Point21, Point31,
            uRange, out row0[1], out row1[1], out row2[1], out row3[1]);

        SplitCurve(Point02, Point12, Point22, Point32,
            uRange, out row0[2], out row1[2], out row2[2], out row3[2]);

        SplitCurve(Point03, Point13, Point23, Point33,
            uRange, out row0[3], out row1[3], out row2[3], out row3[3]);

        // Second pass: each row is cut along v and written back over itself, which works because
        // SplitCurve takes its inputs by value before assigning any out argument.
        SplitCurve(row0[0], row0[1], row0[2], row0[3],
            vRange, out row0[0], out row0[1], out row0[2], out row0[3]);

        SplitCurve(row1[0], row1[1], row1[2], row1[3],
            vRange, out row1[0], out row1[1], out row1[2], out row1[3]);

        SplitCurve(row2[0], row2[1], row2[2], row2[3],
            vRange, out row2[0], out row2[1], out row2[2], out row2[3]);

        SplitCurve(row3[0], row3[1], row3[2], row3[3],
            vRange, out row3[0], out row3[1], out row3[2], out row3[3]);

        return new BezierPatch(
            row0[0], row0[1], row0[2], row0[3],
            row1[0], row1[1], row1[2], row1[3],
            row2[0], row2[1], row2[2], row2[3],
            row3[0], row3[1], row3[2], row3[3]);
    }


    /// <summary>
    /// Cuts the cubic p0..p3 down to [Start, End]: the first Subdivide keeps the piece after Start,
    /// controlled by q0, p123, p23 and p3, and the second keeps the front part of that piece.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static void SplitCurve(PointD p0, PointD p1, PointD p2, PointD p3,
        DecodeRange range, out PointD q0, out PointD q1, out PointD q2, out PointD q3)
    {
        Subdivide(p0, p1, p2, p3,
            range.Start,
            out _, out _, out PointD p23, out _, out PointD p123, out q0);

        // End is mapped into that piece's own parameter, e.g. Start 0.25 and End 0.75 give 0.5 /
        // 0.75 = 2/3, so Start must be below 1. The kept front part is q0, p01, p012, p0123.
        Subdivide(q0, p123, p23, p3,
            (range.End - range.Start) / (1 - range.Start),
            out q1, out _, out _, out q2, out _, out q3);
    }

    /// <summary>
    /// One de Casteljau step: p0123 is the curve point at t, while p0, p01, p012, p0123 control the
    /// curve over [0,t] and p0123, p123, p23, p3 the curve over [t,1].
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static void Subdivide(PointD p0, PointD p1, PointD p2, PointD p3, double t,
        out PointD p01, out PointD p12, out PointD p23,
        out PointD p012, out PointD p123, out PointD p0123)
    {
        p01 = PointD.Lerp(p0, p1, t);
        p12 = PointD.Lerp(p1, p2, t);
        p23 = PointD.Lerp(p2, p3, t);

        p012 = PointD.Lerp(p01, p12, t);
        p123 = PointD.Lerp(p12, p23, t);

        p0123 = PointD.Lerp(p012, p123, t);
    }

    /// <summary>
    /// When TryGetBounds returns true, both ranges become DecodeRange.Empty and true is returned;
    /// otherwise the ranges carry the x and y extents of the control points and false is returned.
    /// </summary>
    public bool TryGetSplitHalves(out DecodeRange uRange,
        out DecodeRange vRange)
    {
        if (TryGetBounds(out double minX, out double minY, out double maxX, out double maxY))
        {
            vRange = uRange = DecodeRange.Empty;

            return true;
        }

        uRange = new DecodeRange(minX, maxX, true);
        vRange = new DecodeRange(minY, maxY, true);

        return false;
    }


    /// <summary>
    /// Computes the axis-aligned box of the sixteen control points, which encloses the surface for
    /// u and v in [0,1] since the patch lies in their convex hull. The first point seeds both
    /// extremes, so the scan starts at index 1.
    /// </summary>
    private bool TryGetBounds(
        out double minX, out double minY,
        out double maxX, out double maxY)
    {
        Span<PointD> points = stackalloc PointD[16];

        CopyPoints(points);


        PointD first = points[0];

        minX =
            maxX = first.X;


        minY =
            maxY = first.Y;

        for (int i = 1; i < points.Length; i++)
        {
            PointD point = points[i];

            double x;

            if ((x = point.X) < minX)
            {
                minX = x;
            }

            if (x > maxX)
            {
                maxX = x;
            }


            double y;

            if ((y = point.Y) < minY)
            {
                minY = y;
            }

            if (y > maxY)
            {
                maxY = y;
            }
        }

        return (minX > maxX) && (minY > maxY);
    }

    private void CopyPoints(Span<PointD> points)
    {
        points[0] = Point00;
        points[1] = Point01;
        points[2] = Point02;
        points[3] = Point03;

        points[4] = Point10;
        points[5] = Point11;
        points[6] = Point12;
        points[7] = Point13;

        points[8] = Point20;
        points[9] = Point21;
        points[10] = Point22;
        points[11] = Point23;

        points[12] = Point30;
        points[13] = Point31;
        points[14] = Point32;
        points[15] = Point33;
    }


    /// <summary>
    /// Records this patch as a hit once depth reaches context.MaxDepth or the patch is flat within
    /// context.Tolerance; otherwise returns false with index -1 and adds nothing.
    /// </summary>
    public bool TryHitTest(HitContext context, int depth, out int index)
    {
        if (depth < context.MaxDepth && !IsFlat(context.Tolerance))
        {
            index = -1;
            return false;
        }

        // AddRef appends a slot to context.Results, sets index to its position and returns a
        // reference that receives the new HitResult.
        context.Results.AddRef(out index) =
            new HitResult(in this);
        return true;
    }

    /// <summary>
    /// Each boundary non-corner point must lie within tolerance × edge length of the point a third
    /// or two thirds along the straight edge, e.g. 3 units for a 300-unit edge at tolerance 0.01;
    /// each interior point is checked against the matching third between the straightened opposite
    /// edges. Helper values are assigned inside the first comparison that needs them, so the
    /// conditions must keep their order.
    /// </summary>
    private bool IsFlat(double tolerance)
    {
        PointD col0At1, col0At2, row0At1, row0At2, col3At1, col3At2, row3At1, row3At2;
        double col0Limit, row0Limit, col3Limit, row3Limit, firstSpan, secondSpan, thirdSpan;

        return
            (Point10 - (col0At1 = (2 * Point00 + Point30) / 3)).GetLength() <= (col0Limit = (Point30 - Point00).GetLength() * tolerance) &&
            (Point20 - (col0At2 = (Point00 + 2 * Point30) / 3)).GetLength() <= col0Limit &&
            (Point01 - (row0At1 = (2 * Point00 + Point03) / 3)).GetLength() <= (row0Limit = (Point03 - Point00).GetLength() * tolerance) &&
            (Point02 - (row0At2 = (Point00 + 2 * Point03) / 3)).GetLength() <= row0Limit &&
            (Point13 - (col3At1 = (2 * Point03 + Point33) / 3)).GetLength() <= (col3Limit = (Point33 - Point03).GetLength() * tolerance) &&
            (Point23 - (col3At2 = (Point03 + 2 * Point33) / 3)).GetLength() <= col3Limit &&
            (Point31 - (row3At1 = (2 * Point30 + Point33) / 3)).GetLength() <= (row3Limit = (Point33 - Point30).GetLength() * tolerance) &&
            (Point32 - (row3At2 = (Point30 + 2 * Point33) / 3)).GetLength() <= row3Limit &&
            (Point11 - (2 * row0At1 + row3At1) / 3).GetLength() <= Math.Min((row3At1 - row0At1).GetLength(), firstSpan = (col3At1 - col0At1).GetLength()) * tolerance &&
            (Point21 - (row0At1 + 2 * row3At1) / 3).GetLength() <= Math.Min((row3At1 - row0At1).GetLength(), secondSpan = (col3At2 - col0At2).GetLength()) * tolerance &&
            (Point12 - (2 * row0At2 + row3At2) / 3).GetLength() <= Math.Min(thirdSpan = (row3At2 - row0At2).GetLength(), firstSpan) * tolerance &&
            (Point22 - (row0At2 + 2 * row3At2) / 3).GetLength() <= Math.Min(thirdSpan, secondSpan) * tolerance;
    }

    /// <summary>
    /// Same tests with one limit for all boundary points, taken from the shortest corner-to-corner
    /// edge, and one for all interior points, taken from the shortest straightened span, so for a
    /// non-negative tolerance it is at least as strict as IsFlat.
    /// </summary>
    private bool IsFlatUniform(double tolerance)
    {
        PointD col0At1, col0At2, row0At1, row0At2, col3At1, col3At2, row3At1, row3At2;
        double edgeLimit, innerLimit;

        return
            (Point10 - (col0At1 = (2 * Point00 + Point30) / 3)).GetLength() <= (edgeLimit = Math.Min(Math.Min((Point30 - Point00).GetLength(), (Point03 - Point00).GetLength()), Math.Min((Point33 - Point03).GetLength(), (Point33 - Point30).GetLength())) * tolerance) &&
            (Point20 - (col0At2 = (Point00 + 2 * Point30) / 3)).GetLength() <= edgeLimit &&
            (Point01 - (row0At1 = (2 * Point00 + Point03) / 3)).GetLength() <= edgeLimit &&
            (Point02 - (row0At2 = (Point00 + 2 * Point03) / 3)).GetLength() <= edgeLimit &&
            (Point13 - (col3At1 = (2 * Point03 + Point33) / 3)).GetLength() <= edgeLimit &&
            (Point23 - (col3At2 = (Point03 + 2 * Point33) / 3)).GetLength() <= edgeLimit &&
            (Point31 - (row3At1 = (2 * Point30 + Point33) / 3)).GetLength() <= edgeLimit &&
            (Point32 - (row3At2 = (Point30 + 2 * Point33) / 3)).GetLength() <= edgeLimit &&
            (Point11 - (2 * row0At1 + row3At1) / 3).GetLength() <= (innerLimit = Math.Min(Math.Min((row3At1 - row0At1).GetLength(), (col3At1 - col0At1).GetLength()), Math.Min((row3At2 - row0At2).GetLength(), (col3At2 - col0At2).GetLength())) * tolerance) &&
            (Point21 - (row0At1 + 2 * row3At1) / 3).GetLength() <= innerLimit &&
            (Point12 - (2 * row0At2 + row3At2) / 3).GetLength() <= innerLimit &&
            (Point22 - (row0At2 + 2 * row3At2) / 3).GetLength() <= innerLimit;
    }
}

/*
 * Inverts a patch given by four corners and their cubic Bezier edges: TrySolve takes a point (x,
 * y) and finds parameters (u, v) in the unit square. The constructor picks an affine transform
 * that sends three corners to (0,0), (1,0) and (0,1) so that the fourth lands as near (1,1) as
 * possible. It then re-expresses the four edges in that frame and classifies how far the far
 * corner is from (1,1). TrySolve moves the point into the same frame and inverts the bilinear
 * model there. Near-miss results are pulled onto an edge where the curved edge allows it, and the
 * answer is mapped back to the patch's own corner order.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using GemBox.Pdf.Content;

internal readonly struct CubicBezierSolver
{
    /// <summary>
    /// Affine map into the normalized frame, applied to every edge control point here and to each
    /// queried point in TrySolve.
    /// </summary>
    private readonly PdfMatrix transform;
    private readonly CornerPattern pattern;
    private readonly UnitCase unitCase;
    /// <summary>
    /// Where the fourth corner lands after the transform; (1,1) exactly when the four corners form
    /// a parallelogram.
    /// </summary>
    private readonly Vector2D farCorner;
    /// <summary>
    /// (1,1) minus farCorner. Its components dX and dY are the coefficients of the model x = u(1 -
    /// v·dX), y = v(1 - u·dY) that TrySolve inverts.
    /// </summary>
    private readonly Vector2D cornerDeviation;
    /// <summary>
    /// Edges in the normalized frame; each keeps only its inner control points, and the end points
    /// are passed in again when it is evaluated.
    /// </summary>
    private readonly BezierSegment bottomEdge;
    private readonly BezierSegment leftEdge;
    private readonly BezierSegment topEdge;
    private readonly BezierSegment rightEdge;
    /// <summary>
    /// True only when the far corner lies in the positive quadrant past the line x + y = 1. For
    /// example, (0.7, 0.6) sums to 1.3 and sets it, while (0.4, 0.5) does not.
    /// </summary>
    private readonly bool farCornerBeyondDiagonal;

    public CubicBezierSolver(in PatchGeometry patch)
    {
        // Assigned up front so every field has a value even when ChooseCornerPattern returns
        // Invalid and no case below runs.
        bottomEdge = default(BezierSegment);
        leftEdge = default(BezierSegment);
        topEdge = default(BezierSegment);
        rightEdge = default(BezierSegment);
        pattern = ChooseCornerPattern(patch.P00, patch.P30, patch.P03, patch.P33, out transform, out farCorner, out cornerDeviation);
        // Each case lists the control points so that, in the new frame, bottom runs from the
        // origin to (1,0), left runs to (0,1), and top and right end at farCorner. The last
        // argument tells CanSnap which side to expect.
        switch (pattern)
        {
            case CornerPattern.Pattern33:
                bottomEdge = new BezierSegment(Vector2D.Zero, patch.P10.Transform(in transform), patch.P20.Transform(in transform), Vector2D.UnitX, false);
                leftEdge = new BezierSegment(Vector2D.Zero, patch.P01.Transform(in transform), patch.P02.Transform(in transform), Vector2D.UnitY, true);
                topEdge = new BezierSegment(Vector2D.UnitY, patch.P13.Transform(in transform), patch.P23.Transform(in transform), farCorner, true);
                rightEdge = new BezierSegment(Vector2D.UnitX, patch.P31.Transform(in transform), patch.P32.Transform(in transform), farCorner, false);
                break;
            case CornerPattern.Pattern03:
                bottomEdge = new BezierSegment(Vector2D.Zero, patch.P31.Transform(in transform), patch.P32.Transform(in transform), Vector2D.UnitX, false);
                leftEdge = new BezierSegment(Vector2D.Zero, patch.P20.Transform(in transform), patch.P10.Transform(in transform), Vector2D.UnitY, true);
                topEdge = new BezierSegment(Vector2D.UnitY, patch.P01.Transform(in transform), patch.P02.Transform(in transform), farCorner, true);
                rightEdge = new BezierSegment(Vector2D.UnitX, patch.P23.Transform(in transform), patch.P13.Transform(in transform), farCorner, false);
                break;
            case CornerPattern.Pattern00:
                bottomEdge = new BezierSegment(Vector2D.Zero, patch.P23.Transform(in transform), patch.P13.Transform(in transform), Vector2D.UnitX, false);
                leftEdge = new BezierSegment(Vector2D.Zero, patch.P32.Transform(in transform), patch.P31.Transform(in transform), Vector2D.UnitY, true);
                topEdge = new BezierSegment(Vector2D.UnitY, patch.P20.Transform(in transform), patch.P10.Transform(in transform), farCorner, true);
                rightEdge = new BezierSegment(Vector2D.UnitX, patch.P02.Transform(in transform), patch.P01.Transform(in transform), farCorner, false);
                break;
            case CornerPattern.Pattern30:
                bottomEdge = new BezierSegment(Vector2D.Zero, patch.P02.Transform(in transform), patch.P01.Transform(in transform), Vector2D.UnitX, false);
                leftEdge = new BezierSegment(Vector2D.Zero, patch.P13.Transform(in transform), patch.P23.Transform(in transform), Vector2D.UnitY, true);
                topEdge = new BezierSegment(Vector2D.UnitY, patch.P32.Transform(in transform), patch.P31.Transform(in transform), farCorner, true);
                rightEdge = new BezierSegment(Vector2D.UnitX, patch.P10.Transform(in transform), patch.P20.Transform(in transform), farCorner, false);
                break;
        }
        // Classified once here, so TrySolve only switches on it.
        unitCase = ClassifyUnitCase(cornerDeviation);
        farCornerBeyondDiagonal = farCorner.X > 0d && farCorner.Y > 0d && farCorner.X + farCorner.Y > 1d;
    }

    /// <summary>
    /// Returns false with NaN outputs when no basis could be built or no candidate survives
    /// snapping. On success, u and v are in the patch's original orientation.
    /// </summary>
    public bool TrySolve(double x, double y, out double u, out double v)
    {
        if (pattern == CornerPattern.Invalid)
        {
            u = double.NaN;
            v = double.NaN;
            return false;
        }

        // The query point is moved into the same frame as the edges, overwriting x and y.
        transform.TransformCoordinates(x, y, ref x, ref y);

        double linearX, linearY, quadraticX, quadraticY, constantX, constantY, discriminantX, discriminantY;
        Vector2D point = new Vector2D(x, y);
        SolutionPoint secondary = SolutionPoint.Invalid;
        SolutionPoint primary;
        bool isValid;

        switch (unitCase)
        {
            // The far corner is exactly (1,1), so the map is the identity and the point is taken
            // as is; snapping below still checks its range.
            case UnitCase.Unit:
                primary = new SolutionPoint(x, y, true);
                break;
            // dY is zero, so y = v and u = x / (1 - y·dX); SolveLinear clears the flag when that
            // denominator is zero. UnitHorizontal below is the mirror case.
            case UnitCase.UnitVertical:
                primary = new SolutionPoint(SolveLinear(x, y, cornerDeviation.X, out isValid), y, isValid);
                break;
            case UnitCase.UnitHorizontal:
                primary = new SolutionPoint(x, SolveLinear(y, x, cornerDeviation.Y, out isValid), isValid);
                break;
            // v solves dX·v² - linearY·v + y = 0. The quadratic and constant terms are doubled so
            // that SolveForY can use (linear ± √disc) / quadratic, with disc = linearY² - 4·dX·y.
            case UnitCase.CloserToUnitVertical:
                quadraticY = 2d * cornerDeviation.X;
                linearY = 1d - point * cornerDeviation;
                constantY = 2d * y;
                discriminantY = linearY * linearY - quadraticY * constantY;
                SolveForY(x, quadraticY, linearY, discriminantY, out primary, ref secondary);
                break;
            // Mirror of the case above: u solves dY·u² - linearX·u + x = 0.
            case UnitCase.CloserToUnitHorizontal:
                quadraticX = 2d * cornerDeviation.Y;
                linearX = 1d - cornerDeviation * point;
                constantX = 2d * x;
                discriminantX = linearX * linearX - quadraticX * constantX;
                SolveForX(y, quadraticX, linearX, discriminantX, out primary, ref secondary);
                break;
            // Both deviations are non-zero and equal in magnitude, and linearY is taken as 2 -
            // linearX. The quadratic whose linear coefficient is smaller in magnitude is solved:
            // linearX 0.8 and linearY 1.2 give balance -0.4 and solve for u. On an exact tie, both
            // are solved and averaged.
            default:
                linearX = 1d - cornerDeviation * point;
                linearY = 2d - linearX;
                double balance = Math.Abs(linearX) - Math.Abs(linearY);
                if (balance < 0d)
                {
                    quadraticX = 2d * cornerDeviation.Y;
                    constantX = 2d * x;
                    discriminantX = linearX * linearX - quadraticX * constantX;
                    SolveForX(y, quadraticX, linearX, discriminantX, out primary, ref secondary);
                }
                else if (balance > 0d)
                {
                    quadraticY = 2d * cornerDeviation.X;
                    constantY = 2d * y;
                    discriminantY = linearY * linearY - quadraticY * constantY;
                    SolveForY(x, quadraticY, linearY, discriminantY, out primary, ref secondary);
                }
                else
                {
                    quadraticX = 2d * cornerDeviation.Y;
                    quadraticY = 2d * cornerDeviation.X;
                    constantX = 2d * x;
                    constantY = 2d * y;
                    discriminantX = linearX * linearX - quadraticX * constantX;
                    discriminantY = linearY * linearY - quadraticY * constantY;
                    SolveForX(y, quadraticX, linearX, discriminantX, out primary, ref secondary);
                    SolutionPoint otherPrimary;
                    SolutionPoint otherSecondary = default(SolutionPoint);
                    SolveForY(x, quadraticY, linearY, discriminantY, out otherPrimary, ref otherSecondary);
                    primary.AverageWith(otherPrimary);
                    secondary.AverageWith(otherSecondary);
                }
                break;
        }

        // Both candidates go through snapping. Invalid ones are left untouched, and one that falls
        // outside on both axes becomes invalid.
        primary.SnapToBoundary(point, in this, 1.192092896e-07, 0.02);
        secondary.SnapToBoundary(point, in this, 1.192092896e-07, 0.02);

        // Ensures that primary holds the valid candidate whenever at least one exists.
        if (secondary.IsValid() && !primary.IsValid())
        {
            SolutionPoint swap = secondary;
            secondary = primary;
            primary = swap;
        }

        if (primary.IsValid())
        {
            u = primary.GetX();
            v = primary.GetY();
            RestoreOrientation(pattern, ref u, ref v);
            if (secondary.IsValid())
            {
                double secondaryU = secondary.GetX();
                double secondaryV = secondary.GetY();
                RestoreOrientation(pattern, ref secondaryU, ref secondaryV);
                // When both roots survive, PatchMath.MergeSolutions combines the second into u and
                // v.
                PatchMath.MergeSolutions(ref u, ref v, secondaryU, secondaryV);
            }
            return true;
        }

        u = double.NaN;
        v = double.NaN;
        return false;
    }

    /// <summary>
    /// Finds u from the quadratic set up by TrySolve, then v from y = v(1 - u·dY). A zero
    /// discriminant gives the single root linear / quadratic. A positive one gives two roots, the
    /// minus root as primary. A negative one leaves primary invalid and secondary unchanged. For
    /// example, quadratic 0.4, linear 1, x 0.45 and y 0.45 give discriminant 0.64, roots 0.5 and
    /// 4.5, and v = 0.45 / 0.9 = 0.5.
    /// </summary>
    private void SolveForX(double y, double quadratic, double linear, double discriminant, out SolutionPoint primary, ref SolutionPoint secondary)
    {
        double root;
        bool isValid;
        if (FloatingPointHelpers.IsZero(discriminant))
        {
            root = linear / quadratic;
            primary = new SolutionPoint(root, SolveLinear(y, root, cornerDeviation.Y, out isValid), isValid);
            return;
        }
        if (discriminant > 0d)
        {
            discriminant = Math.Sqrt(discriminant);
            root = (linear - discriminant) / quadratic;
            primary = new SolutionPoint(root, SolveLinear(y, root, cornerDeviation.Y, out isValid), isValid);
            root = (linear + discriminant) / quadratic;
            secondary = new SolutionPoint(root, SolveLinear(y, root, cornerDeviation.Y, out isValid), isValid);
            return;
        }
        primary = SolutionPoint.Invalid;
    }

    /// <summary>
    /// Same as SolveForX with the axes swapped: the root is v, and u comes from x = u(1 - v·dX).
    /// </summary>
    private void SolveForY(double x, double quadratic, double linear, double discriminant, out SolutionPoint primary, ref SolutionPoint secondary)
    {
        double root;
        bool isValid;
        if (FloatingPointHelpers.IsZero(discriminant))
        {
            root = linear / quadratic;
            primary = new SolutionPoint(SolveLinear(x, root, cornerDeviation.X, out isValid), root, isValid);
            return;
        }
        if (discriminant > 0d)
        {
            discriminant = Math.Sqrt(discriminant);
            root = (linear - discriminant) / quadratic;
            primary = new SolutionPoint(SolveLinear(x, root, cornerDeviation.X, out isValid), root, isValid);
            root = (linear + discriminant) / quadratic;
            secondary = new SolutionPoint(SolveLinear(x, root, cornerDeviation.X, out isValid), root, isValid);
            return;
        }
        primary = SolutionPoint.Invalid;
    }

    /// <summary>
    /// Computes value / (1 - other·deviation), which recovers one parameter once the other is
    /// known; isValid reports whether the denominator is non-zero. Example: value 0.45, other 0.5
    /// and deviation 0.2 give 0.5.
    /// </summary>
    private static double SolveLinear(double value, double other, double deviation, out bool isValid)
    {
        double denominator = 1d - other * deviation;
        isValid = !FloatingPointHelpers.IsZero(denominator);
        return value / denominator;
    }

    /// <summary>
    /// Tries four rotations of the corner order: P00, P30, P33 and P03 in turn as origin. It keeps
    /// the basis whose transformed opposite corner is nearest (1,1) by squared distance, and
    /// returns as soon as that distance is zero. Each pattern is named after the corner that ends
    /// up far.
    /// </summary>
    private static CornerPattern ChooseCornerPattern(Vector2D origin, Vector2D xCorner, Vector2D yCorner, Vector2D oppositeCorner, out PdfMatrix matrix, out Vector2D mappedCorner, out Vector2D deviation)
    {
        mappedCorner = default(Vector2D);
        double error;
        CornerPattern result;
        if (PdfMatrix.TryCreateFromBasis(origin.X, origin.Y, xCorner.X, xCorner.Y, yCorner.X, yCorner.Y, out matrix))
        {
            mappedCorner = oppositeCorner.Transform(in matrix);
            deviation = Vector2D.One - mappedCorner;
            error = deviation.LengthSquared();
            result = CornerPattern.Pattern33;
        }
        else
        {
            // A degenerate first basis gets the largest error, so any later basis that can be
            // built wins.
            deviation = default(Vector2D);
            error = double.MaxValue;
            result = CornerPattern.Invalid;
        }

        if (FloatingPointHelpers.IsZero(error))
        {
            return result;
        }
        if (TryImproveBasis(xCorner, oppositeCorner, origin, yCorner, ref matrix, ref mappedCorner, ref deviation, ref error))
        {
            result = CornerPattern.Pattern03;
        }
        if (FloatingPointHelpers.IsZero(error))
        {
            return result;
        }
        if (TryImproveBasis(oppositeCorner, yCorner, xCorner, origin, ref matrix, ref mappedCorner, ref deviation, ref error))
        {
            result = CornerPattern.Pattern00;
        }
        if (FloatingPointHelpers.IsZero(error))
        {
            return result;
        }
        if (TryImproveBasis(yCorner, origin, oppositeCorner, xCorner, ref matrix, ref mappedCorner, ref deviation, ref error))
        {
            result = CornerPattern.Pattern30;
        }
        return result;
    }

    /// <summary>
    /// Replaces the current basis when the candidate's error is smaller, or equal within tolerance
    /// with a larger absolute determinant. It returns whether a replacement happened.
    /// </summary>
    private static bool TryImproveBasis(Vector2D origin, Vector2D xCorner, Vector2D yCorner, Vector2D oppositeCorner, ref PdfMatrix matrix, ref Vector2D mappedCorner, ref Vector2D deviation, ref double error)
    {
        PdfMatrix candidate;
        if (PdfMatrix.TryCreateFromBasis(origin.X, origin.Y, xCorner.X, xCorner.Y, yCorner.X, yCorner.Y, out candidate))
        {
            Vector2D candidateCorner = oppositeCorner.Transform(in candidate);
            Vector2D candidateDeviation = Vector2D.One - candidateCorner;
            double candidateError = candidateDeviation.LengthSquared();
            double difference = candidateError - error;
            if ((FloatingPointHelpers.IsZero(difference) && Math.Abs(candidate.GetDeterminant()) > Math.Abs(matrix.GetDeterminant())) || difference < 0d)
            {
                matrix = candidate;
                mappedCorner = candidateCorner;
                deviation = candidateDeviation;
                error = candidateError;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Examples: deviation (0.1, 0) gives UnitVertical, and (0.3, 0.1) gives CloserToUnitVertical
    /// because |dY| - |dX| is negative. Equal non-zero magnitudes fall through to
    /// CloseToUnitEqually.
    /// </summary>
    private static UnitCase ClassifyUnitCase(Vector2D deviation)
    {
        bool zeroX = FloatingPointHelpers.IsZero(deviation.X);
        bool zeroY = FloatingPointHelpers.IsZero(deviation.Y);
        if (zeroX & zeroY)
        {
            return UnitCase.Unit;
        }
        if (zeroY)
        {
            return UnitCase.UnitVertical;
        }
        if (zeroX)
        {
            return UnitCase.UnitHorizontal;
        }
        double difference = Math.Abs(deviation.Y) - Math.Abs(deviation.X);
        if (difference < 0d)
        {
            return UnitCase.CloserToUnitVertical;
        }
        if (difference > 0d)
        {
            return UnitCase.CloserToUnitHorizontal;
        }
        return UnitCase.CloseToUnitEqually;
    }

    /// <summary>
    /// Undoes the corner rotation. Under Pattern30, normalized (1,0) maps to (0,0). Under
    /// Pattern03, (0,0) maps to (1,0). Pattern00 reflects both axes. Pattern33 and Invalid are
    /// unchanged.
    /// </summary>
    private static void RestoreOrientation(CornerPattern pattern, ref double u, ref double v)
    {
        double temp;
        switch (pattern)
        {
            default:
                return;
            case CornerPattern.Pattern30:
                temp = u;
                u = v;
                v = 1d - temp;
                return;
            case CornerPattern.Pattern00:
                u = 1d - u;
                v = 1d - v;
                return;
            case CornerPattern.Pattern03:
                temp = v;
                v = u;
                u = 1d - temp;
                return;
        }
    }

    /// <summary>
    /// A candidate (u, v) in the normalized frame, with a flag that solving and snapping can clear
    /// or set.
    /// </summary>
    private struct SolutionPoint : IFormattable
    {
        private double x;
        private double y;
        private bool isValid;

        public SolutionPoint(double x, double y, bool isValid = true)
        {
            this.x = x;
            this.y = y;
            this.isValid = isValid;
        }

        public static readonly SolutionPoint Invalid = new SolutionPoint(double.NaN, double.NaN, false);

        public double GetX()
        {
            return x;
        }

        public double GetY()
        {
            return y;
        }

        public bool IsValid()
        {
            return isValid;
        }

        /// <summary>
        /// Formats x, y and the flag with labels taken from ResourceStrings.
        /// </summary>
        public string ToString(string format, IFormatProvider provider)
        {
            return ResourceStrings.ResolveString(1898437039) + x.ToString(format, provider) + ResourceStrings.ResolveString(1898411093) + y.ToString(format, provider) + ResourceStrings.ResolveString(1898160992) + isValid.ToString(provider);
        }

        public override string ToString()
        {
            return ToString(ResourceStrings.ResolveString(1898332311), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Leaves this point unchanged when it is invalid. Otherwise it becomes the midpoint: (0.4,
        /// 0.6) with (0.6, 0.6) gives (0.5, 0.6).
        /// </summary>
        public void AverageWith(SolutionPoint other)
        {
            if (isValid)
            {
                x = 0.5 * (x + other.x);
                y = 0.5 * (y + other.y);
            }
        }

        /// <summary>
        /// A point inside the unit square, within epsilon at both ends, is kept. When just one
        /// coordinate is out, the point is tested against the edge on that side, using the in-range
        /// coordinate as the curve parameter. If the side test passes within tolerance, the point
        /// is clamped onto that edge; otherwise it is invalidated.
        /// </summary>
        public void SnapToBoundary(Vector2D point, in CubicBezierSolver solver, double epsilon, double tolerance)
        {
            if (!isValid)
            {
                return;
            }

            bool xBelowMax = FloatingPointHelpers.IsLessAfterDecrement(x, epsilon);
            bool xInRange = FloatingPointHelpers.IsGreaterThanNegative(x, epsilon) & xBelowMax;
            bool yBelowMax = FloatingPointHelpers.IsLessAfterDecrement(y, epsilon);
            bool yInRange = FloatingPointHelpers.IsGreaterThanNegative(y, epsilon) & yBelowMax;

            if (xInRange & yInRange)
            {
                return;
            }

            if (xInRange)
            {
                // The y coordinate failed only the lower test, so the point is below and the
                // bottom edge is checked.
                if (yBelowMax)
                {
                    if (solver.bottomEdge.CanSnap && FloatingPointHelpers.IsGreaterThanNegative(solver.bottomEdge.EvaluateAt(point, Vector2D.Zero, Vector2D.UnitX, x), tolerance))
                    {
                        y = 0d;
                        isValid = true;
                        return;
                    }
                    isValid = false;
                    return;
                }
                // Above the range, the top edge is tried only when the far corner lies past the
                // diagonal.
                if (solver.farCornerBeyondDiagonal && solver.topEdge.CanSnap && FloatingPointHelpers.IsLess(solver.topEdge.EvaluateAt(point, Vector2D.UnitY, solver.farCorner, x), tolerance))
                {
                    y = 1d;
                    isValid = true;
                    return;
                }
                isValid = false;
                return;
            }

            if (yInRange)
            {
                if (xBelowMax)
                {
                    if (solver.leftEdge.CanSnap && FloatingPointHelpers.IsLess(solver.leftEdge.EvaluateAt(point, Vector2D.Zero, Vector2D.UnitY, y), tolerance))
                    {
                        x = 0d;
                        isValid = true;
                        return;
                    }
                    isValid = false;
                    return;
                }
                if (solver.farCornerBeyondDiagonal && solver.rightEdge.CanSnap && FloatingPointHelpers.IsGreaterThanNegative(solver.rightEdge.EvaluateAt(point, Vector2D.UnitX, solver.farCorner, y), tolerance))
                {
                    x = 1d;
                    isValid = true;
                    return;
                }
                isValid = false;
                return;
            }

            // Out of range on both axes: no edge snap applies.
            isValid = false;
        }
    }

    /// <summary>
    /// One edge in the normalized frame. CanSnap records whether the curve bows to the side that
    /// permits snapping.
    /// </summary>
    private readonly struct BezierSegment
    {
        private readonly Vector2D control1;
        private readonly Vector2D control2;
        public readonly bool CanSnap;

        /// <summary>
        /// CanSnap is true when at least one control point, measured by its product with the chord
        /// from start to end, falls strictly on the expected side: positive for left and top,
        /// negative for bottom and right.
        /// </summary>
        public BezierSegment(Vector2D start, Vector2D control1, Vector2D control2, Vector2D end, bool expectPositive)
        {
            this.control1 = control1;
            this.control2 = control2;
            Vector2D direction = end - start;
            if (expectPositive)
            {
                CanSnap = FloatingPointHelpers.IsPositive(direction * (control1 - start)) || FloatingPointHelpers.IsPositive(direction * (control2 - start));
                return;
            }
            CanSnap = FloatingPointHelpers.IsNegative(direction * (control1 - start)) || FloatingPointHelpers.IsNegative(direction * (control2 - start));
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public double EvaluateAt(Vector2D point, Vector2D start, Vector2D end, double t)
        {
            Vector2D position, tangent;
            Evaluate(start, end, t, out position, out tangent);
            return tangent * (point - position);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void Evaluate(Vector2D start, Vector2D end, double t, out Vector2D position, out Vector2D tangent)
        {
            double s = 1d - t;
            double s2 = s * s;
            double t2 = t * t;
            position = s2 * s * start + 3d * s2 * t * control1 + 3d * s * t2 * control2 + t2 * t * end;
            tangent = 3d * s2 * (control1 - start) + 6d * s * t * (control2 - control1) + 3d * t2 * (end - control2);
        }
    }

    /// <summary>
    /// Each pattern names the corner that ends up opposite the origin after the transform; Invalid
    /// means no basis could be built.
    /// </summary>
    private enum CornerPattern : int
    {
        Invalid = 0,
        Pattern33 = 1,
        Pattern03 = 2,
        Pattern00 = 3,
        Pattern30 = 4,
    }

    /// <summary>
    /// Says which deviation components are zero, or which has the smaller magnitude, and so which
    /// solving path TrySolve takes.
    /// </summary>
    private enum UnitCase : int
    {
        CloseToUnitEqually = 0,
        CloserToUnitHorizontal = 1,
        CloserToUnitVertical = 2,
        UnitHorizontal = 3,
        UnitVertical = 4,
        Unit = 5,
    }
}

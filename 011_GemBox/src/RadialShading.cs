/*
 * Stores a radial shading in a dictionary whose coordinates entry holds six numbers: the start
 * circle's center and radius, then the end circle's center and radius. The constructors check the
 * radii and write that array. The getters read it back by index, and the setters either edit it in
 * place or write a fresh copy. The functions, blend mode and extend flags each have their own
 * entry. BuildAppearance reads all of these back to build a RadialPattern, whose TrySolve maps
 * each point to a parameter t between the two circles.
 */
using System;
using System.Collections.Generic;

internal sealed partial class RadialShading : PdfAnnotation
{
    /// <summary>
    /// Dictionary keys with their object type and whether the entry is required: the coordinates
    /// and function entries are required, while the blend mode and extend entries are optional.
    /// </summary>
    private static readonly VersionedName CoordinatesEntry = new VersionedName(StringTable.bvwc(-1061098158), PdfObjectType.Array, 195, PdfVersion.PDF_1_0, ReferenceFlags.Required, null);

    private static readonly VersionedName BlendModeEntry = new VersionedName(StringTable.bvwc(-1061097817), PdfObjectType.Array, 195, PdfVersion.PDF_1_0, ReferenceFlags.Optional, null);

    private static readonly VersionedName FunctionEntry = new VersionedName(StringTable.bvwc(-1061097804), PdfObjectType.Function, 195, PdfVersion.PDF_1_0, ReferenceFlags.Required, null);

    private static readonly VersionedName ExtendEntry = new VersionedName(StringTable.bvwc(-1061097845), PdfObjectType.Array, 195, PdfVersion.PDF_1_0, ReferenceFlags.Optional, null);

    static RadialShading()
    {
        // Hands ObjectSource.tnn a factory that wraps an existing dictionary through the private
        // constructor; this runs once, when the type is first used.
        ObjectSource.tnn(PdfObjectFactory.ForDictionary<RadialShading>((PdfDictionary ball) => new RadialShading(ball)));
    }

    private RadialShading(PdfDictionary ball)
        : base(ball)
    {
    }

    public RadialShading(Point4 start, double startRadius, Point4 end, double endRadius, ColorSpace colorSpace = null)
        : base(ShadingType.Radial, colorSpace)
    {
        // A negative radius throws before anything is stored, but a zero radius is accepted.
        if (startRadius < 0d)
        {
            throw new ArgumentOutOfRangeException(StringTable.bvwc(-1061095383), startRadius, StringTable.bvwc(-1060900555));
        }
        if (endRadius < 0d)
        {
            throw new ArgumentOutOfRangeException(StringTable.bvwc(-1061095364), endRadius, StringTable.bvwc(-1060900555));
        }

        // Index layout that every getter and setter relies on: 0 and 1 come from start's bslh()
        // and bsli(), 2 is the start radius, 3 and 4 come from end, and 5 is the end radius.
        SetCoordinates(
            new NumberSeries(6)
            {
                start.bslh(),
                start.bsli(),
                startRadius,
                end.bslh(),
                end.bsli(),
                endRadius
            });
    }

    /// <summary>
    /// Passes the stop array on, as an IList&lt;ColorStop2&gt;, to the matching constructor
    /// overload.
    /// </summary>
    public RadialShading(Point4 start, double startRadius, Point4 end, double endRadius, params ColorStop2[] stops)
        : this(start, startRadius, end, endRadius, (IList<ColorStop2>)stops)
    {
    }

    /// <summary>
    /// Builds two stops: startColor at position 0 and endColor at position 1.
    /// </summary>
    public RadialShading(Point4 start, double startRadius, Point4 end, double endRadius, ColorSpecification2 startColor, ColorSpecification2 endColor)
        : this(start, startRadius, end, endRadius, new ColorStop2[] { new(startColor, 0), new(endColor, 1) })
    {
    }

    public override ShadingType __nca10e6fda3b942f788037f5c()
    {
        return ShadingType.Radial;
    }

    private void SetCoordinates(NumberSeries coordinates)
    {
        // Replaces the whole coordinates entry; the setters use this whenever they do not edit the
        // existing array.
        axjy.bikz(CoordinatesEntry, coordinates.Items.GetEditableVersion(false));
    }

    public Point4 GetStartCenter()
    {
        NumberSeries coordinates = ubs();
        return new Point4(coordinates[0], coordinates[1]);
    }

    public void SetStartCenter(Point4 center)
    {
        NumberSeries coordinates = ubs();
        // When the current array reports a parent object, a new six-number series is written that
        // holds the new center and the four unchanged values, so the existing array is left as it
        // was; otherwise indices 0 and 1 are overwritten directly.
        if (coordinates.Source.HasParentObject())
        {
            SetCoordinates(
                new NumberSeries(6)
                {
                    center.bslh(),
                    center.bsli(),
                    coordinates[2],
                    coordinates[3],
                    coordinates[4],
                    coordinates[5]
                });
            return;
        }

        coordinates[0] = center.bslh();
        coordinates[1] = center.bsli();
    }

    public double GetStartRadius()
    {
        return ubs()[2];
    }

    public void SetStartRadius(double radius)
    {
        // Same rule as the constructor: zero is accepted, and a negative radius throws before the
        // coordinates are read.
        if (radius < 0d)
        {
            throw new ArgumentOutOfRangeException(StringTable.bvwc(-1061095414), radius, RangeFormatter.bqlc(StringTable.bvwc(-1061095395)));
        }

        NumberSeries coordinates = ubs();
        // Index 2 is replaced either in a fresh series or in place, using the same parent-object
        // test as SetStartCenter.
        if (coordinates.Source.HasParentObject())
        {
            SetCoordinates(
                new NumberSeries(6)
                {
                    coordinates[0],
                    coordinates[1],
                    radius,
                    coordinates[3],
                    coordinates[4],
                    coordinates[5]
                });
            return;
        }

        coordinates[2] = radius;
    }

    public Point4 GetEndCenter()
    {
        NumberSeries coordinates = ubs();
        return new Point4(coordinates[3], coordinates[4]);
    }

    public void SetEndCenter(Point4 center)
    {
        NumberSeries coordinates = ubs();
        // Indices 3 and 4 are replaced, either in a fresh series or in place, depending on the
        // parent-object test.
        if (coordinates.Source.HasParentObject())
        {
            SetCoordinates(
                new NumberSeries(6)
                {
                    coordinates[0],
                    coordinates[1],
                    coordinates[2],
                    center.bslh(),
                    center.bsli(),
                    coordinates[5]
                });
            return;
        }

        coordinates[3] = center.bslh();
        coordinates[4] = center.bsli();
    }

    public double GetEndRadius()
    {
        return ubs()[5];
    }

    public void SetEndRadius(double radius)
    {
        if (radius < 0d)
        {
            throw new ArgumentOutOfRangeException(StringTable.bvwc(-1061095313), radius, RangeFormatter.bqlc(StringTable.bvwc(-1061095326)));
        }

        NumberSeries coordinates = ubs();
        // Index 5 is replaced, either in a fresh series or in place, depending on the
        // parent-object test.
        if (coordinates.Source.HasParentObject())
        {
            SetCoordinates(
                new NumberSeries(6)
                {
                    coordinates[0],
                    coordinates[1],
                    coordinates[2],
                    coordinates[3],
                    coordinates[4],
                    radius
                });
            return;
        }

        coordinates[5] = radius;
    }

    public void SetBlendMode(BlendMode3 mode)
    {
        // The klh mode removes the entry by passing null; any other mode is stored as a
        // one-element array.
        axjy.bikz(BlendModeEntry, (mode == BlendMode3.klh) ? null : new PointList(1) { mode }.storage);
    }

    public IList<Colorant> GetFunctions()
    {
        return axko(FunctionEntry);
    }

    public void SetFunctions(IList<Colorant> functions)
    {
        // A null list and an empty list both throw ArgumentNullException, so the required function
        // entry is never cleared from here.
        SetFunctions(FunctionEntry, (functions != null && functions.Count != 0) ? functions : throw new ArgumentNullException(StringTable.bvwc(-1061095310)), 1);
    }

    private void SetExtend(BoolPair values)
    {
        // Null removes the entry and a pair whose count is not 2 throws. A pair with both flags
        // false also removes the entry, so no extension is expressed by leaving the entry out
        // rather than by storing it.
        axjy.bikz(ExtendEntry, (!(values == null)) ? ((values.Count != 2) ? throw new ArgumentException(RangeFormatter.bqkx(2), StringTable.bvwc(-1061095355)) : (values[0] || values[1] ? values.amzc.GetEditableVersion(false) : null)) : null);
    }

    public bool GetExtendStart()
    {
        // A missing extend entry reads as false.
        return ucg()?[0] ?? false;
    }

    public void SetExtendStart(bool extend)
    {
        // The current end flag is read first, so changing the start flag keeps it.
        SetExtend(
            new BoolPair
            {
                extend,
                GetExtendEnd()
            });
    }

    public bool GetExtendEnd()
    {
        return ucg()?[1] ?? false;
    }

    public void SetExtendEnd(bool extend)
    {
        // The current start flag is read first, so changing the end flag keeps it.
        SetExtend(
            new BoolPair
            {
                GetExtendStart(),
                extend
            });
    }

    private protected override Brush5 BuildAppearance()
    {
        double startRadius = GetStartRadius();
        double endRadius = GetEndRadius();
        // When both radii are zero, every interpolated circle has radius 0, so Brush5.aesm is
        // returned without building a pattern.
        if (startRadius == 0.0 && endRadius == 0.0)
        {
            return Brush5.aesm;
        }

        RadialPattern pattern = new(GetStartCenter(), startRadius, GetEndCenter(), endRadius, ucc(), Functions2.uel(GetFunctions()), GetExtendStart(), GetExtendEnd());
        // A zero denominator would make TrySolve divide by zero. Example: start (0,0) with radius
        // 0, and an end whose bslh() is 3, bsli() is 4 and radius is 5, gives 9 + 16 - 25 = 0.
        if (pattern.IsDegenerate())
        {
            return Brush5.aesm;
        }

        return pattern;
    }

    /// <summary>
    /// Finds the parameter t at which a point lies on a circle whose center and radius move
    /// linearly from the start circle (t = 0) to the end circle (t = 1).
    /// </summary>
    private sealed class RadialPattern : AxialBase
    {
        /// <summary>
        /// Values that depend only on the two circles are computed once in the constructor, so each
        /// TrySolve call needs only a few multiplications and one square root.
        /// </summary>
        private readonly double startX;

        private readonly double startY;

        private readonly double startRadius;

        private readonly double deltaX;

        private readonly double deltaY;

        private readonly double deltaRadius;

        private readonly double startRadiusSquared;

        private readonly double radiusProduct;

        private readonly double denominator;

        public RadialPattern(Point4 center1, double radius1, Point4 center2, double radius2, BlendMode3 spreadMethod, VectorOperation col, bool extendStart, bool extendEnd)
            : base(spreadMethod, col, extendStart, extendEnd)
        {
            startX = center1.bslh();
            startY = center1.bsli();
            startRadius = radius1;
            deltaX = center2.bslh() - startX;
            deltaY = center2.bsli() - startY;
            deltaRadius = radius2 - startRadius;
            startRadiusSquared = startRadius * startRadius;
            radiusProduct = startRadius * deltaRadius;
            // Setting |p - c0 - t·d|² = (r0 + t·dr)² and expanding gives denominator·t² - 2b·t + c
            // = 0, where TrySolve forms b and c for each point.
            denominator = deltaX * deltaX + deltaY * deltaY - deltaRadius * deltaRadius;
        }

        public bool IsDegenerate()
        {
            return denominator == 0d;
        }

        protected override bool TrySolve(double x, double y, out double normT)
        {
            double dx = x - startX;
            double dy = y - startY;
            double b = dx * deltaX + dy * deltaY + radiusProduct;
            double c = dx * dx + dy * dy - startRadiusSquared;
            // This is a quarter of the quadratic's discriminant; when it is negative, no circle
            // passes through the point and NaN is returned with false.
            double discriminant = b * b - denominator * c;
            if (discriminant >= 0d)
            {
                double lower;
                double upper;
                double root = Math.Sqrt(discriminant);
                lower = (b + root) / denominator;
                upper = (b - root) / denominator;
                // The roots are ordered so that the larger t is tested first and wins whenever it
                // qualifies.
                if (lower > upper)
                {
                    double swap = upper;
                    upper = lower;
                    lower = swap;
                }

                // A root is accepted only if t is at least 0, t is at most 1 unless apep is set,
                // and the radius r0 + t·dr there is not negative. Example: both centers at (0,0)
                // with radii 0 and 10, and point (5,0), give denominator -100, b 0, c 25,
                // discriminant 2500 and roots ±0.5, so t = 0.5 with radius 5.
                if (upper >= 0d && (upper <= 1d || apep) && startRadius + upper * deltaRadius >= 0d)
                {
                    normT = upper;
                    return true;
                }

                if (lower >= 0d && (lower <= 1d || apep) && startRadius + lower * deltaRadius >= 0d)
                {
                    normT = lower;
                    return true;
                }

                // Negative roots are tried only when apeo is set, the lower one first, and each
                // still needs a non-negative radius.
                if (lower < 0d && apeo && startRadius + lower * deltaRadius >= 0d)
                {
                    normT = lower;
                    return true;
                }

                if (upper < 0d && apeo && startRadius + upper * deltaRadius >= 0d)
                {
                    normT = upper;
                    return true;
                }

                normT = double.NaN;
                return false;
            }

            normT = double.NaN;
            return false;
        }
    }
}

using System;

/// <summary>
/// Converts CIE Lab to XYZ relative to the source white point, then hands the result to the
/// chromatic adaptation built for the target white point.
/// </summary>
internal sealed class LabToXyzTransform : ColorMath
{
    private readonly ColorVector whitePoint;
    private readonly ComponentKind[] componentKinds;
    private readonly ColorTransformBase adaptation;

    public LabToXyzTransform(ColorVector sourceWhite, ColorVector? targetWhite, ComponentKind[] componentKinds)
    {
        this.whitePoint = sourceWhite;
        this.componentKinds = componentKinds;
        this.adaptation = ColorTransformBase.qbg(sourceWhite, targetWhite);
    }

    public void ApplyComponents(ref ColorVector target)
    {
        target.adxc(componentKinds[0], componentKinds[1], componentKinds[2]);
    }

    /// <summary>
    /// Transforms from CIE Lab to CIE XYZ, then adapts the result from the source white point to the target white point.
    /// </summary>
    public override ColorVector ConvertToXyz(ColorVector input)
    {
        // The L*, a* and b* values are read from adwx, adwy and adwz, in that order. For example
        // L=100, a=0, b=0 gives fy=fz=fx=1, which returns the white point itself.
        var fy = (input.adwx + 16) / 116.0;
        var fz = fy + input.adwy / 500.0;
        var fx = fy - input.adwz / 200.0;

        // fz scales the first white component and fx the third. This follows the vector order of
        // the fields, not the order of the names.
        input = new ColorVector(
            whitePoint.adwx * LabInverse(fz),
            whitePoint.adwy * LabInverse(fy),
            whitePoint.adwz * LabInverse(fx)
        );

        // Adaptation runs last because it expects XYZ relative to the source white point.
        return adaptation.ConvertToXyz(input);
    }

    /// <summary>
    /// Transforms from CIE Lab to CIE XYZ, then adapts the result from the source white point to the target white point.
    /// </summary>
    public void ConvertToXyz(Span<double> source, Span<double> destination)
    {
        // The spans must hold at least three values, or the indexing throws.
        var result = ConvertToXyz(new ColorVector(source[0], source[1], source[2]));

        destination[0] = result.adwx;
        destination[1] = result.adwy;
        destination[2] = result.adwz;
    }

    /// <summary>
    /// This is the inverse of the Lab companding function. Below 6/29 it is the linear segment, and
    /// 108/841 equals 3·(6/29)². At t=6/29 both branches give about 0.00885, so the curve stays
    /// continuous.
    /// </summary>
    private static double LabInverse(double t)
    {
        if (t < 6.0 / 29)
        {
            return 108.0 / 841 * (t - 16.0 / 116);
        }

        return t * t * t;
    }
}

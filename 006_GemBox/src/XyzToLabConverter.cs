/*
 * Converts CIE XYZ values into a LuvColor measured against a reference white, which defaults to
 * LuvColor.ReferenceWhite. Lightness follows the CIE cube-root curve, with a linear part near
 * black. The two colour components are 13·L times the difference between the sample's and the
 * white's u′ and v′ chromaticities.
 */
using System;
using System.Runtime.CompilerServices;

internal sealed class XyzToLabConverter
{
    readonly FloatVector3 referenceWhite;

    public XyzToLabConverter() : this(LuvColor.ReferenceWhite) { }

    public XyzToLabConverter(FloatVector3 illuminant) => referenceWhite = illuminant;

    public FloatVector3 GetWhitePoint() => referenceWhite;

    public LuvColor ToLab(in FloatVector3 value)
    {
        var yr = value.Y / GetWhitePoint().Y;
        float l, a, b;

        var refEpsilon = 216f / 24389;
        var refKappa = 24389f / 27;

        // Example: yr = 1 gives 116 − 16 = 100. yr = 0.001, below 216/24389 ≈ 0.00886, gives about
        // 903.3 × 0.001 ≈ 0.9.
        if (yr > refEpsilon)
            l = 116 * MathF.Pow(yr, 1.0f / 3) - 16;
        else
            l = refKappa * yr;

        // A negative or NaN lightness is clamped to 0.
        if (float.IsNaN(l) || l < 0)
            l = 0;

        a = 13 * l * (IXy(value) - IXy(GetWhitePoint()));
        b = 13 * l * (IXyz(value) - IXyz(GetWhitePoint()));

        // When X + 15Y + 3Z is 0 the chromaticity is 0/0, which is NaN, so pure black comes out as
        // (0, 0, 0).
        if (float.IsNaN(a))
            a = 0;

        if (float.IsNaN(b))
            b = 0;

        return new LuvColor(l, a, b, GetWhitePoint());
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static float IXy(in FloatVector3 s) => 4 * s.X / (s.X + 15 * s.Y + 3 * s.Z);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static float IXyz(in FloatVector3 s) => 9 * s.Y / (s.X + 15 * s.Y + 3 * s.Z);
}

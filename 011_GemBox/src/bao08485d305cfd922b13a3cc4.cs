/// <summary>
/// Converts an XYZ color to a HunterLabColor relative to a white point. ScaleFactors derives the
/// two chromatic coefficients from that white point: fixed values of 175 and 70 for
/// WhitePoints.IlluminantC, otherwise values that scale with X + Y and Y + Z. RatioCalculator holds
/// the white point, HunterLabColor.DefaultWhitePoint by default, and ComputeResidual applies the
/// formula.
/// </summary>
internal abstract class ScaleFactors
{
    protected ScaleFactors()
    {
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static float GetPixelWidth(XyzColor whitePoint)
    {
        if (whitePoint.Equals(WhitePoints.IlluminantC))
        {
            return 175f;
        }

        return 88.36599f * (whitePoint.X + whitePoint.Y);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static float GetPixelHeight(XyzColor whitePoint)
    {
        if (whitePoint == WhitePoints.IlluminantC)
        {
            return 70f;
        }

        return 32.0939f * (whitePoint.Y + whitePoint.Z);
    }
}

internal sealed class RatioCalculator : ScaleFactors
{
    private readonly XyzColor referenceWhite;

    public RatioCalculator() : this(HunterLabColor.DefaultWhitePoint)
    {
    }

    public RatioCalculator(XyzColor whitePoint)
    {
        referenceWhite = whitePoint;
    }

    public XyzColor GetReferenceRect()
    {
        return referenceWhite;
    }

    /// <summary>
    /// Lightness is 100 times the square root of Y over the white Y. a and b are the offsets of the
    /// X and Z ratios from that ratio, divided by the same root and scaled. A color equal to the
    /// white point gives 100, 0, 0.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public HunterLabColor ComputeResidual(in XyzColor color)
    {
        float ratio, root, a, b;

        float x = color.X;
        float y = color.Y;
        float z = color.Z;

        float whiteX = GetReferenceRect().X;
        float whiteY = GetReferenceRect().Y;
        float whiteZ = GetReferenceRect().Z;

        float ka = ScaleFactors.GetPixelWidth(GetReferenceRect());
        float kb = ScaleFactors.GetPixelHeight(GetReferenceRect());

        ratio = y / whiteY;
        root = System.MathF.Sqrt(ratio);

        float lightness = 100f * root;
        a = ka * ((x / whiteX - ratio) / root);
        b = kb * ((ratio - z / whiteZ) / root);

        // Black gives 0/0 for a and b, and each resulting NaN is replaced with 0, so black comes
        // out as 0, 0, 0.
        if (float.IsNaN(a))
        {
            a = 0f;
        }

        if (float.IsNaN(b))
        {
            b = 0f;
        }

        return new HunterLabColor(lightness, a, b, GetReferenceRect());
    }
}

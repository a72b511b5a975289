/*
 * Converts a CIE L*u*v* colour to XYZ relative to the colour's own white point. Any negative or
 * NaN component is clamped to zero.
 */
using System.Runtime.CompilerServices;

internal sealed class LuvConverter
{

    public LuvConverter()
    {
    }

    public PixelValue ConvertToXyz(in CoordinateSet luv)
    {
        float lightness = luv.L;
        float y;
        float x;
        float offset;
        float slope;
        float u = luv.U;
        float v = luv.V;
        float referenceU = ComputeReferenceU(in luv.WhitePoint);
        float referenceV = ComputeReferenceV(in luv.WhitePoint);
        // Above the threshold, Y is the cube of (L+16)/116; at or below it, Y is linear,
        // L/903.2963. Example: L=100 gives Y=(116/116)^3=1.
        y = ((!(lightness > 8.000001f)) ? (lightness / 903.2963f) : AlphaPremultiplier.Cube((lightness + 16f) / 116f));
        slope = (52f * lightness / (u + 13f * lightness * referenceU) - 1f) / 3f;
        offset = -5f * y;
        x = (y * (39f * lightness / (v + 13f * lightness * referenceV) - 5f) - offset) / (slope - -0.3333333f);
        float z = x * slope + offset;
        // With L=0, slope becomes -1/3 (or NaN when u is 0), and X becomes 0/0, which is NaN.
        // These checks turn that into 0.
        if (float.IsNaN(x) || x < 0f)
        {
            x = 0f;
        }

        if (float.IsNaN(y) || y < 0f)
        {
            y = 0f;
        }

        if (float.IsNaN(z) || z < 0f)
        {
            z = 0f;
        }

        return new PixelValue(x, y, z);
    }

    /// <summary>
    /// White point u' = 4X/(X+15Y+3Z). The companion below gives v' = 9Y/(X+15Y+3Z).
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static float ComputeReferenceU(in PixelValue whitePoint)
    {
        return 4f * whitePoint.X / (whitePoint.X + 15f * whitePoint.Y + 3f * whitePoint.Z);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static float ComputeReferenceV(in PixelValue whitePoint)
    {
        return 9f * whitePoint.Y / (whitePoint.X + 15f * whitePoint.Y + 3f * whitePoint.Z);
    }

}

/*
 * Converts CIE L*u*v* colors to XYZ relative to the white point carried in each color, clamping
 * NaN and negative results to zero.
 */
using System.Runtime.CompilerServices;

internal sealed class LuvConverter
{
    [MethodImplAttribute(MethodImplOptions.AggressiveInlining)]
    private static float ComputeReferenceU(in FloatVector3 a)
    {
        return 4f * a.actk / (a.actk + 15f * a.actl + 3f * a.actm);
    }
    [MethodImplAttribute(MethodImplOptions.AggressiveInlining)]
    private static float ComputeReferenceV(in FloatVector3 a)
    {
        return 9f * a.actl / (a.actk + 15f * a.actl + 3f * a.actm);
    }
    public LuvConverter()
    {
    }
    public FloatVector3 ToXyz(in LuvColor a)
    {
        float d;
        float b = a.zsc;
        float e;
        float c;
        float f;
        float g;
        float h = a.zsd;
        float i = a.zse;
        float j = ComputeReferenceU(in a.zsf);
        float k = ComputeReferenceV(in a.zsf);
        // Lightness above 8 goes through BitMath.oum((L + 16) / 116); at or below 8, the linear
        // branch divides L by 903.2963.
        c = b > 8.000001f ? BitMath.oum((b + 16f) / 116f) : b / 903.2963f;
        f = (52f * b / (h + 13f * b * j) - 1f) / 3f;
        g = -5f * c;
        d = (c * (39f * b / (i + 13f * b * k) - 5f) - g) / (f - -1f / 3f);
        e = d * f + g;
        // With L = 0 and u = v = 0 the divisions give NaN, and these checks turn every component
        // into 0.
        if (float.IsNaN(d) || d < 0)
        {
            d = 0;
        }

        if (float.IsNaN(c) || c < 0)
        {
            c = 0;
        }

        if (float.IsNaN(e) || e < 0)
        {
            e = 0;
        }

        return new FloatVector3(d, c, e);
    }
}

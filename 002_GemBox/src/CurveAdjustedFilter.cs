/*
 * Render mode whose channel conversions go between encoded sRGB values and linear light through
 * GammaCurve, with both directions inlined.
 */
using System.Runtime.CompilerServices;

sealed class CurveAdjustedFilter : RenderMode
{
    public CurveAdjustedFilter(ContextType a, TripleKey2 b) : base(a, b)
    {
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public override float ToLinearValue(float a)
    {
        return GammaCurve.ToLinear(a);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public override float ToEncodedValue(float a)
    {
        return GammaCurve.ToSrgb(a);
    }
}

/*
 * Converts colors between XYZ and xyY. x and y are the ratios of X and Y to the sum X + Y + Z, and
 * luminance Y is carried over unchanged.
 */
using System;
using System.Runtime.CompilerServices;

internal sealed class ColorSpaceConverter
{
    public ColorSpaceConverter() { }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public XyyColor XyzToXyy(in Paint2 xyzValue)
    {
        float x = xyzValue.agui / (xyzValue.agui + xyzValue.aguj + xyzValue.aguk);
        float y = xyzValue.aguj / (xyzValue.agui + xyzValue.aguj + xyzValue.aguk);
        // A zero sum gives 0/0, which is NaN, so black maps to (0, 0, 0).
        bool nan = float.IsNaN(x) || float.IsNaN(y);
        return new XyyColor(nan ? 0f : x, nan ? 0f : y, xyzValue.aguj);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public Paint2 XyyToXyz(in XyyColor yxyValue)
    {
        float absY = Math.Abs(yxyValue.vvr);
        // Returns early so no division by a near-zero y happens.
        if (absY < Tolerances.Tolerance) {
            return new Paint2(0f, 0f, yxyValue.vvs);
        }
        // With x = 0.3, y = 0.3 and Y = 0.6 this gives X = 0.6 and Z = 0.4 × 0.6 / 0.3 = 0.8,
        // which converts back to the same x and y.
        float x = yxyValue.vvq * yxyValue.vvs / yxyValue.vvr;
        float y = yxyValue.vvs;
        float z = (1.0f - yxyValue.vvq - yxyValue.vvr) * yxyValue.vvs / yxyValue.vvr;
        return new Paint2(x, y, z);
    }
}

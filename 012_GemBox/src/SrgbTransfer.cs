/*
 * Piecewise transfer curve and its inverse: a linear part of slope 4.5 near zero and a 0.45 power
 * part above it; ToLinear's threshold is 4.5 times ToSrgb's, so both switch at the same point.
 */
using System;
using System.Runtime.CompilerServices;

internal static class SrgbTransfer
{
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static float ToLinear(float value)
    {
        const float threshold = 4.5f * 0.018053968510807f;
        return value < threshold ? value / 4.5f : MathF.Pow((value + (1.0992968607683f - 1)) / 1.0992968607683f, (1 / 0.45f));
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static float ToSrgb(float value)
    {
        const float threshold = 0.018053968510807f;
        return value < threshold ? 4.5f * value : 1.0992968607683f * MathF.Pow(value, 0.45f) - (1.0992968607683f - 1);
    }
}

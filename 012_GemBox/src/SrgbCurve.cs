/*
 * Converts between encoded and linear values with a piecewise curve: a slope of 4.5 near zero and
 * a power segment above it, with each function inverting the other.
 */
using System;
using System.Numerics;
using System.Runtime.CompilerServices;

static class SrgbCurve
{
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static float SrgbToLinear(float value) =>
        value < 0.081f ? value / 4.5f : MathF.Pow((value + 0.099f) / 1.099f, 2.2222223f);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static float LinearToSrgb(float value) =>
        value < 0.018f ? 4.5f * value : 1.099f * MathF.Pow(value, 0.45f) - 0.099f;
}

using System;
using System.Runtime.CompilerServices;

internal static class SrgbGamma
{
    /// <summary>
    /// Calculation for the gamma factor.
    /// </summary>
    /// <param name="v">Color component value [0.0-1.0].</param>
    /// <returns>The gamma expanded value.</returns>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static float ToLinear(float v)
    {
        return (v < 0.08124286f) ? v / 4.5f : MathF.Pow((v + 0.09929681f) / 1.0992968f, 2.2222223f);
    }

    /// <summary>
    /// Calculation for the gamma factor.
    /// </summary>
    /// <param name="c">Color component value [0.0-1.0].</param>
    /// <returns>The gamma compressed value.</returns>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static float ToEncoded(float c)
    {
        return (c < 0.01805397f) ? 4.5f * c : 1.0992968f * MathF.Pow(c, 0.45f) - 0.09929681f;
    }
}

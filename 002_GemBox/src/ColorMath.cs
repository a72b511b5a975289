using System;

/// <summary>
/// Helper methods for converting between CIE L* lightness and relative luminance.
/// </summary>
internal static class ColorMath
{
    /// <summary>
    /// Converts a CIE L* lightness value scaled to the range 0..1 to relative luminance.
    /// </summary>
    /// <param name="val">The lightness value, L* divided by 100.</param>
    /// <returns>The relative luminance.</returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static float LightnessToLuminance(float val)
    {
        // At and below 0.08 the curve is linear: L* 8 (0.08) gives 100*0.08/903.3, about 0.0089.
        if (val <= 0.08f)
        {
            return 100.0f * val / (24389.0f / 27.0f);
        }

        // Above 0.08 the cube branch is used; (val+0.16)/1.16 maps 1.0 to 1.0.
        return AbsDifferenceSums.vtm((val + 0.16f) / 1.16f);
    }

    /// <summary>
    /// Converts relative luminance to a CIE L* lightness value scaled to the range 0..1.
    /// </summary>
    /// <param name="val">The relative luminance.</param>
    /// <returns>The lightness value, L* divided by 100.</returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static float LuminanceToLightness(float val)
    {
        // This threshold (about 0.008856) matches the 0.08 lightness cut-off of the inverse
        // function, so the two functions round-trip.
        const float epsilon = 216.0f / 24389.0f;

        if (val <= epsilon)
        {
            return val * (24389.0f / 27.0f) / 100.0f;
        }

        // Luminance 1.0 gives 1.16*1-0.16 = 1.0.
        return 1.16f * MathF.Pow(val, 1.0f / 3.0f) - 0.16f;
    }
}

/*
 * Converts between CIE lightness and relative luminance, both on a 0 to 1 scale, with a linear
 * segment near black.
 */
using System;
using System.Runtime.CompilerServices;

internal static class LightnessConversion
{
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static float LightnessToLuminance(float a) =>
        a <= 0.08f
            ? 100f * a / 903.2963f
            : MathHelper.aglo((a + 0.16f) / 1.16f);

    /// <summary>
    /// Example: luminance 1 gives 1.16 times 1 minus 0.16, which is 1.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static float LuminanceToLightness(float a) =>
        a <= 0.008856452f
            ? a * 903.2963f / 100f
            : 1.16f * MathF.Pow(a, 0.3333333f) - 0.16f;
}

/*
 * Small inlined helpers that turn float positions and lengths into whole sample counts, rounding
 * up or truncating and then clamping.
 */
using System;
using System.Numerics;
using System.Runtime.CompilerServices;

internal static class SampleCountMath
{
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static float GetResampledLength<TResampler>(in TResampler resampler, int sourceLength, int destinationLength) where TResampler : struct, IScalarSource
    {
        // The ratio has a floor of 1, so shrinking 100 to 50 gives a ratio of 2 and a scalar of
        // 1.5 yields 3, while growing 100 to 200 keeps the ratio at 1.
        float ratio = (float)sourceLength / (float)destinationLength;
        if (ratio < 1f)
        {
            ratio = 1f;
        }

        // GetScalar runs on a local copy, so any state it changes never reaches the caller's in
        // argument.
        TResampler copy = resampler;
        return MathF.Ceiling(copy.GetScalar() * ratio);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static int CountSamplesInRange(float start, float end, int min, int max)
    {
        // Rounds the length up before clamping: a range from 2.2 to 5.0 spans 2.8, which gives 3.
        return MathUtils.Clamp((int)MathF.Ceiling(end - start), min, max);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static int CountSamplesFromOffset(float offset, float position, int min, int max)
    {
        // The cast truncates toward zero instead of rounding: 3.7 plus 0.5 is 4.2, which gives 4.
        return MathUtils.Clamp((int)(position + offset), min, max);
    }
}

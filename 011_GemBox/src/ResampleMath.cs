/*
 * Integer and float helpers that size a resampling kernel's support and clamp sample ranges to
 * given bounds.
 */
using System;
using System.Runtime.CompilerServices;

internal static class ResampleMath
{
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Single ComputeSupportSize<TResampler>(in TResampler resampler, Int32 scrOrigin, Int32 dstOrigin) where TResampler : struct, IMeasurement
    {
        // Source 200 and destination 100 give scale 2. When upscaling, the scale is held at 1 so
        // the support never shrinks below the resampler's own.
        Single scale = (Single)scrOrigin / (Single)dstOrigin;

        if (scale < 1f)
        {
            scale = 1f;
        }

        TResampler copy = resampler;
        return MathF.Ceiling(copy.GetScale() * scale);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Int32 ComputeSpan(Single o1, Single o2, Int32 bL, Int32 bU)
    {
        return NumericHelper.Clamp((Int32)MathF.Ceiling(o2 - o1), bL, bU);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Int32 ComputeEnd(Single totalSourceRange, Single totalSourceOrigin, Int32 min, Int32 max)
    {
        // Truncates toward zero before clamping, whereas ComputeSpan rounds its length up.
        return NumericHelper.Clamp((Int32)(totalSourceOrigin + totalSourceRange), min, max);
    }
}

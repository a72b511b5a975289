/*
 * Blends pixels of type T by converting them to Vector4, combining start and end with an amount
 * clamped to 0..1, and converting back. PerElementLerp uses VectorMath.Mix, LerpInterpolator uses
 * VectorMath.Lerp and EaseInterpolator uses VectorMath.Ease. The two interpolators are exposed as
 * one shared instance each, created by their static constructors.
 */
using System;

internal static partial class Interpolators<T> where T : unmanaged, IPixel<T>
{
    internal sealed class PerElementLerp : Buffer2<T>
    {
        /// <summary>
        /// Each element blends with its own clamped amount; the loop runs over dst, so start, end
        /// and amounts must be at least as long or the span index throws.
        /// </summary>
        protected override void BlendSpans
            (
                System.Span<System.Numerics.Vector4> dst, 
                System.ReadOnlySpan<System.Numerics.Vector4> start,
                System.ReadOnlySpan<System.Numerics.Vector4> end,
                System.ReadOnlySpan<float> amounts
            )
        {
            for (int i = 0; i < dst.Length; i++)
                dst[i] = VectorMath.Mix(start[i], end[i], BitMath.Clamp(amounts[i], 0f, 1f));
        }
    }
    internal sealed partial class LerpInterpolator : Buffer2<T>
    {
        public LerpInterpolator() { }
        /// <summary>
        /// The static constructor creates the instance GetInstance returns, once per pixel type T.
        /// </summary>
        static LerpInterpolator() { lerpInstance = new Interpolators<T>.LerpInterpolator(); }
        public static Interpolators<T>.LerpInterpolator GetInstance() { return lerpInstance; }
        public override T Blend(T dst, T end, float amount)
        {
            T l = default(T);
            // Clamping means an amount of 1.5 is treated as 1 and -0.2 as 0 before the vectors are
            // combined.
            l.FromVector4(VectorMath.Lerp(dst.ToVector4(), end.ToVector4(), BitMath.Clamp(amount, 0f, 1f)));
            return l;
        }

        protected override void BlendSpans
            (
                Span<System.Numerics.Vector4> dst,
                ReadOnlySpan<System.Numerics.Vector4> start,
                ReadOnlySpan<System.Numerics.Vector4> end,
                float amount
            )
        {
            // Clamped once before the loop, since one amount serves every element.
            amount = BitMath.Clamp(amount, 0f, 1f);
            for (int i = 0; i < dst.Length; i++)
                dst[i] = VectorMath.Lerp(start[i], end[i], amount);
        }

        protected override void BlendSpans
            (
                Span<System.Numerics.Vector4> dst,
                ReadOnlySpan<System.Numerics.Vector4> start,
                ReadOnlySpan<System.Numerics.Vector4> end,
                ReadOnlySpan<float> amounts
            )
        {
            // Per-element amounts are clamped one by one; span lengths follow the same rule as in
            // PerElementLerp.
            for (int i = 0; i < dst.Length; i++)
                dst[i] = VectorMath.Lerp(start[i], end[i], BitMath.Clamp(amounts[i], 0f, 1f));
        }
    }
    internal sealed partial class EaseInterpolator : Buffer2<T>
    {
        public EaseInterpolator() { }
        /// <summary>
        /// One shared instance per pixel type T, returned by GetInstance.
        /// </summary>
        static EaseInterpolator() { easeInstance = new Interpolators<T>.EaseInterpolator(); }
        public static Interpolators<T>.EaseInterpolator GetInstance() { return easeInstance; }
        public override T Blend(T dst, T end, float amount)
        {
            T l = default(T);
            // Same conversion and clamping as the lerp version, with Ease combining the vectors.
            l.FromVector4(VectorMath.Ease(dst.ToVector4(), end.ToVector4(), BitMath.Clamp(amount, 0f, 1f)));
            return l;
        }

        protected override void BlendSpans
            (
                Span<System.Numerics.Vector4> dst,
                ReadOnlySpan<System.Numerics.Vector4> start,
                ReadOnlySpan<System.Numerics.Vector4> end,
                float amount
            )
        {
            // Clamped once, as one amount covers the whole span.
            amount = BitMath.Clamp(amount, 0f, 1f);
            for (int i = 0; i < dst.Length; i++)
                dst[i] = VectorMath.Ease(start[i], end[i], amount);
        }

        protected override void BlendSpans
            (
                Span<System.Numerics.Vector4> dst,
                ReadOnlySpan<System.Numerics.Vector4> start,
                ReadOnlySpan<System.Numerics.Vector4> end,
                ReadOnlySpan<float> amounts
            )
        {
            // Each element's amount is clamped separately; start, end and amounts must cover dst's
            // length.
            for (int i = 0; i < dst.Length; i++)
                dst[i] = VectorMath.Ease(start[i], end[i], BitMath.Clamp(amounts[i], 0f, 1f));
        }
    }
}

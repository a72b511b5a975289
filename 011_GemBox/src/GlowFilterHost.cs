/*
 * Blends a glow colour over pixels whose colour lies near a centre colour. The constructor fixes a
 * squared-distance threshold and a reused scratch buffer. ApplyToSpan fills that buffer with
 * coverage-based amounts and with SampleGlow results, then blends them back into the same scan
 * row.
 */
using System;
using System.Numerics;
using System.Reflection;

internal sealed class GlowFilterHost : BrushSource
{
    [DefaultMember("Item")]
    private sealed class GlowFilter<T0> : ElementListReference<T0> where T0 : unmanaged, IPixel<T0>
    {
        private Vector4 center;
        private Single maxDistanceSquared;
        private T0 glowColor;
        private RenderableArray<T0> m_gradientBuffer;
        private Boolean m_isDisposed;

        public GlowFilter(FontMetrics3 metrics, ImageFrame2 frame, ImageBuffer<T0> buffer, T0 centerColor, T0 color, Single radius) : base(metrics, frame, buffer)
        {
            center = centerColor.ToVector4();
            glowColor = color;
            T0 maximum = default(T0);
            maximum.FromVector4(new Vector4(Single.MaxValue));
            T0 minimum = default(T0);
            minimum.FromVector4(new Vector4(Single.MinValue));
            // The threshold is the squared distance between the extreme pixel values times radius,
            // so doubling radius doubles it.
            maxDistanceSquared = Vector4.DistanceSquared(maximum.ToVector4(), minimum.ToVector4()) * radius;
            m_gradientBuffer = new RenderableArray<T0>(metrics.GraphicsDevice(), buffer.ColorBuffer(), false);
        }

        internal T0 SampleGlow(Int32 x, Int32 y)
        {
            T0 pixel = GraphicsDevice[x, y];
            Single distance = Vector4.DistanceSquared(pixel.ToVector4(), center);
            if (distance <= maxDistanceSquared)
            {
                // Falls linearly from 1 at the centre colour to 0 at the threshold; a distance of
                // 25 with a threshold of 100 gives 0.75.
                Single amount = (maxDistanceSquared - distance) / maxDistanceSquared;
                return Blender.Blend(pixel, glowColor, amount);
            }

            return pixel;
        }

        public override void ApplyToSpan(Span<Single> sampleArray, Int32 x, Int32 y)
        {
            // The span length must not exceed the scratch buffer's length, or Slice throws.
            Span<Single> amounts = m_gradientBuffer.AmountSpan().Slice(0, sampleArray.Length);
            Span<T0> overlay;
            {
                Span<T0> buffer = m_gradientBuffer.AsSpan(); overlay = buffer.Slice(0, sampleArray.Length);
                for (Int32 i = 0; i < sampleArray.Length; ++i)
                {
                    amounts[i] = sampleArray[i] * GetGraphicsOptions().GetBlendPercentage();
                    overlay[i] = SampleGlow(x + i, y);
                }

                // Destination and first blend source are the same row slice, so the results
                // overwrite the pixels just sampled.
                Span<T0> destination = GraphicsDevice.scanBuffer.AsSpan(y).Slice(x, sampleArray.Length); Blender.Blend(GetBlendOptions(), destination, destination, overlay, amounts);
            }
        }

        protected override void ReleaseResources(Boolean disposing)
        {
            // This guard makes repeated disposal a no-op; only explicit disposal frees the scratch
            // buffer.
            if (m_isDisposed)
            {
                return;
            }

            base.ReleaseResources(disposing);
            if (disposing)
            {
                m_gradientBuffer.Dispose();
            }

            m_isDisposed = true;
        }
    }
}

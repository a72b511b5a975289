/*
 * Hosts a brush filter that tiles a fixed pixel pattern across the target and blends it in, plus a
 * dispatcher that queues five-argument actions. ShiftFilter picks pattern pixels by wrapping
 * coordinates with the pattern's dimensions. ActionInvoker packs the arguments into a tuple when
 * queued and unpacks them when run.
 */
using System;
using System.Reflection;

internal sealed class ShiftFilterHost : BrushSource
{
    [DefaultMember("Item")]
    private sealed class ShiftFilter<T0> : ElementListReference<T0> where T0 : unmanaged, IPixel<T0>
    {
        private ReadOnlyRanges<T0> m_rangesOverlapRange;
        private RenderableArray<T0> m_gradientBuffer;
        private Boolean m_isDisposed;

        public ShiftFilter(FontMetrics3 metrics, ImageFrame2 frame, ImageBuffer<T0> buffer, in ReadOnlyRanges<T0> offsets) : base(metrics, frame, buffer)
        {
            m_rangesOverlapRange = offsets;
            m_gradientBuffer = new RenderableArray<T0>(metrics.GraphicsDevice(), buffer.ColorBuffer(), false);
        }

        internal T0 SampleAt(Int32 x, Int32 y)
        {
            // Wraps coordinates: with a RangeCount of 4, x of 10 becomes column 2; rows wrap by
            // PixelCount.
            x %= m_rangesOverlapRange.RangeCount;
            y %= m_rangesOverlapRange.PixelCount;
            return m_rangesOverlapRange[y, x];
        }

        public override void ApplyToSpan(Span<Single> sampleArray, Int32 x, Int32 y)
        {
            // The row is fixed for the whole span, so it is wrapped once outside the loop.
            Int32 row = y % m_rangesOverlapRange.PixelCount;
            Span<Single> amounts = m_gradientBuffer.AmountSpan().Slice(0, sampleArray.Length);
            Span<T0> overlay;
            {
                Span<T0> buffer = m_gradientBuffer.AsSpan(); overlay = buffer.Slice(0, sampleArray.Length);
                for (Int32 i = 0; i < sampleArray.Length; ++i)
                {
                    // Coverage times blend percentage, clamped to 0 through 1; 0.8 times 1.5
                    // clamps to 1.
                    amounts[i] = SpanMath.Clamp(sampleArray[i] * GetGraphicsOptions().GetBlendPercentage(), 0f, 1f);
                    Int32 column = (x + i) % m_rangesOverlapRange.RangeCount;
                    overlay[i] = m_rangesOverlapRange[row, column];
                }

                // Blends in place: the destination row slice is also the first source.
                Span<T0> destination = GraphicsDevice.scanBuffer.AsSpan(y).Slice(x, sampleArray.Length); Blender.Blend(GetBlendOptions(), destination, destination, overlay, amounts);
            }
        }

        protected override void ReleaseResources(Boolean disposing)
        {
            // Repeated disposal is a no-op; only explicit disposal frees the scratch buffer.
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

internal sealed class ActionInvoker<T0, T1, T2, T3, T4> : MainThreadDispatcher
{
    private readonly Action<T0, T1, T2, T3, T4> action;

    public ActionInvoker(Action<T0, T1, T2, T3, T4> action)
    {
        this.action = action;
    }

    public void Dispatch(T0 first, T1 second, T2 third, T3 fourth, T4 fifth, Boolean wait)
    {
        // Arguments are boxed as one tuple so the base can hold them as a single object until the
        // handler runs; wait is passed through.
        AddCore((first, second, third, fourth, fifth), wait);
    }

    protected override Delegate Handler => action;

    protected override void InvokeBoxed(Object state)
    {
        // The state must be this exact tuple type, as packed by Dispatch, or the cast throws.
        var arguments = ((T0, T1, T2, T3, T4))state;
        var first = arguments.Item1;
        var second = arguments.Item2;
        var third = arguments.Item3;
        var fourth = arguments.Item4;
        var fifth = arguments.Item5;
        action(first, second, third, fourth, fifth);
    }
}

/*
 * Defines a processor that stores a boolean flag when constructed, and an abstract dispatcher that
 * hands a destination span, two source spans and float weights to DispatchCore.
 */
using System;

sealed class FlagBinding<T0> : ProcessorBase<T0> where T0 : unmanaged, IValueElement<T0>
{
    public FlagBinding(bool flag)
    {
        Flag = flag;
    }
}

abstract partial class SpanDispatcher<T0> where T0 : unmanaged, IValueElement<T0>
{
    protected SpanDispatcher()
    {
    }

    public void Dispatch(DispatchContext context,
        Span<T0> destination,
        ReadOnlySpan<T0> first,
        ReadOnlySpan<T0> second,
        ReadOnlySpan<float> weights)
    {
        // Passes every argument unchanged, with T0 as the explicit type argument.
        DispatchCore<T0>(context, destination, first, second, weights);
    }
}

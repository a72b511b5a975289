/*
 * Gives span kernels over unmanaged, comparable element types a non-generic Dispatch entry point.
 */
using System;

namespace GemBox.Spreadsheet
{
    internal abstract partial class SpanKernelBase<T> where T : unmanaged, IComparableKey<T>
    {
        protected SpanKernelBase()
        {
        }

        public void Dispatch(RenderContext context, Span<T> output, ReadOnlySpan<T> first, ReadOnlySpan<T> second, ReadOnlySpan<float> weights)
        {
            // Forwards every argument unchanged, fixing the generic type argument to T.
            this.Dispatch<T>(context, output, first, second, weights);
        }
    }
}

/*
 * Wraps a Filter2 delegate and its options as a content operation; CreateProcessor builds a
 * VectorProcessor for one frame that calls the delegate through the KernelInvoker struct.
 */
using System;
using System.Diagnostics;
using System.Numerics;
using System.Runtime.CompilerServices;

internal sealed class FilterOperation : ContentOperator {
    private readonly Filter2 kernel;
    private readonly FilterOptions options;

    public FilterOperation(Filter2 map, FilterOptions key) {
        kernel = map;
        options = key;
    }

    public Filter2 Kernel => kernel;

    public FilterOptions GetOptions() => options;

    public FrameRenderer2<TPixel> CreateProcessor<TPixel>(ImageCache cache, ImageFrame<TPixel> frame, ProcessingOptions processingOptions) where TPixel : unmanaged, IPixel<TPixel> {
        var processor = new KernelInvoker(Kernel);
        // KernelInvoker is passed as a type argument rather than through an interface reference,
        // so the generic processor code can be specialized for this struct.
        return new VectorProcessor<TPixel, KernelInvoker>(processor, cache, GetOptions(), frame, processingOptions);
    }

    internal readonly struct KernelInvoker : IVectorTransform {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly Filter2 kernel;

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public KernelInvoker(Filter2 filter) {
            kernel = filter;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void Transform(Span<Vector4> values, IntPoint point) => kernel(values);
    }
}

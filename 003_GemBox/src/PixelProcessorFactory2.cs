/*
 * Keeps a VertexAction<ffi> and a ConversionOptions2 so that CreateProcessor can build a gjm
 * quantizer for any unmanaged pixel type. The action is placed in the SpanTransformer struct,
 * whose Transform passes each destination Vector4 span and ffi source straight to it.
 */
using System;
using System.Numerics;
using System.Runtime.CompilerServices;

internal sealed class PixelProcessorFactory2 : Operation
{
    private readonly VertexAction<ffi> action;

    private readonly ConversionOptions2 configuration;

    public PixelProcessorFactory2(VertexAction<ffi> tints, ConversionOptions2 renderingIntent)
    {
        action = tints;
        configuration = renderingIntent;
    }

    public VertexAction<ffi> SourceEntity
    {
        get
        {
            return action;
        }
    }

    public ConversionOptions2 GetConfiguration()
    {
        return configuration;
    }

    public IQuantizer<TPixel> CreateProcessor<TPixel>(Configuration currentOptions, ImageFrame<TPixel> renderService, RenderOptions imageSmooth) where TPixel : unmanaged, IPixel<TPixel>
    {
        // The transformer is a readonly struct passed by in and given as gjm's second type
        // argument, so each pixel type gets its own generic instantiation over SpanTransformer.
        SpanTransformer transformFunc = new SpanTransformer(SourceEntity);
        return new gjm<TPixel, SpanTransformer>(in transformFunc, currentOptions, GetConfiguration(), renderService, imageSmooth);
    }

    internal readonly struct SpanTransformer : cdt
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly VertexAction<ffi> transforms;

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public SpanTransformer(VertexAction<ffi> transforms)
        {
            this.transforms = transforms;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void Transform(Span<Vector4> destination, ffi source)
        {
            // No work is done here beyond the call; both arguments reach the wrapped action
            // unchanged.
            transforms.Invoke(destination, source);
        }
    }
}

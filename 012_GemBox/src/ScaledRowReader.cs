/*
 * Applies a scale filter to pixel rows. RenderScaled builds a row operation over the band's buffer
 * and hands it to Dispatcher with the layout. For each row the operation converts the pixels to
 * Vector4 values, applies the filter in place, and writes them back into the same pixel span.
 */
using System;
using System.Numerics;
using System.Runtime.CompilerServices;

internal partial class ScaledRowReader<T0> : RendererBase<T0> where T0 : unmanaged, IArithmetic<T0>
{
    public ScaledRowReader(AudioDevice device, ScaleSettings settings, TileSource<T0> tiles, PixelLayout layout) : base(device, tiles, layout) => ackn = settings;

    protected override void RenderScaled(BandSource<T0> band)
    {
        PixelLayout layout = PixelLayout.ycz(ykp(), band.xdl());
        ScaledRowSource source = new ScaledRowSource(layout.ycz(), band.aedn, ackn.lym(), aeir);
        Dispatcher.yij<ScaledRowSource, Vector4>(aeir, layout, in source);
    }

    private readonly partial struct ScaledRowSource : IVectorOperation<Vector4>
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ScaledRowSource(int offset, PixelBuffer<T0> buffer, ScaleFilter filter, AudioDevice device) { acko = offset; ackp = buffer; ackq = filter; ackr = device; }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void ScaleRows(int row, Span<Vector4> values)
        {
            // The slice starts at the layout offset and matches the vector span's length, so
            // reading and writing touch the same pixels.
            Span<T0> pixels = ackp.irl(row).Slice(acko, values.Length);
            Resampler<T0>.ScalingKernels.__na907d87ac39f4aad6390da45(ackr, pixels, values, ScaleMode.Scale);
            SpanUtility.iui(values, ref Unsafe.AsRef(in ackq));
            Resampler<T0>.ScalingKernels.__nda90c7503243f443ef7b8d31(ackr, values, pixels, ScaleMode.Scale);
        }
    }
}

/*
 * Base for tile readers, holding the device, frame context, band layout and a pixel cache made
 * from the context at construction. Dispose calls the virtual Dispose2 with true and suppresses
 * finalization; derived readers override Dispose2 to release their own resources.
 */
using System;
using System.Diagnostics;

internal abstract partial class TileReaderBase<T0> : IDisposable where T0 : unmanaged, IArithmetic<T0>
{
    protected TileReaderBase(AudioDevice device, FilterContext context, BandSource<T0> layout) { acri = device; acrk = layout; acrl = context; acrj = Resampler<T0>.ScalingKernels.sok(context); }
    protected AudioDevice GetContext() => acri;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal PixelCache<T0> PixelSource
    {
        get => acrj;
    }
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    protected BandSource<T0> Layout
    {
        get => acrk;
    }
    protected FilterContext GetFrameInfo() => acrl;
    public void Dispose()
    {
        Dispose2(true);
        GC.SuppressFinalize(this);
    }
    protected virtual void Dispose2(bool disposing) { }
}

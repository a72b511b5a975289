/*
 * Base for pixel codecs that holds the configuration stream, source mode and pixel region given at
 * construction, plus a vector kernel chosen from the mode.
 */
using System;
using System.Buffers.Binary;
using System.Diagnostics;
using System.Numerics;
using System.Security;
internal abstract class CodecBase<TPixel> : System.IDisposable where TPixel : unmanaged, IPixel<TPixel> {
    private readonly ComputeStream config;
    private readonly IVectorKernel<TPixel> kernel;
    private readonly PixelRegion<TPixel> buffer;
    private readonly ImageDataSource mode;
    protected CodecBase(ComputeStream config, ImageDataSource mode, PixelRegion<TPixel> buffer) {
        this.config = config;
        this.buffer = buffer;
        this.mode = mode;
        // The kernel is picked once from mode through axk<TPixel>.alrz, so it stays fixed for the
        // codec's lifetime.
        kernel = axk<TPixel>.alrz.rfd(mode);
    }
    protected ComputeStream GetConfig() {
        return config;
    }
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal IVectorKernel<TPixel> Kernel {
        get {
            return kernel;
        }
    }
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    protected PixelRegion<TPixel> Buffer {
        get {
            return buffer;
        }
    }
    protected ImageDataSource GetMode() {
        return mode;
    }
    /// <summary>
    /// Calls Dispose3(true) and suppresses finalization; derived codecs release their resources by
    /// overriding Dispose3.
    /// </summary>
    public void Dispose() {
        Dispose3(true);
        System.GC.SuppressFinalize((object)this);
    }
    /// <summary>
    /// The base implementation does nothing.
    /// </summary>
    protected virtual void Dispose3(bool disposing) {
    }
}

/*
 * Holds an allocator and two pooled int buffers for kernel processing, and frees both buffers on
 * disposal.
 */
using System;
using System.Buffers;
using System.Diagnostics;

internal sealed partial class SampleBuffers : IDisposable
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly MemoryAllocator allocator;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool disposed;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private IMemoryOwner<int> firstBuffer;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private IMemoryOwner<int> secondBuffer;

    public SampleBuffers(MemoryAllocator allocator)
    {
        this.allocator = allocator;
    }

    public void Process(ConvolutionKernel<float> kernel, RenderOptions options)
    {
        // Passes the kernel's values and size on together with the options.
        this.Process(kernel.Values, kernel.Size, options);
    }

    public void Dispose()
    {
        // The flag makes repeat calls do nothing, and buffers that were never allocated are
        // skipped.
        if (!this.disposed)
        {
            this.firstBuffer?.Dispose();
            this.secondBuffer?.Dispose();
            this.disposed = true;
        }
    }
}

/// <summary>
/// Base for a disposable buffer whose width, height, colour space and MemoryAllocator are fixed at
/// construction. Dispose runs the subclass hook once with true; later calls do nothing.
/// </summary>
internal abstract class PixelBuffer : System.IDisposable
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private bool disposed;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int width;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int height;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int stride;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly CompressionMode2 colorSpace;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly MemoryAllocator source;

    protected abstract void __nddda35425d93136445f748a1(bool disposing);

    protected PixelBuffer(MemoryAllocator source, int width, int height, CompressionMode2 colorSpace = CompressionMode2.None)
    {
        this.source = source;
        this.width = width;
        this.height = height;
        this.colorSpace = colorSpace;
        // stride is width × height bits rounded up to whole bytes: 10 × 3 = 30 bits gives (30 + 7)
        // / 8 = 4. The product wraps for very large sizes.
        stride = (width * height + 7) / 8;
    }

    public int GetWidth()
    {
        return width;
    }

    public int GetHeight()
    {
        return height;
    }

    public int GetStride()
    {
        return stride;
    }

    public CompressionMode2 GetColorSpace()
    {
        return colorSpace;
    }

    protected MemoryAllocator GetSource()
    {
        return source;
    }

    public void Dispose()
    {
        if (!disposed)
        {
            // The flag is set before the hook runs, so an exception from the hook still leaves the
            // object marked disposed.
            disposed = true;
            __nddda35425d93136445f748a1(true);
        }
    }
}

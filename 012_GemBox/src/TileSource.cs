internal sealed partial class TileSource<IMapping> : System.IDisposable where IMapping : unmanaged, IElement<IMapping>
{
    public TileSource(SourceHandle handle, BufferDescriptor<IMapping> descriptor, RenderContext context, Placement placement)
    {
        _handle = handle;
        _descriptor = descriptor;
        _context = context;
        _placement = placement;
    }

    /// <summary>
    /// Dispose does nothing; the handle and descriptor are not released here.
    /// </summary>
    public void Dispose()
    {
    }
}

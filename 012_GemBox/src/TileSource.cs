internal sealed partial class TileSource<T> : System.IDisposable where T : unmanaged, IElement<T>
{
    /// <summary>
    /// Only stores the handle, descriptor, context and placement; nothing is read or allocated
    /// here.
    /// </summary>
    public TileSource(SourceHandle handle, BufferDescriptor<T> descriptor, RenderContext context, Placement placement)
    {
        _handle = handle;
        _descriptor = descriptor;
        _context = context;
        _placement = placement;
    }

    /// <summary>
    /// Has no body, so disposing releases none of the stored references.
    /// </summary>
    public void Dispose()
    {
    }
}

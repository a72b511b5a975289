/*
 * Stores an enabled flag and an IColorValue target for other code to read and set, and starts a
 * load by passing a ContentLoaderFactory built from the context and this instance to
 * AbstractShape.Load.
 */
using System.IO;
using System.Threading;

internal sealed class ContentLoader : IContentSource, IContentTarget, IContentHandler
{
    #region Instance members

    private bool _enabled;

    private IColorValue _target;

    public ContentLoader()
    {
    }

    public bool Enabled()
    {
        return _enabled;
    }

    public void SetEnabled(bool value)
    {
        _enabled = value;
    }

    public IColorValue Target()
    {
        return _target;
    }

    public void SetTarget(IColorValue value)
    {
        _target = value;
    }

    public LoadResult LoadAsync(FontMetrics3 context, Stream stream, CancellationToken ct)
    {
        // Only the stream is checked here; the context is passed on without a check.
        ArgumentCheck.NotNull(stream, "stream");
        return AbstractShape.Load(new ContentLoaderFactory(context, this), context, stream, ct);
    }

    #endregion
}

/*
 * Abstract base that keeps a FontContext for derived classes and opens streams through the
 * indexer. Every read of the indexer calls the derived OpenStream.
 */
using System.IO;

internal abstract class StreamSource
{
    private protected readonly FontContext source;

    protected abstract Stream OpenStream(IRenderable renderable);

    protected StreamSource(FontContext context)
    {
        source = context;
    }

    /// <summary>
    /// Other .NET languages see this indexer under the name Tables instead of the default Item.
    /// </summary>
    [System.Runtime.CompilerServices.IndexerName("Tables")]
    public Stream this[IRenderable tableName]
    {
        get => OpenStream(tableName);
    }
}

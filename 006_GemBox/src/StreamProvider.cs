/// <summary>
/// The indexer returns a stream for a CachedResource by calling OpenStream, which subclasses
/// implement using the shared encoder.
/// </summary>
internal abstract class StreamProvider
{
    private protected readonly ImageEncoder2 encoder;

    protected StreamProvider(ImageEncoder2 encoder)
    {
        this.encoder = encoder;
    }

    [System.Runtime.CompilerServices.IndexerName("Item")]
    public System.IO.Stream this[CachedResource resource] => OpenStream(resource);

    protected abstract System.IO.Stream OpenStream(CachedResource resource);
}

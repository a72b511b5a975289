/*
 * Loads a document from a stream by building a load context from the settings and this instance; a
 * flag records the loaded state.
 */
#pragma warning disable 1591

using System.IO;
using System.Threading;

internal sealed class StreamLoader : DocumentBase, ILoadSource, IAsyncWriter
{
    private bool loaded;

    public bool GetLoaded()
    {
        return loaded;
    }

    public void SetLoaded(bool value)
    {
        loaded = value;
    }

    public DecodedImage WriteAsync(ExecutionSettings settings, Stream stream, CancellationToken cancellationToken)
    {
        // Runs synchronously despite its name and passes the cancellation token through to the
        // loader.
        return DocumentLoader.Load(new LoadContext(settings, this), settings, stream, cancellationToken);
    }
}

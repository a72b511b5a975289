/*
 * Checks that the input stream is not null through `Guard2`, then deserializes it with a
 * `LoadContext` that pairs the image cache with this importer's options.
 */
using System.IO;
using System.Threading;

internal sealed class StreamImporter : ImporterBase, IStreamImporter, IImporterOptions
{
    public StreamImporter()
    {
    }

    public ImportResult Import(ImageCache imageCache, Stream inputStream, CancellationToken cancellationToken)
    {
        Guard2.RequireNotNull(inputStream, ResourceStrings.ResolveString(1898439893));

        return ReaderExtensions.DeserializeFrom(new LoadContext(imageCache, this), imageCache, inputStream, cancellationToken);
    }
}

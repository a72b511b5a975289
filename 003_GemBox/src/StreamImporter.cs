/*
 * Reads a RasterImage from a stream by starting an ImportSession with the given configuration and
 * this object as its import settings.
 */
using System.IO;
using System.Threading;

internal sealed class StreamImporter : IImageImporter, IImportSettings, IStreamImporter {

    private bool enabled;

    public bool IsEnabled() {
        return this.enabled;
    }

    public void SetEnabled(bool value) {
        this.enabled = value;
    }

    public RasterImage Import(Configuration configuration, Stream stream, CancellationToken cancellationToken) {
        return StreamExtensions2.Read(new ImportSession(configuration, this), configuration, stream, cancellationToken);
    }
}

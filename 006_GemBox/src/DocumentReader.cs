/*
 * Keeps a PaletteColor value through GetSettings and SetSettings. WriteAsync rejects a null
 * stream, then passes the stream, the ExecutionSettings, the token and an xt built from those
 * settings and this instance to DocumentLoader.bgjf, and returns its DecodedImage.
 */
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using Stream = System.IO.Stream;

internal sealed class DocumentReader : DocumentBase, jum, IAsyncWriter
{
    private PaletteColor settings;

    public DocumentReader()
    {
    }

    public PaletteColor GetSettings()
    {
        return settings;
    }

    public void SetSettings(PaletteColor value)
    {
        settings = value;
    }

    public DecodedImage WriteAsync(ExecutionSettings position, Stream oleStream, CancellationToken cancellationToken)
    {
        Guard.NotNull<Stream>(oleStream, ResourceStrings.GetString(-1865257817));

        return DocumentLoader.bgjf(new xt(position, this), position, oleStream, cancellationToken);
    }
}

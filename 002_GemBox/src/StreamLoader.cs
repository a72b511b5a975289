/// <summary>
/// Checks that the stream is not null, then deserializes it with a GlyphImageDecoder built over the
/// given cache, passing the cancellation token through.
/// </summary>
internal sealed class StreamLoader : ImporterBase, IImporterOptions
{
    public StreamLoader () {
    }

    public ImportResult __nb75970f22beddb4438639c60 ( ImageCache cache , System.IO.Stream stream , System.Threading.CancellationToken cancellationToken ) {
        Guard2.RequireNotNull ( stream , ResourceStrings.ResolveString ( 1898439893 ) );
        return ReaderExtensions.DeserializeFrom ( new GlyphImageDecoder ( cache ), cache , stream , cancellationToken );
    }
}

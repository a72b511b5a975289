/*
 * Imports from a stream by passing the cache, stream and token to
 * ReaderExtensions.DeserializeFrom, together with a hej built from the cache and this loader;
 * SetEnabled only stores a flag.
 */
using System.IO;
using System.Threading;

internal sealed class StreamImageLoader : ImporterBase, gpp, IImporterOptions
{
	private bool isEnabled;

	public StreamImageLoader()
	{
	}

	public bool IsEnabled() => isEnabled;

	public void SetEnabled(bool value) => isEnabled = value;

	public ImportResult __nb75970f22beddb4438639c60(ImageCache cache, Stream stream, CancellationToken cancellationToken) => ReaderExtensions.DeserializeFrom(new hej(cache, this), cache, stream, cancellationToken);
}

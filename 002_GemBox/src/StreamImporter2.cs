/*
 * Import options with a single enabled flag. The entry point rejects a null stream, then
 * deserializes it through a gg reader built from the cache and these options, passing the
 * cancellation token along.
 */
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;

internal sealed class StreamImporter2 : ImporterBase, IFeatureCheck, IImporterOptions
{
	private bool enabled;

	public StreamImporter2()
	{
	}

	[SpecialName]
	public bool Enabled()
	{
		return this.enabled;
	}

	public void SetEnabled(bool value)
	{
		this.enabled = value;
	}

	public ImportResult __nb75970f22beddb4438639c60(ImageCache cache, Stream stream, CancellationToken cancellationToken)
	{
		Guard2.RequireNotNull<Stream>(stream, ResourceStrings.ResolveString(1898439893));
		return ReaderExtensions.DeserializeFrom(new gg(cache, this), cache, stream, cancellationToken);
	}
}

/*
 * Import options holding a valid flag and a color space, plus an entry point that reads a stream
 * into an ImportResult. SetEnabled writes the valid flag.
 */
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;

internal sealed class StreamExporter : ImporterBase, IRenderable, IImporterOptions
{
	private bool valid;

	private IColorSpace colorSpace;

	public StreamExporter()
	{
	}

	[SpecialName]
	public bool IsValid()
	{
		return this.valid;
	}

	public void SetEnabled(bool value)
	{
		this.valid = value;
	}

	[SpecialName]
	public IColorSpace GetColorSpace()
	{
		return this.colorSpace;
	}

	public void SetContext(IColorSpace value)
	{
		this.colorSpace = value;
	}

	public ImportResult __nb75970f22beddb4438639c60(ImageCache cache, Stream stream, CancellationToken cancellationToken)
	{
		// A null stream fails here, before the gu reader is built. The reader receives these
		// options together with the cache, and the cancellation token is passed on to
		// DeserializeFrom.
		Guard2.RequireNotNull<Stream>(stream, ResourceStrings.ResolveString(1898439893));
		return ReaderExtensions.DeserializeFrom(new gu(cache, this), cache, stream, cancellationToken);
	}
}

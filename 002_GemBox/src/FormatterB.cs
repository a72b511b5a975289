/*
 * Import options holder that also runs the import. It stores an enabled flag, a color space and a
 * count, then passes itself as options to a GifFrameReader, which ReaderExtensions.DeserializeFrom
 * uses to read the stream.
 */
using System.IO;
using System.Threading;

internal sealed class FormatterB : ImporterBase, ISearchableState, IImporterOptions
{
	private bool enabled;
	private IColorSpace colorProfile;
	/// <summary>
	/// Defaults to uint.MaxValue rather than zero until SetCount is called.
	/// </summary>
	private uint count = uint.MaxValue;

	public FormatterB()
	{
	}

	public bool IsEnabled()
	{
		return enabled;
	}

	public void SetEnabled(bool value)
	{
		enabled = value;
	}

	public IColorSpace GetScope()
	{
		return colorProfile;
	}

	public void SetColorProfile(IColorSpace value)
	{
		colorProfile = value;
	}

	public uint GetCount()
	{
		return count;
	}

	public void SetCount(uint value)
	{
		count = value;
	}

	public ImportResult Import(ImageCache cache, Stream stream, CancellationToken cancellationToken)
	{
		// A null stream is rejected before any reader is built; the cache is not checked here.
		Guard2.RequireNotNull(stream, ResourceStrings.ResolveString(1898439893));
		return ReaderExtensions.DeserializeFrom(new GifFrameReader(cache, this), cache, stream, cancellationToken);
	}
}

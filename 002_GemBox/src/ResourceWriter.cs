/*
 * Import options object carrying a PaletteEntryKind source setting. Its import method rejects a
 * null stream, then deserializes through a czr built from the cache and these options.
 */
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;

internal sealed class ResourceWriter : ImporterBase, bzd, IImporterOptions
{
	private PaletteEntryKind source;

	public ResourceWriter()
	{
	}

	[SpecialName]
	public PaletteEntryKind GetSource()
	{
		return source;
	}

	public void SetSource(PaletteEntryKind value)
	{
		source = value;
	}

	public ImportResult __nb75970f22beddb4438639c60(ImageCache cache, Stream stream, CancellationToken cancellationToken)
	{
		Guard2.RequireNotNull<Stream>(stream, ResourceStrings.ResolveString(1898439893));
		return ReaderExtensions.DeserializeFrom(new czr(cache, this), cache, stream, cancellationToken);
	}
}

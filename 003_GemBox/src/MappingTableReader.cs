/*
 * Reads a byte-to-text mapping table from a stream as a 256-entry encoding. Table reads the stream
 * on first call and caches the result. Later calls return the cached table without reading again.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

#pragma warning disable 612, 618
internal sealed class MappingTableReader : StreamWrapper3
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Optional<EncodingHolder> cachedTable;

	internal MappingTableReader(Stream stream) : base(stream)
	{
	}
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly Regex EntryPattern = RegexFactory.CreateRegex
	(
		StringTable.GetLabel(-535442409),
		RegexOptions.CultureInvariant | RegexOptions.IgnoreCase | RegexOptions.Multiline
	);
	public EncodingHolder Table()
	{
		var table = cachedTable;
		return (EncodingHolder)(table.GetHasValue()
			? table
			: (cachedTable = (Optional<EncodingHolder>)ReadTable(GetStream()))
		);
	}
	private static EncodingHolder ReadTable(Stream stream)
	{
		// Rewinds first, so the read position left by earlier users does not matter.
		stream.Position = 0;
		var text = new StreamReader(stream, Encoding.ASCII, false).ReadToEnd();
		var start = text.IndexOf(StringTable.GetLabel(-535442344), StringComparison.Ordinal);
		if (start < 0)
			return null;
		// Skips ten characters past where the start label begins. The substring keeps the end
		// label's first character.
		start += 10;
		var segments = new BufferSegment[256];
		var end = text.IndexOf(StringTable.GetLabel(-535442359), start, StringComparison.Ordinal);
		// Returns null if either label is missing.
		if (end < 0)
			return null;
		text = text.Substring(start, end - start + 1);
		var found = false;
		EncodingOptions options = new EncodingOptions();
		// The EncodingOptions instance is shared across entries while each value is encoded.
		foreach (Match match in EntryPattern.Matches(text))
		{
			found = true;
			var groups = match.Groups;
			// A code above 255 is skipped, which keeps the index inside the 256-slot array. A
			// repeated code overwrites the earlier entry.
			if (!byte.TryParse(groups[StringTable.GetLabel(-535366273)].Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var code))
				continue;
			segments[code] =
				ele.avwr((ITextCodec)EncodingProvider.bmkf(), options, groups[StringTable.GetLabel(-535606557)].Value.AsSpan())
			;
		}
		// Slots no entry filled still have a null bjke, and they take the default value from
		// FontEncodings.dban.
		if (found)
			return new EncodingHolder(BaseEncodingKind.Unknown, StringTable.GetLabel(-535442364), segments.Select(segment => segment.bjke == null ? FontEncodings.dban.__nd3bfda5b48ee5c2cd89bf8c2() : segment.ToByteSlice()).ToArray(), false, null, null);
		// The label is compared only when no entry matched. A match returns the standard encoding.
		// Otherwise every slot gets the default.
		if (text.Trim() == StringTable.GetLabel(-535441505))
			return FontEncodings.GetStandardEncoding();
		return new EncodingHolder(BaseEncodingKind.Unknown, StringTable.GetLabel(-535442364), segments.Select(segment => segment.bjke == null ? FontEncodings.dban.__nd3bfda5b48ee5c2cd89bf8c2() : segment.ToByteSlice()).ToArray(), false, null, null);
	}
}
#pragma warning restore 0612, 0618

/*
 * Reads a stream as ASCII text and builds an encoding map from the /Decode entries found in a
 * region after /Length. GetFont parses on the first call and returns the cached map after that.
 * ParseMap rewinds the stream first, so it always reads from the start no matter where earlier
 * reads stopped.
 */
#nullable enable

using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using GemBox.Pdf.Text;

internal sealed class CMapReader : StreamHolderBase
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    CachedValue<EncodingMap2> cachedMap;

    internal CMapReader(System.IO.Stream stream)
        : base(stream)
    {
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    static readonly System.Text.RegularExpressions.Regex decodePattern = RegexFactory.Create(@"/Decode\s*\[\s*((?<A>\d{1,3})\s*)+\]",
                                                                   System.Text.RegularExpressions.RegexOptions.IgnoreCase |
                                                                   System.Text.RegularExpressions.RegexOptions.Multiline | System.Text.RegularExpressions.RegexOptions.CultureInvariant);

    public EncodingMap2? GetFont()
    {
        if (!cachedMap.HasValue())
            cachedMap = (CachedValue<EncodingMap2>)ParseMap(GetBaseStream());

        return (EncodingMap2?)cachedMap;
    }

    static EncodingMap2? ParseMap(System.IO.Stream stream)
    {
        stream.Position = 0;

        var content = new System.IO.StreamReader(stream, System.Text.Encoding.ASCII, false).ReadToEnd();

        var startIndex = content.IndexOf("/Length", System.StringComparison.Ordinal);
        if (startIndex < 0)
            return null;

        // Skips ten characters from the start of the /Length key before searching for the closing
        // >>; a missing /Length, or no >> after it, gives null.
        startIndex += 10;
        var endIndex = content.IndexOf(">>", startIndex, System.StringComparison.Ordinal);
        if (endIndex < 0)
            return null;

        // The region that is kept ends on the first character of >>.
        content = content.Substring(startIndex, endIndex - startIndex + 1);

        // One slot for each byte index; any slot that is never filled is replaced by FontNameKey
        // when the map is built.
        var spans = new TextSpan2[256];
        var found = false;
        var writer = new BufferWriter();

        // The A group can capture several numbers, but its Value holds only the last one, so each
        // match fills a single slot.
        foreach (System.Text.RegularExpressions.Match match in decodePattern.Matches(content))
        {
            found = true;
            var groups = match.Groups;

            // An index that does not fit in a byte is skipped. A repeated index overwrites the
            // earlier entry.
            if (!byte.TryParse(groups["A"].Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var index))
                continue;

            spans[index] =
                PdfEncodingExtensions.AppendEncoded(PdfEncoding.ASCII, writer, groups[ResourceStrings.ResolveString(1898439842)].Value.AsSpan());
        }

        if (found)
            return new EncodingMap2(FontEncoding.Unknown, "/Decode",
                                    spans.Select(span => span.Buffer == null ? EncodingTables2.FontNameKey.AsSegment() : span.ToSegment()).ToArray(),
                                    false, null, null);

        // With no matches, a region equal to one fixed text returns the default encoding; any
        // other region gives a map whose slots are all FontNameKey.
        if (content.Trim() == ResourceStrings.ResolveString(1898136695))
            return EncodingTables2.GetDefaultEncoding();

        return new EncodingMap2(FontEncoding.Unknown, "/Decode",
                                spans.Select(span => span.Buffer == null ? EncodingTables2.FontNameKey.AsSegment() : span.ToSegment()).ToArray(),
                                false, null, null);
    }
}

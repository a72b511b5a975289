/*
 * Reads a code table from a text block in the underlying stream and caches the resulting
 * FontEncoding. GetCachedDefinition parses only when needed, through ReadDefinition.
 * ReadDefinition decodes the whole stream as ASCII, cuts out the text between two marker strings,
 * and runs entryPattern over it to fill 256 slots. If nothing matches, a block equal to one known
 * string yields the standard encoding; any other block yields an encoding with the fallback value
 * in every slot.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

internal sealed class FontDefinitionReader : StreamSourceBase
{
    /// <summary>
    /// Holds the stored result of ReadDefinition; bmfx() on it decides whether the stream still has
    /// to be parsed.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private CachedResult<FontEncoding> cachedDefinition;

    internal FontDefinitionReader(System.IO.Stream stream) : base(stream)
    {
    }

    /// <summary>
    /// Built once and shared by all instances. Matching ignores case and culture, and with
    /// Multiline set, ^ and $ match at each line break.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly Regex entryPattern = RegexFactory.rad(ResourceStrings.GetString(-1864711235), RegexOptions.CultureInvariant | RegexOptions.IgnoreCase | RegexOptions.Multiline);

    public FontEncoding GetCachedDefinition()
    {
        CachedResult<FontEncoding> result;
        if (!cachedDefinition.bmfx())
        {
            FontEncoding definition = ReadDefinition(GetBaseStream());
            result = cachedDefinition = (CachedResult<FontEncoding>) definition;
        }
        else
        {
            result = cachedDefinition;
        }
        return (FontEncoding) result;
    }

    private static FontEncoding ReadDefinition(System.IO.Stream stream)
    {
        // Rewinds first, so the whole stream is read wherever an earlier reader left the position.
        stream.Position = 0L;
        string content = new System.IO.StreamReader(stream, Encoding.ASCII, false).ReadToEnd();
        int startIndex = content.IndexOf(ResourceStrings.GetString(-1864711284), StringComparison.Ordinal);
        if (startIndex < 0)
        {
            return null;
        }
        // Moves the start 10 characters past where the start marker was found; the end marker is
        // searched for from there.
        startIndex += 10;
        int endIndex = content.IndexOf(ResourceStrings.GetString(-1864711173), startIndex, StringComparison.Ordinal);
        if (endIndex < 0)
        {
            return null;
        }
        content = content.Substring(startIndex, endIndex - startIndex + 1);
        // There is one slot per byte code, 0 to 255. Codes above 255 or non-digits are skipped.
        // A repeated code overwrites the earlier entry.
        ContentSegment[] matchArray = new ContentSegment[256];
        bool found = false;
        ByteWriter byteWriter = new ByteWriter();
        foreach (Match match in entryPattern.Matches(content))
        {
            // This is set before the code is parsed. A block whose only entries have out-of-range
            // codes, such as 300, still takes the branch below rather than the standard-encoding
            // check.
            found = true;
            GroupCollection g = match.Groups;
            if (!byte.TryParse(g[ResourceStrings.GetString(-1865407820)].Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out byte code))
                continue;
            matchArray[code] = EncodingExtensions.bfll((ByteReader3) ByteReaderFactory.GetUtf8(), byteWriter, g[ResourceStrings.GetString(-1865257806)].Value.AsSpan());
        }

        if (found)
        {
            // Slots with a null wba, such as codes that no entry named, take the fallback from
            // EncodingTables.cuip; filled slots are converted by wbc.
            return new FontEncoding(GlyphEncoding.Unknown, ResourceStrings.GetString(-1864711200), matchArray.Select(delegate (ContentSegment segment)
            {
                if (segment.wba == null)
                {
                    return EncodingTables.cuip.__n7f35e8794a033acd99e1836d();
                }
                return segment.wbc();
            }).ToArray(), false, null, null);
        }
        // Reached only when the pattern matched nothing. A block equal to this string means the
        // standard encoding; otherwise the result below holds the fallback in all 256 slots.
        if (content.Trim() == ResourceStrings.GetString(-1864711627))
        {
            return EncodingTables.GetStandardEncoding();
        }
        return new FontEncoding(GlyphEncoding.Unknown, ResourceStrings.GetString(-1864711200), matchArray.Select(delegate (ContentSegment segment)
        {
            if (segment.wba == null)
            {
                return EncodingTables.cuip.__n7f35e8794a033acd99e1836d();
            }
            return segment.wbc();
        }).ToArray(), false, null, null);
    }
}

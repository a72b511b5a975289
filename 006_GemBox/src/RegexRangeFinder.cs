/// <summary>
/// Finds regular expression matches inside a document content range and returns each match as its
/// own content range. The range is first flattened into a string, the regex runs over that string,
/// and each match's index and length go to a collector that walks the same range again to build the
/// result ranges. Both passes get the same '\n' separator and text option, so the offsets refer to
/// the same text. Nested ranges reported during extraction are searched recursively after the
/// top-level matches. FindAll also searches each section's headers and footers when range.cjtb() is
/// true.
/// </summary>
internal static class RegexRangeFinder
{
    public static System.Collections.Generic.IList<GemBox.Document.ContentRange> FindAll(GemBox.Document.ContentRange range, System.Text.RegularExpressions.Regex pattern)
    {
        // Matches from the range and its nested ranges come first, and header and footer matches
        // are appended after them in section order.
        var ranges = new System.Collections.Generic.List<GemBox.Document.ContentRange>(FindMatches(range, pattern));
        if (range.cjtb())
        {
            // The cast requires the start position's parent to be the DocumentModel whenever
            // cjtb() is true.
            foreach (GemBox.Document.Section section in ((GemBox.Document.DocumentModel)(object)range.Start.Parent).Sections)
            {
                foreach (GemBox.Document.HeaderFooter headerFooter in section.HeadersFooters)
                {
                    ranges.AddRange(FindMatches(new GemBox.Document.ContentRange(headerFooter), pattern));
                }
            }
        }

        return ranges;
    }

    public static GemBox.Document.ContentRange FindFirst(GemBox.Document.ContentRange range, System.Text.RegularExpressions.Regex pattern)
    {
        // Passing true skips the nested ranges, and the result is null when nothing matches.
        return System.Linq.Enumerable.FirstOrDefault(FindMatches(range, pattern, true));
    }

    private static System.Collections.Generic.IEnumerable<GemBox.Document.ContentRange> FindMatches(GemBox.Document.ContentRange range, System.Text.RegularExpressions.Regex pattern, bool firstOnly = false)
    {
        System.Collections.Generic.IEnumerable<GemBox.Document.ContentRange> nestedRanges;
        // The iterator is lazy, so no text is extracted until enumeration starts, and ExtractText
        // assigns nestedRanges before the loop below reads it.
        foreach (GemBox.Document.ContentRange match in CreateRanges(range, GetMatchPositions(ExtractText(range, out nestedRanges), pattern)))
            yield return match;

        if (firstOnly)
            yield break;

        foreach (GemBox.Document.ContentRange nestedRange in nestedRanges)
        {
            // The recursive call keeps firstOnly false, so every nesting level is searched in
            // full.
            foreach (GemBox.Document.ContentRange nestedMatch in FindMatches(nestedRange, pattern))
                yield return nestedMatch;
        }
    }

    public static string ExtractText(GemBox.Document.ContentRange range, out System.Collections.Generic.IEnumerable<GemBox.Document.ContentRange> nestedRanges)
    {
        System.IO.StringWriter writer = new System.IO.StringWriter(System.Globalization.CultureInfo.InvariantCulture);
        try
        {
            var textWriter = new PlainTextWriter(range, '\n'.ToString(), writer, TextExportOption.InsertSpecialFindCharacters, false);
            textWriter.afwv();
            nestedRanges = textWriter.afwu();
            // The string is read before the finally block disposes the writer, and disposal still
            // runs if afwv throws.
            return writer.ToString();
        }
        finally
        {
            writer.Dispose();
        }
    }

    private static System.Collections.Generic.IEnumerable<IndexPair> GetMatchPositions(string text, System.Text.RegularExpressions.Regex pattern)
    {
        foreach (System.Text.RegularExpressions.Match match in pattern.Matches(text))
            yield return new IndexPair(match.Index, match.Length);
    }

    private static System.Collections.Generic.List<GemBox.Document.ContentRange> CreateRanges(GemBox.Document.ContentRange range, System.Collections.Generic.IEnumerable<IndexPair> positions)
    {
        System.IO.StringWriter writer = new System.IO.StringWriter(System.Globalization.CultureInfo.InvariantCulture);
        try
        {
            RangeCollector collector = new RangeCollector(range, '\n'.ToString(), writer, TextExportOption.InsertSpecialFindCharacters, positions);
            collector.afwv();
            return collector.GetRanges();
        }
        finally
        {
            writer.Dispose();
        }
    }
}

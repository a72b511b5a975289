/*
 * Finds every regex match in a text range and returns one text range per match. The range is first
 * rendered to a string, and regex matches in that string become offset and length spans. A second
 * pass over the same range turns those spans back into text ranges. When the range covers the
 * whole document, each master slide is also searched the same way.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using GemBox.Presentation;

sealed class RegexTextFinder
{
    private static string GetText(TextRange range)
    {
        // The writer uses the invariant culture so the rendered text does not depend on the
        // current thread's culture. The finally block disposes it whether or not rendering throws.
        StringWriter writer = new StringWriter(CultureInfo.InvariantCulture);
        try
        {
            TextRangeWriter textWriter = new TextRangeWriter(range, writer);
            textWriter.Execute();
            return writer.ToString();
        }
        finally
        {
            writer.Dispose();
        }
    }

    private static IEnumerable<MatchSpan> GetMatchSpans(string text, Regex regex)
    {
        // Spans are yielded lazily, so matching runs only as the spans are enumerated. Index and
        // Length are offsets into the text that GetText rendered.
        foreach (Match match in regex.Matches(text))
        {
            yield return new MatchSpan(match.Index, match.Length);
        }
    }

    private static List<TextRange> CollectRanges(TextRange range, IEnumerable<MatchSpan> spans)
    {
        StringWriter writer = new StringWriter(CultureInfo.InvariantCulture);
        try
        {
            // The collector walks the same range again with a fresh writer and receives the spans
            // found in the first rendering.
            RangeCollector collector = new RangeCollector(range, writer, spans);
            collector.Execute();
            return collector.GetRanges();
        }
        finally
        {
            writer.Dispose();
        }
    }

    public static TextRange[] FindTextRanges(TextRange range, Regex regex)
    {
        Guard.NotNull(range, StringTable.Get(1961575025));
        Guard.NotNull(regex, StringTable.Get(1961601215));
        // Matches in the given range come first. Matches in master slides are appended after them,
        // in the order the master slides are listed.
        List<TextRange> result = new List<TextRange>(FindInRange(range, regex));
        if (range.IsDocumentRange())
        {
            foreach (MasterSlide masterSlide in ((PresentationDocument)range.Start.Parent).MasterSlides)
            {
                result.AddRange(FindInRange(new TextRange(masterSlide), regex));
            }
        }
        return result.ToArray();
    }

    private static IEnumerable<TextRange> FindInRange(TextRange range, Regex regex)
    {
        foreach (TextRange found in CollectRanges(range, GetMatchSpans(GetText(range), regex)))
        {
            yield return found;
        }
    }
}

/*
 * Deduplicates paragraph, run and decoration-line formats by equality, so equal formats resolve to
 * one shared instance. On a miss, paragraph and run formats are rebuilt with their nested parts
 * interned first. As a result, every stored format refers only to canonical run info and
 * decoration lines. Decoration lines are stored as given.
 */
using System.Collections.Generic;

sealed class InterningCache
{
    readonly Dictionary<ParagraphFormat, ParagraphFormat> paragraphFormats = new Dictionary<ParagraphFormat, ParagraphFormat>();
    readonly Dictionary<RunFormat, RunFormat> runFormats = new Dictionary<RunFormat, RunFormat>();
    readonly Dictionary<DecorationLine, DecorationLine> decorationLines = new Dictionary<DecorationLine, DecorationLine>();

    public InterningCache()
    {
    }

    internal ParagraphFormat Intern(ParagraphFormat a)
    {
        if (!paragraphFormats.TryGetValue(a, out ParagraphFormat result))
        {
            result = new ParagraphFormat(Intern(a.GetRunInfo()), a.GetFlowDirection(), a.GetAlignment(), a.GetIndent(), a.GetLineHeight());
            // The rebuilt instance is both key and value, so later equal lookups return it instead
            // of the argument.
            paragraphFormats.Add(result, result);
        }

        return result;
    }

    internal RunFormat Intern(RunFormat a)
    {
        if (!runFormats.TryGetValue(a, out RunFormat result))
        {
            result = new RunFormat(a.GetFont(), a.GetSize(), a.GetWeight(), a.GetStyle(), a.GetColor(), Intern(a.GetUnderline()), Intern(a.GetStrikethrough()));
            runFormats.Add(result, result);
        }

        return result;
    }

    DecorationLine Intern(DecorationLine a)
    {
        // Null lines pass through without being stored, because Dictionary keys cannot be null.
        if (a == null)
            return null;

        if (!decorationLines.TryGetValue(a, out DecorationLine result))
        {
            result = a;
            decorationLines.Add(result, result);
        }

        return result;
    }
}

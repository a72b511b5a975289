/*
 * Walks each FormattedText element of a paragraph and each TextRun2 inside it. Each run's text,
 * read with kmi, is passed through MoveTrailingPunctuation and stored back with kmj; runs of other
 * types are left alone.
 */
using System;

internal sealed class TrailingPunctuationTrimmer
{
    public static void TrimTrailingPunctuation(gxv paragraph)
    {
        using (CircularList<TextElement3>.Enumerator2 elements = paragraph.Elements.GetEnumerator3())
        {
            while (elements.MoveNext())
            {
                External.Rendering.DocumentObjectModel.FormattedText text = elements.Current as External.Rendering.DocumentObjectModel.FormattedText;
                if (text != null)
                {
                    using (CircularList<TextElement3>.Enumerator2 runs = text.Elements.GetEnumerator3())
                    {
                        while (runs.MoveNext())
                        {
                            TextRun2 run = runs.Current as TextRun2;
                            if (run != null)
                                run.kmj(MoveTrailingPunctuation(run.kmi()));
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Only the last character is checked. A trailing '.' or ')' is dropped and a fixed
    /// string-table prefix is put in front, so "a." becomes that prefix plus "a". Text ending in
    /// ".)" takes the ')' branch. Empty text and any other ending come back unchanged.
    /// </summary>
    private static string MoveTrailingPunctuation(string text)
    {
        if (text.EndsWith('.'))
            return StringTable.bvwc(-1060721481) + text.Substring(0, text.Length - 1);

        if (text.EndsWith(')'))
            return StringTable.bvwc(-1060702172) + text.Substring(0, text.Length - 1);

        return text;
    }
}

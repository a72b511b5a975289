/*
 * Does simple bidirectional text handling on top of BidiClassifier's per-character classes.
 * Right-to-left and Arabic-letter characters form right-to-left runs. Everything else forms
 * left-to-right runs, except nonspacing marks and boundary neutrals, which join the run already in
 * progress. EnumerateBidiRuns reports the runs as lengths. ReorderText produces visual order by
 * reversing each right-to-left run in place with ReverseSegment.
 */
using System.Collections.Generic;
using System.Text;

internal static class TextBidi
{
    /// <summary>
    /// Walks from the end. When it reaches a low surrogate, it emits the character before it and
    /// then the surrogate, and skips both. This keeps each surrogate pair in its original order
    /// while the string is reversed.
    /// </summary>
    public static string ReverseSegment(string text)
    {
        StringBuilder result = new StringBuilder();

        for (int i = (text.Length - 1); i >= 0; i--)
            if (char.IsLowSurrogate(text[i]))
            {
                result.Append(text[i - 1]).Append(text[i]);
                i--;
            }
            else
                result.Append(text[i]);

        return result.ToString();
    }

    /// <summary>
    /// Each pair is a run length and its direction, and the lengths add up to text.Length. For
    /// "ab", then two right-to-left letters, then "c", the pairs are (2,LTR), (2,RTL) and (1,LTR).
    /// A leading right-to-left character produces no empty left-to-right run, because i is still 0.
    /// </summary>
    public static IEnumerable<KeyValuePair<int, BidiDirection>> EnumerateBidiRuns(string text)
    {
        int i = 0;
        BidiDirection currentDirection = BidiDirection.LeftToRight;

        for (int ir = 0; ir < text.Length; ir++)
            switch (BidiClassifier.GetBidiClass(text, ir))
            {
                case BidiClass.RightToLeft:
                case BidiClass.ArabicLetter:
                    if (currentDirection == BidiDirection.LeftToRight)
                    {
                        if (i > 0)
                            yield return new KeyValuePair<int, BidiDirection>(i, currentDirection);
                        i = 1;
                        currentDirection = BidiDirection.RightToLeft;
                    }
                    else
                        i++;
                    break;

                // These extend the current run whatever its direction, including the initial
                // left-to-right one.
                case BidiClass.NonspacingMark:
                case BidiClass.BoundaryNeutral:
                    i++;
                    break;

                default:
                    if (currentDirection == BidiDirection.RightToLeft)
                    {
                        if (i > 0)
                            yield return new KeyValuePair<int, BidiDirection>(i, currentDirection);
                        i = 1;
                        currentDirection = BidiDirection.LeftToRight;
                    }
                    else
                        i++;
                    break;
            }

        if (i > 0)
            yield return new KeyValuePair<int, BidiDirection>(i, currentDirection);
    }

    public static string ReorderText(string text)
    {
        StringBuilder result = new StringBuilder();
        // rtlStart is -1 while no right-to-left run is open. Marks and neutrals outside a run are
        // copied straight to the result.
        int rtlStart = -1;

        for (int i = 0; i < text.Length; i++)
        {
            BidiClass bidiClass = BidiClassifier.GetBidiClass(text, i);
            if (bidiClass == BidiClass.RightToLeft || bidiClass == BidiClass.ArabicLetter ||
                rtlStart != -1 && (bidiClass == BidiClass.NonspacingMark || bidiClass == BidiClass.BoundaryNeutral))
            {
                if (rtlStart == -1)
                    rtlStart = i;
            }
            else
            {
                if (rtlStart != -1)
                {
                    // For "ab" R1 R2 "c" this appends R2 R1 before appending "c".
                    result.Append(ReverseSegment(text.Substring(rtlStart, i - rtlStart)));
                    rtlStart = -1;
                }
                result.Append(text[i]);
            }
        }

        // A right-to-left run that reaches the end of the text is flushed here.
        if (rtlStart != -1)
            result.Append(ReverseSegment(text.Substring(rtlStart)));

        return result.ToString();
    }

    public static string GetDisplayText(string s)
    {
        // Control strings are removed before normalization, so the normalizer never sees them.
        var sWithoutWhiteControlChars = StripControlChars(s);
        return TextNormalizer.Normalize(sWithoutWhiteControlChars);
    }

    public static string StripControlChars(string s)
    {
        // Removes every occurrence of three strings read from ResourceStrings.
        return s.Replace(ResourceStrings.GetString(-1865412955), string.Empty)
            .Replace(ResourceStrings.GetString(-1865412948), string.Empty)
            .Replace(ResourceStrings.GetString(-1865412973), string.Empty);
    }
}

/*
 * Prepares text for right-to-left display through surrogate-aware reversal, splitting into
 * single-direction spans, reversing only right-to-left runs, and stripping direction marks before
 * Arabic glyph conversion. CharacterInfo.DetermineBidiClass classifies each character:
 * right-to-left and Arabic letters form right-to-left runs, nonspacing marks and boundary neutrals
 * extend the current run, and other classes count as left-to-right.
 */
using System.Collections.Generic;
using System.Text;
using GemBox.Drawing;

namespace GemBox.Characters
{
    internal static class RtlHelpers
    {
        public static string Reverse(string s)
        {
            StringBuilder builder = new StringBuilder();
            for (int index = s.Length - 1; index >= 0; index--)
            {
                // Walking from the end, the low surrogate of a pair is met first, so the high
                // surrogate before it is appended ahead of it and the index skips both, keeping
                // each pair in valid order.
                if (char.IsLowSurrogate(s[index]))
                {
                    builder.Append(s[index - 1]).Append(s[index]);
                    index--;
                }
                else
                {
                    builder.Append(s[index]);
                }
            }
            return builder.ToString();
        }

        /// <summary>
        /// Yields consecutive (length, direction) spans whose lengths are counted in UTF-16 units
        /// and add up to text.Length, and empty text yields nothing. For "ab", two Hebrew letters,
        /// then "c", it yields (2, LeftToRight), (2, RightToLeft), (1, LeftToRight).
        /// </summary>
        public static IEnumerable<KeyValuePair<int, FlowDirection>> GetDirectionSpans(string text)
        {
            int length = 0;
            FlowDirection direction = FlowDirection.LeftToRight;

            for (int i = 0; i < text.Length; i++)
            {
                BidiClass bidiClass = CharacterInfo.DetermineBidiClass(text, i);

                if (bidiClass == BidiClass.RightToLeft || bidiClass == BidiClass.ArabicLetter)
                {
                    if (direction == FlowDirection.LeftToRight)
                    {
                        // Length is zero only before the first character, so text that opens with
                        // a right-to-left character produces no empty left-to-right span.
                        if (length > 0)
                            yield return new KeyValuePair<int, FlowDirection>(length, direction);

                        length = 1;
                        direction = FlowDirection.RightToLeft;
                    }
                    else
                    {
                        length++;
                    }
                }
                else if (bidiClass == BidiClass.NonspacingMark || bidiClass == BidiClass.BoundaryNeutral)
                {
                    length++;
                }
                else if (direction == FlowDirection.RightToLeft)
                {
                    if (length > 0)
                        yield return new KeyValuePair<int, FlowDirection>(length, direction);

                    length = 1;
                    direction = FlowDirection.LeftToRight;
                }
                else
                {
                    length++;
                }
            }

            if (length > 0)
                yield return new KeyValuePair<int, FlowDirection>(length, direction);
        }

        public static string ReverseRtlRuns(string text)
        {
            StringBuilder builder = new StringBuilder();
            // A value of -1 means no right-to-left run is open. Marks and neutrals only extend an
            // open run; otherwise they are copied as left-to-right.
            int runStart = -1;
            for (int index = 0; index < text.Length; index++)
            {
                BidiClass bidiClass = CharacterInfo.DetermineBidiClass(text, index);
                if (bidiClass == BidiClass.RightToLeft || bidiClass == BidiClass.ArabicLetter ||
                    runStart != -1 && (bidiClass == BidiClass.NonspacingMark || bidiClass == BidiClass.BoundaryNeutral))
                {
                    if (runStart == -1)
                        runStart = index;
                }
                else
                {
                    if (runStart != -1)
                    {
                        builder.Append(Reverse(text.Substring(runStart, index - runStart)));
                        runStart = -1;
                    }
                    builder.Append(text[index]);
                }
            }

            // Flushes a run that reaches the end of the text, so "ab" followed by Hebrew letters X
            // then Y becomes "abYX".
            if (runStart != -1)
                builder.Append(Reverse(text.Substring(runStart)));

            return builder.ToString();
        }

        public static string Correct(string text)
        {
            // Strips the marks first, so the glyph converter only sees the remaining characters.
            text = RemoveInvisibleCharacters(text);
            return ArabicGlyphConverter.ConvertToArabicGlyphs(text);
        }

        public static string RemoveInvisibleCharacters(string text)
        {
            return text.Replace("\u200E", "").Replace("\u200F", "").Replace("\u200C", "");
        }
    }
}

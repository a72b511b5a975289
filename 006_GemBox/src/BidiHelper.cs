/// <summary>
/// Puts mixed left-to-right and right-to-left text into visual order with a simplified bidi scheme.
/// ApplyBidi first moves leading combining marks. It then splits the text into items, each a base
/// character (a surrogate pair counts as one) plus any following nonspacing marks or boundary
/// neutrals, and gives each a BidiDirection. ReorderRuns reverses right-to-left runs in place.
/// ReverseRun reverses numbers back, and for a right-to-left base also left-to-right runs, so they
/// keep reading order. ReverseRange flips each item's Reversed flag as it swaps, and reversed
/// punctuation-like items get their brackets mirrored.
/// </summary>
internal static class BidiHelper
{
    public enum BidiDirection
    {
        LeftToRight,
        RightToLeft,
        Number,
        NumberJoiner,
        NumberTerminator,
        Neutral
    }

    /// <summary>
    /// One unit of text being reordered; Reversed is toggled by every reversal that covers it, so
    /// it is true only after an odd number of reversals.
    /// </summary>
    public class BidiItem
    {
        private BidiHelper.BidiDirection direction;
        private bool reversed;

        public BidiHelper.BidiDirection GetDirection()
        {
            return this.direction;
        }

        public void SetDirection(BidiHelper.BidiDirection value)
        {
            this.direction = value;
        }

        public bool IsReversed()
        {
            return this.reversed;
        }

        public void SetReversed(bool value)
        {
            this.reversed = value;
        }

        /// <summary>
        /// Only reversed neutral or number-punctuation items are mirrored; letters and numbers are
        /// never changed, e.g. a reversed neutral '(' is output as ')'.
        /// </summary>
        public bool NeedsMirroring()
        {
            return this.IsReversed() && (this.GetDirection() == BidiHelper.BidiDirection.Neutral || this.GetDirection() == BidiHelper.BidiDirection.NumberJoiner || this.GetDirection() == BidiHelper.BidiDirection.NumberTerminator);
        }
    }

    /// <summary>
    /// True as soon as any position classifies as RightToLeft or ArabicLetter; an empty string
    /// gives false.
    /// </summary>
    public static bool ContainsRightToLeft(string text)
    {
        for (int i = 0; i < text.Length; i++)
        {
            BidiClass bidiClass = BidiClassifier.babj(text, i);
            if (bidiClass == BidiClass.RightToLeft || bidiClass == BidiClass.ArabicLetter)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Counts strong characters and picks a direction by priority. Any right-to-left character
    /// wins, then any left-to-right one, then any number. After those come text made only of
    /// separators (NumberJoiner), then text made only of European terminators (NumberTerminator),
    /// and otherwise Neutral.
    /// </summary>
    public static BidiHelper.BidiDirection GetParagraphDirection(string text, out int rightToLeftCount, out int leftToRightCount)
    {
        rightToLeftCount = 0;
        leftToRightCount = 0;
        bool hasNumber = false;
        // Both flags start false for empty text, so an empty string ends as Neutral; a mix of
        // separators and terminators clears both flags and also ends as Neutral.
        bool onlySeparators = text.Length > 0;
        bool onlyTerminators = text.Length > 0;
        for (int i = 0; i < text.Length; i++)
        {
            switch (BidiClassifier.babj(text, i))
            {
                case BidiClass.EuropeanNumber:
                case BidiClass.ArabicNumber:
                    hasNumber = true;
                    onlySeparators = false;
                    onlyTerminators = false;
                    break;
                case BidiClass.EuropeanSeparator:
                case BidiClass.CommonSeparator:
                    onlyTerminators = false;
                    break;
                case BidiClass.LeftToRight:
                    leftToRightCount++;
                    onlySeparators = false;
                    onlyTerminators = false;
                    break;
                case BidiClass.RightToLeft:
                case BidiClass.ArabicLetter:
                    rightToLeftCount++;
                    onlySeparators = false;
                    onlyTerminators = false;
                    break;
                case BidiClass.EuropeanTerminator:
                    onlySeparators = false;
                    break;
                default:
                    onlySeparators = false;
                    onlyTerminators = false;
                    break;
            }
        }

        if (rightToLeftCount > 0)
        {
            return BidiHelper.BidiDirection.RightToLeft;
        }

        if (leftToRightCount > 0)
        {
            return BidiHelper.BidiDirection.LeftToRight;
        }

        if (hasNumber)
        {
            return BidiHelper.BidiDirection.Number;
        }

        if (onlySeparators)
        {
            return BidiHelper.BidiDirection.NumberJoiner;
        }

        if (onlyTerminators)
        {
            return BidiHelper.BidiDirection.NumberTerminator;
        }

        return BidiHelper.BidiDirection.Neutral;
    }

    /// <summary>
    /// Does nothing unless some item is RightToLeft. With a right-to-left base the whole list is
    /// reversed at once; otherwise each run that starts and ends with a RightToLeft item and holds
    /// no LeftToRight item is reversed.
    /// </summary>
    public static void ReorderRuns(System.Collections.Generic.IList<BidiHelper.BidiItem> items, bool rightToLeftBase)
    {
        if (!System.Linq.Enumerable.Any(items, item => item.GetDirection() == BidiHelper.BidiDirection.RightToLeft))
        {
            return;
        }

        if (rightToLeftBase)
        {
            ReverseRun(items, 0, items.Count - 1, true);
            return;
        }

        for (int i = 0; i < items.Count; i++)
        {
            if (items[i].GetDirection() != BidiHelper.BidiDirection.RightToLeft)
            {
                continue;
            }

            // The run ends at the last RightToLeft item before the next LeftToRight one, so
            // trailing neutrals stay put; e.g. L R1 x R2 L2 becomes L R2 x R1 L2, while R1 R2 x L
            // leaves x where it is.
            int runEnd = i;
            int next = i + 1;
            while (next < items.Count && items[next].GetDirection() != BidiHelper.BidiDirection.LeftToRight)
            {
                if (items[next].GetDirection() == BidiHelper.BidiDirection.RightToLeft)
                {
                    runEnd = next;
                }

                next++;
            }

            ReverseRun(items, i, runEnd, false);
            // Continues after the LeftToRight item that ended the run, because the loop's i++
            // steps past it.
            i = next;
        }
    }

    /// <summary>
    /// Reverses start..end, then reverses back each run that begins at a Number item (or at a
    /// LeftToRight item when includeLeftToRight) so it reads in its original order. A run extends
    /// back over NumberTerminator items. Forward, it reaches the last Number, NumberTerminator or
    /// (with includeLeftToRight) LeftToRight item before a RightToLeft item, or, without
    /// includeLeftToRight, before any item that is not number-related.
    /// </summary>
    private static void ReverseRun(System.Collections.Generic.IList<BidiHelper.BidiItem> items, int start, int end, bool includeLeftToRight)
    {
        ReverseRange(items, start, end);
        for (int i = start; i <= end; i++)
        {
            if (items[i].GetDirection() != BidiHelper.BidiDirection.Number && (!includeLeftToRight || items[i].GetDirection() != BidiHelper.BidiDirection.LeftToRight))
            {
                continue;
            }

            int runStart = i;
            // After the first reversal a terminator that followed a number now precedes it; e.g. R
            // N T becomes T N R, this loop pulls T into the run, and the second reversal gives N T
            // R.
            while (runStart > start && items[runStart - 1].GetDirection() == BidiHelper.BidiDirection.NumberTerminator)
            {
                runStart--;
            }

            int runEnd = i;
            for (int j = i + 1; j <= end; j++)
            {
                BidiHelper.BidiDirection direction = items[j].GetDirection();
                if (direction == BidiHelper.BidiDirection.RightToLeft || !includeLeftToRight && direction != BidiHelper.BidiDirection.Number && direction != BidiHelper.BidiDirection.NumberJoiner && direction != BidiHelper.BidiDirection.NumberTerminator)
                {
                    break;
                }

                // Joiners and neutrals do not stop the scan, but they join the run only when a
                // later Number, NumberTerminator or LeftToRight item follows them.
                switch (direction)
                {
                    case BidiHelper.BidiDirection.NumberTerminator:
                    case BidiHelper.BidiDirection.Number:
                        break;
                    default:
                        if (direction != BidiHelper.BidiDirection.LeftToRight)
                        {
                            continue;
                        }

                        break;
                }
                runEnd = j;
            }

            ReverseRange(items, runStart, runEnd);
            i = runEnd + 1;
        }
    }

    /// <summary>
    /// Bounds are inclusive; every item in the range is flagged and then the ends are swapped
    /// inward, so a one-item range is only flagged.
    /// </summary>
    private static void ReverseRange(System.Collections.Generic.IList<BidiHelper.BidiItem> items, int start, int end)
    {
        for (int i = start; i <= end; i++)
        {
            items[i].SetReversed(!items[i].IsReversed());
        }

        while (start < end)
        {
            BidiHelper.BidiItem swap = items[start];
            items[start] = items[end];
            items[end] = swap;
            start++;
            end--;
        }
    }

    /// <summary>
    /// Returns text unchanged when it holds no right-to-left character; when marksOnly is true,
    /// only the mark move is applied.
    /// </summary>
    public static string ApplyBidi(string text, bool marksOnly)
    {
        if (!ContainsRightToLeft(text))
        {
            return text;
        }

        text = MoveLeadingMarks(text);
        if (marksOnly)
        {
            return text;
        }

        System.Collections.Generic.List<BidiHelper.BidiItem> items = new System.Collections.Generic.List<BidiHelper.BidiItem>();
        int rightToLeftCount = 0;
        int leftToRightCount = 0;
        int end;
        for (int start = 0; start < text.Length; start = end)
        {
            BidiClass bidiClass = BidiClassifier.babj(text, start);
            // A high surrogate followed by another char is taken as a pair so it is not split
            // between items.
            end = char.IsHighSurrogate(text[start]) && start + 1 < text.Length ? start + 2 : start + 1;
            while (end < text.Length)
            {
                BidiClass nextClass = BidiClassifier.babj(text, end);
                // Following nonspacing marks and boundary neutrals stay with their base character,
                // so they move with it when items are reordered.
                if (nextClass != BidiClass.NonspacingMark && nextClass != BidiClass.BoundaryNeutral)
                {
                    break;
                }

                end += char.IsHighSurrogate(text[end]) && end + 1 < text.Length ? 2 : 1;
            }

            BidiHelper.BidiDirection direction;
            // Only the base character's class sets the item's direction; absorbed marks do not
            // affect it.
            switch (bidiClass)
            {
                case BidiClass.EuropeanNumber:
                case BidiClass.ArabicNumber:
                    direction = BidiHelper.BidiDirection.Number;
                    break;
                case BidiClass.EuropeanSeparator:
                case BidiClass.CommonSeparator:
                    direction = BidiHelper.BidiDirection.NumberJoiner;
                    break;
                case BidiClass.LeftToRight:
                    direction = BidiHelper.BidiDirection.LeftToRight;
                    break;
                case BidiClass.RightToLeft:
                case BidiClass.ArabicLetter:
                    direction = BidiHelper.BidiDirection.RightToLeft;
                    break;
                case BidiClass.EuropeanTerminator:
                    direction = BidiHelper.BidiDirection.NumberTerminator;
                    break;
                default:
                    direction = BidiHelper.BidiDirection.Neutral;
                    break;
            }

            if (direction == BidiHelper.BidiDirection.RightToLeft)
            {
                rightToLeftCount++;
            }
            else if (direction == BidiHelper.BidiDirection.LeftToRight)
            {
                leftToRightCount++;
            }

            BidiHelper.BidiTextItem textItem = new BidiHelper.BidiTextItem();
            textItem.SetText(text.Substring(start, end - start));
            textItem.SetDirection(direction);
            items.Add(textItem);
        }

        // Ties go to a right-to-left base; e.g. 3 right-to-left and 3 left-to-right items give a
        // right-to-left base.
        ReorderRuns(items, rightToLeftCount >= leftToRightCount);
        System.Text.StringBuilder builder = new System.Text.StringBuilder(text.Length);
        // Every item built above is a BidiTextItem, so the cast in the foreach holds.
        foreach (BidiHelper.BidiTextItem item in items)
        {
            builder.Append(item.NeedsMirroring() ? MirrorBrackets(item.GetText()) : item.GetText());
        }

        return builder.ToString();
    }

    /// <summary>
    /// Mirrors brackets in the result of TextBidi.ReverseSegment.
    /// </summary>
    public static string MirrorText(string text)
    {
        return MirrorBrackets(TextBidi.ReverseSegment(text));
    }

    /// <summary>
    /// A run of nonspacing marks at the start of the text, or right after a space, is moved behind
    /// the next character (a surrogate pair counts as one). This happens only when that character
    /// exists and is not a space; other marks stay put. For space, M, a the result is space, a, M.
    /// </summary>
    private static string MoveLeadingMarks(string text)
    {
        // Created only at the first move and seeded with the text up to that mark run, so earlier
        // null-conditional Appends do nothing; if no run moves, the original string is returned.
        System.Text.StringBuilder builder = null;
        int index = 0;
        while (index < text.Length)
        {
            if (BidiClassifier.babj(text, index) != BidiClass.NonspacingMark)
            {
                builder?.Append(text[index]);
                index++;
                continue;
            }

            if (index != 0 && text[index - 1] != ' ')
            {
                builder?.Append(text[index]);
                index++;
                continue;
            }

            int markStart = index;
            while (index < text.Length && BidiClassifier.babj(text, index) == BidiClass.NonspacingMark)
            {
                index++;
            }

            if (index < text.Length && text[index] != ' ')
            {
                if (builder == null)
                {
                    builder = new System.Text.StringBuilder(text, 0, markStart, text.Length);
                }

                int length = char.IsHighSurrogate(text[index]) && index + 1 < text.Length ? 2 : 1;
                builder.Append(text, index, length);
                builder.Append(text, markStart, index - markStart);
                index += length;
            }
            else if (builder != null)
            {
                // Marks with no character after them to attach to are kept in place once copying
                // has started.
                builder.Append(text, markStart, index - markStart);
            }
        }

        if (builder == null)
        {
            return text;
        }

        return builder.ToString();
    }

    /// <summary>
    /// Allocates a char array only at the first change and returns the original string when no
    /// mirrored char is found.
    /// </summary>
    private static string MirrorBrackets(string text)
    {
        char[] chars = null;
        for (int i = 0; i < text.Length; i++)
        {
            char mirrored = GetMirror(text[i]);
            if (mirrored != text[i])
            {
                if (chars == null)
                {
                    chars = text.ToCharArray();
                }

                chars[i] = mirrored;
            }
        }

        if (chars == null)
        {
            return text;
        }

        return new string(chars);
    }

    /// <summary>
    /// Swaps each member of a bracket or quotation pair for its partner; any other char is returned
    /// unchanged.
    /// </summary>
    private static char GetMirror(char value)
    {
        switch (value)
        {
            case '(':
                return ')';
            case ')':
                return '(';
            case '[':
                return ']';
            case ']':
                return '[';
            case '{':
                return '}';
            case '}':
                return '{';
            case '<':
                return '>';
            case '>':
                return '<';
            case '«':
                return '»';
            case '»':
                return '«';
            case '‹':
                return '›';
            case '›':
                return '‹';
            default:
                return value;
        }
    }

    private sealed class BidiTextItem : BidiHelper.BidiItem
    {
        /// <summary>
        /// Starts empty; ApplyBidi sets it to the item's substring, the base character plus its
        /// absorbed marks.
        /// </summary>
        private string text = string.Empty;

        public string GetText()
        {
            return this.text;
        }

        public void SetText(string value)
        {
            this.text = value;
        }
    }
}

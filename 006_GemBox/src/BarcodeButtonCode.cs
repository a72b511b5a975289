/*
 * Configures a barcode writer from a barcode element's settings and uses it to measure and draw
 * the barcode; separately, it finds and removes font-name keys in a text with one regular
 * expression. BarcodeElement builds its writer once in the constructor, copying the text, the
 * mapped format, margin, colours, caption and border flags, then padding derived from the margin
 * plus caption space. DrawContent assigns the caption font and sets the element's bounds from the
 * writer's measured size. DrawText then paints with the same writer at the placement origin.
 * FontTable turns a key-to-value map into a case-insensitive lookup and a right-to-left regex, and
 * ReplaceFirst removes at most one matched key from a string and returns that key with its value.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using System.Text.RegularExpressions;

internal sealed partial class BarcodeElement : DrawableBase2<BarcodeElement2> {
    /// <summary>
    /// Construction needs a symbology that ToBarcodeFormat maps, so a QR element throws
    /// NotSupportedException here before any setter runs.
    /// </summary>
    public BarcodeElement(BarcodeElement2 element) : base(element, new DefaultDrawOptions())
    {
        writer = new BarcodeWriter
        (
            GetElement().Text(),
            ToBarcodeFormat(GetElement().Symbology())
        );
        writer.SetMargin(GetElement().Margin());
        writer.SetBackground(GetElement().Background());
        writer.SetForeground(GetElement().Foreground());
        writer.SetShowCaption(GetElement().ShowCaption());
        writer.SetShowBorder(GetElement().ShowBorder());
        const double tr = 0.042;
        const double bt = 0.137;
        // Caption space is zero when the caption is hidden, so the fourth padding value then
        // equals the second.
        var tb = CaptionSpace();
        // Padding is scaled from the margin: with a margin of 10 the first and third values are
        // 0.137 * 10 = 1.37, the second is 0.042 * 10 = 0.42, and the fourth is 0.42 plus the
        // caption space.
        writer.SetPadding
        (
            new BoundingBox6
            (
                bt * GetElement().Margin(),
                tr * GetElement().Margin(),
                bt * GetElement().Margin(),
                tr * GetElement().Margin() + tb
            )
        );
    }

    /// <summary>
    /// One sixth of the margin; it is both the caption font size in DrawContent and the base of
    /// CaptionSpace, so a margin of 12 gives 2.
    /// </summary>
    double CaptionGap() => GetElement().Margin() /  6;

    double CaptionSpace()
    {
        // When the caption is hidden no extra space is reserved; the space goes only to barcodes
        // with a caption.
        if (!GetElement().ShowCaption())
            return 0;

        // The listed EAN, JAN and UPC-A symbologies reserve half the gap and every other symbology
        // the full gap: with a margin of 12, EAN13 gets 1 and Code128 gets 2.
        var t = GetElement().Symbology();
        return t switch
        {
            BarcodeFormat.EAN8 or BarcodeFormat.EAN13 or BarcodeFormat.JAN8 or BarcodeFormat.JAN13 or BarcodeFormat.UPCA => CaptionGap() / 2,
            _ => CaptionGap(),
        };
    }

    /// <summary>
    /// Maps the element's symbology onto the writer's format one to one; QR is rejected as
    /// unsupported, and any value not listed throws ArgumentException whose message ends with the
    /// value's name.
    /// </summary>
    static BarcodeFormat2 ToBarcodeFormat(BarcodeFormat barcodeType)
    {
        return barcodeType switch
        {
            BarcodeFormat.Code128 => BarcodeFormat2.CODE128,
            BarcodeFormat.Code39 => BarcodeFormat2.CODE39,
            BarcodeFormat.EAN8 => BarcodeFormat2.EAN8,
            BarcodeFormat.EAN13 => BarcodeFormat2.EAN13,
            BarcodeFormat.JAN8 => BarcodeFormat2.JAN8,
            BarcodeFormat.JAN13 => BarcodeFormat2.JAN13,
            BarcodeFormat.UPCA => BarcodeFormat2.UPCA,
            BarcodeFormat.UPCE => BarcodeFormat2.UPCE,
            BarcodeFormat.Codabar => BarcodeFormat2.Codabar,
            BarcodeFormat.ITF14 => BarcodeFormat2.ITF14,
            BarcodeFormat.QR => throw new NotSupportedException(),
            _ => throw new ArgumentException(ResourceStrings.GetString(-1865412966) + barcodeType.ToString()),
        };
    }
    
    protected override void DrawContent(DrawContext2 context, ExtentHolder extent, DrawOptions2 options, Bounds bounds, bool redraw) {
        if (GetElement().ShowCaption()) {
            // The caption font size is CaptionGap; when the caption is hidden, no font is assigned
            // before measuring.
            writer.SetCaptionFont(context.GetFontProvider().CreateFont(ResourceStrings.GetString(-1865414398), false, false, CaptionGap()));
        }
        SizeD size = writer.Measure();
        // The bounds are set from the size measured after the caption font is assigned.
        SetBounds(new Bounds(new Vector2(0, 0), size));
    }

    protected override void DrawText(DrawingContextBase drawing, DrawContext2 context, ExtentHolder extent)
    {
        // Draws with the writer prepared in the constructor and DrawContent, at the element's
        // placement origin, using the context's canvas and font provider.
        writer.Draw(
            drawing,
            GetPlacement().GetOrigin(),
            context.GetCanvas(),
            context.GetFontProvider(),
            LayoutKind.Normal
        );
    }
}


internal sealed partial class FontResolver2
{
    private sealed partial class FontTable<TValue> : FamilyNameMatcher where TValue : struct, System.IEquatable<TValue>
    {
        /// <summary>
        /// Builds a case-insensitive key lookup and one regex that matches any of its keys between
        /// a leading and a trailing group. Each nullable flag chooses among three fragments for
        /// true, false and null. ignoreSpecialCharacters, or gap when that is null, decides whether
        /// ReplaceFirst removes matches outright.
        /// </summary>
        public FontTable(IDictionary<string, TValue> bookmarks, string? separator = null, bool? ignoreSpecialCharacters = false, bool? gap = null)
        {
            // The single value shared by every entry, or null when values differ or the map is
            // empty; when set, ReplaceFirst skips the lookup.
            uniformValue = GetUniformValue(bookmarks.Values);
            // Keys with a space also get a variant without it, and hasSpacedKeys tells
            // ReplaceFirst to normalise matched text before the lookup.
            lookup = BuildLookup(bookmarks, separator, out hasSpacedKeys);
            // A null ignoreSpecialCharacters falls back to gap, and a null gap to false.
            trimMatches = ignoreSpecialCharacters ?? gap.GetValueOrDefault();

            string keyExclusion;
            if (ignoreSpecialCharacters == true)
                keyExclusion = ResourceStrings.GetString(-1865145146);
            else if (ignoreSpecialCharacters == false)
                keyExclusion = ResourceStrings.GetString(-1865145101);
            else
                keyExclusion = string.Concat(ResourceStrings.GetString(-1865145119), ResourceStrings.GetString(-1865145129), ResourceStrings.GetString(-1865220968));
            string keyGroup = string.Concat(ResourceStrings.GetString(-1865221118), keyExclusion, ResourceStrings.GetString(-1865221033));

            string termExclusion;
            if (gap == true)
                termExclusion = ResourceStrings.GetString(-1865147597);
            else if (gap == false)
                termExclusion = ResourceStrings.GetString(-1865145101);
            else
                termExclusion = string.Concat(ResourceStrings.GetString(-1865145139), ResourceStrings.GetString(-1865145129), ResourceStrings.GetString(-1865220968));
            string termGroup = string.Concat(ResourceStrings.GetString(-1865221118), termExclusion, ResourceStrings.GetString(-1865221033));

            // One alternative per lookup key, derived variants included, in the dictionary's
            // enumeration order.
            var keyPatterns = new string[this.lookup.Count];
            int position = 0;
            foreach (string key in this.lookup.Keys)
            {
                var escapedKey = key.Replace(ResourceStrings.GetString(-1865220374), ResourceStrings.GetString(-1865145101));
                keyPatterns[position++] = string.Concat(ResourceStrings.GetString(-1865221118), escapedKey, ResourceStrings.GetString(-1865221033));
            }
            // All alternatives sit in one group; with RightToLeft the scan starts at the end, so
            // the rightmost occurrence of any key is found first.
            var keys = string.Concat(ResourceStrings.GetString(-1865147590), string.Join(ResourceStrings.GetString(-1865225875), keyPatterns), ResourceStrings.GetString(-1865221033));
            // ExplicitCapture leaves only named groups capturing, which ReplaceFirst reads by
            // name; IgnoreCase with CultureInvariant mirrors the lookup's invariant
            // case-insensitive comparer.
            regex = new Regex(string.Concat(keyGroup, keys, termGroup), RegexOptions.CultureInvariant | RegexOptions.ExplicitCapture | RegexOptions.IgnoreCase | RegexOptions.RightToLeft);
        }


        /// <summary>
        /// Replaces at most one match, the rightmost, in text and returns the matched key with its
        /// value; when nothing matches or the filter rejects the match, text keeps its content and
        /// the result is default with a null key.
        /// </summary>
        public KeyValuePair<string, TValue> ReplaceFirst(ref string text, EntryFilter? ready)
        {
            var result = default(KeyValuePair<string, TValue>);
            // Taken before the replacement so the evaluator can tell whether a match reaches the
            // end of the original string.
            int initialTextLength = text.Length;
            MatchEvaluator del = (match) =>
            {
                // With spaced keys, the matched text is normalised through WordPattern so it can
                // hit the derived keys in the lookup.
                string? key = !hasSpacedKeys ? match.Groups[ResourceStrings.GetString(-1865273197)].Value : FamilyNameMatcher.WordPattern.Replace(match.Groups[ResourceStrings.GetString(-1865273197)].Value, ResourceStrings.GetString(-1865220374));
                TValue value;
                if (this.uniformValue != null)
                {
                    value = (TValue)this.uniformValue;
                }
                else
                {
                    // A key absent from the lookup leaves value at its default.
                    this.lookup.TryGetValue(key, out value);
                }
                result = new KeyValuePair<string, TValue>(key, value);
                // The optional filter receives the pair by reference and may change it; returning
                // false keeps the match in the text.
                if (ready is null || ready(ref result))
                {
                    // Without trimming, a match inside the string is replaced by a separator
                    // string so neighbouring words stay apart; a match at index 0 or running to
                    // the end is simply removed.
                    if (!trimMatches && match.Index != 0)
                    {
                        if (match.Index + match.Length == initialTextLength)
                            return string.Empty;
                        else
                            return ResourceStrings.GetString(-1865220374);
                    }
                    return string.Empty;
                }

                // Clearing the result makes a rejected match look like no match to the caller.
                result = default!;
                return match.Value;
            };

            // A count of 1 limits the replacement to the first match the right-to-left scan finds.
            text = this.regex.Replace(text, del, 1);
            return result;
        }

        /// <summary>
        /// Returns the value all entries share: for values 1, 1 it returns 1; for 1, 2 it stops at
        /// the mismatch and returns null; for no values it returns null.
        /// </summary>
        private static TValue? GetUniformValue (IEnumerable<TValue> values)
        {
            TValue? current = null;
            foreach (TValue value in values)
            {
                if (current is null)
                {
                    current = value;
                }
                else if (!value.Equals(current.Value))
                {
                    current = null;
                    break;
                }
            }

            return current;
        }

        /// <summary>
        /// Each key is added as is, and a key containing a space is also added with its first space
        /// removed, so "ab cd" also yields "abcd". With a separator, every added key also appears
        /// with the separator appended directly and after the spacing string. Dictionary.Add throws
        /// ArgumentException on any duplicate, for example when both "ab cd" and "abcd" are given
        /// or two keys differ only by case.
        /// </summary>
        private static Dictionary<string, TValue> BuildLookup
            (
                IEnumerable<KeyValuePair<string, TValue>> bookmarks,
                string? separator,
                out bool containsBookmarksWithSpaces
            )
        {
            // A separator alone sets the spaced-keys flag, even when no key contains a space.
            containsBookmarksWithSpaces = separator != null;
            var capacity = new Dictionary<string, TValue>(System.StringComparer.InvariantCultureIgnoreCase);
            foreach (var item in bookmarks)
            {
                int i = item.Key.IndexOf(' ');
                if (i >= 0)
                {
                    containsBookmarksWithSpaces = true;
                    var key = item.Key.Remove(i, 1);
                    capacity.Add(key, item.Value);
                    if (separator != null)
                    {
                        capacity.Add(key + separator, item.Value);
                        capacity.Add(key + ResourceStrings.GetString(-1865220374) + separator, item.Value);
                    }
                }

                capacity.Add(item.Key, item.Value);
                if (separator != null)
                {
                    capacity.Add(item.Key + separator, item.Value);
                    capacity.Add(item.Key + ResourceStrings.GetString(-1865220374) + separator, item.Value);
                }
            }

            return capacity;
        }
    }
}

/*
 * Parses a list-style shorthand value into list-style-type, list-style-position and
 * list-style-image entries and applies them to an element style. Tokens are read left to right: a
 * url goes to the image, a keyword is matched against the type list or the two position keywords,
 * and none goes to whichever of type or image still accepts it. Any token that is unrecognized, or
 * whose slot refuses it, abandons the whole value, so the style changes only when every token
 * fits.
 */
namespace External.Html.Style
{
    using External.Css;
    using System;

    internal static class ListStyleUtility
    {
        private static readonly string[] ListStyleTypes = new string[] {
            "disc", "circle", "square", "decimal", "decimal-leading-zero",
            "lower-roman", "upper-roman", "lower-greek", "lower-alpha", "lower-latin",
            "upper-alpha", "upper-latin", "hebrew", "armenian", "georgian",
            "cjk-ideographic", "hiragana", "katakana", "hiragana-iroha", "katakana-iroha",
            CssKeyword.None
        };

        private static bool IsListStylePosition(string value) => 
            (value == CssKeyword.Inside) || (value == CssKeyword.Outside);

        private static bool IsListStyleType(string value) => 
            Array.IndexOf(ListStyleTypes, value) >= 0;

        public static void ReadListStyle(string value, HtmlElementStyle htmlElementStyle, StyleValueOptions styleValueOptions)
        {
            // Each key starts as null, and a key that the value never names is still null when
            // SetValues runs.
            StyleStorage storage = new StyleStorage { 
                { "list-style-type", null },
                { "list-style-position", null },
                { "list-style-image", null }
            };
            // When IsGlobalValue returns true for this value, the token loop and SetValues are
            // skipped entirely.
            if (!StyleUtility.IsGlobalValue(value, htmlElementStyle, storage.Keys, styleValueOptions))
            {
                int startIndex = 0;
                while (true)
                {
                    string str;
                    if (!StyleUtility.SkipWhitespace(value, ref startIndex))
                    {
                        break;
                    }
                    if (StyleUtility.TryParseUrl(value, ref startIndex, out str))
                    {
                        if (storage.TrySetValue("list-style-image", str))
                        {
                            continue;
                        }
                        return;
                    }
                    if (!StyleUtility.TryReadNext(value, ref startIndex, out str, false))
                    {
                        break;
                    }
                    if (str == CssKeyword.None)
                    {
                        // None tries the type slot first and falls back to image, so in "none
                        // none" the second none can still land on image once type refuses it.
                        if (storage.TrySetValue("list-style-type", str) || storage.TrySetValue("list-style-image", str))
                        {
                            continue;
                        }
                        return;
                    }
                    if (IsListStyleType(str))
                    {
                        if (storage.TrySetValue("list-style-type", str))
                        {
                            continue;
                        }
                        return;
                    }
                    if (!IsListStylePosition(str) || !storage.TrySetValue("list-style-position", str))
                    {
                        return;
                    }
                }
                // Reached only when the input runs out or no further token can be read; every
                // early return above skips this, so the element style stays unchanged.
                htmlElementStyle.SetValues(storage, styleValueOptions);
            }
        }
    }
}

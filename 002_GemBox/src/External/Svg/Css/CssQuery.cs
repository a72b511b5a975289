/*
 * Matches SVG elements against simple comma-separated CSS selectors and scores ExCSS selectors by
 * specificity. QuerySelectorAll parses each comma-separated piece into an id, class or
 * element-name selector, asks the supplied SvgElementOps for a filter of that kind, applies it to
 * the given items and merges the results without duplicates. GetSpecificity weights an id 4096, a
 * class, attribute or percent selector 256, pseudo and other simple selectors 16 and the universal
 * selector 0, and sums the weights of the parts of composite selectors.
 */
using External.Svg.CssSelector;
using External.Svg.ExCSS;
using System;
using System.Collections.Generic;
using System.Linq;

namespace External.Svg.Css
{
    /// <summary>
    /// CSS Query.
    /// </summary>
    internal static class CssQuery
    {
        /// <summary>
        /// Finds children by CSS selector.
        /// </summary>
        /// <param name="items">Given elements.</param>
        /// <param name="selectorRawText">CSS selector.</param>
        public static IEnumerable<SvgElement> QuerySelectorAll(IEnumerable<SvgElement> items, string selectorRawText, SvgElementOps ops)
        {
            // Pieces are not trimmed, so in "#a, .b" the second piece " .b" starts with a space
            // and is treated as an element name.
            var selectors = selectorRawText.Split(',').Select(Selector.Parse);
            var res = new List<SvgElement>();
            foreach (var selector in selectors)
                switch (selector.Type)
                {
                    case SelectorType.Class:
                        res.AddRange(ops.Class(selector.Value)(items));
                        break;
                    case SelectorType.Id:
                        res.AddRange(ops.Id(selector.Value)(items));
                        break;
                    case SelectorType.Element:
                        res.AddRange(ops.Type(External.Svg.CssSelector.NamespacePrefix.None, selector.Value)(items));
                        break;
                }
            // Distinct drops an element matched by more than one selector, keeping it at the
            // position of its first match.
            return res.Distinct();
        }

        /// <summary>
        /// Getting specificity for CssSelector.
        /// </summary>
        /// <param name="selector">The value.</param>
        /// <returns>The Specificity.</returns>
        public static int GetSpecificity(this BaseSelector selector)
        {
            if (selector is SimpleSelector)
            {
                var asString = selector.ToString().ToLowerInvariant();
                if (asString.StartsWith("not("))
                {
                    // The first five characters and the last one are dropped and the rest is
                    // scored as a new simple selector; for "not(abc)" that leaves "bc".
                    asString = asString.Substring(5, asString.Length - 6);
                    return GetSpecificity(new SimpleSelector(asString));
                }
                else if (asString.StartsWith("#"))
                    return 4096;
                else if (asString.StartsWith(":") || asString == ResourceStrings.ResolveString(1898335614) || asString == ResourceStrings.ResolveString(1898335603)
                    || asString == ResourceStrings.ResolveString(1898335585) || asString == ResourceStrings.ResolveString(1898335629) || asString == ResourceStrings.ResolveString(1898335679))
                    return 16;
                else if (asString.StartsWith("[") || asString.StartsWith(".") || asString.StartsWith("%"))
                    return 256;
                else if (asString.Equals("*"))
                    return 0;
                return 16;
            }
            else if (selector is IEnumerable<BaseSelector> specificityEnumerable)
            {
                // Parts are summed, so ".a" with "#b" gives 256 + 4096 = 4352; Aggregate without a
                // seed throws InvalidOperationException when there are no parts.
                return specificityEnumerable.Select(s => GetSpecificity(s)).Aggregate((p, c) => p + c);
            }
            else if (selector is IEnumerable<CombinatorSelector> combinatroiesEnumerable)
            {
                return combinatroiesEnumerable.Select(s => GetSpecificity(s.Selector)).Aggregate((p, c) => p + c);
            }

            // Any other selector kind contributes nothing.
            return 0;
        }

        private class Selector
        {
            public Selector(SelectorType type, string value)
            {
                Type = type;
                Value = value;
            }

            public SelectorType Type
            {
                get;
                set;
            }

            public string Value
            {
                get;
                set;
            }
            /// <summary>
            /// Text after the first marker up to the next one is kept: "#a#b" gives id "a", and a
            /// lone "#" gives an empty id.
            /// </summary>
            internal static Selector Parse(string rawText)
            {
                if (rawText.StartsWith("#"))
                    return new Selector(SelectorType.Id, rawText.Split('#')[1]);
                if (rawText.StartsWith("."))
                    return new Selector(SelectorType.Class, rawText.Split('.')[1]);
                return new Selector(SelectorType.Element, rawText);
            }
        }

        private enum SelectorType
        {
            Class,
            Element,
            Id
        }
    }
}

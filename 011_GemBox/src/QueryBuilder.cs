/*
 * Builds a compiled, case-insensitive, right-to-left regex from a dictionary of named values and
 * replaces one match in a string, reporting which name and value it found. The constructor expands
 * the keys into variants and wraps them between leading and trailing separator patterns. Replace
 * hands the match to a MatchReplacer, which looks up the name, consults an optional filter, and
 * chooses the replacement text.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

internal sealed partial class QueryBuilder
{
    private sealed partial class PatternMatcher<T> : QueryBuilder.nw where T : struct, IEquatable<T>
    {
        public PatternMatcher(IDictionary<string, T> values, string suffix = null, bool? leadingSeparator = false, bool? trailingSeparator = null)
        {
            // When every value is equal, Evaluate uses that value directly and never consults the
            // lookup.
            commonValue = GetCommonValue(values.Values);
            lookup = BuildLookup(values, suffix, out ignoreCase);
            // A non-null leadingSeparator decides; when it is null, trailingSeparator decides, and
            // null there gives false.
            matchesAnywhere = leadingSeparator.HasValue ? leadingSeparator.GetValueOrDefault() : trailingSeparator.GetValueOrDefault();

            string leading;
            // Each side picks one of three resource patterns depending on whether its setting is
            // true, false or null.
            if (leadingSeparator == true)
                leading = Resources.apvr(-77160080);
            else if (leadingSeparator == false)
                leading = Resources.apvr(-77160153);
            else
                leading = string.Concat(Resources.apvr(-77160107), Resources.apvr(-77160125), Resources.apvr(-77454986));
            string head = string.Concat(Resources.apvr(-77408768), leading, Resources.apvr(-77408760));

            string trailing;
            if (trailingSeparator == true)
                trailing = Resources.apvr(-77160089);
            else if (trailingSeparator == false)
                trailing = Resources.apvr(-77160153);
            else
                trailing = string.Concat(Resources.apvr(-77160071), Resources.apvr(-77160125), Resources.apvr(-77454986));
            string tail = string.Concat(Resources.apvr(-77408768), trailing, Resources.apvr(-77408760));

            // Each lookup key is rewritten with a resource-string Replace and wrapped as one
            // alternative; the alternatives are joined into the body.
            var alternatives = new string[lookup.Count];
            int index = 0;
            foreach (string key in lookup.Keys)
                alternatives[index++] = string.Concat(Resources.apvr(-77408768), key.Replace(Resources.apvr(-77405993), Resources.apvr(-77160153)), Resources.apvr(-77408760));
            string body = string.Concat(Resources.apvr(-77160084), string.Join(Resources.apvr(-77579050), alternatives), Resources.apvr(-77408760));

            // ExplicitCapture keeps only named groups, which Evaluate reads. RightToLeft makes the
            // single replacement in Replace hit the last match in the input.
            regex = new Regex(string.Concat(head, body, tail), RegexOptions.Compiled | RegexOptions.CultureInvariant | RegexOptions.ExplicitCapture | RegexOptions.IgnoreCase | RegexOptions.RightToLeft);
        }

        public KeyValuePair<string, T> Replace(ref string input, nz filter)
        {
            var replacer = new MatchReplacer();
            replacer.owner = this;
            replacer.filter = filter;
            replacer.lastPair = default(KeyValuePair<string, T>);
            replacer.inputLength = input.Length;
            // At most one replacement is made; with no match the input is unchanged and a default
            // pair is returned.
            input = regex.Replace(input, new MatchEvaluator(replacer.Evaluate), 1);
            return replacer.lastPair;
        }

        /// <summary>
        /// Returns the value shared by all entries, or null when there are none or two differ; for
        /// example {1,1} gives 1 and {1,2} gives null.
        /// </summary>
        private static T? GetCommonValue(IEnumerable<T> values)
        {
            T? common = null;
            foreach (T value in values)
            {
                if (!common.HasValue)
                {
                    common = value;
                }
                else if (!value.Equals(common.Value))
                {
                    common = null;
                    break;
                }
            }
            return common;
        }

        /// <summary>
        /// Keys compare ignoring case. A key with a space also gets a form without its first space,
        /// so "a b" adds "ab". With a suffix, each form also gets two suffixed variants. A repeated
        /// form makes Add throw ArgumentException. hasVariants is true when a suffix is given or
        /// any key has a space.
        /// </summary>
        private static Dictionary<string, T> BuildLookup(IEnumerable<KeyValuePair<string, T>> values, string suffix, out bool hasVariants)
        {
            hasVariants = suffix != null;
            var result = new Dictionary<string, T>(StringComparer.InvariantCultureIgnoreCase);
            foreach (KeyValuePair<string, T> pair in values)
            {
                int spaceIndex = pair.Key.IndexOf(' ');
                if (spaceIndex >= 0)
                {
                    hasVariants = true;
                    string joined = pair.Key.Remove(spaceIndex, 1);
                    result.Add(joined, pair.Value);
                    if (suffix != null)
                    {
                        result.Add(string.Concat(joined, suffix), pair.Value);
                        result.Add(string.Concat(joined, Resources.apvr(-77405993), suffix), pair.Value);
                    }
                }
                result.Add(pair.Key, pair.Value);
                if (suffix != null)
                {
                    result.Add(string.Concat(pair.Key, suffix), pair.Value);
                    result.Add(string.Concat(pair.Key, Resources.apvr(-77405993), suffix), pair.Value);
                }
            }
            return result;
        }

        internal sealed partial class MatchReplacer
        {
            public MatchReplacer()
            {
            }

            internal string Evaluate(Match match)
            {
                // When ignoreCase, taken from BuildLookup's variant flag, is true, matches of ior
                // in the captured name are replaced by a resource string before the lookup.
                string name = owner.ignoreCase
                    ? QueryBuilder.nw.ior.Replace(match.Groups[Resources.apvr(-77530834)].Value, Resources.apvr(-77405993))
                    : match.Groups[Resources.apvr(-77530834)].Value;
                T value;
                T? common = owner.commonValue;
                if (common.HasValue)
                    value = common.Value;
                else
                    owner.lookup.TryGetValue(name, out value);
                lastPair = new KeyValuePair<string, T>(name, value);
                // The filter may change the pair by ref or reject it; a rejected match keeps its
                // original text and resets lastPair.
                if (filter == null || filter(ref lastPair))
                {
                    // Unless matchesAnywhere is set, a match touching neither end of the input
                    // becomes a resource string; one at either end becomes empty.
                    if (!owner.matchesAnywhere && match.Index != 0 && match.Index + match.Length != inputLength)
                        return Resources.apvr(-77405993);
                    return string.Empty;
                }
                lastPair = default(KeyValuePair<string, T>);
                return match.Value;
            }
        }
    }
}

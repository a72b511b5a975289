/*
 * Finds and removes one matching placeholder per call, reporting its key and value. The
 * constructor builds a case-insensitive lookup of key variants and one regular expression framed
 * by optional leading and trailing parts. It also notes whether all entries share a value.
 * ReplaceFirst applies the expression once, resolves the captured name through the lookup, and
 * lets a callback accept or veto the removal.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

internal sealed partial class TemplateEngine
{
    private sealed partial class PlaceholderReplacer<TValue> : TemplateEngine.ReplacerBase
        where TValue : struct, IEquatable<TValue>
    {
        public PlaceholderReplacer(IDictionary<string, TValue> values, string suffix = null, bool? leading = false, bool? trailing = default)
        {
            // When every entry holds the same value, matches resolve to it directly, even for a
            // name the lookup lacks.
            commonValue = GetCommonValue(values.Values);
            // normalizeSeparators is set when a suffix is given or any key contains a space;
            // ReplaceFirst then rewrites separators in the matched name before the lookup.
            lookup = BuildLookup(values, suffix, out normalizeSeparators);
            // A non-null leading decides; only when leading is null does trailing decide, and null
            // trailing counts as false. Example: leading null, trailing true gives true.
            consumeSeparators = leading ?? trailing.GetValueOrDefault();

            string leadingPart;
            // Each of true, false and null picks a different fragment for the text before the key;
            // trailing below makes the same three-way choice.
            if (leading == true)
                leadingPart = ChunkTypeName.GetString(-1925926571);
            else if (leading == false)
                leadingPart = ChunkTypeName.GetString(-1925926648);
            else
                leadingPart = string.Concat(ChunkTypeName.GetString(-1925926530), ChunkTypeName.GetString(-1925926556), ChunkTypeName.GetString(-1925788958));
            var leadingGroup = string.Concat(ChunkTypeName.GetString(-1925718879), leadingPart, ChunkTypeName.GetString(-1925791129));

            string trailingPart;
            if (trailing == true)
                trailingPart = ChunkTypeName.GetString(-1925926584);
            else if (trailing == false)
                trailingPart = ChunkTypeName.GetString(-1925926648);
            else
                trailingPart = string.Concat(ChunkTypeName.GetString(-1925926590), ChunkTypeName.GetString(-1925926556), ChunkTypeName.GetString(-1925788958));
            var trailingGroup = string.Concat(ChunkTypeName.GetString(-1925718879), trailingPart, ChunkTypeName.GetString(-1925791129));

            var alternatives = new string[lookup.Count];
            var index = 0;
            foreach (var key in lookup.Keys)
                alternatives[index++] = string.Concat(ChunkTypeName.GetString(-1925718879), key.Replace(ChunkTypeName.GetString(-1925784225), ChunkTypeName.GetString(-1925926648)), ChunkTypeName.GetString(-1925791129));

            var keyGroup = string.Concat(ChunkTypeName.GetString(-1925926479), string.Join(ChunkTypeName.GetString(-1925718426), alternatives), ChunkTypeName.GetString(-1925791129));

            // ExplicitCapture keeps only named groups, and RightToLeft makes matching scan from
            // the end of the text.
            pattern = new Regex(string.Concat(leadingGroup, keyGroup, trailingGroup), RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture | RegexOptions.RightToLeft | RegexOptions.CultureInvariant);
        }

        /// <summary>
        /// With RightToLeft and a limit of one replacement, only the match nearest the end of the
        /// text is handled; with no match, text is unchanged and the default pair is returned.
        /// </summary>
        public KeyValuePair<string, TValue> ReplaceFirst(ref string text, ReplaceCallback callback)
        {
            var result = default(KeyValuePair<string, TValue>);
            var length = text.Length;

            text = pattern.Replace(text, match =>
            {
                var name = match.Groups[ChunkTypeName.GetString(-1925805235)].Value;
                var key = normalizeSeparators ? ReplacerBase.SeparatorPattern.Replace(name, ChunkTypeName.GetString(-1925784225)) : name;

                TValue value;
                // A key missing from the lookup leaves value as default(TValue).
                if (commonValue.HasValue)
                    value = commonValue.Value;
                else
                    lookup.TryGetValue(key, out value);

                result = new KeyValuePair<string, TValue>(key, value);

                // The callback gets the pair by reference and may change it; returning false keeps
                // the matched text and resets the result.
                if (callback == null || callback(ref result))
                {
                    // A match inside the text becomes a separator so neighbouring words stay
                    // apart; at either end, or when separators are consumed, it is simply removed.
                    if (!consumeSeparators && match.Index != 0 && match.Index + match.Length != length)
                        return ChunkTypeName.GetString(-1925784225);

                    return string.Empty;
                }

                result = default;
                return match.Value;
            }, 1);

            return result;
        }

        private static TValue? GetCommonValue(IEnumerable<TValue> values)
        {
            TValue? common = null;

            foreach (var value in values)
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
        /// Adds each key under several spellings, ignoring case: a key with a space also gets a
        /// form with its first space removed, and a suffix adds two entries per form, one joined
        /// directly and one through a separator. Because Add is used, keys that collide, such as
        /// "ab" and "a b", throw ArgumentException.
        /// </summary>
        private static Dictionary<string, TValue> BuildLookup(IEnumerable<KeyValuePair<string, TValue>> values, string suffix, out bool hasSeparators)
        {
            hasSeparators = suffix != null;
            var result = new Dictionary<string, TValue>(StringComparer.InvariantCultureIgnoreCase);

            foreach (var pair in values)
            {
                var spaceIndex = pair.Key.IndexOf(' ');

                if (spaceIndex >= 0)
                {
                    hasSeparators = true;
                    var joined = pair.Key.Remove(spaceIndex, 1);
                    result.Add(joined, pair.Value);

                    if (suffix != null)
                    {
                        result.Add(string.Concat(joined, suffix), pair.Value);
                        result.Add(string.Concat(joined, ChunkTypeName.GetString(-1925784225), suffix), pair.Value);
                    }
                }

                result.Add(pair.Key, pair.Value);

                if (suffix != null)
                {
                    result.Add(string.Concat(pair.Key, suffix), pair.Value);
                    result.Add(string.Concat(pair.Key, ChunkTypeName.GetString(-1925784225), suffix), pair.Value);
                }
            }

            return result;
        }
    }
}

/*
 * Replaces a key from a fixed set of names within a string, matching keys case-insensitively and
 * returning the key and its associated value. The constructor builds a lookup of key variants and
 * a right-to-left regex over them; ReplaceFirst then rewrites at most one match, the rightmost,
 * through ReplaceContext.EvaluateMatch. The optional filter decides whether a match is taken;
 * rejected matches stay in the text and the returned pair stays default.
 */
using GemBox.Pdf;
using GemBox.Pdf.Content;
using GemBox.Pdf.Content.Colors;
using GemBox.Pdf.Content.Operations;
using GemBox.Pdf.Font;
using GemBox.Pdf.Objects;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

internal sealed partial class ReplacementHelper
{
	private sealed partial class KeyValueReplacer<T0> : KeyReplacerBase where T0 : struct, IEquatable<T0>
	{
		internal sealed partial class ReplaceContext
		{
			public ReplaceContext()
			{
			}

			internal string EvaluateMatch(Match match)
			{
				// When the lookup holds separator variants, vhm normalizes the captured key before
				// it is looked up.
				string text = (vhh.vhb ? KeyReplacerBase.vhm.Replace(match.Groups[StringResources.muo(-1986760603)].Value, StringResources.muo(-1986568019)) : match.Groups[StringResources.muo(-1986760603)].Value);
				T0 value = default(T0);
				// If every name maps to the same value that value is used directly; otherwise a
				// key missing from the lookup leaves value at default(T0).
				if (vhh.vha.HasValue)
				{
					value = vhh.vha.Value;
				}
				else
				{
					vhh.vgz.TryGetValue(text, out value);
				}
				vhi = new KeyValuePair<string, T0>(text, value);
				if (vhj == null || vhj(ref vhi))
				{
					// An accepted match in the middle of the text is replaced by the resource
					// string that also joins keys to the alternative separator, unless separators
					// are optional; at either end of the text it is removed entirely.
					if (!vhh.vhc && match.Index != 0 && match.Index + match.Length != vhk)
					{
						return StringResources.muo(-1986568019);
					}
					return string.Empty;
				}
				// A rejected match is returned unchanged and the result pair is reset, so the
				// caller sees default for this call.
				vhi = default(KeyValuePair<string, T0>);
				return match.Value;
			}
		}

		public KeyValueReplacer(IDictionary<string, T0> names, string altSeparator = null, bool? isSeparatorOptional = false, bool? isSeparatorFullOptional = default(bool?))
		{
			vha = GetCommonValue(names.Values);
			vgz = BuildLookup(names, altSeparator, out vhb);
			// isSeparatorOptional wins when set; otherwise isSeparatorFullOptional is used, and
			// both null mean false.
			bool flag = (isSeparatorOptional ?? isSeparatorFullOptional.GetValueOrDefault());
			vhc = flag;
			string text = StringResources.muo(-1986569901);
			// Each of true, false and null selects a different separator fragment for the pattern
			// prefix; the suffix below is chosen the same way.
			string text2 = ((!(isSeparatorOptional == true)) ? ((!(isSeparatorOptional == false)) ? (StringResources.muo(-1986758593) + StringResources.muo(-1986758199) + StringResources.muo(-1986550858)) : StringResources.muo(-1986758611)) : StringResources.muo(-1986758182));
			string prefix = text + text2 + StringResources.muo(-1986569893);
			string text3 = StringResources.muo(-1986569901);
			string text4 = ((!(isSeparatorFullOptional == true)) ? ((!(isSeparatorFullOptional == false)) ? (StringResources.muo(-1986758173) + StringResources.muo(-1986758199) + StringResources.muo(-1986550858)) : StringResources.muo(-1986758611)) : StringResources.muo(-1986758163));
			string suffix = text3 + text4 + StringResources.muo(-1986569893);
			string[] array = new string[vgz.Count];
			int num = 0;
			foreach (string key in vgz.Keys)
			{
				array[num++] = StringResources.muo(-1986569901) + key.Replace(StringResources.muo(-1986568019), StringResources.muo(-1986758611)) + StringResources.muo(-1986569893);
			}
			string keys = StringResources.muo(-1986758154) + string.Join(StringResources.muo(-1986603837), array) + StringResources.muo(-1986569893);
			// RightToLeft makes a single replacement hit the rightmost match, ExplicitCapture
			// keeps only named groups, and IgnoreCase mirrors the lookup's case-insensitive
			// comparer.
			vhd = new Regex(prefix + keys + suffix, RegexOptions.CultureInvariant | RegexOptions.ExplicitCapture | RegexOptions.IgnoreCase | RegexOptions.RightToLeft);
		}

		public KeyValuePair<string, T0> ReplaceFirst(ref string text, ReplaceFilter filter)
		{
			ReplaceContext context = new ReplaceContext();
			context.vhh = this;
			context.vhj = filter;
			context.vhi = default(KeyValuePair<string, T0>);
			// The text length is kept so EvaluateMatch can tell whether a match ends at the end of
			// the text.
			context.vhk = text.Length;
			text = vhd.Replace(text, context.EvaluateMatch, 1);
			return context.vhi;
		}

		private static T0? GetCommonValue(IEnumerable<T0> values)
		{
			T0? result = null;
			// Values {1, 1} give 1, {1, 2} give null at the first difference, and no values give
			// null.
			foreach (T0 item in values)
			{
				if (!result.HasValue)
				{
					result = item;
				}
				else if (!item.Equals(result.Value))
				{
					result = null;
					break;
				}
			}
			return result;
		}

		private static Dictionary<string, T0> BuildLookup(IEnumerable<KeyValuePair<string, T0>> names, string separator, out bool hasSeparators)
		{
			// Separator variants count as present when an alternative separator is given or any
			// key contains a space.
			hasSeparators = separator != null;
			Dictionary<string, T0> dictionary = new Dictionary<string, T0>(StringComparer.InvariantCultureIgnoreCase);
			foreach (KeyValuePair<string, T0> item in names)
			{
				int num = item.Key.IndexOf(' ');
				if (num >= 0)
				{
					hasSeparators = true;
					// Only the first space is removed, so "a b c" also maps as "ab c".
					string text = item.Key.Remove(num, 1);
					dictionary.Add(text, item.Value);
					if (separator != null)
					{
						dictionary.Add(text + separator, item.Value);
						dictionary.Add(text + StringResources.muo(-1986568019) + separator, item.Value);
					}
				}
				// Add throws on a duplicate, including keys equal ignoring case or a spaced key
				// whose compact form is also listed.
				dictionary.Add(item.Key, item.Value);
				if (separator != null)
				{
					dictionary.Add(item.Key + separator, item.Value);
					dictionary.Add(item.Key + StringResources.muo(-1986568019) + separator, item.Value);
				}
			}
			return dictionary;
		}
	}
}

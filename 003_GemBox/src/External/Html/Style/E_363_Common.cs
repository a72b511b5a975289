/*
 * Parses two shorthand style values into separate entries on an HtmlElementStyle, returning early
 * when IsGlobalValue handles the value. The outline reader sorts each token by kind into one of
 * three keys. It drops the whole value on an unknown token or a refused set. The padding reader
 * collects up to four unit tokens and passes them to SetQuadValues for four direction keys.
 */
using System.Collections.Generic;

namespace External.Html.Style {
	static class OutlineStyleUtility {
		public static void ReadOutline(string value, HtmlElementStyle style, StyleValueOptions options) {
			// Keys start as null, so parts missing from the value still reach SetValues as null.
			StyleStorage values = new StyleStorage() { { Class15.smethod_0(-1943242181), null }, { Class15.smethod_0(-1943242011), null }, { Class15.smethod_0(-1943241999), null } };
			if (StyleUtility.IsGlobalValue(value, style, values.Keys, options))
				return;
			string item;
			int index = 0;
			while (StyleUtility.SkipWhitespace(value, ref index)) {
				if (StyleUtility.TryParseColor(value, ref index, out item)) {
					// If TrySetValue refuses, the method returns and applies nothing.
					if (values.TrySetValue(Class15.smethod_0(-1943242181), item))
						continue;
					return;
				}
				else if (StyleUtility.TryReadNext(value, ref index, out item, false)) {
					// This one keyword is stored under the same key as a parsed color.
					if (item == Class15.smethod_0(-1943242041)) {
						if (values.TrySetValue(Class15.smethod_0(-1943242181), item))
							continue;
						return;
					}
					else if (StyleUtility.IsStyle(item)) {
						if (values.TrySetValue(Class15.smethod_0(-1943242011), item))
							continue;
						return;
					}
					else if (StyleUtility.IsWidth(item)) {
						if (values.TrySetValue(Class15.smethod_0(-1943241999), item)) {
							continue;
						}
						return;
					}
					else
						return;
				}
				else
					break;
			}
			// This is reached when whitespace skipping stops the loop or TryReadNext fails.
			style.SetValues(values, options);
		}
	}
	static class PaddingStyleUtility {
		private static readonly string[] directions = new string[] { Class15.smethod_0(-1943242496), Class15.smethod_0(-1943242380), Class15.smethod_0(-1943242404), Class15.smethod_0(-1943242391) };
		public static void ReadPadding(string value, HtmlElementStyle style, StyleValueOptions options) {
			if (StyleUtility.IsGlobalValue(value, style, directions, options))
				return;
			List<string> list = new List<string>(4);
			foreach (string item in StyleUtility.Split(value)) {
				double num;
				string str;
				if (StyleUtility.TryParseUnit(item, out num, out str)) {
					// A fifth valid token cancels everything, so five lengths set no padding.
					if (list.Count == 4)
						return;
					list.Add(item);
				}
				else
					return;
			}
			// The list holds at most four tokens, in their written order.
			StyleUtility.SetQuadValues(list, directions, style, options);
		}
	}
}

/*
 * Reads two shorthand values into small StyleStorage sets. ReadColumnRule sorts each token into a
 * color, width or style slot, and ReadColumns splits its input and tells a unit length from an
 * integer count. Both stop without writing on any token that no slot takes, and they apply the
 * values only after the whole input is read.
 */
namespace External.Html.Style
{
	internal static class ColumnStyleUtility
	{
		public static void ReadColumnRule(string input, HtmlElementStyle style, StyleValueOptions options)
		{
			StyleStorage styleStorage = new StyleStorage
			{
				{ Class15.smethod_0(-1943172001), null },
				{ Class15.smethod_0(-1943171993), null },
				{ Class15.smethod_0(-1943172081), null }
			};
			if (StyleUtility.IsGlobalValue(input, style, styleStorage.Keys, options))
			{
				return;
			}
			int num = 0;
			string text;
			while (StyleUtility.SkipWhitespace(input, ref num))
			{
				if (StyleUtility.TryParseColor(input, ref num, out text))
				{
					if (!styleStorage.TrySetValue(Class15.smethod_0(-1943172081), text))
					{
						return;
					}
				}
				else
				{
					if (!StyleUtility.TryReadNext(input, ref num, out text, false))
					{
						// A failed read ends the loop, and the values collected so far are still
						// applied.
						break;
					}
					if (StyleUtility.IsWidth(text))
					{
						if (!styleStorage.TrySetValue(Class15.smethod_0(-1943172001), text))
						{
							return;
						}
					}
					else
					{
						if (!StyleUtility.IsStyle(text))
						{
							return;
						}
						if (!styleStorage.TrySetValue(Class15.smethod_0(-1943171993), text))
						{
							return;
						}
					}
				}
			}
			style.SetValues(styleStorage, options);
		}
		public static void ReadColumns(string input, HtmlElementStyle style, StyleValueOptions options)
		{
			StyleStorage styleStorage = new StyleStorage
			{
				{ Class15.smethod_0(-1943172073), null },
				{ Class15.smethod_0(-1943172062), null }
			};
			if (StyleUtility.IsGlobalValue(input, style, styleStorage.Keys, options))
			{
				return;
			}
			string[] array = StyleUtility.Split(input);
			for (int i = 0; i < array.Length; i++)
			{
				string current = array[i];
				// This keyword fills the first key, or the second when the first refuses it, so it
				// can stand for either.
				if (current == Class15.smethod_0(-1943173110))
				{
					if (!styleStorage.TrySetValue(Class15.smethod_0(-1943172073), current) && !styleStorage.TrySetValue(Class15.smethod_0(-1943172062), current))
					{
						return;
					}
				}
				else
				{
					string text;
					int num;
					double value;
					if (StyleUtility.TryParseUnit(current, out value, out text))
					{
						if (!styleStorage.TrySetValue(Class15.smethod_0(-1943172073), current))
						{
							return;
						}
					}
					else
					{
						// Anything that is neither the keyword nor a unit must parse as an integer
						// to be stored in the second key.
						if (!StyleUtility.TryParseNumber(current, out num))
						{
							return;
						}
						if (!styleStorage.TrySetValue(Class15.smethod_0(-1943172062), current))
						{
							return;
						}
					}
				}
			}
			style.SetValues(styleStorage, options);
		}
	}
}

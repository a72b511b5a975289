/*
 * Parses a style value into three StyleStorage slots and applies them to an element style.
 * ReadTextDecoration first lets StyleUtility.IsGlobalValue handle the whole text. Otherwise it
 * walks the text token by token: colors fill one slot, and tokens accepted by IsLine_ or IsStyle_
 * fill the other two.
 */
namespace External.Html.Style
{
	internal static class TextDecorationStyleUtility
	{
		static bool IsLine_(string value)
		{
			if (value != Class15.smethod_0(-1943172707) && value != Class15.smethod_0(-1943241531) && value != Class15.smethod_0(-1943242969) && value != Class15.smethod_0(-1943241474))
			{
				return false;
			}
			return true;
		}

		static bool IsStyle_(string value)
		{
			if (value != Class15.smethod_0(-1943242568) && value != Class15.smethod_0(-1943244753) && value != Class15.smethod_0(-1943244791) && value != Class15.smethod_0(-1943244774) && value != Class15.smethod_0(-1943242954))
			{
				return false;
			}
			return true;
		}

		public static void ReadTextDecoration(string text, HtmlElementStyle value, StyleValueOptions options)
		{
			StyleStorage styleStorage = new StyleStorage
			{
				{
					Class15.smethod_0(-1943242511),
					null
				},
				{
					Class15.smethod_0(-1943242515),
					null
				},
				{
					Class15.smethod_0(-1943242604),
					null
				}
			};
			// Every key is seeded with null so that IsGlobalValue and SetValues see all three
			// slots, even ones no token sets.
			if (!StyleUtility.IsGlobalValue(text, value, styleStorage.Keys, options))
			{
				int offset = 0;
				string text2;
				while (StyleUtility.SkipWhitespace(text, ref offset))
				{
					if (StyleUtility.TryParseColor(text, ref offset, out text2))
					{
						if (styleStorage.TrySetValue(Class15.smethod_0(-1943242515), text2))
						{
							continue;
						}
						// A rejected TrySetValue returns before SetValues, so the style is left
						// untouched.
						return;
					}
					if (!StyleUtility.TryReadNext(text, ref offset, out text2, false))
					{
						// When no further token can be read, the loop stops and whatever was
						// gathered is still applied.
						break;
					}
					if (IsLine_(text2))
					{
						if (styleStorage.TrySetValue(Class15.smethod_0(-1943242511), text2))
						{
							continue;
						}
						return;
					}
					// A token that is neither line nor style, or a rejected set, abandons the
					// whole value.
					if (!IsStyle_(text2) || !styleStorage.TrySetValue(Class15.smethod_0(-1943242604), text2))
					{
						return;
					}
				}
				value.SetValues(styleStorage, options);
			}
		}
	}
}

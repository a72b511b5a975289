/*
 * Parses one shorthand value into eight style keys held in a StyleStorage whose slots all start as
 * null. After the global-value check, the input is split into tokens. Each token is matched, in a
 * fixed order, against a keyword, a unit, a keyword-or-number, a timing function and the three
 * keyword sets below, and then goes to the slot for that kind. Any token that no slot accepts ends
 * the method without writing anything, so only a fully accepted input reaches SetValues.
 */
namespace External.Html.Style
{
	internal static class AnimationStyleUtility
	{
		private static bool IsAnimationDirection(string input)
		{
			return !(input != Class15.smethod_0(-1943178636)) || !(input != Class15.smethod_0(-1943172405)) || !(input != Class15.smethod_0(-1943172387)) || !(input != Class15.smethod_0(-1943172371));
		}
		private static bool IsAnimationFillMode(string input)
		{
			return !(input != Class15.smethod_0(-1943172363)) || !(input != Class15.smethod_0(-1943172476)) || !(input != Class15.smethod_0(-1943172460));
		}
		private static bool IsAnimationPlayState(string input)
		{
			return !(input != Class15.smethod_0(-1943172437)) || !(input != Class15.smethod_0(-1943172420));
		}
		public static void ReadAnimation(string input, HtmlElementStyle style, StyleValueOptions options)
		{
			StyleStorage styleStorage = new StyleStorage
			{
				{ Class15.smethod_0(-1943172786), null },
				{ Class15.smethod_0(-1943172773), null },
				{ Class15.smethod_0(-1943172768), null },
				{ Class15.smethod_0(-1943172864), null },
				{ Class15.smethod_0(-1943172822), null },
				{ Class15.smethod_0(-1943172662), null },
				{ Class15.smethod_0(-1943172656), null },
				{ Class15.smethod_0(-1943172618), null }
			};
			// IsGlobalValue receives the style and every key, so when it reports true no token
			// parsing happens here.
			if (StyleUtility.IsGlobalValue(input, style, styleStorage.Keys, options))
			{
				return;
			}
			foreach (string current in StyleUtility.Split(input))
			{
				double value;
				string text;
				// This single keyword fills two slots, the first and the seventh key; if either
				// refuses it, the whole read is dropped.
				if (current == Class15.smethod_0(-1943172707))
				{
					if (!styleStorage.TrySetValue(Class15.smethod_0(-1943172786), current) || !styleStorage.TrySetValue(Class15.smethod_0(-1943172656), current))
					{
						return;
					}
				}
				else if (StyleUtility.TryParseUnit(current, out value, out text))
				{
					// A unit value goes to the second key and falls back to the fourth only when
					// the second refuses it.
					if (!styleStorage.TrySetValue(Class15.smethod_0(-1943172773), current) && !styleStorage.TrySetValue(Class15.smethod_0(-1943172864), current))
					{
						return;
					}
				}
				else if (current == Class15.smethod_0(-1943172720) || StyleUtility.TryParseNumber(current, out value))
				{
					if (!styleStorage.TrySetValue(Class15.smethod_0(-1943172822), current))
					{
						return;
					}
				}
				else if (StyleUtility.IsTimingFunction(current))
				{
					if (!styleStorage.TrySetValue(Class15.smethod_0(-1943172768), current))
					{
						return;
					}
				}
				else if (IsAnimationDirection(current))
				{
					if (!styleStorage.TrySetValue(Class15.smethod_0(-1943172662), current))
					{
						return;
					}
				}
				else if (IsAnimationFillMode(current))
				{
					if (!styleStorage.TrySetValue(Class15.smethod_0(-1943172656), current))
					{
						return;
					}
				}
				else if (IsAnimationPlayState(current))
				{
					if (!styleStorage.TrySetValue(Class15.smethod_0(-1943172618), current))
					{
						return;
					}
				}
				else if (current == Class15.smethod_0(-1943172701) || current == Class15.smethod_0(-1943172683) || !styleStorage.TrySetValue(Class15.smethod_0(-1943172786), current))
				{
					// Any token matched by nothing above is stored in the first key. Two specific
					// keywords, or a refused store, end up here and drop the read.
					return;
				}
			}
			// Reached only after every token was stored; each early return above leaves the style
			// untouched by this call.
			style.SetValues(styleStorage, options);
		}
	}
}

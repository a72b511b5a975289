/*
 * Expands the CSS flex and flex-flow shorthands into their longhand properties on an element
 * style. Each reader first handles keywords and global values. It then sorts the
 * whitespace-separated tokens into a StyleStorage of longhand slots. The slots reach the style
 * only after every token is accepted, so a rejected token leaves the style unchanged.
 */
namespace External.Html.Style
{
	using System;

	internal static class FlexStyleUtility
	{
		private static bool ValidateFlexDirection(string keyword)
		{
			if (keyword != "row" && keyword != "row-reverse" && keyword != "column" && keyword != "column-reverse")
			{
				return false;
			}

			return true;
		}

		private static bool ValidateFlexWrap(string keyword)
		{
			if (keyword != "nowrap" && keyword != "wrap" && keyword != "wrap-reverse")
			{
				return false;
			}

			return true;
		}

		public static void ReadFlex(string cssValue, HtmlElementStyle elementStyle, StyleValueOptions options)
		{
			// The single keywords auto and none map straight to fixed grow, shrink and basis
			// values, without going through token parsing.
			if (cssValue == "auto")
			{
				elementStyle.SetValue("flex-grow", "1", options);
				elementStyle.SetValue("flex-shrink", "1", options);
				elementStyle.SetValue("flex-basis", "auto", options);
			}
			else if (cssValue == "none")
			{
				elementStyle.SetValue("flex-grow", "0", options);
				elementStyle.SetValue("flex-shrink", "0", options);
				elementStyle.SetValue("flex-basis", "auto", options);
			}
			else
			{
				// Slots start as null, and the same keys are passed to IsGlobalValue so a global
				// value is applied to all three longhands at once.
				StyleStorage values = new StyleStorage()
				{
					{ "flex-grow", null },
					{ "flex-shrink", null },
					{ "flex-basis", null }
				};

				if (StyleUtility.IsGlobalValue(cssValue, elementStyle, values.Keys, options)) return;

				foreach (string s in StyleUtility.Split(cssValue))
				{
					double number;

					// This branch is tested first, so a token accepted as auto or by TryParseUnit
					// becomes the basis and never reaches the plain number branch.
					if (s == "auto" || StyleUtility.TryParseUnit(s, out number, out _))
					{
						if (!values.TrySetValue("flex-basis", s))
							return; // Invalid syntax.
					}
					else if (StyleUtility.TryParseNumber(s, out number))
					{
						// A plain number is tried on flex-grow first and falls to flex-shrink only
						// when flex-grow refuses it. The declaration is dropped only when both
						// refuse.
						if (!values.TrySetValue("flex-grow", s) && !values.TrySetValue("flex-shrink", s))
							return; // Invalid syntax.
					}
					else
					{
						return; // Invalid syntax.
					}
				}

				elementStyle.SetValues(values, options);
			}
		}

		public static void ReadFlexFlow(string cssValue, HtmlElementStyle elementStyle, StyleValueOptions options)
		{
			StyleStorage values = new StyleStorage()
			{
				{ "flex-direction", null },
				{ "flex-wrap", null }
			};

			if (StyleUtility.IsGlobalValue(cssValue, elementStyle, values.Keys, options)) return;

			foreach (string s in StyleUtility.Split(cssValue))
			{
				// Direction and wrap keywords share no values, so the two tokens may come in
				// either order.
				if (ValidateFlexDirection(s))
				{
					if (!values.TrySetValue("flex-direction", s))
						return; // Invalid syntax.
				}
				else if (ValidateFlexWrap(s))
				{
					if (!values.TrySetValue("flex-wrap", s))
						return; // Invalid syntax.
				}
				else
				{
					return; // Invalid syntax.
				}
			}

			elementStyle.SetValues(values, options);
		}
	}
}

/*
 * Parses the CSS font shorthand into its longhand properties on an element style. System font
 * keywords map straight to fixed longhand values. Other input is scanned token by token, with
 * TryReadFontFamily as the tokenizer. Each token is tested against the style, variant, weight and
 * size validators in that order, and a token none of them accepts starts the family list. Values
 * collect in a StyleStorage and reach the style only after the loop ends, so a rejected token
 * leaves the style unchanged.
 */
namespace External.Html.Style
{
	using System;

	internal static class FontStyleUtility
	{
		private static bool ValidateFontSize(string keyword)
		{
			switch (keyword)
			{
				case "xx-small":
				case "x-small":
				case "small":
				case "medium":
				case "large":
				case "x-large":
				case "xx-large":
				case "smaller":
				case "larger":
					return true;
			}

			if (StyleUtility.TryParseUnit(keyword, out _, out _))
				return true;

			return false;
		}

		private static bool ValidateFontStyle(string keyword)
		{
			if (keyword != "normal" && keyword != "italic" && keyword != "oblique")
			{
				return false;
			}

			return true;
		}

		private static bool ValidateFontVariant(string keyword)
		{
			if (keyword != "normal" && keyword != "small-caps")
			{
				return false;
			}

			return true;
		}

		private static bool ValidateFontWeight(string keyword)
		{
			// Whole numbers count as weights, and ReadFont tests weight before size, so a bare
			// integer token is always taken as a weight.
			if (keyword == "normal" || keyword == "bold" || keyword == "bolder" || keyword == "lighter" || StyleUtility.TryParseNumber(keyword, out int _))
				return true;

			return false;
		}

		private static bool ValidateLineHeight(string keyword)
		{
			if (keyword == "normal" || StyleUtility.TryParseNumber(keyword, out double _) || StyleUtility.TryParseUnit(keyword, out _, out _))
				return true;

			return false;
		}

		/// <summary>
		/// Reads one token starting at position and moves position past it. A quoted token is read
		/// by TryReadUntil up to the same quote character and returned with one leading double
		/// quote. An unquoted token stops at whitespace, a slash or a comma, so it returns false
		/// when position already sits on one of those.
		/// </summary>
		private static bool TryReadFontFamily(string cssValue, ref int position, out string outValue)
		{
			if (position >= cssValue.Length)
			{
				outValue = null;
				return false;
			}

			char c = cssValue[position];

			if (c == '"' || c == '\'')
			{
				position++;
				if (!StyleUtility.TryReadUntil(cssValue, ref position, out outValue, c))
					return false;

				outValue = "\"" + outValue;
				return true;
			}
			else
			{
				int startIndex = position;

				while (position < cssValue.Length)
				{
					c = cssValue[position];

					if (Char.IsWhiteSpace(c) || c == '/' || c == ',')
						break;

					position++;
				}

				outValue = cssValue.Substring(startIndex, position - startIndex);
				return outValue.Length > 0;
			}
		}

		private static void SetShortHandValues(HtmlElementStyle elementStyle, StyleValueOptions options)
		{
			elementStyle.SetValue("font-style", "normal", options);
			elementStyle.SetValue("font-weight", "normal", options);
			elementStyle.SetValue("font-stretch", "normal", options);
			elementStyle.SetValue("font-size", "normal", options);
			elementStyle.SetValue("font-family", "normal", options);
			elementStyle.SetValue("line-height", "normal", options);
		}

		/// <summary>
		/// Differs from SetShortHandValues only in setting font-family to initial instead of
		/// normal.
		/// </summary>
		private static void SetResetValues(HtmlElementStyle elementStyle, StyleValueOptions options)
		{
			elementStyle.SetValue("font-style", "normal", options);
			elementStyle.SetValue("font-weight", "normal", options);
			elementStyle.SetValue("font-stretch", "normal", options);
			elementStyle.SetValue("font-size", "normal", options);
			elementStyle.SetValue("font-family", "initial", options);
			elementStyle.SetValue("line-height", "normal", options);
		}

		public static void ReadFont(string cssValue, HtmlElementStyle elementStyle, StyleValueOptions options)
		{
			if (cssValue == "caption" || cssValue == "icon" || cssValue == "menu")
			{
				SetShortHandValues(elementStyle, options);
				return;
			}
			else if (cssValue == "message-box" || cssValue == "small-caption" || cssValue == "status-bar")
			{
				SetResetValues(elementStyle, options);
				return;
			}

			// Each slot starts as null. The keys are also passed to IsGlobalValue so a global
			// value covers every listed longhand.
			StyleStorage values = new StyleStorage()
			{
				{ "font-style", null },
				{ "font-variant-caps", null },
				{ "font-weight", null },
				{ "font-size", null },
				{ "line-height", null },
				{ "font-family", null }
			};

			if (StyleUtility.IsGlobalValue(cssValue, elementStyle, values.Keys, options)) return;

			string s;
			int position = 0;

			// Parsing ends when SkipWhitespace or TryReadFontFamily returns false, and whatever
			// has been collected so far is then applied.
			while (StyleUtility.SkipWhitespace(cssValue, ref position) && TryReadFontFamily(cssValue, ref position, out s))
			{
				// normal is valid for several longhands, so it fills the first of font-style,
				// font-variant-caps, font-weight and line-height that accepts it. The declaration
				// is dropped only when none of them does.
				if (s == "normal")
				{
					if (!values.TrySetValue("font-style", s)
						&& !values.TrySetValue("font-variant-caps", s)
						&& !values.TrySetValue("font-weight", s)
						&& !values.TrySetValue("line-height", s))
					{
						return; // Invalid syntax.
					}
				}
				else if (ValidateFontStyle(s))
				{
					if (!values.TrySetValue("font-style", s))
						return; // Invalid syntax.
				}
				else if (ValidateFontVariant(s))
				{
					if (!values.TrySetValue("font-variant-caps", s))
						return; // Invalid syntax.
				}
				else if (ValidateFontWeight(s))
				{
					if (!values.TrySetValue("font-weight", s))
						return; // Invalid syntax.
				}
				else if (ValidateFontSize(s))
				{
					if (!values.TrySetValue("font-size", s))
						return; // Invalid syntax.

					// A slash right after the size brings in the line height, read as the next
					// token. It is stored only when ValidateLineHeight accepts it.
					if (StyleUtility.TrySkipSeparator(cssValue, ref position, '/') && StyleUtility.TryReadNext(cssValue, ref position, out s, false) && ValidateLineHeight(s) && !values.TrySetValue("line-height", s))
						return; // Invalid syntax.
				}
				else
				{
					// The first unrecognised token starts the family list. The names after it,
					// separated by commas or whitespace, are joined with single spaces into one
					// font-family value.
					string fontFamilyValue = s;

					while (StyleUtility.TrySkipSeparator(cssValue, ref position, ',') || StyleUtility.SkipWhitespace(cssValue, ref position))
					{
						if (!TryReadFontFamily(cssValue, ref position, out s))
							break;

						fontFamilyValue += ' ' + s;
					}

					if (!values.TrySetValue("font-family", fontFamilyValue))
						return; // Invalid syntax.
				}
			}

			elementStyle.SetValues(values, options);
		}
	}
}

/*
 * Translates an HTML element's tag name and attribute dictionary into a list of style commands
 * collected in an HtmlReaderStyleContext. CreateStyleContext adds commands implied by the tag
 * itself first, then those from presentational attributes such as border, bgcolor, align and
 * width, and last those from the inline style attribute. Several small parsers are shared by these
 * paths: GetSize converts pt, px or bare numbers into a target length unit, TryParseColor handles
 * rgb(...) and HTML color syntax, and the border helpers map CSS border keywords onto spreadsheet
 * line styles. Unrecognized tags, attributes and property values add nothing, except that
 * alignment parsing falls back to a default and border-color always adds four color commands.
 */
namespace GemBox.Spreadsheet.Html
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;

	internal static class HtmlReaderStyleContextUtility
	{
		/// <summary>
		/// Shared separator for the space-delimited border shorthand values parsed below.
		/// </summary>
		private static readonly char[] spaceCharArray = new char[] {' '};

		/// <summary>
		/// Tag commands are added before attribute commands. For example, a th with align="right"
		/// gets Center and Bold from the tag, then Right from the attribute. A null or empty
		/// attribute dictionary yields only the tag-based commands.
		/// </summary>
		public static HtmlReaderStyleContext CreateStyleContext(string tag, IDictionary<string, string> attributes)
		{
			HtmlReaderStyleContext context = new HtmlReaderStyleContext();

			AddStyleCommandByTag(tag, context);

			if (attributes != null && attributes.Count > 0)
			{
				AddStyleCommandByTagAndAttribute(tag, attributes, context);
			}

			return context;
		}

		private static void AddStyleCommandByTag(string tag, HtmlReaderStyleContext context)
		{
			// Matching is an ordinal, case-sensitive string switch, so the tag must already be
			// lower case; any other tag adds nothing.
			switch (tag)
			{
				case "b":
				case "strong":
					context.AddStyleCommand(HtmlReaderStyleCommandType.Bold);
					break;
				case "i":
				case "em":
					context.AddStyleCommand(HtmlReaderStyleCommandType.Italic);
					break;
				case "sub":
					context.AddStyleCommand(HtmlReaderStyleCommandType.Subscript);
					break;
				case "sup":
					context.AddStyleCommand(HtmlReaderStyleCommandType.Superscript);
					break;
				case "strike":
				case "s":
				case "del":
					context.AddStyleCommand(HtmlReaderStyleCommandType.Strikethrough);
					break;
				case "u":
				case "ins":
					context.AddStyleCommand(HtmlReaderStyleCommandType.Underline);
					break;
				case "a":
					// Links get a fixed text color plus underline, independent of any attributes.
					context.AddStyleCommand(HtmlReaderStyleCommandType.Color, SpreadsheetColor.FromArgb(0, 0, 0xEE));
					context.AddStyleCommand(HtmlReaderStyleCommandType.Underline);
					break;
				case "center":
					context.AddStyleCommand(HtmlReaderStyleCommandType.Alignment, HorizontalAlignmentStyle.Center);
					break;
				case "caption":
				case "th":
					context.AddStyleCommand(HtmlReaderStyleCommandType.Alignment, HorizontalAlignmentStyle.Center);
					context.AddStyleCommand(HtmlReaderStyleCommandType.Bold);
					break;
			}
		}

		/// <summary>
		/// Attributes are checked in a fixed order, and the style attribute is handled last, so its
		/// commands are queued after those from the presentational attributes.
		/// </summary>
		private static void AddStyleCommandByTagAndAttribute(string tag, IDictionary<string, string> attributes, HtmlReaderStyleContext context)
		{
			string attributeValue;
			if (attributes.TryGetValue("border", out attributeValue))
			{
				double dimension;
				// Any number parses here, including 0, so border="0" still adds thin borders; a
				// non-numeric value such as "yes" adds no border commands.
				if (double.TryParse(attributeValue.Trim(), NumberStyles.Number, CultureInfo.InvariantCulture, out dimension))
				{
					SpreadsheetColor color = SpreadsheetColor.FromName(ColorName.Black);
					string bordercolorattribute;
					// A failed TryParseColor leaves color as the empty color, so it is reset to
					// black; a missing bordercolor keeps the black default set just above.
					if (attributes.TryGetValue("bordercolor", out bordercolorattribute) && !TryParseColor(bordercolorattribute, out color))
					{
						color = SpreadsheetColor.FromName(ColorName.Black);
					}

					context.AddStyleCommand(HtmlReaderStyleCommandType.BorderBottomStyle, LineStyle.Thin);
					context.AddStyleCommand(HtmlReaderStyleCommandType.BorderLeftStyle, LineStyle.Thin);
					context.AddStyleCommand(HtmlReaderStyleCommandType.BorderRightStyle, LineStyle.Thin);
					context.AddStyleCommand(HtmlReaderStyleCommandType.BorderTopStyle, LineStyle.Thin);
					context.AddStyleCommand(HtmlReaderStyleCommandType.BorderBottomColor, color);
					context.AddStyleCommand(HtmlReaderStyleCommandType.BorderLeftColor, color);
					context.AddStyleCommand(HtmlReaderStyleCommandType.BorderRightColor, color);
					context.AddStyleCommand(HtmlReaderStyleCommandType.BorderTopColor, color);
				}
			}

			if (attributes.TryGetValue("height", out attributeValue))
			{
				// Image sizes are kept in pixels and added even when zero, while cell or row
				// heights are converted to twips and dropped unless positive.
				if (tag == "img")
				{
					context.AddStyleCommand(HtmlReaderStyleCommandType.ImageHeight, GetSize(attributeValue, LengthUnit.Pixel));
				}
				else
				{
					int height = GetSize(attributeValue, LengthUnit.Twip);
					if (height > 0)
					{
						context.AddStyleCommand(HtmlReaderStyleCommandType.Height, height);
					}
				}
			}

			if (attributes.TryGetValue("bgcolor", out attributeValue))
			{
				SpreadsheetColor color = ParseAttributeColor(attributeValue);
				if (!color.IsEmpty)
				{
					context.AddStyleCommand(HtmlReaderStyleCommandType.BackgroundColor, color);
				}
			}

			if (attributes.TryGetValue("align", out attributeValue))
			{
				ParseAlignAttribute(context, attributeValue);
			}

			if (attributes.TryGetValue("valign", out attributeValue))
			{
				ParseVerticalAlignAttribute(context, attributeValue);
			}

			if (attributes.TryGetValue("width", out attributeValue))
			{
				if (tag == "img")
				{
					context.AddStyleCommand(HtmlReaderStyleCommandType.ImageWidth, GetSize(attributeValue, LengthUnit.Pixel));
				}
				else
				{
					// Non-image widths use the 256th-of-a-zero-character unit; e.g. a bare "0"
					// converts to 0 and is skipped.
					int width = GetSize(attributeValue, LengthUnit.ZeroCharacterWidth256thPart);
					if (width > 0)
					{
						context.AddStyleCommand(HtmlReaderStyleCommandType.Width, width);
					}
				}
			}

			// For basefont the parsed integer is added as is, without the 1–7 mapping that font
			// size uses.
			if (tag == "basefont" && attributes.TryGetValue("size", out attributeValue))
			{
				int fontSize;
				if (int.TryParse(attributeValue.Trim(), NumberStyles.Number, CultureInfo.InvariantCulture, out fontSize))
				{
					context.AddStyleCommand(HtmlReaderStyleCommandType.Size, fontSize);
				}
			}

			if (tag == "font")
			{
				ParseFontAttributes(attributes, context);
			}

			if (attributes.TryGetValue("style", out attributeValue))
			{
				ParseStyleAttribute(tag, context, attributeValue);
			}
		}

		/// <summary>
		/// Handles the size, color and face attributes of a font element, each independently. An
		/// unparsable size or color adds nothing for that attribute.
		/// </summary>
		private static void ParseFontAttributes(IDictionary<string, string> attributes, HtmlReaderStyleContext context)
		{
			string attributeValue;
			int fontSize;
			if (attributes.TryGetValue("size", out attributeValue) && int.TryParse(attributeValue.Trim(), NumberStyles.Number, CultureInfo.InvariantCulture, out fontSize))
			{
				double size;
				// Maps the 1–7 HTML font scale to points; 3 and any value outside 1–7 fall to the
				// default of 12. E.g. size="5" gives 18 points, which becomes 360 twips at 20
				// twips per point.
				switch (fontSize)
				{
					case 1:
						size = 8;
						break;

					case 2:
						size = 10;
						break;

					case 4:
						size = 14;
						break;

					case 5:
						size = 18;
						break;

					case 6:
						size = 24;
						break;

					case 7:
						size = 35;
						break;

					default:
						size = 12;
						break;
				}

				context.AddStyleCommand(HtmlReaderStyleCommandType.Size, (int) LengthUnitConverter.Convert(size, LengthUnit.Point, LengthUnit.Twip));
			}

			if (attributes.TryGetValue("color", out attributeValue))
			{
				SpreadsheetColor color = ParseAttributeColor(attributeValue);
				if (!color.IsEmpty)
				{
					context.AddStyleCommand(HtmlReaderStyleCommandType.Color, color);
				}
			}

			if (attributes.TryGetValue("face", out attributeValue) && !string.IsNullOrEmpty(attributeValue))
			{
				// Only the first entry of a comma-separated family list is used, untrimmed;
				// "Arial, sans-serif" gives "Arial".
				context.AddStyleCommand(HtmlReaderStyleCommandType.FontName, attributeValue.Split(',')[0]);
			}
		}

		/// <summary>
		/// Splits an inline style into declarations on ';' and each declaration on its first ':'.
		/// For example, "Color: Red; font-weight:bold" yields ("color", "Red") and ("font-weight",
		/// "bold"). Property names are trimmed and lowercased, values only trimmed, and a
		/// declaration without ':' passes a null value.
		/// </summary>
		private static void ParseStyleAttribute(string tag, HtmlReaderStyleContext context, string attributeValue)
		{
			string[] attributes = attributeValue.Split(';');
			foreach (string value in attributes)
			{
				if (string.IsNullOrEmpty(value))
				{
					continue;
				}

				string property = (value.IndexOf(':') > -1 ? value.Substring(0, value.IndexOf(':')).Trim() : value.Trim()).ToLowerInvariant();
				string propertyValue = value.IndexOf(':') > -1 ? value.Substring(value.IndexOf(':') + 1).Trim() : null;

				ParseStyleAttribute(tag, context, property, propertyValue);
			}
		}

		/// <summary>
		/// Dispatches one CSS declaration by property name to the matching command. Unknown
		/// properties are ignored, and value comparisons such as "italic" or "bold" are exact and
		/// case-sensitive.
		/// </summary>
		private static void ParseStyleAttribute(string tag, HtmlReaderStyleContext context, string property, string propertyValue)
		{
			switch (property)
			{
				case "border":
					LineStyle? borderStyle;
					SpreadsheetColor? borderColor;
					// Shorthand border applies the same parsed style and color to all four sides;
					// a part that could not be parsed simply adds no command for it.
					ParseBorderStyle(propertyValue, out borderStyle, out borderColor);

					AddBorderCommands(context, borderStyle, borderColor, HtmlReaderStyleCommandType.BorderLeftStyle, HtmlReaderStyleCommandType.BorderLeftColor);
					AddBorderCommands(context, borderStyle, borderColor, HtmlReaderStyleCommandType.BorderTopStyle, HtmlReaderStyleCommandType.BorderTopColor);
					AddBorderCommands(context, borderStyle, borderColor, HtmlReaderStyleCommandType.BorderRightStyle, HtmlReaderStyleCommandType.BorderRightColor);
					AddBorderCommands(context, borderStyle, borderColor, HtmlReaderStyleCommandType.BorderBottomStyle, HtmlReaderStyleCommandType.BorderBottomColor);
					break;

				case "background-color":
					{
						SpreadsheetColor color = ParseAttributeColor(propertyValue);
						if (!color.IsEmpty)
						{
							context.AddStyleCommand(HtmlReaderStyleCommandType.BackgroundColor, color);
						}

						break;
					}

				case "border-bottom":
					// Side shorthands use the substring-based parser, so e.g. "1px dashed red"
					// gives Dashed, and the color comes from the whole value unless it contains
					// the marker handled in ParseBorderBorderColor.
					context.AddStyleCommand(HtmlReaderStyleCommandType.BorderBottomStyle, ParseBorderLineStyle(propertyValue));
					context.AddStyleCommand(HtmlReaderStyleCommandType.BorderBottomColor, ParseBorderBorderColor(propertyValue));
					break;

				case "border-bottom-color":
					// Unlike background-color, the per-side color commands are added even when the
					// value parses to the empty color.
					context.AddStyleCommand(HtmlReaderStyleCommandType.BorderBottomColor, ParseAttributeColor(propertyValue));
					break;

				case "border-bottom-style":
					context.AddStyleCommand(HtmlReaderStyleCommandType.BorderBottomStyle, ParseBorderLineStyleValue(propertyValue));
					break;

				case "border-color":
					ParseBorderColorStyle(context, propertyValue);
					break;

				case "border-left":
					context.AddStyleCommand(HtmlReaderStyleCommandType.BorderLeftStyle, ParseBorderLineStyle(propertyValue));
					context.AddStyleCommand(HtmlReaderStyleCommandType.BorderLeftColor, ParseBorderBorderColor(propertyValue));
					break;

				case "border-left-color":
					context.AddStyleCommand(HtmlReaderStyleCommandType.BorderLeftColor, ParseAttributeColor(propertyValue));
					break;

				case "border-left-style":
					context.AddStyleCommand(HtmlReaderStyleCommandType.BorderLeftStyle, ParseBorderLineStyleValue(propertyValue));
					break;

				case "border-right":
					context.AddStyleCommand(HtmlReaderStyleCommandType.BorderRightStyle, ParseBorderLineStyle(propertyValue));
					context.AddStyleCommand(HtmlReaderStyleCommandType.BorderRightColor, ParseBorderBorderColor(propertyValue));
					break;

				case "border-right-color":
					context.AddStyleCommand(HtmlReaderStyleCommandType.BorderRightColor, ParseAttributeColor(propertyValue));
					break;

				case "border-right-style":
					context.AddStyleCommand(HtmlReaderStyleCommandType.BorderRightStyle, ParseBorderLineStyleValue(propertyValue));
					break;

				case "border-style":
					// Parsed once per side; an unrecognized keyword gives LineStyle.None on all
					// four sides.
					context.AddStyleCommand(HtmlReaderStyleCommandType.BorderBottomStyle, ParseBorderLineStyleValue(propertyValue));
					context.AddStyleCommand(HtmlReaderStyleCommandType.BorderLeftStyle, ParseBorderLineStyleValue(propertyValue));
					context.AddStyleCommand(HtmlReaderStyleCommandType.BorderRightStyle, ParseBorderLineStyleValue(propertyValue));
					context.AddStyleCommand(HtmlReaderStyleCommandType.BorderTopStyle, ParseBorderLineStyleValue(propertyValue));
					break;

				case "border-top":
					context.AddStyleCommand(HtmlReaderStyleCommandType.BorderTopStyle, ParseBorderLineStyle(propertyValue));
					context.AddStyleCommand(HtmlReaderStyleCommandType.BorderTopColor, ParseBorderBorderColor(propertyValue));
					break;

				case "border-top-color":
					context.AddStyleCommand(HtmlReaderStyleCommandType.BorderTopColor, ParseAttributeColor(propertyValue));
					break;

				case "border-top-style":
					context.AddStyleCommand(HtmlReaderStyleCommandType.BorderTopStyle, ParseBorderLineStyleValue(propertyValue));
					break;

				case "color":
					context.AddStyleCommand(HtmlReaderStyleCommandType.Color, ParseAttributeColor(propertyValue));
					break;

				case "font-family":
					if (!string.IsNullOrEmpty(propertyValue))
					{
						context.AddStyleCommand(HtmlReaderStyleCommandType.FontName, propertyValue.Split(',')[0]);
					}

					break;

				case "font-size":
					{
						// Uses the default twip target, so "12pt" adds 240 and "0px" or an
						// unparsable value adds nothing.
						int size = GetSize(propertyValue);
						if (size > 0)
						{
							context.AddStyleCommand(HtmlReaderStyleCommandType.Size, size);
						}
					}
					break;

				case "font-style":
					if (propertyValue == "italic")
					{
						context.AddStyleCommand(HtmlReaderStyleCommandType.Italic);
					}
					break;

				case "font-weight":
					{
						int weight;
						// Accepts "bold" or a numeric weight of at least 700; "600" or "bolder"
						// adds nothing.
						if (propertyValue == "bold" || (int.TryParse(propertyValue, out weight) && weight >= 700))
						{
							context.AddStyleCommand(HtmlReaderStyleCommandType.Bold);
						}

						break;
					}

				case "height":
					if (tag == "img")
					{
						context.AddStyleCommand(HtmlReaderStyleCommandType.ImageHeight, GetSize(propertyValue, LengthUnit.Pixel));
					}
					else
					{
						int height = GetSize(propertyValue, LengthUnit.Twip);
						if (height > 0)
						{
							context.AddStyleCommand(HtmlReaderStyleCommandType.Height, height);
						}
					}

					break;

				case "padding-left":
					{
						// Padding stays in pixels; a pt value is converted to pixels first, and
						// zero or negative results are skipped.
						int size = GetSize(propertyValue, LengthUnit.Pixel);
						if (size > 0)
						{
							context.AddStyleCommand(HtmlReaderStyleCommandType.PaddingLeft, size);
						}
					}
					break;

				case "padding-right":
					{
						int size = GetSize(propertyValue, LengthUnit.Pixel);
						if (size > 0)
						{
							context.AddStyleCommand(HtmlReaderStyleCommandType.PaddingRight, size);
						}
					}
					break;

				case "text-align":
					ParseAlignAttribute(context, propertyValue);
					break;

				case "text-decoration":
					if (propertyValue == "line-through")
					{
						context.AddStyleCommand(HtmlReaderStyleCommandType.Strikethrough);
					}
					else if (propertyValue == "underline")
					{
						context.AddStyleCommand(HtmlReaderStyleCommandType.Underline);
					}
					break;

				case "vertical-align":
					// "super" and "sub" add a script command, and the same value then also passes
					// through ParseVerticalAlignAttribute, which gives Center for them.
					switch (propertyValue)
					{
						case "super":
							context.AddStyleCommand(HtmlReaderStyleCommandType.Superscript);
							break;

						case "sub":
							context.AddStyleCommand(HtmlReaderStyleCommandType.Subscript);
							break;
					}

					ParseVerticalAlignAttribute(context, propertyValue);
					break;

				case "width":
					if (tag == "img")
					{
						context.AddStyleCommand(HtmlReaderStyleCommandType.ImageWidth, GetSize(propertyValue, LengthUnit.Pixel));
					}
					else
					{
						int width = GetSize(propertyValue, LengthUnit.ZeroCharacterWidth256thPart);
						if (width > 0)
						{
							context.AddStyleCommand(HtmlReaderStyleCommandType.Width, width);
						}
					}

					break;

				case "white-space":
					if (propertyValue == "normal")
					{
						// Wrap text.
						context.AddStyleCommand(HtmlReaderStyleCommandType.WrapText);
					}

					break;
			}
		}

		/// <summary>
		/// Splits into at most three space-separated parts, so any text after the second space
		/// stays in the third part. Each part is tried first as a line style until one matches; a
		/// part that is not a style is then tried as a color until one parses. E.g. "solid red"
		/// gives Thin and the parsed red, and "red" alone leaves the style null.
		/// </summary>
		private static void ParseBorderStyle(string propertyValue, out LineStyle? borderStyle, out SpreadsheetColor? borderColor)
		{
			borderStyle = null;
			borderColor = null;

			string[] borderSettings = propertyValue.Split(spaceCharArray, 3, StringSplitOptions.RemoveEmptyEntries);
			if (borderSettings == null || borderSettings.Length == 0)
			{
				return;
			}

			bool isStyleParsed = false;
			bool isColorParsed = false;
			foreach (string setting in borderSettings)
			{
				if (!isStyleParsed)
				{
					LineStyle lineStyle;
					isStyleParsed = TryParseBorderLineStyle(setting, out lineStyle);
					if (isStyleParsed)
					{
						borderStyle = lineStyle;
						continue;
					}
				}

				if (!isColorParsed)
				{
					SpreadsheetColor color;
					isColorParsed = TryParseColor(setting, out color);
					if (isColorParsed)
					{
						borderColor = color;
					}
				}
			}
		}

		/// <summary>
		/// Adds a side's style and color commands only for the parts that ParseBorderStyle actually
		/// found.
		/// </summary>
		private static void AddBorderCommands(HtmlReaderStyleContext context, LineStyle? borderStyle, SpreadsheetColor? borderColor, HtmlReaderStyleCommandType styleCommandType, HtmlReaderStyleCommandType colorCommandType)
		{
			if (borderStyle.HasValue)
			{
				context.AddStyleCommand(styleCommandType, borderStyle.Value);
			}

			if (borderColor.HasValue)
			{
				context.AddStyleCommand(colorCommandType, borderColor.Value);
			}
		}

		/// <summary>
		/// Follows the CSS one-to-four value shorthand: one value sets all sides, two set
		/// top/bottom then left/right, three set top, left/right, bottom, and four go clockwise
		/// from top. Any other count sets every side to null, which ParseAttributeColor turns into
		/// the empty color, and all four commands are still added.
		/// </summary>
		private static void ParseBorderColorStyle(HtmlReaderStyleContext context, string propertyValue)
		{
			string[] borderColorSettings = propertyValue.Split(spaceCharArray, StringSplitOptions.RemoveEmptyEntries);

			string top, right, bottom, left;
			switch (borderColorSettings.Length)
			{
				case 1:
					left = bottom = right = top = borderColorSettings[0];
					break;

				case 2:
					top = bottom = borderColorSettings[0];
					left = right = borderColorSettings[1];
					break;

				case 3:
					top = borderColorSettings[0];
					left = right = borderColorSettings[1];
					bottom = borderColorSettings[2];
					break;

				case 4:
					top = borderColorSettings[0];
					right = borderColorSettings[1];
					bottom = borderColorSettings[2];
					left = borderColorSettings[3];
					break;

				default:
					left = top = right = bottom = null;
					break;
			}

			context.AddStyleCommand(HtmlReaderStyleCommandType.BorderTopColor, ParseAttributeColor(top));
			context.AddStyleCommand(HtmlReaderStyleCommandType.BorderRightColor, ParseAttributeColor(right));
			context.AddStyleCommand(HtmlReaderStyleCommandType.BorderBottomColor, ParseAttributeColor(bottom));
			context.AddStyleCommand(HtmlReaderStyleCommandType.BorderLeftColor, ParseAttributeColor(left));
		}

		/// <summary>
		/// Returns the empty color for null or empty input. When the value contains the marker
		/// string, only the last space-separated token is parsed as the color; otherwise the whole
		/// value is.
		/// </summary>
		private static SpreadsheetColor ParseBorderBorderColor(string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				return SpreadsheetColor.FromName(ColorName.Empty);
			}

			string[] colorValues;
			string colorValue;
			if (!value.Contains("-gemhtml-docx-image:") || (colorValues = value.Split(new char[]{' '})).Length == 0)
			{
				colorValue = value;
			}
			else
			{
				colorValue = colorValues[colorValues.Length - 1];
			}
			return ParseAttributeColor(colorValue);
		}

		/// <summary>
		/// Matches keywords by substring anywhere in the value, checked in a fixed order, so
		/// "medium dashed" gives MediumDashed and a value naming both dashed and double gives a
		/// dashed style. Any value with no listed keyword, such as "1px solid", gives Thin.
		/// </summary>
		private static LineStyle ParseBorderLineStyle(string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				return LineStyle.None;
			}

			if (value.Contains("dashed"))
			{
				if (!value.Contains("medium"))
				{
					return LineStyle.Dashed;
				}
				else
				{
					return LineStyle.MediumDashed;
				}
			}
			else if (value.Contains("dotted"))
			{
				if (!value.Contains("medium"))
				{
					return LineStyle.Dotted;
				}
				else
				{
					return LineStyle.MediumDashDotDot;
				}
			}
			else if (value.Contains("double"))
			{
				return LineStyle.DoubleLine;
			}
			else if (value.Contains("groove") || value.Contains("ridge"))
			{
				return LineStyle.None;
			}
			else if (value.Contains("medium"))
			{
				return LineStyle.Medium;
			}
			else if (value.Contains("outset"))
			{
				return LineStyle.Thick;
			}
			else
			{
				return LineStyle.Thin;
			}
		}

		private static LineStyle ParseBorderLineStyleValue(string value)
		{
			LineStyle res;
			// Unrecognized keywords become LineStyle.None rather than failing.
			return TryParseBorderLineStyle(value, out res) ? res : LineStyle.None;
		}

		/// <summary>
		/// Requires the whole value to equal one keyword exactly, unlike the substring matching in
		/// ParseBorderLineStyle; "solid", "ridge" and "outset" all give Thin.
		/// </summary>
		private static bool TryParseBorderLineStyle(string value, out LineStyle res)
		{
			switch (value)
			{
				case "border":
				case "solid":
				case "ridge":
				case "outset":
					res = LineStyle.Thin;
					return true;

				case "dashed":
					res = LineStyle.Dashed;
					return true;

				case "double":
					res = LineStyle.DoubleLine;
					return true;

				case "dotted":
					res = LineStyle.Dotted;
					return true;

				default:
					res = LineStyle.None;
					return false;
			}
		}

		/// <summary>
		/// The unit suffix is detected with an ordinal, case-sensitive check, "pt" before "px", and
		/// a value with neither suffix is read as pixels. A number that fails to parse becomes 0
		/// before conversion. For example, "12pt" with the default Twip target gives 240, and "abc"
		/// gives 0. The converted value is truncated to an int, not rounded.
		/// </summary>
		public static int GetSize(string value, LengthUnit targetUnit = LengthUnit.Twip)
		{
			double doubleValue;

			if (value.EndsWith("pt", StringComparison.Ordinal))
			{
				double v = double.TryParse(value.Substring(0, value.IndexOf("pt", StringComparison.Ordinal)).Trim(),
					NumberStyles.Number, CultureInfo.InvariantCulture, out doubleValue) ? doubleValue : 0;
				return (int) LengthUnitConverter.Convert(v, LengthUnit.Point, targetUnit);
			}

			if (value.EndsWith("px", StringComparison.Ordinal))
			{
				double v = double.TryParse(value.Substring(0, value.IndexOf("px", StringComparison.Ordinal)).Trim(),
					NumberStyles.Number, CultureInfo.InvariantCulture, out doubleValue) ? doubleValue : 0;
				return (int) LengthUnitConverter.Convert(v, LengthUnit.Pixel, targetUnit);
			}

			return (int) LengthUnitConverter.Convert(double.TryParse(value.Trim(), NumberStyles.Number, CultureInfo.InvariantCulture, out doubleValue) ? doubleValue : 0, LengthUnit.Pixel, targetUnit);
		}

		private static void ParseVerticalAlignAttribute(HtmlReaderStyleContext context, string attributeValue)
		{
			// Only exact "bottom" and "top" are recognized; every other value, including "middle"
			// and "baseline", gives Center.
			switch (attributeValue)
			{
				case "bottom":
					context.AddStyleCommand(HtmlReaderStyleCommandType.VerticalAlignment, VerticalAlignmentStyle.Bottom);
					break;

				case "top":
					context.AddStyleCommand(HtmlReaderStyleCommandType.VerticalAlignment, VerticalAlignmentStyle.Top);
					break;

				default:
					context.AddStyleCommand(HtmlReaderStyleCommandType.VerticalAlignment, VerticalAlignmentStyle.Center);
					break;
			}
		}

		private static void ParseAlignAttribute(HtmlReaderStyleContext context, string attributeValue)
		{
			// Every unrecognized value, including "left" and different letter case, gives Left
			// alignment.
			switch (attributeValue)
			{
				case "right":
					context.AddStyleCommand(HtmlReaderStyleCommandType.Alignment, HorizontalAlignmentStyle.Right);
					break;

				case "center":
					context.AddStyleCommand(HtmlReaderStyleCommandType.Alignment, HorizontalAlignmentStyle.Center);
					break;

				case "justify":
					context.AddStyleCommand(HtmlReaderStyleCommandType.Alignment, HorizontalAlignmentStyle.Justify);
					break;

				default:
					context.AddStyleCommand(HtmlReaderStyleCommandType.Alignment, HorizontalAlignmentStyle.Left);
					break;
			}
		}

		/// <summary>
		/// Returns null both for a missing key and for a null dictionary, so callers cannot tell
		/// these cases apart.
		/// </summary>
		public static string TryGetAttributeValue(IDictionary<string, string> attributes, string name)
		{
			string value;
			if (attributes == null || !attributes.TryGetValue(name, out value))
			{
				return null;
			}

			return value;
		}

		/// <summary>
		/// Maps a failed parse to the empty color, which callers test with IsEmpty.
		/// </summary>
		private static SpreadsheetColor ParseAttributeColor(string value)
		{
			SpreadsheetColor color;
			return TryParseColor(value, out color) ? color : SpreadsheetColor.FromName(ColorName.Empty);
		}

		/// <summary>
		/// Handles "rgb(r,g,b)" directly and passes everything else to SpreadsheetColor.ParseHtml,
		/// turning any exception it throws into a false result. For example, "rgb(255, 0, 0)"
		/// splits into three parts, byte.TryParse accepts the surrounding spaces, and the result is
		/// that RGB color. "rgb(300,0,0)" or a four-part rgba value fails and falls through to the
		/// final empty result.
		/// </summary>
		private static bool TryParseColor(string value, out SpreadsheetColor color)
		{
			if (string.IsNullOrEmpty(value))
			{
				color = SpreadsheetColor.FromName(ColorName.Empty);
				return false;
			}

			value = value.Trim();
			// Both parentheses must be present; an "rgb" value without them goes to the ParseHtml
			// branch instead.
			if (value.StartsWith("rgb", StringComparison.OrdinalIgnoreCase) && value.IndexOf('(') > 0 && value.IndexOf(')') > 0)
			{
				value = value.Substring(value.IndexOf('(') + 1, value.IndexOf(')') - value.IndexOf('(') - 1);
				string[] rgb = value.Split(',');
				byte red, green, blue;
				if (rgb.Length == 3 && byte.TryParse(rgb[0], out red) && byte.TryParse(rgb[1], out green) && byte.TryParse(rgb[2], out blue))
				{
					color = SpreadsheetColor.FromArgb(red, green, blue);
					return true;
				}
			}
			else
			{
				try
				{
					color = SpreadsheetColor.ParseHtml(value);
					return true;
				}
				catch (Exception)
				{
					color = SpreadsheetColor.FromName(ColorName.Empty);
					return false;
				}
			}

			color = SpreadsheetColor.FromName(ColorName.Empty);
			return false;
		}
	}
}

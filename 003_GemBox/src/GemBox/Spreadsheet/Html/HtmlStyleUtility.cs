/*
 * Turns spreadsheet cell styles, fonts and text-box run formats into inline CSS declaration
 * strings for HTML output. The main cell overload resolves background fill, horizontal and
 * vertical alignment, indent and gridline padding. Unless the style is the workbook's Normal
 * style, it drops every value equal to Normal's, so only differences are written, and only then
 * adds borders. Font declarations go through AppendFont, which diffs against a default font the
 * same way. The out widthAdjustment reports the extra horizontal pixels that indent padding and
 * gridlines add.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Text;
using GemBox.OpenXml.Xml.Drawing;

namespace GemBox.Spreadsheet.Html
{
	internal static class HtmlStyleUtility
	{
		/// <summary>
		/// Uses the Normal style itself with left number alignment, no number color, no gridlines
		/// and left-to-right layout. Because the style is Normal, nothing is diffed away and no
		/// borders are written.
		/// </summary>
		public static string GetStyleString(ExcelFile workbook)
		{
			return GetStyleString(
				style: workbook.Styles.Normal,
				workbook,
				numberAlignment: NumberFormatParser.NumberFormatAlignment.Left,
				numberColor: null,
				printGridlines: false,
				rtl: false,
				out _);
		}

		public static string GetStyleString(
			ExcelCell cell,
			CellStyle style,
			NumberFormatParser.NumberFormatAlignment numberAlignment,
			SpreadsheetColor? numberColor,
			bool rtl,
			out int widthAdjustment)
		{
			// The cell's Parent.Parent supplies the workbook, and the gridline flag comes from
			// cell.Parent's print options.
			return GetStyleString(style, cell.Parent.Parent, numberAlignment, numberColor, cell.Parent.PrintOptions.PrintGridlines, rtl, out widthAdjustment);
		}

		public static string GetStyleString(CellStyle style, ExcelFile workbook, NumberFormatParser.NumberFormatAlignment numberAlignment, SpreadsheetColor? numberColor, bool printGridlines, bool rtl, out int widthAdjustment)
		{
			var normalStyle = workbook.Styles.Normal;
			var style_sb = new StringBuilder();

			// A forced background always uses the pattern background color. Otherwise a solid fill
			// uses its foreground color, any other pattern uses its background color, and no
			// pattern gives no color.
			var shouldBackgroundColorBeForced = Styles.StyleHelper.ShouldBackgroundColorBeForced(style);
			var fillPattern = style.FillPattern;
			SpreadsheetColor? backgroundColor;
			if (shouldBackgroundColorBeForced)
				backgroundColor = fillPattern.PatternBackgroundColor;
			else
				if (fillPattern.PatternStyle != FillPatternStyle.None)
					backgroundColor = fillPattern.PatternStyle == FillPatternStyle.Solid ? fillPattern.PatternForegroundColor : fillPattern.PatternBackgroundColor;
				else
					backgroundColor = null;

			var indent = style.Indent;
			var paddingLeft = 0;
			var paddingRight = 0;

			// General falls back to the alignment implied by the number format, e.g. Right gives
			// Right. This resolved value is kept for indent padding even if horizontalAlignment_
			// is cleared below.
			var horizontalAlignment = style.HorizontalAlignment != HorizontalAlignmentStyle.General ? style.HorizontalAlignment :
				NumberFormatAlignmentToHorizontalAlignment(numberAlignment);
			HorizontalAlignmentStyle? horizontalAlignment_ = horizontalAlignment;
			VerticalAlignmentStyle? verticalAlignment = style.VerticalAlignment;
			// Normal is written in full; any other style is diffed against Normal so that values
			// it shares with Normal are omitted.
			if (!ReferenceEquals(style, normalStyle))
			{
				var normalFillPattern = normalStyle.FillPattern;
				SpreadsheetColor? normalBackgroundColor;
				if (normalFillPattern.PatternStyle != FillPatternStyle.None)
					normalBackgroundColor = normalFillPattern.PatternStyle == FillPatternStyle.Solid ? normalFillPattern.PatternForegroundColor : normalFillPattern.PatternBackgroundColor;
				else
					normalBackgroundColor = null;
				if (backgroundColor == normalBackgroundColor)
					backgroundColor = null;

				// Left counts as equal to Normal's General, because
				// HorizontalAlignmentToStyleString renders General as "left" anyway.
				if (horizontalAlignment_ == normalStyle.HorizontalAlignment || (horizontalAlignment_ == HorizontalAlignmentStyle.Left && normalStyle.HorizontalAlignment == HorizontalAlignmentStyle.General))
					horizontalAlignment_ = null;

				if (verticalAlignment == normalStyle.VerticalAlignment)
					verticalAlignment = null;

				AppendBorders(style_sb, style.Borders, rtl);
			}

			// An empty color is skipped; other colors are written as six hex digits after '#'.
			if (backgroundColor != null && !backgroundColor.Value.IsEmpty)
				style_sb.Append("background-color:#").Append(backgroundColor.Value.ToHexString(6)).Append(";");

			AppendFont(style_sb, style.Font, normalStyle.Font, numberColor, false);

			if (horizontalAlignment_ != null)
				style_sb.Append("text-align:").Append(HorizontalAlignmentToStyleString(horizontalAlignment_.Value)).Append(";");
			if (verticalAlignment != null)
				style_sb.Append("vertical-align:").Append(VerticalAlignmentToStyleString(verticalAlignment.Value)).Append(";");

			// Indent turns into padding only for resolved Left or Right alignment; Center and
			// Justify ignore it.
			if (indent != 0)
			{
				if (horizontalAlignment == HorizontalAlignmentStyle.Left)
					paddingLeft = GetPadding(workbook, indent);
				else if (horizontalAlignment == HorizontalAlignmentStyle.Right)
					paddingRight = GetPadding(workbook, indent);
			}

			// Gridlines add 2px padding on each side but grow widthAdjustment by 3*2=6. For
			// example, left indent padding 10 gives paddingLeft 12, paddingRight 2 and
			// widthAdjustment 16.
			widthAdjustment = paddingLeft + paddingRight;

			if (printGridlines)
			{
				const int borderWidth = 2;
				paddingLeft += borderWidth;
				paddingRight += borderWidth;
				widthAdjustment += 3 * borderWidth;
			}

			if (paddingLeft != 0)
				style_sb.AppendFormat("padding-left:{0}px;", paddingLeft);
			if (paddingRight != 0)
				style_sb.AppendFormat("padding-right:{0}px;", paddingRight);

			return style_sb.ToString();
		}

		/// <summary>
		/// Meant for inline elements: diffs against defaultFont and enables the script-position
		/// rules in AppendFont.
		/// </summary>
		public static string GetStyleString(ExcelFont font, ExcelFont defaultFont)
		{
			var sb = new StringBuilder();
			AppendFont(sb, font, defaultFont, null, true);
			return sb.ToString();
		}

		/// <summary>
		/// Each indent level is three workbook space widths, e.g. indent 2 gives six space widths,
		/// converted to pixels.
		/// </summary>
		private static int GetPadding(ExcelFile workbook, int indent)
		{
			return LengthUnitConverter.ConvertToPixel(workbook.SpaceWidth * 3 * indent, LengthUnit.DevicePixel);
		}

		private static void AppendFont(StringBuilder sb, ExcelFont font, ExcelFont defaultFont, SpreadsheetColor? numberColor, bool inlineElement)
		{
			ScriptPosition scriptPosition = font.ScriptPosition;
			// A number-format color, when given, overrides the font's own color.
			SpreadsheetColor? color = numberColor ?? font.Color;
			string fontName = font.Name;
			int? fontSize = font.Size;
			int? fontWeight = font.Weight;
			bool? fontItalic = font.Italic;
			bool? fontStrikeout = font.Strikeout;
			bool? fontUnderline = font.UnderlineStyle != UnderlineStyle.None;

			// Only when font is a different object from defaultFont is each property equal to the
			// default's nulled out, and script position reset to Normal. Passing the default font
			// itself writes every property.
			if (!ReferenceEquals(font, defaultFont))
			{
				if (color == defaultFont.Color)
					color = null;

				if (fontName == defaultFont.Name)
					fontName = null;

				if (fontSize == defaultFont.Size)
					fontSize = null;

				if (fontWeight == defaultFont.Weight)
					fontWeight = null;

				if (fontItalic == defaultFont.Italic)
					fontItalic = null;

				if (fontStrikeout == defaultFont.Strikeout)
					fontStrikeout = null;

				if (fontUnderline == (defaultFont.UnderlineStyle != UnderlineStyle.None))
					fontUnderline = null;

				if (scriptPosition == defaultFont.ScriptPosition)
					scriptPosition = ScriptPosition.Normal;
			}

			if (color != null)
				sb.Append("color:#").Append(color.Value.ToHexString(6)).Append(";");

			if (fontName != null)
				sb.Append("font-family:").Append(fontName).Append(";");

			// Size is held in twips and is converted to pixels, then rounded by Convert.ToInt32.
			// An unchanged size with sub- or superscript in inline mode becomes "smaller" instead.
			if (fontSize != null)
				sb.Append("font-size:").Append(Convert.ToInt32(LengthUnitConverter.Convert(fontSize.Value, LengthUnit.Twip, LengthUnit.Pixel))).Append("px;");
			else if (inlineElement && scriptPosition != ScriptPosition.Normal)
				sb.Append("font-size: smaller;");

			if (fontWeight != null)
				sb.Append("font-weight:").Append(fontWeight.Value).Append(";");

			if (fontItalic != null)
				if (fontItalic == true)
					sb.Append("font-style:italic;");
				else
					sb.Append("font-style:normal;");

			// At most one decoration is written, and strikeout wins when both are true. A false
			// value alone writes nothing, so "not underlined" is never emitted explicitly.
			if (fontStrikeout != null || fontUnderline != null)
				if (fontStrikeout == true)
					sb.Append("text-decoration:line-through;");
				else if (fontUnderline == true)
					sb.Append("text-decoration:underline;");

			// Script position is written only in inline mode; in cell styles vertical-align
			// already carries the cell's vertical alignment.
			if (inlineElement)
				if (scriptPosition == ScriptPosition.Superscript)
					sb.Append("vertical-align: super;");
				else if (scriptPosition == ScriptPosition.Subscript)
					sb.Append("vertical-align: sub;");
		}

		private static void AppendBorders(StringBuilder sb, CellBorders borders, bool rtl)
		{
			// Indices 0 to 3 are cast to IndividualBorder, so the first four enum values are the
			// edges written.
			for (int i = 0; i < 4; i++)
			{
				var borderId = (IndividualBorder)i;
				var border = borders[borderId];
				var lineStyle = border.LineStyle;
				if (lineStyle != LineStyle.None)
				{
					string borderIdStr;
					// In right-to-left layout left and right are swapped so borders follow the
					// mirrored table. Other edges use the lowercased enum name, e.g. Top gives
					// "top".
					if (rtl && borderId == IndividualBorder.Left)
						borderIdStr = "right";
					else if (rtl && borderId == IndividualBorder.Right)
						borderIdStr = "left";
					else
						borderIdStr = borderId.ToString().ToLowerInvariant();

					sb.Append("border-").Append(borderIdStr).Append(":");
					sb.Append(LineStyleToStyleString(lineStyle));
					sb.Append(" #").Append(border.LineColor.ToHexString(6));
					sb.Append(";");
				}
			}
		}

		/// <summary>
		/// Any alignment other than Center or Right, including unknown values, becomes Left.
		/// </summary>
		private static HorizontalAlignmentStyle NumberFormatAlignmentToHorizontalAlignment(NumberFormatParser.NumberFormatAlignment alignment)
		{
			switch (alignment)
			{
				case NumberFormatParser.NumberFormatAlignment.Center:
					return HorizontalAlignmentStyle.Center;
				case NumberFormatParser.NumberFormatAlignment.Right:
					return HorizontalAlignmentStyle.Right;
				default:
				case NumberFormatParser.NumberFormatAlignment.Left:
					return HorizontalAlignmentStyle.Left;
			}
		}

		/// <summary>
		/// General renders as left, and unknown values fall to center.
		/// </summary>
		private static string HorizontalAlignmentToStyleString(HorizontalAlignmentStyle cellHorizontalAlignment)
		{
			switch (cellHorizontalAlignment)
			{
				case HorizontalAlignmentStyle.General:
				case HorizontalAlignmentStyle.Left:
					return "left";
				default:
				case HorizontalAlignmentStyle.Center:
					return "center";
				case HorizontalAlignmentStyle.Right:
					return "right";
				case HorizontalAlignmentStyle.Justify:
					return "justify";
			}
		}

		private static string VerticalAlignmentToStyleString(VerticalAlignmentStyle verticalAlignment)
		{
			switch (verticalAlignment)
			{
				case VerticalAlignmentStyle.Top:
					return "top";
				case VerticalAlignmentStyle.Center:
					return "middle";
				default:
				case VerticalAlignmentStyle.Bottom:
					return "bottom";
			}
		}

		/// <summary>
		/// CSS has only solid, dashed, dotted and double, so dash-dot variants are approximated by
		/// width and pattern. None and unknown styles become "hidden".
		/// </summary>
		private static string LineStyleToStyleString(LineStyle lineStyle)
		{
			switch (lineStyle)
			{
				case LineStyle.Thin:
					return "thin solid";
				case LineStyle.Medium:
					return "medium solid";
				case LineStyle.Dashed:
				case LineStyle.DashDot:
					return "thin dashed";
				case LineStyle.Dotted:
				case LineStyle.DashDotDot:
				case LineStyle.Hair:
					return "thin dotted";
				case LineStyle.Thick:
					return "thick solid";
				case LineStyle.DoubleLine:
					return "medium double";
				case LineStyle.MediumDashed:
				case LineStyle.MediumDashDot:
				case LineStyle.SlantDashDot:
					return "medium dashed";
				case LineStyle.MediumDashDotDot:
					return "medium dotted";
				default:
					return "hidden";
			}
		}

		/// <summary>
		/// Font family and size are always written. The size is in points, formatted with the
		/// invariant culture so the decimal separator is '.'.
		/// </summary>
		public static string GetStyleString(Drawing.TextFormat textFormat)
		{
			var styles = new StringBuilder();

			styles.AppendFormat("font-family:{0};", textFormat.Font);

			styles.AppendFormat(CultureInfo.InvariantCulture, "font-size:{0}pt;", textFormat.Size.To(LengthUnit.Point));

			if (textFormat.Fill is Drawing.SolidFillFormat fill)
			{
				// Masking with 0xffffff drops the alpha byte, leaving the RGB part as six hex
				// digits.
				var colorText = (fill.Color.Argb & 0xffffff).ToString("X6", CultureInfo.InvariantCulture);
				styles.AppendFormat("color:#{0};", colorText);
			}

			if (textFormat.Bold)
				styles.Append("font-weight:bold;");

			if (textFormat.Italic)
				styles.Append("font-style:italic;");

			// Underline and line-through are combined into one declaration. It has no trailing
			// ';', so it must remain the last one appended.
			var textDecoration = "";

			if (textFormat.UnderlineStyle != Drawing.CharacterUnderlineStyle.None)
				textDecoration += "underline";

			if (textFormat.Strikethrough != Drawing.CharacterStrikethrough.None)
				textDecoration += " line-through";

			if (!string.IsNullOrEmpty(textDecoration))
				styles.Append("text-decoration:").Append(textDecoration);

			return styles.ToString();
		}
	}
}

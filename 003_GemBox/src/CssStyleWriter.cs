/*
 * Builds semicolon-separated style-declaration text for spreadsheet cells, fonts and drawing text
 * formats. DefaultCellCss and CellCss both funnel into BuildCellCss, which resolves fill color,
 * alignment and indent, writes borders through AppendBorderCss and fonts through AppendFontCss.
 * For any style other than the workbook's Normal style, values equal to Normal's are dropped so
 * only differences are written. FontDiffCss reuses AppendFontCss in mergeOnly mode against an
 * arbitrary base font, and TextFormatCss handles text formats on its own.
 */
using System;
using System.Globalization;
using System.Text;
using GemBox.Spreadsheet;
using GemBox.Spreadsheet.Drawing;

internal static class CssStyleWriter
{
	/// <summary>
	/// Renders Normal itself, so nothing is suppressed as redundant and no borders are written. A
	/// General alignment resolves to Left here, and the indent width is discarded.
	/// </summary>
	public static string DefaultCellCss(ExcelFile workbook)
	{
		return BuildCellCss(workbook.Styles.Normal, workbook, TextAlignment3.Left, null, printGridlines: false, rightToLeft: false, out var _);
	}

	/// <summary>
	/// Takes the workbook and the gridline print setting from the cell's parents.
	/// </summary>
	public static string CellCss(ExcelCell cell, CellStyle style, TextAlignment3 alignment, SpreadsheetColor? fontColor, bool rightToLeft, out int indentWidth)
	{
		return BuildCellCss(style, cell.Parent.Parent, alignment, fontColor, cell.Parent.PrintOptions.PrintGridlines, rightToLeft, out indentWidth);
	}

	/// <summary>
	/// Output order is borders (non-Normal styles only), fill color, font, horizontal alignment,
	/// vertical alignment, then the two indent values. indentWidth returns the left plus right
	/// indent pixels, with the gridline padding added.
	/// </summary>
	public static string BuildCellCss(CellStyle style, ExcelFile workbook, TextAlignment3 alignment, SpreadsheetColor? fontColor, bool printGridlines, bool rightToLeft, out int indentWidth)
	{
		StringBuilder stringBuilder = new StringBuilder();
		Style normal = workbook.Styles.Normal;
		// When StyleHelper.zxn returns true, the pattern background color is taken as is, whatever
		// the pattern style.
		bool flag = StyleHelper.zxn(style);
		SpreadsheetColor? spreadsheetColor3;
		if (flag)
		{
			spreadsheetColor3 = style.FillPattern.PatternBackgroundColor;
		}
		else
		{
			ExcelFillPattern fillPattern = style.FillPattern;
			SpreadsheetColor? spreadsheetColor;
			// Otherwise a None pattern yields no color, Solid uses the foreground color and any
			// other pattern uses the background color.
			if (fillPattern.PatternStyle != FillPatternStyle.None)
			{
				spreadsheetColor = ((fillPattern.PatternStyle != FillPatternStyle.Solid) ? fillPattern.PatternBackgroundColor : fillPattern.PatternForegroundColor);
			}
			else
			{
				SpreadsheetColor? spreadsheetColor2 = null;
				spreadsheetColor = spreadsheetColor2;
			}
			spreadsheetColor3 = spreadsheetColor;
		}
		int indent = style.Indent;
		int num = 0;
		int num2 = 0;
		// General defers to the caller's alignment. effectiveAlignment is kept apart because
		// horizontalAlignmentStyle may be nulled below, while indent placement still needs the
		// real side.
		HorizontalAlignmentStyle effectiveAlignment = ((style.HorizontalAlignment != HorizontalAlignmentStyle.General) ? style.HorizontalAlignment : ToHorizontalAlignment(alignment));
		HorizontalAlignmentStyle? horizontalAlignmentStyle = effectiveAlignment;
		VerticalAlignmentStyle? verticalAlignmentStyle = style.VerticalAlignment;
		if (style != normal)
		{
			ExcelFillPattern fillPattern2 = normal.FillPattern;
			SpreadsheetColor? spreadsheetColor4;
			if (fillPattern2.PatternStyle != FillPatternStyle.None)
			{
				spreadsheetColor4 = ((fillPattern2.PatternStyle != FillPatternStyle.Solid) ? fillPattern2.PatternBackgroundColor : fillPattern2.PatternForegroundColor);
			}
			else
			{
				SpreadsheetColor? spreadsheetColor2 = null;
				spreadsheetColor4 = spreadsheetColor2;
			}
			SpreadsheetColor? spreadsheetColor5 = spreadsheetColor3;
			SpreadsheetColor? spreadsheetColor6 = spreadsheetColor4;
			// Dropped when both colors are null or both hold equal values. For example, Normal
			// solid white and this style solid white leave no color to write.
			if (spreadsheetColor5.HasValue == spreadsheetColor6.HasValue && (!spreadsheetColor5.HasValue || spreadsheetColor5.GetValueOrDefault() == spreadsheetColor6.GetValueOrDefault()))
			{
				spreadsheetColor3 = null;
			}
			HorizontalAlignmentStyle? horizontalAlignmentStyle2 = horizontalAlignmentStyle;
			HorizontalAlignmentStyle horizontalAlignment = normal.HorizontalAlignment;
			// Left is also dropped when Normal is General, because DefaultCellCss resolves
			// Normal's General to Left, so Normal's output already carries Left.
			if ((horizontalAlignmentStyle2.GetValueOrDefault() == horizontalAlignment && horizontalAlignmentStyle2.HasValue) || (horizontalAlignmentStyle.GetValueOrDefault() == HorizontalAlignmentStyle.Left && normal.HorizontalAlignment == HorizontalAlignmentStyle.General))
			{
				horizontalAlignmentStyle = null;
			}
			VerticalAlignmentStyle? verticalAlignmentStyle2 = verticalAlignmentStyle;
			VerticalAlignmentStyle verticalAlignment = normal.VerticalAlignment;
			if (verticalAlignmentStyle2.GetValueOrDefault() == verticalAlignment && verticalAlignmentStyle2.HasValue)
			{
				verticalAlignmentStyle = null;
			}
			// Normal's own borders are never emitted; only other styles write theirs.
			AppendBorderCss(stringBuilder, style.Borders, rightToLeft);
		}
		SpreadsheetColor? spreadsheetColor7 = spreadsheetColor3;
		// A null color and an IsEmpty color both write nothing.
		if (spreadsheetColor7.HasValue && !spreadsheetColor7.GetValueOrDefault().IsEmpty)
		{
			stringBuilder.Append(StringTable.GetLabel(-535503944)).Append(spreadsheetColor7.GetValueOrDefault().ctng(6)).Append(';');
		}
		// Fonts are compared against Normal's font. A fontColor override takes precedence over the
		// style's font color.
		AppendFontCss(stringBuilder, style.Font, normal.Font, fontColor, mergeOnly: false);
		if (horizontalAlignmentStyle.HasValue)
		{
			stringBuilder.Append(StringTable.GetLabel(-535503967)).Append(HorizontalAlignmentCss(horizontalAlignmentStyle.Value)).Append(';');
		}
		if (verticalAlignmentStyle.HasValue)
		{
			stringBuilder.Append(StringTable.GetLabel(-535503917)).Append(VerticalAlignmentCss(verticalAlignmentStyle.Value)).Append(';');
		}
		// Indent only counts for an effective Left (left value) or Right (right value). Center,
		// Justify and the others ignore it.
		if (indent != 0)
		{
			if (effectiveAlignment == HorizontalAlignmentStyle.Left)
			{
				num = IndentToPixels(workbook, indent);
			}
			else if (effectiveAlignment == HorizontalAlignmentStyle.Right)
			{
				num2 = IndentToPixels(workbook, indent);
			}
		}
		indentWidth = num + num2;
		// indentWidth is fixed before this step, so gridlines add 2 to each side value but 6 to
		// the width. Example: Left indent p gives left p+2, right 2, width p+6.
		if (printGridlines)
		{
			num += 2;
			num2 += 2;
			indentWidth += 6;
		}
		// A zero value is omitted. Formatting uses the invariant culture, so the output does not
		// depend on the current culture.
		if (num != 0)
		{
			stringBuilder.AppendFormat(CultureInfo.InvariantCulture, StringTable.GetLabel(-535503879), num);
		}
		if (num2 != 0)
		{
			stringBuilder.AppendFormat(CultureInfo.InvariantCulture, StringTable.GetLabel(-535503901), num2);
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Writes only the properties of font that differ from baseFont. mergeOnly also enables the
	/// script-position output.
	/// </summary>
	public static string FontDiffCss(ExcelFont font, ExcelFont baseFont)
	{
		StringBuilder stringBuilder = new StringBuilder();
		AppendFontCss(stringBuilder, font, baseFont, null, mergeOnly: true);
		return stringBuilder.ToString();
	}

	/// <summary>
	/// One indent level equals three times workbook.crkb() in device-pixel units; indent 2 converts
	/// crkb()*6 to pixels.
	/// </summary>
	private static int IndentToPixels(ExcelFile workbook, int indent)
	{
		return LengthUnitConverter.ToPixels(workbook.crkb() * 3 * indent, LengthUnit.DevicePixel);
	}

	/// <summary>
	/// If font and baseFont compare equal, every property is written in full. Otherwise each
	/// property equal to the base is suppressed.
	/// </summary>
	private static void AppendFontCss(StringBuilder builder, ExcelFont font, ExcelFont baseFont, SpreadsheetColor? fontColor, bool mergeOnly)
	{
		ScriptPosition scriptPosition = font.ScriptPosition;
		// The override color is still dropped if it equals the base font's color.
		SpreadsheetColor? spreadsheetColor = fontColor ?? font.Color;
		string name = font.Name;
		int? num = font.Size;
		int? num2 = font.Weight;
		bool? flag = font.Italic;
		bool? flag2 = font.Strikeout;
		// Underline collapses to a yes/no value, so any style other than None counts as
		// underlined.
		bool? flag3 = font.UnderlineStyle != UnderlineStyle.None;
		if (font != baseFont)
		{
			if (spreadsheetColor.HasValue)
			{
				SpreadsheetColor? spreadsheetColor2 = spreadsheetColor;
				SpreadsheetColor color = baseFont.Color;
				if (spreadsheetColor2.GetValueOrDefault() == color && spreadsheetColor2.HasValue)
				{
					spreadsheetColor = null;
				}
			}
			if (name == baseFont.Name)
			{
				name = null;
			}
			int? num3 = num;
			int size = baseFont.Size;
			if (num3.GetValueOrDefault() == size && num3.HasValue)
			{
				num = null;
			}
			num3 = num2;
			size = baseFont.Weight;
			if (num3.GetValueOrDefault() == size && num3.HasValue)
			{
				num2 = null;
			}
			bool? flag4 = flag;
			bool italic = baseFont.Italic;
			if (flag4.GetValueOrDefault() == italic && flag4.HasValue)
			{
				flag = null;
			}
			flag4 = flag2;
			bool strikeout = baseFont.Strikeout;
			if (flag4.GetValueOrDefault() == strikeout && flag4.HasValue)
			{
				flag2 = null;
			}
			flag4 = flag3;
			bool flag5 = baseFont.UnderlineStyle != UnderlineStyle.None;
			if (flag4.GetValueOrDefault() == flag5 && flag4.HasValue)
			{
				flag3 = null;
			}
			// Resetting to Normal means the script-position branches below write nothing.
			if (scriptPosition == baseFont.ScriptPosition)
			{
				scriptPosition = ScriptPosition.Normal;
			}
		}
		if (spreadsheetColor.HasValue)
		{
			builder.Append(StringTable.GetLabel(-535504114)).Append(spreadsheetColor.GetValueOrDefault().ctng(6)).Append(';');
		}
		if (name != null)
		{
			builder.Append(StringTable.GetLabel(-535504068)).Append(name).Append(';');
		}
		if (num.HasValue)
		{
			// Font size is held in twips and converted to whole pixels.
			builder.Append(StringTable.GetLabel(-535504081)).Append(Convert.ToInt32(LengthUnitConverter.Convert(num.Value, LengthUnit.Twip, LengthUnit.Pixel))).Append(StringTable.GetLabel(-535504048));
		}
		else if (mergeOnly && scriptPosition != ScriptPosition.Normal)
		{
			builder.Append(StringTable.GetLabel(-535504054));
		}
		if (num2.HasValue)
		{
			builder.Append(StringTable.GetLabel(-535504012)).Append(num2.Value).Append(';');
		}
		// True and false have separate labels, so an explicit non-italic can override an italic
		// base.
		if (flag.HasValue)
		{
			if (flag.GetValueOrDefault())
			{
				builder.Append(StringTable.GetLabel(-535504025));
			}
			else
			{
				builder.Append(StringTable.GetLabel(-535504256));
			}
		}
		// Strikeout outranks underline, and at most one label is written. If base is underlined
		// and this font is neither underlined nor struck, nothing is appended.
		if (flag2.HasValue || flag3.HasValue)
		{
			if (flag2.GetValueOrDefault())
			{
				builder.Append(StringTable.GetLabel(-535504201));
			}
			else if (flag3.GetValueOrDefault())
			{
				builder.Append(StringTable.GetLabel(-535504181));
			}
		}
		// Script-position labels are only written for FontDiffCss callers.
		if (!mergeOnly)
		{
			return;
		}
		switch (scriptPosition)
		{
		case ScriptPosition.Superscript:
			builder.Append(StringTable.GetLabel(-535504361));
			break;
		case ScriptPosition.Subscript:
			builder.Append(StringTable.GetLabel(-535504148));
			break;
		}
	}

	/// <summary>
	/// Visits IndividualBorder values 0 to 3 by cast. Each border with a line writes a prefix, the
	/// side name, ':', the line-style label, a second label and the line color. In right-to-left
	/// mode, Left uses the label HorizontalAlignmentCss gives Right and vice versa, so the sides
	/// are mirrored; other sides use their lowercase enum name.
	/// </summary>
	private static void AppendBorderCss(StringBuilder builder, CellBorders borders, bool rightToLeft)
	{
		for (int i = 0; i < 4; i++)
		{
			IndividualBorder val = (IndividualBorder)i;
			CellBorder val2 = borders[val];
			LineStyle lineStyle = val2.LineStyle;
			if (lineStyle != LineStyle.None)
			{
				IndividualBorder val3 = val;
				string text = val3 switch
				{
					IndividualBorder.Left => rightToLeft ? StringTable.GetLabel(-535372254) : val.ToString().ToLowerInvariant(), 
					IndividualBorder.Right => rightToLeft ? StringTable.GetLabel(-535371715) : val.ToString().ToLowerInvariant(), 
					_ => val.ToString().ToLowerInvariant(), 
				};
				builder.Append(StringTable.GetLabel(-535504332)).Append(text).Append(':');
				builder.Append(LineStyleCss(lineStyle));
				builder.Append(StringTable.GetLabel(-535504350)).Append(val2.LineColor.ctng(6));
				builder.Append(';');
			}
		}
	}

	/// <summary>
	/// Every value other than Center or Right maps to Left.
	/// </summary>
	private static HorizontalAlignmentStyle ToHorizontalAlignment(TextAlignment3 alignment)
	{
		return alignment switch
		{
			TextAlignment3.Center => HorizontalAlignmentStyle.Center, 
			TextAlignment3.Right => HorizontalAlignmentStyle.Right, 
			_ => HorizontalAlignmentStyle.Left, 
		};
	}

	/// <summary>
	/// General and Left share a label, and so do Center and any unlisted value.
	/// </summary>
	private static string HorizontalAlignmentCss(HorizontalAlignmentStyle alignment)
	{
		return alignment switch
		{
			HorizontalAlignmentStyle.General => StringTable.GetLabel(-535371715), 
			HorizontalAlignmentStyle.Left => StringTable.GetLabel(-535371715), 
			HorizontalAlignmentStyle.Right => StringTable.GetLabel(-535372254), 
			HorizontalAlignmentStyle.Center => StringTable.GetLabel(-535371681), 
			HorizontalAlignmentStyle.Justify => StringTable.GetLabel(-535436644), 
			_ => StringTable.GetLabel(-535371681), 
		};
	}

	/// <summary>
	/// Only Top and Center have their own labels; every other value, Bottom included, falls to the
	/// default.
	/// </summary>
	private static string VerticalAlignmentCss(VerticalAlignmentStyle alignment)
	{
		switch (alignment)
		{
		default:
			return StringTable.GetLabel(-535371742);
		case VerticalAlignmentStyle.Top:
			return StringTable.GetLabel(-535371736);
		case VerticalAlignmentStyle.Center:
			return StringTable.GetLabel(-535365830);
		}
	}

	/// <summary>
	/// Several styles share labels: Dotted, Hair and DashDotDot; Dashed and DashDot; MediumDashed,
	/// MediumDashDot and SlantDashDot. Unlisted styles get the default.
	/// </summary>
	private static string LineStyleCss(LineStyle lineStyle)
	{
		return lineStyle switch
		{
			LineStyle.Thin => StringTable.GetLabel(-535504293), 
			LineStyle.Medium => StringTable.GetLabel(-535504308), 
			LineStyle.Dashed => StringTable.GetLabel(-535504257), 
			LineStyle.Dotted => StringTable.GetLabel(-535504287), 
			LineStyle.Thick => StringTable.GetLabel(-535503469), 
			LineStyle.DoubleLine => StringTable.GetLabel(-535503483), 
			LineStyle.Hair => StringTable.GetLabel(-535504287), 
			LineStyle.MediumDashed => StringTable.GetLabel(-535503447), 
			LineStyle.DashDot => StringTable.GetLabel(-535504257), 
			LineStyle.MediumDashDot => StringTable.GetLabel(-535503447), 
			LineStyle.DashDotDot => StringTable.GetLabel(-535504287), 
			LineStyle.MediumDashDotDot => StringTable.GetLabel(-535503395), 
			LineStyle.SlantDashDot => StringTable.GetLabel(-535503447), 
			_ => StringTable.GetLabel(-535713030), 
		};
	}

	/// <summary>
	/// Always writes the font and the size in points, then the optional color, bold, italic and
	/// decoration parts. It does not depend on any cell style.
	/// </summary>
	public static string TextFormatCss(TextFormat format)
	{
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.AppendFormat(CultureInfo.InvariantCulture, StringTable.GetLabel(-535503423), format.Font);
		stringBuilder.AppendFormat(CultureInfo.InvariantCulture, StringTable.GetLabel(-535503384), format.Size.To(LengthUnit.Point));
		if ((object)format.Fill is SolidFillFormat solidFillFormat)
		{
			// Masking keeps RGB and drops alpha; ARGB 0xFF336699 becomes 0x336699 before
			// formatting.
			int num = solidFillFormat.Color.Argb & 0xFFFFFF;
			stringBuilder.AppendFormat(CultureInfo.InvariantCulture, StringTable.GetLabel(-535503585), num.ToString(StringTable.GetLabel(-535436791), CultureInfo.InvariantCulture));
		}
		if (format.Bold)
		{
			stringBuilder.Append(StringTable.GetLabel(-535503615));
		}
		if (format.Italic)
		{
			stringBuilder.Append(StringTable.GetLabel(-535504025));
		}
		string text = string.Empty;
		// Underline and strikethrough text is concatenated behind a single prefix, so both can
		// appear together, unlike AppendFontCss, which writes at most one.
		if (format.UnderlineStyle != default)
		{
			text += StringTable.GetLabel(-535366148);
		}
		if (format.Strikethrough != default)
		{
			text += StringTable.GetLabel(-535503575);
		}
		if (!string.IsNullOrEmpty(text))
		{
			stringBuilder.Append(StringTable.GetLabel(-535503523)).Append(text);
		}
		return stringBuilder.ToString();
	}
}

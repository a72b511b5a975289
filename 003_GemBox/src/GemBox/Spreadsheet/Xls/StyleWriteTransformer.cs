/*
 * Converts the library's StyleOverrides and CharacterFormat values into HSSF cell styles and fonts
 * of the target workbook for writing XLS. GetStandardStyle and GetGeneralDateTimeStyle each create
 * one cell style per distinct source style and memoize it in their own cache. Both fill the new
 * style through TransferStyleAttributes, which copies borders, fill, font, alignment, protection,
 * number format and quote prefix one group at a time. Fonts are shared through a third cache keyed
 * by CharacterFormat, so equal formats reuse one workbook font. The constructor seeds the standard
 * cache with preserved styles. TransferNormalStyleAttributes writes into workbook font 0 and
 * registers it, so later equal formats resolve to that font.
 */
using System;
using System.Collections.Generic;
using CellStyle = GemBox.Spreadsheet.Xls.External.NPOI.HSSF.UserModel.HSSFCellStyle;
using Font = GemBox.Spreadsheet.Xls.External.NPOI.HSSF.UserModel.HSSFFont;

using GemBox.Spreadsheet.Xls.External.NPOI.HSSF.UserModel;


namespace GemBox.Spreadsheet.Xls
{
	internal class StyleWriteTransformer
	{
		/// <summary>
		/// Source number-format string that TransferNumberFormat treats as no format, leaving the
		/// target's data format untouched.
		/// </summary>
		public const string GeneralNumberFormat = "General";

		/// <summary>
		/// Format string given to every style from GetGeneralDateTimeStyle, replacing whatever
		/// number format the source style carried.
		/// </summary>
		public const string DefaultDateFormat = "m/d/yyyy h:mm";

		public const string DefaultTimeFormat = "h:mm AM/PM";

		private readonly XlsWriteContext writeContext;

		private readonly XlsWriteColorHelper colorHelper;

		private readonly HSSFWorkbook targetWorkbook;

		/// <summary>
		/// Maps each source style to the cell style already created for it, so equal StyleOverrides
		/// keys share one workbook cell style; the constructor also seeds it from preserved data.
		/// </summary>
		private readonly Dictionary<StyleOverrides, CellStyle> standardCellStyleCache =
			new Dictionary<StyleOverrides, CellStyle>();

		/// <summary>
		/// Kept apart from the standard cache because the same source style yields a different cell
		/// style here, one whose data format is forced to DefaultDateFormat.
		/// </summary>
		private readonly Dictionary<StyleOverrides, CellStyle> generalDateTimeCellStyleCache =
			new Dictionary<StyleOverrides, CellStyle>();

		/// <summary>
		/// Shares one HSSF font among all styles whose CharacterFormat keys are equal;
		/// TransferNormalStyleAttributes stores workbook font 0 here.
		/// </summary>
		private readonly Dictionary<CharacterFormat, Font> fontCache = new Dictionary<CharacterFormat, Font>();
		/// <summary>
		/// When preservation data exists, each preserved key is mapped to the workbook style at its
		/// stored index, so GetStandardStyle returns those styles instead of creating duplicates;
		/// the date-time cache is not seeded.
		/// </summary>
		public StyleWriteTransformer(XlsWriteContext writeContext)
		{
			this.writeContext = writeContext;
			this.colorHelper = writeContext.ColorHelper;
			this.targetWorkbook = writeContext.TargetWorkbook;

			if (writeContext.PreservationData != null)
			{
				foreach (var kvp in this.writeContext.PreservationData.PreservedStyleCache)
				{
					// Put in cache preserved style indexes.

					this.standardCellStyleCache[kvp.Key] = (CellStyle)this.writeContext.TargetWorkbook.GetCellStyleAt(kvp.Value);
				}
			}
		}

		/// <summary>
		/// Returns the cached style for sourceStyle, or creates one, fills it through
		/// TransferStyleAttributes and caches it; a second call with an equal key returns the same
		/// object and adds no style to the workbook.
		/// </summary>
		public CellStyle GetStandardStyle(StyleOverrides sourceStyle)
		{
			CellStyle targetStyle;

			if(this.standardCellStyleCache.TryGetValue(sourceStyle, out targetStyle))
				return targetStyle;

			targetStyle = (CellStyle) writeContext.TargetWorkbook.CreateCellStyle();
			this.TransferStyleAttributes(sourceStyle, targetStyle);

			this.standardCellStyleCache[sourceStyle] = targetStyle;
			return targetStyle;
		}

		public CellStyle GetGeneralDateTimeStyle(StyleOverrides sourceStyle)
		{
			CellStyle targetStyle;

			if (this.generalDateTimeCellStyleCache.TryGetValue(sourceStyle, out targetStyle))
				return targetStyle;

			targetStyle = (CellStyle) writeContext.TargetWorkbook.CreateCellStyle();
			this.TransferStyleAttributes(sourceStyle, targetStyle);

			// Set after TransferStyleAttributes so it overrides any number format copied from the
			// source.
			targetStyle.DataFormat = targetWorkbook.GetCreationHelper()
				.CreateDataFormat().GetFormat(DefaultDateFormat);

			this.generalDateTimeCellStyleCache[sourceStyle] = targetStyle;
			return targetStyle;
		}

		/// <summary>
		/// Each helper returns early when its source group is null or unset, so those attributes
		/// keep the new style's defaults; the font is taken from the shared font cache rather than
		/// created per style.
		/// </summary>
		public void TransferStyleAttributes(StyleOverrides sourceStyle, CellStyle targetStyle)
		{
			this.TransferBorders(sourceStyle, targetStyle);
			this.TransferFillPattern(sourceStyle, targetStyle);
			this.TransferFont(sourceStyle, targetStyle);
			TransferAlignment(sourceStyle, targetStyle);
			TransferProtection(sourceStyle, targetStyle);
			this.TransferNumberFormat(sourceStyle, targetStyle);
			TransferQuotePrefix(sourceStyle, targetStyle);
		}
		
		/// <summary>
		/// Unlike TransferStyleAttributes, this creates no font: it writes the source font
		/// attributes into workbook font 0 and caches that font under the source format, so
		/// TransformFont later returns font 0 for an equal format. ClearParentOptions runs last,
		/// after every attribute group is set.
		/// </summary>
		public void TransferNormalStyleAttributes(StyleOverrides sourceStyle, CellStyle targetStyle)
		{
			var sourceStyleFont = sourceStyle.GetBorder();
			var targetStyleFont = (Font) this.targetWorkbook.GetFontAt(0);

			this.TransferFontAttributes(sourceStyle.GetBorder(), targetStyleFont);
			this.fontCache[sourceStyleFont] = targetStyleFont;

			this.TransferBorders(sourceStyle, targetStyle);
			this.TransferFillPattern(sourceStyle, targetStyle);
			TransferAlignment(sourceStyle, targetStyle);
			TransferProtection(sourceStyle, targetStyle);
			this.TransferNumberFormat(sourceStyle, targetStyle);
			TransferQuotePrefix(sourceStyle, targetStyle);
			targetStyle.ClearParentOptions();
		}

		/// <summary>
		/// Each side is written only when present and not empty; absent sides keep the target's
		/// existing border. The style is cast numerically and the color goes through the color
		/// helper.
		/// </summary>
		private void TransferBorders(StyleOverrides sourceStyle, CellStyle targetStyle)
		{
			var sourceStyleBorders = sourceStyle.GetAlignment();

			if (sourceStyleBorders == null)
				return;

			if (sourceStyleBorders.GetTop().HasValue && !sourceStyleBorders.GetTop().Value.IsEmpty())
			{
				var sourceBorder = sourceStyleBorders.GetTop().Value;

				targetStyle.BorderTop = TransformBorderStyle(sourceBorder.GetStyle());
				targetStyle.TopBorderColor = this.colorHelper.GetHssfColorIndex(sourceBorder.GetColor());
			}

			if (sourceStyleBorders.GetRight().HasValue && !sourceStyleBorders.GetRight().Value.IsEmpty())
			{
				var sourceBorder = sourceStyleBorders.GetRight().Value;

				targetStyle.BorderRight = TransformBorderStyle(sourceBorder.GetStyle());
				targetStyle.RightBorderColor = this.colorHelper.GetHssfColorIndex(sourceBorder.GetColor());
			}

			if (sourceStyleBorders.GetBottom().HasValue && !sourceStyleBorders.GetBottom().Value.IsEmpty())
			{
				var sourceBorder = sourceStyleBorders.GetBottom().Value;

				targetStyle.BorderBottom = TransformBorderStyle(sourceBorder.GetStyle());
				targetStyle.BottomBorderColor = this.colorHelper.GetHssfColorIndex(sourceBorder.GetColor());
			}

			if (sourceStyleBorders.GetLeft().HasValue && !sourceStyleBorders.GetLeft().Value.IsEmpty())
			{
				var sourceBorder = sourceStyleBorders.GetLeft().Value;

				targetStyle.BorderLeft = TransformBorderStyle(sourceBorder.GetStyle());
				targetStyle.LeftBorderColor = this.colorHelper.GetHssfColorIndex(sourceBorder.GetColor());
			}
		}

		/// <summary>
		/// Relies on LineStyle and BorderLineStyle sharing numeric values; the cast through short
		/// keeps the member's number, so a LineStyle with value 1 becomes BorderLineStyle 1.
		/// </summary>
		public static BorderLineStyle TransformBorderStyle(LineStyle lineStyle)
		{
			return (BorderLineStyle) (short) lineStyle;
		}

		private void TransferFillPattern(StyleOverrides sourceStyle, CellStyle targetStyle)
		{
			var sourceStyleFill = sourceStyle.GetProtection();

			if (sourceStyleFill == null)
				return;

			// A missing fill type or a gradient fill leaves the target fill unchanged; only
			// pattern fills are written.
			if (!sourceStyleFill.GetFillType().HasValue
				|| sourceStyleFill.GetFillType().Value == FillType2.Gradient)
			{
				return;
			}

			var sourceStyleFillPattern = (PatternFill) sourceStyleFill.GetPatternFill();

			if (sourceStyleFillPattern.GetPatternStyle().HasValue)
				targetStyle.FillPattern = TransformFillPatternType(sourceStyleFillPattern.GetPatternStyle().Value);

			if (sourceStyleFillPattern.GetForegroundColor().HasValue)
				targetStyle.FillForegroundColor = this.colorHelper.GetHssfColorIndex(sourceStyleFillPattern.GetForegroundColor().Value);

			// An empty background color is skipped, unlike the foreground color, which is written
			// whenever it has a value.
			if (sourceStyleFillPattern.GetBackgroundColor().HasValue
				&& !sourceStyleFillPattern.GetBackgroundColor().Value.IsEmpty())
			{
				targetStyle.FillBackgroundColor = this.colorHelper.GetHssfColorIndex(sourceStyleFillPattern.GetBackgroundColor().Value, false);
			}
		}

		/// <summary>
		/// Same numeric cast as TransformBorderStyle; the two enums must share member values.
		/// </summary>
		private static FillPatternType TransformFillPatternType(FillPatternStyle fillPattern)
		{
			return (FillPatternType) (short) fillPattern;
		}

		/// <summary>
		/// A null group leaves the style's font as created; otherwise the font comes from the
		/// shared cache.
		/// </summary>
		private void TransferFont(StyleOverrides sourceStyle, CellStyle targetStyle)
		{
			if (sourceStyle.GetBorder() == null)
				return;

			targetStyle.SetFont(TransformFont(sourceStyle.GetBorder()));
		}

		/// <summary>
		/// Memoized by CharacterFormat: equal formats return the same font, and a miss creates a
		/// workbook font, fills it and stores it.
		/// </summary>
		public Font TransformFont(CharacterFormat fontData)
		{
			Font targetFont;

			if(this.fontCache.TryGetValue(fontData, out targetFont))
				return targetFont;

			targetFont = (Font) this.targetWorkbook.CreateFont();
			TransferFontAttributes(fontData, targetFont);
			this.fontCache[fontData] = targetFont;

			return targetFont;
		}

		/// <summary>
		/// Only attributes that have a value are copied; unset ones keep the font's current values.
		/// </summary>
		private void TransferFontAttributes(CharacterFormat fontData, Font targetFont)
		{
			if (fontData.GetColor().HasValue)
				targetFont.Color = this.colorHelper.GetHssfColorIndex(fontData.GetColor().Value);

			if (fontData.GetItalic().HasValue)
				targetFont.IsItalic = fontData.GetItalic().Value;

			if (!string.IsNullOrEmpty(fontData.GetFontName()))
				targetFont.FontName = fontData.GetFontName();

			if (fontData.GetFontSize().HasValue)
				targetFont.FontHeight = (short) (fontData.GetFontSize().Value * 20);

			if (fontData.GetStrikethrough().HasValue)
				targetFont.IsStrikeout = fontData.GetStrikethrough().Value;

			if (fontData.GetUnderline().HasValue)
				targetFont.Underline = TransformUnderline(fontData.GetUnderline().Value);

			// Weights above 500 become bold: 700 is bold, while 400 and 500 are not.
			if (fontData.GetFontWeight().HasValue)
				targetFont.IsBold = (fontData.GetFontWeight().Value > 500);

			// Normal is filtered out here, so from this path TransformScriptPosition only receives
			// Superscript or Subscript.
			if (fontData.GetScriptPosition().HasValue && fontData.GetScriptPosition().Value != ScriptPosition.Normal)
				targetFont.TypeOffset = TransformScriptPosition(fontData.GetScriptPosition().Value);
		}

		/// <summary>
		/// Any value not listed, including none, maps to None.
		/// </summary>
		private static UnderlineStyle2 TransformUnderline(UnderlineStyle underlineStyle)
		{
			switch (underlineStyle)
			{
				case UnderlineStyle.Single:
					return UnderlineStyle2.Single;

				case UnderlineStyle.Double:
					return UnderlineStyle2.Double;

				case UnderlineStyle.SingleAccounting:
					return UnderlineStyle2.SingleAccounting;

				case UnderlineStyle.DoubleAccounting:
					return UnderlineStyle2.DoubleAccounting;

				default:
					return UnderlineStyle2.None;
			}
		}

		/// <summary>
		/// Any value outside the three listed throws NotSupportedException.
		/// </summary>
		private static ScriptPosition2 TransformScriptPosition(ScriptPosition scriptPosition)
		{
			switch(scriptPosition)
			{
				case ScriptPosition.Normal:
					return ScriptPosition2.None;
				
				case ScriptPosition.Superscript:
					return ScriptPosition2.Super;
				
				case ScriptPosition.Subscript:
					return ScriptPosition2.Sub;
				
				default:
					throw new NotSupportedException();
			}
		}

		private static void TransferAlignment(StyleOverrides sourceStyle, CellStyle targetStyle)
		{
			var sourceStyleAlignment = sourceStyle.GetFill();

			if (sourceStyleAlignment == null)
				return;

			if (sourceStyleAlignment.GetHorizontalAlignment().HasValue)
				targetStyle.Alignment = TransformHorizontalAlignment(sourceStyleAlignment.GetHorizontalAlignment().Value);

			if (sourceStyleAlignment.GetIndent().HasValue)
				targetStyle.Indention = (short) sourceStyleAlignment.GetIndent().Value;

			// Stacked text is written as rotation 255, and the next check skips explicit degrees
			// when stacked so 255 is kept. Stacked with 45 degrees gives 255; not stacked with 45
			// degrees gives 45.
			if (sourceStyleAlignment.IsStacked().HasValue && sourceStyleAlignment.IsStacked().Value)
				targetStyle.Rotation = 255;

			if (sourceStyleAlignment.GetRotationDegrees().HasValue
				&& !(sourceStyleAlignment.IsStacked().HasValue && sourceStyleAlignment.IsStacked().Value))
			{
				targetStyle.Rotation = (short) sourceStyleAlignment.GetRotationDegrees().Value;
			}

			if (sourceStyleAlignment.GetVerticalAlignment().HasValue)
				targetStyle.VerticalAlignment = TransformVerticalAlignment(sourceStyleAlignment.GetVerticalAlignment().Value);

			if (sourceStyleAlignment.GetShrinkToFit().HasValue)
				targetStyle.ShrinkToFit = sourceStyleAlignment.GetShrinkToFit().Value;

			if (sourceStyleAlignment.GetWrapText().HasValue)
				targetStyle.WrapText = sourceStyleAlignment.GetWrapText().Value;

		}

		/// <summary>
		/// CenterAcross maps to CenterSelection; any unlisted value maps to General.
		/// </summary>
		private static HorizontalAlignmentType TransformHorizontalAlignment(HorizontalAlignmentStyle sourceAlignment)
		{
			switch(sourceAlignment)
			{
				case HorizontalAlignmentStyle.Left:
					return HorizontalAlignmentType.Left;
				case HorizontalAlignmentStyle.Center:
					return HorizontalAlignmentType.Center;
				case HorizontalAlignmentStyle.Right:
					return HorizontalAlignmentType.Right;
				case HorizontalAlignmentStyle.Fill:
					return HorizontalAlignmentType.Fill;
				case HorizontalAlignmentStyle.Justify:
					return HorizontalAlignmentType.Justify;
				case HorizontalAlignmentStyle.CenterAcross:
					return HorizontalAlignmentType.CenterSelection;
				case HorizontalAlignmentStyle.Distributed:
					return HorizontalAlignmentType.Distributed;
				default:
					return HorizontalAlignmentType.General;
			}
		}

		/// <summary>
		/// Each flag is copied only when set: GetEnabled drives IsLocked and GetVisible drives
		/// IsHidden.
		/// </summary>
		private static void TransferProtection(StyleOverrides sourceStyle, CellStyle targetStyle)
		{
			var sourceStyleProtection = sourceStyle.GetNumberFormat();

			if (sourceStyleProtection == null)
				return;

			if (sourceStyleProtection.GetEnabled().HasValue)
				targetStyle.IsLocked = sourceStyleProtection.GetEnabled().Value;

			if (sourceStyleProtection.GetVisible().HasValue)
				targetStyle.IsHidden = sourceStyleProtection.GetVisible().Value;
		}

		private void TransferNumberFormat(StyleOverrides sourceStyle, CellStyle targetStyle)
		{
			var sourceStyleNumberFormats = sourceStyle.GetFont();

			// A null group, a null format string or General leaves the target's data format as it
			// is. A numeric format id is used directly; otherwise the format string is looked up
			// in, or added to, the workbook's data format table.
			if (sourceStyleNumberFormats?.FormatValue() == null || sourceStyleNumberFormats.FormatValue() == GeneralNumberFormat)
				return;

			if (sourceStyleNumberFormats.GetNumberValue().HasValue)
				targetStyle.DataFormat = (short) sourceStyleNumberFormats.GetNumberValue().Value;
			else
				targetStyle.DataFormat = this.targetWorkbook.GetCreationHelper()
					.CreateDataFormat().GetFormat(sourceStyleNumberFormats.FormatValue());
		}

		private static void TransferQuotePrefix(StyleOverrides sourceStyle, CellStyle targetStyle)
		{
			// Only a true value is written, so this never sets QuotePrefixed to false.
			if (sourceStyle.GetIsLocked())
				targetStyle.QuotePrefixed = sourceStyle.GetIsLocked();
		}

		/// <summary>
		/// Top and any unlisted value map to Top.
		/// </summary>
		private static VerticalAlignmentType TransformVerticalAlignment(VerticalAlignmentStyle verticalAlignmentStyle)
		{
			switch (verticalAlignmentStyle)
			{
				case VerticalAlignmentStyle.Center:
					return VerticalAlignmentType.Center;
				
				case VerticalAlignmentStyle.Bottom:
					return VerticalAlignmentType.Bottom;
				
				case VerticalAlignmentStyle.Justify:
					return VerticalAlignmentType.Justify;
				
				case VerticalAlignmentStyle.Distributed:
					return VerticalAlignmentType.Distributed;
				
				case VerticalAlignmentStyle.Top:
				default:
					return VerticalAlignmentType.Top;
			}
		}
	}
}

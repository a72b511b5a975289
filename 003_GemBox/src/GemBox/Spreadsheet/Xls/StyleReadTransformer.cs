/*
 * Converts cell styles read from an XLS workbook into the target workbook's StyleOverrides,
 * CharacterFormat and font objects. Each public Transfer overload routes through one private
 * Transfer, which checks a per-index style cache and otherwise calls Transform. Transform builds
 * the data with CreateCellFormatData, links it to the target Normal style, deduplicates it through
 * the target workbook's style collection, and caches the result. CreateCellFormatData runs the
 * section helpers for borders, fill, font, alignment, protection, number format and quote prefix.
 * With useDefaults set, the border, fill, font and number-format helpers write explicit default
 * values instead of skipping empty sections.
 */
using System;
using System.Collections.Generic;

using GemBox.Spreadsheet.Xls.External.NPOI.HSSF.UserModel;

namespace GemBox.Spreadsheet.Xls
{
	class StyleReadTransformer
	{
		private readonly XlsReadContext xlsReadContext;

		private readonly XlsReadColorHelper colorHelper;

		private readonly HSSFWorkbook sourceWorkbook;

		/// <summary>
		/// Keyed by the source style's Index and kept for the transformer's lifetime, so each
		/// source style is converted and matched only once per read.
		/// </summary>
		private readonly Dictionary<short, StyleOverrides> styleCache = new Dictionary<short, StyleOverrides>();

		/// <summary>
		/// Keyed by the source font's Index, so styles sharing a font reuse one CharacterFormat
		/// instance.
		/// </summary>
		private readonly Dictionary<short, CharacterFormat> fontCache = new Dictionary<short, CharacterFormat>();

		public StyleReadTransformer(XlsReadContext xlsReadContext)
		{
			this.xlsReadContext = xlsReadContext;

			// The color helper and source workbook are read once here and used by every later
			// conversion.
			this.colorHelper = xlsReadContext.ColorHelper;
			this.sourceWorkbook = xlsReadContext.SourceWorkbook;
		}

		public void Transfer(HSSFCellStyle sourceStyle, ExcelCell cell)
		{
			Transfer(sourceStyle, data => cell.SetStyleData(data));
		}

		public void Transfer(HSSFCellStyle sourceStyle, ExcelColumnRowBase targetRowColumn)
		{
			Transfer(sourceStyle, data => targetRowColumn.SetStyleData(data));
		}

		public void Transfer(HSSFCellStyle sourceStyle, StyleOverride targetRowColumn)
		{
			Transfer(sourceStyle, data => targetRowColumn.SetBaseStyle(data));
		}

		/// <summary>
		/// On a cache hit the stored StyleOverrides goes straight to the setter. On a miss,
		/// Transform both builds the data and fills the cache, so the next call with the same Index
		/// hits.
		/// </summary>
		private void Transfer(HSSFCellStyle sourceStyle, Action<StyleOverrides> cellFormatSetter)
		{
			StyleOverrides targetStyle;

			if (this.styleCache.TryGetValue(sourceStyle.Index, out targetStyle))
			{
				cellFormatSetter(targetStyle);
				return;
			}

			targetStyle = Transform(sourceStyle);
			cellFormatSetter(targetStyle);
		}

		public Style CreateNormalStyle(HSSFCellStyle sourceStyle)
		{
			// useDefaults gives the Normal style explicit values for borders, fill, font and
			// number format even where the source leaves them empty.
			var sourceData = CreateCellFormatData(sourceStyle, useDefaults: true);

			var normalStyle = BuiltInStyles.GetStyle(BuiltInCellStyleName.Normal);

			normalStyle.SetStyleData(this.xlsReadContext.TargetWorkbook.Styles.GetOrAddMatchingData(sourceData));
			return normalStyle;
		}

		public StyleOverrides Transform(HSSFCellStyle sourceStyle)
		{
			StyleOverrides targetStyle = CreateCellFormatData(sourceStyle);
			// The Normal style is set before matching, so it takes part in finding an equal
			// existing entry.
			targetStyle.SetStyle(this.xlsReadContext.TargetWorkbook.Styles.Normal);
			// GetOrAddMatchingData may return an existing equal instance rather than the new
			// object; the cache stores whatever it returns.
			targetStyle = this.xlsReadContext.TargetWorkbook.Styles.GetOrAddMatchingData(targetStyle);

			this.styleCache[sourceStyle.Index] = targetStyle;

			// When preserving unsupported features, the matched target style is mapped back to its
			// source index so the original record can be found later.
			if (this.xlsReadContext.PreserveUnsupportedFeatures && this.xlsReadContext.PreservationData != null)
				this.xlsReadContext.PreservationData.PreservedStyleCache[targetStyle] = sourceStyle.Index;

			return targetStyle;
		}

		public StyleOverrides CreateCellFormatData(HSSFCellStyle sourceStyle, bool useDefaults = false)
		{
			var targetStyle = new StyleOverrides();

			TransferBorders(sourceStyle, targetStyle, useDefaults);
			TransferFillPattern(sourceStyle, targetStyle, useDefaults);
			TransferFont(sourceStyle, targetStyle, useDefaults);
			TransferAlignment(sourceStyle, targetStyle);
			TransferProtectionData(sourceStyle, targetStyle);
			TransferNumberFormat(sourceStyle, targetStyle, useDefaults);
			TransferQuotePrefix(sourceStyle, targetStyle);

			return targetStyle;
		}

		private void TransferBorders(HSSFCellStyle sourceStyle, StyleOverrides targetStyle, bool useDefaults)
		{
			// Without borders and without useDefaults, nothing is set. With useDefaults, an empty
			// CellBorders2 is still attached.
			if (sourceStyle.HasBorders == false && useDefaults == false)
				return;

			var targetBorders = new CellBorders2();
			TransferBorders(sourceStyle, targetBorders);
			targetStyle.SetAlignment(targetBorders);
		}

		/// <summary>
		/// Only sides whose line style is not None are set; the remaining sides stay unset on the
		/// CellBorders2.
		/// </summary>
		private void TransferBorders(HSSFCellStyle sourceStyle, CellBorders2 targetBorders)
		{
			if (sourceStyle.BorderTop != BorderLineStyle.None)
				targetBorders.SetTop(new CellBorder2(TransformBorderStyle(sourceStyle.BorderTop), colorHelper.TransformToColorData(sourceStyle.TopBorderColor)));

			if (sourceStyle.BorderRight != BorderLineStyle.None)
				targetBorders.SetRight(new CellBorder2(TransformBorderStyle(sourceStyle.BorderRight), colorHelper.TransformToColorData(sourceStyle.RightBorderColor)));

			if (sourceStyle.BorderBottom != BorderLineStyle.None)
				targetBorders.SetBottom(new CellBorder2(TransformBorderStyle(sourceStyle.BorderBottom), colorHelper.TransformToColorData(sourceStyle.BottomBorderColor)));

			if (sourceStyle.BorderLeft != BorderLineStyle.None)
				targetBorders.SetLeft(new CellBorder2(TransformBorderStyle(sourceStyle.BorderLeft), colorHelper.TransformToColorData(sourceStyle.LeftBorderColor)));
		}

		/// <summary>
		/// This is a direct numeric cast, so it depends on BorderLineStyle and LineStyle sharing
		/// underlying values.
		/// </summary>
		public static LineStyle TransformBorderStyle(BorderLineStyle borderTopEnum)
		{
			return (LineStyle) borderTopEnum;
		}

		private void TransferFillPattern(HSSFCellStyle sourceStyle, StyleOverrides targetStyle, bool useDefaults)
		{
			// A pattern other than NoFill is copied with both its colors. Under useDefaults,
			// NoFill becomes an explicit None pattern with no colors; otherwise nothing is set.
			if (sourceStyle.FillPattern != FillPatternType.NoFill)
			{
				var fill = new ProtectionFormat();
				var pattern = new PatternFill();
				pattern.SetPatternStyle(TransformFillPatternType(sourceStyle.FillPattern));
				pattern.SetForegroundColor(colorHelper.TransformToColorData(sourceStyle.FillForegroundColor));
				pattern.SetBackgroundColor(colorHelper.TransformToColorData(sourceStyle.FillBackgroundColor));
				fill.SetPatternFill(pattern);
				targetStyle.SetProtection(fill);
			}
			else if (useDefaults)
			{
				var fill = new ProtectionFormat();
				var pattern = new PatternFill();
				pattern.SetPatternStyle(FillPatternStyle.None);
				fill.SetPatternFill(pattern);
				targetStyle.SetProtection(fill);
			}
		}

		private static FillPatternStyle TransformFillPatternType(FillPatternType fillPatternEnum)
		{
			return (FillPatternStyle) fillPatternEnum;
		}

		private void TransferFont(HSSFCellStyle sourceStyle, StyleOverrides targetStyle, bool useDefaults)
		{
			var sourceFont = (HSSFFont) sourceStyle.GetFont(this.sourceWorkbook);

			// Font index 0 is left unset for ordinary styles and is written only when defaults are
			// requested.
			if (sourceFont.Index == 0 && !useDefaults)
				return;

			CharacterFormat fontData;

			// The cached CharacterFormat object itself is attached, not a copy, so every style
			// with this font shares it.
			if (this.fontCache.TryGetValue(sourceFont.Index, out fontData))
			{
				targetStyle.SetBorder(fontData);
				return;
			}

			fontData = TransformFont(sourceFont);
			this.fontCache[sourceFont.Index] = fontData;

			targetStyle.SetBorder(fontData);
		}

		public CharacterFormat TransformFont(HSSFFont sourceFont)
		{
			var fontData = new CharacterFormat();

			var colorData = colorHelper.TransformToColorData(sourceFont.Color);
			// A color whose converted index is 0 is left unset. Italic, strikeout, underline, bold
			// and script position are likewise written only when not at their plain values.
			if (colorData.GetIndex() != 0)
				fontData.SetColor(colorData);

			if (sourceFont.IsItalic)
				fontData.SetItalic(sourceFont.IsItalic);

			fontData.SetFontName(sourceFont.FontName);
			// FontHeight is divided by 20 to get the size, so a height of 220 gives 11.
			fontData.SetFontSize(sourceFont.FontHeight / (double) 20);

			if (sourceFont.IsStrikeout)
				fontData.SetStrikethrough(sourceFont.IsStrikeout);

			if (sourceFont.Underline != UnderlineStyle2.None)
				fontData.SetUnderline(TransformUnderline(sourceFont.Underline));

			// Bold maps to weight 700; non-bold leaves the weight unset.
			if (sourceFont.IsBold)
				fontData.SetFontWeight(700);

			if (sourceFont.TypeOffset != ScriptPosition2.None)
				fontData.SetScriptPosition(TransformScriptPosition(sourceFont.TypeOffset));
			return fontData;
		}

		/// <summary>
		/// Unlike TransformFont, every property is assigned, including plain values: weight 400
		/// when not bold, and None underline or Normal script position.
		/// </summary>
		public void TransferRichTextFont(HSSFFont sourceFont, ExcelFont targetFont)
		{
			var transformedColor = colorHelper.Transform(sourceFont.Color);

			targetFont.Color = transformedColor;
			targetFont.Italic = sourceFont.IsItalic;
			targetFont.Name = sourceFont.FontName;
			// The raw FontHeight is assigned without the division by 20 used in TransformFont.
			targetFont.Size = (int) sourceFont.FontHeight;
			targetFont.Strikeout = sourceFont.IsStrikeout;
			targetFont.UnderlineStyle = TransformUnderline(sourceFont.Underline);
			targetFont.Weight = sourceFont.IsBold ? 700 : 400;
			targetFont.ScriptPosition = TransformScriptPosition(sourceFont.TypeOffset);
		}

		public static UnderlineStyle TransformUnderline(UnderlineStyle2 underline)
		{
			switch (underline)
			{
				case UnderlineStyle2.Single:
					return UnderlineStyle.Single;
				case UnderlineStyle2.Double:
					return UnderlineStyle.Double;
				case UnderlineStyle2.SingleAccounting:
					return UnderlineStyle.SingleAccounting;
				case UnderlineStyle2.DoubleAccounting:
					return UnderlineStyle.DoubleAccounting;
				default:
					return UnderlineStyle.None;
			}
		}

		/// <summary>
		/// Values other than None, Sub and Super throw NotSupportedException. TransformFont avoids
		/// the None case by checking first, but TransferRichTextFont passes every value.
		/// </summary>
		private static ScriptPosition TransformScriptPosition(ScriptPosition2 sourceOffset)
		{
			switch (sourceOffset)
			{
				case ScriptPosition2.None:
					return ScriptPosition.Normal;
				case ScriptPosition2.Sub:
					return ScriptPosition.Subscript;
				case ScriptPosition2.Super:
					return ScriptPosition.Superscript;
				default:
					throw new NotSupportedException();
			}
		}

		private static void TransferAlignment(HSSFCellStyle sourceStyle, StyleOverrides targetStyle)
		{
			var targetalignment = new CellAlignment();

			if (sourceStyle.Alignment != HorizontalAlignmentType.General)
				targetalignment.SetHorizontalAlignment(TransformHorizontalAlignment(sourceStyle.Alignment));

			if (sourceStyle.Indention != 0)
				targetalignment.SetIndent(sourceStyle.Indention);

			// A rotation of 255 sets stacked text only. It falls outside the -90..90 range below,
			// so no rotation degrees are set for it.
			const Int16 verticalTextRotationValue = 255;
			if (sourceStyle.Rotation == verticalTextRotationValue)
				targetalignment.SetStacked(true);

			// For example, 45 or -30 is stored as degrees, while 0 is skipped as the unrotated
			// default.
			if (sourceStyle.Rotation >= -90 && sourceStyle.Rotation <= 90 && sourceStyle.Rotation != 0)
				targetalignment.SetRotationDegrees(sourceStyle.Rotation);

			// Bottom is treated as the default and left unset; other values go through
			// TransformVerticalAlignment.
			if (sourceStyle.VerticalAlignment != VerticalAlignmentType.Bottom)
				targetalignment.SetVerticalAlignment(TransformVerticalAlignment(sourceStyle.VerticalAlignment));

			if (sourceStyle.WrapText)
				targetalignment.SetWrapText(sourceStyle.WrapText);

			if (sourceStyle.ShrinkToFit)
				targetalignment.SetShrinkToFit(sourceStyle.ShrinkToFit);

			targetStyle.SetFill(targetalignment);
		}

		private static HorizontalAlignmentStyle TransformHorizontalAlignment(HorizontalAlignmentType sourceAlignment)
		{
			switch (sourceAlignment)
			{
				case HorizontalAlignmentType.Left:
					return HorizontalAlignmentStyle.Left;
				case HorizontalAlignmentType.Center:
					return HorizontalAlignmentStyle.Center;
				case HorizontalAlignmentType.Right:
					return HorizontalAlignmentStyle.Right;
				case HorizontalAlignmentType.Fill:
					return HorizontalAlignmentStyle.Fill;
				case HorizontalAlignmentType.Justify:
					return HorizontalAlignmentStyle.Justify;
				case HorizontalAlignmentType.CenterSelection:
					return HorizontalAlignmentStyle.CenterAcross;
				case HorizontalAlignmentType.Distributed:
					return HorizontalAlignmentStyle.Distributed;
				default:
					return HorizontalAlignmentStyle.General;
			}
		}

		/// <summary>
		/// The locked and hidden flags are written only when true, so a false flag leaves the
		/// NullableBoolPair entry unset.
		/// </summary>
		private static void TransferProtectionData(HSSFCellStyle sourceStyle, StyleOverrides targetStyle)
		{
			var protectionData = new NullableBoolPair();

			if (sourceStyle.IsLocked)
				protectionData.SetEnabled(sourceStyle.IsLocked);

			if (sourceStyle.IsHidden)
				protectionData.SetVisible(sourceStyle.IsHidden);

			targetStyle.SetNumberFormat(protectionData);
		}

		private static void TransferNumberFormat(HSSFCellStyle sourceStyle, StyleOverrides targetStyle, bool useDefaults)
		{
			if (sourceStyle.DataFormat != 0)
			{
				string builtinFormatString;

				// A format is stored as its built-in number only when the built-in string for that
				// index equals the workbook's own format string. Otherwise the workbook's string
				// is parsed, so a built-in index redefined in the file keeps its actual text.
				var isBuiltinFormat = CultureFormatter.TryGetBuiltinFormatString((Int32) sourceStyle.DataFormat, out builtinFormatString);

				if (isBuiltinFormat && builtinFormatString == sourceStyle.GetDataFormatString())
				{
					var numberFormat = new IntOrStringValue();
					numberFormat.SetNumberValue((Int32) sourceStyle.DataFormat);
					targetStyle.SetFont(numberFormat);
				}
				else
				{
					var numberFormat = new IntOrStringValue();
					numberFormat.ParseValue(sourceStyle.GetDataFormatString());
					targetStyle.SetFont(numberFormat);
				}
			}
			else if (useDefaults)
			{
				var numberFormat = new IntOrStringValue();
				numberFormat.SetNumberValue(0);
				targetStyle.SetFont(numberFormat);
			}
		}

		/// <summary>
		/// The quote-prefix flag is written only when set, through SetIsLocked.
		/// </summary>
		private static void TransferQuotePrefix(HSSFCellStyle sourceStyle, StyleOverrides targetStyle)
		{
			if (sourceStyle.QuotePrefixed)
				targetStyle.SetIsLocked(sourceStyle.QuotePrefixed);
		}

		private static VerticalAlignmentStyle TransformVerticalAlignment(VerticalAlignmentType sourceAlignment)
		{
			switch (sourceAlignment)
			{
				case VerticalAlignmentType.Top:
					return VerticalAlignmentStyle.Top;
				case VerticalAlignmentType.Center:
					return VerticalAlignmentStyle.Center;
				case VerticalAlignmentType.Bottom:
					return VerticalAlignmentStyle.Bottom;
				case VerticalAlignmentType.Justify:
					return VerticalAlignmentStyle.Justify;
				case VerticalAlignmentType.Distributed:
					return VerticalAlignmentStyle.Distributed;
				// Unknown values fall back to Top.
				default:
					return VerticalAlignmentStyle.Top;
			}
		}
	}

}

/*
 * Measures cell and comment text with real font metrics so column widths, row heights and comment
 * boxes can be fitted to their content. The static entry points AutoFitColumns, AutoFitRows and
 * AutoFitComment each build a font registry for the workbook and create a disposable measurer with
 * a layout builder. They then feed text through BeginParagraph and AddText into the layout builder
 * and hand the resulting runs to the text measurer. Font elements, digit widths and pixel widths
 * are cached per measurer in dictionaries keyed by font name, weight, italic flag and a size
 * field. Measuring methods need an instance built by CreateWithLayout, because only that path
 * creates the layout builder and text measurer.
 */
#pragma warning disable 1591

using GemBox.Drawing;
using GemBox.Spreadsheet;

using System;
using System.Collections.Generic;

/// <summary>
/// Instances are single-use helpers for one fitting pass and are disposed by the static entry
/// points through a using block.
/// </summary>
internal sealed class CellTextMeasurer : IDisposable
{
	/// <summary>
	/// Pairs a row with the highest column index to inspect in it, so column fitting can skip cells
	/// past the row's allocated range.
	/// </summary>
	private readonly struct RowSpan
	{
		public readonly ExcelRow Row;
		public readonly Int32 LastColumnIndex;
		public RowSpan(ExcelRow row, Int32 lastColumnIndex) { Row = row; LastColumnIndex = lastColumnIndex; }
	}
	
	private readonly Uri fontsBaseUri;
	private readonly Double pixelsPerPoint;
	private readonly FontRegistry fontRegistry;
	private readonly TextLayoutBuilder layoutBuilder;
	/// <summary>
	/// Cache key for fonts and widths; callers pass 0 in the fourth field for unitless metrics and
	/// the point size for pixel results, so both kinds share widthCache without colliding unless a
	/// size of 0 is requested.
	/// </summary>
	private readonly struct FontMeasureKey : IEquatable<FontMeasureKey>
	{
		public readonly String FontName;
		public readonly Int32 Weight;
		public readonly Boolean Italic;
		public readonly Double Scale;
		public FontMeasureKey(String fontName, Int32 weight, Boolean italic, Double scale) { FontName = fontName; Weight = weight; Italic = italic; Scale = scale; }
		public override Boolean Equals(Object obj) { return obj is FontMeasureKey ? (Equals((FontMeasureKey) obj)) : false; }
		/// <summary>
		/// Equality compares all four fields exactly, including the double, so sizes 11 and
		/// 11.0000001 give separate cache entries.
		/// </summary>
		public Boolean Equals(FontMeasureKey other) { return Italic == other.Italic && (Weight == other.Weight && (Scale == other.Scale && FontName == other.FontName)); }
		public override Int32 GetHashCode() { return HashBuilder.Combine(FontName.GetHashCode(), Weight, Italic.GetHashCode(), Scale.GetHashCode()); }
		public override String ToString() { return String.Format(null, StringTable.GetLabel(-535163831), FontName, Weight, Italic, Scale); }
	}
	private TextMeasurer textMeasurer;
	/// <summary>
	/// Holds one resolved font element per key, including a null result, so a failed lookup is not
	/// retried.
	/// </summary>
	private readonly System.Collections.Generic.Dictionary<FontMeasureKey, StyledElementBase> fontCache = new System.Collections.Generic.Dictionary<FontMeasureKey, StyledElementBase>();
	private readonly System.Collections.Generic.Dictionary<FontMeasureKey, Double> widthCache = new System.Collections.Generic.Dictionary<FontMeasureKey, Double>();
	private readonly LookupState lookupState = new LookupState();
	private CellTextMeasurer(Uri fontsBaseUri, Double dpi, TextLayoutBuilder layoutBuilder, Boolean layoutOption, FontRegistry fontRegistry)
	{
		this.fontsBaseUri = fontsBaseUri; pixelsPerPoint = dpi / 72; this.layoutBuilder = layoutBuilder;
		// The text measurer exists only when a layout builder was given; its fourth argument is
		// true only for a non-file fonts base URI.
		textMeasurer = layoutBuilder != null ? TextMeasurer.clge(this, true, pixelsPerPoint, this.fontsBaseUri != null && !this.fontsBaseUri.IsFile, layoutOption) : null;
		this.fontRegistry = fontRegistry;
	}
	public static CellTextMeasurer CreateWithoutLayout(Uri fontsBaseUri, Double dpi, FontRegistry fontRegistry) { return new CellTextMeasurer(fontsBaseUri, dpi, null, false, fontRegistry); }
	public static CellTextMeasurer CreateWithLayout(Uri fontsBaseUri, Double dpi, Boolean layoutOption, FontRegistry fontRegistry) { return new CellTextMeasurer(fontsBaseUri, dpi, new TextLayoutBuilder(), layoutOption, fontRegistry); }
	/// <summary>
	/// Resolves a font element once per key: with a fonts base URI it first tries a path built from
	/// that URI, a table label and the font name, and falls back to resolving the bare font name
	/// when that attempt is rejected.
	/// </summary>
	private StyledElementBase GetFontElement(FontMeasureKey key)
	{
		StyledElementBase font;
		if(!fontCache.TryGetValue(key, out font))
		{
			// The descriptor is built only from the italic flag and the weight, so the size field
			// of the key never changes which font is resolved.
			FontDescriptor5 descriptor = new FontDescriptor5(key.Italic ? FontStyles.Italic : FontStyles.Normal, FontStretches2.caxm(key.Weight), FontStretches.Normal);
			if(fontsBaseUri != null)
			{
				Boolean rejected;
				font = lookupState.Resolve( (FontPathResolver.bgmh(fontsBaseUri, StringTable.GetLabel(-535405514) + key.FontName)), descriptor, out rejected);
				if(rejected)
				{
					font = null;
				}
			}
			if(font == null)
			{
				Boolean ignored;
				font = lookupState.Resolve( (FontPathResolver.bgmh(null, key.FontName)), descriptor, out ignored);
			}
			fontCache.Add(key, font);
		}
		return font;
	}
	/// <summary>
	/// Builds a registry from FontSettings.csng's base URI, wrapping elements in FontFile, with a
	/// fallback delegate that forwards name, style, weight and the fallback file to settings.csnk
	/// together with the workbook.
	/// </summary>
	private static FontRegistry CreateFontRegistry(ExcelFile workbook)
	{
		FontSettings settings = FontSettings.csng;
		return new FontRegistry(settings.BaseUri, null, (StyledElementBase element) => new FontFile(element), (String name, Boolean bold, Boolean italic, Int32 weight, IFontFile2 fallback) => settings.csnk(name, bold, italic, weight, (FontFile) fallback, workbook));
	}
	/// <summary>
	/// Finds the widest advance among the glyphs for '0' through '9' and stores it as a fraction of
	/// the font's unit scale, cached under the key.
	/// </summary>
	private Double GetMaxDigitWidth(FontMeasureKey key)
	{
		Double width;
		if(!widthCache.TryGetValue(key, out width))
		{
			StyledElementBase font = GetFontElement(key);
			// Locked fonts expose a glyph map keyed by code point whose advances are divided by
			// 1000; other fonts map code points to glyph indices into an advance table divided by
			// xnf().
			if(font.IsLocked( ))
			{
				Side2 side = (Side2) (font);
				GlyphMap2 glyphs = side. __ndb245fcec58df10ad39c9548( );
				// Starts at -1 so any real advance wins; if no digit glyph is found, the stored
				// value is -1 divided by the unit divisor.
				width = -1;
				for(Int32 digit = '0'; digit <= '9'; digit++)
				{
					GlyphInfo glyph;
					if(glyphs.TryGetValue(digit, out glyph))
					{
						Double advance = glyph. bckd( );
						if(advance > width) { width = advance; }
					}
				}
				width /= 1000;
			}
			else
			{
				FontDescriptor descriptor = (FontDescriptor) (font);
				IIntegerMap glyphIndices = descriptor. xnj( );
				AdvanceWidths advances = descriptor. xnp( );
				width = -1;
				for(Int32 digit = '0'; digit <= '9'; digit++)
				{
					if(glyphIndices.TryGetValue(digit, out Int32 glyphIndex))
					{
						Int32 advance = advances[glyphIndex];
						if(advance > width) { width = advance; }
					}
				}
				width /= descriptor. xnf( );
			}
			widthCache.Add(key, width);
		}
		return width;
	}
	/// <summary>
	/// Converts the cached digit width to whole device pixels, rounding half up; at 96 dpi
	/// pixelsPerPoint is 1.333, so 0.55 × 11 pt × 1.333 = 8.07, plus 0.5, truncates to 8.
	/// </summary>
	public Int32 GetMaxDigitPixelWidth(String fontName, Int32 weight, Boolean italic, Double size)
	{
		FontMeasureKey key = new FontMeasureKey(fontName, weight, italic, size);
		Double pixels;
		if(!widthCache.TryGetValue(key, out pixels))
		{
			// The unitless width is fetched with a size of 0 so one metric lookup serves every
			// size, while the rounded pixel result is cached under the real size.
			pixels = (Int32) (GetMaxDigitWidth(new FontMeasureKey(fontName, weight, italic, 0)) * size * pixelsPerPoint + 0.5);
			widthCache.Add(key, pixels);
		}
		return (Int32) pixels;
	}
	/// <summary>
	/// font.crnx() is passed as the size argument.
	/// </summary>
	public Int32 GetMaxDigitPixelWidth(ExcelFont font) { return GetMaxDigitPixelWidth(font.Name, font.Weight, font.Italic, font.crnx( )); }
	/// <summary>
	/// Reads the advance of code point 32 the same two ways as GetMaxDigitWidth, returning 0 when
	/// the font has no such glyph; unlike digit widths, the result is not cached.
	/// </summary>
	private Double GetSpaceWidth(FontMeasureKey key)
	{
		Double width;
		StyledElementBase font = GetFontElement(key);
		if(font.IsLocked( ))
		{
			Side2 side = (Side2) (font);
			if(side. __ndb245fcec58df10ad39c9548( ).TryGetValue(32, out GlyphInfo glyph))
			{
				width = glyph. bckd( ) / 1000;
			}
			else
			{
				width = 0;
			}
		}
		else
		{
			FontDescriptor descriptor = (FontDescriptor) (font);
			if(descriptor. xnj( ).TryGetValue(32, out Int32 glyphIndex))
			{
				width = (Double) (descriptor. xnp( )[glyphIndex]) / (Double) (descriptor. xnf( ));
			}
			else
			{
				width = 0;
			}
		}
		return width;
	}
	/// <summary>
	/// Same rounding as the digit width: unitless width × size × pixelsPerPoint + 0.5, truncated.
	/// </summary>
	public Int32 GetSpacePixelWidth(String fontName, Int32 weight, Boolean italic, Double size) { return (Int32) (GetSpaceWidth(new FontMeasureKey(fontName, weight, italic, 0)) * size * pixelsPerPoint + 0.5); }
	public Int32 GetSpacePixelWidth(ExcelFont font) { return GetSpacePixelWidth(font.Name, font.Weight, font.Italic, font.crnx( )); }
	/// <summary>
	/// Sets each column in the range to the widest measured cell plus padding, times scale; columns
	/// whose cells all measure zero keep their current width.
	/// </summary>
	public static void AutoFitColumns(CellRange range, Double scale)
	{
		ExcelWorksheet worksheet = range.Parent;
		// Clamps the range to existing rows and returns early when no row of the range exists.
		Int32 lastRowIndex = System.Math.Min(worksheet.Rows.Count - 1, range.LastRowIndex);
		if(range.FirstRowIndex > lastRowIndex) { return; }
		IEnumerable<RowSpan> rows;
		Int32 lastColumnIndex;
		// A single column needs one pass over the rows, so a lazy sequence is enough; with several
		// columns the rows are materialized once so they can be re-enumerated for each column and
		// the rightmost allocated column found.
		if(range.FirstColumnIndex == range.LastColumnIndex)
		{
			rows = EnumerateRows(range, lastRowIndex);
			lastColumnIndex = range.LastColumnIndex;
		}
		else
		{
			lastColumnIndex = -1;
			RowSpan[] spans = new RowSpan[(lastRowIndex - range.FirstRowIndex) + 1];
			for(Int32 i = 0; i < spans.Length; i++)
			{
				ExcelRow row = worksheet.Rows[range.FirstRowIndex + i];
				RowSpan span = new RowSpan(row, row.AllocatedCells.cqzl( ));
				if(span.LastColumnIndex > lastColumnIndex) { lastColumnIndex = span.LastColumnIndex; }
				spans[i] = span;
			}
			rows = spans;
			// Limits the scan to the lesser of the range end and the rightmost allocated column,
			// so unallocated trailing columns are not touched.
			lastColumnIndex = System.Math.Min(lastColumnIndex, range.LastColumnIndex);
		}
		if(range.FirstColumnIndex > lastColumnIndex) { return; }
		SheetFormatContext context = new SheetFormatContext(worksheet);
		ExcelColumnCollection columns = worksheet.Columns;
		FontRegistry registry = CreateFontRegistry(range.Parent.Parent);
		using(CellTextMeasurer measurer = CellTextMeasurer.CreateWithLayout(FontSettings.FontsBaseUri, ExcelViewOptions.Dpi, true, registry))
		{
			for(Int32 i = range.FirstColumnIndex; i <= lastColumnIndex; i++)
			{
				Double maxWidth = 0;
				foreach(RowSpan span in rows)
				{
					if(i <= span.LastColumnIndex)
					{
						ExcelCell cell = span.Row.AllocatedCells[i];
						CellRange merged = cell.MergedRange;
						// Cells merged across several columns are skipped because their text does
						// not belong to one column.
						if(merged == null || merged.Width == 1)
						{
							CellStyle style = cell.Style;
							if(!style.ShrinkToFit && measurer.MeasureCellWidth(cell, style, span.Row, i, context, out Int32 width))
							{
								// Adds the padding derived from the cell font's max digit width
								// plus two pixels on top of the measured text width.
								width += LengthUnitConverter.GetWidthPadding(measurer.GetMaxDigitPixelWidth(style.Font)) + 2;
								if(width > maxWidth) { maxWidth = width; }
							}
						}
					}
				}
				if(maxWidth > 0) { columns[i].SetWidth(maxWidth * scale, LengthUnit.DevicePixel); }
			}
		}
	}
	/// <summary>
	/// Returns false and width 0 for a null value, vertical text or empty formatted text; otherwise
	/// computes the device-pixel width the text needs in this column.
	/// </summary>
	public Boolean MeasureCellWidth(ExcelCell cell, CellStyle style, ExcelRow row, Int32 columnIndex, SheetFormatContext context, out Int32 width)
	{
		width = 0;
		if(cell.Value != null)
		{
			if(!style.IsTextVertical)
			{
				Int32 rotation = style.Rotation;
				// With ±90° rotation and wrapping, the row height in points becomes the wrap limit
				// because the text then runs along the row's height.
				Double maxWidth = (rotation == 90 || rotation == -90) && style.WrapText ? row.GetHeight(LengthUnit.Point) : 0;
				Boolean isEmpty = false;
				ImageSize size = default;
				if(cell.denw is TextRuns runs)
				{
					size = MeasureText(runs, style, maxWidth);
				}
				else
				{
					String text = context.FormatFactory.GetOrCreateFormattedValue(cell, out TextAlignment3 alignment, out SpreadsheetColor? color);
					if(String.IsNullOrEmpty(text))
					{
						isEmpty = true;
					}
					else
					{
						size = MeasureText(text, style, alignment, maxWidth);
					}
				}
				if(isEmpty)
				{
					return false;
				}
				if(rotation == -90 || rotation == 90)
				{
					width = LengthUnitConverter.ToDevicePixels(size.anzp( ), LengthUnit.Point);
				}
				else if(rotation == 0)
				{
					// Unrotated text adds the indent width, using the paragraph alignment the
					// layout builder resolved while measuring.
					width = LengthUnitConverter.ToDevicePixels(size.anzn( ), LengthUnit.Point) + GetIndentWidth(style, layoutBuilder.aove( ).casl( ), context.ShowColumnsRightToLeft, context.Workbook);
				}
				else
				{
					// Other angles use cos·anzn + sin·(anzp + 8) in points, with the angle
					// converted to radians; at 45° this is 0.707 × (anzn + anzp + 8).
					width = LengthUnitConverter.ToDevicePixels(System.Math.Cos(System.Math.Abs(rotation) * 0.017453292519943295) * size.anzn( ) + System.Math.Sin(System.Math.Abs(rotation) * 0.017453292519943295) * (size.anzp( ) + 8), LengthUnit.Point);
				}
				// In the filter's header row, cells inside the filter columns need room for the
				// drop-down button: once for left-aligned text and twice for centered text, which
				// needs equal space on both sides.
				if(context.FilterFirstRow != -1 && context.FilterFirstRow == row.Index && columnIndex >= context.FilterFirstColumn && columnIndex <= context.FilterLastColumn)
				{
					TextAlignment2 paragraphAlignment = layoutBuilder.aove( ).casl( );
					if(paragraphAlignment == TextAlignment2.Left || paragraphAlignment == TextAlignment2.Center)
					{
						Int32 buttonWidth = GetFilterButtonWidth( );
						width += buttonWidth;
						if(paragraphAlignment == TextAlignment2.Center) { width += buttonWidth; }
					}
				}
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// Sets each row in the range to its tallest measured cell in points and records whether that
	/// tallest cell was merged; rows with no measurable cell keep their height.
	/// </summary>
	public static void AutoFitRows(CellRange range, Boolean includeMerged)
	{
		ExcelWorksheet worksheet = range.Parent;
		ExcelRowCollection rows = worksheet.Rows;
		Int32 lastRowIndex = System.Math.Min(rows.Count - 1, range.LastRowIndex);
		if(range.FirstRowIndex > lastRowIndex) { return; }
		NumberFormatParser.NumberFormatFactory formatFactory = new NumberFormatParser.NumberFormatFactory(worksheet.Parent.Use1904DateSystem, false);
		ExcelColumnCollection columns = worksheet.Columns;
		FontRegistry registry = CreateFontRegistry(range.Parent.Parent);
		using(CellTextMeasurer measurer = CellTextMeasurer.CreateWithLayout(FontSettings.FontsBaseUri, ExcelViewOptions.Dpi, false, registry))
		{
			for(Int32 i = range.FirstRowIndex; i <= lastRowIndex; i++)
			{
				ExcelRow row = rows[i];
				ExcelCellCollection cells = row.AllocatedCells;
				Int32 lastColumnIndex = System.Math.Min(cells.Count - 1, range.LastColumnIndex);
				if(range.FirstColumnIndex <= lastColumnIndex)
				{
					Double maxHeight = 0;
					Boolean isMerged = false;
					for(Int32 j = range.FirstColumnIndex; j <= lastColumnIndex; j++)
					{
						ExcelCell cell = cells[j];
						if(cell.Value != null)
						{
							CellRange merged = cell.MergedRange;
							// Merged cells are considered only when includeMerged is set, and then
							// only in the merged range's first row.
							if(merged == null || (includeMerged && merged.FirstRowIndex == i))
							{
								CellStyle style = cell.Style;
								if(!style.ShrinkToFit && !style.IsTextVertical)
								{
									Int32 rotation = style.Rotation;
									// Wrapping text that is not rotated ±90° is limited to the
									// column width, or to the summed visible widths of a merged
									// range.
									Double maxWidth = rotation != 90 && rotation != -90 && style.WrapText ? GetAvailableWidth(columns, merged, j) : 0;
									Boolean isEmpty = false;
									ImageSize size = default;
									if(cell.denw is TextRuns runs)
									{
										size = measurer.MeasureText(runs, style, maxWidth);
									}
									else
									{
										String text = formatFactory.GetOrCreateFormattedValue(cell, out TextAlignment3 alignment, out SpreadsheetColor? color);
										if(String.IsNullOrEmpty(text))
										{
											isEmpty = true;
										}
										else
										{
											size = measurer.MeasureText(text, style, alignment, maxWidth);
										}
									}
									if(!isEmpty)
									{
										Double height;
										if(rotation == -90 || rotation == 90)
										{
											height = size.anzn( );
										}
										else if(rotation == 0)
										{
											height = size.anzp( );
										}
										else
										{
											// For other angles the rotated height is cos·anzp +
											// sin·anzn, mirroring the width formula in
											// MeasureCellWidth but without the extra 8.
											height = System.Math.Cos(System.Math.Abs(rotation) * 0.017453292519943295) * size.anzp( ) + System.Math.Sin(System.Math.Abs(rotation) * 0.017453292519943295) * size.anzn( );
										}
										if(height > maxHeight)
										{
											maxHeight = height;
											isMerged = merged != null;
										}
									}
								}
							}
						}
					}
					if(maxHeight > 0)
					{
						row.SetHeight(maxHeight, LengthUnit.Point);
						row.crvb(isMerged);
					}
				}
			}
		}
	}
	/// <summary>
	/// Sizes a comment box by measuring its text with the Normal style forced to wrap, then
	/// restores that style's wrap flag.
	/// </summary>
	public static void AutoFitComment(ExcelComment comment, Double scale)
	{
		String text = comment.Text;
		if(String.IsNullOrEmpty(text)) { return; }
		Style style = comment.crdc( ).Parent.Styles.Normal;
		Object richText = comment.crdg( );
		Boolean wrapText = style.WrapText;
		style.WrapText = true;
		FontRegistry registry = CreateFontRegistry(comment.crdc( ).Parent);
		ImageSize size;
		using(CellTextMeasurer measurer = CellTextMeasurer.CreateWithLayout(FontSettings.FontsBaseUri, ExcelViewOptions.Dpi, true, registry))
		{
			ImageSize naturalSize;
			if(richText is TextRuns runs)
			{
				naturalSize = measurer.MeasureText(runs, style, 0);
			}
			else
			{
				naturalSize = measurer.MeasureText(text, style, TextAlignment3.Left, 0);
			}
			// Text containing a TokenPattern match (the pattern AddText splits lines on) keeps its
			// natural measured size.
			if(GraphemeRules.TokenPattern.IsMatch(text))
			{
				size = naturalSize;
			}
			else if(naturalSize.anzn( ) < 100 || naturalSize.anzp( ) == 0)
			{
				size = naturalSize;
			}
			else
			{
				// Aims for a box twice as wide as it is tall with the same area: for anzn 400 and
				// anzp 20, 2 × √(400 × 20 / 2) = 126.5, and the text is re-measured wrapped at
				// 151.8.
				Double targetWidth = 2 * System.Math.Sqrt(naturalSize.anzn( ) * naturalSize.anzp( ) / 2);
				if(richText is TextRuns wrappedRuns)
				{
					size = measurer.MeasureText(wrappedRuns, style, targetWidth * 1.2);
				}
				else
				{
					size = measurer.MeasureText(text, style, TextAlignment3.Left, targetWidth * 1.2);
				}
				// If wrapping came out narrower than the target, the target width is passed to
				// anzo on the measured size.
				if(targetWidth > size.anzn( )) { size.anzo(targetWidth); }
			}
		}
		// Scales both dimensions and adds 8 to each before passing the size to crde;
		// BottomRightCell is then cleared.
		comment.crde(new ImageSize(size.anzn( ) * scale + 8, size.anzp( ) * scale + 8));
		comment.BottomRightCell = null;
		style.WrapText = wrapText;
	}
	/// <summary>
	/// Builds one paragraph from the style and plain text, and measures the resulting runs against
	/// maxWidth; callers pass 0 when no wrap limit applies.
	/// </summary>
	private ImageSize MeasureText(String text, CellStyle style, TextAlignment3 alignment, Double maxWidth)
	{
		BeginParagraph(style, alignment, text);
		AddText(text, style.WrapText);
		TextRunCollection runs = layoutBuilder.aovw( );
		return textMeasurer.__n55026c3bb3656f0474f92b7c(runs, 0, maxWidth, fontRegistry);
	}
	/// <summary>
	/// Rich text always starts left-aligned, and each part switches the layout builder to its own
	/// font, or the style font when it has none, before its text is added.
	/// </summary>
	private ImageSize MeasureText(TextRuns richText, CellStyle style, Double maxWidth)
	{
		BeginParagraph(style, TextAlignment3.Left, richText.GetText( ));
		ExcelFont defaultFont = style.Font;
		Boolean wrapText = style.WrapText;
		foreach(FontSpec part in richText)
		{
			ExcelFont font = part.HasFont( ) ? part.GetFont( ) : defaultFont;
			layoutBuilder.aovm(GetFontElement(new FontMeasureKey(font.Name, font.Weight, font.Italic, 0)), false).aovn(font.crnx( ), false);
			AddText(part.GetName( ), wrapText);
		}
		TextRunCollection runs = layoutBuilder.aovw( );
		return textMeasurer.__n55026c3bb3656f0474f92b7c(runs, 0, maxWidth, fontRegistry);
	}
	/// <summary>
	/// Starts a new paragraph on the layout builder with the style font, its size, the culture from
	/// the style overrides, the resolved text direction and the horizontal alignment.
	/// </summary>
	private void BeginParagraph(CellStyle style, TextAlignment3 alignment, String text)
	{
		ExcelFont font = style.Font;
		layoutBuilder.aovv( ).aovg(GetFontElement(new FontMeasureKey(font.Name, font.Weight, font.Italic, 0)), font.crnx( ), GetCulture(((IHolder<StyleOverrides>) style.cokl( )). GetConverted<Style>(overrides => overrides.GetStyle( ))), BorderColor.bzkb, DefaultOptions.bvng, null, null, GetTextDirection(style.TextDirection, text), GetAlignment(style.HorizontalAlignment, alignment), 0, 0);
	}
	/// <summary>
	/// Prefers the style's language tag; otherwise joins ctpl and ctpm with a table label, uses
	/// ctpl alone, or falls back to Account.bsbb() when ctpl is null or there is no style.
	/// </summary>
	private static Account GetCulture(Style style)
	{
		if(style == null) { return Account.bsbb( ); }
		if(style.Language != null) { return Account.bsbf(style.Language.IetfLanguageTag); }
		return style.ctpl != null ? (style.ctpm != null ? Account.bsbf(style.ctpl + StringTable.GetLabel(-535577421) + style.ctpm) : Account.bsbf(style.ctpl)) : Account.bsbb( );
	}
	private static TextDirection4 GetTextDirection(TextDirection direction, String text)
	{
		switch(direction)
		{
		case TextDirection.LeftToRight: return TextDirection4.LeftToRight;
		case TextDirection.RightToLeft: return TextDirection4.RightToLeft;
		// Context and any unlisted direction are decided by the first non-whitespace character of
		// the text.
		case TextDirection.Context: return StartsRightToLeft(text) ? TextDirection4.RightToLeft : TextDirection4.LeftToRight;
		default: return StartsRightToLeft(text) ? TextDirection4.RightToLeft : TextDirection4.LeftToRight;
		}
	}
	/// <summary>
	/// Empty or all-whitespace text counts as left-to-right.
	/// </summary>
	private static Boolean StartsRightToLeft(String text)
	{
		for(Int32 i = 0; i < text.Length; i++)
		{
			if(!Char.IsWhiteSpace(text[i])) { return BidiDetector.abje(text, i); }
		}
		return false;
	}
	private static TextAlignment2 GetAlignment(HorizontalAlignmentStyle horizontal, TextAlignment3 valueAlignment)
	{
		switch(horizontal)
		{
		case HorizontalAlignmentStyle.Left: return TextAlignment2.Left;
		case HorizontalAlignmentStyle.Right: return TextAlignment2.Right;
		case HorizontalAlignmentStyle.Center:
		case HorizontalAlignmentStyle.CenterAcross: return TextAlignment2.Center;
		case HorizontalAlignmentStyle.Justify:
		case HorizontalAlignmentStyle.Distributed: return TextAlignment2.Justify;
		// General and Fill defer to the alignment the value formatter chose, so a value formatted
		// as right-aligned stays right-aligned; anything unmapped falls back to Left.
		case HorizontalAlignmentStyle.General:
		case HorizontalAlignmentStyle.Fill:
			switch(valueAlignment)
			{
			case TextAlignment3.Left: return TextAlignment2.Left;
			case TextAlignment3.Right: return TextAlignment2.Right;
			case TextAlignment3.Center: return TextAlignment2.Center;
			default: return TextAlignment2.Left;
			}
		default: return TextAlignment2.Left;
		}
	}
	/// <summary>
	/// With wrapping, each TokenPattern match becomes an explicit aovu break between pieces, and
	/// empty pieces add no text but keep their break; without wrapping, the matches are removed and
	/// the text is added once.
	/// </summary>
	private void AddText(String text, Boolean wrapText)
	{
		if(wrapText)
		{
			String[] lines = GraphemeRules.TokenPattern.Split(text);
			String line = lines[0];
			if(!String.IsNullOrEmpty(line)) { layoutBuilder.aovt(line); }
			for(Int32 i = 1; i < lines.Length; i++)
			{
				layoutBuilder.aovu( );
				line = lines[i];
				if(!String.IsNullOrEmpty(line)) { layoutBuilder.aovt(line); }
			}
		}
		else { layoutBuilder.aovt(GraphemeRules.TokenPattern.Replace(text, String.Empty)); }
	}
	/// <summary>
	/// Indent applies when text sits on the reading-start side: left in a left-to-right sheet,
	/// right in a right-to-left one, or General resolving to that side. crkb() × Indent × 3 gives 7
	/// × 2 × 3 = 42 pixels for crkb() of 7 and an indent of 2, and Distributed doubles that to 84.
	/// </summary>
	private static Int32 GetIndentWidth(CellStyle style, TextAlignment2 alignment, Boolean rightToLeft, ExcelFile workbook)
	{
		HorizontalAlignmentStyle horizontal = style.HorizontalAlignment;
		if(horizontal == (rightToLeft ? HorizontalAlignmentStyle.Right : HorizontalAlignmentStyle.Left) || horizontal == HorizontalAlignmentStyle.General && alignment == (rightToLeft ? TextAlignment2.Right : TextAlignment2.Left))
		{
			return workbook.crkb( ) * style.Indent * 3;
		}
		return horizontal == HorizontalAlignmentStyle.Distributed ? 2 * workbook.crkb( ) * style.Indent * 3 : 0;
	}
	/// <summary>
	/// Hidden columns contribute nothing to a merged range's width.
	/// </summary>
	private static Double GetAvailableWidth(ExcelColumnCollection columns, CellRange merged, Int32 columnIndex)
	{
		if(merged == null) { return columns[columnIndex].GetWidth(LengthUnit.Point); }
		Double width = 0;
		for(Int32 i = merged.FirstColumnIndex; i <= merged.LastColumnIndex; i++)
		{
			ExcelColumn column = columns[i];
			width += column.Hidden ? 0 : column.GetWidth(LengthUnit.Point);
		}
		return width;
	}
	/// <summary>
	/// Fixed widths for 96, 120 and 240 dpi; otherwise 2 × round(7.4 × dpi / 96) + 3, so 144 dpi
	/// gives 2 × 11 + 3 = 25 pixels.
	/// </summary>
	private static Int32 GetFilterButtonWidth( )
	{
		Double dpi = ExcelViewOptions.Dpi;
		if(dpi == 96)
			return 16;
		if(dpi == 120)
			return 20;
		return dpi == 240 ? 42 : 2 * ((Int32) (7.4 * dpi / 96 + 0.5)) + 3;
	}
	/// <summary>
	/// Yields rows lazily with each row's last allocated column index.
	/// </summary>
	private static IEnumerable<RowSpan> EnumerateRows(CellRange range, Int32 lastRowIndex)
	{
		ExcelRowCollection rows = range.Parent.Rows;
		for(Int32 i = range.FirstRowIndex; i <= lastRowIndex; i++)
		{
			ExcelRow row = rows[i];
			yield return new RowSpan(row, row.AllocatedCells.Count - 1);
		}
	}
	/// <summary>
	/// Captures per-worksheet settings once per fitting pass; the filter fields are -1 when the
	/// sheet has no filter, and MeasureCellWidth checks that value to skip filter-button padding.
	/// </summary>
	public sealed class SheetFormatContext
	{
		public readonly NumberFormatParser.NumberFormatFactory FormatFactory;
		public readonly Boolean ShowColumnsRightToLeft;
		public readonly ExcelFile Workbook;
		public readonly Int32 FilterFirstRow, FilterFirstColumn, FilterLastColumn;
		public SheetFormatContext(ExcelWorksheet worksheet)
		{
			FormatFactory = new NumberFormatParser.NumberFormatFactory(worksheet.Parent.Use1904DateSystem, false);
			ShowColumnsRightToLeft = worksheet.ViewOptions.ShowColumnsFromRightToLeft;
			Workbook = worksheet.Parent;
			if(worksheet.Filter != null)
			{
				CellRange filterRange = worksheet.Filter.Range;
				FilterFirstRow = filterRange.FirstRowIndex;
				FilterFirstColumn = filterRange.FirstColumnIndex;
				FilterLastColumn = filterRange.LastColumnIndex;
			}
			else { FilterFirstRow = -1; FilterFirstColumn = -1; FilterLastColumn = -1; }
		}
	}
	/// <summary>
	/// Releases and nulls the text measurer, so a second call does nothing; instances built without
	/// layout have none to release.
	/// </summary>
	public void Dispose( )
	{
		if(textMeasurer != null)
		{
			textMeasurer.Dispose( ); textMeasurer = null;
		}
	}
}

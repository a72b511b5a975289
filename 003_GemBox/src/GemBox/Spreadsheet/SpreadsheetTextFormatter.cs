/*
 * Measures spreadsheet text so that column widths, row heights and comment boxes can be
 * autofitted. The static AutoFit methods create a text measurer and walk the allocated rows and
 * cells of a range. Each value is either read as rich text or formatted through a
 * NumberFormatFactory, then measured by filling the one shared TextParagraphBuilder and passing
 * the paragraph to SimpleTextFormatter. Typefaces and maximum digit widths are cached per FontKey
 * for the instance's lifetime. Every Measure call clears and refills the builder, so code that
 * reads the builder's alignment must run after the matching Measure call.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using GemBox.Characters;
using GemBox.Drawing;
using GemBox.Drawing.Text;
using GemBox.Drawing.Text.Fonts;
using GemBox.Drawing.Text.Formatting;
using GemBox.Spreadsheet.InlineStyles;
using GemBox.Spreadsheet.NumberFormatParser;
using GemBox.Spreadsheet.Styles;

#nullable enable

namespace GemBox.Spreadsheet
{
	/// <exclude />
	internal sealed class SpreadsheetTextFormatter : IDisposable, IWpfFontPackageProvider
	{
		/// <summary>
		/// Converts degrees to radians (π/180) for the cosine and sine terms of rotated text.
		/// </summary>
		private const double DegToRad = 0.017453292519943295;

		/// <summary>
		/// Has no paragraph builder, so no formatter is created; only the digit-width and
		/// space-width methods can be used, because every measuring path dereferences the builder.
		/// </summary>
		public static SpreadsheetTextFormatter CreateWidthMeasurer(Uri fontsBaseUri, double dpi)
		{
			return new SpreadsheetTextFormatter(fontsBaseUri, dpi, null, false);
		}

		/// <summary>
		/// Creates both the builder and the formatter, which the Measure overloads and
		/// TryMeasureCellWidth require.
		/// </summary>
		public static SpreadsheetTextFormatter CreateTextMeasurer(Uri fontsBaseUri, double dpi, bool allowGdiUsage)
		{
			return new SpreadsheetTextFormatter(fontsBaseUri, dpi, new TextParagraphBuilder(), allowGdiUsage);
		}

		private SpreadsheetTextFormatter(Uri fontsBaseUri, double dpi, TextParagraphBuilder? paragraphBuilder, bool allowGdiUsage)
		{
			this.fontsBaseUri = fontsBaseUri;
			// Converts points to device pixels, for example 96 dpi / 72 = 1.333 pixels per point.
			this.scaleFactor = dpi / 72d;
			this.paragraphBuilder = paragraphBuilder;

			// Advance widths are ignored only when fonts come from a base URI that is not a local
			// file.
			this.formatter = paragraphBuilder != null
				? SimpleTextFormatter.Create(
					this,
					cacheVisualProperties: true,
					scaleFactor: scaleFactor,
					ignoreAdvanceWidth: this.fontsBaseUri != null && !this.fontsBaseUri.IsFile,
					allowGdiUsage: allowGdiUsage
				)
				: null;
		}

		/// <summary>
		/// Looks up or creates a typeface for name, weight and italic, with normal stretch. Every
		/// caller passes Size 0, so one entry serves all sizes. With a base URI, the name gets a
		/// "./#" prefix so the family resolves relative to that URI.
		/// </summary>
		private CanonicalTypeface GetTypeface(FontKey fontKey)
		{
			if (!typefaceCache.TryGetValue(fontKey, out CanonicalTypeface? typeface))
			{
				typefaceCache.Add(fontKey, typeface = mutableTypeface.GetCanonical(FontFamilyIdentifier.Create(fontsBaseUri, fontsBaseUri != null ? "./#" + fontKey.Name : fontKey.Name),
					new TypefaceAxes(fontKey.Italic ? FontStyles.Italic : FontStyles.Normal, FontWeight.FromOpenTypeWeight(fontKey.Weight), FontStretches.Normal)));
			}
			return typeface;
		}

		/// <summary>
		/// Returns the widest advance among the digits '0' to '9' as a fraction of the em and
		/// caches it under the size-0 key. Composite fonts report metrics in thousandths of an em;
		/// glyph fonts report them in design units divided by UnitsPerEm. If no digit maps, the
		/// result stays negative.
		/// </summary>
		private double GetMaximumDigitWidth(FontKey fontKey)
		{
			if (!maximumDigitWidthCache.TryGetValue(fontKey, out double fontWidth))
			{
				CanonicalTypeface typeface = GetTypeface(fontKey);

				if (typeface.IsComposite)
				{
					CharacterMetricsDictionary charMetrics = ((CanonicalCompositeTypeface) typeface).DeviceFontCharacterMetrics;

					fontWidth = -1;
					for (int i = 48; i <= 57; ++i)
					{
						if (charMetrics.TryGetValue(i, out var metrics))
						{
							double f = metrics.AdvanceWidth;
							if (f > fontWidth)
								fontWidth = f;
						}
					}

					fontWidth /= 1000;
				}
				else
				{
					CanonicalGlyphTypeface glyphTypeface = (CanonicalGlyphTypeface) typeface;
					ICharacterToGlyphProvider c2g = glyphTypeface.CharacterToGlyph;
					IGlyphMetricsProvider advanceWidths = glyphTypeface.AdvanceWidths;

					fontWidth = -1;
					for (int i = 48 /* ASCII '0' */; i <= 57 /* ASCII '9' */; ++i)
					{
						if (c2g.TryGet(i, out int glyphIndex))
						{
							int f = advanceWidths[glyphIndex];
							if (f > fontWidth)
								fontWidth = f;
						}
					}

					fontWidth /= glyphTypeface.UnitsPerEm;
				}

				maximumDigitWidthCache.Add(fontKey, fontWidth);
			}

			return fontWidth;
		}

		/// <summary>
		/// Shares the cache with the private overload; the real size in the key keeps these rounded
		/// pixel entries apart from the size-0 em fractions. Example: widest digit 0.55 em at 11 pt
		/// and 96 dpi gives 0.55 × 11 × 1.333 = 8.07, plus 0.5 = 8.57, truncated to 8 px.
		/// </summary>
		public int GetMaximumDigitWidth(string fontName, int fontWeight, bool fontItalic, double fontSize)
		{
			FontKey key = new FontKey(fontName, fontWeight, fontItalic, fontSize);

			if (!maximumDigitWidthCache.TryGetValue(key, out double fontWidth))
			{
				fontWidth = (int) (GetMaximumDigitWidth(new FontKey(fontName, fontWeight, fontItalic, 0d)) * fontSize * this.scaleFactor + 0.5);
				maximumDigitWidthCache.Add(key, fontWidth);
			}

			return (int) fontWidth;
		}

		public int GetMaximumDigitWidth(ExcelFont font)
		{
			return GetMaximumDigitWidth(font.Name, font.Weight, font.Italic, font.SizePoints);
		}

		/// <summary>
		/// Returns the space advance as a fraction of the em, or 0 when the font has no space
		/// glyph. Unlike the digit width, this value is not cached; only the typeface lookup is.
		/// </summary>
		private double GetSpaceWidth(FontKey fontKey)
		{
			double spaceWidth;

			CanonicalTypeface typeface = GetTypeface(fontKey);

			if (typeface.IsComposite)
			{
				if (((CanonicalCompositeTypeface) typeface).DeviceFontCharacterMetrics.TryGetValue(0x20 /* ASCII ' ' */, out var metrics))
					spaceWidth = metrics.AdvanceWidth / 1000.0;
				else
					spaceWidth = 0;
			}
			else
			{
				CanonicalGlyphTypeface glyphTypeface = (CanonicalGlyphTypeface) typeface;
				if (glyphTypeface.CharacterToGlyph.TryGet(0x20 /* ASCII ' ' */, out int glyphIndex))
					spaceWidth = (double) glyphTypeface.AdvanceWidths[glyphIndex] / (double) glyphTypeface.UnitsPerEm;
				else
					spaceWidth = 0;
			}

			return spaceWidth;
		}

		public int GetSpaceWidth(string fontName, int fontWeight, bool fontItalic, double fontSize)
		{
			// Rounds to the nearest pixel, for example 0.25 em × 11 pt × 1.333 = 3.67, plus 0.5,
			// gives 4 px.
			return (int) (GetSpaceWidth(new FontKey(fontName, fontWeight, fontItalic, 0d)) * fontSize * this.scaleFactor + 0.5);
		}

		public int GetSpaceWidth(ExcelFont font)
		{
			return GetSpaceWidth(font.Name, font.Weight, font.Italic, font.SizePoints);
		}

		/// <summary>
		/// Sets each column in the range to the widest measured cell, plus padding from the font's
		/// digit width and 2 px. Cells are skipped if they are in a merge wider than one column,
		/// use ShrinkToFit, or cannot be measured. A column is left unchanged when none of its
		/// cells produced a width.
		/// </summary>
		public static void AutoFitColumnWidth(CellRange range, double scaleFactor)
		{
			ExcelWorksheet sheet = range.Parent;
			ExcelRowCollection rows = sheet.Rows;
			// Rows past the allocated count have no cells, so the range is clipped to them.
			int lastAllocatedRow = Math.Min(rows.Count - 1, range.LastRowIndex);
			if (range.FirstRowIndex > lastAllocatedRow)
				return;

			IEnumerable<RowInfo> rowInfos;
			int lastColumn;

			// A single-column range enumerates rows lazily; that is enough because there is only
			// one column pass. A wider range builds an array instead, since rowInfos is walked
			// once per column.
			if (range.FirstColumnIndex == range.LastColumnIndex)
			{
				rowInfos = GetRowInfos(range, lastAllocatedRow);
				lastColumn = range.LastColumnIndex;
			}
			else
			{
				lastColumn = -1;
				RowInfo[] rowInfosArray = new RowInfo[lastAllocatedRow - range.FirstRowIndex + 1];

				for (int i = 0; i < rowInfosArray.Length; ++i)
				{
					ExcelRow row = rows[range.FirstRowIndex + i];
					RowInfo rowInfo = new RowInfo(row, row.AllocatedCells.IndexOfLastCellWithValue());
					if (rowInfo.LastColumn > lastColumn)
						lastColumn = rowInfo.LastColumn;

					rowInfosArray[i] = rowInfo;
				}

				rowInfos = rowInfosArray;

				// The last column to visit is the furthest cell with a value in any row, clipped
				// to the range.
				lastColumn = Math.Min(lastColumn, range.LastColumnIndex);
			}

			if (range.FirstColumnIndex > lastColumn)
				return;

			var context = new WidthMeasureContext(sheet);
			ExcelColumnCollection columns = sheet.Columns;

			using (SpreadsheetTextFormatter textFormatter = CreateTextMeasurer(FontSettings.FontsBaseUri, ExcelViewOptions.Dpi, allowGdiUsage: true))
			{
				for (int column = range.FirstColumnIndex; column <= lastColumn; ++column)
				{
					// Despite the name, this holds device pixels; scaleFactor is applied only when
					// the width is set.
					double maximumWidthInPoints = 0;

					foreach (RowInfo rowInfo in rowInfos)
					{
						if (column <= rowInfo.LastColumn)
						{
							ExcelCell cell = rowInfo.Row.AllocatedCells[column];

							CellRange? mergedRange = cell.MergedRange;
							if (mergedRange == null || mergedRange.Width == 1)
							{
								CellStyle style = cell.Style;
								if (!style.ShrinkToFit && textFormatter.TryMeasureCellWidth(cell, style, rowInfo.Row, column, context, out int devicePixelWidth))
								{
									devicePixelWidth +=
										LengthUnitConverter.GetPadding(textFormatter.GetMaximumDigitWidth(style.Font)) + 2;

									if (devicePixelWidth > maximumWidthInPoints)
										maximumWidthInPoints = devicePixelWidth;
								}
							}
						}
					}

					if (maximumWidthInPoints > 0)
						columns[column].SetWidth(maximumWidthInPoints * scaleFactor, LengthUnit.DevicePixel);
				}
			}
		}

		/// <summary>
		/// Returns false when the value is null, the text is vertical, or the formatted value is
		/// empty. Otherwise it converts the measured size to a device-pixel width according to the
		/// rotation. SetProperties must run first, because the indent and the filter-button check
		/// both read the alignment it wrote into the builder.
		/// </summary>
		public bool TryMeasureCellWidth(ExcelCell cell, CellStyle style, ExcelRow row, int column, WidthMeasureContext context, out int devicePixelWidth)
		{
			devicePixelWidth = 0;

			if (cell.Value == null)
				return false;

			if (style.IsTextVertical)
				return false;

			int rotation = style.Rotation;
			// Wrapped text turned by 90 degrees wraps against the row height; 0 means the text is
			// measured without a width limit.
			double availableWidth = ((rotation == 90 || rotation == -90) && style.WrapText) ? row.GetHeight(LengthUnit.Point) : 0d;

			bool cannotMeasure = false;
			Size size = default;

			// We measure simple strings with the Paragraph measurements, as that handles bidi and vertical alignment.
			if (cell.ValueInternal is RichTextString richTextString)
			{
				size = Measure(richTextString, style, availableWidth);
			}
			else
			{
				// The font colour from the number format is not needed for size and is discarded.
				var formattedValue = context.NumberFormatFactory.GetOrCreateFormattedValue(cell, out var numberAlignment, out SpreadsheetColor? _);

				if (string.IsNullOrEmpty(formattedValue))
				{
					cannotMeasure = true;
				}
				else
				{
					size = Measure(formattedValue, style, numberAlignment, availableWidth);
				}
			}

			if (cannotMeasure)
				return false;

			// The below code ensures the cell width for a various rotations.
			if (rotation == -90)
			{
				devicePixelWidth = LengthUnitConverter.ConvertToDevicePixel(size.Height, LengthUnit.Point);
			}
			else if (rotation == 90)
			{
				devicePixelWidth = LengthUnitConverter.ConvertToDevicePixel(size.Height, LengthUnit.Point);
			}
			else if (rotation == 0)
			{
				devicePixelWidth = LengthUnitConverter.ConvertToDevicePixel(size.Width, LengthUnit.Point) + GetIndent(style, paragraphBuilder!.Properties.TextAlignment, context.ShowColumnsFromRightToLeft, context.Workbook);
			}
			else
			{
				// Width is cos × text width + sin × (text height + 8). Example at 45° with 100 ×
				// 12 pt: 0.707 × 100 + 0.707 × 20 = 84.9 pt.
				double widthInPoints = Math.Cos(Math.Abs(rotation) * DegToRad) * (double) size.Width + Math.Sin(Math.Abs(rotation) * DegToRad) * (size.Height + 8d);
				devicePixelWidth = LengthUnitConverter.ConvertToDevicePixel(widthInPoints, LengthUnit.Point);
			}

			// A FilterHeaderRow of -1 means the sheet has no filter; otherwise only cells in its
			// first row and within its column span get room for the button.
			if (context.FilterHeaderRow != -1
				&& context.FilterHeaderRow == row.Index
				&& column >= context.FilterFirstColumn
				&& column <= context.FilterLastColumn
			)
			{
				TextAlignment alignment = paragraphBuilder!.Properties.TextAlignment;
				if (alignment == TextAlignment.Left || alignment == TextAlignment.Center)
				{
					// autofilter header rows don't support rotated cell text.
					int filterButtonSizeInDevicePixel = GetFilterButtonSize();

					devicePixelWidth += filterButtonSizeInDevicePixel;
					// Centred text gets the button width on both sides so that it stays centred
					// beside the button.
					if (alignment == TextAlignment.Center)
						devicePixelWidth += filterButtonSizeInDevicePixel;
				}
			}

			return true;
		}

		/// <summary>
		/// Sets each allocated row in the range to its tallest measured cell, in points. Cells are
		/// skipped if they are empty, use ShrinkToFit or vertical text, or sit in a merged range.
		/// Merged cells are measured only when autoFitMergedRanges is set, and then only in the
		/// merge's first row.
		/// </summary>
		public static void AutoFitRowHeight(CellRange range, bool autoFitMergedRanges)
		{
			ExcelWorksheet sheet = range.Parent;
			ExcelRowCollection rows = sheet.Rows;
			int lastAllocatedRow = Math.Min(rows.Count - 1, range.LastRowIndex);

			if (range.FirstRowIndex > lastAllocatedRow)
				return;

			// Formats values with the workbook's 1904 date setting, so dates render as they appear
			// in the sheet.
			NumberFormatFactory numberFormatFactory = new NumberFormatFactory(sheet.Parent.Use1904DateSystem, false);
			ExcelColumnCollection columns = sheet.Columns;

			using (SpreadsheetTextFormatter textFormatter = CreateTextMeasurer(FontSettings.FontsBaseUri, ExcelViewOptions.Dpi, allowGdiUsage: false))
			{
				for (int rowIdx = range.FirstRowIndex; rowIdx <= lastAllocatedRow; ++rowIdx)
				{
					ExcelRow row = rows[rowIdx];
					ExcelCellCollection cells = row.AllocatedCells;
					int lastColumn = Math.Min(cells.Count - 1, range.LastColumnIndex);
					if (range.FirstColumnIndex > lastColumn)
						continue;

					double maximumHeightInPoints = 0;
					bool isMergedRangeMaximum = false;

					for (int column = range.FirstColumnIndex; column <= lastColumn; ++column)
					{
						ExcelCell cell = cells[column];

						if (cell.Value == null)
							continue;

						CellRange? mergedRange = cell.MergedRange;
						if (mergedRange != null && (!autoFitMergedRanges || mergedRange.FirstRowIndex != rowIdx))
							continue;

						CellStyle style = cell.Style;
						if (style.ShrinkToFit || style.IsTextVertical)
							continue;

						int rotation = style.Rotation;
						// Horizontally wrapped text wraps at the column width, which is the summed
						// width for a merged range.
						double availableWidth = rotation != 90 && rotation != -90 && style.WrapText ? GetColumnWidth(columns, mergedRange, column) : 0d;

						bool cannotMeasure = false;
						Size size = default;

						// We measure simple strings with the Paragraph measurements, as that handles bidi and vertical alignment.
						if (cell.ValueInternal is RichTextString richTextString)
						{
							size = textFormatter.Measure(richTextString, style, availableWidth);
						}
						else
						{
							var formattedValue = numberFormatFactory.GetOrCreateFormattedValue(cell, out var numberAlignment, out SpreadsheetColor? _);

							if (string.IsNullOrEmpty(formattedValue))
							{
								cannotMeasure = true;
							}
							else
							{
								size = textFormatter.Measure(formattedValue, style, numberAlignment, availableWidth);
							}
						}

						if (cannotMeasure)
							continue;

						double heightInPoints;

						// The below code ensures the cell height for a various rotations.
						if (rotation == -90)
						{
							heightInPoints = size.Width;
						}
						else if (rotation == 90)
						{
							heightInPoints = size.Width;
						}
						else if (rotation == 0)
						{
							heightInPoints = size.Height;
						}
						else
						{
							// Height is cos × text height + sin × text width. Example at 30° with
							// 60 × 15 pt: 0.866 × 15 + 0.5 × 60 = 43.0 pt.
							heightInPoints = Math.Cos(Math.Abs(rotation) * DegToRad) * (double) size.Height + Math.Sin(Math.Abs(rotation) * DegToRad) * size.Width;
						}

						if (heightInPoints > maximumHeightInPoints)
						{
							maximumHeightInPoints = heightInPoints;
							isMergedRangeMaximum = mergedRange != null;
						}
					}

					// In case all values are empty do not set the height.
					if (maximumHeightInPoints > 0)
					{
						row.SetHeight(maximumHeightInPoints, LengthUnit.Point);
						// The row is marked as having a custom height only when the tallest cell
						// belongs to a merged range.
						row.CustomHeightInternal = isMergedRangeMaximum;
					}
				}
			}
		}

		/// <summary>
		/// Sizes the comment box from its text measured in the workbook's Normal style. The result
		/// is scaled and padded, and the bottom-right anchor is cleared so that the computed size
		/// is used.
		/// </summary>
		public static void AutoFitComment(ExcelComment comment, double scaleFactor)
		{
			// Avoid empty comments
			string commentValue = comment.Text;
			if (string.IsNullOrEmpty(commentValue))
				return;

			Size size;
			using (SpreadsheetTextFormatter textFormatter = CreateTextMeasurer(FontSettings.FontsBaseUri, ExcelViewOptions.Dpi, allowGdiUsage: true))
			{
				// We measure simple strings with the Paragraph measurements, as that handles bidi and vertical alignment.
				if (comment.TextInternal is RichTextString richTextString)
				{
					// Measure the text without any height rectangle constraint.
					size = textFormatter.Measure(richTextString, (CellStyle) comment.Worksheet.Parent.Styles.Normal, 0d);
				}
				else
				{
					size = textFormatter.Measure(commentValue, (CellStyle) comment.Worksheet.Parent.Styles.Normal, NumberFormatAlignment.Left, 0d);
				}

				// Example: an unwrapped size of 400 × 15 has area 6000, so the width becomes 2 ×
				// sqrt(3000) = 109.5 and the text is measured again at that width.
				if (UnicodeUtility.NewLineRegex.IsMatch(commentValue))
				{
					// When line breaks are manually inserted, Excel uses the line breaks inserted in the text.
				}
				// ReSharper disable once CompareOfFloatsByEqualityOperator
				else if (size.Width >= 100 && size.Height != 0)
				{
					// Find the width of a rectangle with sides in 2:1 ratio and the same area, which text fits within.
					double constrainingWidth = 2 * Math.Sqrt(size.Width * size.Height / 2);

					// Measure the text within the found rectangle, due to Excel autowrapping the comment text.
					if (comment.TextInternal is RichTextString richTextString2)
					{
						size = textFormatter.Measure(richTextString2, (CellStyle) comment.Worksheet.Parent.Styles.Normal, constrainingWidth);
					}
					else
					{
						size = textFormatter.Measure(commentValue, (CellStyle) comment.Worksheet.Parent.Styles.Normal, NumberFormatAlignment.Left, constrainingWidth);
					}

					// Assign constraining width as width, as autofit should fit the text into a single row,
					// without lines clipped by the comment rectangle.
					size.Width = constrainingWidth;
				}
			}

			// Width and height are multiplied by scaleFactor before the padding is added.
			comment.AutofittedSize = new Size(
				size.Width * scaleFactor + 5, // Excel gives more space for comments (5px in total).
				size.Height * scaleFactor + 5 // Excel gives more space for comments (5px in total).
			);

			// Remove any defined bottomRightCell value due to Excel overwriting our AutofittedSize.
			comment.BottomRightCell = null;
		}

		/// <summary>
		/// SetProperties clears the builder and applies the cell style before the text is appended;
		/// the formatter then lays out the paragraph within availableWidth.
		/// </summary>
		private Size Measure(string value, CellStyle style, NumberFormatAlignment alignment, double availableWidth)
		{
			bool wrapText = style.WrapText;

			SetProperties(style, alignment, value);
			Append(value, wrapText);
			TextParagraph paragraph = paragraphBuilder!.ToParagraph();
			return formatter!.Measure(paragraph, differentBoundsCount: 0, availableWidth);
		}

		/// <summary>
		/// The paragraph defaults come from the cell style with left alignment. Each run then
		/// switches the typeface and size to its own font, or back to the style font, before its
		/// text is appended. Flow direction is taken from the whole text.
		/// </summary>
		private Size Measure(RichTextString value, CellStyle style, double availableWidth)
		{
			SetProperties(style, NumberFormatAlignment.Left, value.Text);
			ExcelFont styleFont = style.Font;
			bool wrapText = style.WrapText;

			foreach (RichTextRun item in value)
			{
				ExcelFont font = item.HasFont ? item.Font : styleFont;
				paragraphBuilder!.SetTypeface(GetTypeface(new FontKey(font.Name, font.Weight, font.Italic, 0)), false).SetSize(font.SizePoints, false);
				Append(item.Text, wrapText);
			}

			TextParagraph paragraph = paragraphBuilder!.ToParagraph();
			return formatter!.Measure(paragraph, differentBoundsCount: 0, availableWidth);
		}

		/// <summary>
		/// Clearing first keeps text from an earlier measurement out of this paragraph. Colour and
		/// typography are fixed because they do not affect size. Language comes from the named
		/// style attached to the cell format.
		/// </summary>
		private void SetProperties(CellStyle style, NumberFormatAlignment alignment, string value)
		{
			ExcelFont font = style.Font;
			paragraphBuilder!
				.Clear()
				.SetProperties(
					GetTypeface(new FontKey(font.Name, font.Weight, font.Italic, 0)),
					font.SizePoints,
					GetLanguage(((IFormatHandler<CellFormatData>) style.Handler).Get<Style?>(data => data.Style)),
					Colors.Black, TypographyFeatures.None,
					null, null,
					GetFlowDirection(style.TextDirection, value),
					GetAlignment(style.HorizontalAlignment, alignment),
					0, 0);
		}

		/// <summary>
		/// Falls back to en-US when there is no style or no language. A preserved language and
		/// country are joined with a hyphen, for example "de" and "AT" give "de-AT".
		/// </summary>
		private static Language GetLanguage(Style? style)
		{
			if (style == null)
				return Language.EnglishUnitedStates;

			if (style.Language != null)
				return Language.GetLanguage(style.Language.IetfLanguageTag);

			if (style.preservedLanguage is string lang)
				return Language.GetLanguage(style.preservedCountry is string country ? lang + "-" + country : lang);

			return Language.EnglishUnitedStates;
		}

		private static FlowDirection GetFlowDirection(TextDirection textDirection, string value)
		{
			switch (textDirection)
			{
				case TextDirection.LeftToRight: return FlowDirection.LeftToRight;
				case TextDirection.RightToLeft: return FlowDirection.RightToLeft;
				// Context, and any other value, detect the direction from the text itself.
				case TextDirection.Context: return IsRtlStrong(value) ? FlowDirection.RightToLeft :FlowDirection.LeftToRight;

				default: return IsRtlStrong(value) ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;
			}
		}

		/// <summary>
		/// Only the first non-whitespace character decides; for "  123" the character '1' at index
		/// 2 is checked. Empty or all-whitespace text counts as left-to-right.
		/// </summary>
		private static bool IsRtlStrong(string value)
		{
			for (int i = 0; i < value.Length; i++)
			{
				if (!char.IsWhiteSpace(value[i]))
				{
					return CharacterInfo.IsRtlStrong(value, i);
				}
			}

			return false;
		}

		/// <summary>
		/// General and Fill follow the number format's own alignment. CenterAcross is measured as
		/// centred and Distributed as justified.
		/// </summary>
		private static TextAlignment GetAlignment(HorizontalAlignmentStyle alignment, NumberFormatAlignment numberAlignment)
		{
			switch (alignment)
			{
				default:
				case HorizontalAlignmentStyle.General:
				case HorizontalAlignmentStyle.Fill:
					switch (numberAlignment)
					{
						default:
						case NumberFormatAlignment.Left: return TextAlignment.Left;
						case NumberFormatAlignment.Right: return TextAlignment.Right;
						case NumberFormatAlignment.Center: return TextAlignment.Center;
					}

				case HorizontalAlignmentStyle.Left: return TextAlignment.Left;
				case HorizontalAlignmentStyle.Right: return TextAlignment.Right;
				case HorizontalAlignmentStyle.Center: return TextAlignment.Center;
				case HorizontalAlignmentStyle.Justify: return TextAlignment.Justify;
				case HorizontalAlignmentStyle.CenterAcross: return TextAlignment.Center;
				case HorizontalAlignmentStyle.Distributed: return TextAlignment.Justify;
			}
		}

		/// <summary>
		/// With wrapping, each line break becomes AppendLine. Empty pieces are skipped but still
		/// produce their break, so "a\n\nb" yields a, break, break, b. Without wrapping, breaks are
		/// removed so the text stays on one line.
		/// </summary>
		private void Append(string value, bool wrapText)
		{
			if (wrapText)
			{
				string[] lines = UnicodeUtility.NewLineRegex.Split(value);

				string line = lines[0];
				if (!string.IsNullOrEmpty(line))
					paragraphBuilder!.Append(line);

				for (int i = 1; i < lines.Length; i++)
				{
					paragraphBuilder!.AppendLine();

					line = lines[i];
					if (!string.IsNullOrEmpty(line))
						paragraphBuilder.Append(line);
				}
			}
			else
			{
				paragraphBuilder!.Append(UnicodeUtility.NewLineRegex.Replace(value, string.Empty));
			}
		}

		/// <summary>
		/// Returns indent pixels as SpaceWidth × Indent × 3, only when the text sits against the
		/// leading edge. Example: space width 4 and indent 2 give 24 px. Distributed alignment
		/// indents both sides, giving 48 px.
		/// </summary>
		private static int GetIndent(CellStyle style, TextAlignment alignment, bool showColumnsFromRightToLeft, ExcelFile workbook)
		{
			switch (style.HorizontalAlignment)
			{
				case HorizontalAlignmentStyle.Left when !showColumnsFromRightToLeft:
				case HorizontalAlignmentStyle.Right when showColumnsFromRightToLeft:
					return workbook.SpaceWidth * style.Indent * 3;

				case HorizontalAlignmentStyle.General when alignment == (showColumnsFromRightToLeft ? TextAlignment.Right : TextAlignment.Left):
					return workbook.SpaceWidth * style.Indent * 3;

				case HorizontalAlignmentStyle.Distributed:
					return 2 * workbook.SpaceWidth * style.Indent * 3;

				default:
					return 0;
			}
		}

		/// <summary>
		/// Sums the widths of every column in a merged range, so wrapped text can use the full
		/// merged width.
		/// </summary>
		private static double GetColumnWidth(ExcelColumnCollection columns, CellRange? mergedRange, int column)
		{
			if (mergedRange == null)
				return columns[column].GetWidth(LengthUnit.Point);

			double width = 0;
			for (int mergedColumn = mergedRange.FirstColumnIndex; mergedColumn <= mergedRange.LastColumnIndex; ++mergedColumn)
				width += columns[mergedColumn].GetWidth(LengthUnit.Point);
			return width;
		}

		/// <summary>
		/// Nulling the formatter makes a second call do nothing. The font package is released only
		/// on this branch, that is, only for a text measurer.
		/// </summary>
		public void Dispose()
		{
			if (formatter != null)
			{
				formatter.Dispose();
				formatter = null;

				fontPackage?.Dispose();
				fontPackage = null;
			}
		}

		/// <summary>
		/// Yields rows lazily, with the last allocated cell as the column bound; values are not
		/// checked here.
		/// </summary>
		private static IEnumerable<RowInfo> GetRowInfos(CellRange range, int lastAllocatedRow)
		{
			ExcelRowCollection rows = range.Parent.Rows;
			for (int i = range.FirstRowIndex; i <= lastAllocatedRow; ++i)
			{
				ExcelRow row = rows[i];
				yield return new RowInfo(row, row.AllocatedCells.Count - 1);
			}
		}

		/// <summary>
		/// Uses fixed button sizes at 96, 120 and 240 dpi, and a formula otherwise. Example at 144
		/// dpi: 7.4 × 1.5 + 0.5 = 11.6, truncated to 11, so the size is 2 × 11 + 3 = 25 px.
		/// </summary>
		private static int GetFilterButtonSize() => ExcelViewOptions.Dpi switch
		{
			96d => 16,
			120d => 20,
			240d => 42,
			_ => 2 * (int) (7.4 * ExcelViewOptions.Dpi / 96.0 + 0.5) + 3
		};

		/// <summary>
		/// Holds per-sheet values computed once and reused for every cell during a column autofit.
		/// </summary>
		public sealed class WidthMeasureContext
		{
			public readonly NumberFormatFactory NumberFormatFactory;
			public readonly bool ShowColumnsFromRightToLeft;
			public readonly ExcelFile Workbook;
			public readonly int FilterHeaderRow;
			public readonly int FilterFirstColumn;
			public readonly int FilterLastColumn;

			public WidthMeasureContext(ExcelWorksheet sheet)
			{
				NumberFormatFactory = new NumberFormatFactory(sheet.Parent.Use1904DateSystem, false);
				ShowColumnsFromRightToLeft = sheet.ViewOptions.ShowColumnsFromRightToLeft;
				Workbook = sheet.Parent;

				// The filter's header is the first row of its range; -1 marks every filter field
				// when there is no filter.
				if (sheet.Filter is { } filter)
				{
					CellRange range = filter.Range;
					FilterHeaderRow = range.FirstRowIndex;
					FilterFirstColumn = range.FirstColumnIndex;
					FilterLastColumn = range.LastColumnIndex;
				}
				else
				{
					FilterHeaderRow = -1;
					FilterFirstColumn = -1;
					FilterLastColumn = -1;
				}
			}
		}

		/// <summary>
		/// Cache key compared on all four fields. Size 0 marks size-independent entries, such as
		/// typefaces and em-based digit widths.
		/// </summary>
		private readonly struct FontKey : IEquatable<FontKey>
		{
			public readonly string Name;
			public readonly int Weight;
			public readonly bool Italic;
			public readonly double Size;

			public FontKey(string name, int weight, bool italic, double size)
			{
				Name = name;
				Weight = weight;
				Italic = italic;
				Size = size;
			}

			public override bool Equals(object? obj)
			{
				return obj is FontKey ? Equals((FontKey) obj) : false;
			}

			public bool Equals(FontKey other)
			{
				return Italic == other.Italic && Weight == other.Weight && Size == other.Size && Name == other.Name;
			}

			public override int GetHashCode()
			{
				return HashCode.Combine(Name.GetHashCode(), Weight, Italic.GetHashCode(), Size.GetHashCode());
			}

			public override string ToString()
			{
				return string.Format(null, "Name: {0}, Weight: {1}, Italic: {2}, Size: {3}", Name, Weight, Italic, Size);
			}
		}

		/// <summary>
		/// Pairs a row with the highest column index worth reading in it, so that cells beyond it
		/// are not indexed.
		/// </summary>
		private readonly struct RowInfo
		{
			public readonly ExcelRow Row;
			public readonly int LastColumn;

			public RowInfo(ExcelRow row, int lastColumn)
			{
				Row = row;
				LastColumn = lastColumn;
			}
		}

		/// <summary>
		/// Creates the font package on first request; Dispose releases it.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		WpfFontPackage IWpfFontPackageProvider.FontPackage => fontPackage ?? (fontPackage = new WpfFontPackage(false));

		private readonly Uri? fontsBaseUri;
		private readonly double scaleFactor;
		private readonly TextParagraphBuilder? paragraphBuilder;
		/// <summary>
		/// Keyed only with Size 0, so each face is resolved once regardless of point size.
		/// </summary>
		private readonly Dictionary<FontKey, CanonicalTypeface> typefaceCache = new Dictionary<FontKey, CanonicalTypeface>();
		/// <summary>
		/// Holds em fractions under size-0 keys and rounded pixel widths under keys with a real
		/// size.
		/// </summary>
		private readonly Dictionary<FontKey, double> maximumDigitWidthCache = new Dictionary<FontKey, double>();
		private readonly MutableTypeface mutableTypeface = new MutableTypeface();
		/// <summary>
		/// Null for a width measurer and after Dispose.
		/// </summary>
		private SimpleTextFormatter? formatter;
		private WpfFontPackage? fontPackage;
	}
}

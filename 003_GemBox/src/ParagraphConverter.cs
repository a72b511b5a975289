/*
 * Converts GemBox.Spreadsheet drawing text paragraphs into layout paragraphs (LayoutNode2), and
 * maps text box settings to ConversionOptions. ConvertParagraph builds the paragraph format and an
 * optional list symbol, then points currentLine at the new paragraph's elements and sends each
 * run, field and line break down a pipeline. SplitByScript cuts text where East Asian and other
 * characters meet, caps handling upper-cases the text or builds small caps, AddFontFallbackRuns
 * splits it again by font fallback, and AddFormattedRun appends the pieces. Styles are
 * canonicalised through the shared styleInterner, and every split reuses the one textBuffer.
 */
using External.Svg;
using GemBox.Spreadsheet;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using auto = External.Rendering.DocumentObjectModel;

internal sealed partial class ParagraphConverter {

	private readonly FontRegistry fontRegistry;
	private readonly Interner<TextStyle3> styleInterner;
	private readonly KeyedItemCollection2<Stream> streamBucket;
	/// <summary>
	/// Taken from context.isDraft and used only as the flag passed to
	/// ParagraphFinisher.TruncateFormattedTextAtDoubleBreak.
	/// </summary>
	private readonly bool rightToLeft;
	private readonly ExcelWriterContext context;

	/// <summary>
	/// Passed to ConvertParagraphFormat for percent line spacing, where NaN counts as 0.
	/// </summary>
	private double baseFontSize;
	/// <summary>
	/// Maps a paragraph to its list symbol: a string becomes a text bullet and any other value is
	/// cast to PictureContent; null turns symbols off.
	/// </summary>
	private IDictionary<GemBox.Spreadsheet.Drawing.TextParagraph, object> paragraphOverrides;
	/// <summary>
	/// Scratch buffer shared by every SplitByScript call; it is cleared at the start of a split and
	/// after each yielded segment, and each segment is copied out with ToString first.
	/// </summary>
	private readonly StringBuilder textBuffer = new StringBuilder();
	/// <summary>
	/// Reset to true at the start of a paragraph, at each line break and at each field.
	/// </summary>
	private bool startOfLine = true;

	public ParagraphConverter(ExcelWriterContext context)
	{
		this.fontRegistry = context.settings;
		this.styleInterner = context.styles;
		this.streamBucket = context.GetStreamCache();
		this.rightToLeft = context.isDraft;
		this.context = context;
	}

	public double GetBaseFontSize() => this.baseFontSize;

	public void SetBaseFontSize(double value) => this.baseFontSize = value;

	public IDictionary<GemBox.Spreadsheet.Drawing.TextParagraph, object> GetParagraphOverrides() => this.paragraphOverrides;

	public void SetParagraphOverrides(IDictionary<GemBox.Spreadsheet.Drawing.TextParagraph, object> value) => this.paragraphOverrides = value;

	/// <summary>
	/// Order matters: the format is set first so that the spacing overrides below and the end style
	/// can be applied to it, and currentLine must point at paragraph.Elements before any element is
	/// converted, because AddElement and AddFormattedRun write through it.
	/// </summary>
	public LayoutNode2 ConvertParagraph(GemBox.Spreadsheet.Drawing.TextParagraph spreadsheetParagraph, int index, int paragraphCount)
	{
		var paragraph = new LayoutNode2();
		paragraph.SetFormat(ParagraphConverter.ConvertParagraphFormat(spreadsheetParagraph.Format, this.context, this.GetBaseFontSize()));
		paragraph.SetGroup(this.ConvertOverriddenParagraph(spreadsheetParagraph));

		if (spreadsheetParagraph.EndParagraphFormat != null)
		{
			// A throwaway run attached to the paragraph's elements takes on EndParagraphFormat, so
			// that its resolved TextFormat can be turned into the interned end-of-paragraph style.
			var endRun = new GemBox.Spreadsheet.Drawing.TextRun();
			endRun.ParentElements = spreadsheetParagraph.Elements;
			FormatApplier.ApplyFormat<GemBox.DrawingML.TextFormatData>(endRun, spreadsheetParagraph.EndParagraphFormat);
			paragraph.GetFormat().SetEndTextStyle(this.styleInterner.Intern(SpreadsheetDrawingMappings.ToTextStyle(endRun.Format, this.context, ' ')));
		}

		// The first paragraph gets no space above it and the last gets no space below it; a single
		// paragraph (index 0, count 1) gets neither.
		if (index == 0)
			paragraph.GetFormat().SetSpacingBefore(0);
		if (index == paragraphCount - 1)
			paragraph.GetFormat().SetSpacingAfter(0);

		this.startOfLine = true;

		this.currentLine = paragraph.Elements;
		foreach (var item in spreadsheetParagraph.Elements)
			this.ConvertElement(item);
		ParagraphFinisher.TruncateFormattedTextAtDoubleBreak(paragraph, this.rightToLeft);
		// Cleared so that no later call can append to a paragraph that has already been returned.
		this.currentLine = null;

		return paragraph;
	}

	/// <summary>
	/// Returns a bullet ListParagraph only if the paragraph has elements and an entry in
	/// paragraphOverrides; otherwise it returns null. Its indentation is the absolute value of the
	/// special (hanging) indentation in points.
	/// </summary>
	private ListParagraph ConvertOverriddenParagraph(GemBox.Spreadsheet.Drawing.TextParagraph paragraph)
	{
		if (paragraph.Elements.Count > 0 && this.GetParagraphOverrides() != null
			&& this.GetParagraphOverrides().TryGetValue(paragraph, out var result))
		{
			var paragraphFormat = paragraph.Format;
			var textListFormat = paragraphFormat.List;

			var symbol = new ListParagraph();
			symbol.SetIndentation(Math.Abs(paragraph.Format.IndentationSpecial.To(LengthUnit.Point)));
			symbol.SetIsBullet(true);

			if (result is string s)
			{
				var formattedText = new auto::FormattedText()
				{
					// The bullet font comes from the list's color, size and font settings, and the
					// font key is resolved against the bullet's first character.
					Font = ParagraphConverter.CreateFontDescriptor(
						paragraphFormat.Character, textListFormat.Color, textListFormat.Size, textListFormat.GetFont(),
						CharWidthClass.Latin,
						s[0],
						this.fontRegistry.GetFontProvider(), this.styleInterner)
				};

				foreach (Cell piece in this.CreateTextPieces(s, formattedText.Font.GetIsSymbol()))
					formattedText.Elements.Add(piece);

				symbol.Elements.Add(formattedText);
			}
			else
			{
				var formattedText = new auto::FormattedText()
				{
					Font = ParagraphConverter.CreateFontDescriptor(
						paragraphFormat.Character, textListFormat.Color, textListFormat.Size, textListFormat.GetFont(),
						CharWidthClass.Latin,
						' ',
						this.fontRegistry.GetFontProvider(), this.styleInterner)
				};
				// The picture bullet is 0.7 times the bullet font size in height, with width
				// scaled to keep the aspect ratio: for a 20 pt font and a 100×50 image, the height
				// is 14 and the width is 14 / 50 × 100 = 28.
				var imageSize = formattedText.Font.GetSize() * 0.7;

				var pictureContent = (GemBox.Spreadsheet.Drawing.PictureContent)result;
				var stream = pictureContent.Content.ToMemoryStream();
				ImageSize imageDimensions;
				// SVG, EMF and WMF are measured by their own parsers and throw
				// NotSupportedException when their size can't be read; other formats go to
				// ImageDimensions.
				var imageType = ChartModel.DetectType(stream, out string extension);
				if (imageType == ImageFormat.Svg)
				{
					if (!SvgFragment.TryGetDimensions(stream, out imageDimensions))
						throw new NotSupportedException(StringTable.GetLabel(-535792565));
				}
				else if (imageType == ImageFormat.Emf)
				{
					if (!CanvasContext.TryGetDimensions(stream, out imageDimensions))
						throw new NotSupportedException(StringTable.GetLabel(-535622057));
				}
				else if (imageType == ImageFormat.Wmf)
				{
					if (!WmfParser.TryGetDimensions(stream, out imageDimensions))
						throw new NotSupportedException(StringTable.GetLabel(-535787409));
				}
				else
					imageDimensions = ImageDimensions.Instance.GetDimensions(stream, out double _);
				imageDimensions = new ImageSize(
					imageSize / imageDimensions.GetHeight() * imageDimensions.GetWidth(), imageSize
				);

				var image = new EmbeddedPicture();
				image.SetImage(stream);
				image.SetExtension(ImageDataConverter.GetStreamExtension(pictureContent.Content));
				image.SetStreamFileName(stream);
				image.SetPartName(stream);
				image.SetSize(imageDimensions);

				// The picture is registered in the shared stream cache as well as added to the
				// bullet's text.
				this.streamBucket.AddItem(image);
				formattedText.Elements.Add(image);

				symbol.Elements.Add(formattedText);
			}

			// In right-to-left paragraphs the symbol is mirrored after its content is built.
			if (paragraph.Format.RightToLeft)
				symbol.MirrorTransformToWords();

			return symbol;
		}
		return null;
	}

	/// <summary>
	/// Runs and fields both add text; a field also marks the start of a line. Line breaks add a
	/// BreakElement directly, and any other element type is skipped.
	/// </summary>
	private void ConvertElement(GemBox.Spreadsheet.Drawing.TextElement item)
	{
		switch (item.ElementType)
		{
			case GemBox.Spreadsheet.Drawing.TextElementType.Run:
				var run = (GemBox.Spreadsheet.Drawing.TextRun)item;
				this.AppendFormattedText(run.Text, run.Format);
				break;

			case GemBox.Spreadsheet.Drawing.TextElementType.LineBreak:
				this.startOfLine = true;
				this.AddElement(new BreakElement(ControlCharKind.LineBreak, null));
				break;

			case GemBox.Spreadsheet.Drawing.TextElementType.Field:
				this.startOfLine = true;
				var field = (GemBox.Spreadsheet.Drawing.TextField)item;
				this.AppendFormattedText(field.Text, field.Format);
				break;
		}
	}

	/// <summary>
	/// Returns an enumerable whose pieces are produced while the caller iterates it, configured
	/// with this converter, the text and the symbol flag.
	/// </summary>
	private IEnumerable<Cell> CreateTextPieces(string text, bool isSymbol)
	{
		var pieces = new LineBreakEnumerator(-2);
		pieces.owner = this;
		pieces.text = text;
		pieces.isSymbol = isSymbol;
		return pieces;
	}

	/// <summary>
	/// Null or empty text adds nothing. Each script segment gets either small caps or, for
	/// CapsType.All, invariant upper-casing before the font fallback split.
	/// </summary>
	private void AppendFormattedText(string spreadsheetText, GemBox.Spreadsheet.Drawing.TextFormat spreadsheetTextFormat)
	{
		if (String.IsNullOrEmpty(spreadsheetText))
			return;

		foreach (var runSpreadsheetTextAndFormat in this.SplitByScript(spreadsheetText, spreadsheetTextFormat))
		{
			string runSpreadsheetText = runSpreadsheetTextAndFormat.Key;
			TextStyle3 runFont = runSpreadsheetTextAndFormat.Value;

			var caps = spreadsheetTextFormat.Caps;
			if (caps == GemBox.Spreadsheet.Drawing.CapsType.Small)
				this.ApplySmallCaps(runSpreadsheetText, runFont);
			else
			{
				if (caps == GemBox.Spreadsheet.Drawing.CapsType.All)
					runSpreadsheetText = runSpreadsheetText.ToUpperInvariant();
				this.AddFontFallbackRuns(runSpreadsheetText, runFont);
			}
		}
	}

	/// <summary>
	/// A new FormattedText is opened only when the last element on the line is not one or uses a
	/// different style object. The comparison is by reference, so consecutive pieces merge only
	/// when they share the same interned instance.
	/// </summary>
	private void AddFormattedRun(TextStyle3 font, IEnumerable<Cell> pieces)
	{
		var formattedText = this.currentLine.LastElement as auto::FormattedText;
		if (formattedText == null || !ReferenceEquals(formattedText.Font, font))
			this.AddElement(formattedText = new auto::FormattedText() { Font = font });
		foreach (Cell piece in pieces)
			formattedText.Elements.Add(piece);
	}

	private void AddElement(DocumentElement element) => this.currentLine.Add(element);

	/// <summary>
	/// Text is split only where it moves into or out of East Asian script; a change between Latin
	/// and Symbol just updates the class. For example, "ab中文" yields "ab" with the Latin style,
	/// then "中文" with the East Asian style. Each segment's style comes from the class current at
	/// the flush and from the segment's first character.
	/// </summary>
	private IEnumerable<KeyValuePair<string, TextStyle3>> SplitByScript(string spreadsheetText, GemBox.Spreadsheet.Drawing.TextFormat spreadsheetTextFormat)
	{
		var identifier = CharWidthClass.Latin;
		this.textBuffer.Length = 0;
		// The FontCache lives for one call, so at most one style per class is made for each text
		// run.
		var fontCache = new FontCache(spreadsheetTextFormat, this);
		foreach (var character in spreadsheetText)
		{
			var otherFontIdentifier = GetScriptType(character);
			if (otherFontIdentifier == CharWidthClass.EastAsian && identifier != CharWidthClass.EastAsian
				|| otherFontIdentifier != CharWidthClass.EastAsian && identifier == CharWidthClass.EastAsian)
			{
				if (this.textBuffer.Length > 0)
				{
					yield return new KeyValuePair<string, TextStyle3>(
						this.textBuffer.ToString(), fontCache.GetFont(identifier, this.textBuffer[0])
					);
					this.textBuffer.Length = 0;
				}
				identifier = otherFontIdentifier;
			}
			else
			{
				// A change between non-East Asian classes does not flush the buffer, so the class
				// recorded at the next flush is the last one seen: "a", a private-use character,
				// then "b" ends as Latin.
				if (identifier != otherFontIdentifier)
					identifier = otherFontIdentifier;
			}

			this.textBuffer.Append(character);
		}

		if (this.textBuffer.Length > 0)
			yield return new KeyValuePair<string, TextStyle3>(
				this.textBuffer.ToString(), fontCache.GetFont(identifier, this.textBuffer[0])
			);
	}

	/// <summary>
	/// Splits the text into stretches of the same letter case; non-letters join the current
	/// stretch. Tracing "Hello": 'H' sets isUpper; 'e' differs, so "H" is flushed as upper, and
	/// "ello" is flushed at the end as lower.
	/// </summary>
	private void ApplySmallCaps(string spreadsheetText, TextStyle3 spreadsheetTextFormatFont)
	{
		int startIndex = 0, textIndex = 0;
		bool isUpper = true;
		foreach (var character in spreadsheetText)
		{
			if (Char.IsLetter(character))
			{
				bool currentIsUpper = Char.IsUpper(character);
				// isUpper is taken from a letter only when that letter opens the text. After a
				// flush textIndex is incremented to 1 straight away, so later letters are compared
				// against the new case.
				if (textIndex == 0)
					isUpper = currentIsUpper;
				else if (currentIsUpper != isUpper)
				{
					this.ApplySmallCapsRun(spreadsheetText, startIndex, textIndex, spreadsheetTextFormatFont, isUpper);
					isUpper = currentIsUpper;
					// The new stretch starts where the flushed one ended.
					startIndex += textIndex;
					textIndex = 0;
				}
			}
			textIndex++;
		}
		this.ApplySmallCapsRun(spreadsheetText, startIndex, textIndex, spreadsheetTextFormatFont, isUpper);
	}

	/// <summary>
	/// Upper-case stretches keep the given style. Lower-case stretches are upper-cased and get an
	/// interned style built from Scale with 0.8 times the size, so a 10 pt style passes 8.
	/// </summary>
	private void ApplySmallCapsRun(string spreadsheetText, int startIndex, int length, TextStyle3 textFormatFont, bool isUpper)
	{
		TextStyle3 font;
		var string_ = spreadsheetText.Substring(startIndex, length);
		if (isUpper)
			font = textFormatFont;
		else
		{
			font = this.styleInterner.Intern(textFormatFont.Scale(0.8 * textFormatFont.GetSize()));
			string_ = string_.ToUpperInvariant();
		}
		this.AddFontFallbackRuns(string_, font);
	}

	/// <summary>
	/// The font provider splits the text into substrings, each with a value passed to Scale. A
	/// style that comes back as a new object is interned, and one that comes back unchanged is
	/// reused, so reference comparisons in AddFormattedRun still hold.
	/// </summary>
	private void AddFontFallbackRuns(string spreadsheetText, TextStyle3 spreadsheetTextFont)
	{
		foreach (var fontAndString in this.fontRegistry.GetFontProvider().SplitEastAsianText(
			spreadsheetText, spreadsheetTextFont.GetFontKey(), spreadsheetTextFont.GetIsItalic(), spreadsheetTextFont.GetIsBold()))
		{
			var font = spreadsheetTextFont.Scale(fontAndString.Value);
			this.AddSegment(fontAndString.Key, !ReferenceEquals(font, spreadsheetTextFont) ? this.styleInterner.Intern(font) : spreadsheetTextFont);
		}
	}

	private void AddSegment(string string_, TextStyle3 font)
	{
		this.AddFormattedRun(font, this.CreateTextPieces(string_, font.GetIsSymbol()));
	}

	/// <summary>
	/// SetIsLocked is true only for ResizeShapeToFitText, and SetIsStroked only for
	/// ShrinkTextOnOverflow without wrapping. Margins are converted to points in left, top, right,
	/// bottom order, and SetIsRotated is true for any overflow mode other than Clip.
	/// </summary>
	public static ConversionOptions ConvertTextBoxFormat(GemBox.Spreadsheet.Drawing.TextBoxFormat format)
	{
		var options = new ConversionOptions();
		options.SetIsLocked(format.AutoFit == GemBox.Spreadsheet.Drawing.TextAutoFit.ResizeShapeToFitText);
		options.SetIsStroked(format.AutoFit == GemBox.Spreadsheet.Drawing.TextAutoFit.ShrinkTextOnOverflow && !format.GetWrapText());

		options.SetMargin(new EdgeInsets(
			format.InternalMarginLeft.To(LengthUnit.Point), format.InternalMarginTop.To(LengthUnit.Point),
			format.InternalMarginRight.To(LengthUnit.Point), format.InternalMarginBottom.To(LengthUnit.Point)
		));

		options.SetPen(ParagraphConverter.ConvertTextDirection(format.TextDirection));
		options.SetIsVisible(format.WrapText);
		options.SetBrush(ParagraphConverter.ConvertVerticalAlignment(format.VerticalAlignment));
		options.SetIsEnabled(false);
		options.SetIsRotated(format.GetOverflow() != OverflowMode.Clip);
		return options;
	}

	/// <summary>
	/// Horizontal maps to LeftToRight and Rotate270 to BottomToTop; every other direction maps to
	/// TopToBottom.
	/// </summary>
	private static TextDirection2 ConvertTextDirection(GemBox.Spreadsheet.Drawing.TextDirection direction)
	{
		switch (direction)
		{
			case GemBox.Spreadsheet.Drawing.TextDirection.Horizontal:
				return TextDirection2.LeftToRight;

			case GemBox.Spreadsheet.Drawing.TextDirection.Rotate270:
				return TextDirection2.BottomToTop;

			default:
				return TextDirection2.TopToBottom;
		}
	}

	/// <summary>
	/// Anything other than Top or Bottom maps to Center.
	/// </summary>
	private static VerticalAlignment4 ConvertVerticalAlignment(GemBox.Spreadsheet.Drawing.VerticalAlignment alignment)
	{
		switch (alignment)
		{
			case GemBox.Spreadsheet.Drawing.VerticalAlignment.Top: return VerticalAlignment4.Top;
			case GemBox.Spreadsheet.Drawing.VerticalAlignment.Bottom: return VerticalAlignment4.Bottom;
			default: return VerticalAlignment4.Center;
		}
	}

	/// <summary>
	/// A negative special indentation is folded into the before-text indentation, which is clamped
	/// at zero. With special -20 and before 30, the result is special -20 and before 10. With
	/// special -40 and before 30, the tentative -10 is negative, so special becomes -30 and before
	/// becomes 0.
	/// </summary>
	private static CellFormat ConvertParagraphFormat(
		GemBox.Spreadsheet.Drawing.TextParagraphFormat format, ExcelWriterContext context, double paragraphFormatCharacterSize)
	{
		double indentationSpecial = format.IndentationSpecial.To(LengthUnit.Point), indentationBeforeText = format.IndentationBeforeText.To(LengthUnit.Point);
		if (indentationSpecial < 0)
		{
			double tentativeIndentationBeforeText = indentationBeforeText + indentationSpecial;
			if (tentativeIndentationBeforeText < 0)
			{
				indentationSpecial = -indentationBeforeText;
				indentationBeforeText = 0;
			}
			else
				indentationBeforeText = tentativeIndentationBeforeText;
		}

		var paragraphProperties = new CellFormat();
		paragraphProperties.SetAlignment(ConvertHorizontalAlignment(format.Alignment));
		paragraphProperties.SetDefaultTextStyle(context.styles.Intern(SpreadsheetDrawingMappings.ToTextStyle(format.Character, context, ' ')));
		paragraphProperties.SetIndentationLeft(indentationSpecial);
		paragraphProperties.SetIndentationRight(indentationBeforeText);
		paragraphProperties.SetIndentationFirstLine(format.GetSpacingBeforeText().To(LengthUnit.Point));
		var spacingLine = format.SpacingLine;
		// Percent line spacing is multiplied by (1 - paragraphFormatCharacterSize), with NaN
		// counting as 0: a percent of 1.2 and a value of 0.1 give 1.08. Exact spacing is converted
		// to points.
		paragraphProperties.SetSpacingLineType(spacingLine.IsPercent ? OccurrenceRule.Percent : OccurrenceRule.Exact);
		paragraphProperties.SetSpacingLine(spacingLine.IsPercent ? spacingLine.Percent * (1 - (Double.IsNaN(paragraphFormatCharacterSize) ? 0 : paragraphFormatCharacterSize))
			: spacingLine.Value.To(LengthUnit.Point));
		// Percent-based spacing before or after is not converted and becomes 0.
		paragraphProperties.SetSpacingBefore(format.SpacingBefore.IsPercent ? 0 : format.SpacingBefore.Value.To(LengthUnit.Point));
		paragraphProperties.SetSpacingAfter(format.SpacingAfter.IsPercent ? 0 : format.SpacingAfter.Value.To(LengthUnit.Point));
		paragraphProperties.SetRightToLeft(format.RightToLeft);
		return paragraphProperties;
	}

	/// <summary>
	/// Any alignment other than Left, Center or Right maps to Justify.
	/// </summary>
	private static TextAlignment ConvertHorizontalAlignment(GemBox.Spreadsheet.Drawing.HorizontalAlignment alignment)
	{
		switch (alignment)
		{
			case GemBox.Spreadsheet.Drawing.HorizontalAlignment.Left: return TextAlignment.Left;
			case GemBox.Spreadsheet.Drawing.HorizontalAlignment.Center: return TextAlignment.Center;
			case GemBox.Spreadsheet.Drawing.HorizontalAlignment.Right: return TextAlignment.Right;
			default: return TextAlignment.Justify;
		}
	}

	/// <summary>
	/// The East Asian check runs first, and private-use characters count as Symbol; this method
	/// never returns ComplexScript.
	/// </summary>
	private static CharWidthClass GetScriptType(char character)
	{
		if (CharsetDetector.IsEastAsian(character.ToString(), 0))
			return CharWidthClass.EastAsian;
		else if (Char.GetUnicodeCategory(character) == System.Globalization.UnicodeCategory.PrivateUse)
			return CharWidthClass.Symbol;

		return CharWidthClass.Latin;
	}

	/// <summary>
	/// A positive offset means superscript and a negative one subscript. A list size greater than
	/// zero wins over the format size. The list's font name wins over the class-specific font, and
	/// a name that fails validation falls back to a label from StringTable.
	/// </summary>
	private static TextStyle3 CreateFontDescriptor(GemBox.Spreadsheet.Drawing.TextFormat format, GemBox.Spreadsheet.Drawing.DrawingColor fillColor,
		GemBox.Spreadsheet.Drawing.Length size, FontInfo font, CharWidthClass fontType, char character,
		FontProvider fontProvider, Interner<TextStyle3> styleInterner)
	{
		bool isSuperscript = format.Offset > 0;
		bool isSubscript = format.Offset < 0;
		bool isSingleStrikethrough = format.Strikethrough == GemBox.Spreadsheet.Drawing.StrikethroughType.Single;
		bool isDoubleStrikethrough = format.Strikethrough == GemBox.Spreadsheet.Drawing.StrikethroughType.Double;
		bool isReserved = false;
		double fontSize = (size > (GemBox.Spreadsheet.Drawing.Length)0d ? size : format.Size).To(LengthUnit.Point);
		FontCacheKey fontKey = fontProvider.ResolveFontKey(
			GemBox.Spreadsheet.Drawing.TextFormat.ValidateFontName(font.GetName() != null ? font.GetName() : GetFontName(format, fontType).GetName())
				?? StringTable.GetLabel(-535806369),
			format.Italic,
			format.Bold,
			character);
		// Fill precedence: the explicit color if it has a Source, then the text fill (ThemeText1
		// standing in for fill types without their own color), and otherwise BorderColor.Default.
		Brush3 fill = fillColor.Source != null
			? ConvertColor(fillColor)
			: format.Fill.FillType != GemBox.Spreadsheet.Drawing.FillFormatType.None
				? ConvertFillColor(format.Fill, GemBox.Spreadsheet.Drawing.DrawingColor.FromName(GemBox.Spreadsheet.Drawing.DrawingColorName.ThemeText1))
				: BorderColor.Default;
		LineDashStyle underlineStyle = SpreadsheetDrawingMappings.ToUnderline(format.UnderlineStyle);
		// The underline fill is computed only when an underline style is set; its default color is
		// the explicit color if that has a Source, otherwise ThemeText1.
		Brush3 underlineFill = format.UnderlineStyle != GemBox.Spreadsheet.Drawing.DrawingUnderlineStyle.None
			? ConvertFillColor(format.UnderlineFill, fillColor.Source != null ? fillColor : GemBox.Spreadsheet.Drawing.DrawingColor.FromName(GemBox.Spreadsheet.Drawing.DrawingColorName.ThemeText1))
			: Brush3.EmptyColor;
		return styleInterner.Intern(new TextStyle3(isSuperscript, isSubscript, isSingleStrikethrough, isDoubleStrikethrough, isReserved,
			fontSize, fontKey, fill, Brush3.EmptyColor, underlineFill, underlineStyle, DefaultOptions.Default));
	}

	private static Brush3 ConvertColor(GemBox.Spreadsheet.Drawing.DrawingColor color)
	{
		if (color.Source == null)
			return Brush3.EmptyColor;
		return new Brush3(color.A, color.R, color.G, color.B);
	}

	/// <summary>
	/// Solid fills use their color and pattern fills their background color; None gives an empty
	/// brush, and any other fill type uses defaultColor.
	/// </summary>
	private static Brush3 ConvertFillColor(GemBox.Spreadsheet.Drawing.FillFormat fill, GemBox.Spreadsheet.Drawing.DrawingColor defaultColor)
	{
		switch (fill.FillType)
		{
			case GemBox.Spreadsheet.Drawing.FillFormatType.Solid:
				return ConvertColor(((GemBox.Spreadsheet.Drawing.SolidFillFormat)fill).Color);
			case GemBox.Spreadsheet.Drawing.FillFormatType.Pattern:
				return ConvertColor(((GemBox.Spreadsheet.Drawing.PatternFillFormat)fill).BackgroundColor);
			case GemBox.Spreadsheet.Drawing.FillFormatType.None:
				return Brush3.EmptyColor;
			default:
				return ConvertColor(defaultColor);
		}
	}

	/// <summary>
	/// Each class uses its own font, then the Latin font, then a font built from a StringTable
	/// label.
	/// </summary>
	private static FontInfo GetFontName(GemBox.Spreadsheet.Drawing.TextFormat textFormat, CharWidthClass fontType)
	{
		switch (fontType)
		{
			case CharWidthClass.EastAsian:
				return textFormat.GetEastAsianFont() ?? textFormat.GetLatinFont() ?? new FontInfo(StringTable.GetLabel(-535806369));
			case CharWidthClass.ComplexScript:
				return textFormat.GetComplexScriptFont() ?? textFormat.GetLatinFont() ?? new FontInfo(StringTable.GetLabel(-535806369));
			case CharWidthClass.Symbol:
				return textFormat.GetSymbolFont() ?? textFormat.GetLatinFont() ?? new FontInfo(StringTable.GetLabel(-535806369));
			default:
				return textFormat.GetLatinFont() ?? new FontInfo(StringTable.GetLabel(-535806369));
		}
	}

	/// <summary>
	/// Lazily built, per-class styles for one text format. It is a struct held in a local, so the
	/// cached styles last only as long as that local.
	/// </summary>
	private struct FontCache
	{
		private readonly GemBox.Spreadsheet.Drawing.TextFormat textFormat;
		private readonly ParagraphConverter owner;
		private TextStyle3 latinFont;
		private TextStyle3 eastAsianFont;
		private TextStyle3 complexScriptFont;
		private TextStyle3 symbolFont;

		public FontCache(GemBox.Spreadsheet.Drawing.TextFormat textFormat, ParagraphConverter owner)
		{
			this.textFormat = textFormat;
			this.owner = owner;
			this.latinFont = null;
			this.eastAsianFont = null;
			this.complexScriptFont = null;
			this.symbolFont = null;
		}

		public TextStyle3 GetFont(CharWidthClass fontType, char character)
		{
			switch (fontType)
			{
				case CharWidthClass.EastAsian:
					return this.GetOrCreateFont(ref this.eastAsianFont, fontType, character);
				case CharWidthClass.ComplexScript:
					return this.GetOrCreateFont(ref this.complexScriptFont, fontType, character);
				case CharWidthClass.Symbol:
					return this.GetOrCreateFont(ref this.symbolFont, fontType, character);
				default:
					return this.GetOrCreateFont(ref this.latinFont, fontType, character);
			}
		}

		/// <summary>
		/// The slot is passed by ref so the style created on first use is stored in the struct's
		/// field. fontType does not affect the style; only the first segment's character does, so
		/// later segments of the same class reuse that style.
		/// </summary>
		private TextStyle3 GetOrCreateFont(ref TextStyle3 font, CharWidthClass fontType, char character)
		{
			if (font == null)
				font = this.owner.styleInterner.Intern(SpreadsheetDrawingMappings.ToTextStyle(this.textFormat, this.owner.context, character));
			return font;
		}
	}

	private enum CharWidthClass
	{
		Latin = 0,
		EastAsian = 1,
		ComplexScript = 2,
		Symbol = 3,
	}
}

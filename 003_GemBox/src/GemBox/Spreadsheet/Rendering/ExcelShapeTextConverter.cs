/*
 * Turns the paragraphs of a spreadsheet shape's text into rendering-model paragraphs, list markers
 * and text-frame settings. ConvertParagraph points currentTextElements at the new paragraph and
 * feeds each element in turn through one chain. AddText splits a run into East Asian and other
 * parts with a per-category font, applies caps, and lets the fallback resolver pick fonts for
 * substrings. SplitText then cuts the text into word, space and break leaves, which are merged
 * into the paragraph's last FormattedText when the font instance matches. The StringBuilder sb and
 * the flag isBreakBeforeNextText are shared by these lazy iterators across calls, so their order
 * of enumeration matters.
 */
using External.Rendering.DocumentObjectModel;
using External.Rendering.DocumentObjectModel.Shapes;
using External.Rendering.Rtl;
using GemBox.Caching;
using GemBox.Drawing;
using GemBox.Drawing.Imaging;
using GemBox.Drawing.Legacy;
using GemBox.DrawingML;
using GemBox.Spreadsheet.Drawing;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using DocumentObjectModel = External.Rendering.DocumentObjectModel;

namespace GemBox.Spreadsheet.Rendering
{
	internal sealed class ExcelShapeTextConverter
	{
		/// <summary>
		/// Script class of a character, used to choose which font slot of a TextFormat applies;
		/// GetCharCategory returns only Latin, EastAsian or Symbol.
		/// </summary>
		private enum CharCategory
		{
			Latin,
			EastAsian,
			ComplexScript,
			Symbol,
		}

		/// <summary>
		/// Lazily resolves and interns one rendering font per category for a single TextFormat. It
		/// is a struct held as a local inside the GetTextParts iterator, so the cached fields
		/// persist for one run only. The test character decides the font only on the first request
		/// for a category.
		/// </summary>
		private struct Fonts
		{
			private readonly TextFormat format;
			private readonly ExcelShapeTextConverter shapeTextConverter;
			private Font latinFont;
			private Font eastAsianFont;
			private Font complexScriptFont;
			private Font symbolFont;

			public Fonts(TextFormat format, ExcelShapeTextConverter shapeTextConverter)
			{
				this.format = format;
				this.shapeTextConverter = shapeTextConverter;
				this.latinFont = null;
				this.eastAsianFont = null;
				this.complexScriptFont = null;
				this.symbolFont = null;
			}

			public Font GetFont(CharCategory category, char testChar)
			{
				switch (category)
				{
					case CharCategory.EastAsian:
						return this.GetFont(ref this.eastAsianFont, category, testChar);
					case CharCategory.ComplexScript:
						return this.GetFont(ref this.complexScriptFont, category, testChar);
					case CharCategory.Symbol:
						return this.GetFont(ref this.symbolFont, category, testChar);
					default:
						return this.GetFont(ref this.latinFont, category, testChar);
				}
			}

			private Font GetFont(ref Font fontField, CharCategory category, char testChar)
			{
				// The first call per category resolves the font with testChar and interns it in
				// fontsStorage, and later calls return that same instance whatever character they
				// pass.
				if (fontField == null)
					fontField = this.shapeTextConverter.fontsStorage.Add(this.format.ToRenderingFont(this.shapeTextConverter.typefaceCache, testChar));

				return fontField;
			}
		}

		private readonly TypefaceCache typefaceCache;
		/// <summary>
		/// Interning store for fonts; AddTextElement compares fonts by reference, so every font
		/// placed in the output goes through here.
		/// </summary>
		private readonly SimpleFlyweight<Font> fontsStorage;
		/// <summary>
		/// Registers list-bullet images so their sizes are tracked by the rendering side.
		/// </summary>
		private readonly ImageSourceMaxSizeCache<Stream> imageMaxSizeCache;

		/// <summary>
		/// Scratch buffer shared by SplitText and GetTextParts; each resets it before use and
		/// copies strings out before yielding.
		/// </summary>
		private readonly StringBuilder sb = new StringBuilder();
		/// <summary>
		/// Target element collection, set only while ConvertParagraph runs and null otherwise.
		/// </summary>
		private ParagraphElements currentTextElements;
		/// <summary>
		/// Whether the next text leaf may start a new line; it carries across runs so a word split
		/// over two runs stays joined.
		/// </summary>
		private bool isBreakBeforeNextText = true;

		public ExcelShapeTextConverter(TypefaceCache typefaceCache, SimpleFlyweight<Font> fontsStorage, ImageSourceMaxSizeCache<Stream> imageMaxSizeCache)
		{
			this.typefaceCache = typefaceCache;
			this.fontsStorage = fontsStorage;
			this.imageMaxSizeCache = imageMaxSizeCache;
		}

		/// <summary>
		/// Fraction by which percentage line spacing is reduced for shrink-to-fit; NaN counts as no
		/// reduction.
		/// </summary>
		public double AutoFitShrinkTextLineSpaceReduction { get; set; }

		/// <summary>
		/// Maps list paragraphs to their marker, either a bullet string or a PictureContent
		/// picture.
		/// </summary>
		public IDictionary<TextParagraph, object> TextBoxListParagraphs { get; set; }

		public Paragraph ConvertParagraph(TextParagraph paragraph, int index, int count)
		{
			var docParagraph = new Paragraph
			{
				Format = ConvertParagraphFormat(paragraph.Format, this.typefaceCache, this.fontsStorage, this.AutoFitShrinkTextLineSpaceReduction),
				ListItem = this.ConvertListItem(paragraph),
			};
			// A temporary run parented to the paragraph's elements carries the end-of-paragraph
			// character format; only the font it yields is kept, as the paragraph mark font.
			if (paragraph.EndCharacterFormatData != null)
			{
				var run = new TextRun
				{
					CollectionParent = paragraph.Elements,
				};
				run.RunFormatProvider.SetField(paragraph.EndCharacterFormatData);
				docParagraph.Format.ParagraphMarkFont = this.fontsStorage.Add(run.Format.ToRenderingFont(this.typefaceCache));
			}
			// The first paragraph drops its space before and the last its space after, so spacing
			// only separates paragraphs inside the shape.
			if (index == 0)
				docParagraph.Format.SpaceBefore = 0;
			if (index == count - 1)
				docParagraph.Format.SpaceAfter = 0;
			// Reset is needed because ConvertListItem above already ran SplitText and changed the
			// flag, and the previous paragraph may have left it false.
			this.isBreakBeforeNextText = true;
			this.currentTextElements = docParagraph.Elements;
			foreach (var element in paragraph.Elements)
				this.ConvertTextElement(element);
			// Applied after all elements are added so right-to-left text can be corrected over the
			// whole paragraph.
			docParagraph.CorrectIfContainsRtl();
			this.currentTextElements = null;
			return docParagraph;
		}

		/// <summary>
		/// Returns null for an empty paragraph or one missing from TextBoxListParagraphs; otherwise
		/// builds a marker of at least the hanging indent's width, kept out of justification.
		/// </summary>
		private ListItem ConvertListItem(TextParagraph paragraph)
		{
			if (paragraph.Elements.Count > 0)
			{
				object text;
				if (this.TextBoxListParagraphs != null && this.TextBoxListParagraphs.TryGetValue(paragraph, out text))
				{
					var listFormat = paragraph.Format.List;

					var listItem = new ListItem
					{
						MinWidth = Math.Abs(paragraph.Format.IndentationSpecial.To(LengthUnit.Point)),
						ExcludeFromJustifyAlignment = true,
					};
					// A string marker is split like body text, its font resolved from the list
					// format with the first bullet character as the test character.
					if (text is string textString)
					{
						var formattedText = new FormattedText
						{
							Font = ConvertFont(
								chFormat: listFormat.Character,
								color: listFormat.Color,
								size: listFormat.Size,
								font: listFormat.FontData,
								charCategory: CharCategory.Latin,
								testChar: textString[0],
								fontFallbackResolver: this.typefaceCache.FallbackResolver,
								fontStorage: this.fontsStorage),
						};
						foreach (var element in this.SplitText(textString, formattedText.Font.IsSymbol))
							formattedText.Elements.Add(element);
						listItem.Elements.Add(formattedText);
					}
					else
					{
						var formattedText = new FormattedText
						{
							Font = ConvertFont(
								chFormat: listFormat.Character,
								color: listFormat.Color,
								size: listFormat.Size,
								font: listFormat.FontData,
								charCategory: CharCategory.Latin,
								testChar: ' ',
								fontFallbackResolver: this.typefaceCache.FallbackResolver,
								fontStorage: this.fontsStorage),
						};
						// A picture marker is scaled to the list font's height in points, keeping
						// the aspect ratio.
						var charHeight = formattedText.Font.Size;
						var picture = (PictureContent)text;
						var stream = new MemoryStream(picture.Content.Data);
						Size imageSize = BitmapProcessor.Default.Decode(
							stream,
							charHeight,
							(decoder, maxHeight) =>
							{
								BitmapFrame frame = decoder.Frames[0];
								return new Size(
									maxHeight / (frame.Height * (frame.DpiY > 0 ? 72 / frame.DpiY : 1)) * (frame.Width * (frame.DpiX > 0 ? 72 / frame.DpiX : 1)),
									maxHeight);
							});
						var image = new Image()
						{
							DataKey = stream,
							DataFormat = picture.ImageDataFormat,
							DataStream = stream,
							Data = stream,
							Size = imageSize,
						};
						this.imageMaxSizeCache.Add(image);

						formattedText.Elements.Add(image);
						listItem.Elements.Add(formattedText);
					}
					// Right-to-left paragraphs get their marker content corrected for RTL order.
					if (paragraph.Format.RightToLeft)
						ListItemTextHelper.Correct(listItem);

					return listItem;
				}
			}
			return null;
		}

		private void ConvertTextElement(TextElement textElement)
		{
			// Runs continue the current word, while fields and line breaks always allow a break
			// before the following text; other element types are ignored.
			switch (textElement.ElementType)
			{
				case TextElementType.Run:
					var run = (TextRun)textElement;
					this.AddText(run.Text, run.Format);
					break;
				case TextElementType.LineBreak:
					this.isBreakBeforeNextText = true;
					this.AddTextElement(new Character(SymbolName.LineBreak));
					break;
				case TextElementType.Field:
					this.isBreakBeforeNextText = true;
					var field = (TextField)textElement;
					this.AddText(field.Text, field.Format);
					break;
			}
		}

		/// <summary>
		/// Lazily cuts text into leaves whose flag says whether a line may break before them.
		/// Spaces, tabs and line breaks flush the pending word and allow a break after them.
		/// Example: "a b" yields "a", " ", then "b" with its flag true.
		/// </summary>
		private IEnumerable<ParagraphElementLeaf> SplitText(string text, bool isSymbolFont)
		{
			bool isBreak = this.isBreakBeforeNextText;
			this.sb.Length = 0;
			for (int i = 0; i < text.Length; i++)
			{
				char ch = text[i];
				switch (ch)
				{
					case ' ':
						if (this.sb.Length != 0)
						{
							yield return new Text(this.sb.ToString(), isBreak);
							this.sb.Length = 0;
						}
						yield return new Text(" ", true);
						isBreak = true;
						break;
					case '\r':
						// A carriage return directly followed by a line feed is skipped, so CRLF
						// produces one line break.
						if (i >= text.Length - 1 || text[i + 1] != '\n')
						{
							if (this.sb.Length != 0)
							{
								yield return new Text(this.sb.ToString(), isBreak);
								this.sb.Length = 0;
							}
							yield return new Character(SymbolName.LineBreak);
							isBreak = true;
						}
						break;
					case '\n':
					case '\v':
						if (this.sb.Length != 0)
						{
							yield return new Text(this.sb.ToString(), isBreak);
							this.sb.Length = 0;
						}
						yield return new Character(SymbolName.LineBreak);
						isBreak = true;
						break;
					case '\t':
						if (this.sb.Length != 0)
						{
							yield return new Text(this.sb.ToString(), isBreak);
							this.sb.Length = 0;
						}
						yield return new Character(SymbolName.Tab);
						isBreak = true;
						break;
					case '-':
						this.sb.Append(ch);
						// A minus before a digit stays in the buffer so "-5" remains one word;
						// otherwise the buffer is flushed right after the minus.
						if (i == text.Length - 1 || !char.IsDigit(text[i + 1]))
						{
							yield return new Text(this.sb.ToString(), isBreak); // Minus should not start other text line.
							this.sb.Length = 0;
							isBreak = true;
						}
						break;
					case '\u00AD':
						if (this.sb.Length != 0)
						{
							yield return new Text(this.sb.ToString(), isBreak);
							this.sb.Length = 0;
						}
						// Soft and non-breaking hyphens are emitted alone with no break before
						// them or the next text.
						yield return new Text("\u00AD", false);
						isBreak = false;
						break;
					case '\u2011':
						if (this.sb.Length != 0)
						{
							yield return new Text(this.sb.ToString(), isBreak);
							this.sb.Length = 0;
						}
						yield return new Text("\u2011", false);
						isBreak = false;
						break;
					default:
						// Each East Asian character becomes its own leaf that allows a break, so
						// lines may wrap between any two of them.
						if (GetCharCategory(ch) == CharCategory.EastAsian)
						{
							if (this.sb.Length != 0)
							{
								yield return new Text(this.sb.ToString(), isBreak);
								this.sb.Length = 0;
							}
							yield return new Text(ch.ToString(), true);
							isBreak = true;
						}
						else
						{
							// Symbol fonts are addressed in the private-use range, so lower
							// characters are shifted by U+F000; 'A' (U+0041) becomes U+F041.
							this.sb.Append(isSymbolFont && ch < '\uF000' ? (char)(ch + '\uF000') : ch);
						}
						break;
				}
			}
			if (this.sb.Length != 0)
			{
				yield return new Text(this.sb.ToString(), isBreak);
				this.sb.Length = 0;
				// Trailing text leaves the flag false, so a following run continues the same word.
				isBreak = false;
			}
			this.isBreakBeforeNextText = isBreak;
		}

		private void AddText(string value, TextFormat format)
		{
			// Null or empty text adds nothing, so the caps helpers below never see an empty
			// string.
			if (string.IsNullOrEmpty(value))
				return;

			foreach (var part in this.GetTextParts(value, format))
			{
				var text = part.Key;
				var font = part.Value;

				switch (format.Caps)
				{
					case CapsType.Small:
						this.AddSmallCapsText(text, font);
						break;
					case CapsType.All:
						// All-caps text is uppercased with the invariant culture at the same font
						// size.
						this.AddFormattedText(text.ToUpperInvariant(), font);
						break;
					default:
						this.AddFormattedText(text, font);
						break;
				}
			}
		}

		private void AddTextElement(Font font, IEnumerable<ParagraphElementLeaf> exParaElementLeafs)
		{
			// A leaf set joins the last FormattedText when its font is the very same interned
			// instance; otherwise a new FormattedText is appended first and then filled.
			var formattedText = this.currentTextElements.Last as FormattedText;
			if (formattedText == null || !ReferenceEquals(formattedText.Font, font))
				this.AddTextElement(formattedText = new FormattedText { Font = font });

			foreach (var exParaElementLeaf in exParaElementLeafs)
				formattedText.Elements.Add(exParaElementLeaf);
		}

		private void AddTextElement(ParagraphElement exParaElement)
		{
			this.currentTextElements.Add(exParaElement);
		}

		/// <summary>
		/// Groups text into parts with the same font, flushing only when crossing between East
		/// Asian and other characters. Latin and symbol characters share a part, whose font comes
		/// from the category current at the flush and its first character. Example: "ab中" yields
		/// "ab" with the Latin font, then "中" with the East Asian one.
		/// </summary>
		private IEnumerable<KeyValuePair<string, Font>> GetTextParts(string text, TextFormat format)
		{
			var charCategory = CharCategory.Latin;
			this.sb.Length = 0;
			var fonts = new Fonts(format, this);
			foreach (var ch in text)
			{
				var category = GetCharCategory(ch);
				if (category == CharCategory.EastAsian && charCategory != CharCategory.EastAsian
					|| category != CharCategory.EastAsian && charCategory == CharCategory.EastAsian)
				{
					if (this.sb.Length > 0)
					{
						// The string is copied out before yielding, because the consumer's
						// SplitText reuses sb before this iterator resumes and clears it.
						yield return new KeyValuePair<string, Font>(this.sb.ToString(), fonts.GetFont(charCategory, this.sb[0]));
						this.sb.Length = 0;
					}
					charCategory = category;
				}
				else if (charCategory != category)
				{
					charCategory = category;
				}
				this.sb.Append(ch);
			}
			if (this.sb.Length > 0)
			{
				yield return new KeyValuePair<string, Font>(this.sb.ToString(), fonts.GetFont(charCategory, this.sb[0]));
			}
		}

		/// <summary>
		/// Splits text into stretches of one letter case, with non-letters joining the current
		/// stretch. Example: "Hello World" gives "H" (upper), "ello " (lower), "W", "orld".
		/// </summary>
		private void AddSmallCapsText(string text, Font font)
		{
			int startIndex = 0, length = 0;
			bool isUpperText = true;

			// Get all parts of text that are either lowercase or uppercase.
			foreach (char ch in text)
			{
				if (char.IsLetter(ch))
				{
					bool currIsUpper = char.IsUpper(ch);

					if (length == 0)
					{
						isUpperText = currIsUpper;
					}
					else if (currIsUpper != isUpperText)
					{
						this.AddSmallCapsText(text, startIndex, length, font, isUpperText);

						isUpperText = currIsUpper;
						startIndex += length;
						length = 0;
					}
				}

				length++;
			}

			this.AddSmallCapsText(text, startIndex, length, font, isUpperText);
		}

		private void AddSmallCapsText(string text, int startIndex, int length, Font font, bool isUpperText)
		{
			Font textFont;
			string textPart = text.Substring(startIndex, length);

			if (isUpperText)
			{
				textFont = font;
			}
			else
			{
				// Lowercase stretches are uppercased and drawn at 80% of the font size; the
				// reduced font is interned so equal stretches share it.
				textFont = this.fontsStorage.Add(font.Clone(0.8 * font.Size));
				textPart = textPart.ToUpperInvariant();
			}

			this.AddFormattedText(textPart, textFont);
		}

		private void AddFormattedText(string text, Font font)
		{
			var fontFallbackResolver = this.typefaceCache.FallbackResolver;

			// The fallback resolver splits text into substrings with a typeface each; Clone may
			// return the original font, and only a different instance is interned.
			foreach (var part in fontFallbackResolver.ResolveTextFonts(text, font.Name, font.Italic, font.Bold))
			{
				var updatedFont = font.Clone(part.Value);
				this.AddFormattedTextInternal(part.Key, !ReferenceEquals(updatedFont, font) ? this.fontsStorage.Add(updatedFont) : font);
			}
		}

		private void AddFormattedTextInternal(string text, Font font)
		{
			this.AddTextElement(font, this.SplitText(text, font.IsSymbol));
		}

		/// <summary>
		/// Shrink-on-overflow becomes FitText only when not fully specified; overflow is allowed
		/// for every vertical overflow mode except Clip.
		/// </summary>
		public static TextFrameFormat ConvertTextBoxFormat(TextBoxFormat tbFormat)
		{
			var textFormat = new TextFrameFormat
			{
				ResizeShapeToFitText = tbFormat.AutoFit == TextAutoFit.ResizeShapeToFitText,
				FitText = tbFormat.AutoFit == TextAutoFit.ShrinkTextOnOverflow && !tbFormat.IsShrinkTextOnOverflowFullySpecified,
				InternalMargin = new Padding(
				tbFormat.InternalMarginLeft.To(LengthUnit.Point),
				tbFormat.InternalMarginTop.To(LengthUnit.Point),
				tbFormat.InternalMarginRight.To(LengthUnit.Point),
				tbFormat.InternalMarginBottom.To(LengthUnit.Point)),
				TextDirection = ConvertTextDirection(tbFormat.TextDirection),
				WrapTextInShape = tbFormat.WrapText,		// Text is wrapped within the text frame(TextFrame2.WordWrap property is true).
				VerticalAlignment = ConvertVerticalAlignment(tbFormat.VerticalAlignment),
				ClipPadding = false,
				AllowOverflow = tbFormat.VerticalOverflow != TextOverflow.Clip,
			};
			return textFormat;
		}

		private static DocumentObjectModel.TextDirection ConvertTextDirection(Drawing.TextDirection value)
		{
			// Any direction other than Horizontal or Rotate270 maps to top-to-bottom.
			switch (value)
			{
				case Drawing.TextDirection.Horizontal:
					return DocumentObjectModel.TextDirection.LeftToRight;
				case Drawing.TextDirection.Rotate270:
					return DocumentObjectModel.TextDirection.BottomToTop;
				default:
					return DocumentObjectModel.TextDirection.TopToBottom;
			}
		}

		private static DocumentObjectModel.VerticalAlignment ConvertVerticalAlignment(Drawing.VerticalAlignment value)
		{
			switch (value)
			{
				case Drawing.VerticalAlignment.Top:
					return DocumentObjectModel.VerticalAlignment.Top;
				case Drawing.VerticalAlignment.Bottom:
					return DocumentObjectModel.VerticalAlignment.Bottom;
				default:
					// Any alignment other than Top or Bottom, including middle variants, maps to
					// Center.
					return DocumentObjectModel.VerticalAlignment.Center;
			}
		}

		private static ParagraphFormat ConvertParagraphFormat(TextParagraphFormat paraFormat, TypefaceCache typefaceCache, SimpleFlyweight<Font> fontsStorage, double autoFitShrinkTextLineSpaceReduction)
		{
			var paraIndent = paraFormat.IndentationSpecial.To(LengthUnit.Point);
			var textIndent = paraFormat.IndentationBeforeText.To(LengthUnit.Point);
			// A negative first-line indent is folded into the left indent, and when their sum
			// would be negative the left indent is clamped to 0. Example: before-text 10 pt and
			// special -18 pt give left 0 and first line -10.
			if (paraIndent < 0)
			{
				var leftIndent = textIndent + paraIndent;
				if (leftIndent < 0)
				{
					paraIndent = -textIndent;
					textIndent = 0;
				}
				else
				{
					textIndent = leftIndent;
				}
			}
			var format = new ParagraphFormat
			{
				Alignment = ConvertParagraphAlignment(paraFormat.Alignment),
				Font = fontsStorage.Add(paraFormat.Character.ToRenderingFont(typefaceCache)),
				FirstLineIndent = paraIndent,
				LeftIndent = textIndent,
				RightIndent = paraFormat.IndentationAfterText.To(LengthUnit.Point),
				LineSpacingRule = paraFormat.SpacingLine.IsPercent ? LineSpacingRule.MultipleOfLines : LineSpacingRule.FixedValue,
				LineSpacing = paraFormat.SpacingLine.IsPercent ? paraFormat.SpacingLine.Percent * (1 - (double.IsNaN(autoFitShrinkTextLineSpaceReduction) ? 0 : autoFitShrinkTextLineSpaceReduction)) : paraFormat.SpacingLine.Value.To(LengthUnit.Point),
				SpaceBefore = paraFormat.SpacingBefore.IsPercent ? (double)0 : paraFormat.SpacingBefore.Value.To(LengthUnit.Point),
				SpaceAfter = paraFormat.SpacingAfter.IsPercent ? (double)0 : paraFormat.SpacingAfter.Value.To(LengthUnit.Point),
				RightToLeft = paraFormat.RightToLeft,
			};

			return format;
		}

		private static ParagraphAlignment ConvertParagraphAlignment(HorizontalAlignment value)
		{
			switch (value)
			{
				case HorizontalAlignment.Left:
					return ParagraphAlignment.Left;
				case HorizontalAlignment.Center:
					return ParagraphAlignment.Center;
				case HorizontalAlignment.Right:
					return ParagraphAlignment.Right;
				default:
					// Every alignment other than Left, Center or Right is rendered as justified.
					return ParagraphAlignment.Justify;
			}
		}

		private static CharCategory GetCharCategory(char c)
		{
			// East Asian is tested first, so a private-use character counted as East Asian is
			// never treated as a symbol.
			if (Text.IsEastAsianChar(c.ToString()))
				return CharCategory.EastAsian;

			if (char.GetUnicodeCategory(c) == UnicodeCategory.PrivateUse)
				return CharCategory.Symbol;

			return CharCategory.Latin;
		}

		private static Font ConvertFont(TextFormat chFormat, DrawingColor color, Length size, TextFontData font, CharCategory charCategory, char testChar, FontFallbackResolver fontFallbackResolver, SimpleFlyweight<Font> fontStorage)
		{
			// A positive offset is mapped to subscript and a negative one to superscript.
			var subscript = chFormat.Offset > 0;
			var superscript = chFormat.Offset < 0;
			var strikethrough = chFormat.Strikethrough == StrikethroughType.Single;
			var doubleStrikethrough = chFormat.Strikethrough == StrikethroughType.Double;
			var keepNext = false;

			// An explicit positive list size overrides the character format's size.
			var runSize = size > 0 ? size : chFormat.Size;
			var height = runSize.To(LengthUnit.Point);

			if (font.Typeface == null)
				font = GetFont(chFormat, charCategory);

			// Theme font names are resolved to real names, falling back to Calibri, and then to a
			// typeface able to draw testChar.
			var fontData = fontFallbackResolver.ResolveFont(TextFormat.ResolveThemeFontName(font.Typeface) ?? "Calibri", chFormat.Italic, chFormat.Bold, testChar);
			// Color comes from the explicit color, else from the character fill with Text1 as
			// default, else black.
			var textColor = color.data != null
				? ConvertColor(color)
				: chFormat.Fill.FillType != FillFormatType.None
					? ConvertColor(chFormat.Fill, DrawingColor.FromName(DrawingColorName.ThemeText1))
					: Colors.Black;
			var underline = chFormat.UnderlineStyle.ToRenderingUnderline();
			// Underline color comes from the underline fill, defaulting to the explicit color or
			// else the Text1 theme color.
			var underlineColor = chFormat.UnderlineStyle != TextUnderlineType.None
				? ConvertColor(chFormat.UnderlineFill, color.data != null ? color : DrawingColor.FromName(DrawingColorName.ThemeText1))
				: Color.Empty;
			return fontStorage.Add(new Font(subscript, superscript, strikethrough, doubleStrikethrough, keepNext, height, fontData, textColor, Color.Empty, underlineColor, underline));
		}

		private static Color ConvertColor(DrawingColor color)
		{
			if (color.data == null)
				return Color.Empty;

			return new Color(color.A, color.R, color.G, color.B);
		}

		private static Color ConvertColor(FillFormat fill, DrawingColor defaultColor)
		{
			switch (fill.FillType)
			{
				case FillFormatType.Solid:
					return ConvertColor(((SolidFillFormat)fill).Color);
				case FillFormatType.Pattern:
					// Pattern fills use their background color; fill types other than solid,
					// pattern and none use the given default color.
					return ConvertColor(((PatternFillFormat)fill).BackgroundColor);
				case FillFormatType.None:
					return Color.Empty;
				default:
					return ConvertColor(defaultColor);
			}
		}

		/// <summary>
		/// Picks the format's font for the category, falling back to its Latin font and then to
		/// Calibri.
		/// </summary>
		private static TextFontData GetFont(TextFormat chFormat, CharCategory charCategory)
		{
			switch (charCategory)
			{
				case CharCategory.EastAsian:
					return chFormat.EastAsianFont ?? chFormat.LatinFont ?? new TextFontData("Calibri");
				case CharCategory.ComplexScript:
					return chFormat.ComplexScriptFont ?? chFormat.LatinFont ?? new TextFontData("Calibri");
				case CharCategory.Symbol:
					return chFormat.SymbolFont ?? chFormat.LatinFont ?? new TextFontData("Calibri");
			}
			return chFormat.LatinFont ?? new TextFontData("Calibri");
		}
	}
}

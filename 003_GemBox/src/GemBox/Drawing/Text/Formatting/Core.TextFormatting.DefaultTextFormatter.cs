/*
 * Breaks a paragraph into one line at a time. FormatLine first re-measures any elements
 * LineBuilder already holds for the same paragraph and start. It then takes chunks from
 * GetShapeableTextLength, shapes each into GlyphRunBuffer with ShapeText, and measures it cluster
 * by cluster in GlyphRunFits, stopping when the width is exceeded or a newline is met.
 * GetShapeableTextLength cuts each chunk at grapheme clusters, device-font coverage and a single
 * bidi level, and it sets the GlyphRunBuffer properties that ShapeText reads, so the two must run
 * in that order. BidiState caches the resolved bidi levels of the last paragraph seen. The
 * finished line gets its height and baseline, then is reordered and aligned.
 */
using System;
using System.Collections;
using GemBox.Collections;
using GemBox.Drawing.Text.Fonts;
using GemBox.Drawing.Text.Unicode;
using GemBox.Drawing.Text.Unicode.Utils;

namespace GemBox.Drawing.Text.Formatting
{
	/// <summary>
	/// Formats text by using simple rules and device fonts.
	/// </summary>
	class DefaultTextFormatter : TextFormatter
	{
		public override TextFormattingMode Mode => TextFormattingMode.Default;

		/// <summary>
		/// Kept per formatter instance, so the bidi analysis of a paragraph is computed once and
		/// reused while successive lines of that same paragraph are formatted.
		/// </summary>
		readonly BidiState bidiState = new BidiState();

		public sealed override TextLine FormatLine(TextParagraph paragraph, int firstCharIndex, double paragraphWidth)
		{
			bool loop = true;

			// currentMetrics accumulates the line as clusters are accepted; lastBreakMetrics is a
			// snapshot taken at the last position where the paragraph allows a break, so an
			// overflowing line can be cut back to it.
			TextLineMetrics currentMetrics = default, lastBreakMetrics = default;

			// A line builder already started for this paragraph and start offset has its elements
			// measured again instead of reshaped; firstCharIndex moves past each element that fits
			// fully, so the loop below resumes after them.
			if (LineBuilder.Paragraph == paragraph && LineBuilder.OffsetToFirstChar == firstCharIndex)
			{
				// Iterate line's elements.
				if (LineBuilder.Length > 0)
				{
					for (int elementIndex = 0; elementIndex < LineBuilder.ElementCount && loop; elementIndex++)
					{
						TextLineElement element = LineBuilder[elementIndex];

						switch (element.ElementType)
						{
							case TextLineElementType.Glyphs:
								GlyphRun glyphRun = element.Glyphs;

								currentMetrics.ElementCount++;
								currentMetrics.GlyphRunCount++;

								loop = GlyphRunFits(ref glyphRun, ref currentMetrics, ref lastBreakMetrics, paragraph, element.OffsetToFirstChar, element.Length, paragraphWidth);

								// When the run overflows and a break was recorded, the line rolls
								// back to that break; with no break recorded, currentMetrics keeps
								// what GlyphRunFits set, including a forced first cluster.
								if (loop)
									// All element's glyph run is appended to the line.
									firstCharIndex += element.Length;
								else if (lastBreakMetrics.Length > 0)
									// Some part of element's glyph run is appended to the line.
									currentMetrics = lastBreakMetrics;
								break;

							case TextLineElementType.EmbeddedObject:
								EmbeddedObject embeddedObject = element.EmbeddedObject;

								currentMetrics.ElementCount++;
								currentMetrics.EmbeddedObjectCount++;
								// Clearing the trailing whitespace count means whitespace before
								// the object is no longer treated as trimmable line end.
								currentMetrics.TrailingWhitespaceLength = 0;

								firstCharIndex += element.Length;
								break;

							default:
								break;
						}
					}
				}
			}
			else
			{
				LineBuilder.BeginLine(paragraph, firstCharIndex);
			}

			// https://www.w3.org/TR/css-sizing-3/#line-sizing
			// https://www.w3.org/TR/css-sizing-3/#line-stretch
			while (loop)
			{
				// Zero means the run at firstCharIndex is not a characters run; the else branch
				// then handles newlines and embedded objects.
				int textLength = GetShapeableTextLength(paragraph, firstCharIndex);

				if (textLength > 0)
				{
					ShapeText(paragraph, firstCharIndex, textLength);
					GlyphRun tempGlyphRun = GlyphRunBuffer.ToGlyphRun();

					// The counters rise only when Append reports true, while the run is measured
					// by GlyphRunFits in either case.
					if (LineBuilder.Append(default, tempGlyphRun, true))
					{
						currentMetrics.ElementCount++;
						currentMetrics.GlyphRunCount++;
					}

					loop = GlyphRunFits(ref tempGlyphRun, ref currentMetrics, ref lastBreakMetrics, paragraph, firstCharIndex, textLength, paragraphWidth);

					if (loop)
						// All text run is appended to the line.
						firstCharIndex += textLength;
					else if (lastBreakMetrics.Length > 0)
						// Some part of text run is appended to the line.
						currentMetrics = lastBreakMetrics;
				}
				else
				{
					TextRun textRun = SimpleTextFormatter.GetShapeableTextRun(paragraph, firstCharIndex, true);

					switch (textRun.RunType)
					{
						// A run that marks the end of a line or paragraph lends its length as the
						// newline length and ends the line.
						case TextRunType.EndOfLine:
						case TextRunType.EndOfParagraph:
							currentMetrics.NewlineLength = textRun.Length;
							loop = false;
							break;

						case TextRunType.EmbeddedObject:
							currentMetrics.ElementCount++;
							currentMetrics.EmbeddedObjectCount++;
							currentMetrics.TrailingWhitespaceLength = 0;

							firstCharIndex += textRun.Length;
							break;

						case TextRunType.Characters:
							// A characters run with no shapeable text is checked for a newline;
							// "\r\n" gives NewlineLength 2, a lone "\r" gives 1.
							switch (paragraph.Text[firstCharIndex])
							{
								// https://unicode.org/standard/reports/tr13/tr13-5.html#Newlines
								case '\r':
									currentMetrics.NewlineLength = firstCharIndex + 1 < paragraph.Text.Length && paragraph.Text[firstCharIndex + 1] == '\n' ? 2 : 1;
									loop = false;
									break;
								case '\n':
								case '\u2028':
								case '\u2029':
									currentMetrics.NewlineLength = 1;
									loop = false;
									break;
								default:
									break;
							}
							break;
						default:
							break;
					}
				}
			}

			// Ensure textHeight and textBaseline are calculated at least once.
			if (currentMetrics.TextHeight == 0)
			{
				// TextHeight is still 0 when no cluster was accepted, for example a line holding
				// only a newline, so the paragraph's own typeface is used: LineSpacing 1.2 at size
				// 10 gives height 12.
				CanonicalTypeface canonicalTypeface = paragraph.Properties.TextProperties.Typeface.GetCanonical();
				double fontSize = paragraph.Properties.TextProperties.Size;

				currentMetrics.TextHeight = canonicalTypeface.LineSpacing * fontSize;
				currentMetrics.TextBaseline = canonicalTypeface.BaselineWithHalfLineGap * fontSize;
			}

			// Adjust height and baseline according to the lineHeight property.
			// https://unicode.org/mail-arch/unicode-ml/y2002-m08/0070.html
			if (paragraph.Properties.LineHeight == 0)
			{
				currentMetrics.Height = currentMetrics.TextHeight;
				currentMetrics.Baseline = currentMetrics.TextBaseline;
			}
			else
			{
				// The baseline keeps its proportion of the text height: TextBaseline 9, TextHeight
				// 12 and LineHeight 24 give Baseline 18.
				currentMetrics.Height = paragraph.Properties.LineHeight;
				currentMetrics.Baseline = (currentMetrics.TextBaseline / currentMetrics.TextHeight) * currentMetrics.Height;
			}

			// The line is built from the final metrics, then reordered into visual bidi order and
			// aligned within paragraphWidth.
			TextLine textLine = LineBuilder.EndLine(ref currentMetrics, true);

			// https://www.w3.org/TR/css-writing-modes-4/#unicode-bidi
			// https://unicode.org/reports/tr9/#L4
			textLine.BidirectionalReorder();
			textLine.Align(paragraphWidth);

			return textLine;
		}

		/// <summary>
		/// Returns the length of the next chunk that can be shaped as one glyph run, or 0 for a run
		/// that is not characters; it also sets GlyphRunBuffer properties that ShapeText depends
		/// on.
		/// </summary>
		int GetShapeableTextLength(TextParagraph paragraph, int charIndex)
		{
			// Returns as many chars as possible in the simple text run.
			TextRun textRun = SimpleTextFormatter.GetShapeableTextRun(paragraph, charIndex, true);

			if (textRun.RunType != TextRunType.Characters)
				return 0;

			// For a composite typeface, the first family's typeface with the same axes is used;
			// the as-cast yields null when that is not a glyph typeface.
			CanonicalTypeface canonicalTypeface = textRun.Properties.Typeface.GetCanonical();
			// Device font is only available for a glyph typeface.
			CanonicalGlyphTypeface canonicalGlyphTypeface = (canonicalTypeface.IsComposite ?
				((CanonicalCompositeFontFamily)canonicalTypeface.FontFamily).FirstFontFamily.Typefaces[canonicalTypeface.Axes] : canonicalTypeface) as CanonicalGlyphTypeface;
			// A typeface with a DeviceFontName is cast to CanonicalCompositeTypeface; a null
			// result skips the device-font coverage check below.
			CanonicalCompositeTypeface canonicalCompositeTypeface = canonicalTypeface.DeviceFontName != null ? (CanonicalCompositeTypeface)canonicalTypeface : null;

			// Unicode grapheme cluster must not be split, so ensure text contains at least one cluster.
			int textLength = Math.Min(100, textRun.Length);

			// A run shorter than 100 chars is taken whole; otherwise a cut that lands inside a
			// cluster grows by nextClusterLength until it reaches a boundary or would pass the
			// run's end.
			while (true)
			{
				// Adding more text doesn't break the clusters, so stop with the current text.
				// || exceeds the run.
				if (GraphemeClusterSegmentation.IsBoundary(paragraph.Text, charIndex + textLength, out int nextClusterLength) || textLength + nextClusterLength > textRun.Length)
					break;

				textLength += nextClusterLength;
			}

			// Device font may not have all the characters, so ensure different font families are used in the same text run.
			if (canonicalCompositeTypeface != null && canonicalGlyphTypeface != null)
			{
				// The chunk ends before the first char the device font lacks; if the very first
				// char is missing, the device font is dropped for this chunk, which then ends at
				// the next char the device font has, e.g. with "ab€c" and € missing, "ab" comes
				// first, then "€" alone.
				CharacterMetricsDictionary deviceFontCharacterMetrics = canonicalCompositeTypeface.DeviceFontCharacterMetrics;
				string text = paragraph.Text;

				for (int highIndex = charIndex, highLength = charIndex + textLength; highIndex < highLength; highIndex++)
				{
					if (!deviceFontCharacterMetrics.ContainsKey(text[highIndex]))
					{
						// The char doesn't exist in the device font.
						if (highIndex == charIndex)
						{
							// Required char is the first one, avoid endless processing by reusing the current font face.
							canonicalCompositeTypeface = null;
							highIndex++;

							// Find next char that exist in the device font.
							while (highIndex < highLength)
							{
								if (deviceFontCharacterMetrics.ContainsKey(text[highIndex]))
								{
									textLength = highIndex - charIndex;
									break;
								}
								highIndex++;
							}
							break;
						}
						else
						{
							// Required char is not first one.
							textLength = highIndex - charIndex;
							break;
						}
					}
				}
			}

			// Ensure text contains characters, clusters and glyphs of a single bidi level.
			// https://unicode.org/reports/tr9/#X9
			// https://unicode.org/reports/tr9/#BD13
			GlyphRunBuffer.SetProperties(canonicalGlyphTypeface, canonicalCompositeTypeface, canonicalCompositeTypeface?.DeviceFontName, textRun.Properties.Size, textRun.Properties.Language, textRun.Properties.Color,
				(FlowDirection)(bidiState.GetBidiLevel(paragraph, charIndex, textLength, out textLength) & 1));

			// GetBidiLevel has narrowed textLength to the span sharing one resolved level, and the
			// low bit of that level was passed to SetProperties as the FlowDirection.
			return textLength;
		}

		/// <summary>
		/// Reads the font face chosen by the preceding GetShapeableTextLength call and appends
		/// chars and glyphs for the given span to GlyphRunBuffer.
		/// </summary>
		protected virtual void ShapeText(TextParagraph paragraph, int offsetToFirstChar, int length)
		{
			GlyphRunFontFace fontFace = GlyphRunBuffer.Properties.Font.Face;

			ICharacterToGlyphProvider characterMaps = fontFace.CharacterToGlyph;
			string text = paragraph.Text;

			GlyphRunBuffer.EnsureGlyphCapacity(length);

			if (fontFace.DeviceFont != null)
			{
				// With a device font, one glyph is added per UTF-16 char; its advance is the
				// char's metric plus any kerning with the following char, scaled by UnitsPerEm.
				GlyphRunBuffer.AddCharacters(text, offsetToFirstChar, length, 0);

				CharacterMetricsDictionary deviceFontCharacterMetrics = fontFace.DeviceFont.DeviceFontCharacterMetrics;
				var deviceFontKerningPairs = fontFace.DeviceFont.DeviceFontKerningPairs;

				double kerning;

				GlyphFlags glyphFlags = GlyphFlags.None;

				for (int i = offsetToFirstChar, charCountLimit = offsetToFirstChar + length; i < charCountLimit; i++)
				{
					char c = text[i];

					// The last char of the span has no next char to pair with, so it gets no
					// kerning.
					if (i + 1 != charCountLimit)
					{
						TextProperties textProperties = paragraph.GetTextRun(i).Properties;
						TypographyFeatures typographyFeatures = textProperties.TypographyFeatures;

						// Kerning applies unless the kern feature is set to 0; the pair key puts
						// the current char in the high 16 bits and the next char in the low 16.
						if ((!typographyFeatures.TryGetValue(TypographyFeatureTag.kern, out uint featureValue) || featureValue != 0) &&
							(deviceFontKerningPairs != null && deviceFontKerningPairs.TryGetValue((c << 16) | text[i + 1], out kerning)))
						{ }
						else
						{
							kerning = 0;
						}
					}
					else
					{
						kerning = 0;
					}

					// Without a character map the char code itself is the glyph index; e.g.
					// advance 0.5 with kerning -0.05 and UnitsPerEm 1000 rounds to 450.
					GlyphRunBuffer.AddGlyphUnsafe(characterMaps != null ? (characterMaps.TryGet(c, out int glyphIndex) ? glyphIndex : 0) : c, NumberUtility.Round(((deviceFontCharacterMetrics.TryGetValue(c, out CharacterMetrics value) ? 
						value.AdvanceWidth : GetDeviceFontFallbackCharAdvanceWidth(deviceFontCharacterMetrics)) + kerning) * fontFace.UnitsPerEm), default, glyphFlags);
					
					// The flag is applied to the next glyph, marking the glyph that follows a
					// kerned pair as unsafe to break.
					glyphFlags = (kerning == 0 ? GlyphFlags.None : GlyphFlags.UnsafeToBreak);
				}
			}
			else
			{
				IGlyphMetricsProvider advanceWidths = fontFace.AdvanceWidths;

				// Process each code point separately.
				GlyphRunBuffer.EnsureCharacterCapacity(length);
				
				// wordIndex rises once per code point, so both halves of a surrogate pair share
				// one index and map to a single glyph; unmapped code points and invalid sequences
				// get glyph 0.
				for (int charIndex = offsetToFirstChar, wordIndex = 0, charCountLimit = offsetToFirstChar + length; charIndex < charCountLimit; wordIndex++)
				{
					int codePointLength;
					int codePoint = UnicodeUtility.GetCodePoint(text, charIndex, out codePointLength, out bool isValidCodePoint);

					if (isValidCodePoint)
					{
						if (codePointLength == 1)
						{
							GlyphRunBuffer.AddCharacterUnsafe((char)codePoint, wordIndex);
						}
						else
						{
							UnicodeUtility.GetSurrogates(codePoint, out char highSurrogate, out char lowSurrogate);
							GlyphRunBuffer.AddCharacterUnsafe(highSurrogate, wordIndex);
							GlyphRunBuffer.AddCharacterUnsafe(lowSurrogate, wordIndex);
						}

						if (!characterMaps.TryGet(codePoint, out int glyphIndex))
							glyphIndex = 0;

						GlyphRunBuffer.AddGlyphUnsafe(glyphIndex, advanceWidths[glyphIndex], default, GlyphFlags.None);
					}
					else
					{
						GlyphRunBuffer.AddCharacterUnsafe((char)codePoint, wordIndex);
						GlyphRunBuffer.AddGlyphUnsafe(0, advanceWidths[0], default, GlyphFlags.None);
					}

					charIndex += codePointLength;
				}
			}
		}

		/// <summary>
		/// Walks clusters, adding their advances to currentMetrics until one would exceed
		/// paragraphWidth, then returns false; trailing whitespace is held apart and only added to
		/// Width once a non-whitespace cluster follows it.
		/// </summary>
		static bool GlyphRunFits(ref GlyphRun glyphRun, ref TextLineMetrics currentMetrics, ref TextLineMetrics lastBreakMetrics, TextParagraph paragraph, int charIndex, int charLength, double paragraphWidth)
		{
			bool loop = true;
			// A paragraph width of 0 places no width limit, so every cluster is accepted.
			bool normalWhitespaceVisible = (paragraphWidth == 0);

			bool findTextHeight = true;
			bool isTrailingWhitespace = false;

			// If processed glyph run's direction is the same as paragraph's direction, whitespace can be potentialy trimmed.
			bool walkTrailingWhitespace = glyphRun.Properties.FlowDirection == paragraph.Properties.FlowDirection;

			int glyphIndex = 0;

			foreach (GlyphRunSize clusterSize in glyphRun.ClusterSizes)
			{
				double clusterAdvance = glyphRun.GetAdvance(glyphIndex, clusterSize.GlyphCount);

				// The code point at the cluster's first char decides whether the whole cluster
				// counts as trailing whitespace.
				int codePobbboint = UnicodeUtility.GetCodePoint(paragraph.Text, charIndex, out _, out bool isValidCodePoint);
				isTrailingWhitespace = isValidCodePoint && UnicodeUtility.IsTrailWhitespace(codePobbboint);

				if (isTrailingWhitespace && walkTrailingWhitespace)
				{
					currentMetrics.TrailingWhitespaceLength += clusterSize.CharCount;
					currentMetrics.TrailingWhitespaceWidth += clusterAdvance;
				}
				else
				{
					if (currentMetrics.TrailingWhitespaceLength > 0)
					{
						currentMetrics.Width += currentMetrics.TrailingWhitespaceWidth;
						currentMetrics.TrailingWhitespaceLength = 0;
						currentMetrics.TrailingWhitespaceWidth = 0;
					}

					// E.g. Width 90 and clusterAdvance 15 need 105, which overflows a
					// paragraphWidth of 100.
					double requiredWidth = currentMetrics.Width + clusterAdvance;

					// Text width should consider malformed text which can't fit it's first and only character.
					if (normalWhitespaceVisible || requiredWidth <= paragraphWidth)
					{
						// The whole run shares one font, so height and baseline are merged once,
						// at the first non-whitespace cluster that fits.
						if (findTextHeight && !isTrailingWhitespace)
						{
							currentMetrics.TextHeight = Math.Max(currentMetrics.TextHeight, glyphRun.Properties.Font.Height);
							currentMetrics.TextBaseline = Math.Max(currentMetrics.TextBaseline, glyphRun.Properties.Font.Baseline);
							findTextHeight = false;
						}

						currentMetrics.Width = requiredWidth;
					}
					else
					{
						// Avoid endless processing by adding the first cluster in the line.
						if (currentMetrics.Length == 0)
						{
							// The first cluster is forced onto an empty line so every line
							// advances; NewlineLength is set to 1 when exactly one char of the
							// paragraph follows this cluster.
							currentMetrics.Length = clusterSize.CharCount;
							currentMetrics.NewlineLength = (charIndex + clusterSize.CharCount == paragraph.Text.Length - 1 ? 1 : 0);
							currentMetrics.Width = clusterAdvance;
							currentMetrics.TextHeight = glyphRun.Properties.Font.Height;
							currentMetrics.TextBaseline = glyphRun.Properties.Font.Baseline;
						}

						// Line is filled, so break is used.
						loop = false;
						break;
					}
				}

				currentMetrics.Length += clusterSize.CharCount;
				charIndex += clusterSize.CharCount;

				glyphIndex += clusterSize.GlyphCount;

				// Snapshots are taken after each accepted cluster, so lastBreakMetrics always ends
				// at a position where breaking is allowed.
				if (paragraph.CanBreak(charIndex))
					lastBreakMetrics = currentMetrics;
			}

			return loop;
		}

		/// <summary>
		/// Tried in order; the first char the device font has supplies the advance for chars it
		/// lacks.
		/// </summary>
		internal static readonly ArrayList<char> DeviceFontFallbackChars = new ArrayList<char>(new[] { '?', '■', ' ' });

		/// <summary>
		/// Returns 0 when none of the fallback chars exist in the metrics.
		/// </summary>
		static double GetDeviceFontFallbackCharAdvanceWidth(CharacterMetricsDictionary characterMetrics)
		{
			for (int i = 0; i < DeviceFontFallbackChars.Count; i++)
			{
				char c = DeviceFontFallbackChars[i];

				if (characterMetrics.TryGetValue(c, out CharacterMetrics value))
					return value.AdvanceWidth;
			}

			return 0;
		}

		/// <summary>
		/// Caches the code points of the last paragraph; codePointIndices maps each UTF-16 index to
		/// a code point index, e.g. "a😀b" gives code points [a, 😀, b] and indices [0, 1, 1, 2].
		/// </summary>
		sealed class BidiState
		{
			readonly BidiData bidiData = new BidiData();
			readonly BidirectionalAlgorithm bidi = new BidirectionalAlgorithm();
			readonly ArrayList<int> codePoints = new ArrayList<int>();
			readonly ArrayList<int> codePointIndices = new ArrayList<int>();

			TextParagraph paragraph;
			bool isBidirectional;

			public int GetBidiLevel(TextParagraph paragraph, int charIndex, int length, out int bidiLength)
			{
				if (paragraph != this.paragraph)
				{
					this.paragraph = paragraph;

					string paragraphText = paragraph.Text;
					this.codePoints.Clear();
					this.codePointIndices.Clear();

					for (int i = 0, bidiIndex = 0; i < paragraphText.Length; bidiIndex++)
					{
						int codePointLength;
						int codePoint = UnicodeUtility.GetCodePoint(paragraphText, i, out codePointLength, out _);

						this.codePoints.Add(codePoint);
						this.codePointIndices.Add(bidiIndex);

						if (codePointLength > 1)
							this.codePointIndices.Add(bidiIndex);

						i += codePointLength;
					}

					// Analyze paragraph's bidi data.
					// Ensure at least one run is processed to return a valid bidiLength.
					this.bidiData.Init(new Slice<int>(this.codePoints.ItemsUnsafe, 0, this.codePoints.Count), (sbyte)paragraph.Properties.FlowDirection);
					// A left-to-right paragraph with no bidirectional text skips Process, and
					// every span then gets level 0 at its full requested length.
					this.isBidirectional = this.bidiData.IsBidirectional || paragraph.Properties.FlowDirection != FlowDirection.LeftToRight;

					if (this.isBidirectional)
						this.bidi.Process(this.bidiData);
				}

				if (this.isBidirectional)
				{
					// From the starting code point, UTF-16 lengths are summed while the level
					// stays the same, e.g. length 5 with levels 0, 0, 1 gives bidiLength 2.
					int bidiIndex = this.codePointIndices[charIndex];
					Slice<sbyte> resolvedLevels = this.bidi.ResolvedLevels;
					int bidiLevel = resolvedLevels[bidiIndex];

					bidiLength = (UnicodeUtility.IsBmp(this.codePoints[bidiIndex]) ? 1 : 2);

					while (bidiLength < length)
					{
						bidiIndex++;

						if (resolvedLevels[bidiIndex] != bidiLevel)
							break;

						bidiLength += (UnicodeUtility.IsBmp(this.codePoints[bidiIndex]) ? 1 : 2);
					}

					return bidiLevel;
				}

				bidiLength = length;
				return 0;
			}
		}
	}
}

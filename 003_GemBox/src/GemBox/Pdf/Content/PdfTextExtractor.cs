/*
 * Turns positioned PDF text glyphs into a plain string and a parallel glyph list, working out
 * spaces, blank lines and paragraph breaks from glyph geometry. Extract drives the work:
 * GetContentStrings maps each text element's glyphs into page space and applies the optional
 * region, and the strings are sorted by content order or by reading order.
 * InitializeFontProperties then averages the scale between source and output sizes, ExtractLines
 * groups the strings into lines, and ExtractText walks each line character by character.
 * Right-to-left runs are held in a second builder and written reversed into the main one. The
 * per-line methods share mutable cursor and character state, so they must run in the order
 * ExtractText calls them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using GemBox.Binary;
using GemBox.Caching;
using GemBox.Drawing;
using GemBox.Pdf.Content.Text.Calculators;
using GemBox.Pdf.Content.Text.Formatting;
using GemBox.Pdf.Objects;
using System.Diagnostics;
using System.Reflection;
using GemBox.Characters;

namespace GemBox.Pdf.Content
{
	/// <summary>
	/// Writes into the caller's StringBuilder and glyph list, which the left-to-right builder
	/// wraps, so each Extract call appends to them.
	/// </summary>
	internal class PdfTextExtractor
	{
		/// <summary>
		/// In AddLines, a vertical gap of at least 0.65 output line heights adds one blank line per
		/// line height.
		/// </summary>
		private const double LineHeightThresholdRatio = 0.65;
		/// <summary>
		/// A vertical gap between lines must exceed half a line height, in either direction, before
		/// a paragraph break is considered.
		/// </summary>
		private const double ParagraphGapThresholdRatio = 0.5;
		private const int MarginErrorMinSpaceCount = 1;
		/// <summary>
		/// Upper bounds on the blank lines and spaces that a single gap can produce.
		/// </summary>
		private const int MaxAdditionalLineCount = 100;
		private const int MaxAdditionalSpaceCount = 10000;
		/// <summary>
		/// Minimum gap, in source units, between one glyph's right edge and the next glyph's left
		/// edge before any space is considered.
		/// </summary>
		private const double AddSpaceGapThreshold = 1;
		/// <summary>
		/// Fractions of outputSpaceWidth that a gap must reach: 0.45 inside one string or before a
		/// right-to-left character, 0.35 between different strings.
		/// </summary>
		private const double SameStringSpaceWidthThresholdRatio = 0.45;
		private const double DifferentStringSpaceWidthThresholdRatio = 0.35;
		/// <summary>
		/// Fraction of the reference string's height that IsSameLine uses for partial vertical
		/// overlaps.
		/// </summary>
		private const double LineThresholdRatio = 0.35;
		/// <summary>
		/// Largest difference between two strings' rotations, as returned by Decompose, that still
		/// lets them share a line.
		/// </summary>
		private const double RotationThreshold = 10;
		/// <summary>
		/// If the previous line ends with one of these characters, a large enough vertical gap
		/// starts a new paragraph.
		/// </summary>
		private static readonly HashSet<char> sentenceEndChars = new HashSet<char> { '.', '?', '!', '"', '\'', ')', ':' };
		/// <summary>
		/// Font-face data is shared across instances, so the calculators for a face are built once
		/// and then reused.
		/// </summary>
		private static ConcurrentCache<PdfFontFace, PdfTextFormatData> textFormatCache = new ConcurrentCache<PdfFontFace, PdfTextFormatData>(50);

		private readonly IEnumerable<PdfTextContentExtractor.TextContentNode> elements;
		private readonly PdfTextOptions options;
		private readonly PdfMatrix rootTransform;
		/// <summary>
		/// Measure glyphs in the options font; they supply OutputSize and the space displacement.
		/// </summary>
		private readonly PdfDisplacementCalculator displacementCalculator;
		private readonly PdfUnicodeCalculator unicodeCalculator;

		/// <summary>
		/// textBuilder always points at the active builder, either Ltr or Rtl. Ltr wraps the
		/// caller's objects, and Rtl is created anew for each ExtractText call.
		/// </summary>
		private TextBuilder textBuilder;
		private TextBuilder textBuilderRtl;
		private TextBuilder textBuilderLtr;
		/// <summary>
		/// Reused buffer that holds the current line's characters in processing order. It grows to
		/// fit the longest line.
		/// </summary>
		private PdfContentCharTransformed[] currentLineCharacters;
		private int currentLineCharacterCount;
		/// <summary>
		/// Shared cursor into currentLineCharacters. ShouldSwitchTextDirection reads it to look
		/// ahead, and HandleHyphenation advances it before ExtractCharacters resumes from it.
		/// </summary>
		private int currentLineCharacterIndex;
		private PdfContentCharTransformed previousCharacter;
		private PdfContentCharTransformed currentCharacter;
		private IList<PdfContentStringTransformed> previousLine;
		private IList<PdfContentStringTransformed> currentLine;
		/// <summary>
		/// Smallest left edge over all lines. Both horizontal cursors restart here on each line, so
		/// indentation is measured from a common margin.
		/// </summary>
		private double leftMostPos;
		/// <summary>
		/// Lowest bottom edge reached so far, in source units. AddLines and ShouldStartNewParagraph
		/// compare the next line's top with it.
		/// </summary>
		private double verticalPos;
		/// <summary>
		/// sourceHorizontalPos follows the right edge of the last source glyph, while
		/// outputHorizontalPos follows where the written text would end in the output font.
		/// </summary>
		private double sourceHorizontalPos;
		private double outputHorizontalPos;
		private double currentOutputLineHeight;
		/// <summary>
		/// Average ratios of source size to output size, set by InitializeFontProperties.
		/// </summary>
		private double horizontalFactor;
		private double verticalFactor;
		private double outputSpaceWidth;
		private bool shouldAddSpace;
		private bool shouldAddNewLine;
		private bool shouldAddBlank;
		private bool shouldKeepSpaces;
		private bool shouldSeparateParagraphs;
		private bool shouldSeparateLines;

		public PdfTextExtractor(IEnumerable<PdfTextContentExtractor.TextContentNode> elements, PdfTextOptions options, PdfMatrix rootTransform, StringBuilder sb, IList<IPdfGlyph> glyphContainer)
		{
			this.elements = elements;
			this.options = options;
			this.rootTransform = rootTransform;
			this.textBuilder = this.textBuilderLtr = new TextBuilder(sb, glyphContainer);

			this.shouldAddSpace = (this.options.Whitespaces & PdfTextWhitespaces.Space) == PdfTextWhitespaces.Space;
			this.shouldAddNewLine = (this.options.Whitespaces & PdfTextWhitespaces.NewLine) == PdfTextWhitespaces.NewLine;
			this.shouldAddBlank = (this.options.Whitespaces & PdfTextWhitespaces.Blank) == PdfTextWhitespaces.Blank;
			// Content order keeps the spaces that the document itself contains.
			this.shouldKeepSpaces = this.options.Order == PdfTextOrder.Content;
			// Paragraph detection runs only in content order and one-newline-per-line only in
			// reading order; both also need the NewLine flag.
			this.shouldSeparateParagraphs = this.shouldAddNewLine && this.options.Order == PdfTextOrder.Content;
			this.shouldSeparateLines = this.shouldAddNewLine && this.options.Order == PdfTextOrder.Reading;

			PdfTextExtractor.GetCalculators(options.FontFace, out this.displacementCalculator, out this.unicodeCalculator);
		}

		/// <summary>
		/// Makes the LTR builder active and drains the pending RTL run into it from last to first.
		/// For example, an RTL buffer holding "abc" is appended as "cba". Setting Length to 0 also
		/// clears the RTL glyph list.
		/// </summary>
		private void SwitchToLtr()
		{
			this.textBuilder = this.textBuilderLtr;
			if (this.textBuilderRtl.Length == 0)
				return;

			for (int i = this.textBuilderRtl.Length - 1; i >= 0; i--)
				this.textBuilder.Append(this.textBuilderRtl[i]);

			this.textBuilderRtl.Length = 0;
		}

		/// <summary>
		/// With flush, a pending RTL run is written out first, so the runs of two strings are not
		/// merged and reversed together.
		/// </summary>
		private void SwitchToRtl(bool flush)
		{
			if (flush && this.textBuilderRtl.Length > 0)
				this.SwitchToLtr();
			this.textBuilder = this.textBuilderRtl;
		}

		/// <summary>
		/// Adds blank lines for vertical gaps in reading order when blanks are requested. Example:
		/// line height 10, gap 22, threshold 6.5. The first pass adds a line and leaves a gap of
		/// 12, the second adds another and leaves 2, then the loop stops, so two lines are added.
		/// </summary>
		private void AddLines()
		{
			if (!this.shouldSeparateLines || !this.shouldAddBlank || this.options.Order != PdfTextOrder.Reading)
				return;

			// gap runs from the lowest bottom so far to the top of the line's first string. A
			// negative gap, as on the first line, adds nothing.
			var gap = this.verticalPos - this.currentLine[0].SourceBounds.Top;
			var threshold = this.currentOutputLineHeight * LineHeightThresholdRatio;

			int i = 0;
			while (i < MaxAdditionalLineCount && gap >= threshold)
			{
				this.AppendNewLine();
				this.verticalPos -= this.currentOutputLineHeight;

				i++;
				gap -= this.currentOutputLineHeight;
			}
		}

		/// <summary>
		/// Turns the horizontal gap before the current character into spaces. Example:
		/// outputSpaceWidth 4, different strings, gap 13 from the output cursor gives 13/4 = 3 with
		/// remainder 1, which is below 1.8, so 3 spaces are added. With addSingleSpace at most one
		/// space is added.
		/// </summary>
		private void AddSpaces(bool isSameString, bool addSingleSpace)
		{
			var gap = this.currentCharacter.SourceBounds.Left - this.sourceHorizontalPos;
			var threshold = isSameString || this.currentCharacter.IsRtl ? SameStringSpaceWidthThresholdRatio : DifferentStringSpaceWidthThresholdRatio;
			if (gap < this.outputSpaceWidth * threshold)
				return;

			var additionalSpaceCount = 0;

			if (!addSingleSpace)
			{
				// Inside one string the gap is first taken from the source cursor, but once it
				// reaches a full space width the cursor drift is added. That makes it equal to the
				// distance from the output cursor, as between strings.
				gap = isSameString ? this.currentCharacter.SourceBounds.Left - this.sourceHorizontalPos : this.currentCharacter.SourceBounds.Left - this.outputHorizontalPos;
				if (isSameString && gap / this.outputSpaceWidth >= AddSpaceGapThreshold)
				{
					var x = this.sourceHorizontalPos - this.outputHorizontalPos;
					gap += x;
				}
				additionalSpaceCount = (int) (gap / this.outputSpaceWidth);
				if (gap - additionalSpaceCount * this.outputSpaceWidth >= this.outputSpaceWidth * SameStringSpaceWidthThresholdRatio)
					additionalSpaceCount++;

				if (additionalSpaceCount > MaxAdditionalSpaceCount)
					additionalSpaceCount = MaxAdditionalSpaceCount;
			}

			if (additionalSpaceCount <= 0)
			{
				// A gap too small for a whole space still adds one space, unless a space is
				// already on either side.
				if (this.currentCharacter.TextValue == " " || this.previousCharacter.TextValue == " ")
					return;

				additionalSpaceCount = 1;
			}

			this.textBuilder.Append(' ', additionalSpaceCount);

			// Both cursors move by the space width, so the next gap is measured after the inserted
			// spaces.
			var spaceWidth = additionalSpaceCount * this.outputSpaceWidth;
			this.outputHorizontalPos += spaceWidth;
			this.sourceHorizontalPos += spaceWidth;
		}

		/// <summary>
		/// A string's bounds are the union of its characters' page-space bounds, taken in the
		/// string's own orientation.
		/// </summary>
		private static void CalculateBounds(ref PdfContentStringTransformed contentString)
		{
			var bounds = CalculateBounds(contentString.Characters.Select(x => x.SourceBounds), contentString.Transform);
			contentString.SourceBounds = bounds;
		}

		private static PdfQuad CalculateBounds(IEnumerable<PdfQuad> bounds, PdfMatrix transform)
		{
			// With no rotation or shear terms a plain union is enough. Otherwise the bounds are
			// unrotated, united and mapped back, so the box follows rotated text instead of
			// enclosing it axis-aligned.
			if (transform.m12 == 0 && transform.m21 == 0)
				return PdfQuad.Union(bounds);

			var invertedTransform = transform;
			invertedTransform.Invert();
			PdfQuad union = PdfQuad.Union(bounds.Select(x =>
			{
				invertedTransform.Transform(ref x);
				return x;
			}));
			transform.Transform(ref union);
			return union;
		}

		/// <summary>
		/// Each pass takes the first remaining string plus every string found on its line, removes
		/// them, and yields the line. Because GetStringsOnTheSameLine always yields the first
		/// string, each pass shrinks the list and the loop ends.
		/// </summary>
		private IEnumerable<IList<PdfContentStringTransformed>> ExtractLines(List<PdfContentStringTransformed> contentStrings)
		{
			while (contentStrings.Count > 0)
			{
				// ToArray is needed before removal, because the enumeration is lazy over the same
				// list.
				var lineStrings = GetStringsOnTheSameLineOrdered(contentStrings).ToArray();
				foreach (var lineContent in lineStrings)
					contentStrings.Remove(lineContent);

				// Outside content order, lines made only of spaces are dropped.
				if (!this.shouldKeepSpaces)
				{
					var hasAnyText = lineStrings.Any(text => text.Characters.Any(x => x.TextValue != " "));
					if (!hasAnyText)
						continue;
				}

				yield return lineStrings;
			}
		}

		private void ExtractText(IList<IList<PdfContentStringTransformed>> lines)
		{
			if (lines.Count == 0)
				return;

			// The RTL buffer borrows a pooled StringBuilder, which is released at the end of this
			// method.
			this.textBuilderRtl = new TextBuilder(StringBuilderCache.Acquire(16), new List<IPdfGlyph>());
			var lineMaxCharCount = lines
				.Max(line => line.Sum(x => x.Characters.Count));
			if (currentLineCharacters == null || currentLineCharacters.Length < lineMaxCharCount)
				currentLineCharacters = new PdfContentCharTransformed[lineMaxCharCount];

			this.leftMostPos = lines.Min(line => line.Min(x => x.SourceBounds.Left));
			this.previousLine = null;
			this.previousCharacter = null;
			// Starting at the first string's bottom gives AddLines a negative gap on the first
			// line.
			this.verticalPos = lines[0][0].SourceBounds.Bottom;

			foreach (var line in lines)
			{
				this.currentLine = line;
				this.currentLineCharacterCount = 0;
				this.currentLineCharacterIndex = 0;

				IEnumerable<PdfContentCharTransformed> texts;
				switch (options.Order)
				{
					case PdfTextOrder.Content:
						texts = line.SelectMany(x => x.Characters);
						break;
					// Reading order sorts a line's characters left to right by left edge. Content
					// order keeps stream order.
					case PdfTextOrder.Reading:
						texts = line
							.SelectMany(x => x.Characters)
							.OrderBy(x => x.SourceBounds.Left);
						break;
					default:
						throw new NotImplementedException();
				}

				foreach (var text in texts)
					this.currentLineCharacters[this.currentLineCharacterCount++] = text;

				// Line height is estimated from the first character's output height, scaled back
				// to source units.
				this.currentOutputLineHeight = this.verticalFactor * this.currentLineCharacters[0].OutputSize.Height;

				// Separators go only between lines, never before the first.
				if (this.previousLine != null)
					this.HandleNewLine();

				this.AddLines();
				this.ExtractCharacters();

				// In content order the vertical reference resets to the bottom of the line's first
				// string for the next paragraph test. Otherwise it keeps the minimum tracked by
				// ExtractCharacters.
				if (this.shouldSeparateParagraphs)
					this.verticalPos = line[0].SourceBounds.Bottom;

				// Any RTL run still pending is flushed at the end of each line.
				this.SwitchToLtr();
				this.previousLine = line;
			}

			this.TrimSpaces();

			StringBuilderCache.Release(this.textBuilderRtl.Sb);
		}

		/// <summary>
		/// Decides whether the current character may change the active builder. In content order
		/// that happens at the first character and at each new string, with flush so each string's
		/// RTL run is written separately. In reading order every non-space character decides. A
		/// space keeps the current builder, except that one between an RTL character and a
		/// following LTR character goes LTR.
		/// </summary>
		private bool ShouldSwitchTextDirection(out bool flush)
		{
			flush = options.Order == PdfTextOrder.Content;
			switch (options.Order)
			{
				case PdfTextOrder.Content:
					flush = true;
					if (previousCharacter == null)
						return true;

					return !ReferenceEquals(previousCharacter.Collection, currentCharacter.Collection);

				case PdfTextOrder.Reading:
					flush = false;
					if (previousCharacter == null)
						return true;

					if (currentCharacter.TextValue != " ")
						return true;

					var nextCharacter = currentLineCharacterIndex == currentLineCharacterCount - 1
						? null
						: currentLineCharacters[currentLineCharacterIndex + 1];

					if (nextCharacter == null)
						return false;

					return previousCharacter.IsRtl && !nextCharacter.IsRtl;

				default:
					throw new NotImplementedException();
			}
		}

		/// <summary>
		/// Writes the current line's characters, starting at the shared index, which
		/// HandleHyphenation may already have moved past leading spaces.
		/// </summary>
		private void ExtractCharacters()
		{
			this.outputHorizontalPos = leftMostPos;
			this.sourceHorizontalPos = leftMostPos;

			for (; this.currentLineCharacterIndex < this.currentLineCharacterCount; this.currentLineCharacterIndex++)
			{
				this.currentCharacter = this.currentLineCharacters[this.currentLineCharacterIndex];

				if (this.ShouldSwitchTextDirection(out var flush))
				{
					if (this.currentCharacter.IsRtl)
						this.SwitchToRtl(flush);
					else
						this.SwitchToLtr();
				}

				var isFirstCharacter = this.currentLineCharacterIndex == 0;
				var isSameString = isFirstCharacter == false && ReferenceEquals(currentCharacter.Collection, previousCharacter.Collection);

				// Spaces are considered for a first character only in blank mode, where they
				// reproduce indentation from leftMostPos. Later characters need a gap larger than
				// AddSpaceGapThreshold.
				if (isFirstCharacter && this.shouldAddBlank || !isFirstCharacter && this.previousCharacter.SourceBounds.Right + AddSpaceGapThreshold < this.currentCharacter.SourceBounds.Left)
				{
					// A single space is used when blanks are off, or when the gap is smaller than
					// one output space width.
					var addSingleSpace = !this.shouldAddBlank || !isFirstCharacter && this.previousCharacter.SourceBounds.Right + this.outputSpaceWidth >= this.currentCharacter.SourceBounds.Left;

					this.AddSpaces(isSameString, addSingleSpace);
				}

				// A source space is dropped only at the start of a line, or right after another
				// space when the Space flag is off, and only when neither keep-spaces nor blank
				// mode applies. The output cursor moves only for written characters.
				if ( this.shouldKeepSpaces
				     || this.shouldAddSpace && !isFirstCharacter
				     || this.shouldAddBlank || this.currentCharacter.TextValue != " " || !isFirstCharacter && this.previousCharacter.TextValue != " ")
				{
					this.textBuilder.Append(this.currentCharacter.Glyph);
					this.outputHorizontalPos += this.horizontalFactor * this.currentCharacter.OutputSize.Width;
				}

				// The source cursor always moves, even for dropped characters.
				this.sourceHorizontalPos = this.currentCharacter.SourceBounds.Right;
				this.previousCharacter = this.currentCharacter;

				if (this.verticalPos > this.currentCharacter.SourceBounds.Bottom)
					this.verticalPos = this.currentCharacter.SourceBounds.Bottom;
			}
		}

		/// <summary>
		/// The order of checks matters. Reading order always breaks the line. Otherwise a trailing
		/// hyphen joins the lines, then a paragraph break is tested, and otherwise one space joins
		/// them unless a space already sits at the boundary.
		/// </summary>
		private void HandleNewLine()
		{
			if (this.shouldSeparateLines)
			{
				this.AppendNewLine();
				return;
			}
			if (IsHyphenated(this.previousCharacter))
			{
				this.HandleHyphenation();
				return;
			}

			if (this.ShouldStartNewParagraph())
			{
				this.AppendNewLine();
				return;
			}

			if (PdfTextExtractor.ShouldAddSpace(this.previousCharacter, this.currentLine[0].Characters[0]))
				this.textBuilder.Append(' ');
		}

		/// <summary>
		/// Trailing spaces are trimmed first, so output lines do not end in spaces.
		/// </summary>
		private void AppendNewLine()
		{
			TrimSpaces();
			this.textBuilder.Append(this.options.NewLineChars);
		}

		private static bool IsHyphenated(PdfContentCharTransformed character)
		{
			return character.TextValue == "-";
		}

		/// <summary>
		/// Removes the last written character, the hyphen, and advances the shared index past the
		/// next line's leading spaces, so ExtractCharacters starts after them.
		/// </summary>
		private void HandleHyphenation()
		{
			this.textBuilder.Remove(this.textBuilder.Length - 1, 1);

			while (this.currentLineCharacterIndex < this.currentLineCharacterCount)
			{
				if (this.currentLineCharacters[this.currentLineCharacterIndex].TextValue != " ")
					break;

				this.previousCharacter = this.currentCharacter;
				this.currentLineCharacterIndex++;
			}
		}

		/// <summary>
		/// Used only in content order. A break comes when the font changes or a glyph is not a text
		/// glyph, or when the vertical gap exceeds half a line height and the previous line ends a
		/// sentence or the next text is not all lowercase.
		/// </summary>
		private bool ShouldStartNewParagraph()
		{
			if (!this.shouldSeparateParagraphs)
				return false;

			var sourceString = this.currentLine[0];
			var nextCharacter = sourceString.Characters[0];

			var previousCharacter = EnumerateReversed(this.previousLine).FirstOrDefault(x => x.TextValue != " ");

			if (!(previousCharacter?.Glyph is PdfTextGlyph previousGlyph && nextCharacter.Glyph is PdfTextGlyph currentGlyph && ReferenceEquals(previousGlyph.Collection.TextFormat.Font, currentGlyph.Collection.TextFormat.Font)))
				return true;

			// Example: line height 10, verticalPos 100, next top 96 gives a gap of 4 and a ratio
			// of 0.4, which is at most 0.5, so the line stays in the same paragraph.
			var verticalGap = this.verticalPos - sourceString.SourceBounds.Top;
			var gapRatio = verticalGap / this.currentOutputLineHeight;
			if (verticalGap < 0)
			{
				if (-gapRatio < ParagraphGapThresholdRatio)
					return false;
			}
			else
			{
				if (gapRatio <= ParagraphGapThresholdRatio)
					return false;
			}

			if (previousCharacter == null)
				return true;

			var character = previousCharacter.TextValue;
			if (character.Length == 1 && PdfTextExtractor.sentenceEndChars.Contains(character[0]))
				return true;

			// Any character that is not lowercase, such as a capital, digit or punctuation mark,
			// counts as a sentence start.
			if (nextCharacter.TextValue.Any(c => !char.IsLower(c)))
				return true;

			return false;
		}

		/// <summary>
		/// Yields a line's characters from the last string to the first, each string from its last
		/// character to its first.
		/// </summary>
		private static IEnumerable<PdfTextExtractor.PdfContentCharTransformed> EnumerateReversed(IList<PdfTextExtractor.PdfContentStringTransformed> line)
		{
			for (int i = line.Count - 1; i >= 0; i--) {
				foreach (var character in EnumerateReversed(line[i]))
					yield return character;
			}
		}

		private static IEnumerable<PdfTextExtractor.PdfContentCharTransformed> EnumerateReversed(PdfTextExtractor.PdfContentStringTransformed text)
		{
			for (int i = text.Characters.Count - 1; i >= 0; i--)
				yield return text.Characters[i];
		}

		private static bool ShouldAddSpace(PdfContentCharTransformed previousCharacter, PdfContentCharTransformed nextCharacter)
		{
			return previousCharacter.TextValue != " " && nextCharacter.TextValue != " ";
		}

		/// <summary>
		/// Counts trailing ' ' entries and removes them. In content order, counting stops at a
		/// space that carries a glyph or when no glyph list exists, so only inserted spaces, which
		/// have null glyphs, are trimmed.
		/// </summary>
		private void TrimSpaces()
		{
			int numberOfSpaces = 0;
			for (; this.textBuilder.Length - numberOfSpaces > 0; numberOfSpaces++)
			{
				var text = this.textBuilder[this.textBuilder.Length - 1 - numberOfSpaces];
				if (text.Key != ' ')
					break;

				if (this.shouldKeepSpaces && (textBuilder.Glyphs == null || text.Value != null))
					break;
			}

			if (numberOfSpaces > 0)
				this.textBuilder.Remove(this.textBuilder.Length - numberOfSpaces, numberOfSpaces);
		}

		/// <summary>
		/// Lazily maps each element's glyph bounds into page space through the root and element
		/// transforms. An element outside the region is skipped, and inside one only glyphs whose
		/// centroid falls within the region are kept. Strings with no kept glyphs are not yielded.
		/// </summary>
		private IEnumerable<PdfContentStringTransformed> GetContentStrings()
		{
			// Shared across every glyph so the displacement calculator can reuse character bounds
			// it has already measured.
			var cacheBounds = new Dictionary<int, PdfRect>();

			var regionPoints = options.Bounds?.GetDrawingPoints().ToArray();
			foreach (var textElement in this.elements)
			{
				var elementBounds = PdfQuad.Union(textElement.Glyphs.Select(x => x.Bounds));
				var transform = textElement.Transform;
				var rootTransform = this.rootTransform;
				rootTransform.Append(ref transform);
				rootTransform.Transform(ref elementBounds);

				if (regionPoints != null && !Point.Intersects(regionPoints, elementBounds.GetDrawingPoints().ToArray()))
					continue;

				var contentString = new PdfContentStringTransformed
				{
					Transform = rootTransform,
				};

				foreach (var glyph in textElement.Glyphs)
				{
					var bounds = glyph.Bounds;
					rootTransform.Transform(ref bounds);
					var boundsCenter = Point.GetCentroid(bounds.GetDrawingPoints());
					if (regionPoints != null && !Point.IsPointInsidePoly(regionPoints, boundsCenter, true))
						continue;

					// OutputSize comes from measuring the glyph's text in the options font at the
					// fixed size set by GetCalculators.
					var charBounds = this.GetCharBounds(glyph.ToString(), cacheBounds);
					var elementWidth = charBounds.Right - charBounds.Left;
					var elementHeight = charBounds.Top - charBounds.Bottom;

					contentString.Characters.Add(new PdfContentCharTransformed
					{
						SourceBounds = bounds,
						OutputSize = new PdfSize(elementWidth, elementHeight),
						Glyph = glyph,
						Collection = contentString.Characters,
						IsReversed = textElement.IsReversed
					});
				}

				if (contentString.Characters.Any())
				{
					CalculateBounds(ref contentString);
					yield return contentString;
				}
			}
		}

		/// <summary>
		/// Handle cases with multiple character bounds.
		/// </summary>
		private static PdfQuad GetCharBounds(string text, PdfUnicodeCalculator unicodeCalculator, PdfDisplacementCalculator displacementCalculator, Dictionary<int, PdfRect> cachedCharBounds)
		{
			// A glyph whose text is several characters gets the union of each character's bounds.
			// If that union has zero width, the space's bounds are used instead.
			if (text.Length == 1)
				return GetCharBounds(text[0], unicodeCalculator, displacementCalculator, cachedCharBounds);

			var result = PdfQuad.Union(EnumerateCharacterBounds(text, unicodeCalculator, displacementCalculator, cachedCharBounds));
			if (result.Right == result.Left)
				return GetCharBounds(' ', unicodeCalculator, displacementCalculator, cachedCharBounds);

			return result;
		}

		/// <summary>
		/// Encodes the text to PDF string bytes. Each GetId call reads one code from the segment,
		/// and the next segment starts at that code's NextOffset.
		/// </summary>
		private static IEnumerable<PdfQuad> EnumerateCharacterBounds(string text, PdfUnicodeCalculator unicodeCalculator, PdfDisplacementCalculator displacementCalculator,
																								Dictionary<int, PdfRect> cachedCharBounds)
		{
			var textBytes = PdfString.Create(text);
			ByteArraySegment segment = textBytes.Value;
			var code = segment;
			while (code.Offset < segment.NextOffset)
			{
				var id = unicodeCalculator.GetId(ref code);
				var charBounds = displacementCalculator.Calculate(id, cachedCharBounds);
				var bounds = displacementCalculator.GetBounds(charBounds, PdfMatrix.Identity);
				yield return bounds;
				code = new ByteArraySegment(code.NextOffset, segment.NextOffset, code.Array);
			}
		}

		private static PdfQuad GetCharBounds(char character, PdfUnicodeCalculator unicodeCalculator, PdfDisplacementCalculator displacementCalculator, Dictionary<int, PdfRect> cachedCharBounds)
		{
			var id = unicodeCalculator.GetId(character);
			var charBounds = displacementCalculator.Calculate(id, cachedCharBounds);
			var bounds = displacementCalculator.GetBounds(charBounds, PdfMatrix.Identity);
			// A zero-width non-space character is measured as a space.
			if (character == ' ' || bounds.Right != bounds.Left)
				return bounds;

			return GetCharBounds(' ', unicodeCalculator, displacementCalculator, cachedCharBounds);
		}

		private PdfQuad GetCharBounds(string text, Dictionary<int, PdfRect> cachedCharBounds)
		{
			return GetCharBounds(text, this.unicodeCalculator, this.displacementCalculator, cachedCharBounds);
		}

		private List<PdfContentStringTransformed> GetOrderedContentStrings()
		{
			var contentStrings = GetContentStrings();

			switch (options.Order)
			{
				case PdfTextOrder.Content:
					return contentStrings.ToList();

				// Reading order sorts strings by top edge, highest first, then by left edge.
				// Content order keeps stream order.
				case PdfTextOrder.Reading:
					return contentStrings
						.OrderByDescending(x => x.SourceBounds.Top)
						.ThenBy(x => x.SourceBounds.Left)
						.ToList();
				default:
					throw new NotImplementedException();
			}
		}

		/// <summary>
		/// The cache factory resolves the canonical face. For a composite family it takes the first
		/// family's typeface with the same axes, builds a non-subset PDF font from it, and stores a
		/// copy of the initial format with size 14.
		/// </summary>
		private static void GetCalculators(PdfFontFace fontFace, out PdfDisplacementCalculator displacementCalculator, out PdfUnicodeCalculator unicodeCalculator)
		{
			var cachedData = textFormatCache.GetOrAdd(fontFace, f =>
			{
				var canonical = fontFace.GetCanonical();
				var font = canonical.IsComposite
					? ((GemBox.Drawing.Text.CanonicalCompositeFontFamily) canonical.FontFamily).FirstFontFamily.Typefaces[canonical.Axes]
					: canonical;

				var pdfFont = new PdfTrueTypeOpenFontFace((font as GemBox.Drawing.Text.CanonicalGlyphTypeface).PdfFontInfo).GetNotSubsetFont();
				var initialFormat = PdfTextFormatData.Initial.Clone();
				initialFormat.Font = pdfFont;
				initialFormat.Size = 14d;
				return initialFormat;
			});

			displacementCalculator = cachedData.GetOrCreateDisplacementCalculator();
			unicodeCalculator = cachedData.Font.GetOrCreateUnicodeCalculator();
		}

		/// <summary>
		/// Averages the source-to-output size ratio over all characters, counting a zero output
		/// dimension as 1. Example: two characters with source width 6 and output width 12 give a
		/// horizontalFactor of 0.5, and a space displacement of 8 then gives an outputSpaceWidth of
		/// 4. The count is never zero here, because Extract stops on an empty list and every
		/// yielded string has characters.
		/// </summary>
		private void InitializeFontProperties(IList<PdfContentStringTransformed> contentStrings)
		{
			double verticalResolution = 0;
			double horizontalResolution = 0;
			var count = 0;

			foreach (var contentString in contentStrings)
			{
				foreach (var text in contentString.Characters)
				{
					count++;
					var sourceWidth = text.SourceBounds.Right - text.SourceBounds.Left;
					var sourceHeight = text.SourceBounds.Top - text.SourceBounds.Bottom;

					var outputWidth = text.OutputSize.Width;
					var outputHeight = text.OutputSize.Height;

					horizontalResolution += outputWidth == 0 ? 1 : sourceWidth / outputWidth;
					verticalResolution += outputHeight == 0 ? 1 : sourceHeight / outputHeight;
				}
			}

			this.horizontalFactor = horizontalResolution / count;
			this.verticalFactor = verticalResolution / count;
			this.outputSpaceWidth = this.displacementCalculator.SpaceDisplacement * this.horizontalFactor;
		}

		/// <summary>
		/// Returns the strings from GetStringsOnTheSameLine in their input order.
		/// </summary>
		private IEnumerable<PdfContentStringTransformed> GetStringsOnTheSameLineOrdered(IList<PdfContentStringTransformed> contentStrings)
		{
			var orderedContentStrings = GetStringsOnTheSameLine(contentStrings);

			return orderedContentStrings;
		}

		/// <summary>
		/// The first remaining string is the reference and is always yielded. Candidates are
		/// rotated by the reference's rotation about its centre, so tops and bottoms are compared
		/// along the text direction. In content order the scan ends at the first string that does
		/// not fit, while reading order checks the whole list.
		/// </summary>
		private IEnumerable<PdfContentStringTransformed> GetStringsOnTheSameLine(IList<PdfContentStringTransformed> contentStrings)
		{
			var referenceContentString = contentStrings[0];
			yield return referenceContentString;

			var referenceBounds = referenceContentString.SourceBounds;
			var referenceBottom = referenceBounds.Bottom;
			var referenceTop = referenceBounds.Top;

			var rotationTransform = PdfMatrix.Identity;
			referenceContentString.Transform.Decompose(out var referenceRotation, out _, out _);
			if (referenceRotation != 0)
			{
				// Rotate bounds of first PdfContentString to be straight (no rotation, like on globe lines).
				var left = referenceBounds.Left;
				var right = referenceBounds.Right;

				rotationTransform = PdfMatrix.CreateRotation(referenceRotation, (left + right) / 2, (referenceBottom + referenceTop) / 2);
				rotationTransform.Transform(ref referenceBounds);
				referenceBottom = referenceBounds.Bottom;
				referenceTop = referenceBounds.Top;
			}

			var referenceHeight = referenceTop - referenceBottom;

			var heightThreshold = referenceHeight * LineThresholdRatio;
			foreach (var pdfContentString in contentStrings.Skip(1))
			{
				var bounds = pdfContentString.SourceBounds;
				pdfContentString.Transform.Decompose(out var rotation, out _, out _);
				// In reading order a string at a different rotation is skipped, while in content
				// order it ends the line.
				if (Math.Abs(referenceRotation - rotation) > RotationThreshold)
				{
					if (this.options.Order == PdfTextOrder.Reading)
						continue;

					break;
				}
				rotationTransform.Transform(ref bounds);
				var top = bounds.Top;
				var bottom = bounds.Bottom;

				if (IsSameLine(referenceTop, referenceBottom, top, bottom, heightThreshold))
					yield return pdfContentString;
				else
				{
					if (this.options.Order == PdfTextOrder.Content)
						break;
				}
			}
		}

		/// <summary>
		/// Two spans share a line if either contains the other, or if they overlap by the
		/// threshold. Example: reference 0..10 with threshold 3.5. Target 5..15 matches because 10
		/// ≥ 5 + 3.5, but target 8..18 fails because 10 &lt; 11.5.
		/// </summary>
		private static bool IsSameLine(double referenceTop, double referenceBottom, double targetTop, double targetBottom, double heightThreshold)
		{
			if (referenceTop >= targetTop && referenceBottom <= targetBottom)
				return true;

			if (referenceTop <= targetTop && referenceBottom >= targetBottom)
				return true;

			if (referenceTop >= targetTop && referenceBottom >= targetBottom && referenceBottom <= targetTop - heightThreshold)
				return true;

			if (referenceTop <= targetTop && referenceBottom <= targetBottom && referenceTop >= targetBottom + heightThreshold)
				return true;

			return false;
		}

		/// <summary>
		/// Collects, orders and scales the strings, then splits them into lines and writes text;
		/// with no strings nothing is appended.
		/// </summary>
		public void Extract()
		{
			var orderedContentStrings = this.GetOrderedContentStrings();

			if (orderedContentStrings.Count == 0)
				return;

			this.InitializeFontProperties(orderedContentStrings);
			var lines = this.ExtractLines(orderedContentStrings).ToArray();
			this.ExtractText(lines);
		}

		/// <summary>
		/// One glyph with its page-space bounds and its size in the measuring font. IsRtl holds for
		/// characters of reversed elements or with strong right-to-left text. The debugger view
		/// wraps RTL text in Unicode embedding controls.
		/// </summary>
		[DebuggerDisplay("{DebuggerDisplayValue,nq}")]
		private class PdfContentCharTransformed
		{
			public PdfSize OutputSize;
			public PdfQuad SourceBounds;
			public IPdfGlyph Glyph;
			public IList<PdfContentCharTransformed> Collection;
			public bool IsReversed;
			public string TextValue => Glyph.ToString();
			public bool IsRtl => this.IsReversed || CharacterInfo.IsRtlStrong(this.TextValue);

			public override string ToString()
			{
				return this.TextValue;
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			[Obfuscation]
			private string DebuggerDisplayValue => $"{( CharacterInfo.IsRtlStrong(this.TextValue) ? $"\u202A{this.TextValue}\u202C" : this.TextValue )} {this.SourceBounds} {this.OutputSize}";
		}

		/// <summary>
		/// Transform is the combined root and element transform. SourceBounds is filled in by
		/// CalculateBounds.
		/// </summary>
		[DebuggerDisplay("{DebuggerDisplayValue,nq}")]
		private class PdfContentStringTransformed
		{
			public readonly IList<PdfContentCharTransformed> Characters = new List<PdfContentCharTransformed>();

			public PdfQuad SourceBounds;
			public PdfMatrix Transform;

			public override string ToString()
			{
				return string.Concat(this.Characters.Select(x => x.ToString()).ToArray());
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			[Obfuscation]
			private string DebuggerDisplayValue => this.ToString();
		}

		/// <summary>
		/// Keeps sb and glyphs in step, with one glyph entry per character, null for inserted
		/// characters, whenever a glyph list is present.
		/// </summary>
		private class TextBuilder
		{
			private readonly StringBuilder sb;
			private readonly IList<IPdfGlyph> glyphs;

			public StringBuilder Sb => this.sb;

			internal IList<IPdfGlyph> Glyphs => this.glyphs;

			public TextBuilder()
			{
				this.sb = new StringBuilder();
				this.glyphs = new List<IPdfGlyph>();
			}

			public TextBuilder(StringBuilder sb, IList<IPdfGlyph> glyphs)
			{
				this.sb = sb;
				this.glyphs = glyphs;
			}

			public int Length
			{
				get => this.sb.Length;
				set
				{
					// Shrinking removes the glyph entries beyond the new length from the end
					// backwards.
					var oldSbLength = sb.Length;
					this.sb.Length = value;

					if (glyphs == null)
						return;
					if (value == 0)
						glyphs.Clear();
					else
					{
						for (int i = oldSbLength - 1; i >= value; i--)
							glyphs.RemoveAt(i);
					}
				}
			}

			public KeyValuePair<char, IPdfGlyph> this[int index] => new KeyValuePair<char, IPdfGlyph>(this.sb[index], this.glyphs?[index]);

			public TextBuilder Append(IPdfGlyph glyph)
			{
				return Append(glyph.ToString(), glyph);
			}

			/// <summary>
			/// RTL-strong text is appended reversed, and each character of a multi-character glyph
			/// gets the same glyph.
			/// </summary>
			public TextBuilder Append(string text, IPdfGlyph glyph)
			{
				var adjustedText = CharacterInfo.IsRtlStrong(text) ? text.Reverse() : text;
				foreach (var c in adjustedText)
					Append(c, glyph);

				return this;
			}

			public TextBuilder Append(string text)
			{
				return Append(text, null);
			}

			public TextBuilder Append(char character, IPdfGlyph glyph)
			{
				this.sb.Append(character);
				this.glyphs?.Add(glyph);
				return this;
			}

			public TextBuilder Append(KeyValuePair<char, IPdfGlyph> pair)
			{
				return Append(pair.Key, pair.Value);
			}

			public TextBuilder Append(char character)
			{
				return Append(character, null);
			}

			public TextBuilder Append(char character, int count)
			{
				for (var i = 0; i < count; i++)
					Append(character);

				return this;
			}

			/// <summary>
			/// Glyphs are removed from the highest index down, so the remaining indices stay valid
			/// during the loop.
			/// </summary>
			public TextBuilder Remove(int startIndex, int length)
			{
				this.sb.Remove(startIndex, length);
				if (glyphs != null)
				{
					for (var i = length - 1; i >= 0; i--)
						glyphs.RemoveAt(startIndex + i);
				}

				return this;
			}
		}
	}
}

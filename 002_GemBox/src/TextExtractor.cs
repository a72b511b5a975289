/*
 * Turns a sequence of glyph runs into plain text written to a caller's StringBuilder, and can pair
 * each output character with the TransformedObject it came from. Extract drives the work: GetLines
 * maps each source run's glyphs through the rendering and text matrices into TextLine2/TextRun2
 * objects, clipped to the optional bounds, and SortRenderedTextItems orders them by content or
 * reading order. CreateScaleEstimators then derives average scale factors and a space width from a
 * reference font, and GetLineGroups clusters lines that share a baseline. WriteLines emits each
 * group, choosing spaces, line breaks or joins from geometry. Text goes either straight to the
 * output buffer or into a side line buffer whose characters are flushed in reverse order, and the
 * option flags set in the constructor steer most of these choices.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Numerics;
using System.Text;
using GemBox.Pdf;
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;

internal sealed class TextExtractor
{
	private readonly IEnumerable<MarkedContentGrouper.TextRun2> commandsWithResult;

	private readonly PdfTextOptions textOptions;
	private readonly PdfMatrix textMatrix;
	private readonly PdfMatrix textRenderingMatrix;
	/// <summary>
	/// Metrics and decoder of a reference font at size 14, set by InitializeFontEstimators; glyph
	/// sizes are estimated from this font rather than from the document's own fonts.
	/// </summary>
	private readonly TextGlyphBox fontWidths;
	private readonly TextDecoder glyphSource;

	/// <summary>
	/// Points at either outputBuffer or lineBuffer; every write goes to whichever one it currently
	/// references.
	/// </summary>
	private TextBuffer currentLine;
	/// <summary>
	/// Collects a segment whose characters are copied out last-to-first by OutputLineBuffer;
	/// WriteLines recreates it on a pooled builder each time it runs.
	/// </summary>
	private TextBuffer lineBuffer;
	private TextBuffer outputBuffer;

	/// <summary>
	/// Reused across groups and grown only when a group has more runs than any earlier one; only
	/// the first runCount entries are valid for the current group.
	/// </summary>
	private TextRun2[] runs;
	private int runCount;
	private int runIndex;
	private TextRun2 lastRun;
	private TextRun2 currentRun;
	private IList<TextLine2> previousLineGroup;
	private IList<TextLine2> currentLineGroup;

	/// <summary>
	/// Leftmost bound over all groups; each line starts its cursor here, so indented lines turn
	/// their indent into spaces.
	/// </summary>
	private double minLeft;
	/// <summary>
	/// Lowest bottom seen so far; compared with the next group's top to count blank lines and to
	/// detect paragraph breaks.
	/// </summary>
	private double lastBottom;
	private double lastRight;
	/// <summary>
	/// Estimated horizontal position of the text written so far, advanced by scaled glyph widths
	/// and by inserted spaces.
	/// </summary>
	private double xOffset;
	private double glyphYSize;
	/// <summary>
	/// Average ratios of rendered quad size to reference-font glyph size, computed in
	/// CreateScaleEstimators.
	/// </summary>
	private double xScale;
	private double yScale;
	private double spaceWidth;

	private bool isWhitespaceIncluded = false;
	private bool isNewLineIncluded = false;
	private bool isBlankIncluded = false;
	private bool isOrderContent = false;
	private bool isNewLineForEveryLine = false;
	private bool isOrderReading = false;

	public TextExtractor(PdfDocument document, IEnumerable<MarkedContentGrouper.TextRun2> commandsWithResult,
		PdfTextOptions options, PdfMatrix textMatrix, PdfMatrix textRenderingMatrix, StringBuilder resultText, IList<TransformedObject> resultRenderedText)
	{
		this.commandsWithResult = commandsWithResult;
		this.textOptions = options;
		this.textMatrix = textMatrix;
		this.textRenderingMatrix = textRenderingMatrix;
		// Starts on the output buffer, so anything written before a line buffer exists lands
		// directly in the result.
		this.currentLine = outputBuffer = new TextBuffer(resultText, resultRenderedText);
		this.isWhitespaceIncluded = (textOptions.Whitespaces & PdfTextWhitespaces.Space) == PdfTextWhitespaces.Space;
		this.isNewLineIncluded = (textOptions.Whitespaces & PdfTextWhitespaces.NewLine) == PdfTextWhitespaces.NewLine;
		this.isBlankIncluded = (textOptions.Whitespaces & PdfTextWhitespaces.Blank) == PdfTextWhitespaces.Blank;
		this.isOrderContent = textOptions.Order == PdfTextOrder.Content;
		this.isNewLineForEveryLine = isNewLineIncluded && textOptions.Order == PdfTextOrder.Content;
		this.isOrderReading = isNewLineIncluded && textOptions.Order == PdfTextOrder.Reading;

		InitializeFontEstimators(document, options.FontFace, out fontWidths, out glyphSource);
	}

	/// <summary>
	/// A previous group ending in a one-character run from this set counts as a paragraph end in
	/// IsParagraphBreak.
	/// </summary>
	static readonly HashSet<char> BubblePunctuation = new HashSet<char>() { '.', '?', '!', '"', '\'', ')', ':' };

	/// <summary>
	/// Switches writes back to the output and copies the line buffer last-to-first with its
	/// sources, so buffered "cba" is emitted as "abc"; the buffer is then emptied.
	/// </summary>
	private void OutputLineBuffer()
	{
		currentLine = outputBuffer;
		if (lineBuffer.Length() == 0)
			return;

		for (int i = lineBuffer.Length() - 1; i >= 0; i--)
			currentLine.Append(lineBuffer[i]);

		lineBuffer.Truncate(0);
	}

	/// <summary>
	/// Optionally flushes any pending segment, then sends the following writes into the line
	/// buffer.
	/// </summary>
	private void SetCurrentLine(bool toOutput)
	{
		if (toOutput && lineBuffer.Length() > 0)
			OutputLineBuffer();

		currentLine = lineBuffer;
	}

	/// <summary>
	/// In reading order with blanks, turns the vertical gap between lastBottom and the next group's
	/// top into empty lines. With glyphYSize 10 and a gap of 27, the loop emits a newline at 27, 17
	/// and 7 and stops at -3, giving three; it never emits more than 100.
	/// </summary>
	private void CheckNewLine()
	{
		if (!isOrderReading || !isBlankIncluded || textOptions.Order != PdfTextOrder.Reading)
			return;

		double dY = lastBottom - currentLineGroup[0].Bounds.Top;
		double dYTest = glyphYSize * 0.65;

		for (int numberOfNewLines = 0; numberOfNewLines < 100 && dY >= dYTest; numberOfNewLines++)
		{
			AddNewLine();
			lastBottom -= glyphYSize;
			dY -= glyphYSize;
		}
	}

	/// <summary>
	/// Gaps under 40% of a space width (35% when the run is neither in the same object nor a word
	/// boundary) add nothing. With singleSpace set, one space is written. Otherwise the count comes
	/// from the gap: with spaceWidth 5 and a gap of 12 it is 2, and the remainder 2 reaches 40% of
	/// 5, so 3. The count is capped at 10000, and a zero count becomes one space unless either
	/// run's text equals the resolved resource string.
	/// </summary>
	private void CheckWhiteSpace(bool sameObject, bool singleSpace)
	{
		double space = currentRun.Quad.Left - lastRight;

		double minimalSpace = sameObject || currentRun.IsWordBoundary() ? 0.4 : 0.35;

		if (space < spaceWidth * minimalSpace)
			return;

		int whiteSpaceCount = 0;
		if (!singleSpace)
		{
			space = sameObject ? currentRun.Quad.Left - lastRight : currentRun.Quad.Left - xOffset;

			// Within one object, a gap of at least one space also adds the drift between lastRight
			// and xOffset, so the padding follows the estimated column position.
			if (sameObject && space / spaceWidth >= 1d)
			{
				double extraSpace = lastRight - xOffset;
				space += extraSpace;
			}

			whiteSpaceCount = (int)(space / spaceWidth);
			if (space - whiteSpaceCount * spaceWidth >= spaceWidth * 0.4)
				whiteSpaceCount++;

			if (whiteSpaceCount > 10000)
				whiteSpaceCount = 10000;
		}

		if (whiteSpaceCount <= 0)
		{
			if (currentRun.GetText() == ResourceStrings.ResolveString(1898437289) || lastRun?.GetText() == ResourceStrings.ResolveString(1898437289))
				return;

			whiteSpaceCount = 1;
		}

		// Inserted spaces are written without a source, which lets TrimTrailingSpaces tell them
		// apart in content order.
		currentLine.Append(' ', whiteSpaceCount);
		var extraWidth = whiteSpaceCount * spaceWidth;
		xOffset += extraWidth;
		lastRight += extraWidth;
	}

	/// <summary>
	/// Recomputes a line's bounds from the quads of its runs, using the line's content matrix.
	/// </summary>
	private static void AdjustToTextRenderingMatrix(ref TextLine2 cluster)
	{
		PdfQuad bounds = AdjustToTextRenderingMatrix(cluster.Runs.Select(r => r.Quad), cluster.LineMatrix);
		cluster.Bounds = bounds;
	}

	/// <summary>
	/// Without skew, the plain union is returned. With skew, quads are mapped back through the
	/// inverse, united there, and the union is transformed forward, so the box follows the slanted
	/// text rather than its axis-aligned envelope.
	/// </summary>
	private static PdfQuad AdjustToTextRenderingMatrix(IEnumerable<PdfQuad> quads, PdfMatrix renderingMatrix)
	{
		if (renderingMatrix.skewY == 0d && renderingMatrix.skewX == 0d)
			return PdfQuad.Union(quads);

		// Invert the matrix and use it to transform the quads back into their original space.
		var inverseMatrix = renderingMatrix;
		inverseMatrix.Invert();

		var inversedRect = PdfQuad.Union(quads.Select(d =>
		{
			inverseMatrix.Transform(ref d);
			return d;
		}));

		renderingMatrix.Transform(ref inversedRect);
		return inversedRect;
	}

	/// <summary>
	/// Repeatedly takes the group around the first remaining line and removes its members, so the
	/// loop always shrinks the list. Outside content order, groups whose runs all equal the
	/// resolved resource string are dropped.
	/// </summary>
	private IEnumerable<IList<TextLine2>> GetLineGroups(List<TextLine2> lines)
	{
		while (lines.Count > 0)
		{
			TextLine2[] lineGroup = GetLineGroup(lines).ToArray();
			foreach (var line in lineGroup)
				lines.Remove(line);

			if (!isOrderContent && !lineGroup.Any(HasText))
				continue;

			yield return lineGroup;
		}
	}

	private static bool HasText(TextLine2 line)
	{
		return line.Runs.Any(r => r.GetText() != ResourceStrings.ResolveString(1898437289));
	}

	/// <summary>
	/// Sizes the run array to the largest group, fixes minLeft for every line and seeds lastBottom
	/// from the first line. For each group it then gathers the runs (content order as stored,
	/// reading order sorted by left edge), writes a separator after the first group, adds any blank
	/// lines, writes the line and flushes the line buffer. The pooled builder is released at the
	/// end.
	/// </summary>
	private void WriteLines(IList<IList<TextLine2>> lineGroups)
	{
		lineBuffer = new TextBuffer(StringBuilderPool.Acquire(16), new List<TransformedObject>());

		int maxRunCount = lineGroups.Max(g => g.Sum(l => l.Runs.Count));
		if (runs == null || runs.Length < maxRunCount)
			runs = new TextRun2[maxRunCount];

		minLeft = lineGroups.Min(g => g.Min(l => l.Bounds.Left));
		previousLineGroup = null;
		lastRun = null;
		lastBottom = lineGroups[0][0].Bounds.Bottom;

		foreach (var lineGroup in lineGroups)
		{
			currentLineGroup = lineGroup;
			runCount = 0;

			IEnumerable<TextRun2> groupRuns;
			switch (textOptions.Order)
			{
				case PdfTextOrder.Content:
					groupRuns = lineGroup.SelectMany(l => l.Runs);
					break;
				case PdfTextOrder.Reading:
					groupRuns = lineGroup.SelectMany(l => l.Runs).OrderBy(r => r.Quad.Left);
					break;
				default:
					throw new NotImplementedException();
			}

			foreach (var run in groupRuns)
				runs[runCount++] = run;

			// The first run's scaled reference height serves as the line pitch for CheckNewLine
			// and IsParagraphBreak.
			glyphYSize = yScale * runs[0].Size.Height;

			if (previousLineGroup != null)
				WriteLineSeparator();

			CheckNewLine();
			WriteLine();

			if (isNewLineForEveryLine)
				lastBottom = lineGroup[0].Bounds.Bottom;

			OutputLineBuffer();
			previousLineGroup = lineGroup;
		}

		TrimTrailingSpaces();
		StringBuilderPool.Release(lineBuffer.ToStringBuilder());
	}

	/// <summary>
	/// In content order a segment starts whenever the run belongs to a different line's run list.
	/// In reading order any run whose text differs from the resolved resource string starts one,
	/// and a run equal to it starts one only when the previous run is a word boundary and the next
	/// is not; at the end of the group it does not. toOutput is true in both orders.
	/// </summary>
	private bool IsNewSegment(out bool toOutput)
	{
		switch (textOptions.Order)
		{
			case PdfTextOrder.Content:
				toOutput = true;
				if (lastRun == null)
					return true;
				return lastRun.Siblings != currentRun.Siblings;

			case PdfTextOrder.Reading:
				toOutput = true;
				if (lastRun == null)
					return true;
				if (currentRun.GetText() != ResourceStrings.ResolveString(1898437289))
					return true;

				TextRun2 nextRun = runIndex == runCount - 1 ? null : runs[runIndex + 1];
				if (nextRun == null)
					return false;

				return lastRun.IsWordBoundary() && !nextRun.IsWordBoundary();

			default:
				throw new NotImplementedException();
		}
	}

	/// <summary>
	/// Writes the gathered runs of one group, starting the cursor at minLeft. Word-boundary runs go
	/// into the line buffer so that their order is reversed when it is flushed, while other runs
	/// first flush any pending segment and are then written to the output.
	/// </summary>
	private void WriteLine()
	{
		xOffset = minLeft;
		lastRight = minLeft;

		bool isFirst;
		bool started = false;
		runIndex = 0;

		while (runIndex < runCount)
		{
			currentRun = runs[runIndex];
			if (!string.IsNullOrEmpty(currentRun.GetText()))
			{
				if (IsNewSegment(out bool toOutput))
				{
					if (currentRun.IsWordBoundary())
						SetCurrentLine(toOutput);
					else
						OutputLineBuffer();
				}

				isFirst = !started;
				started = true;

				bool sameObject = !isFirst && currentRun.Siblings == lastRun.Siblings;

				// Whitespace is considered before the first run only when blanks are included, and
				// before later runs only when the gap exceeds one unit.
				if (isFirst && isBlankIncluded || !isFirst && lastRun.Quad.Right + 1d < currentRun.Quad.Left)
				{
					// One space suffices when blanks are excluded or the gap is within a single
					// space width.
					bool singleSpace = !isBlankIncluded || !isFirst && lastRun.Quad.Right + spaceWidth >= currentRun.Quad.Left;
					CheckWhiteSpace(sameObject, singleSpace);
				}

				// Outside content order, with no blanks, a first run whose text equals the
				// resolved resource string is skipped; after the first run, the run is written
				// when whitespace is included or either neighbour has other text.
				if (isOrderContent ||
					isWhitespaceIncluded && !isFirst ||
					isBlankIncluded ||
					currentRun.GetText() != ResourceStrings.ResolveString(1898437289) ||
					!isFirst && lastRun.GetText() != ResourceStrings.ResolveString(1898437289))
				{
					currentLine.Append(currentRun.Content);
					xOffset += xScale * currentRun.Size.Width;
				}

				lastRight = currentRun.Quad.Right;
				lastRun = currentRun;

				if (lastBottom > currentRun.Quad.Bottom)
					lastBottom = currentRun.Quad.Bottom;
			}

			runIndex++;
		}
	}

	/// <summary>
	/// Reading order always starts a new line. Otherwise the code joins a continued line, starts a
	/// new paragraph, or writes one space unless either boundary run's text equals the resolved
	/// resource string.
	/// </summary>
	private void WriteLineSeparator()
	{
		if (isOrderReading)
		{
			AddNewLine();
			return;
		}

		if (IsLineContinuation(lastRun))
		{
			JoinContinuedLine();
			return;
		}

		if (IsParagraphBreak())
		{
			AddNewLine();
			return;
		}

		if (NeedsSeparator(lastRun, currentLineGroup[0].Runs[0]))
			currentLine.Append(' ');
	}

	private void AddNewLine()
	{
		// Trailing padding is removed first, so lines never end in inserted spaces before the
		// break.
		TrimTrailingSpaces();
		currentLine.Append(textOptions.NewLineChars);
	}

	private static bool IsLineContinuation(TextRun2 run)
	{
		return run.GetText() == ResourceStrings.ResolveString(1898408509);
	}

	/// <summary>
	/// Removes the last character written, then advances runIndex past the following runs whose
	/// text equals the resolved resource string.
	/// </summary>
	private void JoinContinuedLine()
	{
		currentLine.RemoveRange(currentLine.Length() - 1, 1);

		while (runIndex < runCount)
		{
			if (runs[runIndex].GetText() != ResourceStrings.ResolveString(1898437289))
				break;

			lastRun = currentRun;
			runIndex++;
		}
	}

	/// <summary>
	/// Applies only in content order with newlines. It is a break when there is no earlier run with
	/// other text, when either side is not a text span, or when the two fonts are different
	/// objects. Otherwise a shift of at most half a line is not a break: with pitch 10, lastBottom
	/// 100 and top 96, the shift is 0.4. Larger shifts break after a single BubblePunctuation
	/// character or before a first run that has any non-lowercase character.
	/// </summary>
	private bool IsParagraphBreak()
	{
		if (!isNewLineForEveryLine)
			return false;

		TextLine2 firstLine = currentLineGroup[0];
		TextRun2 firstRun = firstLine.Runs[0];
		TextRun2 previousRun = GetRunsReversed(previousLineGroup).FirstOrDefault(r => r.GetText() != ResourceStrings.ResolveString(1898437289));

		if (previousRun == null ||
			!TryGetTextSpan(previousRun.Content, out PdfTextSpan previousSpan) ||
			!TryGetTextSpan(firstRun.Content, out PdfTextSpan firstSpan) ||
			!ReferenceEquals(previousSpan.GetPage().GetTextState().GetFont(), firstSpan.GetPage().GetTextState().GetFont()))
			return true;

		double dY = lastBottom - firstLine.Bounds.Top;
		double lineShift = dY / glyphYSize;
		if (dY < 0d)
		{
			if (-lineShift < 0.5)
				return false;
		}
		else if (lineShift <= 0.5)
		{
			return false;
		}

		string previousText = previousRun.GetText();
		if (previousText.Length == 1 && BubblePunctuation.Contains(previousText[0]))
			return true;

		if (firstRun.GetText().Any(c => !char.IsLower(c)))
			return true;

		return false;
	}

	/// <summary>
	/// Unwraps nested TransformedObject layers recursively until a PdfTextSpan or another kind of
	/// content is reached.
	/// </summary>
	private static bool TryGetTextSpan(IQuadProvider content, out PdfTextSpan span)
	{
		if (content is PdfTextSpan textSpan)
		{
			span = textSpan;
			return true;
		}

		if (content is TransformedObject transformed)
			return TryGetTextSpan(transformed.GetInner(), out span);

		span = null;
		return false;
	}

	/// <summary>
	/// Yields runs from the last run of the last line backwards, lazily, so FirstOrDefault stops at
	/// the first match.
	/// </summary>
	private static IEnumerable<TextRun2> GetRunsReversed(IList<TextLine2> lines)
	{
		for (int i = lines.Count - 1; i >= 0; i--)
		{
			foreach (var run in GetRunsReversed(lines[i]))
				yield return run;
		}
	}

	private static IEnumerable<TextRun2> GetRunsReversed(TextLine2 line)
	{
		for (int i = line.Runs.Count - 1; i >= 0; i--)
			yield return line.Runs[i];
	}

	private static bool NeedsSeparator(TextRun2 previous, TextRun2 next)
	{
		return previous.GetText() != ResourceStrings.ResolveString(1898437289) && next.GetText() != ResourceStrings.ResolveString(1898437289);
	}

	/// <summary>
	/// Counts trailing spaces and removes them all at once. In content order the count stops at a
	/// space that has a source, or at any space when the buffer keeps no sources, so only inserted
	/// padding is removed there.
	/// </summary>
	private void TrimTrailingSpaces()
	{
		int count = 0;
		for (; currentLine.Length() - count > 0; count++)
		{
			KeyValuePair<char, TransformedObject> item = currentLine[currentLine.Length() - 1 - count];
			if (item.Key != ' ' || isOrderContent && (currentLine.Sources == null || item.Value != null))
				break;
		}

		if (count > 0)
			currentLine.RemoveRange(currentLine.Length() - count, count);
	}

	/// <summary>
	/// Each source run becomes one TextLine2. The content matrix is the rendering matrix with the
	/// run matrix appended and the text matrix prepended. A run whose united quad misses the bounds
	/// is skipped, and a glyph is kept only if its centroid lies inside the bounds polygon. Runs
	/// share line.Runs as Siblings, so a same-line test is a reference comparison, and lines that
	/// keep no glyphs are dropped.
	/// </summary>
	private IEnumerable<TextLine2> GetLines()
	{
		// Caches reference glyph rectangles by glyph id across the whole extraction.
		var itemBoxes = new Dictionary<int, PdfRect>();
		Vector2[] bounds = textOptions.Bounds.HasValue ? textOptions.Bounds.GetValueOrDefault().GetVertices().ToArray() : null;

		foreach (var textRun in commandsWithResult)
		{
			PdfQuad combinedQuad = PdfQuad.Union(textRun.Glyphs.Select(g => g.GetQuad()));

			PdfMatrix renderingMatrix = textRenderingMatrix;
			renderingMatrix.Append(textRun.Matrix);
			PdfMatrix contentMatrix = renderingMatrix;
			contentMatrix.Prepend(textMatrix);
			contentMatrix.Transform(ref combinedQuad);

			// Skip text that lies outside of the text options bounds.
			if (bounds != null && !GeometryHelpers.Intersects(bounds, combinedQuad.GetVertices().ToArray()))
				continue;

			var line = new TextLine2();
			line.TextMatrix = renderingMatrix;
			line.LineMatrix = contentMatrix;

			foreach (var glyph in textRun.Glyphs)
			{
				PdfQuad glyphQuad = glyph.GetQuad();
				contentMatrix.Transform(ref glyphQuad);
				Vector2 center = GeometryHelpers.GetCentroid(glyphQuad.GetVertices());

				if (bounds == null || GeometryHelpers.ContainsPointInPolygon(bounds, center, true))
				{
					PdfQuad position = GetPosition(glyph.ToString(), itemBoxes);
					double localWidth = position.Right - position.Left;
					double localHeight = position.Top - position.Bottom;

					var run = new TextRun2();
					run.Quad = glyphQuad;
					run.Size = new PdfSize(localWidth, localHeight);
					run.Content = new TransformedObject(glyph, contentMatrix);
					run.Siblings = line.Runs;
					run.IsSeparator = textRun.IsReversed;
					line.Runs.Add(run);
				}
			}

			if (line.Runs.Count <= 0)
				continue;

			AdjustToTextRenderingMatrix(ref line);
			yield return line;
		}
	}

	/// <summary>
	/// Reference-font box for a glyph's text: a single character is measured directly, while longer
	/// text is the union of one box per decoded code.
	/// </summary>
	private static PdfQuad GetPosition(string word, TextGlyphBox fontWidths, TextDecoder glyphSource,
		Dictionary<int, PdfRect> itemBoxes)
	{
		if (word.Length == 1)
			return DotGlyphBoundingBox(word[0], fontWidths, glyphSource, itemBoxes);

		var results = PdfQuad.Union(DotGlyphBoundingBoxGenerator(word, fontWidths, glyphSource, itemBoxes));

		// Missing whitespace glyphs get the width of a space.
		if (results.Right == results.Left)
			return DotGlyphBoundingBox(' ', fontWidths, glyphSource, itemBoxes);

		return results;
	}

	/// <summary>
	/// Encodes the text to PDF bytes; each DecodeCode call narrows the segment to one code, and the
	/// next pass starts where that code ended.
	/// </summary>
	private static IEnumerable<PdfQuad> DotGlyphBoundingBoxGenerator(string word, TextGlyphBox fontWidths,
		TextDecoder glyphSource, Dictionary<int, PdfRect> itemBoxes)
	{
		PdfString s = PdfString.Create(word);
		ByteSegment bytes = s.GetByteSegment();
		ByteSegment code = bytes;
		while (code.Start < bytes.End)
		{
			int glyphId = glyphSource.DecodeCode(ref code);
			PdfRect box = fontWidths.GetCachedGlyphRect(glyphId, itemBoxes);
			yield return fontWidths.GetQuad(box, PdfMatrix.Identity);
			code = new ByteSegment(code.End, bytes.End, code.Buffer);
		}
	}

	/// <summary>
	/// A zero-width character other than a space falls back to the space box; the space itself is
	/// returned even at zero width, which ends the recursion.
	/// </summary>
	private static PdfQuad DotGlyphBoundingBox(char c, TextGlyphBox fontWidths, TextDecoder glyphSource, Dictionary<int, PdfRect> itemBoxes)
	{
		int glyphId = glyphSource.DecodeCode(c);
		PdfRect box = fontWidths.GetCachedGlyphRect(glyphId, itemBoxes);

		PdfQuad bbox = fontWidths.GetQuad(box, PdfMatrix.Identity);
		if (c == ' ' || bbox.Right != bbox.Left)
		{
			return bbox;
		}
		else
		{
			return DotGlyphBoundingBox(' ', fontWidths, glyphSource, itemBoxes); // Missing whitespace, see above.
		}
	}

	private PdfQuad GetPosition(string word, Dictionary<int, PdfRect> itemBoxes)
	{
		return GetPosition(word, this.fontWidths, this.glyphSource, itemBoxes);
	}

	/// <summary>
	/// Reading order sorts lines top-down (descending Top) and then left to right.
	/// </summary>
	private List<TextLine2> SortRenderedTextItems()
	{
		IEnumerable<TextLine2> lines = GetLines();

		switch (textOptions.Order)
		{
			case PdfTextOrder.Content:
				return lines.ToList();
			case PdfTextOrder.Reading:
				return lines.OrderByDescending(p => p.Bounds.Top).ThenBy(p => p.Bounds.Left).ToList();
			default:
				throw new NotImplementedException();
		}
	}

	/// <summary>
	/// Clones the default text state and resolves the options font face; a fallback face is
	/// replaced by the best match for its style in the family's fallback. The state is set to size
	/// 14 and interned, and the metrics and decoder come from that interned state.
	/// </summary>
	private static void InitializeFontEstimators(PdfDocument document, PdfFontFace pdfFontFace, out TextGlyphBox fontMetrics, out TextDecoder fontGlyphSource)
	{
		TextState state = TextState.Default.CloneState(null);
		FaceSource face = FontExtensions.ResolveFont(pdfFontFace);

		if (face.IsFallback())
		{
			face = ((CustomFontFamily)face.GetFamily()).ResolveFallback().GetFaces().FindBest(face.GetStyle());
			state.SetFont(document.GetFontCache().GetFont(face as CidFont, face as CacheEntry).GetBasicFont());
		}
		else
		{
			state.SetFont(document.GetFontCache().GetFont(pdfFontFace).GetBasicFont());
		}

		// Reference sizes and the scale ratios both follow from this size, so it cancels out in
		// products such as xScale * Size.Width.
		state.SetFontSize(14d);
		state = document.TextStates.Intern(state);

		fontMetrics = state.GetOrCreateState(null);
		fontGlyphSource = state.GetFont().GetDecoder();
	}

	/// <summary>
	/// Averages the rendered-to-reference ratio over all runs, counting a zero reference size as 1;
	/// ratios 0.5 and 0.7 give xScale 0.6. Extract calls it only with lines that each hold at least
	/// one run, so the count is never zero.
	/// </summary>
	private void CreateScaleEstimators(IList<TextLine2> lines)
	{
		int count;
		double yRatioSum = 0d;
		double xRatioSum = 0d;
		count = 0;

		foreach (var line in lines)
		{
			foreach (var run in line.Runs)
			{
				count++;
				double quadWidth = run.Quad.Right - run.Quad.Left;
				double quadHeight = run.Quad.Top - run.Quad.Bottom;
				double width = run.Size.Width;
				double height = run.Size.Height;
				xRatioSum += width == 0d ? 1d : quadWidth / width;
				yRatioSum += height == 0d ? 1d : quadHeight / height;
			}
		}

		xScale = xRatioSum / count;
		yScale = yRatioSum / count;
		spaceWidth = fontWidths.GetAdvance() * xScale;
	}

	/// <summary>
	/// In reading order, the members of a group are sorted left to right.
	/// </summary>
	private IEnumerable<TextLine2> GetLineGroup(IList<TextLine2> lines)
	{
		IEnumerable<TextLine2> lineGroup = GetBaselineLines(lines);
		if (textOptions.Order == PdfTextOrder.Reading)
			lineGroup = lineGroup.OrderBy(l => l.Bounds.Left);

		return lineGroup;
	}

	/// <summary>
	/// The first line is always in the group. Quads are rotated by the first line's angle around
	/// its centre so that baselines are compared unrotated, using a tolerance of 35% of its height.
	/// In content order, a line that differs in angle by more than 10 or is not on the baseline
	/// ends the group, so only consecutive lines merge; reading order skips such lines and scans
	/// everything.
	/// </summary>
	private IEnumerable<TextLine2> GetBaselineLines(IList<TextLine2> lines)
	{
		TextLine2 first = lines[0];
		yield return first;

		PdfQuad quad = first.Bounds;
		double bottom = quad.Bottom;
		double top = quad.Top;
		PdfMatrix rotation = PdfMatrix.Identity;

		first.TextMatrix.DecomposeAngleScale(out double angle, out _, out _);
		if (angle != 0d)
		{
			double left = quad.Left;
			double right = quad.Right;
			rotation = PdfMatrix.CreateRotation(angle, (left + right) / 2d, (bottom + top) / 2d);
			rotation.Transform(ref quad);
			bottom = quad.Bottom;
			top = quad.Top;
		}

		double tolerance = (top - bottom) * 0.35;

		foreach (var line in lines.Skip(1))
		{
			PdfQuad lineQuad = line.Bounds;
			line.TextMatrix.DecomposeAngleScale(out double lineAngle, out _, out _);

			if (Math.Abs(angle - lineAngle) > 10d)
			{
				if (textOptions.Order != PdfTextOrder.Content)
					continue;

				yield break;
			}

			rotation.Transform(ref lineQuad);

			if (AreOnSameBaseline(top, bottom, lineQuad.Top, lineQuad.Bottom, tolerance))
			{
				yield return line;
				continue;
			}

			if (textOptions.Order == PdfTextOrder.Content)
				yield break;
		}
	}

	/// <summary>
	/// True when one vertical span contains the other, or when they overlap by more than the
	/// tolerance. With top 20, bottom 10 and tolerance 3.5, a span from 15 to 25 matches (20 &gt;=
	/// 18.5), while a span from 17 to 25 does not.
	/// </summary>
	private static bool AreOnSameBaseline(double top, double bottom, double otherTop, double otherBottom, double tolerance)
	{
		return top >= otherTop && bottom <= otherBottom ||
			top <= otherTop && bottom >= otherBottom ||
			top >= otherTop && bottom >= otherBottom && bottom <= otherTop - tolerance ||
			top <= otherTop && bottom <= otherBottom && top >= otherBottom + tolerance;
	}

	/// <summary>
	/// Returns without writing anything when no line or no group is left; the scale estimates must
	/// exist before WriteLines reads spaceWidth and glyphYSize.
	/// </summary>
	public void Extract()
	{
		List<TextLine2> lines = SortRenderedTextItems();
		if (lines.Count == 0)
			return;

		CreateScaleEstimators(lines);

		IList<TextLine2>[] lineGroups = GetLineGroups(lines).ToArray();
		if (lineGroups.Length == 0)
			return;

		WriteLines(lineGroups);
	}

	private sealed class TextLine2
	{
		public PdfQuad Bounds;
		public PdfMatrix TextMatrix;
		public PdfMatrix LineMatrix;
		public readonly List<TextRun2> Runs = new List<TextRun2>();

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string DebuggerDisplayValue
		{
			get { return ToString(); }
		}

		public override string ToString()
		{
			return string.Concat(Runs.Select(r => r.ToString()).ToArray());
		}
	}

	/// <summary>
	/// Siblings is the run list of the owning line, and Size holds the reference-font width and
	/// height used for scaling.
	/// </summary>
	private sealed class TextRun2
	{
		public PdfSize Size;
		public PdfQuad Quad;
		public TransformedObject Content;
		public IList<TextRun2> Siblings;
		public bool IsSeparator;

		public string GetText()
		{
			return Content.ToString();
		}

		/// <summary>
		/// True for runs flagged as separators by the source run's IsReversed, or for text that
		/// starts right-to-left.
		/// </summary>
		public bool IsWordBoundary()
		{
			return IsSeparator || FontUtils.IsRightToLeft(GetText(), 0);
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string DebuggerDisplayValue
		{
			get
			{
				string text = FontUtils.IsRightToLeft(GetText(), 0)
					? ResourceStrings.ResolveString(1898137340) + GetText() + ResourceStrings.ResolveString(1898137333)
					: GetText();
				return text + ResourceStrings.ResolveString(1898437289) + Quad + ResourceStrings.ResolveString(1898437289) + Size;
			}
		}

		public override string ToString()
		{
			return GetText();
		}
	}

	/// <summary>
	/// Pairs a text builder with a parallel list holding one source per character; when that list
	/// is null only the text is tracked, and every mutator keeps the two aligned.
	/// </summary>
	private sealed class TextBuffer
	{
		private readonly StringBuilder text;
		private readonly IList<TransformedObject> sources;

		public TextBuffer()
		{
			text = new StringBuilder();
			sources = new List<TransformedObject>();
		}

		public TextBuffer(StringBuilder text, IList<TransformedObject> sources)
		{
			this.text = text;
			this.sources = sources;
		}

		public StringBuilder ToStringBuilder()
		{
			return text;
		}

		internal IList<TransformedObject> Sources
		{
			get { return sources; }
		}

		public int Length()
		{
			return text.Length;
		}

		/// <summary>
		/// Clears the whole source list when truncating to zero; otherwise it removes the sources
		/// past the new length from the end.
		/// </summary>
		public void Truncate(int length)
		{
			int oldLength = text.Length;
			text.Length = length;
			if (sources == null)
				return;

			if (length == 0)
			{
				sources.Clear();
				return;
			}

			for (int i = oldLength - 1; i >= length; i--)
				sources.RemoveAt(i);
		}

		public KeyValuePair<char, TransformedObject> this[int index]
		{
			get { return new KeyValuePair<char, TransformedObject>(text[index], sources?[index]); }
		}

		public TextBuffer Append(TransformedObject source)
		{
			return Append(source.ToString(), source);
		}

		/// <summary>
		/// Right-to-left strings are appended reversed, and each character carries the same source.
		/// </summary>
		public TextBuffer Append(string value, TransformedObject source)
		{
			IEnumerable<char> chars = FontUtils.IsRightToLeft(value, 0) ? value.Reverse() : value;
			foreach (char c in chars)
				Append(c, source);

			return this;
		}

		public TextBuffer Append(string value)
		{
			return Append(value, null);
		}

		public TextBuffer Append(char value, TransformedObject source)
		{
			text.Append(value);
			sources?.Add(source);
			return this;
		}

		public TextBuffer Append(KeyValuePair<char, TransformedObject> item)
		{
			return Append(item.Key, item.Value);
		}

		public TextBuffer Append(char value)
		{
			return Append(value, null);
		}

		public TextBuffer Append(char value, int count)
		{
			for (int i = 0; i < count; i++)
				Append(value);

			return this;
		}

		/// <summary>
		/// Removes sources from the highest index down, so the lower indices stay valid while the
		/// range is removed.
		/// </summary>
		public TextBuffer RemoveRange(int index, int count)
		{
			text.Remove(index, count);
			if (sources != null)
			{
				for (int i = count - 1; i >= 0; i--)
					sources.RemoveAt(index + i);
			}

			return this;
		}
	}
}

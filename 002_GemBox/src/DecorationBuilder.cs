/*
 * Builds underline and strikeout rectangles for a laid-out text block. It walks each layout run
 * cluster by cluster and merges neighbouring text that uses the same decoration line. Build drives
 * the walk, and FindLineForward or FindLineBackward picks each stretch of text that shares a line.
 * SetLine and StartRun then extend, recolour or close the pending decoration, and FlushLine turns
 * its length and brush segments into a TextDecoration. All walk state lives in fields, so one
 * instance serves one Build call. The nested builders decide which format member gives the line,
 * when runs join, and how vertical offset and height are found.
 */
using System;
using System.Collections.Generic;
using System.Numerics;

internal abstract class DecorationBuilder
{
	/// <summary>
	/// Brush pieces of the pending decoration closed so far. FlushLine makes the first one the
	/// decoration's own brush and width, and passes the rest as extra segments.
	/// </summary>
	private readonly List<TextDecoration.DecorationSegment> segments = new List<TextDecoration.DecorationSegment>();

	private readonly List<TextDecoration> decorations = new List<TextDecoration>();

	/// <summary>
	/// Start point of the pending decoration. FlushLine moves its X forward by lineLength, so the
	/// next decoration starts where this one ended.
	/// </summary>
	private Vector2 lineOrigin;

	private TextFont currentFont;

	private Brush4 fillBrush;

	private Brush4 segmentBrush;

	/// <summary>
	/// Decoration line being built; null means no decoration is pending.
	/// </summary>
	private DecorationLine currentLine;

	/// <summary>
	/// Read at the start of Build and used to flip Y when rectangles are emitted.
	/// </summary>
	private double pageHeight;

	/// <summary>
	/// Total advance added since the pending decoration started. segmentStart marks where the open
	/// brush segment began within that total.
	/// </summary>
	private double lineLength;

	private double segmentStart;

	/// <summary>
	/// Set by the nested builders. FlushLine subtracts baseShift from the flipped Y and uses
	/// shiftSlope as the least rectangle height.
	/// </summary>
	private protected double baseShift;

	private protected double shiftSlope;

	private protected TextFont GetStyle()
	{
		return currentFont;
	}

	private protected DecorationLine GetRun()
	{
		return currentLine;
	}

	/// <summary>
	/// Text with no underline at all gets a shared empty array and no builder is created. A fresh
	/// builder is needed for each call because Build keeps its state in fields.
	/// </summary>
	public static TextDecoration[] GetUnderlines(BidiRunCollection operations)
	{
		if (!HasUnderlines(operations))
		{
			return Array.Empty<TextDecoration>();
		}
		return new UnderlineBuilder().Build(operations);
	}

	public static TextDecoration[] GetStrikeouts(BidiRunCollection operations)
	{
		if (!HasStrikeouts(operations))
		{
			return Array.Empty<TextDecoration>();
		}
		return new StrikeoutBuilder().Build(operations);
	}

	/// <summary>
	/// Steps from ite() to ite() + itf() - itg(), jumping by each run's nbi() so every format run
	/// is checked once. It stops at the first run whose rmj() is set.
	/// </summary>
	private static bool HasUnderlines(BidiRunCollection operations)
	{
		int index = operations.ite();
		int end = operations.ite() + operations.itf() - operations.itg();
		while (index < end)
		{
			TextRun3 run = operations.__nb04948f0596ab36c51d12b89().SliceRunAt(index);
			if (run.nbk().rmj() != null)
			{
				return true;
			}
			index += run.nbi();
		}
		return false;
	}

	private static bool HasStrikeouts(BidiRunCollection operations)
	{
		int index = operations.ite();
		int end = operations.ite() + operations.itf() - operations.itg();
		while (index < end)
		{
			TextRun3 run = operations.__nb04948f0596ab36c51d12b89().SliceRunAt(index);
			if (run.nbk().rml() != null)
			{
				return true;
			}
			index += run.nbi();
		}
		return false;
	}

	/// <summary>
	/// When Context.lyr() is default, clusters are walked forward from the run's start. Otherwise
	/// the origin moves left by the glyph width and clusters are walked backward from the run's
	/// end, so the decoration grows rightward from the run's left edge. Inside a run, the text is
	/// cut into stretches that share one line, and each stretch uses up clusters until its count
	/// reaches zero.
	/// </summary>
	private TextDecoration[] Build(BidiRunCollection operations)
	{
		pageHeight = operations.ito();
		int end = operations.ite() + operations.itf() - operations.itg();
		BidiRunCollection.dg enumerator = operations.iuc().iuk();
		try
		{
			while (enumerator.MoveNext())
			{
				int current = enumerator.Current;
				LayoutRun run = operations[current];
				GlyphRun4 show = run.GetGlyphRun();
				int remaining = run.GetLength();
				if (show.Context.lyr() == default)
				{
					StartRun(run.GetPosition(), show.Context.lyl(), show.Context.lyp());
					int textIndex = run.GetStart();
					int glyphIndex = 0;
					GlyphRun4.ClusterEnumerator clusters = show.GetClusterEnumerator();
					while (remaining > 0)
					{
						// count is the number of text positions covered by one line. It comes off
						// remaining before any cluster is used.
						DecorationLine decorationLine = FindLineForward(operations.__nb04948f0596ab36c51d12b89(), textIndex, remaining, out var count);
						SetLine(decorationLine);
						remaining -= count;
						while (count > 0 && clusters.MoveNext())
						{
							ClusterRun cluster = clusters.Current;
							// Clusters past the range end still move the indices forward but add
							// no length.
							if (textIndex < end)
							{
								// When aobx() holds, a cluster that starts with a whitespace code
								// point switches to no line, which closes the pending decoration.
								// The next non-whitespace cluster opens the same line again.
								if (decorationLine != null && decorationLine.aobx())
								{
									int codePoint = Utf16Converter.DecodeCodePoint(operations.__nb04948f0596ab36c51d12b89().GetText(), textIndex, out _, out var decoded);
									SetLine((decoded && CodePointClasses.IsWhiteSpaceCodePoint(codePoint)) ? null : decorationLine);
								}
								AddLength(show.GetAdvance(glyphIndex, cluster.aoox()));
							}
							textIndex += cluster.aoow();
							glyphIndex += cluster.aoox();
							count -= cluster.aoow();
						}
					}
				}
				else
				{
					Vector2 position = run.GetPosition();
					position.X -= (float)show.GetWidth();
					StartRun(position, show.Context.lyl(), show.Context.lyp());
					// textIndex starts at the run's end, and each cluster is decoded from its
					// first position, textIndex - aoow(). The test uses <= because textIndex here
					// is the cluster's end.
					int textIndex = run.GetStart() + run.GetLength();
					ClusterRun span = show.GetSpan();
					// glyphIndex starts past the last glyph, so each advance covers the aoox()
					// glyphs just before it.
					int glyphIndex = span.aoox();
					GlyphRun4.ClusterReverseEnumerator clusters = show.GetReverseClusterEnumerator();
					while (remaining > 0)
					{
						DecorationLine decorationLine = FindLineBackward(operations.__nb04948f0596ab36c51d12b89(), textIndex, remaining, out var count);
						SetLine(decorationLine);
						remaining -= count;
						while (count > 0 && clusters.MoveNext())
						{
							ClusterRun cluster = clusters.Current;
							if (textIndex <= end)
							{
								if (decorationLine != null && decorationLine.aobx())
								{
									int codePoint = Utf16Converter.DecodeCodePoint(operations.__nb04948f0596ab36c51d12b89().GetText(), textIndex - cluster.aoow(), out _, out var decoded);
									SetLine((decoded && CodePointClasses.IsWhiteSpaceCodePoint(codePoint)) ? null : decorationLine);
								}
								AddLength(show.GetAdvance(glyphIndex - cluster.aoox(), cluster.aoox()));
							}
							textIndex -= cluster.aoow();
							glyphIndex -= cluster.aoox();
							count -= cluster.aoow();
						}
					}
				}
			}
		}
		finally
		{
			((IDisposable)enumerator).Dispose();
		}
		// Emits the decoration still pending after the last run.
		FlushLine(null);
		return decorations.ToArray();
	}

	/// <summary>
	/// Gathers runs in a row from start whose SelectRun result is the same object as the first
	/// run's, and adds up their nbi() lengths. The sum is capped at length: with start 10, length 5
	/// and a first run whose nbi() is 8, the result is 5. Lines are compared by reference, so two
	/// equal but separate line objects split the stretch.
	/// </summary>
	private DecorationLine FindLineForward(TextRunList operators, int start, int length, out int glyphCount)
	{
		DecorationLine result = null;
		glyphCount = 0;
		int index = start;
		int end = start + length;
		while (index < end)
		{
			TextRun3 run = operators.SliceRunAt(index);
			if (index == start)
			{
				result = SelectRun(run.nbk());
				glyphCount = run.nbi();
			}
			else
			{
				if (!ReferenceEquals(SelectRun(run.nbk()), result))
				{
					break;
				}
				glyphCount += run.nbi();
			}
			index += run.nbi();
		}
		if (glyphCount > length)
		{
			glyphCount = length;
		}
		return result;
	}

	/// <summary>
	/// Mirror of FindLineForward for reversed runs: it uses GetRunEndingAt and subtracts lengths,
	/// with the same cap.
	/// </summary>
	private DecorationLine FindLineBackward(TextRunList operators, int start, int length, out int glyphCount)
	{
		DecorationLine result = null;
		glyphCount = 0;
		int end = start - length;
		int index = start;
		// Walks runs ending at or before start, going back toward start-length, and stops at the
		// first run whose line differs by reference.
		while (index > end)
		{
			TextRun3 run = operators.GetRunEndingAt(index);
			if (index == start)
			{
				result = SelectRun(run.nbk());
				glyphCount = run.nbi();
			}
			else
			{
				if (!ReferenceEquals(SelectRun(run.nbk()), result))
				{
					break;
				}
				glyphCount += run.nbi();
			}
			index -= run.nbi();
		}
		if (glyphCount > length)
		{
			glyphCount = length;
		}
		return result;
	}

	/// <summary>
	/// Called at the start of each layout run, and on the first run it only sets the origin. If a
	/// decoration is pending, the run continues it only when SameLine accepts the new origin
	/// against the pending end point (origin X plus lineLength). Otherwise the pending decoration
	/// is flushed and restarted here. A continued line whose aobv().ayse().jep() holds also takes
	/// the run's fill brush as a new segment. The font change comes after the SameLine test, so a
	/// flush still sees the old font.
	/// </summary>
	private void StartRun(Vector2 origin, TextFont font, Brush4 fillingColor)
	{
		if (currentFont == null)
		{
			lineOrigin = origin;
		}
		else if (currentLine != null)
		{
			Vector2 b = lineOrigin;
			b.X += (float)lineLength;
			if (!SameLine(b, currentFont, origin, font))
			{
				FlushLine(null);
				lineOrigin = origin;
			}
			else if (currentLine.aobv().ayse().jep() && fillingColor != segmentBrush)
			{
				ChangeBrush(fillingColor);
			}
		}
		else
		{
			lineOrigin = origin;
			lineLength = 0.0;
		}
		if (!ReferenceEquals(font, currentFont))
		{
			OnStyleChanged(font);
		}
		fillBrush = fillingColor;
	}

	/// <summary>
	/// A compatible line (aoby) keeps the pending decoration and starts a new segment only when its
	/// brush for the current fill differs. Anything else, including the first line, flushes and
	/// starts fresh.
	/// </summary>
	private void SetLine(DecorationLine info)
	{
		if (currentLine != null && currentLine.aoby(info))
		{
			Brush4 brush = info.aobz(fillBrush);
			if (brush != segmentBrush)
			{
				ChangeBrush(brush);
			}
		}
		else
		{
			FlushLine(info);
		}
	}

	/// <summary>
	/// Closes the open segment at the current length and switches to the new brush. With lineLength
	/// 30 and segmentStart 12, an 18-long segment is recorded in the old brush and segmentStart
	/// moves to 30. A zero-length segment is dropped, and only the brush changes.
	/// </summary>
	private void ChangeBrush(Brush4 newFillingColor)
	{
		double length = lineLength - segmentStart;
		if (length > 0.0)
		{
			segments.Add(new TextDecoration.DecorationSegment(segmentBrush, length));
			segmentStart = lineLength;
		}
		segmentBrush = newFillingColor;
	}

	/// <summary>
	/// Closes the pending decoration, if any, and makes newLine the pending one. The closing
	/// ChangeBrush records the last segment and already sets the brush for newLine. When nothing is
	/// pending, newLine only gets its starting brush. In both cases the origin moves past the
	/// closed length.
	/// </summary>
	private void FlushLine(DecorationLine newLine)
	{
		if (currentLine != null)
		{
			ChangeBrush((newLine != null) ? newLine.aobz(fillBrush) : Brush4.jei);
			// Runs before the rectangle is built, so the nested builder can settle baseShift and
			// shiftSlope from the total length. Its result decides whether they are cleared
			// afterwards.
			bool reset = ApplyScale(lineLength);
			if (segments.Count > 0)
			{
				TextDecoration.DecorationSegment first = segments[0];
				segments.RemoveAt(0);
				double unit = TextDecoration.GetPatternUnit(currentLine.aobw(), shiftSlope, currentLine.aobv().aysf());
				// The rectangle starts at lineOrigin, with Y flipped against pageHeight and offset
				// by baseShift. Its width is the first segment's length and its height is the
				// larger of shiftSlope and the pattern unit. Extra segments are null when only one
				// brush was used.
				decorations.Add(new TextDecoration(currentLine.aobv().aysq(first.GetBrush(), unit), currentLine.aobw(), new PreciseRect(lineOrigin.X, pageHeight - lineOrigin.Y - baseShift, first.GetLength(), Math.Max(shiftSlope, unit)), (segments.Count == 0) ? null : segments.ToArray()));
				segments.Clear();
			}
			if (reset)
			{
				baseShift = 0.0;
				shiftSlope = 0.0;
			}
		}
		else if (newLine != null)
		{
			segmentBrush = newLine.aobz(fillBrush);
		}
		currentLine = newLine;
		lineOrigin.X += (float)lineLength;
		lineLength = 0.0;
		segmentStart = 0.0;
	}

	private protected virtual void OnStyleChanged(TextFont newFont)
	{
		currentFont = newFont;
	}

	private protected virtual void AddLength(double width)
	{
		lineLength += width;
	}

	private protected abstract DecorationLine SelectRun(RunFormat textOperators);

	private protected abstract bool SameLine(Vector2 prevOrigin, TextFont prevFont, Vector2 currentOrigin, TextFont currentFont);

	private protected abstract bool ApplyScale(double lastGlyphWidth);

	/// <summary>
	/// Averages underline metrics over the decorated length. AddLength adds each advance times the
	/// font's two metrics, and ApplyScale divides by the total. For example, 10 units at offset 2
	/// and 30 units at offset 4 give (20 + 120) / 40 = 3.5. Returning true clears the sums for the
	/// next decoration.
	/// </summary>
	private sealed class UnderlineBuilder : DecorationBuilder
	{
		private double scaledAscent;

		private double scaledDescent;

		private protected override DecorationLine SelectRun(RunFormat textOperators)
		{
			return textOperators.rmj();
		}

		private protected override bool SameLine(Vector2 prevOrigin, TextFont prevFont, Vector2 currentOrigin, TextFont currentFont)
		{
			// Continues when the new run starts within 0.01 of the pending end in X and at no
			// smaller Y. The font is not compared.
			return System.Math.Abs(currentOrigin.X - prevOrigin.X) < 0.01f && currentOrigin.Y >= prevOrigin.Y;
		}

		private protected override bool ApplyScale(double lastGlyphWidth)
		{
			baseShift /= lastGlyphWidth;
			shiftSlope /= lastGlyphWidth;
			return true;
		}

		private protected override void OnStyleChanged(TextFont newFont)
		{
			base.OnStyleChanged(newFont);
			// A negative value marks the cached metrics as stale. They are fetched again on the
			// next AddLength while a line is pending.
			scaledDescent = -1.0;
		}

		private protected override void AddLength(double width)
		{
			base.AddLength(width);
			if (GetRun() != null)
			{
				if (scaledDescent < 0.0)
				{
					GetUnderlineMetrics(GetStyle(), out scaledAscent, out scaledDescent);
				}
				baseShift += scaledAscent * width;
				shiftSlope += scaledDescent * width;
			}
		}

		/// <summary>
		/// Both values are face metrics scaled by font size. When avjj() is set, half of the second
		/// is added to the first.
		/// </summary>
		private static void GetUnderlineMetrics(TextFont font, out double ascent, out double descent)
		{
			FaceSource face = font.GetFontDescriptor().avjo();
			ascent = face.__n0f9a86654395040340baab17() * font.GetSize();
			descent = face.__n2e74357ea4bc33d5359d75d1() * font.GetSize();
			if (font.GetFontDescriptor().avjj() != null)
			{
				ascent += descent / 2.0;
			}
		}
	}

	/// <summary>
	/// Uses one metric pair per font instead of an average. The pair is fetched at flush time when
	/// shiftSlope is negative. ApplyScale returns false, so the pair stays for later decorations
	/// until the font changes.
	/// </summary>
	private sealed class StrikeoutBuilder : DecorationBuilder
	{
		private protected override DecorationLine SelectRun(RunFormat textOperators)
		{
			return textOperators.rml();
		}

		private protected override bool SameLine(Vector2 prevOrigin, TextFont prevFont, Vector2 currentOrigin, TextFont currentFont)
		{
			// Continues only when the new run starts within 0.01 of the pending end and uses the
			// same font object.
			if (MatrixExtensions.IsWithinDistance(in currentOrigin, in prevOrigin, 0.01f))
			{
				return ReferenceEquals(currentFont, prevFont);
			}
			return false;
		}

		private protected override bool ApplyScale(double lastGlyphWidth)
		{
			if (shiftSlope < 0.0)
			{
				GetStrikeoutMetrics(GetStyle(), out baseShift, out shiftSlope);
			}
			return false;
		}

		private protected override void OnStyleChanged(TextFont newFont)
		{
			base.OnStyleChanged(newFont);
			shiftSlope = -1.0;
		}

		/// <summary>
		/// The first value becomes baseShift and the second becomes shiftSlope. When avjj() is set,
		/// half of the second is added to the first.
		/// </summary>
		private static void GetStrikeoutMetrics(TextFont font, out double descent, out double ascent)
		{
			FaceSource face = font.GetFontDescriptor().avjo();
			descent = face.__n05546be90c5caeed443349d2() * font.GetSize();
			ascent = face.__nb9a9839cd4a829a13aebe548() * font.GetSize();
			if (font.GetFontDescriptor().avjj() != null)
			{
				descent += ascent / 2.0;
			}
		}
	}
}

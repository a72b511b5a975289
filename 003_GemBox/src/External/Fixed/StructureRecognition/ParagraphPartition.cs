/*
 * Scores a run of consecutive text lines as a candidate paragraph and records the line spacing,
 * alignment and first-line indent it detects. CalculateValue runs lazily through the base Value
 * property. It first finds one spacing rule shared by every consecutive line pair, then checks
 * that the lines are filled to the widest line, then picks an alignment and checks the first line
 * against its special indent; any failed check scores zero. A passing run scores one over its
 * smallest baseline gap, so tighter runs score higher. The static line checks are also called by
 * ParagraphVisual when it fixes paragraph indents.
 */
using System;
using System.Collections.Generic;
using External.Fixed.Geometry;
using External.Fixed.Structure;
using Debug = System.Diagnostics.Debug;
using DebuggerDisplay = System.Diagnostics.DebuggerDisplayAttribute;

namespace External.Fixed.StructureRecognition
{
	[DebuggerDisplay("VStart = {FirstItem.Top}, VEnd = {LastItem.Bottom}")]
	internal sealed class ParagraphPartition : Partition<LineVisual, ParagraphPartition>
	{
		/// <summary>
		/// These stay null until Value has been computed once, and also when detection stops before
		/// reaching them.
		/// </summary>
		LineSpaceType? lineSpacingType;
		double lineSpacing;
		Align? alignment;
		double? specialIndent;

		private ParagraphPartition(IList<LineVisual> items) : base(items)
		{
		}

		private ParagraphPartition(ParagraphPartition paragraph, int offset, int count) : base(paragraph, offset, count)
		{
		}

		public LineSpaceType? LineSpacingType
		{
			get { return this.lineSpacingType; }
            private set { this.lineSpacingType = value; }
		}

		public double LineSpacing
		{
			get { return this.lineSpacing; }
			private set { this.lineSpacing = value; }
		}

		public Align? Alignment
		{
			get { return this.alignment; }
			private set { this.alignment = value; }
		}
		
		public double? SpecialIndent
		{
			get { return this.specialIndent; }
			private set { this.specialIndent = value; }
		}

		public static ParagraphPartition Root(IList<LineVisual> lines)
		{
			return new ParagraphPartition(lines);
		}

		public override ParagraphPartition CreateChildPartition(int offset, int count)
		{
			return new ParagraphPartition(this, offset, count);
		}

		protected override double CalculateValue()
		{
			IList<LineVisual> lines = this.Items;
			
			double textWidth;

			// The out argument writes the field directly, since a property setter cannot be an out
			// target.
			this.LineSpacingType = CalculateLineSpacingType(lines, out this.lineSpacing);

			// If there is no common line spacing, the lines are not considered a paragraph
			if (!this.LineSpacingType.HasValue)
				return 0;

			// Widest line, not counting the first one, which may be shortened by an indent.
			textWidth = CalculateTextWidth(lines, false);

			// If lines are not filled up to the text width, the lines are not considered a paragraph
			if (lines.Count > 2 && !AreParagraphLines(lines, Double.NaN, textWidth))
				return 0;

			this.Alignment = CalculateAlignment(lines);

			// More than two lines without a common alignment are not considered a paragraph
			if (lines.Count > 2 && !this.Alignment.HasValue)
				return 0;

			// If the first line does not fit the special indent, the lines are not considered a paragraph
			if (this.Alignment.HasValue)
			{
				// Alignment having a value implies at least two lines, so lines[1] exists here and
				// inside the helpers.
				this.SpecialIndent = ParagraphPartition.CalculateSpecialIndent(lines, this.Alignment.Value);

				if (!CheckFirstLine(lines[0], lines[1], this.SpecialIndent.Value, textWidth))
					return 0;
			}
			
			const double valueBase = 1;
			// At least two lines are guaranteed here because a spacing type was found. Example:
			// baselines 100, 114, 128 and 141 give a minimum gap of 13, so the value is 1/13 ≈
			// 0.077.
			return valueBase / (CalculateMinimumIndent(lines).Value);
		}

		/// <summary>
		/// The first line pair sets a reference value for each of three candidate rules, and each
		/// later pair drops any candidate whose value differs. The result is chosen in priority
		/// order Multiple, Exactly, AtLeast, and the loop stops early once all three are dropped.
		/// Fewer than two lines leave checkUnknown set and give null with NaN.
		/// </summary>
		private static LineSpaceType? CalculateLineSpacingType(IEnumerable<LineVisual> items, out double lineSpacing)
		{
			LineVisual prev = null;
			bool checkUnknown = true, checkMultiple = true, checkExactly = true, checkAtLeast = true;
			double multipleBaselineSpace = 0, exactlyBaselineSpace = 0;
			double atLeastTextSpace = Double.NaN;
			foreach (LineVisual curr in items)
			{
				if (prev != null)
				{
					if (checkUnknown)
					{
						multipleBaselineSpace = CalculateMultipleBaselineSpaceProportion(prev, curr);
						if (multipleBaselineSpace <= 0)
							checkMultiple = false;

						exactlyBaselineSpace = CalculateExactlyBaselineSpace(prev, curr);
						if (exactlyBaselineSpace <= 0)
							checkExactly = false;

						// AtLeast is only measured on pairs whose proportion is not about 1
						// (tolerance 0.02), so single-spaced pairs neither set nor contradict it.
						if (!DoubleComparer.Equals(1, multipleBaselineSpace, 0.02))
						{
							atLeastTextSpace = CalculateAtLeastTextSpace(prev, curr);
							if (atLeastTextSpace <= 0)
								checkAtLeast = false;
						}

						checkUnknown = false;
					}
					else
					{
						double tmp = Double.NaN;
						// tmp keeps the proportion so the AtLeast test below can reuse it; once
						// Multiple is dropped, short-circuiting leaves tmp NaN and the proportion
						// is recomputed.
						if (checkMultiple && !DoubleComparer.Equals(multipleBaselineSpace, tmp = CalculateMultipleBaselineSpaceProportion(prev, curr), 0.02))
							checkMultiple = false;

						// Exactly uses the comparer's default tolerance, not 0.02.
						if (checkExactly && !DoubleComparer.Equals(exactlyBaselineSpace, CalculateExactlyBaselineSpace(prev, curr)))
							checkExactly = false;

						if (checkAtLeast && !DoubleComparer.Equals(1, Double.IsNaN(tmp) ? CalculateMultipleBaselineSpaceProportion(prev, curr) : tmp, 0.02))
						{
							if (Double.IsNaN(atLeastTextSpace))
							{
								atLeastTextSpace = CalculateAtLeastTextSpace(prev, curr);
								if (atLeastTextSpace <= 0)
									checkAtLeast = false;
							}
							else if (!DoubleComparer.Equals(atLeastTextSpace, CalculateAtLeastTextSpace(prev, curr)))
								checkAtLeast = false;
						}
					}

					if (!checkMultiple && !checkExactly && !checkAtLeast)
						break;
				}

				prev = curr;
			}

			if (checkUnknown)
			{
				lineSpacing = Double.NaN;
				return null;
			}
			else if (checkMultiple)
			{
				lineSpacing = multipleBaselineSpace;
				return LineSpaceType.Multiple;
			}
			else if (checkExactly)
			{
				lineSpacing = exactlyBaselineSpace;
				return LineSpaceType.Exactly;
			}
			else if (checkAtLeast)
			{
				lineSpacing = atLeastTextSpace;
				return LineSpaceType.AtLeast;
			}

			lineSpacing = Double.NaN;
			return null;
		}
		
		/// <summary>
		/// Ratio of the distance between text tops to the line's text height. Example: ascent 8,
		/// descent 2, baselines 100 and 115 give tops at 92 and 107, so the distance is 15, the
		/// height is 10 and the ratio is 1.5. Zero height gives 0, which drops Multiple on the
		/// first pair.
		/// </summary>
		private static double CalculateMultipleBaselineSpaceProportion(LineVisual curr, LineVisual next)
		{
			double textHeight, baselineSpace;

			double currTextAscent = curr.TextAscent;
			double currTextBaseline = curr.Baseline - currTextAscent;
			double nextTextAscent = next.TextAscent;
			double nextTextBaseline = next.Baseline - nextTextAscent;
			double currTextDescent = curr.TextDescent;

			textHeight = currTextAscent + currTextDescent;
			baselineSpace = nextTextBaseline - currTextBaseline;

			// If there are superscripts or subscripts textHeight computed that way is too small
			if (baselineSpace < textHeight)
			{
				textHeight = currTextDescent + nextTextAscent;
				baselineSpace = next.Baseline - curr.Baseline;
			}

			// Height should not be zero since baseline space proportion is given
			return textHeight > 0 ? baselineSpace / textHeight : 0;
		}
		
		private static double CalculateExactlyBaselineSpace(LineVisual curr, LineVisual next)
		{
			return next.Baseline - curr.Baseline;
		}
		
		/// <summary>
		/// Distance between the two lines' descent bottoms.
		/// </summary>
		private static double CalculateAtLeastTextSpace(LineVisual curr, LineVisual next)
		{
			return next.Baseline + next.TextDescent - (curr.Baseline + curr.TextDescent);
		}
		
		/// <summary>
		/// Despite the name, this returns the smallest gap between consecutive baselines, or null
		/// for fewer than two lines.
		/// </summary>
		private static double? CalculateMinimumIndent(IList<LineVisual> items)
		{
			// Return null if there are less then two lines
			if (items.Count <= 1)
				return null;

			// Take the smallest baseline difference
			double diff = items[1].Baseline - items[0].Baseline;
			for (int i = 2; i < items.Count; ++i)
			{
				double currDiff = items[i].Baseline - items[i - 1].Baseline;
				if (DoubleComparer.Compare(currDiff, diff) < 0)
				{
					diff = currDiff;
				}
			}

			return diff;
		}

		/// <summary>
		/// Justify is tested before Start. Lines that pass the justified test share a left edge
		/// from the second line on, so they would also pass the left test.
		/// </summary>
		private static Align? CalculateAlignment(IList<LineVisual> lines)
		{
			if (AreJustifiedLines(lines))
				return Align.Justify;
			else if (AreCentralLines(lines))
				return Align.Center;
			else if (AreRightLines(lines))
				return Align.End;
			else if (AreLeftLines(lines))
				return Align.Start;

			return null;
		}

		/// <summary>
		/// With three or more lines the first line is left out of the comparison, since it may
		/// carry a first-line indent; two lines must match exactly.
		/// </summary>
		private static bool AreLeftLines(IList<LineVisual> lines)
		{
			if (lines.Count <= 1)
				return false;

			if (lines.Count == 2)
			{
				return DoubleComparer.Equals(lines[0].Bounds.Left, lines[1].Bounds.Left);
			}

			double lineLeft = lines[1].Bounds.Left;
			for (int i = 2; i < lines.Count; ++i)
			{
				if (!DoubleComparer.Equals(lines[i].Bounds.Left, lineLeft))
					return false;
			}

			return true;
		}

		/// <summary>
		/// Unlike the left and center tests, every line including the first must share the right
		/// edge.
		/// </summary>
		private static bool AreRightLines(IList<LineVisual> lines)
		{
			if (lines.Count <= 1)
				return false;

			double lineRight = lines[0].Bounds.Right;
			for (int i = 1; i < lines.Count; ++i)
			{
				if (!DoubleComparer.Equals(lines[i].Bounds.Right, lineRight))
				{
					return false;
				}
			}

			return true;
		}

		private static bool AreCentralLines(IList<LineVisual> lines)
		{
			if (lines.Count <= 1)
				return false;

			if (lines.Count == 2)
			{
				return DoubleComparer.Equals(lines[0].Bounds.CenterX, lines[1].Bounds.CenterX);
			}

			double lineCenterX = lines[1].Bounds.CenterX;
			for (int i = 2; i < lines.Count; ++i)
			{
				if (!DoubleComparer.Equals(lines[i].Bounds.CenterX, lineCenterX))
					return false;
			}

			return true;
		}

		private static bool AreJustifiedLines(IList<LineVisual> lines)
		{
			if (lines.Count <= 1)
				return false;

			if (lines.Count == 2)
			{
				return DoubleComparer.Equals(lines[0].Bounds.Left, lines[1].Bounds.Left) &&
					   DoubleComparer.Equals(lines[0].Bounds.Right, lines[1].Bounds.Right);
			}

			// The first line must match only the right edge, because its left may be indented.
			// Middle lines must match both edges, and the last line only the left, because it may
			// end short.
			int i;
			double lineLeft = lines[1].Bounds.Left, lineRight = lines[1].Bounds.Right;

			if (!DoubleComparer.Equals(lines[0].Bounds.Right, lineRight))
				return false;

			for (i = 2; i < lines.Count - 1; ++i)
			{
				if (!DoubleComparer.Equals(lines[i].Bounds.Left, lineLeft) ||
					!DoubleComparer.Equals(lines[i].Bounds.Right, lineRight))
					return false;
			}
			
			// After the loop, i is Count - 1, the last line.
			return DoubleComparer.Equals(lines[i].Bounds.Left, lineLeft);
		}
		
		/// <summary>
		/// The result is the first line's offset from the second. Example for Start: lefts 72 and
		/// 54 give 18, and a hanging first line gives a negative value.
		/// </summary>
		public static double CalculateSpecialIndent(IList<LineVisual> items, Align align)
		{
			switch (align)
			{
				// For Center alignment dent size is difference between lines' center threshold
				case Align.Center:
					return items[0].Bounds.CenterX - items[1].Bounds.CenterX;

				// For End alignment difference between first and second line should be excluded because first line can be dented or is not whole used to the end
				// but line width is the same - in that case there should not be special indent
				case Align.End:
					{
						double firstLineWidth = items[0].Bounds.Width, textWidth = CalculateTextWidth(items, false);
                        // A difference is kept only when the width gap is not explained by
                        // wrapping. That is the case when a narrower first line could still have
                        // taken the next line's first word, or when a wider first line's last word
                        // would still have fit on the second line. A wider first line yields a
                        // negative indent.
                        if ((DoubleComparer.Compare(firstLineWidth, textWidth) < 0)
                            && !IsParagraphLineWithNext(items[0], items[1], textWidth)
                            || DoubleComparer.Compare(firstLineWidth, textWidth) > 0
                            && !CheckLastLine(items[1], items[0], textWidth))
                            return textWidth - firstLineWidth;
					}
					return 0;

				// For Start alignment difference between lines is the same mostly
				case Align.Start:
				case Align.Justify:
					return items[0].Bounds.Left - items[1].Bounds.Left;

				default:
					return 0;
			}
		}

		/// <summary>
		/// A NaN specialIndent skips the first-line check. Lines from index 1 to the second-to-last
		/// must each be full relative to the line after them; the last line is never tested.
		/// </summary>
		public static bool AreParagraphLines(IList<LineVisual> lines, double specialIndent, double threshold)
		{
			if (!Double.IsNaN(specialIndent) && lines.Count > 1 && !CheckFirstLine(lines[0], lines[1], specialIndent, threshold))
				return false;

			for (int i = 1; i < lines.Count - 1; ++i)
			{
				if (!IsParagraphLineWithNext(lines[i], lines[i + 1], threshold))
					return false;
			}

			return true;
		}

		public static bool IsParagraphLineWithNext(LineVisual line, LineVisual nextLine, double specialIndent)
		{
			// The third parameter is passed on as the threshold, with a zero indent.
			return CheckFirstLine(line, nextLine, 0, specialIndent);
		}

		/// <summary>
		/// A line counts as full when its width, plus the indent, the next line's first visual and
		/// one space in this line's last text font, reaches the threshold. That means the next word
		/// could not have fit, so the break was a wrap. Example: 400 + 0 + 30 + 3 = 433 ≥ 420 is
		/// true, but with a 10-wide word 413 &lt; 420 is false. If the next line has no children
		/// the check passes.
		/// </summary>
		private static bool CheckFirstLine(LineVisual line, LineVisual nextLine, double specialIndent, double threshold)
		{
			double widthOfNextWord;
			ContentVisual contentVisual = line.Children.Last, nextLineFirstVisual = nextLine.Children.First;
			if (nextLineFirstVisual != null)
			{
				widthOfNextWord = nextLineFirstVisual.Bounds.Width;
				if (contentVisual.VisualType == VisualType.Text)
				{
					TextVisual text = (TextVisual)contentVisual;
					widthOfNextWord += text.Font.GetWhitespaceAdvanceWidth() * text.Size;
				}

				if (line.Bounds.Width + specialIndent + widthOfNextWord < threshold)
					return false;
			}

			return true;
		}

		/// <summary>
		/// Mirrors CheckFirstLine. It asks whether the previous line's last word plus a space would
		/// still have fit on this line.
		/// </summary>
		private static bool CheckLastLine(LineVisual lastLine, LineVisual prevLine, double threshold)
		{
			double prevLineLastWordWidth;
			ContentVisual prevLineLastVisual = prevLine.Children.Last;
			if (prevLineLastVisual != null)
			{
				prevLineLastWordWidth = prevLineLastVisual.Bounds.Width;
				if (prevLineLastVisual.VisualType == VisualType.Text)
				{
					TextVisual text = (TextVisual)prevLineLastVisual;
					prevLineLastWordWidth += text.Font.GetWhitespaceAdvanceWidth() * text.Size;
				}

				if (lastLine.Bounds.Width + prevLineLastWordWidth < threshold)
					return false;
			}

			return true;
		}

		/// <summary>
		/// Returns the widest line width. With the flag false it starts at index 1 and skips the
		/// first line, so it then needs at least two items.
		/// </summary>
		private static double CalculateTextWidth(IList<LineVisual> items, bool firstLineIsALittleShorter)
		{
			int i;
			double textWidth;

			i = firstLineIsALittleShorter ? 0 : 1;
			textWidth = items[i].Bounds.Width;

			for (i = i + 1; i < items.Count; ++i)
			{
				LineVisual curr = items[i];
				double currWidth = curr.Bounds.Width;
				if (currWidth > textWidth)
					textWidth = currWidth;
			}

			return textWidth;
		}
	}
}

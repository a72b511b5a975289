/*
 * Scores a run of line bands as a paragraph. ComputeMeasure first detects a consistent line
 * spacing rule, then tests each pair of consecutive lines with HasRoomBetween, detects a
 * horizontal alignment and the first line's offset, and returns the reciprocal of the smallest gap
 * between line means, or 0 when any test fails. The detected rule, spacing, alignment and offset
 * are kept in fields for callers to read after a measure. Windows over parts of the same list are
 * made through CreateWindow.
 */
using System.Collections.Generic;

internal sealed class SpacingLayout : SlidingWindow<ConfidenceBandSeries, SpacingLayout>
{
    /// <summary>
    /// Set only by ComputeMeasure: the rule and spacing come from DetectSpacing and the alignment
    /// from DetectAlignment, while the offset is assigned only when an alignment was found.
    /// </summary>
    private System.Nullable<SpacingRule> spacingKind;
    private double spacing;
    private System.Nullable<ParagraphAlignment2> alignment;
    private System.Nullable<double> offset;

    private SpacingLayout(IList<ConfidenceBandSeries> lines) : base(lines)
    {
    }

    private SpacingLayout(SpacingLayout source, int start, int count) : base(source, start, count)
    {
    }

    public System.Nullable<SpacingRule> GetSpacingKind()
    {
        return spacingKind;
    }

    private void SetSpacingKind(System.Nullable<SpacingRule> value)
    {
        spacingKind = value;
    }

    public double GetSpacing()
    {
        return spacing;
    }

    private void SetSpacing(double value)
    {
        spacing = value;
    }

    public System.Nullable<ParagraphAlignment2> GetAlignment()
    {
        return alignment;
    }

    private void SetAlignment(System.Nullable<ParagraphAlignment2> value)
    {
        alignment = value;
    }

    public System.Nullable<double> GetOffset()
    {
        return offset;
    }

    private void SetOffset(System.Nullable<double> value)
    {
        offset = value;
    }

    /// <summary>
    /// The only way to build a layout over a whole list, because both constructors are private.
    /// </summary>
    public static SpacingLayout Create(IList<ConfidenceBandSeries> lines)
    {
        return new SpacingLayout(lines);
    }

    /// <summary>
    /// Creates a layout over count lines beginning at start in this layout's list, through the base
    /// class window constructor.
    /// </summary>
    public override SpacingLayout CreateWindow(int start, int count)
    {
        return new SpacingLayout(this, start, count);
    }

    protected override double ComputeMeasure()
    {
        IList<ConfidenceBandSeries> lines = AsList();
        double maxWidth;
        System.Nullable<ParagraphAlignment2> currentAlignment;
        System.Nullable<double> value;
        double detectedSpacing;
        // With fewer than two lines DetectSpacing returns no rule, so the method exits with 0
        // before GetMaxWidth, which needs at least two lines.
        SetSpacingKind(DetectSpacing(lines, out detectedSpacing));
        SetSpacing(detectedSpacing);
        if (GetSpacingKind().HasValue)
        {
            // Leaves out the first line, whose offset is handled separately below.
            maxWidth = GetMaxWidth(lines, false);
            // A NaN first offset skips the first pair here, because that pair is checked later
            // with the detected offset. Two-line runs skip this chain check.
            if (lines.Count > 2 && !ValidateChain(lines, double.NaN, maxWidth))
            {
                return 0;
            }

            SetAlignment(DetectAlignment(lines));
            // Three or more lines must share an alignment; for two lines a missing alignment is
            // allowed and the offset check is skipped.
            if (lines.Count > 2)
            {
                currentAlignment = GetAlignment();
                if (!currentAlignment.HasValue)
                {
                    return 0;
                }
            }

            currentAlignment = GetAlignment();
            if (currentAlignment.HasValue)
            {
                IList<ConfidenceBandSeries> source = lines;
                currentAlignment = GetAlignment();
                // Example: Start alignment with left edges 20 and 10 gives an offset of 10, which
                // is added to the first line's width in the room test.
                SetOffset(new System.Nullable<double>(GetAlignmentOffset(source, currentAlignment.Value)));
                ConfidenceBandSeries first = lines[0];
                ConfidenceBandSeries second = lines[1];
                value = GetOffset();
                if (!HasRoomBetween(first, second, value.Value, maxWidth))
                {
                    return 0;
                }
            }

            // Example: means 10, 24 and 38 give a minimum gap of 14 and a measure of 1/14, about
            // 0.071, so tighter lines score higher.
            double numerator = 1;
            value = GetMinimumDistance(lines);
            return numerator / value.Value;
        }

        return 0;
    }

    /// <summary>
    /// Tests every consecutive pair against three candidate rules at once. Multiple needs the same
    /// band ratio. Exactly needs the same gap between means. AtLeast needs the same gap between
    /// mean plus upper spread values, counted only for pairs whose ratio is not within 0.02 of 1.
    /// The first pair fixes the reference values, and scanning stops once all three rules fail. The
    /// result prefers Multiple, then Exactly, then AtLeast, and has no value for fewer than two
    /// lines or when all three fail.
    /// </summary>
    private static System.Nullable<SpacingRule> DetectSpacing(IEnumerable<ConfidenceBandSeries> lines, out double spacingValue)
    {
        ConfidenceBandSeries previous = null;
        double atLeast;
        bool isAtLeast, isMultiple, isExactly;

        double multiple, exactly;

        bool isFirst = true;
        isMultiple = true;
        isExactly = true;
        isAtLeast = true;
        multiple = 0;
        exactly = 0;
        atLeast = double.NaN;
        foreach (ConfidenceBandSeries current in lines)
        {
            if (previous != null)
            {
                if (isFirst)
                {
                    multiple = ComputeMultiple(previous, current);
                    if (multiple <= 0)
                    {
                        isMultiple = false;
                    }

                    exactly = ComputeExactly(previous, current);
                    if (exactly <= 0)
                    {
                        isExactly = false;
                    }

                    // A ratio within 0.02 of 1 means the first pair gives no AtLeast value, so
                    // atLeast stays NaN until a later pair provides one.
                    if (!FloatCompare.AreClose(1, multiple, 0.02))
                    {
                        atLeast = ComputeAtLeast(previous, current);
                        if (atLeast <= 0)
                        {
                            isAtLeast = false;
                        }
                    }

                    isFirst = false;
                } else
                {
                    double ratio = double.NaN;
                    if (isMultiple)
                    {
                        // The ratio is stored so that the AtLeast test below can reuse it instead
                        // of computing it again.
                        if (!FloatCompare.AreClose(multiple, ratio = ComputeMultiple(previous, current), 0.02))
                        {
                            isMultiple = false;
                        }
                    }

                    // Uses FloatCompare's default tolerance, unlike the 0.02 tolerance of the
                    // ratio tests.
                    if (isExactly && !FloatCompare.AreClose(exactly, ComputeExactly(previous, current)))
                    {
                        isExactly = false;
                    }

                    if (isAtLeast)
                    {
                        if (!FloatCompare.AreClose(1, double.IsNaN(ratio) ? ComputeMultiple(previous, current) : ratio, 0.02))
                        {
                            if (double.IsNaN(atLeast))
                            {
                                atLeast = ComputeAtLeast(previous, current);
                                if (atLeast <= 0)
                                {
                                    isAtLeast = false;
                                }
                            } else if (!FloatCompare.AreClose(atLeast, ComputeAtLeast(previous, current)))
                            {
                                isAtLeast = false;
                            }
                        }
                    }
                }

                if (!isMultiple && !isExactly && !isAtLeast)
                {
                    break;
                }
            }

            previous = current;
        }

        // If isFirst is still true, no pair was seen, meaning there were zero or one lines.
        if (isFirst)
        {
            spacingValue = double.NaN;
            return default;
        } else if (isMultiple)
        {
            spacingValue = multiple;
            return SpacingRule.Multiple;
        } else if (isExactly)
        {
            spacingValue = exactly;
            return SpacingRule.Exactly;
        } else if (isAtLeast)
        {
            spacingValue = atLeast;
            return SpacingRule.AtLeast;
        } else
        {
            spacingValue = double.NaN;
            return default(System.Nullable<SpacingRule>);
        }
    }

    /// <summary>
    /// Ratio of the step between band tops (mean minus lower spread) to the previous band's height.
    /// Example: previous mean 10 with spreads 3 and 2, current mean 16 with lower spread 3: the
    /// tops are 7 and 13, so a step of 6 over a height of 5 gives 1.2. When the step is smaller
    /// than the height, the ratio becomes the gap between means over the previous upper spread plus
    /// the current lower spread. A non-positive or NaN divisor gives 0, which rules Multiple out on
    /// the first pair.
    /// </summary>
    private static double ComputeMultiple(ConfidenceBandSeries previous, ConfidenceBandSeries current)
    {
        double divisor, distance;
        double previousLower = previous.LowerSpread();
        double currentLower, previousUpper;
        double previousTop = previous.Mean() - previousLower;
        currentLower = current.LowerSpread();
        double currentTop = current.Mean() - currentLower;
        previousUpper = previous.UpperSpread();
        divisor = previousLower + previousUpper;
        distance = currentTop - previousTop;
        if (distance < divisor)
        {
            divisor = previousUpper + currentLower;
            distance = current.Mean() - previous.Mean();
        }

        if (!(divisor > 0))
        {
            return 0;
        }

        return distance / divisor;
    }

    private static double ComputeExactly(ConfidenceBandSeries previous, ConfidenceBandSeries current)
    {
        return current.Mean() - previous.Mean();
    }

    /// <summary>
    /// Difference of the bands' mean plus upper spread values; a non-positive result from the first
    /// pair that supplies it rules AtLeast out.
    /// </summary>
    private static double ComputeAtLeast(ConfidenceBandSeries previous, ConfidenceBandSeries current)
    {
        return current.Mean() + current.UpperSpread() - (previous.Mean() + previous.UpperSpread());
    }

    /// <summary>
    /// Smallest gap between consecutive means, or no value for zero or one line. A candidate
    /// replaces the minimum only when FloatCompare ranks it lower, so near-equal gaps keep the
    /// earlier one.
    /// </summary>
    private static System.Nullable<double> GetMinimumDistance(IList<ConfidenceBandSeries> lines)
    {
        if (lines.Count <= 1)
        {
            return default;
        }

        double minimum = lines[1].Mean() - lines[0].Mean();
        for (int index = 2; index < lines.Count; index++)
        {
            double distance = lines[index].Mean() - lines[index - 1].Mean();
            if (FloatCompare.Compare(distance, minimum) < 0)
            {
                minimum = distance;
            }
        }

        return minimum;
    }

    /// <summary>
    /// Order matters: justified lines also pass the start test, so Justify is tried first, and
    /// Start is tried last, after Center and End.
    /// </summary>
    private static System.Nullable<ParagraphAlignment2> DetectAlignment(IList<ConfidenceBandSeries> lines)
    {
        if (IsJustified(lines))
        {
            return ParagraphAlignment2.Justify;
        } else if (IsCenterAligned(lines))
        {
            return ParagraphAlignment2.Center;
        } else if (IsEndAligned(lines))
        {
            return ParagraphAlignment2.End;
        } else if (IsStartAligned(lines))
        {
            return ParagraphAlignment2.Start;
        } else
        {
            return default;
        }
    }

    /// <summary>
    /// Two lines must share a left edge. With more lines, the first is ignored and every later line
    /// must match the left edge of the second, which allows an indented first line.
    /// </summary>
    private static bool IsStartAligned(IList<ConfidenceBandSeries> lines)
    {
        if (lines.Count <= 1)
        {
            return false;
        }

        Bounds bounds;
        if (lines.Count == 2)
        {
            bounds = lines[0].GetBounds();
            double firstLeft = bounds.GetLeft();
            bounds = lines[1].GetBounds();

            return FloatCompare.AreClose(firstLeft, bounds.GetLeft());
        }

        bounds = lines[1].GetBounds();
        double left = bounds.GetLeft();

        for (int index = 2; index < lines.Count; index++)
        {
            if (!FloatCompare.AreClose(lines[index].GetBounds().GetLeft(), left))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Unlike the start and center tests, this one includes the first line: every line must match
    /// its right edge.
    /// </summary>
    private static bool IsEndAligned(IList<ConfidenceBandSeries> lines)
    {
        if (lines.Count <= 1)
        {
            return false;
        }

        double right;
        Bounds bounds = lines[0].GetBounds();
        right = bounds.GetRight();

        for (int index = 1; index < lines.Count; index++)
        {
            if (!FloatCompare.AreClose(lines[index].GetBounds().GetRight(), right))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Same scheme as IsStartAligned, applied to horizontal centers.
    /// </summary>
    private static bool IsCenterAligned(IList<ConfidenceBandSeries> lines)
    {
        if (lines.Count <= 1)
        {
            return false;
        }

        Bounds bounds;
        if (lines.Count == 2)
        {
            bounds = lines[0].GetBounds();

            double firstCenter = bounds.GetCenterX();
            bounds = lines[1].GetBounds();

            return FloatCompare.AreClose(firstCenter, bounds.GetCenterX());
        }

        bounds = lines[1].GetBounds();
        double center = bounds.GetCenterX();

        for (int index = 2; index < lines.Count; index++)
        {
            if (!FloatCompare.AreClose(lines[index].GetBounds().GetCenterX(), center))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Two lines must match on both edges. With more lines, the second line sets the reference
    /// edges. The first line must match only the right edge, middle lines must match both, and the
    /// last line only the left, so a short last line still counts. For three lines the middle loop
    /// runs no iterations.
    /// </summary>
    private static bool IsJustified(IList<ConfidenceBandSeries> lines)
    {
        if (lines.Count <= 1)
        {
            return false;
        }

        Bounds bounds;
        if (lines.Count == 2)
        {
            bounds = lines[0].GetBounds();
            double firstLeft = bounds.GetLeft();
            bounds = lines[1].GetBounds();

            if (FloatCompare.AreClose(firstLeft, bounds.GetLeft()))
            {
                bounds = lines[0].GetBounds();
                double firstRight = bounds.GetRight();
                bounds = lines[1].GetBounds();

                return FloatCompare.AreClose(firstRight, bounds.GetRight());
            }

            return false;
        }

        bounds = lines[1].GetBounds();
        int index;
        double left = bounds.GetLeft();
        bounds = lines[1].GetBounds();
        double right = bounds.GetRight();
        Bounds lineBounds = lines[0].GetBounds();
        if (!FloatCompare.AreClose(lineBounds.GetRight(), right))
        {
            return false;
        }

        for (index = 2; index < lines.Count - 1; index++)
        {
            lineBounds = lines[index].GetBounds();
            if (!FloatCompare.AreClose(lineBounds.GetLeft(), left) || !FloatCompare.AreClose(lineBounds.GetRight(), right))
            {
                return false;
            }
        }

        lineBounds = lines[lines.Count - 1].GetBounds();
        if (!FloatCompare.AreClose(lineBounds.GetLeft(), left))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Needs at least two lines. Start and Justify give the first line's left edge minus the
    /// second's, and Center gives the difference of centers. End compares the first line's width
    /// with the widest later line and returns their difference only when the room test fails in
    /// that direction; otherwise it returns 0.
    /// </summary>
    public static double GetAlignmentOffset(IList<ConfidenceBandSeries> lines, ParagraphAlignment2 lineAlignment)
    {
        switch (lineAlignment)
        {
            case ParagraphAlignment2.Start:
            case ParagraphAlignment2.Justify:
            {
                return lines[0].GetBounds().GetLeft() - lines[1].GetBounds().GetLeft();
            }

            case ParagraphAlignment2.Center:
            {
                return lines[0].GetBounds().GetCenterX() - lines[1].GetBounds().GetCenterX();
            }

            case ParagraphAlignment2.End:
            {
                double firstWidth = lines[0].GetBounds().GetWidth();
                double maxWidth = GetMaxWidth(lines, false);
                // A narrower first line is tested against the next line's first item; a wider one
                // is tested with HasRoomReversed, with the lines swapped.
                if (FloatCompare.Compare(firstWidth, maxWidth) < 0)
                {
                    if (!HasRoomBetween(lines[0], lines[1], maxWidth))
                    {
                        return maxWidth - firstWidth;
                    }
                } else if (FloatCompare.Compare(firstWidth, maxWidth) > 0)
                {
                    if (!HasRoomReversed(lines[1], lines[0], maxWidth))
                    {
                        return maxWidth - firstWidth;
                    }
                }

                return 0;
            }

            default:
            {
                return 0;
            }
        }
    }

    /// <summary>
    /// A NaN first offset skips the first pair, and every other consecutive pair is tested with no
    /// offset. With two lines and NaN, the loop runs no iterations and the result is true.
    /// </summary>
    public static bool ValidateChain(IList<ConfidenceBandSeries> lines, double firstOffset, double maxWidth)
    {
        if ((!double.IsNaN(firstOffset) && lines.Count > 1) && !HasRoomBetween(lines[0], lines[1], firstOffset, maxWidth))
        {
            return false;
        }

        for (int index = 1; index < lines.Count - 1; index++)
        {
            if (!HasRoomBetween(lines[index], lines[index + 1], maxWidth))
            {
                return false;
            }
        }

        return true;
    }

    public static bool HasRoomBetween(ConfidenceBandSeries line, ConfidenceBandSeries nextLine, double maxWidth)
    {
        return HasRoomBetween(line, nextLine, 0, maxWidth);
    }

    /// <summary>
    /// Adds the width of the next line's first item to this line's width and offset, plus the
    /// scaled width of this line's last item when that item is a text run. Returns false when the
    /// total stays below maxWidth, and true when the next line has no first item. Example: width
    /// 80, item 15, text run with scale 0.5 and width 8: 80 + 15 + 4 = 99 &lt; 100 gives false.
    /// </summary>
    private static bool HasRoomBetween(ConfidenceBandSeries line, ConfidenceBandSeries nextLine, double lineOffset, double maxWidth)
    {
        double requiredWidth;
        OrderedItem lastItem = line.GetItems().GetLast();
        OrderedItem firstItem = nextLine.GetItems().GetFirst();
        if (firstItem != null)
        {
            requiredWidth = firstItem.GetBounds().GetWidth();

            if (lastItem.GetKind() == ItemKind.TextRun)
            {
                TextRun5 run = (TextRun5) (object) lastItem;
                requiredWidth += run.GetMetricScale() * run.GetWidth();
            }

            if (line.GetBounds().GetWidth() + lineOffset + requiredWidth < maxWidth)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Mirror of the room test, used for End alignment. The previous line's last item, with its
    /// text-run extra width, is added to this line's width with no offset; the result is true when
    /// that item is missing.
    /// </summary>
    private static bool HasRoomReversed(ConfidenceBandSeries line, ConfidenceBandSeries previousLine, double maxWidth)
    {
        OrderedItem firstItem = line.GetItems().GetFirst();
        OrderedItem lastItem = previousLine.GetItems().GetLast();
        if (lastItem != null)
        {
            double requiredWidth = lastItem.GetBounds().GetWidth();

            if (lastItem.GetKind() == ItemKind.TextRun)
            {
                TextRun5 run = (TextRun5) (object) lastItem;
                requiredWidth += run.GetMetricScale() * run.GetWidth();
            }

            if (line.GetBounds().GetWidth() + requiredWidth < maxWidth)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Widest line, counted from the first line or, when includeFirst is false, from the second;
    /// needs at least start + 1 lines. Example: widths 120, 100 and 90 with includeFirst false give
    /// 100, because the first line is skipped.
    /// </summary>
    private static double GetMaxWidth(IList<ConfidenceBandSeries> lines, bool includeFirst)
    {
        int index;
        double maxWidth;

        int start = includeFirst ? 0 : 1;
        maxWidth = lines[start].GetBounds().GetWidth();
        double width;
        for (index = start + 1; index < lines.Count; index++)
        {
            ConfidenceBandSeries line = lines[index];
            width = line.GetBounds().GetWidth();
            if (width > maxWidth)
            {
                maxWidth = width;
            }
        }

        return maxWidth;
    }
}

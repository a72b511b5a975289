/*
 * Describes a paragraph of ConfidenceBandSeries lines and derives its layout from where those
 * lines sit inside a bounding box. The constructors only seed values. FitToBounds does the
 * fitting: it scales a lone line, measures margins, detects alignment, computes side offsets and
 * flags overflow. JustifyWords, RoundValues and CanMerge then read those results, and until then
 * offsets and margins stay NaN.
 */
using System;

internal sealed class ItemSpan : Collection2<ConfidenceBandSeries>, IParagraphStyle
{
	private OccurrenceRule spacingRule;

	private double scale;

	private ParagraphAlignment2 alignment;

	private double justifyGap;

	private double offsetX;

	private double offsetY;

	private double marginStart;

	private double marginEnd;

	private bool overflowed;

	public ItemSpan(OccurrenceRule spacingRule, double scale, ParagraphAlignment2 alignment, double justifyGap, double offsetX, double offsetY, double marginStart, double marginEnd)
	{
		SetSpacingRule(spacingRule);
		SetScale(scale);
		SetAlignment(alignment);
		SetJustifyGap(justifyGap);
		SetOffsetX(offsetX);
		SetOffsetY(offsetY);
		SetMarginStart(marginStart);
		SetMarginEnd(marginEnd);
	}

	/// <summary>
	/// Without a spacing kind, the rule defaults to Multiple and scale to NaN. A missing alignment
	/// becomes Center, and a missing offset leaves the justify gap NaN.
	/// </summary>
	public ItemSpan(SpacingLayout layout)
		: this((!layout.GetSpacingKind().HasValue) ? OccurrenceRule.Multiple : layout.GetSpacingKind().GetValueOrDefault(), (!layout.GetSpacingKind().HasValue) ? double.NaN : layout.GetSpacing(), (!layout.GetAlignment().HasValue) ? ParagraphAlignment2.Center : layout.GetAlignment().GetValueOrDefault(), layout.GetOffset().GetValueOrDefault(double.NaN), double.NaN, double.NaN, double.NaN, double.NaN)
	{
	}

	public OccurrenceRule GetSpacingRule()
	{
		return spacingRule;
	}

	private void SetSpacingRule(OccurrenceRule value)
	{
		spacingRule = value;
	}

	public double GetScale()
	{
		return scale;
	}

	private void SetScale(double value)
	{
		scale = value;
	}

	public ParagraphAlignment2 GetAlignment()
	{
		return alignment;
	}

	private void SetAlignment(ParagraphAlignment2 value)
	{
		alignment = value;
	}

	public double GetJustifyGap()
	{
		return justifyGap;
	}

	private void SetJustifyGap(double value)
	{
		justifyGap = value;
	}

	public double GetOffsetX()
	{
		return offsetX;
	}

	private void SetOffsetX(double value)
	{
		offsetX = value;
	}

	public double GetOffsetY()
	{
		return offsetY;
	}

	private void SetOffsetY(double value)
	{
		offsetY = value;
	}

	public double GetMarginStart()
	{
		return marginStart;
	}

	private void SetMarginStart(double value)
	{
		marginStart = value;
	}

	public double GetMarginEnd()
	{
		return marginEnd;
	}

	private void SetMarginEnd(double value)
	{
		marginEnd = value;
	}

	public bool IsOverflowed()
	{
		return overflowed;
	}

	private void SetOverflowed(bool value)
	{
		overflowed = value;
	}

	public override MarkerKind Kind()
	{
		return MarkerKind.Paragraph;
	}

	/// <summary>
	/// A non-empty span reports its first line's width rather than its own measured width.
	/// </summary>
	public override double Width()
	{
		if (Items().Count > 0)
		{
			return Items().GetFirst().GetTabs().GetWidth();
		}
		return base.Width();
	}

	public void FitToBounds(Bounds bounds)
	{
		if (Items().Count == 1)
		{
			if (bounds.GetWidth() < GetTabs().GetWidth())
			{
				SetScale(bounds.GetWidth() / GetTabs().GetWidth());
			}
			else if (GetTabs().GetWidth() * 1.15 <= bounds.GetWidth())
			{
				SetScale(1.15);
			}
			else
			{
				SetScale(1.0);
			}
			// The scale is pushed into the line and the span is remeasured, so every later step
			// uses the updated tabs.
			Items()[0].ApplyErrorBounds(GetSpacingRule(), GetScale());
			Measure(remeasureElement: false);
			SetBounds(GetMeasuredBounds());
		}
		// Margins are the vertical gaps between the bounds and the content, clamped at zero when
		// the content sticks out.
		SetMarginStart(Math.Max(GetTabs().GetTop() - bounds.GetTop(), 0.0));
		SetMarginEnd(Math.Max(bounds.GetBottom() - GetTabs().GetBottom(), 0.0));
		// Alignment and gap are re-detected only for one line, or for two lines whose justify gap
		// is still NaN.
		if (Items().Count == 1 || (Items().Count == 2 && double.IsNaN(GetJustifyGap())))
		{
			SetAlignment(DetectAlignment(bounds.GetLeft(), bounds.GetRight(), GetTabs().GetLeft(), GetTabs().GetRight(), Items().Count));
			SetJustifyGap((Items().Count <= 1) ? 0.0 : SpacingLayout.GetAlignmentOffset(Items(), GetAlignment()));
		}
		// OffsetX takes the left gap and OffsetY the right gap, but a lone End line gets no
		// OffsetX and a lone Start line no OffsetY.
		SetOffsetX((Items().Count > 1 || GetAlignment() != ParagraphAlignment2.End) ? (GetTabs().GetLeft() - bounds.GetLeft()) : 0.0);
		SetOffsetY((Items().Count > 1 || GetAlignment() != ParagraphAlignment2.Start) ? (bounds.GetRight() - GetTabs().GetRight()) : 0.0);
		// For Start or Center, OffsetY is dropped when ValidateChain accepts the lines over the
		// width from the content's left to the bounds' right. The next block mirrors this for
		// OffsetX.
		if ((GetAlignment() == ParagraphAlignment2.Start || GetAlignment() == ParagraphAlignment2.Center) && GetOffsetY() != 0.0 && SpacingLayout.ValidateChain(Items(), GetJustifyGap(), bounds.GetRight() - GetTabs().GetLeft()))
		{
			SetOffsetY(0.0);
		}
		if ((GetAlignment() == ParagraphAlignment2.End || GetAlignment() == ParagraphAlignment2.Center) && GetOffsetX() != 0.0 && SpacingLayout.ValidateChain(Items(), GetJustifyGap(), GetTabs().GetRight() - bounds.GetLeft()))
		{
			SetOffsetX(0.0);
		}
		// An offset larger than the width it could apply to is zeroed and the span is marked
		// overflowed, and Justify then falls back to Start.
		switch (GetAlignment())
		{
		case ParagraphAlignment2.Start:
		case ParagraphAlignment2.Justify:
			if (GetOffsetY() > GetTabs().GetRight() - bounds.GetLeft())
			{
				SetOffsetY(0.0);
				SetOverflowed(true);
				if (GetAlignment() == ParagraphAlignment2.Justify)
				{
					SetAlignment(ParagraphAlignment2.Start);
				}
			}
			break;
		case ParagraphAlignment2.End:
			if (GetOffsetX() > bounds.GetRight() - GetTabs().GetLeft())
			{
				SetOffsetX(0.0);
				SetOverflowed(true);
			}
			break;
		case ParagraphAlignment2.Center:
			// Center counts as overflow only when both offsets are nearly equal and exceed the
			// content height.
			if (FloatCompare.AreClose(GetOffsetX(), GetOffsetY()) && GetOffsetX() > GetTabs().GetHeight())
			{
				SetOffsetY(0.0);
				SetOffsetX(0.0);
				SetOverflowed(true);
			}
			break;
		}
	}

	/// <summary>
	/// With bounds 0..100, text at 10..60 gives gaps 10 and 40 and a center shift of 15, so the
	/// result is Start. Text at 30..70 gives shift 0, so Center. End needs a single line.
	/// </summary>
	private static ParagraphAlignment2 DetectAlignment(double boundsLeft, double boundsRight, double left, double right, int lineCount)
	{
		double leftGap = left - boundsLeft;
		double rightGap = boundsRight - right;
		double centerShift = Math.Abs(boundsLeft + boundsRight - (left + right)) / 2.0;
		if (FloatCompare.AreClose(leftGap, 0.0) && FloatCompare.AreClose(rightGap, 0.0))
		{
			return ParagraphAlignment2.Justify;
		}
		if (leftGap < rightGap && leftGap < centerShift)
		{
			return ParagraphAlignment2.Start;
		}
		if (rightGap < leftGap && rightGap < centerShift && lineCount <= 1)
		{
			return ParagraphAlignment2.End;
		}
		if (centerShift < leftGap && centerShift < rightGap)
		{
			return ParagraphAlignment2.Center;
		}
		return ParagraphAlignment2.Start;
	}

	public void ClearMarginEnd()
	{
		SetMarginEnd(0.0);
	}

	/// <summary>
	/// Each text item with a following item gets spaces covering the gap to it, with a second
	/// argument of 1 under Justify. A line's last text item gets one space, except on the final
	/// line or after overflow.
	/// </summary>
	public void JustifyWords()
	{
		for (int i = 0; i < Items().Count; i++)
		{
			ConfidenceBandSeries line = Items()[i];
			for (int j = 0; j < line.Items().Count; j++)
			{
				OrderedItem item = line.Items()[j];
				if (item.Kind() != MarkerKind.Text)
				{
					continue;
				}
				TextRun5 run = (TextRun5)item;
				if (j < line.Items().Count - 1)
				{
					run.AppendSpaces(line.Items()[j + 1].GetTabs().GetLeft() - run.GetTabs().GetRight(), (GetAlignment() != ParagraphAlignment2.Justify) ? int.MaxValue : 1);
				}
				else if (i != Items().Count - 1 && !IsOverflowed())
				{
					run.AppendSpace();
				}
			}
		}
	}

	public override void RoundValues()
	{
		// Scale keeps two decimals under Multiple and none otherwise, so 1.156 becomes 1.16 or 1.
		// The other values round to whole numbers, and NaN stays NaN.
		SetScale(Math.Round(GetScale(), (GetSpacingRule() == OccurrenceRule.Multiple) ? 2 : 0));
		SetOffsetX(Math.Round(GetOffsetX()));
		SetOffsetY(Math.Round(GetOffsetY()));
		SetJustifyGap(Math.Round(GetJustifyGap()));
		SetMarginStart(Math.Round(GetMarginStart()));
		SetMarginEnd(Math.Round(GetMarginEnd()));
	}

	/// <summary>
	/// NaN counts as nonzero here, so a span whose justify gap was never set cannot merge.
	/// </summary>
	public bool CanMerge(ItemSpan other)
	{
		if (GetJustifyGap() != 0.0 || GetMarginStart() != 0.0)
		{
			return false;
		}
		if (SpacingLayout.HasRoomBetween(other.Items().GetLast(), Items().GetFirst(), other.GetTabs().GetHeight()))
		{
			if (GetAlignment() != other.GetAlignment())
			{
				return false;
			}
			// Spacing rule and scale must match only when both spans hold more than one line.
			if (Items().Count > 1 && other.Items().Count > 1 && (GetSpacingRule() != other.GetSpacingRule() || GetScale() != other.GetScale()))
			{
				return false;
			}
			// Start needs equal OffsetX, End equal OffsetY, Justify both, and Center nothing more.
			switch (GetAlignment())
			{
			case ParagraphAlignment2.Start:
				return GetOffsetX() == other.GetOffsetX();
			case ParagraphAlignment2.End:
				return GetOffsetY() == other.GetOffsetY();
			case ParagraphAlignment2.Justify:
				if (GetOffsetX() == other.GetOffsetX())
				{
					return GetOffsetY() == other.GetOffsetY();
				}
				return false;
			default:
				return true;
			}
		}
		return false;
	}
}

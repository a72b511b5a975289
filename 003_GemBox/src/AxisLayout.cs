/*
 * Lays out and draws a horizontal category-style axis from the host's chart model. GetLayoutInfo
 * builds an AxisContext: it sets the scale from the series' marker counts, then the labels, the
 * label info and the bounds. LayoutElements measures each label and stores totals and maxima in
 * the shared context. ArrangeAxisLabels picks a label angle from those figures, and Render draws
 * the labels, the major and minor ticks and the axis line. ArrangeAxisLabels and Render read
 * Index, the Margin fields, LayoutY and LayoutWidth that LayoutElements writes, so they depend on
 * it having run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;

/// <summary>
/// Works on the AxisContext held as bvuf in the host's ChartModel2 and reads bvug as the crossing
/// value axis.
/// </summary>
internal sealed class AxisLayout : SeriesLabelBase
{
    internal AxisLayout(ChartContext2 context) : base(context)
    {
    }

    internal override ChartElement GetLayoutInfo()
    {
        // When the definition is null the empty context is returned without any scale, labels or
        // bounds.
        var axis = new AxisContext { Definition = ResolveHost().agvu().ptw() };
        if (axis.Definition != null)
        {
            var model = (ChartModel2)(object)ResolveHost().agvv();
            // InitializeScale has to run before PopulateLabels, because generated labels run from
            // the start value plus one up to the end value set here.
            InitializeScale(axis);
            ApplyLabelSettings(axis, model.bvut());
            PopulateLabels(axis);
            BuildLabelInfo(axis, model.bvuv());
            // Bounds are resolved last, once the labels and the label info exist.
            AxisRenderer4.ResolveBounds(axis);
            AxisRenderer4.ResolveMarginBounds(axis);
        }
        return axis;
    }

    internal override void LayoutElements()
    {
        var model = (ChartModel2)(object)ResolveHost().agvv();
        AxisContext axis = model.bvuf;
        if (axis.Definition != null)
        {
            // This measurement is combined with the label totals at the end to set both extents.
            ImageSize labelSize = MeasureLabel(axis);
            ImageSize total = default(ImageSize);
            double maxWidth = 0d;
            double maxHeight = 0d;
            // Labels are measured only when cehv() is true and DrawState holds at least one label
            // set; otherwise all four Margin fields become zero.
            if (axis.Definition.cehv() && axis.DrawState.capy() > 0)
            {
                double endValue = axis.GetEndValue();
                var available = new ImageSize(double.MaxValue, double.MaxValue);
                bool betweenTicks = axis.Definition.cegp();
                LabelSet labels = axis.DrawState[0];
                // Only the first label set is measured. Example: 5 markers with cegp() true give
                // an end value of 4, so count = min(label count, 5).
                int count = Math.Min(labels.abfg(), (int)endValue + (betweenTicks ? 1 : 0));
                if (count > 0)
                {
                    // Only the anzn bound is narrowed, through ComputeOffset; anzp stays
                    // unbounded.
                    available.anzo(SeriesLabelBase.ComputeOffset(ResolveHost(), count, false, out _));
                }
                Action<CellFormat> applyStyle = format =>
                {
                    format.aqub(axis.LabelStyle.ond(axis.LabelFont));
                    // Alignment follows the label angle: Center at 0, Left for a positive angle,
                    // Right for a negative one.
                    format.aqtm(axis.LabelAngle == 0 ? TextAlignment.Center : axis.LabelAngle > 0 ? TextAlignment.Left : TextAlignment.Right);
                };
                // Allows at most one restart, so the loop cannot rewind forever.
                bool restarted = false;
                for (int index = 0; index < count; index++)
                {
                    LabeledValue label = labels[index];
                    if (label != null)
                    {
                        string text = label.GetLabel();
                        ImageSize size;
                        label.Style = cwai(text, available, applyStyle, out size);
                        var block = (object)label.Style?.wtm() as BlockState;
                        // Only blocks with more than one entry are scanned for a detector run.
                        if (block != null && block.EntryCount() > 1)
                        {
                            bool hasDetectedRun = false;
                            for (int i = 0; i < block.EntryCount(); i++)
                            {
                                PageLayout3 entry = block.GetEntry(i);
                                // An entry counts only when apqa and apqb are the same reference
                                // and that object is a CharsetDetector with ddpy set.
                                if (ReferenceEquals(entry.apqa, entry.apqb))
                                {
                                    var detector = (object)entry.apqa as CharsetDetector;
                                    if (detector != null && detector.ddpy != null)
                                    {
                                        hasDetectedRun = true;
                                        break;
                                    }
                                }
                            }
                            if (hasDetectedRun && !restarted)
                            {
                                // A multi-run label whose run carries detector data restarts
                                // measuring once from the first label with unbounded width; index = -1
                                // becomes 0 after the loop increment.
                                restarted = true;
                                axis.Index = 0;
                                total = default(ImageSize);
                                maxWidth = 0d;
                                available = new ImageSize(double.MaxValue, double.MaxValue);
                                index = -1;
                                continue;
                            }
                        }
                        // Index counts labels with a positive anzn; ComputeLabelAngle later
                        // divides the axis span by it.
                        if (size.anzn() > 0d)
                        {
                            axis.Index++;
                        }
                        // With cegp() true, half of the first label's anzn goes to LayoutY and
                        // half of the last label's goes to LayoutWidth. ComputeLabelAngle
                        // subtracts both from the summed anzn.
                        if (index == 0)
                        {
                            if (axis.Definition.cegp())
                            {
                                axis.LayoutY = size.anzn() / 2d;
                            }
                        }
                        else if (index == labels.abfg() - 1 && axis.Definition.cegp())
                        {
                            axis.LayoutWidth = size.anzn() / 2d;
                        }
                        // total keeps the largest anzp, while its anzn (two lines down)
                        // accumulates the sum over all labels.
                        total.anzq(Math.Max(size.anzp(), total.anzp()));
                        // Labels containing that table string add nothing to maxHeight, which
                        // later feeds GetLabelSpacing and the layout height in TruncateLabel.
                        maxHeight = Math.Max(!text.Contains(StringTable.GetLabel(-535622479)) ? size.anzp() : 0d, maxHeight);
                        total.anzo(total.anzn() + size.anzn());
                        maxWidth = Math.Max(maxWidth, size.anzn());
                    }
                }
            }
            // The Margin fields carry measurement aggregates. Example: labels of anzn 30 and 50
            // and anzp 12 and 14 give MarginLeft 80, MarginTop 50, MarginRight 14 and MarginBottom
            // 14, unless a label held the table string.
            axis.MarginLeft = total.anzn();
            axis.MarginTop = maxWidth;
            axis.MarginRight = total.anzp();
            axis.MarginBottom = maxHeight;
            // When LabelInfo.qid.bgnu() is true, the larger of the two measurements is used;
            // otherwise they are added.
            if (axis.LabelInfo != null && axis.LabelInfo.qid.bgnu())
            {
                axis.__n00beed2b3d19a252e868c05d(Math.Max(labelSize.anzp(), total.anzp() + axis.TickLengthX));
            }
            else
            {
                axis.__n00beed2b3d19a252e868c05d(labelSize.anzp() + total.anzp() + axis.TickLengthX);
            }
            // The other extent takes the larger of the separate measurement and the summed label
            // anzn.
            axis.SetExtentY(Math.Max(labelSize.anzn(), total.anzn()));
        }
    }

    public void ArrangeAxisLabels(ClipRegion region)
    {
        AxisContext axis = ((ChartModel2)(object)ResolveHost().agvv()).bvuf;
        // With no definition, or cehv() false, the angle and extents stay as LayoutElements left
        // them.
        if (axis.Definition == null || !axis.Definition.cehv())
        {
            return;
        }
        axis.LabelAngle = ComputeLabelAngle(axis);
        if (axis.LabelAngle != 0)
        {
            // Rotates the box of the widest label (MarginTop by MarginRight) to find the space the
            // slanted labels need.
            ImageSize rotated = dje_z65QCTSTBABL6HJMYPQQJZA8Z8V4A_ejd.GetRotatedBounds(axis.MarginTop, axis.MarginRight, axis.LabelAngle);
            if (axis.LabelInfo != null && axis.LabelInfo.qid.bgnu())
            {
                // Half of MarginRight is added as padding past the rotated anzp.
                axis.__n00beed2b3d19a252e868c05d(Math.Max(axis.LabelInfo.bbak(), rotated.anzp() + axis.MarginRight / 2d));
            }
            else
            {
                axis.__n00beed2b3d19a252e868c05d((axis.LabelInfo != null ? axis.LabelInfo.bbak() : 0d) + rotated.anzp() + axis.MarginRight / 2d);
            }
            // The extent is capped at half of the region's zot().
            if (axis.__nc0b8d37c6f2aec5ff772d7c5() > region.zot() / 2d)
            {
                axis.__n00beed2b3d19a252e868c05d(region.zot() / 2d);
            }
            // With cegp() true, no custom scale and a non-Combo chart, the end paddings become
            // half of the rotated anzn, replacing the values LayoutElements set.
            if (axis.Definition.cegp() && !axis.HasCustomScale())
            {
                if (axis.Definition?.cegv().ptm() != ChartType2.Combo)
                {
                    axis.LayoutY = rotated.anzn() / 2d;
                    axis.LayoutWidth = rotated.anzn() / 2d;
                }
            }
        }
    }

    internal override void Render(DrawingContext2 context)
    {
        AxisContext axis = ((ChartModel2)(object)ResolveHost().agvv()).bvuf;
        AxisContext valueAxis = ((ChartModel2)(object)ResolveHost().agvv()).bvug;
        if (axis.Definition != null && axis.Definition.cehv())
        {
            double endValue = axis.GetEndValue();
            double majorStep = axis.GetMajorStep().GetStep();
            double minorStep = axis.GetMinorStep().GetStep();
            // step is the distance per category unit. Example: a span of 300 and an end value of 4
            // give 75. With an end value of 0 the whole span is used.
            double step = endValue != 0d ? axis.__n8f46ca9a91c880aa6d72f76f() / endValue : axis.__n8f46ca9a91c880aa6d72f76f();
            bool betweenTicks = axis.Definition.cegp();
            // The label count matches LayoutElements: one more than the end value when cegp() is
            // true.
            int labelCount = (int)endValue + (betweenTicks ? 1 : 0);
            double lastLabelX = 0d;
            Vector2 position = GetLabelOrigin(axis, valueAxis, step, betweenTicks);
            if (axis.Definition.ceht().bhmq())
            {
                // Vertical labels get no extra downward shift. Other labels drop by a quarter of
                // MarginRight, plus the tick length when major ticks are drawn.
                if (Math.Abs(axis.LabelAngle) != 90)
                {
                    if (axis.EndOverlap != 0)
                    {
                        position.Y += (float)axis.TickLengthX;
                    }
                    position.Y += (float)(axis.MarginRight / 4d);
                }
                Action<CellFormat> applyStyle = format =>
                {
                    format.aqub(axis.LabelStyle.ond(axis.LabelFont));
                    format.aqtm(axis.LabelAngle == 0 ? TextAlignment.Center : axis.LabelAngle > 0 ? TextAlignment.Left : TextAlignment.Right);
                };
                foreach (LabelSet labels in axis.DrawState)
                {
                    // slot divides the span among the labels that have text; horizontal labels
                    // wider than it are laid out again.
                    double nonEmpty = ((IEnumerable<LabeledValue>)labels).Count(label => label != null && !string.IsNullOrEmpty(label.GetLabel()));
                    double slot = nonEmpty != 0d ? axis.__n8f46ca9a91c880aa6d72f76f() / nonEmpty : axis.__n8f46ca9a91c880aa6d72f76f();
                    for (int i = 0; i < labelCount && i < labels.abfg(); i++)
                    {
                        // When ceid() is true the labels are read in reverse. Example: labelCount
                        // 5 and 5 labels give index 4 for i = 0.
                        int index = !axis.Definition.ceid() ? i : Math.Min(labelCount, labels.abfg()) - i - 1;
                        LabeledValue label = labels[index];
                        Shape shape = label?.Style;
                        if (shape != null)
                        {
                            ImageSize size = dje_z65QCTSTBABL6HJMYPQQJZA8Z8V4A_ejd.MeasureLayout(shape);
                            // Only horizontal labels are re-wrapped; rotated ones are handled by
                            // spacing and TruncateLabel.
                            if (size.anzn() > slot && axis.LabelAngle == 0)
                            {
                                string text = label.GetLabel();
                                var available = new ImageSize(slot, dje_z65QCTSTBABL6HJMYPQQJZA8Z8V4A_ejd.cwab.anzp());
                                label.Style = shape = cwai(text, available, applyStyle, out size);
                            }
                            double spacing = GetLabelSpacing(axis, axis.LabelAngle, false);
                            // A rotated label is skipped when it is closer than spacing to the
                            // last drawn one. position.X still advances for every slot, so the
                            // remaining labels keep their places.
                            if (axis.LabelAngle == 0 || position.X >= lastLabelX + spacing)
                            {
                                TruncateLabel(axis, label, ref shape, ref size);
                                AxisRenderer4.LabelAnchor anchor = axis.LabelAngle == 0 ? AxisRenderer4.LabelAnchor.Center : axis.LabelAngle > 0 ? AxisRenderer4.LabelAnchor.Left : AxisRenderer4.LabelAnchor.Right;
                                double shift = GetLabelShift(axis, valueAxis, size);
                                DrawRotatedLabel(context, shape, axis.LabelAngle, position.X - shift, position.Y, anchor, AxisRenderer4.LabelAnchor.Center, null, null);
                                lastLabelX = position.X;
                            }
                        }
                        position.X += (float)step;
                    }
                }
            }
            float majorStart = 0f;
            float majorEnd = 0f;
            float minorStart = 0f;
            float minorEnd = 0f;
            ComputeLabelOffsets(axis, true, ref majorStart, ref majorEnd, ref minorStart, ref minorEnd);
            var line = new Vector2[2];
            // Major tick positions are recorded with a three-decimal comparer, so the minor pass
            // skips positions that agree with a major tick to three decimals.
            var drawn = new Dictionary<double, double>(RoundedDoubleComparer.Instance);
            if (axis.EndOverlap != 0)
            {
                position.X = (float)axis.__n7fde14e6bc13069f581f134e();
                // Draws endValue / majorStep + 1 ticks. Example: an end value of 4 and a step of 1
                // give 5 major ticks. With a minor step of 0.5 the minor pass visits 9 positions,
                // and only the 4 between majors are drawn.
                for (int last = (int)(endValue / majorStep), j = 0; j <= last; j++)
                {
                    if (!axis.ScaleBounds.clek())
                    {
                        line[0].X = position.X;
                        line[0].Y = majorStart;
                        line[1].X = line[0].X;
                        line[1].Y = majorEnd;
                        context.DrawLine(axis.ScaleBounds, line[0], line[1]);
                    }
                    // Positions are recorded even when clek() suppresses drawing, so minor ticks
                    // are still skipped there.
                    drawn[(double)position.X] = (double)position.X;
                    position.X += (float)(majorStep * step);
                }
            }
            if (axis.StartOverlap != 0)
            {
                position.X = (float)axis.__n7fde14e6bc13069f581f134e();
                for (int last = (int)(endValue / minorStep), j = 0; j <= last; j++)
                {
                    if (!drawn.ContainsKey((double)position.X) && !axis.ScaleBounds.clek())
                    {
                        line[0].X = position.X;
                        line[0].Y = minorStart;
                        line[1].X = line[0].X;
                        line[1].Y = minorEnd;
                        context.DrawLine(axis.ScaleBounds, line[0], line[1]);
                    }
                    position.X += (float)(minorStep * step);
                }
            }
            // The crossing value ceib() is clamped into the value axis range. If it reaches the
            // end value, or cehz() is Maximum, the axis line is not drawn here.
            bool crossesAtMaximum = Math.Max(valueAxis.GetStartValue(), Math.Min(axis.Definition.ceib(), valueAxis.GetEndValue())) >= valueAxis.GetEndValue() || axis.Definition.cehz() == AxisBoundKind.Maximum;
            if (!axis.ScaleBounds.clek() && !crossesAtMaximum && !valueAxis.Definition.ceid())
            {
                line[0].X = (float)axis.__n7fde14e6bc13069f581f134e();
                line[0].Y = (float)axis.__n3e0d2b46ee5544d0a1c75fee();
                line[1].X = (float)(axis.__n7fde14e6bc13069f581f134e() + axis.__n8f46ca9a91c880aa6d72f76f());
                line[1].Y = (float)axis.__n3e0d2b46ee5544d0a1c75fee();
                // With major ticks on, the line is extended by half of clej() at each end so it
                // covers the outer ticks.
                if (axis.EndOverlap != 0)
                {
                    line[0].X -= (float)axis.ScaleBounds.clej() / 2f;
                    line[1].X += (float)axis.ScaleBounds.clej() / 2f;
                }
                context.DrawLine(axis.ScaleBounds, line[0], line[1]);
            }
        }
        // PlaceLabel runs even when the definition is null or cehv() is false.
        PlaceLabel(context, axis, valueAxis);
    }

    private void TruncateLabel(AxisContext axis, LabeledValue label, ref Shape shape, ref ImageSize size)
    {
        // Only steep labels (at least 45 degrees) with non-empty text are shortened.
        if (Math.Abs(axis.LabelAngle) < 45 || label.GetLabel().Length == 0)
        {
            return;
        }
        string truncated = null;
        if (label.GetLabel().Contains(StringTable.GetLabel(-535622479)))
        {
            // Text from that table string onward is replaced by a second table string.
            truncated = label.GetLabel().Substring(0, label.GetLabel().IndexOf(StringTable.GetLabel(-535622479))) + StringTable.GetLabel(-535806062);
        }
        else if (size.anzn() > axis.__nc0b8d37c6f2aec5ff772d7c5())
        {
            double margin = 16d;
            // A 16-unit tolerance applies unless the label is vertical. Example: an extent of 100
            // and a label anzn of 200 over 40 characters gives 5 per character, so (100 - 16) / 5
            // keeps 16 characters.
            if (Math.Abs(axis.LabelAngle) == 90 || size.anzn() > axis.__nc0b8d37c6f2aec5ff772d7c5() + margin)
            {
                int length = (int)((axis.__nc0b8d37c6f2aec5ff772d7c5() - margin) / (size.anzn() / label.GetLabel().Length));
                if (length > 0)
                {
                    truncated = label.GetLabel().Substring(0, length) + StringTable.GetLabel(-535806062);
                }
            }
        }
        if (!string.IsNullOrEmpty(truncated))
        {
            // The shortened text is laid out again, with its height limited to MarginBottom.
            var available = new ImageSize(dje_z65QCTSTBABL6HJMYPQQJZA8Z8V4A_ejd.cwab.anzn(), axis.MarginBottom);
            label.Style = shape = cwai(truncated, available, format =>
            {
                format.aqub(axis.LabelStyle.ond(axis.LabelFont));
                format.aqtm(axis.LabelAngle > 0 ? TextAlignment.Left : TextAlignment.Right);
            }, out size);
        }
    }

    /// <summary>
    /// A nonzero angle from the definition wins. Otherwise the angle is -45 or -90 when the widest
    /// label exceeds the per-label share of the span, -45 when the summed anzn less the end
    /// paddings exceeds the span, and 0 otherwise. Example: span 300 and Index 6 give a share of
    /// 50. A widest label of 60 with a compact -45 spacing of about 14.75 (MarginBottom 14, cegp()
    /// false) returns -45.
    /// </summary>
    private static int ComputeLabelAngle(AxisContext axis)
    {
        if (axis.Definition.ceht().bhmo() != 0)
        {
            return axis.Definition.ceht().bhmo();
        }
        if (axis.Index > 0 && axis.MarginTop > axis.__n8f46ca9a91c880aa6d72f76f() / axis.Index)
        {
            if (GetLabelSpacing(axis, -45, true) < axis.__n8f46ca9a91c880aa6d72f76f() / axis.Index)
            {
                return -45;
            }
            return -90;
        }
        if (axis.__n8f46ca9a91c880aa6d72f76f() < axis.MarginLeft - (axis.LayoutY + axis.LayoutWidth))
        {
            return -45;
        }
        return 0;
    }

    /// <summary>
    /// At angle 0 the spacing is the widest label's anzn. Otherwise it is MarginBottom times (1 +
    /// cos(angle) / 2). Compact mode with cegp() false subtracts 0.3 MarginBottom, so MarginBottom
    /// 14 at 45 degrees gives about 18.95, or 14.75 when compact.
    /// </summary>
    private static double GetLabelSpacing(AxisContext axis, int angle, bool compact)
    {
        if (angle == 0)
        {
            return axis.MarginTop;
        }
        double radians = Math.Abs(angle) * Math.PI / 180d;
        double spacing = axis.MarginBottom + axis.MarginBottom * Math.Cos(radians) / 2d;
        if (compact && !axis.Definition.cegp())
        {
            spacing -= axis.MarginBottom * 0.3;
        }
        return spacing;
    }

    /// <summary>
    /// Returns how far left of its slot position a label is drawn: half its anzn when horizontal, 0
    /// or the full anzn for positive or negative angles. When the value axis has ceid() true and
    /// the label is not vertical, the result is based on spacing instead.
    /// </summary>
    private static double GetLabelShift(AxisContext axis, AxisContext valueAxis, ImageSize size)
    {
        if (axis.LabelAngle == 0)
        {
            return size.anzn() / 2d;
        }
        if (!valueAxis.Definition.ceid() || Math.Abs(axis.LabelAngle) == 90)
        {
            if (axis.LabelAngle >= 0)
            {
                return 0d;
            }
            return size.anzn();
        }
        double spacing = GetLabelSpacing(axis, axis.LabelAngle, false);
        if (axis.LabelAngle <= 0)
        {
            return spacing;
        }
        return size.anzn() - spacing;
    }

    /// <summary>
    /// Without cegp(), labels start half a step in, so they sit between ticks. The y value moves by
    /// LabelInfo.bbak() when the value axis has ceid() true.
    /// </summary>
    private static Vector2 GetLabelOrigin(AxisContext axis, AxisContext valueAxis, double step, bool betweenTicks)
    {
        double y = axis.__n3e0d2b46ee5544d0a1c75fee();
        if (valueAxis.Definition.ceid())
        {
            y += axis.LabelInfo.bbak();
        }
        return PointFactory.bpiv(axis.__n7fde14e6bc13069f581f134e() + (betweenTicks ? 0d : step / 2d), y);
    }

    private static void InitializeScale(AxisContext axis)
    {
        SeriesCollection series = axis.Definition.cegv().pua();
        int maxCount = 0;
        foreach (SeriesState state in series)
        {
            maxCount = Math.Max(maxCount, state.GetMarkerCount());
        }
        axis.SetStartValue(0d);
        // End value = largest marker count, less one when cegp() is true and the count exceeds 1.
        // Example: 5 markers give 4 or 5, and 1 marker gives 1.
        axis.SetEndValue(maxCount - (!axis.Definition.cegp() || maxCount <= 1 ? 0 : 1));
        // NaN steps from the definition fall back to a major step of 1 and a minor step of 0.5.
        axis.SetMajorStep(new dje_zJ4PW47SENJA7K7AQ7AC5PEGSD92RXG84BS_ejd(!double.IsNaN(axis.Definition.cehd()) ? axis.Definition.cehd() : 1d));
        axis.SetMinorStep(new dje_zJ4PW47SENJA7K7AQ7AC5PEGSD92RXG84BS_ejd(!double.IsNaN(axis.Definition.cehh()) ? axis.Definition.cehh() : 0.5));
        axis.TickLengthX = 2.9;
        axis.TickLengthY = 2.4;
    }

    private static void PopulateLabels(AxisContext axis)
    {
        // Labels from the definition are used when pub() returns any; otherwise one label set is
        // generated.
        axis.DrawState = axis.Definition.cegv().pub();
        if (axis.DrawState == null)
        {
            axis.DrawState = new ValueSeries(axis.Definition.cegv());
            LabelSet labels = axis.DrawState.AddValue(null);
            ILabelFormatter formatter = axis.Definition.cegv().pti();
            // Generates one label per unit from start + 1 to the end value. Example: 0 to 4 gives
            // labels for 1, 2, 3 and 4.
            for (double value = axis.GetStartValue() + 1d; value <= axis.GetEndValue(); value++)
            {
                labels.abfj(formatter.__n53b6659b15f1c7e17255cd76(value, axis.LabelText, axis.HasCustomScale()));
            }
        }
    }

    /// <summary>
    /// Treats doubles as equal when they match after rounding to three decimals. The hash rounds
    /// the same way, so equal values always share a bucket.
    /// </summary>
    private sealed class RoundedDoubleComparer : IEqualityComparer<double>
    {
        public static readonly RoundedDoubleComparer Instance = new RoundedDoubleComparer();

        public bool Equals(double x, double y)
        {
            return Math.Round(x, 3) == Math.Round(y, 3);
        }

        public int GetHashCode(double value)
        {
            return Math.Round(value, 3).GetHashCode();
        }
    }
}

/*
 * Lays out and draws a vertical value axis for a bar-style chart. IsReversed picks the secondary
 * or primary axis, and the value range comes only from the series whose IsInverted matches.
 * CreateLabelLayout builds a new AxisContext with that range and with the label, title and bound
 * settings. DrawLabels measures the chart model's axis from its rotated tick labels and stores
 * LayoutX, the extents, Shape and LabelSize on it. DrawAxis then reads Shape and LayoutX to place
 * grid lines, ticks, labels and the axis line.
 */
using System;
using System.Linq;

internal class AxisRenderer : BarPlotter
{
    /// <summary>
    /// Gates only the axis line at the end of DrawAxis; labels, ticks and grid lines are drawn
    /// whatever its value.
    /// </summary>
    bool showLabels = true;

    internal AxisRenderer(ChartContext2 context)
        : base(context)
    {
    }

    internal bool GetShowLabels()
    {
        return showLabels;
    }

    internal void SetShowLabels(bool value)
    {
        showLabels = value;
    }

    /// <summary>
    /// Decides whether the axis sits on the far side of the plot, from the crossing axis's reverse
    /// order and where the value axis crosses; DrawAxis uses the result for the label X and the
    /// axis line X.
    /// </summary>
    protected override bool IsAxisOnOppositeSide()
    {
        ChartModel2 chart = (ChartModel2)ResolveHost().GetModel();
        AxisContext axis = !IsReversed() ? chart.PrimaryAxis : chart.SecondaryAxis;
        AxisContext oppositeAxis = IsReversed() ? chart.PrimaryAxis : chart.SecondaryAxis;
        AxisContext crossingAxis = chart.CrossAxis;
        if (IsReversed())
        {
            // In the reversed case the test reads the primary axis and uses equality, so it is
            // true when the reverse order and crossing at Maximum are both true or both false.
            return crossingAxis.Definition.GetReverseOrder() == (oppositeAxis.Definition.GetCrossesAt() == AxisBoundKind.Maximum);
        }
        else
        {
            // Since == binds tighter than ^, this is reverse order XOR crossing at Maximum: a
            // non-reversed crossing axis with the axis at Maximum gives true, and if the crossing
            // axis is also reversed the result is false.
            return crossingAxis.Definition.GetReverseOrder() ^ axis.Definition.GetCrossesAt() == AxisBoundKind.Maximum;
        }
    }

    internal override ChartElement CreateLabelLayout()
    {
        AxisContext axVersion = new AxisContext();
        axVersion.Definition = !IsReversed() ? ResolveHost().GetChart().GetPrimaryAxis() : ResolveHost().GetChart().GetSecondaryAxis();
        AxisContext CreateAxisDataSource = axVersion;
        ApplyValueRange(CreateAxisDataSource);
        // With no axis definition, only the value range and tick lengths are applied, and the
        // context is still returned.
        if (CreateAxisDataSource.Definition != null)
        {
            ChartModel2 chart = (ChartModel2)ResolveHost().GetModel();
            ApplyLabelSettings(CreateAxisDataSource, chart.GetTickLabelSettings());
            BuildLabelInfo(CreateAxisDataSource, chart.GetTitleSettings());
            AxisRenderer4.ResolveBounds(CreateAxisDataSource);
            AxisRenderer4.ResolveMarginBounds(CreateAxisDataSource);
        }
        return CreateAxisDataSource;
    }

    /// <summary>
    /// Sizes the axis from its labels: rotated label widths are summed and the tallest rotated
    /// height is kept, then the title size from MeasureLabel is combined in.
    /// </summary>
    internal override void DrawLabels()
    {
        ChartModel2 chart = (ChartModel2)ResolveHost().GetModel();
        AxisContext axis = !IsReversed() ? chart.PrimaryAxis : chart.SecondaryAxis;
        if (axis.Definition != null)
        {
            ImageSize dimension = MeasureLabel(axis);
            // After the loop, labelsSize holds only the last label's unrotated size, which becomes
            // LabelSize; with no positions it stays default.
            ImageSize labelsSize = default(ImageSize);
            ImageSize size = default(ImageSize);
            if (axis.Definition.IsVisible())
            {
                double min = axis.GetStartValue();
                double max = axis.GetEndValue();
                ILabelFormatter labelFormat = axis.Definition.GetNumberFormat().GetFormatter();
                float rotationAngle = PointFactory.NormalizeAngle((float)axis.LabelAngle);
                System.Numerics.Matrix3x2 rotation = PointFactory.CreateRotation(rotationAngle, 0f, 0f);
                string text;
                foreach (double pos in axis.GetMajorStep().EnumeratePositions(min, max, 0))
                {
                    text = labelFormat.Format(axis.GetMajorStep().GetLabelValue(pos),
                        axis.LabelText, axis.HasCustomScale());
                    CreateTextShape(text, axis.LabelStyle, out labelsSize);
                    ImageSize rotatedSize;
                    // Right angles need no transform: 0 and 180 keep the size and 90 and 270 swap
                    // width and height; any other angle takes the bounding box of the rotated
                    // rectangle.
                    if (rotationAngle == 0 || rotationAngle == 180)
                    {
                        rotatedSize = labelsSize;
                    }
                    else if (rotationAngle == 90 || rotationAngle == 270)
                    {
                        rotatedSize = new ImageSize(labelsSize.GetHeight(), labelsSize.GetWidth());
                    }
                    else
                    {
                        ClipRegion vsize = ClipRegion.Transform(new ClipRegion(labelsSize), rotation);
                        rotatedSize = vsize.GetSize();
                    }
                    size.SetWidth(size.GetWidth() + rotatedSize.GetWidth());
                    if (rotatedSize.GetHeight() > size.GetHeight())
                    {
                        size.SetHeight(rotatedSize.GetHeight());
                    }
                }
                // LayoutX keeps the label height plus 1.5, then the tick margin is added; with
                // TickLengthX at 2.9 that margin is 2.9 × 1.5 + 4 = 8.35.
                size.SetHeight(size.GetHeight() + 1.5);
                axis.LayoutX = size.GetHeight();
                size.SetHeight(size.GetHeight() + ((axis.TickLengthX * 1.5) + 4d));
            }
            // A hidden axis leaves size at zero, so the extents come from the title measurement
            // alone.
            axis.SetExtentX(Math.Max(size.GetWidth(), dimension.GetWidth()));
            // An overlay or manually placed title shares space with the labels, so the larger
            // height is used; otherwise the title is stacked and the heights add.
            if (axis.LabelInfo != null && (axis.LabelInfo.Settings.IsOverlay() || axis.LabelInfo.Settings.ManualLayout != null))
            {
                axis.SetExtentY(Math.Max(size.GetHeight(), dimension.GetHeight()));
            }
            else
            {
                axis.SetExtentY(size.GetHeight() + dimension.GetHeight());
            }
            axis.Shape = axis.GetBounds();
            // The shape is moved down by half the label font's line height.
            axis.Shape.SetY(axis.Shape.GetY() + (axis.LabelStyle.ResolveFont(ResolveHost().GetScaleFactor()).
                GetLineHeight(DefaultFontFamily, out _) / 2d));
            axis.LabelSize = labelsSize;
        }
    }

    internal override void DrawAxis(DrawingContext2 context)
    {
        ChartModel2 chart = (ChartModel2)ResolveHost().GetModel();
        AxisContext axis = !IsReversed() ? chart.PrimaryAxis : chart.SecondaryAxis;
        if (axis.Definition.IsVisible())
        {
            double max, min;

            float xValue;
            float yValue;
            float left = 0f;
            float right = 0f, top = 0f, bottom = 0f;
            double gridLinesCount = axis.GetMinorStep().GetValue();
            min = axis.GetStartValue();
            max = axis.GetEndValue();

            // Maps value points into the axis shape: the span max − min is scaled to the shape
            // height and Y is negated, with the shape's left and Y as the final offset.
            System.Numerics.Matrix3x2 matrix = System.Numerics.Matrix3x2.Identity;
            MatrixOps.PreTranslate(ref matrix, -axis.Shape.GetLeft(), max);
            MatrixOps.PreScale(ref matrix, 1, axis.Shape.GetHeight() / (max - min));
            MatrixOps.PostScale(ref matrix, 1, -1);
            MatrixOps.PostTranslate(ref matrix, axis.Shape.GetLeft(), axis.Shape.GetY());
            float rotationAngle = (float)axis.LabelAngle;

            ComputeLabelOffsets(axis, false, ref left, ref right, ref top, ref bottom);

            ImageSize size;
            float radians;
            System.Numerics.Vector2[] pArray = new System.Numerics.Vector2[2];

            //GridLines
            if (axis.StartOverlap != 0 && !axis.OuterEdge.IsEmpty())
            {
                // The small tolerance keeps the last grid line at max when repeated addition of
                // the minor step overshoots it slightly.
                for (double value = min; value <= (max + 0.000001); value += gridLinesCount)
                {
                    yValue = (float)value;
                    pArray[0].X = top;
                    pArray[0].Y = yValue;
                    pArray[1].X = bottom;
                    pArray[1].Y = yValue;
                    MatrixOps.Transform(matrix, pArray);
                    context.DrawLine(axis.OuterEdge, pArray[0], pArray[1]);
                }
            }

            //AxisLabels

            ILabelFormatter labelFormat = axis.Definition.GetNumberFormat().GetFormatter();
            // Same tick margin that DrawLabels adds to the axis height.
            double labelsMargin = (axis.TickLengthX * 1.5) + 4d;
            foreach (double x in axis.GetMajorStep().EnumeratePositions(min, max, 0))
            {
                // With reverse order, the label text comes from min plus max minus the position while the
                // drawn position stays unchanged.
                double position = !axis.Definition.GetReverseOrder() ? x : min + max - x;
                xValue = (float)x;
                string labelText = labelFormat.Format(axis.GetMajorStep().GetLabelValue(position),
                    axis.LabelText, axis.HasCustomScale(), out _);
                //Draw Ticks
                if (axis.EndOverlap != 0 && !axis.InnerEdge.IsEmpty())
                {
                    pArray[0].X = left;
                    pArray[0].Y = xValue;
                    pArray[1].X = right;
                    pArray[1].Y = xValue;
                    MatrixOps.Transform(matrix, pArray);
                    context.DrawLine(axis.InnerEdge, pArray[0], pArray[1]);
                }

                Shape labelShape = CreateTextShape(labelText, axis.LabelStyle.WithBrush(axis.LabelFont), out size);
                if (labelShape != null && axis.Definition.GetTickLabelPosition().IsShown() && (axis.LabelFont != Brush3.
                    EmptyColor))
                {
                    radians = PointFactory.NormalizeAngle(rotationAngle);
                    System.Numerics.Vector2 vector = new System.Numerics.Vector2();
                    bool isOpposite = IsAxisOnOppositeSide();
                    // Off-specific crossings on the opposite side place labels at LayoutX from the
                    // right edge; otherwise they go left of the right edge by label height plus
                    // the tick margin.
                    vector.X = (float)((!(axis.Definition.GetCrossesAt() == AxisBoundKind.Specific) & isOpposite) ?
                        axis.Shape.GetRight() - axis.LayoutX : axis.Shape.GetRight() - size.GetHeight() - labelsMargin);
                    if (isOpposite && axis.LabelInfo != null && axis.LabelInfo.Settings.ManualLayout == null)
                    {
                        // An automatic title on the opposite side pushes the labels further left
                        // by its extent.
                        vector.X -= (float)axis.LabelInfo.GetExtent();
                    }
                    vector.Y = xValue;
                    vector = MatrixOps.Transform(matrix, vector);
                    vector.Y -= (float)size.GetWidth() / 2f;
                    // Angles that are multiples of 90 are centered horizontally; other angles
                    // anchor on the left.
                    LabelAnchor hoValue = radians % 90f == 0f
                        ? LabelAnchor.Center
                        : LabelAnchor.Left;
                    DrawRotatedLabel(context, labelShape, radians, vector.X, vector.Y, hoValue, LabelAnchor.Center, null, null);
                }
            }

            if (!axis.ScaleBounds.IsEmpty() && GetShowLabels())
            {
                // The axis line runs along the shape's left edge on the opposite side, else along
                // its right edge, from min to max.
                pArray[0].X = pArray[1].X = (float)(axis.Shape.GetLeft() + (IsAxisOnOppositeSide() ? 0d :
                    axis.Shape.GetWidth()));
                pArray[0].Y = (float)min;
                pArray[1].Y = (float)max;

                MatrixOps.Transform(matrix, pArray);

                // After transforming, the min end's Y grows and the max end's Y shrinks by half
                // the line thickness.
                if (axis.EndOverlap != 0)
                {
                    pArray[1].Y -= (float)axis.ScaleBounds.GetThickness() / 2f;
                    pArray[0].Y += (float)axis.ScaleBounds.GetThickness() / 2f;
                }

                context.DrawLine(axis.ScaleBounds, pArray[0], pArray[1]);
            }
        }

        // Runs even when the axis is not visible.
        PlaceLabelDefault(context, axis);
    }

    /// <summary>
    /// Tick lengths are fixed after the range layout; TickLengthX feeds the label margins in
    /// DrawLabels and DrawAxis.
    /// </summary>
    void ApplyValueRange(AxisContext axis)
    {
        double min, max;
        ComputeValueRange(axis, out min, out max);
        LayoutRange(axis, min, max);
        axis.TickLengthX = 2.9;
        axis.TickLengthY = 2.4;
    }

    /// <summary>
    /// Scans point index by index across the matching series; with no series or no values, min
    /// stays double.MaxValue and max double.MinValue.
    /// </summary>
    protected virtual void ComputeValueRange(AxisContext axis, out double min, out double max)
    {
        min = double.MaxValue;
        max = double.MinValue;

        // relSeries is a deferred query, so Any, Max and every foreach pass rerun the filter.
        var relSeries = ResolveHost().GetChart().GetSeries().Where(x => IsReversed() == x.IsInverted());
        int nuOfPoints = relSeries.Any() ? relSeries.Max(x => x.GetMarkers().GetCount()) : 0;

        for (int i = 0; i < nuOfPoints; i++)
        {
            double? subTotal = null;
            foreach (var series in relSeries)
            {
                if (i >= series.GetMarkers().GetCount())
                {
                    continue;
                }

                DataPoint2 value = series.GetMarkers()[i];
                if (!double.IsNaN(value.GetValue()))
                {
                    min = Math.Min(min, value.GetValue());
                    max = Math.Max(max, value.GetValue());
                    // Only ColumnStacked2D series add to the per-index subtotal; e.g. values 3 and
                    // 4 at one index give 7, which raises max, while min only sees single values.
                    if (series.GetStyle() == ChartType2.ColumnStacked2D)
                    {
                        if (subTotal.HasValue)
                        {
                            subTotal = subTotal + value.GetValue();
                        }
                        else
                        {
                            subTotal = value.GetValue();
                        }
                    }
                }
            }

            // With a null subtotal, the lifted comparison is false, so max is left alone.
            if (max < subTotal && subTotal.HasValue)
            {
                max = subTotal.Value;
            }
        }
    }
}

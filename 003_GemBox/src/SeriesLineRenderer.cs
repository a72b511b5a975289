/// <summary>
/// Fills the area under each chart series, clipped to the plot area. For each series, Draw builds a
/// polygon from a baseline start point, the data points and a baseline end point. FillArea then
/// maps that polygon through the primary or secondary transform and fills it. Empty values may
/// split a series into several polygons, and the horizontal flag takes x from the data row's
/// numbers instead of the point index.
/// </summary>
internal sealed class SeriesLineRenderer : SeriesRendererBase {
    private readonly bool horizontal;

    internal SeriesLineRenderer(ChartContext2 series,
        bool horizontal) : base(series) {
        this.horizontal = horizontal;
    }

    internal override void Draw(DrawingContext2 con) {
        var model = (ChartModel2) GetChartContext().GetModel();

        ClipRegion clip = model.PlotArea.GetClipRegion();

        // Returning before Push keeps the Push/Pop pair balanced.
        if (clip.IsEmpty())
            return;

        con.Push();
        con.IntersectClip(clip);

        System.Collections.Generic.List<System.Numerics.Vector2> points;

        double y;
        double offset;
        int seriesIndex;
        double x;
        int count;
        AxisContext valueAxis, categoryAxis;
        int pointIndex;
        System.Numerics.Matrix3x2 transform;

        // Categories between tick marks are centered with a half-unit shift, e.g. index 2 sits at
        // x 2.5.
        offset = model.CategoryAxis.Definition.IsOnTickMarks() ? 0d : 0.5;
        points = new System.Collections.Generic.List<System.Numerics.Vector2>();

        for (seriesIndex = 0; seriesIndex < model.Series.Length; seriesIndex += 1) {
            SolverContext series = model.Series[seriesIndex];
            int rowIndex = series.Config.GetIndex();
            count = series.Config.GetValues().GetCount();
            categoryAxis = model.CategoryAxis;
            valueAxis = model.ValueAxis;
            transform = (series.Config.IsSecondary() ?
                model.PlotArea.SecondaryTransform : model.PlotArea.PrimaryTransform);

            // The start point and the end point share one baseline, so the polygon closes along
            // it.
            points.Add(GetStartPoint(model, model.Series[seriesIndex], offset, out double baseline));
            for (pointIndex = 0; pointIndex < count; pointIndex += 1) {
                if (horizontal)
                    x = model.Chart.GetData().FindRow(rowIndex).GetCell(pointIndex).GetNumber() + offset;
                else
                    x = pointIndex + offset;

                // A reversed category axis reads values back to front: with 5 values, point 0
                // takes value 4.
                int idx = !categoryAxis.Definition.IsReversed() ?
                    pointIndex : count - pointIndex - 1;
                y = model.Series[seriesIndex].Config.GetValues()[idx].GetValue();

                if (double.IsNaN(y)) {
                    // A missing value falls to 0, or to the axis end when the value axis is
                    // reversed, before the empty-value mode decides what happens.
                    y = !valueAxis.Definition.IsReversed() ? 0d : valueAxis.GetEndValue();

                    switch (model.Chart.GetEmptyValueMode()) {
                    case EmptyValueMode.Span:
                        continue;

                    case EmptyValueMode.Zero:
                        points.Add(PointFactory.Create(x, y));
                        continue;

                    case EmptyValueMode.Gap:
                        // If x is also missing, the missing point is placed one unit after the
                        // last collected point.
                        if (double.IsNaN(x) &&
                            points.Count > 0) {
                            x = System.Linq.Enumerable.Last<System.Numerics.Vector2>(points).X + 1f;
                        }

                        // Gap closes the current polygon one unit before the missing point, fills
                        // it and starts the next one unit after it; the new polygon has no start
                        // baseline point.
                        points.Add(PointFactory.Create(x - 1d, y));

                        FillArea(con, transform, points, series);

                        points.Clear();
                        points.Add(PointFactory.Create(x + 1d, y));
                        continue;

                    default:
                        continue;
                    }
                }

                // Points with a missing x are dropped; on a reversed value axis y is mirrored,
                // e.g. an end of 100 and a y of 30 give 70.
                if (!double.IsNaN(x)) {
                    if (valueAxis.Definition.IsReversed()) {
                        y = valueAxis.GetEndValue() - y;
                    }

                    points.Add(PointFactory.Create(x, y));
                }
            }

            points.Add(GetEndPoint(model, model.Series[seriesIndex], offset, baseline));
            FillArea(con, transform, points, series);
            points.Clear();
        }

        con.Pop();
    }

    private static void FillArea(DrawingContext2 con, System.Numerics.Matrix3x2 transform,
        System.Collections.Generic.List<System.Numerics.Vector2> points, SolverContext series) {
        System.Numerics.Vector2[] renderPoints;

        // Polygons with fewer than four points are skipped, e.g. a start point, one data point and
        // an end point make three. ToArray copies the points, so transforming them leaves the
        // caller's list as is.
        if (points.Count < 4)
            return;

        renderPoints = points.ToArray();
        MatrixOps.Transform(in transform, renderPoints);
        con.FillPolygon(series.Dimensions, series.Tolerances,
            renderPoints, FillRule3.Nonzero);
    }

    private System.Numerics.Vector2 GetStartPoint(ChartModel2 model,
        SolverContext series, double offset, out double baseline) {
        double position;

        if (!horizontal)
            position = offset;
        else
            position = model.Chart.GetData().FindRow(series.Config.GetIndex()).GetCell(0).GetNumber() + offset;

        baseline = 0d;

        if (!series.Config.IsSecondary()) {
            AxisContext valueAxis, categoryAxis, crossAxis;
            double crossValue;
            bool reflected, is_max;

            categoryAxis = model.CategoryAxis;
            valueAxis = model.ValueAxis;

            crossAxis = model.Chart.GetChartType() == ChartType2.Combo ?
                valueAxis : categoryAxis;

            // The cross value is clamped into the value axis range, e.g. a start of 0, an end of
            // 100 and a cross of 150 give 100.
            crossValue = System.Math.Max(valueAxis.GetStartValue(),
                System.Math.Min(crossAxis.Definition.GetCrossValue(),
                    valueAxis.GetEndValue()));
            reflected = crossValue > valueAxis.GetStartValue() &&
                crossValue < valueAxis.GetEndValue() &&
                crossAxis.Definition.GetCrossKind() ==
                    AxisBoundKind.Specific;
            is_max = crossValue >= valueAxis.GetEndValue() ||
                crossAxis.Definition.GetCrossKind() ==
                    AxisBoundKind.Maximum;
            // The baseline is the cross value when it lies strictly inside the range with a
            // Specific kind (a cross of 40 gives 40). Otherwise it is the axis end when crossing
            // at the maximum or when the value axis is reversed, and 0 in all other cases.
            // Secondary series keep a baseline of 0.
            baseline = reflected ? crossValue :
                is_max || valueAxis.Definition.IsReversed() ?
                    valueAxis.GetEndValue() : 0d;
        }

        return PointFactory.Create(position, baseline);
    }

    private System.Numerics.Vector2 GetEndPoint(ChartModel2 model,
        SolverContext series, double offset, double baseline) {
        double position;

        if (!horizontal) {
            // Without horizontal this is the last index (a count of 3 gives 2); otherwise it is
            // the last cell of the data row; offset is added in both cases.
            position = series.Config.GetValues().GetCount() - 1;
        } else {
            ValueSeries.ValueCursor
                row = model.Chart.GetData().FindRow(series.Config.GetIndex());

            position = row.GetCell(row.Count - 1).GetNumber();
        }

        return PointFactory.Create(position + offset, baseline);
    }
}

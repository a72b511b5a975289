/// <summary>
/// Builds, lays out and draws a pie-style chart in three passes that share one ChartModel2 kept on
/// the host context. GetLayoutInfo creates the model, per-series solvers and child layouts, and
/// must run before LayoutElements, which reads the model back from the host. LayoutElements
/// positions the title and parent layout, squares and centres the plot area, then lays out slices
/// and data labels and shrinks the plot if outside labels overflow. Render paints the parts in a
/// fixed back-to-front order.
/// </summary>
internal sealed class ChartModelBuilder : LabelLayoutBase
{
    internal ChartModelBuilder(ChartContext2 context) : base(context)
    {
    }

    internal override ChartElement GetLayoutInfo()
    {
        // The model is registered on the host first, so every later step, including
        // LayoutElements, fetches it through GetModel.
        ChartModel2 model = new ChartModel2(ResolveHost()) { Chart = ResolveHost().GetChart() };
        ResolveHost().SetModel(model);
        BuildSeries(model);
        model.Label = CreateLabel(model);
        model.TitleLayout = (ChartAreaLayout)(object)new ChartTitleRenderer(ResolveHost()).GetLayoutInfo();
        model.PlotArea = (ChartAxes2)(object)new PieSliceLayer(ResolveHost()).GetLayoutInfo();
        // Run only for its effect; its layout result is not stored on the model.
        new ChartDataLabels2(ResolveHost()).GetLayoutInfo();
        return model;
    }

    internal override void LayoutElements()
    {
        ChartModel2 model = (ChartModel2)(object)ResolveHost().GetModel();
        // ClipRegion is a value type, so halving this copy's height changes only the area handed
        // to ParentLayout; the plot area is read from the host again afterwards.
        ClipRegion titleArea = ResolveHost().GetArea();
        titleArea.SetHeight(titleArea.GetHeight() / 2d);
        new ParentLayout(ResolveHost(), null, titleArea).LayoutElements();
        new ChartTitleRenderer(ResolveHost()).LayoutElements();
        ClipRegion plotArea = ResolveHost().GetArea();
        // The label and then the title layout each take their share of the plot area, and what
        // remains is used for the plot.
        plotArea = LayoutLabel(model.Label, plotArea);
        plotArea = LayoutAxisLabel(model.TitleLayout, plotArea);
        if (model.PlotArea.Settings.ManualLayout != null)
        {
            // A manual layout is resolved against the full host area, not the area left after the
            // label and title.
            model.PlotArea.ApplyManualLayout(model.PlotArea.Settings.ManualLayout, ResolveHost().GetArea(), null, null);
        }
        else
        {
            model.PlotArea.SetBounds(plotArea);
            // Makes the plot a square 12 units smaller than the shorter side, centred in the free
            // area. Example: 400 by 300 gives size 288, with X moved by 56 and Y by 6.
            double size = System.Math.Min(plotArea.GetWidth(), plotArea.GetHeight()) - 12d;
            ChartAxes2 horizontal = model.PlotArea;
            horizontal.SetX(horizontal.GetX() + (plotArea.GetWidth() - size) / 2d);
            ChartAxes2 vertical = model.PlotArea;
            vertical.SetY(vertical.GetY() + (plotArea.GetHeight() - size) / 2d);
            model.PlotArea.SetWidth(size);
            model.PlotArea.SetHeight(size);
        }
        // Slices and data labels are laid out once the plot bounds are set; FitOutsideLabels may
        // then shrink the plot and lay them out again.
        new PieSliceLayer(ResolveHost()).LayoutElements();
        new ChartDataLabels2(ResolveHost()).LayoutElements();
        FitOutsideLabels(ResolveHost());
    }

    internal override void Render(DrawingContext2 drawing)
    {
        // Later calls paint over earlier ones, so slices cover the border and the title is painted
        // last.
        new AxisRenderer3(ResolveHost()).Render(drawing);
        new BorderRenderer(ResolveHost()).Render(drawing);
        new PieSliceLayer(ResolveHost()).Render(drawing);
        new ChartDataLabels2(ResolveHost()).Render(drawing);
        new ParentLayout(ResolveHost(), null, default(System.Nullable<ClipRegion>)).Render(drawing);
        new ChartTitleRenderer(ResolveHost()).Render(drawing);
    }

    private static void BuildSeries(ChartModel2 model)
    {
        // Each series gets a solver holding a pen and fill derived from the series, with the chart
        // style's defaults passed as fallback, plus one DataPointValue per marker.
        int seriesCount = GetSeriesCount(model.Chart);
        SeriesCollection series = model.Chart.GetSeries();
        model.SeriesSolvers = new SolverContext[seriesCount];
        for (int seriesIndex = 0; seriesIndex < seriesCount; seriesIndex++)
        {
            SeriesState state = series[seriesIndex];
            SolverContext solver = new SolverContext
            {
                Config = state,
                Tolerances = AxisScaleMapper.CreatePen(state.GetAxis(), model.Chart.GetStyle().GetDefaultPen()),
                Dimensions = AxisScaleMapper.CreateFill(state.GetLegend(), model.Chart.GetStyle().GetDefaultFill(), false)
            };
            model.SeriesSolvers[seriesIndex] = solver;
            // Each point's own fill and border are built with the series fill and pen passed as
            // defaults; a null marker becomes a NaN point, so the array keeps one entry per marker
            // index.
            solver.Points = new DataPointValue[solver.Config.GetMarkers().GetCount()];
            for (int pointIndex = 0; pointIndex < solver.Points.Length; pointIndex++)
            {
                DataPoint2 dataPoint = solver.Config.GetMarkers()[pointIndex];
                DataPointValue point;
                if (dataPoint != null)
                {
                    point = new DataPointValue(dataPoint.GetValue());
                    point.Fill = AxisScaleMapper.CreateFill(dataPoint.GetFill(), solver.Dimensions, false);
                    point.BorderPen = AxisScaleMapper.CreatePen(dataPoint.GetBorder(), solver.Tolerances);
                    System.Nullable<int> explosion = dataPoint.GetExplosion();
                    // An integer explosion is widened to double; no explosion leaves the value
                    // null.
                    point.Explosion = explosion.HasValue ? (double)explosion.GetValueOrDefault() : default(System.Nullable<double>);
                }
                else
                {
                    point = new DataPointValue(double.NaN);
                }
                solver.Points[pointIndex] = point;
            }
        }
    }

    private static int GetSeriesCount(Chart3 chart)
    {
        int count;
        // Both 2D pie types draw a single series, however many the chart holds.
        switch (chart.GetChartType())
        {
            case ChartType2.Pie2D:
                count = 1;
                break;
            case ChartType2.PieExploded2D:
                count = 1;
                break;
            default:
                count = chart.GetSeries().GetCount();
                break;
        }
        return count;
    }

    private static void FitOutsideLabels(ChartContext2 context)
    {
        ChartModel2 model = (ChartModel2)(object)context.GetModel();
        // Only series with OutsideEnd data labels are checked; when there are none the layout
        // stays as it is.
        SolverContext[] labelledSeries = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Where(model.SeriesSolvers, (SolverContext solver) =>
        {
            return solver != null && solver.Graph != null && solver.Graph.Labels != null && solver.Graph.Position == LabelPosition.OutsideEnd;
        }));
        if (labelledSeries.Length == 0)
        {
            return;
        }
        ClipRegion plotBounds = model.PlotArea.GetBounds();
        // labelBounds starts as a copy of the plot bounds and grows to cover every placed label.
        ClipRegion labelBounds = plotBounds;
        foreach (SolverContext solver in labelledSeries)
        {
            System.Collections.Generic.IEnumerable<PlotOptions> labels = System.Linq.Enumerable.Where(solver.Graph.Labels, (PlotOptions label) =>
            {
                // A label counts as placed when its left or top is a number; in the min and max
                // below, NaN edges map to MaxValue or MinValue so they never win.
                return label != null && (!double.IsNaN(label.GetBounds().GetLeft()) || !double.IsNaN(label.GetBounds().GetTop()));
            });
            if (!System.Linq.Enumerable.Any(labels))
            {
                continue;
            }
            double minLeft = System.Linq.Enumerable.Min(labels, (PlotOptions label) =>
            {
                if (double.IsNaN(label.GetBounds().GetLeft()))
                {
                    return double.MaxValue;
                }
                return label.GetBounds().GetLeft();
            });
            double minTop = System.Linq.Enumerable.Min(labels, (PlotOptions label) =>
            {
                if (double.IsNaN(label.GetBounds().GetTop()))
                {
                    return double.MaxValue;
                }
                return label.GetBounds().GetTop();
            });
            double maxRight = System.Linq.Enumerable.Max(labels, (PlotOptions label) =>
            {
                if (double.IsNaN(label.GetBounds().GetRight()))
                {
                    return double.MinValue;
                }
                return label.GetBounds().GetRight();
            });
            double maxBottom = System.Linq.Enumerable.Max(labels, (PlotOptions label) =>
            {
                if (double.IsNaN(label.GetBounds().GetBottom()))
                {
                    return double.MinValue;
                }
                return label.GetBounds().GetBottom();
            });
            if (labelBounds.GetLeft() > minLeft)
            {
                labelBounds.SetLeft(minLeft);
            }
            if (labelBounds.GetTop() > minTop)
            {
                labelBounds.SetTop(minTop);
            }
            if (labelBounds.GetRight() < maxRight)
            {
                // Width and height are recomputed from the possibly moved left and top, so the
                // right and bottom edges reach the outermost labels.
                labelBounds.SetWidth(maxRight - labelBounds.GetLeft());
            }
            if (labelBounds.GetBottom() < maxBottom)
            {
                labelBounds.SetHeight(maxBottom - labelBounds.GetTop());
            }
        }
        // If every label fits inside the plot bounds, nothing changes.
        if (labelBounds.GetLeft() >= plotBounds.GetLeft() && labelBounds.GetTop() >= plotBounds.GetTop() && labelBounds.GetRight() <= plotBounds.GetRight() && labelBounds.GetBottom() <= plotBounds.GetBottom())
        {
            return;
        }
        // Shrinks by the tighter ratio, keeps the plot horizontally centred and shifts it by the
        // scaled distance the labels reach above it. Example: a 200 by 200 plot at 0,0 with labels
        // from -20 to 220 gives width 240, scale about 0.83, new left about 16.7 and size about
        // 166.7.
        double scale = System.Math.Min(plotBounds.GetWidth() / labelBounds.GetWidth(), plotBounds.GetHeight() / labelBounds.GetHeight());
        model.PlotArea.SetBounds(new ClipRegion(plotBounds.GetLeft() + plotBounds.GetWidth() * (1d - scale) / 2d, plotBounds.GetTop() + (plotBounds.GetTop() - labelBounds.GetTop()) * scale, plotBounds.GetWidth() * scale, plotBounds.GetHeight() * scale));
        // Slices and labels are laid out once more for the reduced bounds; no further fit check
        // follows.
        new PieSliceLayer(context).LayoutElements();
        new ChartDataLabels2(context).LayoutElements();
    }
}

/*
 * Lays out and draws a chart's plot area. LayoutElements builds a matrix from axis values to
 * plot-bound coordinates for the primary axis, and for the secondary axis when it exists and is
 * visible. Each time it rescales series fills to match and then calls OnTransformed. Render then
 * draws a zero line for the primary axis. Clipped to the plot bounds, it draws every series'
 * covering-span fills, followed by their borders.
 */
using System.Linq;

internal abstract class PlotRendererBase : StrokeBuilderBase
{
    protected abstract void OnTransformed();

    protected abstract bool IsWithinBounds(double value, double minimum, double maximum);

    protected PlotRendererBase(ChartContext2 scriptFunction) : base(scriptFunction)
    {
    }

    internal override void LayoutElements()
    {
        ChartModel2 model = (ChartModel2)this.ResolveHost().GetModel();
        // When the secondary pass runs, series fills are rescaled again with that axis's num and
        // OnTransformed runs a second time.
        this.CalculateAndApplyAxisTransformation(model, model.PrimaryAxis, ref model.RenderInfo.PrimaryTransform);
        if (model.SecondaryAxis != null && model.SecondaryAxis.Definition.IsVisible())
        {
            this.CalculateAndApplyAxisTransformation(model, model.SecondaryAxis, ref model.RenderInfo.SecondaryTransform);
        }
    }

    private void CalculateAndApplyAxisTransformation(ChartModel2 chartRenderInfo, AxisContext axisRenderInfo, ref System.Numerics.Matrix3x2 matrix)
    {
        double verticalStart = chartRenderInfo.RenderProperties.GetStartValue();
        double axisStart = axisRenderInfo.GetStartValue();
        double verticalEnd = chartRenderInfo.RenderProperties.GetEndValue();
        double axisEnd = axisRenderInfo.GetEndValue();
        ClipRegion bounds = chartRenderInfo.RenderInfo.GetPlotBounds();
        matrix = System.Numerics.Matrix3x2.Identity;
        // Horizontal units to pixels: an axis from 0 to 10 across bounds 200 wide gives 20.
        double num = bounds.GetWidth() / (axisEnd - axisStart);
        // The custom path applies only when a custom scale is set and its kind differs from the
        // default value.
        if (chartRenderInfo.RenderProperties.HasCustomScale() && chartRenderInfo.RenderProperties.Definition.GetScaleKind() != default)
        {
            PlotRendererBase.ApplyCustomScaleTransform(chartRenderInfo, ref matrix, bounds, verticalStart, verticalEnd, axisStart, axisEnd);
        }
        else
        {
            // Shift start values to the origin, scale each direction by bound size over value
            // range, then move to the plot's top-left corner.
            MatrixOps.Translate(ref matrix, -axisStart, -verticalStart);
            MatrixOps.Scale(ref matrix, num, bounds.GetHeight() / (chartRenderInfo.RenderProperties.GetEndValue() - chartRenderInfo.RenderProperties.GetStartValue()));
            MatrixOps.Offset(ref matrix, bounds.GetLeft(), bounds.GetTop());
        }
        // scale and scaleContext are passed by ref to every TryGetScale call, so what one call
        // leaves in them is what the next call starts from.
        ScaleHelper scale = null;
        ScaleContext scaleContext = null;
        foreach (SolverContext series in chartRenderInfo.PlotSeries)
        {
            Brush3 plotAreaColoring = series.Config.GetLegend().GetFill();
            // Fills whose scale information ScaleHelper resolves are replaced by copies scaled
            // with num; the legend fill and every covering-span fill of each series are handled
            // alike.
            if (ScaleHelper.TryGetScale(plotAreaColoring.GetScaleInfo(), ref scale, ref scaleContext))
            {
                series.Config.GetLegend().SetFill(plotAreaColoring.WithScaleInfo(scale.Apply(scaleContext, true, num)));
            }
            if (series.PlotAreaCoveringSpans != null)
            {
                foreach (ColumnLayout column in series.PlotAreaCoveringSpans)
                {
                    plotAreaColoring = column.Fill;
                    if (ScaleHelper.TryGetScale(plotAreaColoring.GetScaleInfo(), ref scale, ref scaleContext))
                    {
                        column.Fill = plotAreaColoring.WithScaleInfo(scale.Apply(scaleContext, true, num));
                    }
                }
            }
        }
        this.OnTransformed();
    }

    private static void ApplyCustomScaleTransform(ChartModel2 model, ref System.Numerics.Matrix3x2 matrix, ClipRegion bounds, double verticalStart, double verticalEnd, double axisStart, double axisEnd)
    {
        // The vertical range is the largest marker count across series states: with values 0 to 10
        // and a maximum of 4 markers, y shifts by -(0 + 10 - 4) = -6 and scales by height / 4.
        MatrixOps.Translate(ref matrix, -axisStart, -verticalStart - (model.RenderProperties.GetEndValue() - model.RenderProperties.GetStartValue() - model.SeriesData.GetStates().Max((SeriesState state) => state.GetMarkerCount())));
        MatrixOps.Scale(ref matrix, bounds.GetWidth() / (axisEnd - axisStart), bounds.GetHeight() / model.SeriesData.GetStates().Max((SeriesState state) => state.GetMarkerCount()));
        MatrixOps.Offset(ref matrix, bounds.GetLeft(), bounds.GetTop());
    }

    internal override void Render(DrawingContext2 context)
    {
        ChartModel2 model = (ChartModel2)this.ResolveHost().GetModel();
        ClipRegion bounds = model.RenderInfo.GetPlotBounds();
        // Nothing is drawn, not even the axis line, when the plot bounds are empty.
        if (bounds.IsEmpty())
        {
            return;
        }
        float num = (float)model.RenderProperties.GetStartValue();
        float num2 = (float)model.RenderProperties.GetEndValue();
        float num3 = (float)model.PrimaryAxis.GetStartValue();
        float num4 = (float)model.PrimaryAxis.GetEndValue();
        // The zero line is drawn only if either primary bound pen is visible and the axis range
        // strictly contains 0, e.g. -5 to 5 but not 0 to 5.
        if (!model.PrimaryAxis.LeftBounds.IsInvisible() || !model.PrimaryAxis.RightBounds.IsInvisible())
        {
            if (num3 < 0f && num4 > 0f)
            {
                System.Numerics.Vector2[] array = new System.Numerics.Vector2[]
                {
                    new System.Numerics.Vector2
                    {
                        X = 0f,
                        Y = num
                    },
                    new System.Numerics.Vector2
                    {
                        X = 0f,
                        Y = num2
                    }
                };
                // The two ends at x = 0 span the full vertical range and are mapped with the
                // primary transform, which relies on LayoutElements having filled it.
                MatrixOps.TransformPoints(in model.RenderInfo.PrimaryTransform, array);
                // The right bound's pen is preferred unless it is invisible.
                context.DrawLine(model.PrimaryAxis.RightBounds.IsInvisible() ? model.PrimaryAxis.LeftBounds : model.PrimaryAxis.RightBounds, array[0], array[1]);
            }
        }
        context.Push();
        context.IntersectClip(bounds);
        foreach (SolverContext series in model.PlotSeries)
        {
            if (series.PlotAreaCoveringSpans == null)
            {
                continue;
            }
            foreach (DataPoint3 point in series.PlotAreaCoveringSpans)
            {
                context.DrawRectangle(point.Fill, default(Pen), point.Bounds);
            }
        }
        // Borders are drawn in a second pass so no later series' fill covers an earlier series'
        // border; only visible pens with positive width are drawn.
        foreach (SolverContext series2 in model.PlotSeries)
        {
            if (series2.PlotAreaCoveringSpans == null)
            {
                continue;
            }
            foreach (DataPoint3 point2 in series2.PlotAreaCoveringSpans)
            {
                if (point2.BorderPen.GetWidth() > 0.0 && !point2.BorderPen.IsInvisible())
                {
                    context.DrawRectangle(Brush3.EmptyColor, point2.BorderPen, point2.Bounds);
                }
            }
        }
        context.Pop();
    }
}

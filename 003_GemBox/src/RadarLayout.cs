/*
 * Lays out and draws a radar chart in three phases that share all state through the chart context
 * and its ChartModel2. Build must run first: it stores the model in the context and fills the
 * series contexts, title, area layout, axis and plot-area layout info. Layout and Render then cast
 * that model back. Each phase builds fresh helper objects, so those helpers keep nothing between
 * calls themselves.
 */
using System;

internal sealed class RadarLayout : LabelLayoutBase {
    internal RadarLayout(
    ChartContext2 context) : base(context) { }
    private AxisRenderer4 CreateCategoryAxis() {
        return new ChartBuilder3(GetChartContext());
    }
    /// <summary>
    /// The value axis is built unpadded and without labels.
    /// </summary>
    private AxisRenderer4 CreateValueAxis() {
        AxisRenderer m = new AxisRenderer(GetChartContext());
        m.SetPadded(false);
        m.SetShowLabels(false);
        return m;
    }
    internal override ChartElement Build() {
        ChartModel2 c = new ChartModel2(GetChartContext()) {
            Chart = GetChartContext().GetChart()
        };
        GetChartContext().SetModel(c);
        CreateSeriesContexts();
        c.Title = CreateLabel(c);
        c.AreaLayout = new SeriesLayoutBuilder(GetChartContext()).GetLayoutInfo();
        c.CategoryAxis = CreateCategoryAxis().GetLayoutInfo();
        c.ValueAxis = CreateValueAxis().GetLayoutInfo();
        c.PlotArea = new RadarRenderer(GetChartContext()).GetLayoutInfo();
        new RadarDecorator(GetChartContext()).GetLayoutInfo();
        return c;
    }
    /// <summary>
    /// The plot area's height is halved before ParentLayout lays out its elements. Series, axes,
    /// plot area, radar and decorator layout follow in that order, and ApplyLayout runs last.
    /// </summary>
    internal override void Layout() {
        ClipRegion g = GetChartContext().GetPlotArea();
        g.SetHeight(g.GetHeight() / 2.0);
        new ParentLayout(GetChartContext(), null, g).LayoutElements();
        new SeriesLayoutBuilder(GetChartContext()).LayoutElements();
        CreateValueAxis().LayoutElements();
        CreateCategoryAxis().LayoutElements();
        LayoutPlotArea();
        new RadarRenderer(GetChartContext()).LayoutElements();
        new RadarDecorator(GetChartContext()).LayoutElements();
        ChartLayoutHelper.ApplyLayout(GetChartContext(), true);
    }
    /// <summary>
    /// The grid, border and radar series are drawn before the axes, and the ParentLayout and
    /// SeriesLayoutBuilder output is drawn last. An axis is drawn only when its layout info has a
    /// Definition.
    /// </summary>
    internal override void Render(DrawingContext2 context) {
        ChartModel2 c = (ChartModel2)GetChartContext().GetModel();
        new AxisRenderer3(GetChartContext()).Render(context);
        new PolarGridRenderer(GetChartContext()).Render(context);
        new BorderRenderer(GetChartContext()).Render(context);
        new RadarRenderer(GetChartContext()).Render(context);
        new RadarDecorator(GetChartContext()).Render(context);
        if (c.CategoryAxis.Definition != null) {
            CreateCategoryAxis().Render(context);
        }
        if (c.ValueAxis.Definition != null) {
            CreateValueAxis().Render(context);
        }
        new ParentLayout(GetChartContext(), null, null).Render(context);
        new SeriesLayoutBuilder(GetChartContext()).Render(context);
    }
    /// <summary>
    /// A new context array replaces the old one on each call. It has one slot per series, and its
    /// length is zero when the chart has no series.
    /// </summary>
    private void CreateSeriesContexts() {
        ChartModel2 c = (ChartModel2)GetChartContext().GetModel();
        SeriesCollection paletteColors = c.Chart.GetSeries();
        c.SeriesContexts = new SolverContext[paletteColors.GetCount()];
        for (int a = 0; a < paletteColors.GetCount(); a++) {
            SolverContext t = new SolverContext {
                Config = paletteColors[a]
            };
            c.SeriesContexts[a] = t;
        }
        ComputeSeriesMetrics();
    }
    /// <summary>
    /// Line, fill and marker settings are resolved for every series context. The line resolves with
    /// round caps and bevel joins, and a series without a marker symbol gets CrossSection.
    /// </summary>
    internal void ComputeSeriesMetrics() {
        ChartModel2 c = (ChartModel2)GetChartContext().GetModel();
        foreach (SolverContext paletteColor in c.SeriesContexts) {
            paletteColor.Tolerances = AxisScaleMapper.ResolveLayout(paletteColor.Config.GetLine(), default(Brush3), 0d, default(DashPattern), LineCap3.Round, LineJoin.Bevel);
            paletteColor.Dimensions = AxisScaleMapper.ResolveOrigin(paletteColor.Config.GetFill(), default(Brush3), false);
            MarkerStyle bevelSettings = new MarkerStyle {
                height = paletteColor.Config.GetMarkerSize(),
                fill = paletteColor.Config.GetMarkerFill(),
                line = paletteColor.Config.GetMarkerLine(),
                style = paletteColor.Config.GetMarkerStyle(),
                symbol = paletteColor.Config.HasMarkerSymbol() ? paletteColor.Config.GetMarkerSymbol() : MarkerSymbol.CrossSection
            };
            paletteColor.CostFunction = bevelSettings;
        }
    }
    /// <summary>
    /// The plot area is always squared and centred. With a manual layout, the side is the smaller
    /// of its own width and height. Otherwise the side is the smaller dimension of the region left
    /// after the title and area labels, minus 12 and the category axis MarginTop. For example, a
    /// 400x300 region with MarginTop 8 gives side 280, with offsets 60 and 10.
    /// </summary>
    private void LayoutPlotArea() {
        ChartModel2 c = (ChartModel2)GetChartContext().GetModel();
        AxisContext bevel = c.CategoryAxis;
        AxisContext inset = c.ValueAxis;
        ClipRegion n = LayoutLabel(c.Title, GetChartContext().GetPlotArea());
        n = LayoutAxisLabel(c.AreaLayout, n);
        if (c.PlotArea.Layer.ManualLayout != null) {
            c.PlotArea.ApplyManualLayout(c.PlotArea.Layer.ManualLayout, GetChartContext().GetPlotArea(), null, null);
            double size = Math.Min(c.PlotArea.GetWidth(), c.PlotArea.GetHeight());
            c.PlotArea.SetOriginX(c.PlotArea.GetOriginX() + (c.PlotArea.GetWidth() - size) / 2);
            c.PlotArea.SetOriginY(c.PlotArea.GetOriginY() + (c.PlotArea.GetHeight() - size) / 2);
            c.PlotArea.SetExtentY(size);
            c.PlotArea.SetExtentHeight(size);
        } else {
            c.PlotArea.SetBounds(n);
            double size = Math.Min(n.GetWidth(), n.GetHeight()) - 12 - bevel.MarginTop;
            c.PlotArea.SetOriginX(c.PlotArea.GetOriginX() + (n.GetWidth() - size) / 2);
            c.PlotArea.SetOriginY(c.PlotArea.GetOriginY() + (n.GetHeight() - size) / 2);
            c.PlotArea.SetExtentY(size);
            c.PlotArea.SetExtentHeight(size);
        }
        ClipRegion j = c.PlotArea.GetBounds();
        // The category axis box starts 6 left of and 6 above the plot and is 6 wider and taller,
        // so its right and bottom edges line up with the plot's.
        bevel.SetOriginX(j.GetLeft() - 6);
        bevel.SetOriginY(j.GetTop() - 6);
        bevel.SetExtentY(j.GetWidth() + 6);
        bevel.SetExtentHeight(j.GetHeight() + 6);
        // The value axis starts at the plot's vertical centre, ends at its horizontal centre, and
        // spans half the plot height.
        inset.SetOriginY(j.GetCenterY());
        inset.SetOriginX(j.GetCenterX() - inset.GetWidth());
        inset.SetExtentHeight(j.GetHeight() / 2.0);
    }
}

/*
 * Builds, lays out and renders a chart through a fixed sequence of helper objects, each created
 * fresh from the host returned by ResolveHost. GetLayoutInfo creates the ChartModel2, registers it
 * on the host with agvw, fills its per-series SolverContext array and then stores each
 * sub-layout's result on the model. LayoutElements and Render read that model back through agvv,
 * so GetLayoutInfo has to run first. isExtended chooses between AxisLayout and CanvasRenderer and
 * is also passed to every SeriesLineRenderer.
 */
using GemBox.Spreadsheet.Charts;

internal sealed class ChartPipelineStage : SeriesLayoutBase {

    /// <summary>
    /// When true, CreateAxisRenderer builds a CanvasRenderer instead of an AxisLayout, and the same
    /// value goes to each SeriesLineRenderer so both parts stay in the same mode.
    /// </summary>
    private readonly bool isExtended;

    internal ChartPipelineStage(ChartContext2 context, bool isEx)
        : base(context) {
        isExtended = isEx;
    }

    /// <summary>
    /// A new renderer is built on every call and none is kept, so the layout, layout-elements and
    /// render steps each use a separate instance.
    /// </summary>
    private AxisRenderer4 CreateAxisRenderer() {
        if (!isExtended) {
            return new AxisLayout(base.ResolveHost());
        }
        return new CanvasRenderer(base.ResolveHost());
    }

    internal override ChartElement GetLayoutInfo() {
        ChartModel2 model = new ChartModel2(base.ResolveHost())
        {
            bvue = base.ResolveHost().agvu()
        };
        // The model must be registered before BuildSeries, because BuildSeries and LayoutItems2
        // fetch it back through agvv rather than receiving it as a parameter.
        base.ResolveHost().agvw(model);
        BuildSeries();
        model.bvul = CreateLabel(model);
        model.bvuj = (ChartAreaLayout)(object)new SeriesLayoutBuilder(base.ResolveHost()).GetLayoutInfo();
        model.bvuf = (AxisContext)(object)CreateAxisRenderer().GetLayoutInfo();
        model.bvug = (AxisContext)(object)new AxisRenderer(base.ResolveHost()).CreateLabelLayout();
        model.bvui = (ChartAxes2)(object)new SeriesLineRenderer(base.ResolveHost(), isExtended).GetLayoutInfo();
        // The return value is discarded, so this call is made only for its effect on the host.
        new AreaDecorator(base.ResolveHost()).GetLayoutInfo();
        return model;
    }

    /// <summary>
    /// The steps run in a fixed order, and the axis renderer chosen by isExtended runs after the
    /// label drawing.
    /// </summary>
    internal override void LayoutElements() {
        new ParentLayout(base.ResolveHost(), null, default(ClipRegion?)).LayoutElements();
        new SeriesLayoutBuilder(base.ResolveHost()).LayoutElements();
        new AxisRenderer(base.ResolveHost()).DrawLabels();
        CreateAxisRenderer().LayoutElements();
        LayoutItems();
        new SeriesLineRenderer(base.ResolveHost(), isExtended).LayoutElements();
        new AreaDecorator(base.ResolveHost()).LayoutElements();
    }

    internal override void Render(DrawingContext2 context) {
        ChartModel2 model = (ChartModel2)base.ResolveHost().agvv();
        new AxisRenderer3(base.ResolveHost()).Render(context);
        new GridOverlayRenderer(base.ResolveHost()).Render(context);
        new BorderRenderer(base.ResolveHost()).Render(context);
        new SeriesLineRenderer(base.ResolveHost(), isExtended).Draw(context);
        new AreaDecorator(base.ResolveHost()).Render(context);
        // Each axis renderer draws only when GetLayoutInfo stored a layout with a non-null
        // Definition for it. Otherwise that axis is skipped.
        if (model.bvuf.Definition != null) {
            CreateAxisRenderer().Render(context);
        }
        if (model.bvug.Definition != null) {
            new AxisRenderer(base.ResolveHost()).DrawAxis(context);
        }
        new ParentLayout(base.ResolveHost(), null, default(ClipRegion?)).Render(context);
        new SeriesLayoutBuilder(base.ResolveHost()).Render(context);
    }

    /// <summary>
    /// One SolverContext is created per entry in bvue.pua(), with that series as its Config. An
    /// empty collection gives an empty array. LayoutItems2 then fills each context.
    /// </summary>
    private void BuildSeries() {
        ChartModel2 model = (ChartModel2)base.ResolveHost().agvv();
        SeriesCollection seriesList = model.bvue.pua();
        model.bvuk = new SolverContext[seriesList.capy()];
        for (int i = 0; i < seriesList.capy(); i++) {
            SolverContext item = new SolverContext
            {
                Config = seriesList[i]
            };
            model.bvuk[i] = item;
        }
        LayoutItems2();
    }

    /// <summary>
    /// Tolerances and Dimensions are first derived from the series config, and each point's values
    /// are then computed with those series-level results passed as extra arguments. A null entry in
    /// amaq() becomes DataPoint3(double.NaN), so the point array never holds null.
    /// </summary>
    internal void LayoutItems2() {
        ChartModel2 model = (ChartModel2)base.ResolveHost().agvv();
        SolverContext[] seriesList = model.bvuk;
        foreach (SolverContext series in seriesList) {
            series.Tolerances = AxisScaleMapper.awqn(series.Config.amat(), default(Brush3), 0.0, default(DashPattern), LineCap3.Flat, LineJoin.Miter);
            series.Dimensions = AxisScaleMapper.awqo(series.Config.amau(), default(Brush3), false);
            series.aood = new DataPoint3[series.Config.amaq().capy()];
            for (int j = 0; j < series.aood.Length; j++) {
                DataPoint3 point;
                DataPoint2 source = series.Config.amaq()[j];
                if (source != null) {
                    point = new DataPoint3(source.anoc());
                    point.alka = AxisScaleMapper.awqo(source.anob(), series.Dimensions, false);
                    point.BorderPen = AxisScaleMapper.awqn(source.anoa(), series.Tolerances);
                } else {
                    point = new DataPoint3(double.NaN);
                }
                series.aood[j] = point;
            }
        }
    }

}

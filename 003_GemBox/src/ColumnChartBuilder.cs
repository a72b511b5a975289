/// <summary>
/// Builds, lays out and draws a column chart in three passes, each creating fresh helper objects
/// from the host returned by ResolveHost. GetLayoutInfo creates the ChartModel2, hands it to the
/// host, fills one SolverContext per series and stores the helpers' layout results in the model.
/// LayoutElements and Render read that model back through agvv, so GetLayoutInfo must run first.
/// The chart type picks plain, stacked or percent-stacked value axes and plot areas, and
/// renderToCanvas picks the category-axis renderer.
/// </summary>
internal sealed class ColumnChartBuilder : SeriesLayoutBase
{
    private readonly bool renderToCanvas;

    internal ColumnChartBuilder(ChartContext2 owner, bool renderToCanvas)
        : base(owner)
    {
        this.renderToCanvas = renderToCanvas;
    }

    private AxisRenderer4 CreateCategoryAxis()
    {
        if (!this.renderToCanvas)
            return new AxisLayout(base.ResolveHost());

        return new CanvasRenderer(base.ResolveHost());
    }

    /// <summary>
    /// Returns a new value-axis object on each call. Only Column2D, ColumnStacked2D and
    /// ColumnPercentStacked2D produce one; every other chart type yields null.
    /// </summary>
    private BarPlotter CreateValueAxis()
    {
        AxisRenderer area;
        switch (base.ResolveHost().agvu().ptm())
        {
            case ChartType2.Column2D:
                area = new AxisRenderer(base.ResolveHost());
                break;
            case ChartType2.ColumnStacked2D:
                area = new StackedValueRangeCalculator(base.ResolveHost());
                break;
            case ChartType2.ColumnPercentStacked2D:
                area = new LabelledAxisScale(base.ResolveHost());
                break;
            default:
                area = null;
                break;
        }

        return area;
    }

    /// <summary>
    /// Uses the same chart-type switch as CreateValueAxis to pick the matching plot-area builder,
    /// or null outside the three column types.
    /// </summary>
    private StrokeBuilderBase CreatePlotArea()
    {
        StrokeBuilderBase plotArea;
        switch (base.ResolveHost().agvu().ptm())
        {
            case ChartType2.Column2D:
                plotArea = new BarLayout(base.ResolveHost());
                break;
            case ChartType2.ColumnStacked2D:
                plotArea = new StackedColumnRenderer(base.ResolveHost());
                break;
            case ChartType2.ColumnPercentStacked2D:
                plotArea = new DataBarLayout(base.ResolveHost());
                break;
            default:
                plotArea = null;
                break;
        }

        return plotArea;
    }

    internal override ChartElement GetLayoutInfo()
    {
        ChartModel2 chart = new ChartModel2(base.ResolveHost()) { bvue = base.ResolveHost().agvu() };
        // The model goes to the host before InitializeSeries, which reads it back through agvv()
        // instead of taking it as an argument.
        base.ResolveHost().agvw(chart);

        this.InitializeSeries();

        chart.bvul = this.CreateLabel(chart);

        chart.bvuj = (ChartAreaLayout)new SeriesLayoutBuilder(base.ResolveHost()).GetLayoutInfo();
        chart.bvuf = (AxisContext)this.CreateCategoryAxis().GetLayoutInfo();
        chart.bvug = (AxisContext)this.CreateValueAxis().GetLayoutInfo();
        chart.bvui = (ChartAxes2)this.CreatePlotArea().GetLayoutInfo();
        new SeriesLabelPositioner(base.ResolveHost()).GetLayoutInfo();

        return chart;
    }

    internal override void LayoutElements()
    {
        ClipRegion size = base.ResolveHost().agvt();
        size.zou(size.zot() / 2);
        new ParentLayout(base.ResolveHost(), null, size).LayoutElements();
        new SeriesLayoutBuilder(base.ResolveHost()).LayoutElements();

        this.CreateValueAxis().LayoutElements();
        this.CreateCategoryAxis().LayoutElements();
        this.LayoutItems();

        this.CreatePlotArea().LayoutElements();
        new SeriesLabelPositioner(base.ResolveHost()).LayoutElements();

        ChartLayoutHelper.bfqj(base.ResolveHost(), false);
    }

    internal override void Render(DrawingContext2 context)
    {
        // Reads the model stored by GetLayoutInfo, so Render depends on bvuf and bvug having been
        // set there.
        ChartModel2 chart = (ChartModel2)base.ResolveHost().agvv();

        new AxisRenderer3(base.ResolveHost()).Render(context);
        new GridOverlayRenderer(base.ResolveHost()).Render(context);
        new BorderRenderer(base.ResolveHost()).Render(context);
        this.CreatePlotArea().Render(context);
        new SeriesLabelPositioner(base.ResolveHost()).Render(context);
        // An axis is drawn only when its layout info carries a Definition; a null Definition skips
        // that axis but not the rest of the chart.
        if (chart.bvuf.Definition != null)
            this.CreateCategoryAxis().Render(context);
        if (chart.bvug.Definition != null)
            this.CreateValueAxis().Render(context);
        new ParentLayout(base.ResolveHost(), null, null).Render(context);
        new SeriesLayoutBuilder(base.ResolveHost()).Render(context);
    }

    private void InitializeSeries()
    {
        ChartModel2 chart = (ChartModel2)base.ResolveHost().agvv();

        SeriesCollection series = chart.bvue.pua();

        // Creates one SolverContext per series, in series order, with that series as Config;
        // ComputeSeriesGeometry fills in the rest.
        chart.bvuk = new SolverContext[series.capy()];
        for (int i = 0; i < series.capy(); i++)
        {
            SolverContext context = new SolverContext();
            context.Config = series[i];
            chart.bvuk[i] = context;
        }

        this.ComputeSeriesGeometry();
    }

    /// <summary>
    /// Rebuilds Tolerances, Dimensions and the point array of every series context already in the
    /// model, replacing earlier points, so it can refresh them without rerunning InitializeSeries.
    /// </summary>
    internal void ComputeSeriesGeometry()
    {
        foreach (SolverContext item in ((ChartModel2)base.ResolveHost().agvv()).bvuk)
        {
            item.Tolerances = AxisScaleMapper.awqn(item.Config.amat(), default(Brush3), 0d, default(DashPattern), LineCap3.Flat, LineJoin.Miter);
            item.Dimensions = AxisScaleMapper.awqo(item.Config.amau(), default(Brush3), false);

            SolverContext target = item;
            // The array is created as DataPoint3[] but held as ColumnLayout[]; through array
            // covariance, storing any other ColumnLayout type in it throws
            // ArrayTypeMismatchException.
            ColumnLayout[] points = new DataPoint3[item.Config.amaq().capy()];
            target.aood = points;

            for (int i = 0; i < item.aood.Length; i++)
            {
                DataPoint2 source = item.Config.amaq()[i];

                DataPoint3 point;
                // A null source point still gets a slot, a DataPoint3 built from NaN, so indexes
                // stay aligned with the series' points. A non-null point derives alka and
                // BorderPen from its own settings combined with the series-level Dimensions and
                // Tolerances.
                if (source != null)
                {
                    point = new DataPoint3(source.anoc());
                    point.alka = AxisScaleMapper.awqo(source.anob(), item.Dimensions, source.anob().ckrh());
                    point.BorderPen = AxisScaleMapper.awqn(source.anoa(), item.Tolerances);
                }
                else
                    point = new DataPoint3(double.NaN);

                item.aood[i] = point;
            }
        }
    }
}

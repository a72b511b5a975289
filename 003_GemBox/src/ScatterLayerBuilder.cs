/// <summary>
/// Chart layout builder that runs in three phases sharing the host's model. GetLayoutInfo creates a
/// ChartModel2, stores it on the host, and fills it with series contexts, label, area, axes and
/// plot style. LayoutElements then positions each part, and Render draws them. Helpers are created
/// fresh from ResolveHost() at every use, so all state carried between phases lives in that model;
/// LayoutElements and Render depend on GetLayoutInfo having stored it. alternateAxis selects the
/// category-axis helper and is passed, along with lineOption, to the line and label helpers.
/// </summary>
internal sealed class ScatterLayerBuilder : SeriesLayoutBase
{
	private readonly bool alternateAxis;

	private readonly bool lineOption;

	internal ScatterLayerBuilder(ChartContext2 context, bool alternateAxis, bool lineOption)
		: base(context)
	{
		this.alternateAxis = alternateAxis;
		this.lineOption = lineOption;
	}

	/// <summary>
	/// Default symbols, cycled by series position when a series names none. The tenth series (index
	/// 9) wraps back to Diamond.
	/// </summary>
	internal static readonly MarkerSymbol[] markerShapes = new MarkerSymbol[9]
	{
		MarkerSymbol.Diamond,
		MarkerSymbol.Square,
		MarkerSymbol.Triangle,
		MarkerSymbol.X,
		MarkerSymbol.Star,
		MarkerSymbol.Circle,
		MarkerSymbol.Plus,
		MarkerSymbol.Dot,
		MarkerSymbol.Dash
	};

	private AxisRenderer4 CreateCategoryAxis()
	{
		if (!alternateAxis)
		{
			return new AxisLayout(ResolveHost());
		}
		return new CanvasRenderer(ResolveHost());
	}

	internal override ChartElement GetLayoutInfo()
	{
		ChartModel2 model = new ChartModel2(ResolveHost())
		{
			Source = ResolveHost().GetSource()
		};
		// The model must be on the host before CreateSeriesContexts runs, because that method
		// reads it back through GetModel.
		ResolveHost().SetModel(model);
		CreateSeriesContexts();
		model.Label = CreateLabel(model);
		model.AreaLayout = (ChartAreaLayout)(object)new SeriesLayoutBuilder(ResolveHost()).GetLayoutInfo();
		model.XAxis = (AxisContext)(object)CreateCategoryAxis().GetLayoutInfo();
		model.YAxis = (AxisContext)(object)new AxisRenderer(ResolveHost()).CreateLabelLayout();
		model.PlotStyle = (ChartAxes2)(object)new LineRenderer(ResolveHost(), alternateAxis, lineOption).GetLayoutInfo();
		new LabelPositioner(ResolveHost(), alternateAxis).GetLayoutInfo();
		return model;
	}

	internal override void LayoutElements()
	{
		ClipRegion bounds = ResolveHost().GetBounds();
		// The region handed to ParentLayout has half the width reported by the host.
		bounds.SetWidth(bounds.GetWidth() / 2d);
		new ParentLayout(ResolveHost(), null, bounds).LayoutElements();
		new SeriesLayoutBuilder(ResolveHost()).LayoutElements();
		new AxisRenderer(ResolveHost()).DrawLabels();
		CreateCategoryAxis().LayoutElements();
		LayoutItems();
		new LineRenderer(ResolveHost(), alternateAxis, lineOption).LayoutElements();
		new LabelPositioner(ResolveHost(), alternateAxis).LayoutElements();
	}

	internal override void Render(DrawingContext2 context)
	{
		ChartModel2 model = (ChartModel2)(object)ResolveHost().GetModel();
		new AxisRenderer3(ResolveHost()).Render(context);
		new GridOverlayRenderer(ResolveHost()).Render(context);
		new BorderRenderer(ResolveHost()).Render(context);
		new LineRenderer(ResolveHost(), alternateAxis, lineOption).RenderSeries(context);
		new LabelPositioner(ResolveHost(), alternateAxis).Render(context);
		// Each axis is drawn only when its layout produced a definition.
		if (model.XAxis.Definition != null)
		{
			CreateCategoryAxis().Render(context);
		}
		if (model.YAxis.Definition != null)
		{
			new AxisRenderer(ResolveHost()).DrawAxis(context);
		}
		new ParentLayout(ResolveHost(), null, null).Render(context);
		new SeriesLayoutBuilder(ResolveHost()).Render(context);
	}

	private void CreateSeriesContexts()
	{
		ChartModel2 model = (ChartModel2)(object)ResolveHost().GetModel();
		SeriesCollection series = model.Source.GetSeries();
		model.SeriesContexts = new SolverContext[series.GetCount()];
		for (int i = 0; i < series.GetCount(); i++)
		{
			SolverContext seriesContext = new SolverContext();
			seriesContext.Config = series[i];
			model.SeriesContexts[i] = seriesContext;
		}
		ComputeMarkers();
	}

	internal void ComputeMarkers()
	{
		ChartModel2 model = (ChartModel2)(object)ResolveHost().GetModel();
		int index = 0;
		foreach (SolverContext seriesContext in model.SeriesContexts)
		{
			// Each series gets a pen from its line format with round caps and bevel joins. It then
			// gets a marker whose symbol comes from the series when the series sets one, or from
			// markerShapes otherwise.
			seriesContext.Tolerances = AxisScaleMapper.CreatePen(seriesContext.Config.GetLineFormat(), default(Brush3), 0.0, default(DashPattern), LineCap3.Round, LineJoin.Bevel);
			MarkerStyle marker = new MarkerStyle
			{
				height = seriesContext.Config.GetMarkerSize(),
				fill = seriesContext.Config.GetMarkerFill(),
				border = seriesContext.Config.GetMarkerBorder(),
				width = seriesContext.Config.GetMarkerWidth(),
				symbol = (seriesContext.Config.HasMarkerSymbol() ? seriesContext.Config.GetMarkerSymbol() : markerShapes[index % markerShapes.Length])
			};
			seriesContext.CostFunction = marker;
			index++;
		}
	}
}

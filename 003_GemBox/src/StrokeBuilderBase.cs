/// <summary>
/// Builds a ChartAxes2 for the plot area of the host's ChartModel2. It then adds a border pen and a
/// fill brush only when the area defines them; otherwise each stays unset.
/// </summary>
internal abstract class StrokeBuilderBase : ChartLayoutNode
{
	protected StrokeBuilderBase(ChartContext2 context)
		: base(context)
	{
	}

	internal override ChartElement GetLayoutInfo()
	{
		ChartAxes2 axes = new ChartAxes2();
		axes.Area = ((ChartModel2)(object)ResolveHost().GetModel()).Source.GetPlotArea();
		ChartAxes2 result = axes;
		ApplyStrokeStyle(result);
		ApplyDashStyle(result);
		return result;
	}

	protected static void ApplyStrokeStyle(ChartAxes2 axes)
	{
		if (axes.Area.GetBorder() != null)
		{
			// The border pen uses the default border color, a width of 0.15, flat caps and miter
			// joins.
			axes.Border = AxisScaleMapper.CreatePen(axes.Area.GetBorder(), BorderColor.Default, 0.15, default(DashPattern), LineCap3.Flat, LineJoin.Miter);
		}
	}

	protected static void ApplyDashStyle(ChartAxes2 axes)
	{
		if (axes.Area.GetFill() != null)
		{
			_ = (Chart3)(object)axes.Area.GetChart();
			axes.Fill = AxisScaleMapper.CreateBrush(axes.Area.GetFill(), axes.Area.GetFillBounds(), false);
		}
	}
}

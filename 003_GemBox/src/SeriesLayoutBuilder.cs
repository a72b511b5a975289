/// <summary>
/// Builds a ChartAreaLayout only when model.bvue.ptv().bcrc() is true, and returns null otherwise.
/// It fills in the series, owner, axes and an optional legend, then creates one AxisScale per item
/// in model.bvuk. With a CostFunction, the line sizes, Pen and Format come from it. Without one,
/// Fill comes from Tolerances and Format comes from Config.ddwq?.ckrf(), or from Dimensions when
/// that is null. For Bar2D, or for ColumnStacked2D whose edge is Left or Right, the scales are
/// stored in reverse: with 3 items the first goes to slot 2 and the last to slot 0.
/// </summary>
internal sealed class SeriesLayoutBuilder : ChartSeriesLayout
{
	internal SeriesLayoutBuilder(ChartContext2 context) : base(context)
	{
	}

	internal override ChartElement GetLayoutInfo()
	{
		ChartAreaLayout layout = null;
		ChartModel2 model = (ChartModel2)base.ResolveHost().agvv();
		if (model.bvue.ptv().bcrc())
		{
			layout = new ChartAreaLayout();
			layout.series = model.bvue.ptv();
			layout.owner = layout.series.bcqw();
			layout.xAxis = AxisScaleMapper.awqo(layout.series.bcqw(), BorderColor.bzkb);
			layout.yAxis = AxisScaleMapper.awqo(layout.series.bcqv(), default(Brush3), false);
			if (layout.series.bcqu() != null && layout.series.bcqu().aqil())
			{
				layout.legend = AxisScaleMapper.awqn(layout.series.bcqu(), model.bvue.puk().sja());
			}
			layout.agza = new AxisScale[model.bvuk.Length];
			int index = 0;
			foreach (SolverContext item in model.bvuk)
			{
				AxisScale scale = new AxisScale();
				scale.Owner = item;
				scale.bday = layout;
				scale.Name = item.Config.amar();
				if (item.CostFunction != null)
				{
					double size = (double)item.CostFunction.ckwa;
					scale.Line.anzq(size);
					scale.Line.anzo(size);
					scale.Fill = new Pen(item.CostFunction.ckwd, item.CostFunction.ckwb, LineCap3.Flat, LineJoin.Miter, 10.0, default(DashPattern));
					scale.Format = item.CostFunction.ckwe;
				}
				else
				{
					scale.Fill = item.Tolerances;
					scale.Format = (item.Config.ddwq?.ckrf() ?? item.Dimensions);
				}
				if (model.bvue.ptm() == ChartType2.Bar2D || (model.bvue.ptm() == ChartType2.ColumnStacked2D && (layout.series.bcqy() == Edge2.Left || layout.series.bcqy() == Edge2.Right)))
				{
					layout.agza[model.bvuk.Length - index++ - 1] = scale;
				}
				else
				{
					layout.agza[index++] = scale;
				}
			}
		}
		return layout;
	}
}

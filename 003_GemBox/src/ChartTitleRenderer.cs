/// <summary>
/// Builds a ChartAreaLayout from the chart model's title, or returns null when the title is not
/// visible. The layout holds the title, its owner, origins resolved from the owner and from the
/// title text, and, when the title has an enabled legend, a legend layout sized from the chart's
/// layout size. It then adds one AxisScale per column of the first solver, naming each from the
/// first label set or by 1-based position.
/// </summary>
internal sealed class ChartTitleRenderer : ChartSeriesLayout {
	internal ChartTitleRenderer(ChartContext2 context) : base(context) {
	}

	internal override ChartElement BuildLayout() {
		ChartAreaLayout layout = null;
		AxisScale scale;
		ChartModel2 model = (ChartModel2)GetContext().GetModel();
		if (model.Chart.GetTitle().IsVisible()) {
			layout = new ChartAreaLayout();
			layout.series = model.Chart.GetTitle();
			layout.owner = layout.series.GetOwner();
			layout.xAxis = AxisScaleMapper.ResolveOrigin(layout.series.GetOwner(), BorderColor.Default);
			layout.yAxis = AxisScaleMapper.ResolveOrigin(layout.series.GetText(), default(Brush3), false);
			if (layout.series.GetLegend() != null && layout.series.GetLegend().IsEnabled()) {
				layout.legend = AxisScaleMapper.ResolveLayoutFrom(layout.series.GetLegend(), model.Chart.GetLayout().GetSize());
			}
			int index;
			LabelSet labels;
			SolverContext solver;
			ValueSeries valueSeries = model.Chart.GetLabels();
			// Only the first entry of the label series is used; an empty series leaves labels
			// null, which switches naming to numbers below.
			labels = valueSeries.GetCount() > 0 ? valueSeries[0] : null;
			index = 0;
			// Only the first solver is read, and the scales array is sized to its columns, so
			// every column gets exactly one scale.
			solver = model.Solvers[0];
			layout.scales = new AxisScale[solver.Columns.Length];
			foreach (ColumnLayout column in solver.Columns) {
				scale = new AxisScale();
				scale.Owner = solver;
				scale.Layout = layout;
				scale.Name = string.Empty;
				if (labels != null) {
					// A label set shorter than the column list leaves the extra scales with an
					// empty name, not a number.
					if (labels.GetCount() > index) {
						scale.Name = labels[index].GetText();
					}
				} else {
					// Without labels, the column at index 2 is named "3"; the invariant culture
					// keeps the digits the same whatever the current culture is.
					scale.Name = (index + 1).ToString((System.IFormatProvider)System.Globalization.CultureInfo.InvariantCulture);
				}
				scale.Fill = column.BorderPen;
				scale.Format = column.Format;
				// The post-increment keeps the array slot and the label index in step for the next
				// column.
				layout.scales[index++] = scale;
			}
		}
		return layout;
	}
}

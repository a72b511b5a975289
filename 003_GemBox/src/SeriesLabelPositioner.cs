/// <summary>
/// After a chart layout change, places each group's data labels relative to the bounds of their
/// points. Labels match points by index, and groups without a graph and null labels are skipped.
/// Each label is centred horizontally on its point. InsideEnd and InsideBase swap top and bottom
/// for negative values. OutsideEnd puts the label 5 units above positive points and 5 below others.
/// Positions not handled keep their top. AdjustFormat negates the format height for negative values
/// and then applies the format with the model's text style.
/// </summary>
internal sealed class SeriesLabelPositioner : ChartLayoutBase
{
	internal SeriesLabelPositioner(ChartContext2 context) : base(context)
	{
	}

	internal override void OnLayoutChanged()
	{
		ChartModel2 model = (ChartModel2)ResolveHost().GetModel();

		foreach (SolverContext group in model.Groups)
		{
			if (group.Graph == null)
				continue;

			for (int i = 0; i < group.Graph.Labels.Length; i++)
			{
				PlotOptions label = group.Graph.Labels[i];
				if (label == null)
					continue;

				DataPoint3 point = (DataPoint3)group.Points[i];
				double value = point.GetValue();

				label.SetLeft(point.Bounds.GetLeft() + point.Bounds.GetWidth() / 2d - label.GetWidth() / 2d);

				switch (group.Graph.Position)
				{
					case LabelPosition.InsideEnd:
						label.SetTop(point.Bounds.GetTop());
						if (value < 0d)
							label.SetTop(point.Bounds.GetTop() + point.Bounds.GetHeight() - label.GetHeight());
						break;

					case LabelPosition.Center:
						label.SetTop(point.Bounds.GetTop() + point.Bounds.GetHeight() / 2d - label.GetHeight() / 2d);
						break;

					case LabelPosition.InsideBase:
						label.SetTop(point.Bounds.GetTop() + point.Bounds.GetHeight() - label.GetHeight());
						if (value < 0d)
							label.SetTop(point.Bounds.GetTop());
						break;

					case LabelPosition.OutsideEnd:
						if (value > 0d)
							label.SetTop(point.Bounds.GetTop() - label.GetHeight() - 5d);
						else
							label.SetTop(point.Bounds.GetTop() + point.Bounds.GetHeight() + 5d);
						break;
				}

				AdjustFormat(model, label, value);
			}
		}
	}

	private void AdjustFormat(ChartModel2 model, PlotOptions label, double value)
	{
		if (label.GetFormat() == null)
			return;

		if (value < 0d)
		{
			CellFormat2 format = label.GetFormat();
			format.SetHeight(format.GetHeight() * -1);
		}

		label.ApplyFormat(label.GetFormat(), model.Settings.GetTextStyle(), null, null);
	}
}

/*
 * Positions each non-null data label of every chart graph against the rectangle of the data point
 * at the same index. It then negates the format width for negative values and applies the label's
 * format.
 */
#pragma warning disable
internal sealed class DataLabelLayout : dje_z9PP3V5H49R2J9U68STJ9MURNGW2HPLLNSA_ejd
{
	internal DataLabelLayout(ChartContext2 legend) : base(legend)
	{
	}

	internal override void OnLayoutChanged()
	{
		ChartModel2 chart = (ChartModel2)this.ResolveHost().agvv();
		foreach (SolverContext context in chart.bvuk)
		{
			if (context.Graph != null)
			{
				for (int i = 0; i < context.Graph.cata.Length; i++)
				{
					PlotOptions label = context.Graph.cata[i];
					if (label != null)
					{
						DataPoint3 point = (DataPoint3)context.aood[i];
						double value = point.alkc();
						// Centers the label across the point: zop plus half of what remains of zot
						// after the label's own size. Example: zop 10, zot 40 and a label size of
						// 20 give 20.
						label.__n20ae78ecc3316b4c4ae7388f(point.alkb.zop() + (point.alkb.zot() - label.__nc0b8d37c6f2aec5ff772d7c5()) / 2.0);
						// Along the other axis zon is the start. InsideEnd moves the label flush
						// to the far edge only for positive values, InsideBase only for negative
						// ones, and a value of 0 stays at zon. Positions not listed leave this
						// coordinate unchanged.
						switch (context.Graph.cate)
						{
						case LabelPosition.InsideEnd:
							label.__n6c9b347fa4507696d6537e42(point.alkb.zon());
							if (value > 0.0)
							{
								label.__n6c9b347fa4507696d6537e42(label.__n7fde14e6bc13069f581f134e() + (point.alkb.zor() - label.__n8f46ca9a91c880aa6d72f76f()));
							}
							break;
						case LabelPosition.Center:
							label.__n6c9b347fa4507696d6537e42(point.alkb.zon() + (point.alkb.zor() - label.__n8f46ca9a91c880aa6d72f76f()) / 2.0);
							break;
						case LabelPosition.InsideBase:
							label.__n6c9b347fa4507696d6537e42(point.alkb.zon());
							if (value < 0.0)
							{
								label.__n6c9b347fa4507696d6537e42(label.__n7fde14e6bc13069f581f134e() + (point.alkb.zor() - label.__n8f46ca9a91c880aa6d72f76f()));
							}
							break;
						case LabelPosition.OutsideEnd:
							// Positive values go 6 past the far edge; all others, zero included,
							// go 6 plus the label size before zon.
							label.__n6c9b347fa4507696d6537e42(point.alkb.zon());
							if (value > 0.0)
							{
								label.__n6c9b347fa4507696d6537e42(label.__n7fde14e6bc13069f581f134e() + (point.alkb.zor() + 6.0));
							}
							else
							{
								label.__n6c9b347fa4507696d6537e42(label.__n7fde14e6bc13069f581f134e() - (label.__n8f46ca9a91c880aa6d72f76f() + 6.0));
							}
							break;
						}
						this.AdjustLabelFormat(chart, label, value);
					}
				}
			}
		}
	}

	private void AdjustLabelFormat(ChartModel2 chart, PlotOptions seriesLabel, double barValue)
	{
		// Without a format nothing is changed or applied. A negative bar negates a set width and
		// keeps a null width null.
		if (seriesLabel.GetFormat() == null)
		{
			return;
		}
		if (barValue < 0.0)
		{
			CellFormat2 format = seriesLabel.GetFormat();
			double? width = format.GetWidth();
			double factor = -1.0;
			double? value;
			if (width == null)
			{
				value = null;
			}
			else
			{
				value = new double?(width.GetValueOrDefault() * factor);
			}
			format.SetWidth(value);
		}
		seriesLabel.__nd9d7e0d23f59e4ec0abe3542(seriesLabel.GetFormat(), chart.bvui.bbae(), null, null);
	}
}

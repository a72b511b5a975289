/*
 * Computes a stacked bar rectangle for every data point: categories run along Y, starting half a
 * major step below the axis end and moving one unit per point, and values stack along X with
 * negatives and positives kept in separate running totals per point. OnTransformed lays out series
 * without the inverted flag against bvug, then the inverted ones against bvuh when that axis
 * exists and its definition's cehv() is true. Each rectangle is mapped through the series matrix
 * from model.bvui before it is stored in point.alkb.
 */
using System;
using System.Numerics;

internal sealed class BarChartLayout : PlotRendererBase
{
	internal BarChartLayout(ChartContext2 context)
		: base(context)
	{
	}

	protected override void OnTransformed()
	{
		ChartModel2 model = (ChartModel2)ResolveHost().agvv();
		LayoutSeries(model, model.bvug, System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Where(model.bvuk, (SolverContext series) => !series.Config.IsInverted())));
		if (model.bvuh?.Definition.cehv() ?? false)
		{
			LayoutSeries(model, model.bvuh, System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Where(model.bvuk, (SolverContext series) => series.Config.IsInverted())));
		}
	}

	private static void LayoutSeries(ChartModel2 model, AxisContext axis, SolverContext[] seriesList)
	{
		if (seriesList.Length == 0)
		{
			return;
		}
		SeriesState series = seriesList[0].Config;
		float end = (float)model.bvuf.GetEndValue();
		float step = (float)model.bvuf.GetMajorStep().__ne79eb74d6b68de42c9fb056a();
		int pointCount = 0;
		foreach (SolverContext item in seriesList)
		{
			pointCount = global::System.Math.Max(pointCount, item.Config.GetMarkers().capy());
		}
		float position = end - step / 2f;
		// Gap and overlap come from the first series only; e.g. step 1, GetMinimum 0.5, GetMaximum
		// 0 and three series give 1/(1.5+2) ≈ 0.286.
		float barWidth = (float)(step / (1.0 + series.GetMinimum() + (double)(seriesList.Length - 1) * (1.0 - series.GetMaximum())));
		float overlap = (float)((seriesList.Length <= 1) ? 0.0 : ((double)barWidth * series.GetMaximum()));
		// Half the group's width after overlaps are removed, so slot offsets centre the group on
		// position.
		float halfGroup = (barWidth * (float)seriesList.Length - overlap * (float)(seriesList.Length - 1)) / 2f;
		Vector2[] corners = new Vector2[2];
		for (int pointIndex = 0; pointIndex < pointCount; pointIndex++)
		{
			int slot = 0;
			float negativeTotal = 0f;
			float positiveTotal = 0f;
			foreach (SolverContext item in seriesList)
			{
				// A series shorter than this point ends the scan, so later series get no bar here
				// even if they are longer.
				if (item.aood.Length <= pointIndex)
				{
					break;
				}
				float offset = barWidth * (float)slot - overlap * (float)slot - halfGroup;
				DataPoint3 point = (DataPoint3)(object)item.aood[pointIndex];
				if (!point.alkd())
				{
					float value = (axis.HasOriginOverride() ? ((float)MathHelper2.qgp(point.alkc(), axis.GetOriginOverride())) : ((float)point.alkc()));
					float start;
					float finish;
					// E.g. -2 then -3 give spans [-2,0] and [-5,-2].
					if (value < 0f)
					{
						start = negativeTotal + value;
						finish = negativeTotal;
						negativeTotal += value;
					}
					else
					{
						start = positiveTotal;
						finish = positiveTotal + value;
						positiveTotal += value;
					}
					if (axis.HasOriginOverride())
					{
						start = (float)MathHelper2.qgo(start, axis.GetOriginOverride());
						finish = (float)MathHelper2.qgo(finish, axis.GetOriginOverride());
					}
					corners[0].Y = position - offset - barWidth;
					corners[0].X = start;
					corners[1].Y = position - offset;
					corners[1].X = finish;
					Matrix3x2 transformationMatrix = model.bvui.anzz(item);
					MatrixOps.vgu(in transformationMatrix, corners);
					point.alkb = new ClipRegion(corners[0].X, corners[0].Y, corners[1].X - corners[0].X, corners[1].Y - corners[0].Y);
				}
				slot++;
			}
			position -= 1f;
		}
	}

	/// <summary>
	/// Inclusive on both ends; NaN gives false.
	/// </summary>
	protected override bool IsWithinBounds(double min, double max, double value)
	{
		if (value <= max)
		{
			return value >= min;
		}
		return false;
	}
}

/*
 * Computes a rectangle for each data point of a bar chart and stores it, mapped through that
 * series' matrix, as the point's clip region. OnTransformed lays out the non-inverted series first
 * and, only when the chart's bvuh check passes, the inverted ones in a separate pass. Within a
 * pass, categories step down one unit along Y, series sit side by side in each category, and
 * values stack along X away from zero.
 */
using System;
using System.Linq;
using System.Numerics;

internal sealed class BarChartLayout2 : PlotRendererBase
{
	internal BarChartLayout2(ChartContext2 layout)
		: base(layout)
	{
	}

	protected override void OnTransformed()
	{
		ChartModel2 chart = (ChartModel2)ResolveHost().agvv();
		LayoutSeries(chart, chart.bvuk.Where((SolverContext v) => !v.Config.IsInverted()).ToArray());
		if (chart.bvuh?.ogd.cehv() ?? false)
		{
			LayoutSeries(chart, chart.bvuk.Where((SolverContext v) => v.Config.IsInverted()).ToArray());
		}
	}

	private static void LayoutSeries(ChartModel2 chart, SolverContext[] seriesView)
	{
		if (seriesView.Length == 0)
		{
			return;
		}
		int num = 0;
		foreach (SolverContext series in seriesView)
		{
			// The category count is the longest marker count of any series.
			num = Math.Max(num, series.Config.GetMarkers().capy());
		}
		float num2 = (float)chart.bvuf.ohn();
		float num3 = (float)chart.bvuf.ohh().__ne79eb74d6b68de42c9fb056a();
		float num4 = (float)chart.bvug.ohn();
		float num5 = num2 - num3 / 2f;
		SeriesState state = seriesView[0].Config;
		// Bar thickness is the category width shared by one bar, the gap and each further bar's
		// non-overlapping part; e.g. width 0.8, minimum 0.5, maximum 0.25 and two series give 0.8
		// / 2.25 ≈ 0.356.
		float num6 = (float)((double)num3 / (1.0 + state.GetMinimum() + ((double)seriesView.Length - 1.0) * (1.0 - state.GetMaximum())));
		float num7 = (float)((seriesView.Length > 1) ? (num6 * state.GetMaximum()) : 0.0);
		// Half of the group's thickness once overlaps are removed, so the group is centred on the
		// category.
		float num8 = (num6 * (float)seriesView.Length - num7 * (float)(seriesView.Length - 1)) / 2f;
		Vector2[] points = new Vector2[2];
		for (int index = 0; index < num; index++)
		{
			float num9 = 0f;
			float num10 = 0f;
			float num11 = 0f;
			float num12 = 0f;
			// The sum covers only the series laid out at this index: it stops at the first shorter
			// series, matching the break below.
			float num13 = (float)seriesView.TakeWhile((SolverContext v) => v.aood.Length > index).Sum((SolverContext v) => v.aood[index].alkc());
			int num14 = 0;
			foreach (SolverContext series in seriesView)
			{
				if (series.aood.Length <= index)
				{
					break;
				}
				float num15 = num6 * (float)num14 - num7 * (float)num14 - num8;
				DataPoint3 dataPoint = (DataPoint3)series.aood[index];
				if (!dataPoint.alkd())
				{
					float num16 = (float)dataPoint.alkc();
					// Each value becomes its share of num4; values 2 and 3 with num4 1 become 0.4
					// and 0.6. A zero sum skips this, avoiding division by zero.
					if (num13 != 0f && num16 != 0f)
					{
						num16 = num16 * num4 / num13;
					}
					// Negative values extend left from num9 and positive ones right from num10, so
					// both signs stack outward from zero.
					if (0f > num16)
					{
						num11 = num9 + num16;
						num12 = num9;
						num9 += num16;
					}
					else
					{
						num11 = num10;
						num12 = num10 + num16;
						num10 += num16;
					}
					points[0].Y = num5 - num15 - num6;
					points[0].X = num11;
					points[1].Y = num5 - num15;
					points[1].X = num12;
					Matrix3x2 transform = chart.bvui.anzz(series);
					MatrixOps.vgu(in transform, points);
					dataPoint.alkb = new ClipRegion(points[0], points[1]);
				}
				num14++;
			}
			num5--;
		}
	}

	/// <summary>
	/// Returns true only when value lies in the closed range from firstValue to secondValue.
	/// </summary>
	protected override bool IsWithinBounds(double firstValue, double secondValue, double value)
	{
		if (value <= secondValue)
		{
			return value >= firstValue;
		}
		return false;
	}
}

/*
 * Computes stacked-column rectangles for every data point. Series that are not inverted are laid
 * out against axis bvug. Inverted series are laid out against bvuh, but only when that axis's
 * definition reports cehv. Within each category, series sit side by side at widths derived from
 * the first series' settings. Positive and negative values stack separately from zero. The ends
 * are mapped through an optional power/log override and a per-series matrix, and the result is
 * stored as a ClipRegion in point.alkb.
 */
using System;

internal sealed class StackedColumnRenderer : ShapeBase
{
	internal StackedColumnRenderer(ChartContext2 context)
		: base(context)
	{
	}

	protected override void RenderExtra()
	{
		ChartModel2 chart = (ChartModel2)cwae().agvv();
		LayoutColumns(chart, chart.bvug, System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Where(chart.bvuk, (SolverContext a) => !a.Config.IsInverted())));
		if (chart.bvuh?.Definition.cehv() ?? false)
		{
			LayoutColumns(chart, chart.bvuh, System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Where(chart.bvuk, (SolverContext a) => a.Config.IsInverted())));
		}
	}

	private static void LayoutColumns(ChartModel2 chart, AxisContext axis, SolverContext[] seriesList)
	{
		if (seriesList.Length == 0)
		{
			return;
		}
		AxisContext bounds = chart.bvuf;
		float left = (float)bounds.GetStartValue();
		float width = (float)bounds.GetMajorStep().__ne79eb74d6b68de42c9fb056a();
		int pointCount = 0;
		foreach (SolverContext series in seriesList)
		{
			pointCount = Math.Max(pointCount, series.Config.GetMarkers().capy());
		}
		float center = left + width / 2f;
		SeriesState state = seriesList[0].Config;
		// For example, a width of 1, GetMinimum 0.5, GetMaximum 0 and two series give 1 / (1 + 0.5
		// + 1) = 0.4.
		float columnWidth = (float)(width / (1.0 + state.GetMinimum() + (double)(seriesList.Length - 1) * (1.0 - state.GetMaximum())));
		float overlap = (float)((seriesList.Length > 1) ? (columnWidth * state.GetMaximum()) : 0.0);
		// Continuing the example, halfSpan is (0.8 - 0) / 2 = 0.4, so the offsets are -0.4 and 0
		// and the columns cover center ±0.4.
		float halfSpan = (columnWidth * seriesList.Length - overlap * (seriesList.Length - 1)) / 2f;
		// This array is reused for every point. It is overwritten and copied into a new ClipRegion
		// before the next use.
		System.Numerics.Vector2[] corners = new System.Numerics.Vector2[2];
		for (int pointIndex = 0; pointIndex < pointCount; pointIndex++)
		{
			int seriesIndex = 0;
			float negativeTotal = 0f;
			float positiveTotal = 0f;
			foreach (SolverContext series in seriesList)
			{
				// Uses break, so when this series has no point at this index, the later series in
				// the list are skipped for this point too.
				if (series.aood.Length <= pointIndex)
				{
					break;
				}
				float offset = columnWidth * seriesIndex - overlap * seriesIndex - halfSpan;
				DataPoint3 point = (DataPoint3)(object)series.aood[pointIndex];
				// Points for which alkd() is true get no rectangle but still take their slot,
				// because seriesIndex advances anyway.
				if (!point.alkd())
				{
					float size = (float)((!axis.HasOriginOverride()) ? point.alkc() : MathHelper2.Power(point.alkc(), axis.GetOriginOverride()));
					float bottom;
					float top;
					// Negatives stack downward and positives stack upward; for example, values 3,
					// -2 and 4 give [0,3], [-2,0] and [3,7].
					if (size < 0f)
					{
						bottom = negativeTotal + size;
						top = negativeTotal;
						negativeTotal += size;
					}
					else
					{
						bottom = positiveTotal;
						top = positiveTotal + size;
						positiveTotal += size;
					}
					if (axis.HasOriginOverride())
					{
						// With an override, the value passes through MathHelper2.Power before
						// stacking, and both stacked ends pass through SafeLog afterward.
						bottom = (float)MathHelper2.SafeLog(bottom, axis.GetOriginOverride());
						top = (float)MathHelper2.SafeLog(top, axis.GetOriginOverride());
					}
					// Before the transform, corners[0] is the top-left corner and corners[1] the
					// bottom-right; the region size is taken from their transformed difference.
					corners[0].X = center + offset;
					corners[0].Y = top;
					corners[1].X = center + offset + columnWidth;
					corners[1].Y = bottom;
					System.Numerics.Matrix3x2 transform = chart.bvui.anzz(series);
					MatrixOps.vgu(in transform, corners);
					point.alkb = new ClipRegion(corners[0].X, corners[0].Y, corners[1].X - corners[0].X, corners[1].Y - corners[0].Y);
				}
				seriesIndex++;
			}
			// Each category moves the center one unit along the axis, while the major step sets
			// only the band width.
			center += 1f;
		}
	}
}

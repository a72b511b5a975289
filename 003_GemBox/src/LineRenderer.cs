/*
 * Draws line-chart series. For each series in chart.bvuk it walks the values and turns each one
 * into a point. It hands each run of points to DrawSegment, which maps the points through the
 * series matrix and draws a straight or smoothed line with a marker on every point. Values that
 * are NaN or below the value axis start follow an empty-value mode, which skips them, drops them
 * to zero or ends the current run. When clipToPlotArea is set, all drawing sits inside a
 * Push/IntersectClip and Pop pair.
 */
using System;
using System.Collections.Generic;
using System.Numerics;

internal sealed class LineRenderer : SeriesRendererBase
{
	private readonly bool forceInterpolate;
	private readonly bool clipToPlotArea;

	internal LineRenderer(
		ChartContext2 activeChart
		, bool forceInterpolate, bool clipToPlotArea
		) : base(activeChart)
	{
		this.forceInterpolate = forceInterpolate;
		this.clipToPlotArea = clipToPlotArea;
	}

	internal override
	void RenderSeries(
		DrawingContext2 g
		)
	{
		ChartModel2 chart = (ChartModel2)cwae().agvv();
		SolverContext series;

		AxisContext horizontalAxis = chart.bvuf;
		AxisContext verticalAxis = chart.bvug;
		AxisContext verticalAxis2 = chart.bvuh;
		ClipRegion clipRectangle = chart.bvui.bbae();
		if (clipRectangle.zov())
			return;

		if (clipToPlotArea)
		{
			g.Push();
			g.IntersectClip(clipRectangle);
		}

		// When cegp() is false, points move half a slot to the right, so index 2 is drawn at x =
		// 2.5.
		double middleShift = horizontalAxis.Definition.cegp() ? 0 : 0.5;
		List<Vector2> points = new();
		// Series may have gaps, make lines for each series 'Chunk'.
		for (int k = 0; k < chart.bvuk.Length; k++)
		{
			series = chart.bvuk[k];
			int catIndex = series.Config.amab();
			AxisContext valueAxis = !series.Config.amah() ? verticalAxis : verticalAxis2;
			for (int subIndex = 0; subIndex < series.Config.amaq().capy(); subIndex++)
			{
				double x = GetXValue(chart, forceInterpolate, middleShift, catIndex, subIndex);
				double ySerVal = GetYValue(series, horizontalAxis, valueAxis, subIndex, out bool yErrBar);
				if (double.IsNaN(ySerVal) || ySerVal < valueAxis.GetStartValue())
				{
					EmptyValueMode naValuePointExtrapolation = chart.bvue.pto();
					// When ptq() is false and the value's anol() flag is set, the point is skipped
					// whatever mode is configured.
					if (!chart.bvue.ptq() & yErrBar)
						naValuePointExtrapolation = EmptyValueMode.Span;
					switch (naValuePointExtrapolation)
					{
						case EmptyValueMode.Span: continue;
						case EmptyValueMode.Zero: points.Add(PointFactory.bpiv(x, 0f)); continue;
						// Gap draws the points gathered so far as their own line and starts a new
						// run, so no line crosses the missing value.
						case EmptyValueMode.Gap: DrawSegment(g, chart.bvui.anzz(series), points, series); points.Clear(); continue;
						default: continue;
					}
				}
				if (!double.IsNaN(x))
					points.Add(PointFactory.bpiv(x, ySerVal));
			}
			// Draws the last run, then clears the list so this series' points never join the next
			// series.
			DrawSegment(g, chart.bvui.anzz(series), points, series);
			points.Clear();
		}

		// Pop is reached only when Push ran above.
		if (clipToPlotArea) g.Pop();
	}

	private static double GetYValue(
		SolverContext series,
		AxisContext horizontalAxis, AxisContext verticalAxis, int radarSubCatRank,
		out bool yErrBar
		)
	{
		// A reversed horizontal axis reads the values backwards: with 5 values, subIndex 0 reads
		// entry 4.
		int radarSubCatRank2 = !horizontalAxis.Definition.ceid() ? radarSubCatRank : series.Config.amaq().capy() - radarSubCatRank - 1;
		double ySerVal = series.Config.amaq()[radarSubCatRank2].anoc();
		yErrBar = series.Config.amaq()[radarSubCatRank2].anol();
		if (double.IsNaN(ySerVal))
			return ySerVal;
		if (verticalAxis.Definition.ceid())
			ySerVal = verticalAxis.GetEndValue() - ySerVal;
		return ySerVal;
	}

	private static double GetXValue(ChartModel2 chart, bool forceInterpolateInfered, double middleShift, int radarCatRank, int radarSubCatRank)
	{
		if (!forceInterpolateInfered)
		{
			return radarSubCatRank + middleShift;
		}
		else
		{
			ValueSeries.ValueCursor data = chart.bvue.pub().FindRow(radarCatRank);
			double argumentValue = data.GetCell(radarSubCatRank).chal();
			if (double.IsNaN(argumentValue))
				return argumentValue;
			// A NaN is checked first, so an index at or past data.chae yields 0 only for non-NaN
			// cells.
			if (radarSubCatRank >= data.chae)
				return 0;
			return argumentValue + middleShift;
		}
	}

	private static void DrawSegment(
		DrawingContext2 g,
		Matrix3x2 seriesYvalTransformation, List<Vector2> points, SolverContext series)
	{
		if (points.Count == 0)
			return;
		Vector2[] pointsArray = points.ToArray();
		MatrixOps.vgu(in seriesYvalTransformation, pointsArray);
		// A line needs at least two points and clek() to be false, but markers are still drawn for
		// a single point.
		if (points.Count > 1 && !series.Tolerances.clek())
		{
			if (series.Config.ambp())
				DrawSmoothLine(g, pointsArray, series);
			else
				g.__nfef7fb2cd2e9cf209115342b(series.Tolerances, pointsArray);
		}

		DrawMarkers(g, pointsArray, series); // Always draw markers per each data point
	}

	private static void DrawSmoothLine(DrawingContext2 g, Vector2[] pointsArray, SolverContext series)
	{
		if (pointsArray.Length == 0)
			return;
		PathGeometry.PathGeometrySink path = new PathGeometry().dcas();
		path.__nc377981d8f7d8cf31df408b6(pointsArray[0], false, false);
		for (int i = 0; i < pointsArray.Length - 1; i++)
		{
			// pP - current knot on path
			// nP - next knot on path
			Vector2 pP = pointsArray[i];
			Vector2 nP = pointsArray[i + 1];
			Vector2 pP0 = i > 0 ? pointsArray[i - 1] : pP;
			Vector2 nP1 = i < pointsArray.Length - 2 ? pointsArray[i + 2] : nP;
			// Each control point follows the tangent (next − previous)/6, and an end knot stands
			// in for its missing neighbour. For example, with previous (0,0), current (1,0) and
			// next (2,3), avgP1 is (1.33,0.5).
			Vector2 avgP1 = pP + (nP - pP0) / 6;
			Vector2 avgP2 = nP - (nP1 - pP) / 6;
			path.__n6ceaf8b510c9ee307b0fa68c(avgP1, avgP2, nP, true, false);
		}
		g.DrawPath(Brush3.EmptyColor, series.Tolerances, path.__n10ba31cc23855a3fc2781c4e());
	}

	private static void DrawMarkers(DrawingContext2 g, Vector2[] pointsArray, SolverContext series)
	{
		foreach (Vector2 point in pointsArray)
			MarkerRenderer.DrawMarker(g, point, series.CostFunction);
	}
}

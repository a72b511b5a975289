/*
 * Draws a polar grid inside the plot area: concentric polygon rings and radial spokes around the
 * centre of the plot bounds. Render sets the side and spoke count from the category axis end value
 * and the ring count from the value axis. It draws rings with the value axis RightBounds pen at
 * five times the ring count, then rings with the LeftBounds pen, then the spokes. Radii are half
 * the bounds' width and height, so the outermost ring touches the bounds edges.
 */
using System;
using System.Linq;
using System.Numerics;

internal sealed class PolarGridRenderer : OverlayRenderer
{
	/// <summary>
	/// Multiplier that converts degrees to radians, pi / 180.
	/// </summary>
	private const float DegreesToRadians = 0.017453292f;

	internal PolarGridRenderer(ChartContext2 chartContext) : base(chartContext)
	{
	}

	internal override void Render(DrawingContext2 context)
	{
		var chart = (ChartModel2)GetContext().GetModel();
		ClipRegion bounds = chart.PlotArea.GetBounds();
		if (bounds.IsEmpty())
			return;

		AxisContext categoryAxis = chart.CategoryAxis;
		AxisContext valueAxis = chart.ValueAxis;

		int categoryCount = (int)categoryAxis.GetEndValue();
		float start = (float)valueAxis.GetStartValue();
		float end = (float)valueAxis.GetEndValue();

		// Without an origin override, e.g. end 100 and interval 20 give 5 rings. With one, values
		// 0, 20, …, 100 give 6 values minus 1, which is also 5. Zero or negative falls back to 4.
		int ringCount = !valueAxis.HasOriginOverride()
			? (int)(end / valueAxis.GetMajorStep().GetInterval())
			: valueAxis.GetMajorStep().GetValues(start, end, 0).Count() - 1;
		if (ringCount <= 0)
			ringCount = 4;

		// Five times the ring count, e.g. 25 instead of 5, places four extra rings between each
		// pair of major rings.
		if (!valueAxis.RightBounds.IsEmpty())
			DrawRings(bounds, categoryCount, ringCount * 5, valueAxis.RightBounds, context);

		if (!valueAxis.LeftBounds.IsEmpty())
			DrawRings(bounds, categoryCount, ringCount, valueAxis.LeftBounds, context);

		DrawSpokes(bounds, valueAxis, start, end, categoryCount, context);
	}

	/// <summary>
	/// Skipped when the axis is hidden or its ScaleBounds pen is empty. With count 4, spokes are
	/// drawn at -90, 0, 90 and 180 degrees.
	/// </summary>
	private static void DrawSpokes(ClipRegion bounds, AxisContext axis, float start, float end, int count, DrawingContext2 context)
	{
		if (!axis.Definition.IsVisible() || axis.ScaleBounds.IsEmpty())
			return;

		Vector2 center = PointFactory.Create(bounds.GetCenterX(), bounds.GetCenterY());
		Vector2 radius = PointFactory.Create(bounds.GetCenterX() - bounds.GetLeft(), bounds.GetCenterY() - bounds.GetTop());
		float step = 360f / count;
		float angle = -90f;
		var line = new Vector2[2];

		for (int i = 0; i < count; i++)
		{
			line[0].X = center.X;
			line[0].Y = center.Y;
			line[1].X = center.X + radius.X * MathF.Cos(angle * DegreesToRadians);
			line[1].Y = center.Y + radius.Y * MathF.Sin(angle * DegreesToRadians);
			angle += step;
			context.DrawLine(axis.ScaleBounds, line[0], line[1]);
		}
	}

	/// <summary>
	/// Fewer than three sides cannot form a polygon, so nothing is drawn.
	/// </summary>
	private static void DrawRings(ClipRegion bounds, int sides, int rings, Pen pen, DrawingContext2 context)
	{
		if (sides < 3)
			return;

		Vector2 center = PointFactory.Create(bounds.GetCenterX(), bounds.GetCenterY());
		Vector2 radius = PointFactory.Create(bounds.GetCenterX() - bounds.GetLeft(), bounds.GetCenterY() - bounds.GetTop());
		float step = 360f / sides;

		for (int ring = 1; ring <= rings; ring++)
		{
			float angle = -90f;
			// Ring k is scaled by k / rings, e.g. 0.25, 0.5, 0.75 and 1 for four rings, so the
			// last ring reaches the full radius.
			float scale = (float)ring / (float)rings;
			var points = new Vector2[sides];

			for (int i = 0; i < sides; i++)
			{
				points[i].X = center.X + radius.X * scale * MathF.Cos(angle * DegreesToRadians);
				points[i].Y = center.Y + radius.Y * scale * MathF.Sin(angle * DegreesToRadians);
				angle += step;
			}

			context.DrawPolygon(Brush3.EmptyColor, pen, points, FillRule3.EvenOdd);
		}
	}
}

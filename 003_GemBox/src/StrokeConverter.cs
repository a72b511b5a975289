/*
 * Wraps a stroke offsetter that works in coordinates scaled up by 1000. Points are multiplied on
 * the way in and divided by 1000 on the way out.
 */
using System;
using System.Numerics;

internal sealed class StrokeConverter
{
	private readonly StrokeOffsetter offsetter;

	public StrokeConverter(float inflation = 2, float tolerance = 0.25f)
	{
		offsetter = new StrokeOffsetter(inflation, tolerance, false, false);
	}

	public Canvas Flatten(float lineWidth, Matrix3x2 matrix)
	{
		var tmp = new PathList();

		// The line width is scaled too, so 1.5 becomes 1500 in offsetter units.
		offsetter.Offset(lineWidth * 1000, matrix, tmp);

		// The result depends on the path count: none gives an empty canvas, one gives a single
		// closed shape, and more give a composite of closed shapes.
		if (tmp.Count == 0)
		{
			return CanvasFactory.Empty();
		}

		if (tmp.Count == 1)
		{
			var first = tmp[0];
			var scaled = new Point2F[first.Count];

			for (var j = 0; j < first.Count; j++)
			{
				scaled[j] = (Point2F)(first[j] / 1000f);
			}

			return new ClosedShape(scaled);
		}

		var paths = new ClosedShape[tmp.Count];

		for (var i = 0; i < tmp.Count; i++)
		{
			var points = tmp[i];
			var scaled = new Point2F[points.Count];

			for (var j = 0; j < points.Count; j++)
			{
				scaled[j] = (Point2F)(points[j] / 1000f);
			}

			paths[i] = new ClosedShape(scaled);
		}

		Canvas[] results = paths;
		return new CompositeCanvas(results);
	}

	public void Stroke(ReadOnlySpan<Point2F> path, Style2 output, DrawMode strokeJoin)
	{
		var tmp = new Vector2Collection(path.Length);

		for (var i = 0; i < path.Length; i++)
		{
			tmp.Add((Vector2)path[i] * 1000);
		}

		offsetter.Stroke(tmp, output, strokeJoin);
	}

	public void Stroke(Canvas source, Style2 target, DrawMode strokeJoin)
	{
		Guard.NotNull(source, StringTable.GetLabel(-535606908));

		foreach (IToggleable path in source.GetSegments())
		{
			Stroke(path, target, strokeJoin);
		}
	}

	private void Stroke(IToggleable path, Style2 output, DrawMode strokeJoin)
	{
		var points = path.LimitCurveVertex().Span;
		// An active path always uses DrawMode.Joined and ignores the join the caller passed.
		Stroke(points, output, path.IsActive() ? DrawMode.Joined : strokeJoin);
	}
}

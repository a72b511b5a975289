/*
 * Moves points between Argument coordinates and the flattener's working space, multiplying by 1000
 * on the way in and dividing by 1000 on the way out. The Render overloads feed scaled points into
 * the shared flattener. Tessellate reads the resulting stroke path back as one point set or as
 * several.
 */
#nullable enable
using System.Numerics;

internal sealed class ShapeFlattener
{
	private readonly Flattener _flattener;

	public ShapeFlattener(float flatness = 2f, float miterLimit = .25f)
	{
		_flattener = new Flattener(flatness, miterLimit, false, false);
	}

	public IArgumentSet Tessellate(float scaleFactor, Matrix3x2 transform)
	{
		PolygonList pathToStroke = new();
		// The scale factor is multiplied by 1000 to match the upscaled space, so a factor of 1.5
		// is passed as 1500.
		_flattener.GetStrokePath(scaleFactor * 1000, transform, pathToStroke);

		// No polygons gives an empty shape. A single polygon is returned as a bare ArgumentSet
		// rather than being wrapped in a ShapeResult.
		if (pathToStroke.Count == 0)
			return ShapeBase2.CreateEmpty();
		if (pathToStroke.Count == 1)
		{
			var points = pathToStroke[0];
			var polygonPoints = new Argument[points.Count];

			for (int i = 0; i < points.Count; i++)
				polygonPoints[i] = (Argument)(points[i] / 1000);

			return new ArgumentSet(polygonPoints);
		}
		else
		{
			var polygonPaths = new ArgumentSet[pathToStroke.Count];

			for (int j = 0; j < pathToStroke.Count; j++)
			{
				var points = pathToStroke[j];
				var polygonPoints = new Argument[points.Count];

				for (int i = 0; i < points.Count; i++)
					polygonPoints[i] = (Argument)(points[i] / 1000);

				polygonPaths[j] = new ArgumentSet(polygonPoints);
			}

			return new ShapeResult(polygonPaths);
		}
	}

	public void Render(ReadOnlySpan<Argument> points, LineJoinStyle joinStyle, LineCap lineCap)
	{
		Vector2List scaledPoints = new(points.Length);

		for (int i = 0; i < points.Length; i++)
			scaledPoints.Add((Vector2)points[i] * 1000);

		_flattener.Fill(scaledPoints, joinStyle, lineCap);
	}

	public void Render(IArgumentSet path, LineJoinStyle joinStyle, LineCap lineCap)
	{
		Guard.ArgumentNotMatchingType<IArgumentSet>(path, StringResources.GetString(1104335639));
		foreach (IReadinessCheck segment in path.GetSegments())
			Render(segment, joinStyle, lineCap);
	}

	private void Render(IReadinessCheck segment, LineJoinStyle joinStyle, LineCap lineCap)
	{
		ReadOnlySpan<Argument> points = segment.GetPoints().Span;
		// Segments reporting IsReady are drawn with LineCap.Joined in place of the caller's cap.
		Render(points, joinStyle, segment.IsReady() ? LineCap.Joined : lineCap);
	}
}

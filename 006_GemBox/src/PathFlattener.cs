/*
 * Adapter around PathFlattenerCore that works in a coordinate space scaled by 1000. Flatten scales
 * the font height up, divides every returned ring point by 1000 and wraps the rings according to
 * their count. Render scales input points up by the same factor before passing them on, and the
 * geometry overload renders each contour in turn.
 */
using System;
using System.Numerics;
using GemBox;

#nullable restore

internal sealed class PathFlattener
{
	private readonly PathFlattenerCore flattener;

	public PathFlattener(float precision = 2, float holeScale = 0.25f)
	{
		flattener = new(precision, holeScale, false, false);
	}

	public Brush3 Flatten(float fontHeight, Matrix3x2 fontMatrix)
	{
		SeriesList rings = new();
		// A font height of 12 is passed as 12000, and a returned point (6000, 3000) becomes (6,
		// 3); the matrix is passed unscaled.
		flattener.cdqu(fontHeight * 1000, fontMatrix, rings);

		// Zero rings return cupp's result, one ring returns a single polygon, and more rings
		// return a composite of one polygon per ring.
		if (rings.Count == 0)
			return dje_zQF4DUDYUJ7MG9TPY2V72G8YQNJXA_ejd.cupp();

		if (rings.Count == 1)
		{
			var ring = rings[0];
			var points = new Coordinate[ring.Count];
			for (var i = 0; i < ring.Count; i++)
				points[i] = (Coordinate)(ring[i] / 1000);

			return new PolygonGeometry(points);
		}

		var curves = new PolygonGeometry[rings.Count];
		for (var i = 0; i < rings.Count; i++)
		{
			var curve = rings[i];
			var points = new Coordinate[curve.Count];
			for (var j = 0; j < curve.Count; j++)
				points[j] = (Coordinate)(curve[j] / 1000);

			curves[i] = new PolygonGeometry(points);
		}

		return new CompositeShape(curves);
	}

	public void Render(ReadOnlySpan<Coordinate> points, PathStyle item, LineCapStyle2 type)
	{
		var pointsFloat = new PointList(points.Length);
		for (var i = 0; i < points.Length; i++)
			pointsFloat.Add((Vector2)points[i] * 1000);

		flattener.cdqs(pointsFloat, item, type);
	}

	public void Render(Brush3 geometry, PathStyle item, LineCapStyle2 type)
	{
		Guard.NotNull<Brush3>(geometry, ResourceStrings.GetString(-1865257199));

		foreach (var figure in geometry.GetSegments())
			Render(figure, item, type);
	}

	private void Render(GeometryContour figure, PathStyle item, LineCapStyle2 type)
	{
		var ringPoints = figure.__nf72a26c72661a9c7ef554868().Span;
		// Contours for which IsSupported is true are rendered with the Joined cap style,
		// overriding the caller's type.
		Render(ringPoints, item, figure.IsSupported() ? LineCapStyle2.Joined : type);
	}
}

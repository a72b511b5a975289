/*
 * Geometry segment contract that gives its first and last coordinates and the coordinates within a
 * tolerance, transforms by a matrix, and appends itself to a path figure.
 */
using System.Collections.Generic;
using System.Numerics;

internal interface GeometryBase2
{
	Coordinate GetFirstItem();

	Coordinate GetLastItem();

	IEnumerable<Coordinate> GetItemsWithin(float tolerance);

	/// <summary>
	/// Fills a buffer passed by reference instead of returning a new enumerable.
	/// </summary>
	void FillItemsWithin(ref PointBuffer<Coordinate> buffer, float tolerance);

	GeometryBase2 TransformBy(Matrix3x2 matrix);

	void AppendTo(PathBuilder.Figure figure);
}

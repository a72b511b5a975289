/*
 * Axis-aligned bounding box base for intersector elements, plus factories that avoid building
 * wrappers when there is nothing to intersect. CreateClipped returns the shared srl instance when
 * the source is already srl or the bounds are inverted or NaN; otherwise it wraps the source in a
 * BoundedRegion. Combine drops srl items and returns srl, the single remaining element, or a
 * SpatialTree over several.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

internal abstract class MeshElement : CurveIntersector
{
	public readonly double MinX;
	public readonly double MinY;
	public readonly double MaxX;
	public readonly double MaxY;

	protected MeshElement(double minX, double minY, double maxX, double maxY)
	{
		MinX = minX;
		MinY = minY;
		MaxX = maxX;
		MaxY = maxY;
	}

	public static CurveIntersector CreateClipped(CurveIntersector source, double minX, double minY, double maxX, double maxY)
	{
		// The negated <= tests also catch NaN bounds, because every comparison with NaN is false.
		if (ReferenceEquals(source, CurveIntersector.srl) || !(minX <= maxX) || !(minY <= maxY))
			return CurveIntersector.srl;

		return new BoundedRegion(source, minX, minY, maxX, maxY);
	}

	public static CurveIntersector Combine(IEnumerable<MeshElement> items)
	{
		MeshElement[] elements = items.Where(element => !ReferenceEquals(element, CurveIntersector.srl)).ToArray();
		if (elements.Length > 1)
			return new SpatialTree(elements);

		if (elements.Length == 1)
			return elements[0];

		return CurveIntersector.srl;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	protected bool ContainsPoint(double x, double y)
	{
		// Edges are inclusive: a point lying exactly on MinX or MaxY counts as inside.
		return x >= MinX && x <= MaxX && y >= MinY && y <= MaxY;
	}
}

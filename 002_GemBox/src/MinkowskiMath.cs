/*
 * Computes Minkowski sums and differences of a pattern polygon along a path. A copy of the pattern
 * is placed at each path point, neighbouring copies are joined into quadrilaterals, and these go
 * to emd.aqwg with the NonZero fill rule. The scaled variants map coordinates through emd.aqxb
 * with 10^decimalPlaces before the quads are built and through emd.aqxe with the reciprocal
 * afterwards.
 */
using System;

internal sealed class MinkowskiMath
{
	private static bml BuildQuads(PointList3 pattern, PointList3 path, bool isSum, bool isClosed)
	{
		// An open path skips row 0, which has no previous row to pair with; a closed path pairs
		// row 0 with the last row.
		int startIndex = !isClosed ? 1 : 0;
		int patternCount = pattern.Count;
		int pathCount = path.Count;

		var translated = new bml(pathCount);
		foreach (ItemValue pathPoint in path)
		{
			var polygon = new PointList3(patternCount);
			if (isSum)
			{
				foreach (ItemValue patternPoint in pattern)
					polygon.Add(pathPoint + patternPoint);
			}
			else
			{
				foreach (ItemValue patternPoint in pattern)
					polygon.Add(pathPoint - patternPoint);
			}
			translated.Add(polygon);
		}

		// Each row yields one quad per pattern vertex; e.g. 3 path points and 4 pattern points
		// give 3*4 = 12 quads when closed and 2*4 = 8 when open.
		var quads = new bml((pathCount - startIndex) * patternCount);
		int previousRow = isClosed ? pathCount - 1 : 0;
		// Column 0 pairs with the last pattern vertex, so the pattern is always treated as a
		// closed ring.
		int previousColumn = patternCount - 1;
		for (int row = startIndex; row < pathCount; row++)
		{
			for (int column = 0; column < patternCount; column++)
			{
				var quad = new PointList3(4);
				quad.Add(translated[previousRow][previousColumn]);
				quad.Add(translated[row][previousColumn]);
				quad.Add(translated[row][column]);
				quad.Add(translated[previousRow][column]);

				// Quads that fail emd.aqwq are passed through emd.aqxl before being kept.
				if (!emd.aqwq(quad))
					quads.Add(emd.aqxl(quad));
				else
					quads.Add(quad);

				previousColumn = column;
			}
			previousRow = row;
		}
		return quads;
	}

	public static bml MinkowskiSum(PointList3 pattern, PointList3 path, bool isClosed)
	{
		return emd.aqwg(BuildQuads(pattern, path, true, isClosed), PathGeometry6.NonZero);
	}

	public static TextLineList MinkowskiSumScaled(ColumnValueList pattern, ColumnValueList path, bool isClosed, int decimalPlaces)
	{
		// E.g. decimalPlaces 2 gives scale 100, and the result is mapped back with 1/scale = 0.01.
		double scale = Math.Pow(10d, decimalPlaces);
		return emd.aqxe(emd.aqwg(BuildQuads(emd.aqxb(pattern, scale), emd.aqxb(path, scale), true, isClosed), PathGeometry6.NonZero), 1d / scale);
	}

	public static bml MinkowskiDifference(PointList3 pattern, PointList3 path, bool isClosed)
	{
		return emd.aqwg(BuildQuads(pattern, path, false, isClosed), PathGeometry6.NonZero);
	}

	public static TextLineList MinkowskiDifferenceScaled(ColumnValueList pattern, ColumnValueList path, bool isClosed, int decimalPlaces)
	{
		double scale = Math.Pow(10d, decimalPlaces);
		return emd.aqxe(emd.aqwg(BuildQuads(emd.aqxb(pattern, scale), emd.aqxb(path, scale), false, isClosed), PathGeometry6.NonZero), 1d / scale);
	}
}

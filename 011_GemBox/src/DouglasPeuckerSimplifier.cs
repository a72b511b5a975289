/*
 * Turns a point list into an array of ekm items by recursive splitting. It uses one reusable
 * instance per thread; its inherited buffers and the squared tolerance bint are filled on each
 * call and cleared in finally. SimplifyRange asks binu to fit the whole range; on failure it
 * splits at the returned index and recurses on both halves.
 */
using System;
using System.Collections.Generic;
using System.Numerics;

internal sealed class DouglasPeuckerSimplifier : gqy
{
	[ThreadStatic]
	private static DouglasPeuckerSimplifier instance;

	private readonly List<ekm> segments = new List<ekm>(16);

	private static readonly ekm[] Empty = new ekm[0];

	private DouglasPeuckerSimplifier()
	{
	}

	private static DouglasPeuckerSimplifier GetInstance()
	{
		return instance ?? (instance = new DouglasPeuckerSimplifier());
	}

	public static ekm[] Simplify(List<Vector2> points, float epsilon)
	{
		// The tolerance is squared into bint below; for example, 0.5 gives 0.25. Fewer than two
		// points return one shared empty array.
		if (epsilon < 1.2E-12f)
		{
			throw new InvalidOperationException("Radius must be greater than zero.");
		}
		if (points == null)
		{
			throw new ArgumentNullException("points");
		}
		if (points.Count < 2)
		{
			return Empty;
		}
		DouglasPeuckerSimplifier simplifier = GetInstance();
		try
		{
			simplifier.binq.AddRange(points);
			simplifier.biny();
			simplifier.bint = epsilon * epsilon;
			int last = points.Count - 1;
			Vector2 startTangent = simplifier.binv(last);
			Vector2 endTangent = simplifier.binw(0);
			simplifier.SimplifyRange(0, last, startTangent, endTangent);
			return simplifier.segments.ToArray();
		}
		finally
		{
			simplifier.binq.Clear();
			simplifier.segments.Clear();
			simplifier.binr.Clear();
			simplifier.bins.Clear();
		}
	}

	private void SimplifyRange(int first, int last, Vector2 startTangent, Vector2 endTangent)
	{
		int split;
		ekm item;
		if (binu(first, last, startTangent, endTangent, out item, out split))
		{
			segments.Add(item);
			return;
		}
		Vector2 vector = binx(first, last, split);
		Vector2 reversed = -vector;
		// Within the first 8 or last 8 points of the whole line, the end tangent is recomputed at
		// split instead of being kept. For example, with 100 points this happens when split is
		// above 91.
		if (first == 0 && split < 8)
		{
			startTangent = binv(split);
		}
		if (last == binq.Count - 1 && split > binq.Count - 9)
		{
			endTangent = binw(split);
		}
		SimplifyRange(first, split, startTangent, vector);
		SimplifyRange(split, last, reversed, endTangent);
	}
}

/*
 * Builds path geometry for a connector line with optional arrowheads at either end. BuildPaths
 * takes the line from BuildPathsWithOptions using the stored chart data. For each cap that is set,
 * it builds the cap from the outermost segments at that end, may replace the vertex next to the
 * tip so the line stops short of it, and appends the cap path. CalculateBounds measures the data
 * inside the given rectangle and falls back to the rectangle itself. Caps must be set through
 * SetStartCap and SetEndCap before BuildPaths runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;

/// <summary>
/// Represents a drawing end connection line shape renderer.
/// </summary>
internal sealed class ArrowedLineShape : ShapeBuilderBase
{
	private readonly ChartData data;

	/// <summary>
	/// A null cap means that end gets no arrowhead and no trimming.
	/// </summary>
	private Measurement startCap;

	private Measurement endCap;

	public ArrowedLineShape(ChartData end, IDictionary<string, double> adjustValues)
		: base(adjustValues)
	{
		data = end;
	}

	public Measurement GetStartCap()
	{
		return startCap;
	}

	public void SetStartCap(Measurement value)
	{
		startCap = value;
	}

	public Measurement GetEndCap()
	{
		return endCap;
	}

	public void SetEndCap(Measurement value)
	{
		endCap = value;
	}

	private static void AddLineEnd(PathGeometry.PathGeometrySink sink, Measurement lineEnd, Vector2 position, double rotation)
	{
		// Shapes are laid out with the tip at position and the back toward -Y, then turned about
		// position by rotation in radians. For example, width 6 and height 10 at (0,0) put the
		// back corners at (3,-10) and (-3,-10).
		float halfWidth = (float)lineEnd.GetWidth() / 2f;
		float length = (float)lineEnd.GetHeight();
		// Any ArrowHead value without a case leaves the sink untouched.
		switch (lineEnd.GetBrush())
		{
		case ArrowHead.Arrow:
		{
			Vector2 right = new Vector2(position.X + halfWidth, position.Y - length);
			Vector2 left = new Vector2(position.X - halfWidth, position.Y - length);
			// An open arrow goes tip, right corner, back to the tip, then left corner, giving two
			// strokes.
			sink.__nc377981d8f7d8cf31df408b6(position, true, false).__n8dea91b788e5e477db8037e0(Rotate(position, right, rotation), true, false).__n8dea91b788e5e477db8037e0(position, true, false).__n8dea91b788e5e477db8037e0(Rotate(position, left, rotation), true, false);
			break;
		}
		case ArrowHead.Triangle:
		{
			Vector2 right = new Vector2(position.X + halfWidth, position.Y - length);
			Vector2 left = new Vector2(position.X - halfWidth, position.Y - length);
			sink.__nc377981d8f7d8cf31df408b6(position, true, true).__n8dea91b788e5e477db8037e0(Rotate(position, right, rotation), true, false).__n8dea91b788e5e477db8037e0(Rotate(position, left, rotation), true, false);
			break;
		}
		case ArrowHead.Stealth:
		{
			Vector2 right = new Vector2(position.X + halfWidth, position.Y - length);
			// Stealth adds a notch halfway back along the centre line, between the two corners.
			Vector2 middle = new Vector2(position.X, position.Y - length / 2f);
			Vector2 left = new Vector2(position.X - halfWidth, position.Y - length);
			sink.__nc377981d8f7d8cf31df408b6(position, true, true).__n8dea91b788e5e477db8037e0(Rotate(position, right, rotation), true, false).__n8dea91b788e5e477db8037e0(Rotate(position, middle, rotation), true, false).__n8dea91b788e5e477db8037e0(Rotate(position, left, rotation), true, false);
			break;
		}
		case ArrowHead.Oval:
		{
			// The radius is half the smaller of height and width; for example, width 6 and height
			// 10 give 3.
			ImageSize radius = new ImageSize(Math.Min((double)length, lineEnd.GetWidth()) / 2.0, Math.Min((double)length, lineEnd.GetWidth()) / 2.0);
			sink.dcgd(position, radius, true, true);
			break;
		}
		case ArrowHead.Diamond:
		{
			// The diamond is centred on position and reaches half the height each way; the figure
			// starts at position, then traces top, right, bottom, left and top again.
			Vector2 top = new Vector2(position.X, position.Y - length / 2f);
			Vector2 right = new Vector2(position.X + halfWidth, position.Y);
			Vector2 bottom = new Vector2(position.X, position.Y + length / 2f);
			Vector2 left = new Vector2(position.X - halfWidth, position.Y);
			sink.__nc377981d8f7d8cf31df408b6(position, true, true).__n8dea91b788e5e477db8037e0(Rotate(position, top, rotation), true, false).__n8dea91b788e5e477db8037e0(Rotate(position, right, rotation), true, false).__n8dea91b788e5e477db8037e0(Rotate(position, bottom, rotation), true, false).__n8dea91b788e5e477db8037e0(Rotate(position, left, rotation), true, false).__n8dea91b788e5e477db8037e0(Rotate(position, top, rotation), true, false);
			break;
		}
		}
	}

	/// <summary>
	/// Rotates a point around the specified origin by the specified angle.
	/// </summary>
	private static Vector2 Rotate(Vector2 a, Vector2 b, double c)
	{
		// Rotates b about a; for example, a=(0,0), b=(1,0) and c=π/2 give (0,1).
		Vector2 offset = new Vector2(b.X - a.X, b.Y - a.Y);
		Vector2 rotated = PointFactory.bpiv(offset.X * Math.Cos(c) - offset.Y * Math.Sin(c), offset.X * Math.Sin(c) + offset.Y * Math.Cos(c));
		return new Vector2(rotated.X + a.X, rotated.Y + a.Y);
	}

	private static PathGeometry CreateLineEnd(Measurement lineEnd, Vector2 position, double rotation)
	{
		PathGeometry.PathGeometrySink sink = new PathGeometry().dcas().__n8ed5c2f622e7e8f0ba03df8a(FillRule3.Nonzero);
		AddLineEnd(sink, lineEnd, position, rotation);
		return sink.__n10ba31cc23855a3fc2781c4e();
	}

	private static double GetTangentAngle(PathGeometry.PathSegment segment, Vector2 point, double length)
	{
		switch (segment.dcim())
		{
		case PathGeometry.SegmentKind.Figure:
		case PathGeometry.SegmentKind.Line:
		{
			// Uses -Atan2(dx, dy) for the direction from point to the segment's end point, so a
			// segment heading along +Y gives 0 and the cap's back, drawn toward -Y, faces point.
			Vector2 end = segment.dcip();
			return -Math.Atan2(end.X - point.X, end.Y - point.Y);
		}
		case PathGeometry.SegmentKind.QuadraticBezier:
		{
			// A quadratic segment is turned into an mpb through dchy starting at point, then
			// measured like a Bezier segment.
			PathGeometry.mph quadratic = (PathGeometry.mph)segment;
			PathGeometry.mpb bezier = quadratic.dchy(point);
			return bezier.dcfu(point, length);
		}
		case PathGeometry.SegmentKind.Bezier:
			return ((PathGeometry.mpb)segment).dcfu(point, length);
		case PathGeometry.SegmentKind.Arc:
		{
			PathGeometry.mox arc = (PathGeometry.mox)segment;
			PathGeometry.mox.moy enumerator = arc.dcdo(point);
			// An arc that yields no pieces gives angle 0; otherwise only its last piece is used.
			if (!enumerator.MoveNext())
			{
				return 0.0;
			}
			PathGeometry.mpb last = enumerator.Current;
			while (enumerator.MoveNext())
			{
				last = enumerator.Current;
			}
			return last.dcfu(point, length);
		}
		default:
			return 0.0;
		}
	}

	public override ClipRegion CalculateBounds(RectangleInfo adjustedSizeWithLineWidth)
	{
		ClipRegion defaultBounds = new ClipRegion(adjustedSizeWithLineWidth.GetLeft(), adjustedSizeWithLineWidth.GetTop(), adjustedSizeWithLineWidth.GetWidth(), adjustedSizeWithLineWidth.GetHeight());
		// Without data, and also when the measured box has zero width or height or zov holds, the
		// plain rectangle is returned.
		if (data == null)
		{
			return defaultBounds;
		}
		AngleLookup context = CreateContext(adjustedSizeWithLineWidth, data);
		BoundsData boundsData = data.bqmw();
		ClipRegion bounds = boundsData.aqxt(context, default(Vector2));
		if (bounds.zor() == 0.0 || bounds.zot() == 0.0 || bounds.zov())
		{
			return defaultBounds;
		}
		// The measured offsets are relative to the rectangle, so its left and top are added back.
		return new ClipRegion(bounds.zpb() + adjustedSizeWithLineWidth.GetLeft(), bounds.zpc() + adjustedSizeWithLineWidth.GetTop(), bounds.zor(), bounds.zot());
	}

	private static bool TryAdjustPoint(Vector2 point, Vector2 anchor, Vector2 target, double distance, out Vector2 result)
	{
		// Moves point toward target by sqrt(d² − n²), where n is point's distance from anchor; for
		// example, d=10 and n=6 move it 8. It returns false and leaves point unchanged when n ≥ d
		// or n is under 0.0001.
		float num = (point - anchor).Length();
		result = point;
		if ((double)num >= distance)
		{
			return false;
		}
		if ((double)num < 0.0001)
		{
			return false;
		}
		double num2 = Math.Sqrt(distance * distance - (double)(num * num));
		Vector2 vector = new Vector2(target.X - point.X, target.Y - point.Y);
		vector = Vector2.Normalize(vector);
		vector *= (float)num2;
		point += vector;
		result = point;
		return true;
	}

	private static PathGeometry CreateCap(Measurement basePoint, PathGeometry.PathSegment[] bezierTail, out Vector2? adjustedPoint)
	{
		// The tail needs at least two segments: [0] is the capped segment, whose end point is the
		// tip, and [1] gives the neighbouring point. A third segment is needed before that point
		// can be adjusted.
		Vector2 point = bezierTail[1].dcip();
		PathGeometry.PathSegment end = bezierTail[0];
		adjustedPoint = null;
		Vector2 adjusted;
		if (bezierTail.Length >= 3 && TryAdjustPoint(point, end.dcip(), bezierTail[2].dcip(), basePoint.GetHeight(), out adjusted))
		{
			adjustedPoint = adjusted;
		}
		// The tangent is measured from the adjusted point when there is one, otherwise from the
		// original point.
		double rotation = GetTangentAngle(end, adjustedPoint.GetValueOrDefault(point), 1.0);
		PathGeometry cap = CreateLineEnd(basePoint, end.dcip(), rotation);
		cap.dcaq(true);
		return cap;
	}

	public override PathGeometry[] BuildPaths(RectangleInfo adjustedSizeWithLineWidth)
	{
		PathGeometry[] paths = BuildPathsWithOptions(adjustedSizeWithLineWidth, data);
		if (GetStartCap() == null && GetEndCap() == null)
		{
			return paths;
		}
		List<PathGeometry> list = paths.ToList();
		if (GetEndCap() != null)
		{
			PathGeometry last = paths.Last();
			// Reverse then Take(3) yields the last, second-last and third-last segments, in that
			// order.
			PathGeometry.PathSegment[] tail = last.Reverse().Take(3).ToArray();
			Vector2? endPoint;
			PathGeometry endCapPath = CreateCap(GetEndCap(), tail, out endPoint);
			if (endPoint.HasValue)
			{
				PathGeometry.PathGeometrySink sink = new PathGeometry().dcas();
				int count = last.Count();
				PathGeometry.PathSegmentEnumerator enumerator = last.dcat();
				// MoveNext runs before the index test, so on exit Current is the second-last
				// segment. The segments before it are copied, it is re-added through dcgm with the
				// adjusted point, and the last segment is dropped.
				for (int i = 0; enumerator.MoveNext() && i < count - 2; i++)
				{
					sink.dcgl(enumerator.Current);
				}
				sink.dcgm(enumerator.Current, endPoint.Value);
				list[paths.Length - 1] = sink.__n10ba31cc23855a3fc2781c4e();
			}
			// Caps are appended after the line paths, with the end cap before the start cap.
			list.Add(endCapPath);
		}
		if (GetStartCap() != null)
		{
			// Taken from the original first path, while the rewrite below reads list[0], so an
			// end-cap rewrite of a single path is kept.
			PathGeometry.PathSegment[] head = paths.First().Take(3).ToArray();
			Vector2? startPoint;
			PathGeometry startCapPath = CreateCap(GetStartCap(), head, out startPoint);
			if (startPoint.HasValue)
			{
				PathGeometry first = list[0];
				PathGeometry.PathGeometrySink sink = new PathGeometry().dcas();
				PathGeometry.PathSegmentEnumerator enumerator = first.dcat();
				enumerator.MoveNext();
				PathGeometry.PathSegment current = enumerator.Current;
				sink.dcgm(current, startPoint.Value);
				// Skips the second segment: the first is re-added through dcgm with the adjusted
				// point, and copying resumes from the third.
				enumerator.MoveNext();
				while (enumerator.MoveNext())
				{
					sink.dcgl(enumerator.Current);
				}
				list[0] = sink.__n10ba31cc23855a3fc2781c4e();
			}
			list.Add(startCapPath);
		}
		return list.ToArray();
	}

	public override ImageSize TransformRectangle(ImageSize inflate)
	{
		// Negative components are clamped to zero; for example, (-2, 3) becomes (0, 3).
		return new ImageSize(Math.Max(inflate.anzn(), 0.0), Math.Max(inflate.anzp(), 0.0));
	}
}

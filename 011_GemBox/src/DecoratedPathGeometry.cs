/*
 * Adds line-end markers to the paths produced by the base effect. When a start or end marker is
 * set, the few segments at that end give the marker's tip position and direction, a filled figure
 * of the marker's shape is built there, and the figure is appended to the returned paths. If the
 * end segment is shorter than the marker length, the path is rebuilt without that segment and
 * stops at a point moved toward the vertex before it. ComputeBounds and ClampSize supply the
 * effect's render bounds and non-negative sizes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class DecoratedPathGeometry : PathEffect
{
	/// <summary>
	/// Passed to the base path builder and used for margins in ComputeBounds; when it is null,
	/// ComputeBounds returns the renderer's rectangle.
	/// </summary>
	private readonly FontProgram arrowCache;

	/// <summary>
	/// Null means no marker at the start; the getters and setters below only read and assign these
	/// two fields.
	/// </summary>
	private LineEnding? beginMark;

	private LineEnding? endMark;

	public DecoratedPathGeometry(FontProgram arrowCache, IDictionary<string, double>? markerOptions)
		: base(markerOptions)
	{
		this.arrowCache = arrowCache;
	}

	public LineEnding? GetStartCap()
	{
		return beginMark;
	}

	public void SetStartCap(LineEnding? value)
	{
		beginMark = value;
	}

	public LineEnding? GetEndCap()
	{
		return endMark;
	}

	public void SetEndCap(LineEnding? value)
	{
		endMark = value;
	}

	/// <summary>
	/// Builds the marker in an unrotated frame where the tip sits at location and the base lies
	/// MarkerLength away along −Y, with corners offset by half the marker width; each corner is
	/// then rotated about location by angle. Shapes not handled here add nothing.
	/// </summary>
	private static void FigureSegments(Geometry2.GeometrySink fig, LineEnding markGeometry, System.Numerics.Vector2 location, double angle)
	{
		float num = (float)markGeometry.MarkerWidth() / 2f;
		float num2 = (float)markGeometry.MarkerLength();
		ArrowShape markerType = markGeometry.MarkerType();
		switch (markerType)
		{
		case ArrowShape.Arrow:
		{
			System.Numerics.Vector2 vector2 = new System.Numerics.Vector2(location.X + num, location.Y - num2);
			System.Numerics.Vector2 vector3 = new System.Numerics.Vector2(location.X - num, location.Y - num2);
			// Arrow is drawn as tip, one corner, back to the tip, then the other corner, which
			// gives two strokes from the tip.
			fig.StartFigure(location, true, false).LineSegment(RotateMarkLocation(location, vector2, angle), true, false).LineSegment(location, true, false)
				.LineSegment(RotateMarkLocation(location, vector3, angle), true, false);
			break;
		}
		case ArrowShape.Triangle:
		{
			System.Numerics.Vector2 vector4 = new System.Numerics.Vector2(location.X + num, location.Y - num2);
			System.Numerics.Vector2 vector5 = new System.Numerics.Vector2(location.X - num, location.Y - num2);
			fig.StartFigure(location, true, true).LineSegment(RotateMarkLocation(location, vector4, angle), true, false).LineSegment(RotateMarkLocation(location, vector5, angle), true, false);
			break;
		}
		case ArrowShape.Stealth:
		{
			System.Numerics.Vector2 vector6 = new System.Numerics.Vector2(location.X + num, location.Y - num2);
			// The stealth notch sits on the centre line, halfway back between the two corners.
			System.Numerics.Vector2 vector7 = new System.Numerics.Vector2(location.X, location.Y - num2 / 2f);
			System.Numerics.Vector2 vector8 = new System.Numerics.Vector2(location.X - num, location.Y - num2);
			fig.StartFigure(location, true, true).LineSegment(RotateMarkLocation(location, vector6, angle), true, false).LineSegment(RotateMarkLocation(location, vector7, angle), true, false).LineSegment(RotateMarkLocation(location, vector8, angle), true, false);
			break;
		}
		case ArrowShape.Oval:
			// A circle centred on location whose radius is half the smaller of length and width;
			// for example, length 6 and width 4 give radius 2.
			fig.EllipticalArc(location, new PageSize(Math.Min((double)num2, markGeometry.MarkerWidth()) / 2.0, Math.Min((double)num2, markGeometry.MarkerWidth()) / 2.0), true, true);
			break;
		case ArrowShape.Diamond:
		{
			// The diamond is centred on location rather than tipped there: its points lie half the
			// length behind and ahead and half the width to each side, and the outline closes back
			// to the first point.
			System.Numerics.Vector2 vector9 = new System.Numerics.Vector2(location.X, location.Y - num2 / 2f);
			System.Numerics.Vector2 vector10 = new System.Numerics.Vector2(location.X + num, location.Y);
			System.Numerics.Vector2 vector11 = new System.Numerics.Vector2(location.X, location.Y + num2 / 2f);
			System.Numerics.Vector2 vector12 = new System.Numerics.Vector2(location.X - num, location.Y);
			fig.StartFigure(location, true, true).LineSegment(RotateMarkLocation(location, vector9, angle), true, false).LineSegment(RotateMarkLocation(location, vector10, angle), true, false)
				.LineSegment(RotateMarkLocation(location, vector11, angle), true, false)
				.LineSegment(RotateMarkLocation(location, vector12, angle), true, false)
				.LineSegment(RotateMarkLocation(location, vector9, angle), true, false);
			break;
		}
		default:
			return;
		}
	}

	/// <summary>
	/// Rotates the point about originPoint by rotateAngle radians using the standard rotation
	/// matrix; for example, (1,0) about (0,0) by π/2 gives about (0,1).
	/// </summary>
	private static System.Numerics.Vector2 RotateMarkLocation(System.Numerics.Vector2 originPoint, System.Numerics.Vector2 pointToRotate, double rotateAngle)
	{
		System.Numerics.Vector2 val = new System.Numerics.Vector2(pointToRotate.X - originPoint.X, pointToRotate.Y - originPoint.Y);
		System.Numerics.Vector2 val2 = Matrix3x2Factory.CreateVector(val.X * Math.Cos(rotateAngle) - val.Y * Math.Sin(rotateAngle), val.X * Math.Sin(rotateAngle) + val.Y * Math.Cos(rotateAngle));
		return new System.Numerics.Vector2(val2.X + originPoint.X, val2.Y + originPoint.Y);
	}

	/// <summary>
	/// Each marker gets its own geometry with the nonzero fill rule.
	/// </summary>
	private static Geometry2 AddFigure(LineEnding markGeometry, System.Numerics.Vector2 location, double angle)
	{
		Geometry2.GeometrySink fig = new Geometry2().Figures().SetFillRule(PathFillRule.Nonzero);
		FigureSegments(fig, markGeometry, location, angle);
		return fig.End();
	}

	/// <summary>
	/// Gives the direction from point toward the segment's point. For figure and line segments,
	/// Atan2 takes x before y, so the angle is measured from +Y: point (0,0) with segment point
	/// (0,10) gives 0, and (10,0) gives −π/2, which turns the figure's −Y base to −X so the tip
	/// faces +X. Curves use the end angle of their cubic form; an arc uses its last Bezier piece,
	/// or 0 if it yields none.
	/// </summary>
	private static double CalculateAngle(Geometry2.PathSegment segment, System.Numerics.Vector2 point, double tolerance)
	{
		switch (segment.GetSegmentKind())
		{
		case Geometry2.SegmentKind.Figure:
		case Geometry2.SegmentKind.Line:
		{
			System.Numerics.Vector2 segmentPoint = segment.GetPoint();
			return -Math.Atan2(segmentPoint.X - point.X, segmentPoint.Y - point.Y);
		}
		case Geometry2.SegmentKind.QuadraticBezier:
		{
			Geometry2.QuadraticBezierSegment quadratic = (Geometry2.QuadraticBezierSegment)segment;
			Geometry2.BezierSegment cubic = quadratic.ToCubicBezier(point);
			return cubic.GetEndAngle(point, tolerance);
		}
		case Geometry2.SegmentKind.Bezier:
			return ((Geometry2.BezierSegment)segment).GetEndAngle(point, tolerance);
		case Geometry2.SegmentKind.Arc:
		{
			Geometry2.ArcSegment.ArcSegmentEnumerator enumerator = ((Geometry2.ArcSegment)segment).GetBezierSegments(point);
			if (!enumerator.MoveNext())
			{
				return 0.0;
			}
			Geometry2.BezierSegment last = enumerator.Current;
			while (enumerator.MoveNext())
			{
				last = enumerator.Current;
			}
			return last.GetEndAngle(point, tolerance);
		}
		default:
			return 0.0;
		}
	}

	/// <summary>
	/// Margin bounds are computed at the origin and then offset by the renderer's X and Y; when
	/// they have zero width or height or are empty, the renderer's own rectangle is returned
	/// instead.
	/// </summary>
	public override Bounds3 ComputeBounds(RenderContext4 renderer)
	{
		Bounds3 clipRect = new Bounds3(renderer.X(), renderer.Y(), renderer.Width(), renderer.Height());
		if (arrowCache == null)
		{
			return clipRect;
		}
		NamedValueTable values = ResolveValues(renderer, arrowCache);
		Margins margins = arrowCache.GetMargins();
		Bounds3 val2 = margins.CalculateRenderBounds(values, default(System.Numerics.Vector2));
		if (val2.Width() == 0.0 || val2.Height() == 0.0 || val2.IsEmpty())
		{
			return clipRect;
		}
		return new Bounds3(val2.X() + renderer.X(), val2.Y() + renderer.Y(), val2.Width(), val2.Height());
	}

	/// <summary>
	/// Measures d = |begin − end|. Only when 0.0001 ≤ d &lt; radius does it move begin toward
	/// midPoint by sqrt(radius² − d²) and return true; radius 5 and d 3, for example, move begin 4
	/// units. Otherwise curveEndPoint stays at begin and the result is false.
	/// </summary>
	private static bool CalculateIntersectionPoint(System.Numerics.Vector2 beginPoint, System.Numerics.Vector2 endPoint, System.Numerics.Vector2 midPoint, double intersectionPointRadius, out System.Numerics.Vector2 curveEndPoint)
	{
		System.Numerics.Vector2 val = beginPoint - endPoint;
		float num = val.Length();
		curveEndPoint = beginPoint;
		if (num >= intersectionPointRadius)
		{
			return false;
		}
		if (num < 0.0001)
		{
			return false;
		}
		double num2 = Math.Sqrt(intersectionPointRadius * intersectionPointRadius - num * num);
		System.Numerics.Vector2 val2 = new System.Numerics.Vector2(midPoint.X - beginPoint.X, midPoint.Y - beginPoint.Y);
		val2 = System.Numerics.Vector2.Normalize(val2);
		val2 *= (float)num2;
		beginPoint += val2;
		curveEndPoint = beginPoint;
		return true;
	}

	/// <summary>
	/// borderSegments[0] is the segment at the path's end, [1] its neighbour and [2] the one after,
	/// and at least two entries are needed. The tip goes at [0]'s point, and the angle is taken
	/// from the shifted location when the intersection applies, otherwise from [1]'s point.
	/// </summary>
	private static Geometry2 CalculateFigure(LineEnding markGeometry, Geometry2.PathSegment[] borderSegments, out System.Numerics.Vector2? curvedLocation)
	{
		System.Numerics.Vector2 val = borderSegments[1].GetPoint();
		Geometry2.PathSegment val2 = borderSegments[0];
		curvedLocation = null;
		if (borderSegments.Length >= 3 && CalculateIntersectionPoint(val, val2.GetPoint(), borderSegments[2].GetPoint(), markGeometry.MarkerLength(), out System.Numerics.Vector2 val3))
		{
			curvedLocation = val3;
		}
		double angle = CalculateAngle(val2, curvedLocation.GetValueOrDefault(val), 1.0);
		Geometry2 figure = AddFigure(markGeometry, val2.GetPoint(), angle);
		figure.SetFilled(true);
		return figure;
	}

	/// <summary>
	/// The end marker is handled before the start marker, and each figure is appended after the
	/// existing paths.
	/// </summary>
	public override Geometry2[] GetDecoratedPaths(RenderContext4 renderer)
	{
		Geometry2[] paths = GetDecoratedPaths(renderer, arrowCache);
		if (GetStartCap() == null && GetEndCap() == null)
		{
			return paths;
		}
		List<Geometry2> list = paths.ToList();
		if (GetEndCap() != null)
		{
			Geometry2 lastPath = paths.Last();
			// Reversed, so index 0 is the last segment of the last path.
			Geometry2.PathSegment[] endSegments = Enumerable.Reverse<Geometry2.PathSegment>(lastPath).Take(3).ToArray();
			System.Numerics.Vector2? endLocation;
			Geometry2 endFigure = CalculateFigure(GetEndCap(), endSegments, out endLocation);
			if (endLocation.HasValue)
			{
				Geometry2.GeometrySink sink = new Geometry2().Figures();
				int count = Enumerable.Count<Geometry2.PathSegment>(lastPath);
				Geometry2.PathSegmentEnumerator enumerator = lastPath.GetSegmentEnumerator();
				// With count segments, the loop adds the first count−2 and leaves Current on the
				// second-to-last, which is redirected to the shifted end while the last segment is
				// dropped. For example, count 4 adds segments 0 and 1, redirects 2 and drops 3.
				for (int i = 0; enumerator.MoveNext() && i < count - 2; i++)
				{
					sink.AddSegment(enumerator.Current);
				}
				sink.AddSegmentTo(enumerator.Current, endLocation.Value);
				list[paths.Length - 1] = sink.End();
			}
			list.Add(endFigure);
		}
		if (GetStartCap() != null)
		{
			// The segments are read from the original first path, but the rebuild below starts
			// from list[0], which already holds any end trim when there is only one path.
			Geometry2.PathSegment[] startSegments = paths.First().Take(3).ToArray();
			System.Numerics.Vector2? startLocation;
			Geometry2 startFigure = CalculateFigure(GetStartCap(), startSegments, out startLocation);
			if (startLocation.HasValue)
			{
				Geometry2 firstPath = list[0];
				Geometry2.GeometrySink sink = new Geometry2().Figures();
				Geometry2.PathSegmentEnumerator enumerator = firstPath.GetSegmentEnumerator();
				// The first segment, where the figure starts, is moved to the shifted start, the
				// second is skipped, and the rest are copied.
				enumerator.MoveNext();
				Geometry2.PathSegment current = enumerator.Current;
				sink.AddSegmentTo(current, startLocation.Value);
				enumerator.MoveNext();
				while (enumerator.MoveNext())
				{
					sink.AddSegment(enumerator.Current);
				}
				list[0] = sink.End();
			}
			list.Add(startFigure);
		}
		return list.ToArray();
	}

	/// <summary>
	/// Negative dimensions clamp to zero, so (−3, 4) becomes (0, 4).
	/// </summary>
	public override PageSize ClampSize(PageSize size)
	{
		return new PageSize(Math.Max(size.Width(), 0.0), Math.Max(size.Height(), 0.0));
	}
}

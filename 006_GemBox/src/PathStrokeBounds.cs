/*
 * Turns a path's fill and pen into boxes: a filled figure whose consecutive line segments trace a
 * rectangle becomes one box, and a stroked line that passes the horizontal or vertical test
 * becomes a box widened by half the pen width. EnumerateBounds merges the element's transform into
 * the caller's matrix, then yields fill boxes before stroke boxes. Both helpers walk the path one
 * figure at a time, with ReadFigureSegments collecting each figure's segments into a reused list,
 * and they test points after transforming them. Segments that fail these tests yield nothing.
 */
using System;
using System.Collections.Generic;
using System.Numerics;

internal sealed class PathStrokeBounds : ContentElement
{
	private readonly PathBuilder pathSource;
	private readonly ColorValue2 strokeStyle;
	private readonly Pen2 strokeSettings;

	public PathStrokeBounds(PathBuilder pathSource, ColorValue2 strokeStyle, Pen2 strokeSettings, Matrix3x2 transform) : base(transform)
	{
		// Only the path is checked for null; the fill value and the pen are stored as given.
		this.pathSource = pathSource ?? throw new ArgumentNullException(ResourceStrings.GetString(-1865249544));
		this.strokeStyle = strokeStyle;
		this.strokeSettings = strokeSettings;
	}

	public PathBuilder GetPathSource() => this.pathSource;

	public ColorValue2 GetStrokeStyle() => this.strokeStyle;

	public Pen2 GetStrokeSettings() => this.strokeSettings;

	public override ContentKind Kind() => ContentKind.Path;

	public IEnumerable<PathItem> EnumerateBounds(Matrix3x2 transform)
	{
		var elementTransform = this.bawd();
		// Merges the element's transform into this copy of the caller's matrix, so every later
		// point test uses the combined mapping.
		MatrixExtensions.PrependMultiply(ref transform, in elementTransform);

		// Each half is skipped when its aykd or chaf test is true.
		if (!this.GetStrokeStyle().aykd())
			foreach (var item in EnumerateFillBounds(this.GetPathSource(), transform, this.GetStrokeStyle()))
				yield return item;

		if (!this.GetStrokeSettings().chaf())
			foreach (var item in EnumerateStrokeBounds(this.GetPathSource(), transform, this.GetStrokeSettings()))
				yield return item;
	}

	private static IEnumerable<PathItem> EnumerateFillBounds(PathBuilder dataSource, Matrix3x2 transform, ColorValue2 fill)
	{
		var segments = new List<PathBuilder.PathSegment>();
		var dataEnumerator = dataSource.csvr();
		// Moves onto the first item; if it is not a figure, the while loop never runs and nothing
		// is yielded.
		dataEnumerator.MoveNext();

		while (dataEnumerator.Current.ctbh() == PathBuilder.SegmentKind.Figure)
		{
			var figure = (PathBuilder.PathFigure)dataEnumerator.Current;
			var previousPoint = figure.ctdf();
			// Leaves the enumerator on the next figure, which is what the while condition reads on
			// the next pass.
			ReadFigureSegments(ref dataEnumerator, segments);

			// Each pass looks at three consecutive segments ending at segmentIndex, plus the one
			// after. previousPoint is the start of the first, so the five points passed on are the
			// corners traced by four edges.
			for (var segmentIndex = 2; segmentIndex < segments.Count; segmentIndex++)
			{
				var firstSegment = segments[segmentIndex - 2];
				var secondSegment = segments[segmentIndex - 1];
				var thisSegment = segments[segmentIndex];
				// Past the last segment a default segment stands in. The fourth edge is then
				// accepted only if the figure is closed (ctdh), and it runs back to the figure's
				// start point.
				var nextSegment = segmentIndex != segments.Count - 1 ? segments[segmentIndex + 1] : default(PathBuilder.PathSegment);

				if (firstSegment.ctbh() == PathBuilder.SegmentKind.Line && secondSegment.ctbh() == PathBuilder.SegmentKind.Line && thisSegment.ctbh() == PathBuilder.SegmentKind.Line &&
					(nextSegment.ctbh() == default(PathBuilder.SegmentKind) && figure.ctdh() || nextSegment.ctbh() == PathBuilder.SegmentKind.Line))
				{
					var result = GetRectangleBounds(previousPoint, firstSegment.ctbk(), secondSegment.ctbk(), thisSegment.ctbk(),
						nextSegment.ctbh() == PathBuilder.SegmentKind.Line ? nextSegment.ctbk() : previousPoint, transform);

					if (result.HasValue)
					{
						yield return new PathItem(result.Value, fill);
						previousPoint = thisSegment.ctbk();
						// With the loop increment, the next window starts at segmentIndex + 1,
						// whose start is the third segment's end just stored in previousPoint.
						segmentIndex += 2;
						continue;
					}
				}

				// No rectangle here, so the window slides one segment and the start point becomes
				// the first segment's end.
				previousPoint = firstSegment.ctbk();
			}
		}
	}

	private static IEnumerable<PathItem> EnumerateStrokeBounds(PathBuilder dataSource, Matrix3x2 transform, Pen2 pen)
	{
		var halfStrokeWidth = pen.chae() / 2d;
		// A non-default chah also extends the box along the line by half the width; otherwise the
		// box stops at the endpoints.
		var diagonalOffset = pen.chah() != default ? halfStrokeWidth : 0d;

		var segments = new List<PathBuilder.PathSegment>();
		var dataEnumerator = dataSource.csvr();
		dataEnumerator.MoveNext();

		while (dataEnumerator.Current.ctbh() == PathBuilder.SegmentKind.Figure)
		{
			var figure = (PathBuilder.PathFigure)dataEnumerator.Current;
			var startPoint = figure.ctdf();
			ReadFigureSegments(ref dataEnumerator, segments);

			foreach (var segment in segments)
			{
				if (segment.ctbh() == PathBuilder.SegmentKind.Line)
				{
					var result = GetLineBounds(startPoint, segment.ctbk(), transform, halfStrokeWidth, diagonalOffset);

					if (result.HasValue)
						yield return new PathItem(result.Value, pen.chad());
				}

				// Every segment, line or not, moves the start point to its end, so the next line
				// begins where the path is.
				startPoint = segment.ctbk();
			}

			// A closed figure with more than one segment also gets its closing edge, from the last
			// segment's end back to the figure's start.
			if (figure.ctdh() && segments.Count > 1)
			{
				var lastSegment = segments[segments.Count - 1];
				var closingResult = GetLineBounds(lastSegment.ctbk(), figure.ctdf(), transform, halfStrokeWidth, diagonalOffset);

				if (closingResult.HasValue)
					yield return new PathItem(closingResult.Value, pen.chad());
			}
		}
	}

	private static void ReadFigureSegments(ref PathBuilder.PathSegmentEnumerator pathEnumerator, List<PathBuilder.PathSegment> segments)
	{
		// The list is reused across figures, so it is cleared first.
		segments.Clear();

		while (pathEnumerator.MoveNext())
		{
			var currentSegment = pathEnumerator.Current;

			// Stops on the next figure without consuming it, so the caller's loop can start that
			// figure.
			if (currentSegment.ctbh() == PathBuilder.SegmentKind.Figure)
				break;

			segments.Add(currentSegment);
		}
	}

	private static Bounds? GetRectangleBounds(Vector2 point0, Vector2 point1, Vector2 point2, Vector2 point3, Vector2 point4, Matrix3x2 transform)
	{
		point0 = MatrixExtensions.ntd(in transform, in point0);
		point1 = MatrixExtensions.ntd(in transform, in point1);
		point2 = MatrixExtensions.ntd(in transform, in point2);
		point3 = MatrixExtensions.ntd(in transform, in point3);
		point4 = MatrixExtensions.ntd(in transform, in point4);

		// Either the first edge runs along X-constant and the next along Y-constant, or the other
		// way round, and the fifth point must come back at least to point0. Example: (0,0),
		// (0,10), (5,10), (5,0), (0,0) take the first branch. Since 5 > 0, point4.X must be <= 0,
		// and it is, which gives bounds (0, 0, 5, 10).
		if (FloatCompare.yxy(point0.X, point1.X) && FloatCompare.yxy(point1.Y, point2.Y) &&
			FloatCompare.yxy(point3.X, point2.X) && FloatCompare.yxy(point3.Y, point0.Y) && FloatCompare.yxy(point4.Y, point3.Y) &&
			(FloatCompare.yxx(point3.X, point0.X) <= 0 ? FloatCompare.yxx(point4.X, point0.X) >= 0 : FloatCompare.yxx(point4.X, point0.X) <= 0)
			||
			FloatCompare.yxy(point0.Y, point1.Y) && FloatCompare.yxy(point1.X, point2.X) &&
			FloatCompare.yxy(point3.Y, point2.Y) && FloatCompare.yxy(point3.X, point0.X) && FloatCompare.yxy(point4.X, point3.X) &&
			(FloatCompare.yxx(point3.Y, point0.Y) <= 0 ? FloatCompare.yxx(point4.Y, point0.Y) >= 0 : FloatCompare.yxx(point4.Y, point0.Y) <= 0))
		{
			double minX = Math.Min(Math.Min(point0.X, point1.X), Math.Min(point2.X, point3.X));
			double minY = Math.Min(Math.Min(point0.Y, point1.Y), Math.Min(point2.Y, point3.Y));
			double maxX = Math.Max(Math.Max(point0.X, point1.X), Math.Max(point2.X, point3.X));
			double maxY = Math.Max(Math.Max(point0.Y, point1.Y), Math.Max(point2.Y, point3.Y));

			// The box spans the extremes of the first four corners; the fifth point only checks
			// the closing edge.
			return new Bounds(minX, minY, maxX - minX, maxY - minY);
		}

		return default;
	}

	private static Bounds? GetLineBounds(Vector2 startPoint, Vector2 endPoint, Matrix3x2 transform, double halfStrokeWidth, double diagonalOffset)
	{
		startPoint = MatrixExtensions.ntd(in transform, in startPoint);
		endPoint = MatrixExtensions.ntd(in transform, in endPoint);

		// Example: a vertical line from (10,0) to (10,20) with width 4 and a zero offset gives a
		// box from (8,0) to (12,20). The half width is added in transformed coordinates.
		if (FloatCompare.yxy(startPoint.X, endPoint.X))
		{
			double x = (startPoint.X + endPoint.X) / 2f;
			double y0, y1;

			if (startPoint.Y <= endPoint.Y)
			{
				y0 = startPoint.Y;
				y1 = endPoint.Y;
			}
			else
			{
				y0 = endPoint.Y;
				y1 = startPoint.Y;
			}

			return new Bounds(PolygonGeometry2.CreateVector(x - halfStrokeWidth, y0 - diagonalOffset), PolygonGeometry2.CreateVector(x + halfStrokeWidth, y1 + diagonalOffset));
		}

		if (FloatCompare.yxy(startPoint.Y, endPoint.Y))
		{
			double y = (startPoint.Y + endPoint.Y) / 2f;
			double x0, x1;

			if (startPoint.X <= endPoint.X)
			{
				x0 = startPoint.X;
				x1 = endPoint.X;
			}
			else
			{
				x0 = endPoint.X;
				x1 = startPoint.X;
			}

			return new Bounds(PolygonGeometry2.CreateVector(x0 - diagonalOffset, y - halfStrokeWidth), PolygonGeometry2.CreateVector(x1 + diagonalOffset, y + halfStrokeWidth));
		}

		// Lines that pass neither test return null, and the caller drops them.
		return default;
	}
}

/*
 * Represents an axis-aligned rectangle given by a start corner and the opposite corner. The
 * constructor computes its corners, size, perimeter and bounds once, and every field is readonly.
 * The rectangle serves as a closed, filled contour for path building, as its own geometry and
 * single segment, and as a perimeter walker that maps a distance to a point on an edge. Any
 * non-identity transform turns it into a PolygonGeometry built from the corners.
 */
using System;
using System.Collections.Generic;
using System.Numerics;

internal sealed class RectangleGeometry : Brush3, GeometryContour, PerimeterPointProvider
{
	private readonly Vector2 topLeft;
	private readonly Vector2 bottomRight;
	private readonly Coordinate[] corners;
	private readonly float halfPerimeter;
	private readonly float perimeter;
	private readonly Coordinate startPoint;
	private readonly FloatPoint size;

	public RectangleGeometry(float x, float y, float width, float height)
		: this(new Coordinate(x, y), new FloatPoint(width, height))
	{
	}

	/// <summary>
	/// The corners are stored as location, then (opposite X, location Y), then the opposite corner,
	/// then (location X, opposite Y). Size is the opposite corner minus the location, so it is
	/// negative on an axis where the opposite corner lies below that coordinate.
	/// </summary>
	public RectangleGeometry(Coordinate location, Coordinate oppositeCorner)
	{
		startPoint = location;
		topLeft = (Vector2)location;
		bottomRight = (Vector2)oppositeCorner;
		size = new FloatPoint(oppositeCorner.GetX() - location.GetX(), oppositeCorner.GetY() - location.GetY());
		corners = new[]
		{
			(Coordinate)topLeft,
			(Coordinate)new Vector2(bottomRight.X, topLeft.Y),
			(Coordinate)bottomRight,
			(Coordinate)new Vector2(topLeft.X, bottomRight.Y)
		};
		// For a 10 by 4 rectangle, halfPerimeter is 14 and perimeter is 28.
		halfPerimeter = GetSize().GetX() + GetSize().GetY();
		perimeter = halfPerimeter * 2f;
		Bounds = new FloatRect(GetStartPoint(), GetSize());
	}

	public RectangleGeometry(Coordinate location, FloatPoint size)
		: this(location, location + size)
	{
	}

	public RectangleGeometry(FloatRect rectangle)
		: this(rectangle.GetLocation(), rectangle.GetLocation() + rectangle.GetSize())
	{
	}

	public FloatRect Bounds { get; private set; }

	public FillMode2 Brush { get; set; }

	public float Opacity { get; set; }

	public bool IsFilled => true;

	public ReadOnlyMemory<Coordinate> Points => corners;

	public ContourClosure Closure => ContourClosure.Closed;

	public Coordinate GetStartPoint()
	{
		return startPoint;
	}

	public float GetLeft()
	{
		return GetLeftX();
	}

	public float GetLeftX()
	{
		return topLeft.X;
	}

	public float GetRightX()
	{
		return bottomRight.X;
	}

	public float GetTop()
	{
		return GetTopY();
	}

	public float GetTopY()
	{
		return topLeft.Y;
	}

	public float GetBottomY()
	{
		return bottomRight.Y;
	}

	public FloatPoint GetSize()
	{
		return size;
	}

	public float GetWidth()
	{
		return GetSize().GetX();
	}

	public float GetHeight()
	{
		return GetSize().GetY();
	}

	public Coordinate GetCenter()
	{
		return (Coordinate)((topLeft + bottomRight) / 2f);
	}

	/// <summary>
	/// Only the polygon's bounds are kept, so a polygon that is not axis-aligned becomes its
	/// bounding box.
	/// </summary>
	public static explicit operator RectangleGeometry(PolygonGeometry polygon)
	{
		return new RectangleGeometry(polygon.Bounds.GetX(), polygon.Bounds.GetY(), polygon.Bounds.GetWidth(), polygon.Bounds.GetHeight());
	}

	public Brush3 TransformBy(Matrix3x2 transform)
	{
		// An identity transform returns this same instance instead of a copy.
		if (transform.IsIdentity)
			return this;

		return new PolygonGeometry(new PointList(corners).Transform(transform));
	}

	/// <summary>
	/// Traces the corners in their stored order and closes the figure back to the first corner.
	/// </summary>
	public void AddToFigure(PathBuilder.Figure figure)
	{
		figure.StartAt((Vector2)corners[0], true, true);
		figure.LineTo((Vector2)corners[1], true, false);
		figure.LineTo((Vector2)corners[2], true, false);
		figure.LineTo((Vector2)corners[3], true, false);
		figure.Close();
	}

	/// <summary>
	/// The edges are walked in order top, right, bottom, left, each paired with a fixed Position
	/// (3.1415927, -1.5707964, 0, 1.5707964). For a 10 by 4 rectangle, a distance of 30 wraps to 2,
	/// giving (left + 2, top). A distance of 15 passes the top edge (10) and the right edge (4),
	/// leaving 1 on the bottom edge at (right - 1, bottom).
	/// </summary>
	ColorStop2 PerimeterPointProvider.GetPointAtDistance(float distance)
	{
		distance %= perimeter;
		if (distance < GetWidth())
			return new ColorStop2 { Color = (Coordinate)new Vector2(GetLeft() + distance, GetTop()), Position = 3.1415927f };

		distance -= GetWidth();
		if (distance < GetHeight())
			return new ColorStop2 { Color = (Coordinate)new Vector2(GetRightX(), GetTop() + distance), Position = -1.5707964f };

		distance -= GetHeight();
		if (distance < GetWidth())
			return new ColorStop2 { Color = (Coordinate)new Vector2(GetRightX() - distance, GetBottomY()), Position = 0f };

		distance -= GetWidth();
		return new ColorStop2 { Color = (Coordinate)new Vector2(GetLeft(), GetBottomY() - distance), Position = 1.5707964f };
	}

	/// <summary>
	/// The rectangle is its own only segment.
	/// </summary>
	public IEnumerable<GeometryContour> GetSegments()
	{
		yield return this;
	}

	public Brush3 AsGeometry()
	{
		return this;
	}
}

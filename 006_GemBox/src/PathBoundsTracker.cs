/*
 * Drawing context that renders nothing and only accumulates the axis-aligned box of the points a
 * path visits. Moves and curves feed points into AddPoint, which widens the min and max fields.
 * Curves are approximated by a few sampled points plus their end point. GetBounds rounds the box
 * outward to whole short coordinates, and the segment callbacks accept every segment and do no
 * work.
 */
using System;
using System.Numerics;
using System.Runtime.CompilerServices;

internal sealed class PathBoundsTracker : DrawingContext2
{
	private float minX;
	private float maxX;
	private float minY;
	private float maxY;
	private Vector2 currentPoint;
	/// <summary>
	/// Number of intervals per curve. With 3, the points at t = 1/3 and t = 2/3 are sampled before
	/// the end point.
	/// </summary>
	private readonly int curveSteps;
	private bool hasCurrentPoint;
	private bool isFirstPoint;
	public PathBoundsTracker()
	{
		// The min fields start at MaxValue and the max fields at MinValue, so the first point sets
		// all four.
		minX = float.MaxValue;
		maxX = float.MinValue;
		minY = float.MaxValue;
		maxY = float.MinValue;
		curveSteps = 3;
		currentPoint = Vector2.Zero;
		hasCurrentPoint = false;
		isFirstPoint = true;
	}

	public void BeginPath()
	{
	}

	public bool IsSegmentAccepted(in RectF rect, in PathState state)
	{
		return true;
	}

	public void ProcessSegment(in RectF rect)
	{
	}

	public void ResetCurrentPoint()
	{
		hasCurrentPoint = false;
		currentPoint = Vector2.Zero;
	}

	public void EndFigure()
	{
		if(hasCurrentPoint)
		{
			ResetCurrentPoint();
		}
	}

	public void ClosePath()
	{
		if(hasCurrentPoint)
		{
			ResetCurrentPoint();
		}
	}

	public void MoveTo(Vector2 point)
	{
		currentPoint = point;
		AddPoint(point.X, point.Y);
		hasCurrentPoint = true;
	}

	/// <summary>
	/// Moves the current point and widens the box without setting hasCurrentPoint.
	/// </summary>
	public void __ne7099cedcba0fe113dc23079(Vector2 point)
	{
		if(hasCurrentPoint)
		{
			ResetCurrentPoint();
		}

		currentPoint = point;
		AddPoint(point.X, point.Y);
	}

	public void CubicTo(Vector2 control1, Vector2 control2, Vector2 end)
	{
		// Evaluates the cubic Bézier in Bernstein form starting from the current point, with t
		// advancing by 1/curveSteps on each pass.
		var step = 1.0f / curveSteps;
		var t = step;
		for(int i = 1; i < curveSteps; i++)
		{
			var inverse = 1.0f - t;
			var point = (currentPoint * inverse * inverse * inverse) + (control1 * 3.0f * t * inverse * inverse) + (control2 * 3.0f * t * t * inverse) +
				(end * t * t * t);
			AddPoint(point.X, point.Y);
			t += step;
		}

		currentPoint = end;
		AddPoint(end.X, end.Y);
		hasCurrentPoint = true;
	}

	public void QuadraticTo(Vector2 control, Vector2 end)
	{
		var step = 1.0f / curveSteps;
		var t = step;
		for(int i = 1; i < curveSteps; i++)
		{
			var inverse = 1.0f - t;
			// Example: from (0,0) with control (3,3) and end (6,0), t = 1/3 gives (2,1.333) and t
			// = 2/3 gives (4,1.333), so maxY becomes 1.333 before rounding.
			var point = (currentPoint * inverse * inverse) + (control * 2.0f * t * inverse) + (end * t * t);
			AddPoint(point.X, point.Y);
			t += step;
		}

		currentPoint = end;
		AddPoint(end.X, end.Y);
		hasCurrentPoint = true;
	}

	public FillMode4 GetSegmentKind()
	{
		return FillMode4.None;
	}

	public void DrawSegment(FillMode4 mode, Vector2 start, Vector2 end, float width)
	{
	}

	private void AddPoint(float x, float y)
	{
		// After the first point, min and max are equal, so from then on a coordinate can only pass
		// one side and the else-if can skip the second test.
		if(isFirstPoint)
		{
			if(x < minX)
			{
				minX = x;
			}

			if(x > maxX)
			{
				maxX = x;
			}

			if(y < minY)
			{
				minY = y;
			}

			if(y > maxY)
			{
				maxY = y;
			}

			isFirstPoint = false;
			return;
		}

		if(x < minX)
		{
			minX = x;
		}
		else if(x > maxX)
		{
			maxX = x;
		}

		if(y < minY)
		{
			minY = y;
		}
		else if(y > maxY)
		{
			maxY = y;
		}
	}

	public BoundingBox5 GetBounds()
	{
		// Flooring the minimums and ceiling the maximums rounds the box outward; for example, a
		// span of -0.5 to 2.1 becomes -1 to 3.
		return new BoundingBox5((short)System.Math.Floor(minX), (short)System.Math.Floor(minY),
			(short)System.Math.Ceiling(maxX), (short)System.Math.Ceiling(maxY));
	}

	bool DrawingContext2.__n5799e7024262d12c5cb02a50(in RectF rect, in PathState state)
	{
		return IsSegmentAccepted(in rect, in state);
	}

	void DrawingContext2.__n49641ed1fb7ae0c3ed31d46b(in RectF rect)
	{
		ProcessSegment(in rect);
	}
}

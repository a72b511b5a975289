/*
 * Describes an axis-aligned rectangle by long minimum and maximum corners, with helpers for size,
 * center, containment, overlap and conversion to a four-point polygon.
 */
using System;
using System.Diagnostics;

internal struct RingContext
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public long MinX;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public long MinY;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public long MaxX;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public long MaxY;

	public RingContext(long minX, long minY, long maxX, long maxY)
	{
		this.MinX = minX;
		this.MinY = minY;
		this.MaxX = maxX;
		this.MaxY = maxY;
	}

	public RingContext(bool empty)
	{
		if (empty)
		{
			MinX = 0L;
			MinY = 0L;
			MaxX = 0L;
			MaxY = 0L;
		}
		else
		{
			// Sets the minimums above the maximums, an inverted box that IsEmpty reports as empty.
			MinX = long.MaxValue;
			MinY = long.MaxValue;
			MaxX = long.MinValue;
			MaxY = long.MinValue;
		}
	}

	public RingContext(RingContext other)
	{
		MinX = other.MinX;
		MinY = other.MinY;
		MaxX = other.MaxX;
		MaxY = other.MaxY;
	}

	public readonly long GetWidth()
	{
		return MaxX - MinX;
	}

	public void SetWidth(long width)
	{
		MaxX = MinX + width;
	}

	public readonly long GetHeight()
	{
		return MaxY - MinY;
	}

	public void SetHeight(long height)
	{
		MaxY = MinY + height;
	}

	public readonly bool IsEmpty()
	{
		// A zero width or zero height also counts as empty.
		return MaxX <= MinX || MaxY <= MinY;
	}

	public readonly ElementId GetCenter()
	{
		// Integer division truncates, so for example MinX 0 and MaxX 5 give a center X of 2.
		return new ElementId((MinX + MaxX) / 2, (MinY + MaxY) / 2, 0L);
	}

	public readonly bool ContainsPoint(ElementId point)
	{
		// Strict comparisons exclude points on the edges, unlike ContainsRect, which accepts
		// rectangles that share an edge.
		return point.aczv > MinX && point.aczv < MaxX && point.aczw > MinY && point.aczw < MaxY;
	}

	public readonly bool ContainsRect(RingContext rect)
	{
		return rect.MinX >= MinX && rect.MaxX <= MaxX && rect.MinY >= MinY && rect.MaxY <= MaxY;
	}

	public readonly bool Intersects(RingContext rect)
	{
		// Touching edges count as intersecting; for example, X ranges [0,10] and [10,20] pass
		// because 10 <= 10.
		return Math.Max(MinX, rect.MinX) <= Math.Min(MaxX, rect.MaxX) && Math.Max(MinY, rect.MinY) <= Math.Min(MaxY, rect.MaxY);
	}

	public readonly ElementList2 ToPolygon()
	{
		// Corners are added in the order min/min, max/min, max/max, min/max.
		ElementList2 polygon = new ElementList2(4);
		polygon.Add(new ElementId(MinX, MinY, 0L));
		polygon.Add(new ElementId(MaxX, MinY, 0L));
		polygon.Add(new ElementId(MaxX, MaxY, 0L));
		polygon.Add(new ElementId(MinX, MaxY, 0L));
		return polygon;
	}
}

/*
 * Immutable axis-aligned rectangle stored as normalized min and max corners. It has value equality
 * and can be built from four stream values, from a point list, or by re-bounding under a 2D affine
 * transform.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Numerics;

internal readonly struct BoundingBox : IEquatable<BoundingBox>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public static BoundingBox Empty;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Vector2 min;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Vector2 max;

	/// <summary>
	/// Componentwise Min and Max let callers pass any two opposite corners in any order, so min
	/// never exceeds max.
	/// </summary>
	public BoundingBox(Vector2 tl, Vector2 rb)
	{
		this.min = Vector2.Min(tl, rb);
		this.max = Vector2.Max(tl, rb);
	}

	public BoundingBox(float x1, float y1, float x2, float y2)
		: this(new Vector2(x1, y1), new Vector2(x2, y2))
	{
	}

	static BoundingBox() { }

	public Vector2 GetMin()
	{
		return this.min;
	}

	public Vector2 GetMax()
	{
		return this.max;
	}

	public static bool operator ==(BoundingBox left, BoundingBox right)
	{
		return left.Equals(right);
	}

	public static bool operator !=(BoundingBox left, BoundingBox right)
	{
		return !(left == right);
	}

	public Vector2 GetExtent()
	{
		return GetMax() - GetMin();
	}

	/// <summary>
	/// Reads four values in the order left, top, right, bottom. The constructor normalizes them if
	/// right is less than left or bottom is less than top.
	/// </summary>
	public static BoundingBox Read(ByteReader reader)
	{
		var left = (float)reader.ReadEnum();
		var top = (float)reader.ReadEnum();
		var right = (float)reader.ReadEnum();
		var bottom = (float)reader.ReadEnum();
		return new BoundingBox(left, top, right, bottom);
	}

	public static BoundingBox FromPoints(IList<PositionKey> points)
	{
		if (points == null || points.Count == 0)
		{
			return Empty;
		}

		Vector2 point;
		var minX = float.MaxValue;
		var minY = float.MaxValue;
		var maxX = float.MinValue;
		var maxY = float.MinValue;

		for (var i = 0; i < points.Count; i++)
		{
			point = points[i].Position;

			if (point.X < minX)
				minX = point.X;
			if (point.X > maxX)
				maxX = point.X;
			if (point.Y < minY)
				minY = point.Y;
			if (point.Y > maxY)
				maxY = point.Y;
		}

		return new BoundingBox(minX, minY, maxX, maxY);
	}

	/// <summary>
	/// All four corners are transformed because a rotation or skew can move the original min and
	/// max away from the extremes. The result is the axis-aligned box around the four images, which
	/// can be larger than the rotated rectangle itself.
	/// </summary>
	public static BoundingBox Transform(in BoundingBox original, Matrix3x2 matrix)
	{
		var min = original.GetMin();
		var max = original.GetMax();
		var a = Vector2.Transform(min, matrix);
		var b = Vector2.Transform(max, matrix);
		var c = Vector2.Transform(new Vector2(min.X, max.Y), matrix);
		var d = Vector2.Transform(new Vector2(max.X, min.Y), matrix);
		return new BoundingBox(
			Vector2.Min(Vector2.Min(a, b), Vector2.Min(c, d)),
			Vector2.Max(Vector2.Max(a, b), Vector2.Max(c, d)));
	}

	public override bool Equals(object obj)
	{
		if (obj is BoundingBox box)
		{
			return this.Equals(box);
		}

		return false;
	}

	public bool Equals(BoundingBox other)
	{
		return this.GetMin().Equals(other.GetMin()) && this.GetMax().Equals(other.GetMax());
	}

	public override int GetHashCode()
	{
		return HashBuilder.Combine(this.GetMin(), this.GetMax());
	}
}

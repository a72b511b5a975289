/*
 * Mutable float rectangle stored as Left/Top minimum edges and Right/Bottom maximum edges, with
 * size, center, containment, intersection and corner helpers. Width and height are derived from
 * the edges, and their setters move only Right or Bottom.
 */
using System;
using System.Diagnostics;
using System.Numerics;
using GemBox;

#nullable restore

internal struct FloatRect2
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public float Left;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public float Top;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public float Right;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public float Bottom;

	public FloatRect2(float minX, float minY, float maxX, float maxY)
	{
		// Rejects a reversed rectangle, but equal edges pass, so a zero-width or zero-height
		// rectangle can be built.
		Guard.MustBeGreaterThanOrEqualTo(maxX, minX, ResourceStrings.GetString(-1865225269));
		Guard.MustBeGreaterThanOrEqualTo(maxY, minY, ResourceStrings.GetString(-1865225269));

		Left = minX;
		Top = minY;
		Right = maxX;
		Bottom = maxY;
	}

	public FloatRect2(FloatRect2 rect)
	{
		Left = rect.Left;
		Top = rect.Top;
		Right = rect.Right;
		Bottom = rect.Bottom;
	}

	public FloatRect2(bool isZero)
	{
		if (isZero)
		{
			Left = 0f;
			Top = 0f;
			Right = 0F;
			Bottom = 0F;
		}
		else
		{
			// Inverted bounds: Right lies below Left, so IsEmpty is true and Width is negative
			// until the edges are widened.
			Left = float.MaxValue;
			Top = float.MaxValue;
			Right = float.MinValue;
			Bottom = float.MinValue;
		}
	}

	public readonly float Width() => Right - Left;

	public void SetWidth(float value) => Right = Left + value;

	public readonly float Height() => Bottom - Top;

	public void SetHeight(float value) => Bottom = Top + value;

	/// <summary>
	/// Zero area counts as empty: for (0, 0, 0, 5), Right equals Left.
	/// </summary>
	public readonly bool IsEmpty() => Bottom <= Top || Right <= Left;

	public readonly Vector2 Center() => new Vector2(Left + Right, Top + Bottom) * .5f;

	/// <summary>
	/// Bounds are strict, so a point on an edge is outside; the rectangle overload below uses
	/// inclusive bounds, so a rectangle contains itself.
	/// </summary>
	public readonly bool Contains(Vector2 point) => point.X > Left && point.X < Right && point.Y > Top && point.Y < Bottom;

	public readonly bool Contains(FloatRect2 other) => other.Left >= Left && other.Right <= Right && other.Top >= Top && other.Bottom <= Bottom;

	/// <summary>
	/// The overlap must have positive area: rectangles that only share an edge, with Right 5
	/// meeting other.Left 5, give 5 &lt; 5 and do not intersect.
	/// </summary>
	public readonly bool Intersects(FloatRect2 other) => Math.Max(Left, other.Left) < Math.Min(Right, other.Right) && Math.Max(Top, other.Top) < Math.Min(Bottom, other.Bottom);

	/// <summary>
	/// Corners run top-left, top-right, bottom-right, bottom-left, in order around the rectangle.
	/// </summary>
	public readonly PointList GetCorners()
	{
		PointList ring = new(4);
		ring.Add(new(Left, Top));
		ring.Add(new(Right, Top));
		ring.Add(new(Right, Bottom));
		ring.Add(new(Left, Bottom));

		return ring;
	}
}

/*
 * An immutable float rectangle stored as left, top, width and height, with right and bottom
 * derived as sums. It offers intersection, union, inflation, offset, point and rectangle
 * containment, and an affine transform. Each returns a new value. Equality compares the four
 * stored floats, and the hash combines the same four values.
 */
using System;
using System.Diagnostics;
using System.Numerics;
using System.Runtime.CompilerServices;

/// <summary>Represents an immutable rectangle.</summary>
internal readonly struct RectF : IEquatable<RectF>
{
	/// <summary>
	/// Left as the default value, so all four fields are zero. Intersect returns it when the
	/// rectangles do not overlap.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public static readonly RectF Empty;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly float left, top, width, height;

	public RectF(float left, float top, float width, float height)
	{
		this.left = left;
		this.top = top;
		this.width = width;
		this.height = height;
	}

	public RectF(Vector2 location, Vector2 size)
		: this(location.X, location.Y, size.X, size.Y)
	{
	}

	public float GetLeft()
	{
		return left;
	}

	public float GetTop()
	{
		return top;
	}

	public float GetWidth()
	{
		return width;
	}

	public float GetHeight()
	{
		return height;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public Vector2 GetTopLeft()
	{
		return new Vector2(GetLeft(), GetTop());
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public Vector2 GetSize()
	{
		return new Vector2(GetWidth(), GetHeight());
	}

	public bool IsEmpty()
	{
		// A negative width or height also counts as empty, for example from FromLTRB with right
		// less than left.
		return GetWidth() <= 0 || GetHeight() <= 0;
	}

	public float GetY()
	{
		return GetTop();
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public float GetRight()
	{
		return GetLeft() + GetWidth();
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public float GetBottom()
	{
		return GetTop() + GetHeight();
	}

	public float GetX()
	{
		return GetLeft();
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool operator ==(in RectF a, in RectF b)
	{
		return a.Equals(b);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool operator !=(in RectF a, in RectF b)
	{
		return !a.Equals(b);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static RectF FromLTRB(float left, float top, float right, float bottom)
	{
		// FromLTRB(1, 2, 4, 6) gives width 3 and height 4.
		return new RectF(left, top, right - left, bottom - top);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static Vector2 GetCenter(in RectF a)
	{
		return new Vector2(a.GetX() + a.GetWidth() / 2, a.GetY() + a.GetHeight() / 2);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static RectF Intersect(in RectF a, in RectF b)
	{
		float x1 = MathF.Max(a.GetLeft(), b.GetLeft()), x2 = MathF.Min(a.GetRight(), b.GetRight()), y1 = MathF.Max(a.GetTop(), b.GetTop()), y2 = MathF.Min(a.GetBottom(), b.GetBottom());
		// Rectangles that only touch give a zero-width or zero-height result rather than Empty. If
		// a's right and b's left are both 5, the result has x 5 and width 0.
		return x2 >= x1 && y2 >= y1 ? new RectF(x1, y1, x2 - x1, y2 - y1) : Empty;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static RectF Inflate(in RectF rect, float x, float y)
	{
		return rect.Inflate(x, y);
	}

	public static RectF Transform(in RectF rect, Matrix3x2 matrix)
	{
		// Only the top-left and bottom-right corners are mapped, and the size is their difference.
		// Under rotation or mirroring, the width or height can come out negative.
		var bottomRight = Vector2.Transform(new Vector2(rect.GetRight(), rect.GetBottom()), matrix);
		var topLeft = Vector2.Transform(rect.GetTopLeft(), matrix);
		var size = bottomRight - topLeft;
		return new RectF(topLeft, size);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static RectF Union(in RectF a, in RectF b)
	{
		// Empty rectangles take part too, so Empty joined with (5, 5, 1, 1) gives (0, 0, 6, 6).
		float x1 = MathF.Min(a.GetLeft(), b.GetLeft()), x2 = MathF.Max(a.GetRight(), b.GetRight()), y1 = MathF.Min(a.GetTop(), b.GetTop()), y2 = MathF.Max(a.GetBottom(), b.GetBottom());
		return new RectF(x1, y1, x2 - x1, y2 - y1);
	}

	public void Deconstruct(out float left, out float top, out float width, out float height)
	{
		left = GetLeft();
		top = GetTop();
		width = GetWidth();
		height = GetHeight();
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public RectF Intersect(in RectF other)
	{
		return Intersect(other, this);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public RectF Inflate(float x, float y)
	{
		// Each side moves outward by the given amount: (0, 0, 10, 10) inflated by 1 and 2 gives
		// (-1, -2, 12, 14). Negative amounts shrink the rectangle.
		return new RectF(GetLeft() - x, GetTop() - y, GetWidth() + 2 * x, GetHeight() + 2 * y);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public RectF Inflate(Vector2 amount)
	{
		return Inflate(amount.X, amount.Y);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public bool Contains(float x, float y)
	{
		// The right and bottom edges are excluded, so point (10, 5) is outside (0, 0, 10, 10).
		return GetLeft() <= x && x < GetRight() && GetTop() <= y && y < GetBottom();
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public bool Contains(Vector2 point)
	{
		return Contains(point.X, point.Y);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public bool Contains(in RectF other)
	{
		// Edges are inclusive here, so a rectangle contains itself.
		return GetLeft() <= other.GetLeft() && other.GetRight() <= GetRight() && GetTop() <= other.GetTop() && other.GetBottom() <= GetBottom();
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public bool IntersectsWith(in RectF other)
	{
		// Comparisons are strict, so rectangles that only share an edge do not intersect.
		return other.GetLeft() < GetRight() && GetLeft() < other.GetRight() && other.GetTop() < GetBottom() && GetTop() < other.GetBottom();
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public RectF Offset(Vector2 offset)
	{
		return Offset(offset.X, offset.Y);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public RectF Offset(float x, float y)
	{
		return new RectF(GetLeft() + x, GetTop() + y, GetWidth(), GetHeight());
	}

	public override int GetHashCode()
	{
		return HashCombiner.Of(GetLeft(), GetTop(), GetWidth(), GetHeight());
	}

	public override string ToString()
	{
		return ResourceStrings.GetString(-1865260087) + GetLeft()
			+ ResourceStrings.GetString(-1865260512) + GetTop()
			+ ResourceStrings.GetString(-1865260523) + GetWidth()
			+ ResourceStrings.GetString(-1865260538) + GetHeight()
			+ ResourceStrings.GetString(-1865260426);
	}

	public override bool Equals(object obj)
	{
		return obj is RectF other && Equals(other);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public bool Equals(RectF other)
	{
		// float.Equals treats NaN as equal to NaN, unlike the == operator on floats.
		return GetLeft().Equals(other.GetLeft()) && GetTop().Equals(other.GetTop()) && GetWidth().Equals(other.GetWidth()) && GetHeight().Equals(other.GetHeight());
	}
}

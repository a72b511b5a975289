/*
 * Immutable rectangle held as four edge values. The With methods return copies with one edge
 * replaced. Equality compares each edge through EqualityHelpers.IsApproxEqual, while hashing uses
 * each edge's exact value. ToRect passes the edges to ClipPath in left, top, right, bottom order.
 */
using System;
using System.Diagnostics;

internal readonly struct RectangleD : IEquatable<RectangleD>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly double left;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly double top;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly double right;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly double bottom;

	public RectangleD(double left, double top, double right, double bottom)
	{
		this.left = left;
		this.top = top;
		this.right = right;
		this.bottom = bottom;
	}

	public double Left()
	{
		return left;
	}

	public double Top()
	{
		return top;
	}

	public double Right()
	{
		return right;
	}

	public double Bottom()
	{
		return bottom;
	}

	public RectangleD WithLeft(double value)
	{
		return new RectangleD(value, Top(), Right(), Bottom());
	}

	public RectangleD WithRight(double value)
	{
		return new RectangleD(Left(), Top(), value, Bottom());
	}

	public RectangleD WithTop(double value)
	{
		return new RectangleD(Left(), value, Right(), Bottom());
	}

	public RectangleD WithBottom(double value)
	{
		return new RectangleD(Left(), Top(), Right(), value);
	}

	public bool Equals(RectangleD other)
	{
		// Short-circuits on the first edge that fails IsApproxEqual, checking left, right, top and
		// then bottom.
		if (EqualityHelpers.IsApproxEqual(Left(), other.Left()) && EqualityHelpers.IsApproxEqual(Right(), other.Right()) && EqualityHelpers.IsApproxEqual(Top(), other.Top()))
		{
			return EqualityHelpers.IsApproxEqual(Bottom(), other.Bottom());
		}
		return false;
	}

	public override bool Equals(object obj)
	{
		if (obj is RectangleD)
		{
			RectangleD other = (RectangleD)obj;
			return Equals(other);
		}
		return false;
	}

	public override int GetHashCode()
	{
		return HashBuilder.Combine(Left().GetHashCode(), Right().GetHashCode(), Top().GetHashCode(), Bottom().GetHashCode());
	}

	public override string ToString()
	{
		// Arguments go in as Left, Right, Top, Bottom, so the format placeholders 0 to 3 follow
		// that order rather than the constructor's.
		return string.Format(null, StringTable.GetLabel(-535377198), Left(), Right(), Top(), Bottom());
	}

	public static bool operator ==(RectangleD left, RectangleD right)
	{
		return left.Equals(right);
	}

	public static bool operator !=(RectangleD left, RectangleD right)
	{
		return !(left == right);
	}

	internal ClipPath ToRect()
	{
		return new ClipPath(Left(), Top(), Right(), Bottom());
	}
}

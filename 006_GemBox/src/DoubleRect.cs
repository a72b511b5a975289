/*
 * Mutable rectangle of doubles stored as X, Y, Width and Height, whose right edge is X + Width and
 * whose bottom edge is Y + Height. It provides edge accessors, conversions to Bounds, integer
 * rectangles and BoundingBox2, plus union, inflation and containment. Equals and GetHashCode both
 * use StopMarker.Sentinel as the double comparer, so equal rectangles hash alike.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal struct DoubleRect : IEquatable<DoubleRect>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal double X;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal double Y;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal double Width;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal double Height;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly DoubleRect UnitRect;

	public DoubleRect(double x, double y, double width, double height)
	{
		X = x;
		Y = y;
		// Because the test is written as !(width >= 0), a NaN width throws as well as a negative
		// one.
		if (!(width >= 0.0))
		{
			throw new ArgumentOutOfRangeException(ResourceStrings.GetString(-1864708420), width, ResourceStrings.GetString(-1864961970));
		}
		Width = width;
		if (!(width >= 0.0))
		{
			throw new ArgumentOutOfRangeException(ResourceStrings.GetString(-1864708447), height, ResourceStrings.GetString(-1864961970));
		}
		Height = height;
	}

	internal DoubleRect(Point2D location, PageDimensions size)
		: this(location.X(), location.Y(), size.Width(), size.Height())
	{
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal Bounds ToBounds()
	{
		return new Bounds(GetLeft(), GetTop(), GetWidth(), GetHeight());
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal Bounds ToBounds(Point2D origin)
	{
		// The rectangle is flipped against the origin: the new top is origin.Y minus the bottom
		// edge. For X=10, Y=20, Height=5 and origin (0,100), this gives left 10 and top 75.
		return new Bounds(X - origin.X(), origin.Y() - (Y + Height), Width, Height);
	}

	internal ConversionOptions ToIntRect()
	{
		// Left and top are truncated while right and bottom are rounded up, so the integer
		// rectangle covers the original. For X=1.5 and Width=2.2, left is 1, right is ceil(3.7)=4
		// and width is 3.
		int left = (int)GetLeft();
		int top = (int)GetTop();
		int right = (int)Math.Ceiling(GetRight());
		int bottom = (int)Math.Ceiling(GetBottom());
		return new ConversionOptions(left, top, right - left, bottom - top);
	}

	internal static DoubleRect Unit()
	{
		return UnitRect;
	}

	public double GetLeft()
	{
		return X;
	}

	public double GetTop()
	{
		return Y;
	}

	public double GetRight()
	{
		return X + Width;
	}

	public double GetBottom()
	{
		return Y + Height;
	}

	public double GetWidth()
	{
		return Width;
	}

	public double GetHeight()
	{
		return Height;
	}

	/// <summary>
	/// The rectangle counts as empty when either dimension is exactly zero.
	/// </summary>
	public bool IsEmpty()
	{
		if (!(0.0 == Width))
		{
			return 0.0 == Height;
		}
		return true;
	}

	internal Point2D GetBottomLeft()
	{
		return new Point2D(X, GetBottom());
	}

	internal PageDimensions GetSize()
	{
		return new PageDimensions(Width, Height);
	}

	/// <summary>
	/// The extremes start inverted so the first rectangle replaces them. An empty sequence leaves
	/// left at MaxValue and returns the all-zero default. For (0,0,2,2) and (1,1,3,3) the result is
	/// (0,0,4,4).
	/// </summary>
	internal static DoubleRect Union(IEnumerable<DoubleRect> rects)
	{
		double left = double.MaxValue;
		double top = double.MaxValue;
		double right = double.MinValue;
		double bottom = double.MinValue;
		foreach (DoubleRect rect in rects)
		{
			double rectLeft = rect.GetLeft();
			double rectTop = rect.GetTop();
			double rectRight = rect.GetRight();
			double rectBottom = rect.GetBottom();
			if (left > rectLeft)
			{
				left = rectLeft;
			}
			if (top > rectTop)
			{
				top = rectTop;
			}
			if (right < rectRight)
			{
				right = rectRight;
			}
			if (bottom < rectBottom)
			{
				bottom = rectBottom;
			}
		}
		if (left == double.MaxValue)
		{
			return default(DoubleRect);
		}
		return new DoubleRect(left, top, right - left, bottom - top);
	}

	/// <summary>
	/// Each side moves out by amount, so each dimension grows by twice amount. A negative amount
	/// shrinks the rectangle: (10,10,4,4) inflated by -3 becomes X=13 with Width -2, which is
	/// clamped to 0.
	/// </summary>
	internal void Inflate(double amount)
	{
		X -= amount;
		Y -= amount;
		Width += amount;
		Width += amount;
		Height += amount;
		Height += amount;
		if (Width < 0.0)
		{
			Width = 0.0;
		}
		if (Height < 0.0)
		{
			Height = 0.0;
		}
	}

	/// <summary>
	/// The thickness components are applied as X to the left, Y to the top, Z to the right and W to
	/// the bottom. Dimensions are clamped at zero.
	/// </summary>
	internal void Inflate(DoubleVector4 thickness)
	{
		X -= thickness.GetX();
		Y -= thickness.GetY();
		Width += thickness.GetX();
		Width += thickness.GetZ();
		Height += thickness.GetW();
		Height += thickness.GetY();
		if (Width < 0.0)
		{
			Width = 0.0;
		}
		if (Height < 0.0)
		{
			Height = 0.0;
		}
	}

	/// <summary>
	/// Edges that coincide still count as contained.
	/// </summary>
	internal bool Contains(DoubleRect other)
	{
		if (X <= other.X && Y <= other.Y && GetRight() >= other.GetRight())
		{
			return GetBottom() >= other.GetBottom();
		}
		return false;
	}

	/// <summary>
	/// Each edge of both rectangles is passed through rounder.ccje before it is compared.
	/// </summary>
	internal bool Contains(DoubleRect other, ValueRounder rounder)
	{
		if (rounder.ccje(X) <= rounder.ccje(other.X) && rounder.ccje(Y) <= rounder.ccje(other.Y) && rounder.ccje(GetRight()) >= rounder.ccje(other.GetRight()))
		{
			return rounder.ccje(GetBottom()) >= rounder.ccje(other.GetBottom());
		}
		return false;
	}

	public override string ToString()
	{
		return ResourceStrings.GetString(-1865221118) + X.ToString((IFormatProvider)null) + ResourceStrings.GetString(-1865154910) + Y.ToString((IFormatProvider)null) + ResourceStrings.GetString(-1865247704) + Width.ToString((IFormatProvider)null) + ResourceStrings.GetString(-1865154910) + Height.ToString((IFormatProvider)null) + ResourceStrings.GetString(-1865222878);
	}

	public bool Equals(DoubleRect other)
	{
		return EqualsWith(other, StopMarker.Sentinel);
	}

	internal bool EqualsWith(DoubleRect other, IEqualityComparer<double> comparer)
	{
		if (comparer.Equals(X, other.X) && comparer.Equals(Y, other.Y) && comparer.Equals(Width, other.Width))
		{
			return comparer.Equals(Height, other.Height);
		}
		return false;
	}

	public override bool Equals(object obj)
	{
		if (obj is DoubleRect)
		{
			DoubleRect other = (DoubleRect)obj;
			return Equals(other);
		}
		return false;
	}

	public override int GetHashCode()
	{
		return HashCombiner.Of(StopMarker.Sentinel.GetHashCode(X), StopMarker.Sentinel.GetHashCode(Y), StopMarker.Sentinel.GetHashCode(Width), StopMarker.Sentinel.GetHashCode(Height));
	}

	public static bool operator ==(DoubleRect left, DoubleRect right)
	{
		return left.Equals(right);
	}

	public static bool operator !=(DoubleRect left, DoubleRect right)
	{
		return !(left == right);
	}

	/// <summary>
	/// A null box converts to the all-zero default. Otherwise the box's four accessors are passed
	/// in order as x, y, width and height.
	/// </summary>
	public static implicit operator DoubleRect(BoundingBox2 box)
	{
		if (box == null)
		{
			return default(DoubleRect);
		}
		return new DoubleRect(box.aial(), box.aiam(), box.aiap(), box.aiaq());
	}

	/// <summary>
	/// The corner form is X, Y, X + Width, Y + Height.
	/// </summary>
	public static explicit operator BoundingBox2(DoubleRect rect)
	{
		return BoundingBox2.aiak(rect.X, rect.Y, rect.X + rect.Width, rect.Y + rect.Height);
	}

	static DoubleRect()
	{
		UnitRect = new DoubleRect(0.0, 0.0, 1.0, 1.0);
	}
}

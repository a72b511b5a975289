/*
 * Immutable width and height that must be non-negative, with value equality through
 * Comparers.aofu, conversion to ImageSize, and ScaleAndRotate, which multiplies both sides by a
 * factor and swaps them for quarter turns.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal readonly struct NonNegativeSize : IEquatable<NonNegativeSize>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly double width;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly double height;

	public NonNegativeSize(double width, double height)
	{
		// The negated >= also rejects NaN, which fails every comparison.
		if (!(NumericLiteral.Validate(width) >= 0.0))
		{
			throw new ArgumentOutOfRangeException(StringTable.GetLabel(-535442598), width, StringTable.GetLabel(-535383723));
		}
		this.width = width;
		if (!(NumericLiteral.Validate(height) >= 0.0))
		{
			throw new ArgumentOutOfRangeException(StringTable.GetLabel(-535442603), height, StringTable.GetLabel(-535383723));
		}
		this.height = height;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal ImageSize ToRect()
	{
		return new ImageSize(GetWidth(), GetHeight());
	}

	public double GetWidth()
	{
		return width;
	}

	public double GetHeight()
	{
		return height;
	}

	internal static NonNegativeSize ScaleAndRotate(NonNegativeSize size, int angle, double scale)
	{
		angle = AffineTransform.NormalizeAngle(angle);
		// Only 90 and 270 after normalisation swap the sides; any other angle, such as 45, keeps
		// them as they are.
		bool swap = angle == 90 || angle == 270;
		// E.g. 100×50 at angle 90 and scale 2 becomes 200×100, then 100 wide and 200 high; angle 0
		// with scale 1 returns the input untouched.
		if (!swap && scale == 1.0)
		{
			return size;
		}
		double newWidth = size.GetWidth();
		double newHeight = size.GetHeight();
		if (scale != 1.0)
		{
			newWidth *= scale;
			newHeight *= scale;
		}
		if (swap)
		{
			// Building a new value re-runs the constructor checks on the scaled sides.
			return new NonNegativeSize(newHeight, newWidth);
		}
		return new NonNegativeSize(newWidth, newHeight);
	}

	public override string ToString()
	{
		return StringTable.GetLabel(-535625516) + GetWidth().ToString((IFormatProvider)null) + StringTable.GetLabel(-535577909) + GetHeight().ToString((IFormatProvider)null) + StringTable.GetLabel(-535623915);
	}

	public bool Equals(NonNegativeSize other)
	{
		// Equals and GetHashCode both go through Comparers.aofu, so equal sizes hash alike.
		if (Comparers.aofu.Equals(GetWidth(), other.GetWidth()))
		{
			return Comparers.aofu.Equals(GetHeight(), other.GetHeight());
		}
		return false;
	}

	public override bool Equals(object obj)
	{
		if (obj is NonNegativeSize)
		{
			NonNegativeSize other = (NonNegativeSize)obj;
			return Equals(other);
		}
		return false;
	}

	public override int GetHashCode()
	{
		return HashBuilder.Combine(Comparers.aofu.GetHashCode(GetWidth()), Comparers.aofu.GetHashCode(GetHeight()));
	}

	public static bool operator ==(NonNegativeSize left, NonNegativeSize right)
	{
		return left.Equals(right);
	}

	public static bool operator !=(NonNegativeSize left, NonNegativeSize right)
	{
		return !(left == right);
	}
}

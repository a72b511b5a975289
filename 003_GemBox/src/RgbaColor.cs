/*
 * Immutable color with four double components, compared exactly and printed as percentages; the
 * default value, with all components zero, is Empty and prints a fixed label.
 */
using System;
using System.Globalization;

internal struct RgbaColor : IEquatable<RgbaColor>
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public static readonly RgbaColor Empty;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly double red;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly double green;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly double blue;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly double alpha;

	/// <summary>
	/// Parameters map in order to red, green, blue and alpha, whatever their names.
	/// </summary>
	public RgbaColor(double left, double top, double right, double bottom)
	{
		red = left;
		green = top;
		blue = right;
		alpha = bottom;
	}

	/// <summary>
	/// Repeats the pair: (a, b) gives red a, green b, blue a and alpha b.
	/// </summary>
	public RgbaColor(double leftRight, double topBottom)
		: this(leftRight, topBottom, leftRight, topBottom)
	{
	}

	/// <summary>
	/// All four components take the same value, so RgbaColor(0) equals Empty.
	/// </summary>
	public RgbaColor(double all)
		: this(all, all)
	{
	}

	public readonly double GetRed()
	{
		return red;
	}

	public readonly double GetGreen()
	{
		return green;
	}

	public readonly double GetBlue()
	{
		return blue;
	}

	public readonly double GetAlpha()
	{
		return alpha;
	}

	public bool Equals(RgbaColor other)
	{
		// Comparison is exact: components that differ only by rounding make colors unequal, and a
		// NaN component makes a color unequal to itself.
		if (GetRed() == other.GetRed() && GetGreen() == other.GetGreen() && GetBlue() == other.GetBlue())
		{
			return GetAlpha() == other.GetAlpha();
		}
		return false;
	}

	public override bool Equals(object obj)
	{
		bool result = false;
		if (obj is RgbaColor)
		{
			RgbaColor other = (RgbaColor)obj;
			result = Equals(other);
		}
		return result;
	}

	public override int GetHashCode()
	{
		return HashBuilder.Combine(GetRed().GetHashCode(), GetGreen().GetHashCode(), GetBlue().GetHashCode(), GetAlpha().GetHashCode());
	}

	public override string ToString()
	{
		if (!(this == Empty))
		{
			// Each component is multiplied by 100, so 0.25 is formatted as 25.
			return string.Format(CultureInfo.InvariantCulture, StringTable.GetLabel(-535512623), GetRed() * 100.0, GetGreen() * 100.0, GetBlue() * 100.0, GetAlpha() * 100.0);
		}
		return StringTable.GetLabel(-535806119);
	}

	public static bool operator ==(RgbaColor a, RgbaColor b)
	{
		return a.Equals(b);
	}

	public static bool operator !=(RgbaColor a, RgbaColor b)
	{
		return !(a == b);
	}

	internal ClipPath ToNative()
	{
		// Passes the components through in red, green, blue, alpha order.
		return new ClipPath(GetRed(), GetGreen(), GetBlue(), GetAlpha());
	}
}

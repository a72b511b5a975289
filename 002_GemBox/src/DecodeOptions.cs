/*
 * Holds an integer rectangle as x, y, width and height. It offers edge accessors, union,
 * containment and intersection tests, value equality, and implicit conversion to and from
 * System.Drawing.Rectangle. The all-zero value serves as the empty marker: both conversions map it
 * to Rectangle.Empty or default, and Contains and IntersectsWith return false whenever either side
 * is empty.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;

internal struct DecodeOptions : IEquatable<DecodeOptions>
{
	/// <summary>
	/// <see cref="GetX"/>
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int x;
	/// <summary>
	/// <see cref="GetY"/>
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int y;

	/// <summary>
	/// <see cref="GetWidth"/>
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int width;
	/// <summary>
	/// <see cref="GetHeight"/>
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int height;

	public DecodeOptions(int x, int y, int width, int height)
	{
		this.x = x;
		this.y = y;
		this.width = width;
		this.height = height;
	}

	/// <summary>
	/// An empty value becomes Rectangle.Empty, and the reverse conversion below maps an empty
	/// Rectangle to default, so emptiness survives a round trip in both directions.
	/// </summary>
	public static implicit operator Rectangle(DecodeOptions rect) =>
		rect.IsEmpty()
			? Rectangle.Empty
			: new (rect.x, rect.y, rect.width, rect.height);

	public static implicit operator DecodeOptions(Rectangle rect) =>
		rect.IsEmpty
			? default
			: new (rect.X, rect.Y, rect.Width, rect.Height);

	public int GetX() => x;
	public void SetX(int value) => x = value;
	public int GetY() => y;
	public void SetY(int value) => y = value;

	/// <summary>
	/// Left and Top read and write the same fields as X and Y, so setting either pair moves the
	/// rectangle without changing its size.
	/// </summary>
	public int GetLeft() => x;
	public void SetLeft(int value) => x = value;
	public int GetTop() => y;
	public void SetTop(int value) => y = value;

	public int GetWidth() => width;
	public void SetWidth(int value) => width = value;
	public int GetHeight() => height;
	public void SetHeight(int value) => height = value;

	/// <summary>
	/// Right and Bottom are derived from size, so (2, 3, 10, 4) gives Right 12 and Bottom 7.
	/// </summary>
	public int GetRight() => x + width;
	public int GetBottom() => y + height;

	/// <summary>
	/// Empty means all four fields are zero, which is not the same as having no area: (5, 5, 0, 0)
	/// is not empty, yet HasArea returns false.
	/// </summary>
	public bool IsEmpty() =>
		x == 0 && y == 0 && width == 0 && height == 0;

	public bool HasArea() => GetWidth() > 0 && GetHeight() > 0;

	/// <summary>
	/// Returns the smallest rectangle covering every input by tracking the minimum left and top and
	/// the maximum right and bottom. For example, (0,0,10,10) with (5,5,10,10) gives (0,0,15,15).
	/// Empty inputs are not skipped, so a default entry pulls the result toward the origin.
	/// </summary>
	internal static DecodeOptions Union(IEnumerable<DecodeOptions> rects)
	{
		int xMinOut = int.MaxValue;
		int yMinOut = int.MaxValue;
		int xMaxOut = int.MinValue;
		int yMaxOut = int.MinValue;

		foreach (DecodeOptions rect in rects)
		{
			int xMin = rect.GetLeft();
			int xMax = rect.GetRight();
			int yMin = rect.GetTop();
			int yMax = rect.GetBottom();

			if (xMinOut > xMin)
				xMinOut = xMin;

			if (xMaxOut < xMax)
				xMaxOut = xMax;

			if (yMinOut > yMin)
				yMinOut = yMin;

			if (yMaxOut < yMax)
				yMaxOut = yMax;
		}

		// If xMinOut is still int.MaxValue, the sequence had no elements, so the empty value is
		// returned.
		return xMinOut == int.MaxValue ? default : new DecodeOptions(xMinOut, yMinOut, xMaxOut - xMinOut, yMaxOut - yMinOut);
	}

	public bool Contains(DecodeOptions other) =>
		!IsEmpty() && !other.IsEmpty() &&
			GetX() <= other.GetX() && GetY() <= other.GetY() &&
			GetX() + GetWidth() >= other.GetX() + other.GetWidth() && GetY() + GetHeight() >= other.GetY() + other.GetHeight();

	/// <summary>
	/// The comparisons are inclusive, so touching edges count as intersecting: (0,0,10,10) and
	/// (10,0,5,5) meet at x = 10 and return true.
	/// </summary>
	public bool IntersectsWith(DecodeOptions other) =>
		!IsEmpty() && !other.IsEmpty() &&
			other.GetLeft() <= GetRight() && other.GetRight() >= GetLeft() &&
			other.GetTop() <= GetBottom() && other.GetBottom() >= GetTop();

	#region System.Object, IEquatable<DecodeOptions>

	public override int GetHashCode() =>
		HashCode.Combine(x.GetHashCode(), y.GetHashCode(), width.GetHashCode(), height.GetHashCode());

	public bool Equals(DecodeOptions other) =>
		x == other.x &&
		y == other.y &&
		width == other.width &&
		height == other.height;

	public override bool Equals(object obj)
	{
		if (obj is DecodeOptions)
		{
			var rect = (DecodeOptions)obj;
			return Equals(rect);
		}

		return false;
	}

	public override string ToString() => Format(null, null);

	/// <summary>
	/// Each field is formatted with the given format and provider between resource-string
	/// separators; ToString passes null for both.
	/// </summary>
	public string Format(string format, IFormatProvider formatProvider) =>
		ResourceStrings.ResolveString(1898294908) + x.ToString(format, formatProvider) +
		ResourceStrings.ResolveString(1898294902) + y.ToString(format, formatProvider) +
		ResourceStrings.ResolveString(1898294888) + width.ToString(format, formatProvider) +
		ResourceStrings.ResolveString(1898294942) + height.ToString(format, formatProvider) + ResourceStrings.ResolveString(1898379879);

	public static bool operator ==(DecodeOptions left, DecodeOptions right) =>
		left.x == right.x && left.y == right.y &&
		left.width == right.width && left.height == right.height;

	public static bool operator !=(DecodeOptions left, DecodeOptions right) => !(left == right);

	#endregion
}

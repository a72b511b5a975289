/*
 * A double-based width and height value that converts implicitly to and from FloatPoint2 and
 * SkiaSharp's SKSize, mapping each type's empty value onto the others. A negative width marks
 * emptiness, and Equals and GetHashCode treat every empty size as one value.
 */
using System;
using System.Diagnostics;
using SkiaSharp;

internal struct ImageSize : IEquatable<ImageSize>, IFormattable {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public static readonly ImageSize Empty = new ImageSize { width = double.NegativeInfinity, height = double.NegativeInfinity };

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
	double width;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
	double height;

	public static implicit operator FloatPoint2(ImageSize a) {
		return !a.IsEmptySize() ? new FloatPoint2((float)a.width, (float)a.height) : FloatPoint2.Empty;
	}

	public static implicit operator ImageSize(FloatPoint2 a) {
		return !a.IsEmpty() ? new ImageSize((double)a.GetX(), a.GetY()) : Empty;
	}

	public double GetWidth() {
		return width;
	}

	public void SetWidth(double a) {
		width = a;
	}

	public double GetHeight() {
		return height;
	}

	public void SetHeight(double a) {
		height = a;
	}

	/// <summary>
	/// Plain double division: a zero height gives infinity or NaN rather than an exception.
	/// </summary>
	public double GetRatio() {
		return width / height;
	}

	public double GetInverseRatio() {
		return height / width;
	}

	public bool IsEmptySize() {
		return width < 0;
	}

	public ImageSize(double a): this(a, a)
    {
    }

	public ImageSize(double a, double b) {
		width = a;
		height = b;
	}

	public override int GetHashCode() {
		return !IsEmptySize() ? HashBuilder.Combine(GetWidth().GetHashCode(), GetHeight().GetHashCode()) : 0;
	}

	public bool Equals(ImageSize a) {
		// Two empty sizes are equal whatever their stored values, which matches the hash of 0 that
		// every empty size gets.
		return !IsEmptySize() ? GetWidth().Equals(a.GetWidth()) && GetHeight().Equals(a.GetHeight()) : a.IsEmptySize();
	}

	public override bool Equals(object a) {
		if (a is ImageSize) {
			var other = (ImageSize)a;
			return Equals(other);
		}
		return false;
	}

	public override string ToString() {
		return ToString(null, null);
	}

	public string ToString(string a, IFormatProvider b) {
		return !IsEmptySize() ? StringTable.GetLabel(-535625516) + GetWidth().ToString(a, b) + Helpers.GetListSeparator(b) + StringTable.GetLabel(-535622646) + GetHeight().ToString(a, b) + StringTable.GetLabel(-535623915) : StringTable.GetLabel(-535758800);
	}

	public static bool operator==(ImageSize a, ImageSize b) {
		// Compares the stored fields directly, so unlike Equals, two empty sizes with different
		// negative widths are unequal here.
		return a.GetWidth() == b.GetWidth() && a.GetHeight() == b.GetHeight();
	}

	public static bool operator!=(ImageSize a, ImageSize b) {
		return !(a == b);
	}

	public static implicit operator SKSize(ImageSize a) {
		return !a.IsEmptySize() ? new SKSize((float)a.width, (float)a.height) : SKSize.Empty;
	}

	public static implicit operator ImageSize(SKSize a) {
		return !a.IsEmpty ? new ImageSize(a.Width, a.Height) : Empty;
	}
}

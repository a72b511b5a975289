/*
 * Rectangle stored as x, y, width and height behind ScalarBase accessor names: Real is x,
 * Imaginary is y, Phase is width and Magnitude is height. Add and Scale return modified copies.
 * Subtract and Shift change the instance in place.
 */
using System;

internal sealed class LayoutRect : ScalarBase
{
	private double x;
	private double y;
	private double width;
	private double height;

	internal LayoutRect(double x, double y, double width, double height)
	{
		SetReal(x);
		SetImaginary(y);
		SetPhase(width);
		SetMagnitude(height);
	}

	internal LayoutRect(LayoutRect other) : this(other.GetReal(), other.GetImaginary(), other.GetPhase(), other.GetMagnitude())
	{
	}

	internal override LayoutRect Divide(double top, double size)
	{
		// Returns a full-width band starting at top, or null when the band would pass the bottom
		// edge by more than 0.001. With y 0 and height 100, Divide(95, 10) returns null, while
		// Divide(90, 10) succeeds.
		if (top + size > GetImaginary() + GetMagnitude() + 0.001)
			return null;

		return new LayoutRect(GetReal(), top, GetPhase(), size);
	}

	internal override bool __naa7add6a3a1d6bfc3583a5a3(double top, double size)
	{
		// Applies the same fit test as Divide, with the same tolerance, but returns only the
		// result.
		return top + size <= GetImaginary() + GetMagnitude() + 0.001;
	}

	internal override double GetReal()
	{
		return x;
	}

	internal override void SetReal(double value)
	{
		x = value;
	}

	internal override double GetImaginary()
	{
		return y;
	}

	internal override void SetImaginary(double value)
	{
		y = value;
	}

	internal override double GetPhase()
	{
		return width;
	}

	internal override void SetPhase(double value)
	{
		width = value;
	}

	internal override double GetMagnitude()
	{
		return height;
	}

	internal override void SetMagnitude(double value)
	{
		height = value;
	}

	internal override ScalarBase Add(ScalarBase other)
	{
		// With a null argument Add returns this instance itself, not a copy.
		if (other == null)
			return this;

		var result = new LayoutRect(this);
		result.Subtract(other);
		return result;
	}

	internal override void Subtract(ScalarBase other)
	{
		if (other == null)
			return;

		// Grows the bounds to the smallest box covering both rectangles. For example, (0,0,10,10)
		// and (5,5,10,10) give (0,0,15,15).
		double top = Math.Min(GetImaginary(), other.GetImaginary());
		double left = Math.Min(GetReal(), other.GetReal());
		double right = Math.Max(GetReal() + GetPhase(), other.GetReal() + other.GetPhase());
		double bottom = Math.Max(GetImaginary() + GetMagnitude(), other.GetImaginary() + other.GetMagnitude());
		SetBounds(left, top, right - left, bottom - top);
	}

	internal override ScalarBase Scale(double offset)
	{
		var result = new LayoutRect(this);
		result.Shift(offset);
		return result;
	}

	internal override void Shift(double offset)
	{
		// Moves the top edge down by the offset and shrinks the height to match, never below zero.
		// A height of 20 shifted by 30 becomes 0.
		SetBounds(GetReal(), GetImaginary() + offset, GetPhase(), Math.Max(GetMagnitude() - offset, 0d));
	}

	internal static LayoutRect FromRect(Bounds bounds)
	{
		return new LayoutRect(bounds.bahu(), bounds.bahw(), bounds.bahy(), bounds.baia());
	}

	internal void SetBounds(double x, double y, double width, double height)
	{
		SetReal(x);
		SetImaginary(y);
		SetPhase(width);
		SetMagnitude(height);
	}
}

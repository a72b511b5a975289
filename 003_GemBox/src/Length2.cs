using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Text;


/// <summary>
/// Represents a double-precision floating-point length.
/// </summary>
internal struct Length2 : IEquatable<Length2>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly double value;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly LengthUnit2 unit;

	public Length2(double value, LengthUnit2 unit)
	{
		// The default unit forces the value to 0, and NaN or negative values are clamped to 0, so
		// a stored value is never negative or NaN.
		if (unit == default(LengthUnit2))
			value = 0;
		else if (double.IsNaN(value) || value < 0)
			value = 0;

		this.value = value;
		this.unit = unit;
	}

	/// <summary>
	/// The auto <see cref="Length2" />.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public static readonly Length2 Unset = new Length2(double.NaN, LengthUnit2.Auto);

	/// <summary>
	/// Gets the value of the <see cref="Length2" />.
	/// </summary>
	public double Value()
	{
		return value;
	}

	/// <summary>
	/// Gets the units of the <see cref="Length2" />.
	/// </summary>
	public LengthUnit2 Unit()
	{
		return unit;
	}

	public bool Equals(Length2 other)
	{
		// Values are never NaN after construction, so == here is reflexive.
		return Value() == other.Value() && Unit() == other.Unit();
	}

	public override bool Equals(object obj)
	{
		if (obj is Length2 other)
			return Equals(other);

		return false;
	}

	public override int GetHashCode()
	{
		return HashBuilder.Combine(Value().GetHashCode(), (int) Unit());
	}

	public override string ToString()
	{
		switch (Unit())
		{
		case LengthUnit2.Auto:
			return StringTable.GetLabel(-535805859);
		case LengthUnit2.Point:
			return string.Format(CultureInfo.InvariantCulture, StringTable.GetLabel(-535805880), Value());
		case LengthUnit2.Percent:
			return Value().ToString(StringTable.GetLabel(-535600614), CultureInfo.InvariantCulture);
		default:
			// Any unit other than Auto, Point or Percent cannot be formatted.
			throw new NotSupportedException();
		}
	}
}

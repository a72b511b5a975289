/*
 * Immutable pair of a double value and a ThresholdKey unit with value equality. Equals, both
 * operators and GetHashCode all use both fields, and ToString lists them as labeled pairs.
 */
using System;

internal struct ScaledValue : IEquatable<ScaledValue>
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly double value;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly ThresholdKey unit;

	public ScaledValue(double value, ThresholdKey unit)
	{
		this.value = value;
		this.unit = unit;
	}

	public double Value()
	{
		return value;
	}

	public ThresholdKey Unit()
	{
		return unit;
	}

	public bool Equals(ScaledValue other)
	{
		// Uses double ==, so a NaN value makes an instance unequal even to itself, while 0.0 and
		// -0.0 compare equal.
		return value == other.value && unit == other.unit;
	}

	public override bool Equals(object obj)
	{
		// Null and boxed values of any other type return false.
		if (!(obj is ScaledValue))
		{
			return false;
		}
		ScaledValue other = (ScaledValue)obj;
		return Equals(other);
	}

	public override int GetHashCode()
	{
		return HashBuilder.Combine(value.GetHashCode(), unit.GetHashCode());
	}

	public override string ToString()
	{
		return EqualityHelpers.FormatPairs(new object[] { StringTable.GetLabel(-535580939), value, StringTable.GetLabel(-535361784), unit });
	}

	public static bool operator ==(ScaledValue a, ScaledValue b)
	{
		return a.Equals(b);
	}

	public static bool operator !=(ScaledValue a, ScaledValue b)
	{
		return !(a == b);
	}
}

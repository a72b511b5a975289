/*
 * Holds a size as an amount plus a SizeUnit. The constructor clamps NaN or negative amounts to 0,
 * and also forces 0 when the unit is default(SizeUnit). Equality and hashing compare the stored
 * pair, and ToString formats only Auto, Point and Percent.
 */
using System;
using System.Globalization;

internal struct Length2 : IEquatable<Length2>
{
	double amount;
	SizeUnit unit;

	public Length2(double amount, SizeUnit unit)
	{
		// Clears both fields first so the instance setters may be called before every field has
		// been assigned.
		this = default;

		if (unit == default(SizeUnit))
			amount = 0d;
		else if (double.IsNaN(amount) || amount < 0d)
			amount = 0d;

		SetAmount(amount);
		SetUnit(unit);
	}

	/// <summary>
	/// NaN is clamped by the constructor, so Auto stores amount 0 whatever value SizeUnit.Auto has.
	/// </summary>
	public static readonly Length2 Auto = new Length2(double.NaN, SizeUnit.Auto);

	public readonly double GetAmount()
	{
		return amount;
	}

	void SetAmount(double value)
	{
		amount = value;
	}

	public readonly SizeUnit GetUnit()
	{
		return unit;
	}

	void SetUnit(SizeUnit value)
	{
		unit = value;
	}

	public bool Equals(Length2 other)
	{
		// Amounts are compared with ==, which is exact: 1.0 Point and 1.0000001 Point differ. NaN
		// cannot occur here because the constructor removes it.
		return GetAmount() == other.GetAmount() && GetUnit() == other.GetUnit();
	}

	public override bool Equals(object obj)
	{
		if (obj is Length2 other)
			return Equals(other);

		return false;
	}

	public override int GetHashCode()
	{
		return HashCode.Combine(GetAmount().GetHashCode(), (int)GetUnit());
	}

	public override string ToString()
	{
		switch (GetUnit())
		{
			case SizeUnit.Auto:
				return ResourceStrings.ResolveString(1898336199);
			case SizeUnit.Point:
				return string.Format(CultureInfo.InvariantCulture, ResourceStrings.ResolveString(1898336250), GetAmount());
			case SizeUnit.Percent:
				return GetAmount().ToString(ResourceStrings.ResolveString(1898417217), CultureInfo.InvariantCulture);
			// Any unit other than Auto, Point or Percent makes ToString throw
			// NotSupportedException.
			default:
				throw new NotSupportedException();
		}
	}
}

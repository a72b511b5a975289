/*
 * Wraps a Plane value as the rational data kind and formats it with invariant culture. It also
 * matches RationalPair objects, copying their nonnegative numerator and denominator into a Plane.
 */
using System.Globalization;

internal sealed class RationalNumber : NumericValue2<Plane>
{
	public RationalNumber(TypedCode<Plane> code) : base(code)
	{
	}

	public RationalNumber(ArrayInput input) : base(input)
	{
	}

	private RationalNumber(RationalNumber other) : base((NumericBase)other)
	{
	}

	public override DataType Kind => DataType.Rational;

	protected override string FormatInvariant => Value.ToString(CultureInfo.InvariantCulture);

	public override bool MatchesObject(object value)
	{
		if (base.MatchesObject(value))
			return true;

		if (value is RationalPair pair)
		{
			// Only nonnegative parts are stored, because they are cast to uint. A pair with a
			// negative part still counts as a match but leaves Value unchanged.
			if (pair.Numerator() >= 0L && pair.Denominator() >= 0L)
				Value = new Plane((uint)pair.Numerator(), (uint)pair.Denominator());

			return true;
		}

		return false;
	}

	public override IValueNode Clone()
	{
		return new RationalNumber(this);
	}
}

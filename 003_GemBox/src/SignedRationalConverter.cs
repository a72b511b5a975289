/*
 * A ValueBase over Fraction that reports its kind as SignedRational. It can be built from either
 * of two source types, and Clone copies it through the private constructor.
 */
#nullable disable

internal sealed class SignedRationalConverter : ValueBase<Fraction>
{
	internal SignedRationalConverter(ArraySourceFactory<Fraction> predicate) : base(predicate)
	{
	}

	internal SignedRationalConverter(ValueSource2 predicate)
		: base(predicate)
	{
	}

	private SignedRationalConverter(SignedRationalConverter obj)
		: base((ComparableValue)obj)
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override DataKind Kind()
	{
		return DataKind.SignedRational;
	}

	[System.Runtime.CompilerServices.SpecialName]
	protected override string FormatText()
	{
		// Formats with the invariant culture, so the text does not change with the current
		// culture.
		return GetArray().Format(System.Globalization.CultureInfo.InvariantCulture);
	}

	public override IRecordNode Clone()
	{
		return new SignedRationalConverter(this);
	}
}

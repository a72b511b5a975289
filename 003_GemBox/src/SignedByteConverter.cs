/*
 * A RationalBase over sbyte that reports its kind as SignedByte. Clone builds a new instance
 * through the private copy constructor, which passes this instance to the base.
 */
#nullable disable

internal sealed class SignedByteConverter : RationalBase<sbyte>
{
	public SignedByteConverter(ValueSource2 predicate)
		: base(predicate)
	{
	}

	private SignedByteConverter(SignedByteConverter obj)
		: base((RationalBase<sbyte>)obj)
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override DataKind Kind()
	{
		return DataKind.SignedByte;
	}

	public override IRecordNode Clone()
	{
		return new SignedByteConverter(this);
	}
}

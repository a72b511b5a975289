/*
 * A RationalBase of int whose data kind is SignedLong; Clone builds the new instance through the
 * private copy constructor.
 */
using System.Runtime.CompilerServices;
internal sealed class SignedLongValue : RationalBase<int>
{
	public SignedLongValue(ValueSource2 a)
		: base(a)
	{
	}

	private SignedLongValue(SignedLongValue a)
		: base(a)
	{
	}

	[SpecialName]
	public override DataKind GetDataType()
	{
		return DataKind.SignedLong;
	}

	public override IRecordNode Clone()
	{
		return new SignedLongValue(this);
	}
}

/// <summary>
/// An array value of Fraction elements that reports its field type as SignedRational. The override
/// returning Cloneable uses the private copy constructor to build a new instance from this one.
/// </summary>
internal sealed class SignedRationalArray : ArrayValue<Fraction>
{
	public SignedRationalArray(UShortValue<Fraction[]> lists) : base(lists)
	{
	}

	public SignedRationalArray(TagKind element) : base(element)
	{
	}

	private SignedRationalArray(SignedRationalArray dataValue) : base(dataValue)
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override TiffFieldType2 DataType()
	{
		return TiffFieldType2.SignedRational;
	}

	public override Cloneable __nb2332646ceda3a97f383f964()
	{
		return new SignedRationalArray(this);
	}
}

/*
 * An int array value whose TIFF field type is SignedLong and which clones itself through the
 * private copy constructor.
 */
using System.Runtime.CompilerServices;

internal sealed class SignedIntType : ArrayValue<int>
{
	public SignedIntType(TagKind tag) : base(tag)
	{
	}

	private SignedIntType(SignedIntType other) : base((ArrayValue<int>)other)
	{
	}

	[SpecialName]
	public override TiffFieldType2 NumericKind()
	{
		return TiffFieldType2.SignedLong;
	}

	public override Cloneable __nb2332646ceda3a97f383f964()
	{
		return new SignedIntType(this);
	}
}

/// <summary>
/// Array value of signed bytes that reports the SignedByte field type and clones itself through the
/// private copy constructor.
/// </summary>
internal sealed class SignedByteBuffer : ArrayValue<sbyte>
{
	public SignedByteBuffer(TagKind objectHeader)
		: base(objectHeader)
	{
	}

	private SignedByteBuffer(SignedByteBuffer other)
		: base(other)
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override TiffFieldType2 GetPixelFormat()
	{
		return TiffFieldType2.SignedByte;
	}

	public override Cloneable __nb2332646ceda3a97f383f964()
	{
		return new SignedByteBuffer(this);
	}
}

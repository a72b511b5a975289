/// <summary>
/// Holds an array of unsigned 32-bit values whose field type reports as TIFF Long; Clone copies
/// through the private source constructor.
/// </summary>
internal sealed class UnsignedIntArray : ArrayValue<uint>
{
	public UnsignedIntArray(UShortValue<uint[]> value)
		: base(value)
	{
	}

	public UnsignedIntArray(TagKind kind)
		: base(kind)
	{
	}

	private UnsignedIntArray(UnsignedIntArray source)
		: base((ArrayValue<uint>)source)
	{
	}

	public override TiffFieldType2 DataType => TiffFieldType2.Long;

	public override Cloneable Clone() => new UnsignedIntArray(this);
}

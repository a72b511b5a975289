/// <summary>
/// EnumType subclass built from a TagKind narrowed to ushort.
/// </summary>
internal sealed class UShortValue<T> : EnumType
{
	internal UShortValue(TagKind item)
		: base((ushort)item)
	{
	}
}

/// <summary>
/// An EnumType whose stored value is the given TagKind cast to ushort.
/// </summary>
internal sealed class UInt16Wrapper : EnumType
{
    internal UInt16Wrapper(TagKind value) : base((ushort)value) { }
}

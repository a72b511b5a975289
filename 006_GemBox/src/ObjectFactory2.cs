/// <summary>
/// Seeks to the given absolute offset, reads a 16-bit type code, and passes the same reader and
/// offset to one of three readers for codes 1 to 3; any other code gives an EmptyObject.
/// </summary>
internal static class ObjectFactory2
{
    public static LayoutStage ReadObject(BigEndianReader reader, long offset, EffectContext context)
    {
        reader.SeekTo(offset, System.IO.SeekOrigin.Begin);
        ushort anchorType = reader.ReadEnumUInt16();
        switch (anchorType)
        {
            case 1:
                return TypedReaderOne.cbop(reader, offset, context);
            case 2:
                return RuleActionHandler.Create(reader, offset, context);
            case 3:
                return TypedReaderThree.amzl(reader, offset, context);
            default:
                return new EmptyObject();
        }
    }
}

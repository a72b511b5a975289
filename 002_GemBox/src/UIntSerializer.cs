/// <summary>
/// Converts uint values to and from XML text with XmlConvert, which throws on malformed or
/// out-of-range text.
/// </summary>
internal sealed class UIntSerializer : TypedValueSerializer<uint>
{
    public override uint ParseValue(string value)
    {
        return System.Xml.XmlConvert.ToUInt32(value);
    }

    public override string __ne548fbde43ae51be5099b6a9(uint value)
    {
        return System.Xml.XmlConvert.ToString(value);
    }
}

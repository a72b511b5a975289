/*
 * Converts uint to and from XML Schema text, independent of culture; bad or out-of-range text
 * throws from XmlConvert.
 */
#nullable disable
using System.Xml;

internal sealed class UIntXmlConverter : ValueConverter<uint>
{
    public UIntXmlConverter() { }

    public override uint ParseValue(string value)
    {
        return XmlConvert.ToUInt32(value);
    }

    public override string FormatValue(uint value)
    {
        return XmlConvert.ToString(value);
    }
}

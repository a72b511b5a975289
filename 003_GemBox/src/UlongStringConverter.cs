/*
 * Converts ulong values to and from text with XmlConvert, which is culture-invariant and throws on
 * text that is not a valid unsigned 64-bit number.
 */
using System.Xml;
internal sealed class UlongStringConverter : ValueConverter5<ulong>
{
    public UlongStringConverter()
    {
    }
    public override ulong __nb9ef743b646dc8adec75d46c(string value)
    {
        return XmlConvert.ToUInt64(value);
    }
    public override string FormatValue(ulong value)
    {
        return XmlConvert.ToString(value);
    }
}

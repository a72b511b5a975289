/*
 * Converts ulong values to and from strings through XmlConvert, using XML Schema number
 * formatting.
 */
using System.Xml;

internal sealed class UInt64Serializer : ValueConverter<ulong>
{
	public UInt64Serializer()
	{
	}

	public override ulong Parse(string value)
	{
		return XmlConvert.ToUInt64(value);
	}

	public override string Format(ulong value)
	{
		return XmlConvert.ToString(value);
	}
}

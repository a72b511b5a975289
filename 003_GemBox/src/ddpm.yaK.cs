/*
 * Parses and formats UInt32 values using XmlConvert's XML schema text rules, in both directions.
 */
using System;
using System.Xml;

internal sealed class UnsignedIntConverter : ValueConverter5<UInt32>
{	
	public UnsignedIntConverter()
	{
	}
	
	public override UInt32 __nb9ef743b646dc8adec75d46c(string value)
	{
		return XmlConvert.ToUInt32(value);
	}
	
	public override string FormatValue(UInt32 value)
	{
		return XmlConvert.ToString(value);
	}
}

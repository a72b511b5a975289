/*
 * Fixed 8-byte record of two unsigned 32-bit values, matching its declared layout size. Read and
 * Write handle the values in the same order, first then second, so a written record reads back
 * unchanged. Describe appends one labelled line per value after the base description.
 */
using System.IO;
using System.Text;

[LayoutAttribute(Size = 8)]
internal sealed class DualValueRecord : StructureBase
{
	private uint firstValue;

	private uint secondValue;

	public DualValueRecord()
	{
	}

	public uint GetFirstValue()
	{
		return firstValue;
	}

	public void SetFirstValue(uint value)
	{
		firstValue = value;
	}

	public uint GetSecondValue()
	{
		return secondValue;
	}

	public void SetSecondValue(uint value)
	{
		secondValue = value;
	}

	public override void Read(BinaryReader reader)
	{
		SetFirstValue(reader.ReadUInt32());
		SetSecondValue(reader.ReadUInt32());
	}

	public override void Write(BinaryWriter writer)
	{
		writer.Write(GetFirstValue());
		writer.Write(GetSecondValue());
	}

	public override void Describe(StringBuilder builder)
	{
		base.Describe(builder);
		builder.AppendLine(ResourceStrings.ResolveString(1898318881) + GetFirstValue());
		builder.AppendLine(ResourceStrings.ResolveString(1898318933) + GetSecondValue());
	}
}

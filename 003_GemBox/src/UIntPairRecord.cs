/*
 * Serialises a record of two 32-bit unsigned values, eight bytes in total, matching the Size
 * attribute. Reading and writing use the same order, first value then second. The debug text
 * prints each value after its label.
 */
using System.IO;
using System.Text;

[SizeAttribute(Size = 8)]
internal sealed class UIntPairRecord : SerializableRecord {
	private uint firstValue;

	private uint secondValue;

	public UIntPairRecord()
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

	/// <summary>
	/// The order must match WriteTo, or the two values swap on a round trip.
	/// </summary>
	public override void ReadFrom(BinaryReader reader)
	{
		this.SetFirstValue(reader.ReadUInt32());
		this.SetSecondValue(reader.ReadUInt32());
	}

	public override void WriteTo(BinaryWriter writer)
	{
		writer.Write(this.GetFirstValue());
		writer.Write(this.GetSecondValue());
	}

	public override void AppendDebugString(StringBuilder builder)
	{
		base.AppendDebugString(builder);
		builder.AppendLine(StringTable.GetLabel(-535789977) + this.GetFirstValue().ToString());
		builder.AppendLine(StringTable.GetLabel(-535789165) + this.GetSecondValue().ToString());
	}
}

/*
 * Binary record of two unsigned 32-bit values, 8 bytes in all, read and written as the low part
 * followed by the high part. AppendDescription adds them after the base description, labelled
 * ObjectNumber and GenerationNumber.
 */
#pragma warning disable 1591

[VariableSize(Size = 8)]
internal sealed class TimestampRecord : BinaryRecord2
{
	uint lowPart;
	uint highPart;

	public TimestampRecord()
	{
	}

	public uint GetLowPart()
	{
		return this.lowPart;
	}

	public void SetLowPart(uint value)
	{
		this.lowPart = value;
	}

	public uint GetHighPart()
	{
		return this.highPart;
	}

	public void SetHighPart(uint value)
	{
		this.highPart = value;
	}

	/// <summary>
	/// BinaryReader reads little-endian, so the first four bytes become the low part; WriteFields
	/// writes the same order back.
	/// </summary>
	public override void ReadFields(System.IO.BinaryReader reader)
	{
		this.SetLowPart(reader.ReadUInt32());
		this.SetHighPart(reader.ReadUInt32());
	}

	public override void WriteFields(System.IO.BinaryWriter writer)
	{
		writer.Write(this.GetLowPart());
		writer.Write(this.GetHighPart());
	}

	public override void AppendDescription(System.Text.StringBuilder builder)
	{
		base.AppendDescription (builder);

		builder.AppendLine("ObjectNumber = " + this.GetLowPart().ToString());
		builder.AppendLine("GenerationNumber = " + this.GetHighPart().ToString());
	}
}

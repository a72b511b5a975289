/// <summary>
/// Fixed 12-byte binary header record: a 4-byte size followed by 2-byte flags, count, version and
/// format, read and written in that order through BinaryReader and BinaryWriter. The version is not
/// stored: it is always written as 1 and must read as 1. AppendDebugString lists the same five
/// values after the base record's text.
/// </summary>
[SizeAttribute(Size = 12)]
internal sealed class FileHeader3 : SerializableRecord, ibw, IBinaryRecord
{
	private uint dataSize;

	private ushort flags;

	private ushort count;

	private clw format;

	public FileHeader3()
	{
		// 12 bytes is 4 for the size plus 4 × 2 for flags, count, version and format.
		SetDataSize(12u);
	}

	public uint DataSize()
	{
		return dataSize;
	}

	public void SetDataSize(uint value)
	{
		dataSize = value;
	}

	public ushort Flags()
	{
		return flags;
	}

	public void SetFlags(ushort value)
	{
		flags = value;
	}

	public ushort Count()
	{
		return count;
	}

	public void SetCount(ushort value)
	{
		count = value;
	}

	public ushort Version()
	{
		return 1;
	}

	public clw Format()
	{
		return format;
	}
	public void SetFormat(clw value)
	{
		format = value;
	}

	public override void __n0901b397232aadef4b66a7a3(global::System.IO.BinaryReader reader)
	{
		__n0901b397232aadef4b66a7a3(reader, true);
	}

	public void __n0901b397232aadef4b66a7a3(global::System.IO.BinaryReader reader, bool readSize)
	{
		// Callers that have already consumed the size pass false, and the size set earlier is
		// kept.
		if (readSize)
		{
			SetDataSize(reader.ReadUInt32());
		}
		SetFlags(reader.ReadUInt16());
		SetCount(reader.ReadUInt16());
		// Any version other than 1 throws InvalidFormatException2 before the format field is read.
		if (reader.ReadUInt16() != Version())
		{
			throw new InvalidFormatException2(StringTable.GetLabel(-535790726));
		}
		SetFormat((clw)reader.ReadUInt16());
	}

	public override void WriteTo(global::System.IO.BinaryWriter writer)
	{
		writer.Write(DataSize());
		writer.Write(Flags());
		writer.Write(Count());
		writer.Write(Version());
		writer.Write((ushort)Format());
	}

	public override void AppendDebugString(global::System.Text.StringBuilder builder)
	{
		base.AppendDebugString(builder);
		builder.AppendLine(StringTable.GetLabel(-535790920) + DataSize().ToString());
		builder.AppendLine(StringTable.GetLabel(-535790618) + Flags().ToString());
		builder.AppendLine(StringTable.GetLabel(-535790827) + Count().ToString());
		builder.AppendLine(StringTable.GetLabel(-535790807) + Version().ToString());
		builder.AppendLine(StringTable.GetLabel(-535790932) + Format().ToString());
	}
}

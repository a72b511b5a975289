/// <summary>
/// Record made of two unsigned 16-bit indices followed by two FlagsRecord3 parts. The only
/// constructor reads them from the reader in field order: first index, last index, first range,
/// last range, with each FlagsRecord3 consuming its own bytes. WriteTo emits them in the same order
/// and calls WriteTo on both ranges, so both ranges must be set.
/// </summary>
internal sealed class RangeRecord
	: RecordBase5
{
	private ushort firstIndex;
	private ushort lastIndex;
	private FlagsRecord3 firstRange;
	private FlagsRecord3 lastRange;

	#region Constructor

	public RangeRecord(BinaryRecordReader reader)
	{
		SetFirstIndex(reader.ReadUInt16());
		SetLastIndex(reader.ReadUInt16());
		SetFirstRange(new FlagsRecord3(reader));
		SetLastRange(new FlagsRecord3(reader));
	}

	#endregion

	#region Accessors

	public ushort GetFirstIndex()
	{
		return firstIndex;
	}

	public void SetFirstIndex(ushort value)
	{
		firstIndex = value;
	}

	public ushort GetLastIndex()
	{
		return lastIndex;
	}

	public void SetLastIndex(ushort value)
	{
		lastIndex = value;
	}

	public FlagsRecord3 GetFirstRange()
	{
		return this.firstRange;
	}

	public void SetFirstRange(FlagsRecord3 value)
	{
		this.firstRange = value;
	}

	public FlagsRecord3 GetLastRange()
	{
		return this.lastRange;
	}

	public void SetLastRange(FlagsRecord3 value)
	{
		this.lastRange = value;
	}

	#endregion

	#region Instance Methods

	public override void WriteTo(BinaryBitWriter writer)
	{
		writer.Write(GetFirstIndex());
		writer.Write(GetLastIndex());
		GetFirstRange().WriteTo(writer);
		GetLastRange().WriteTo(writer);
	}

	#endregion

}

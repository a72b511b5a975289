/*
 * Record with id 152 that holds four numeric fields and a list of cell range bounds, read and
 * written in one fixed binary order. The reading constructor and ProcessRecord must stay in step:
 * kind, index, level, flags, then a 32-bit range count followed by each range's own encoding.
 */
namespace GemBox.Spreadsheet;

internal sealed class RangeListRecord : RecordBase4
{
	private int kind;

	private int index;

	private int level;

	private uint flags;

	/// <summary>
	/// Starts as an empty list, so a record built with the parameterless constructor writes a count
	/// of 0 and no ranges.
	/// </summary>
	private System.Collections.Generic.IList<CellRangeBounds> ranges = new System.Collections.Generic.List<CellRangeBounds>();

	[System.Runtime.CompilerServices.SpecialName]
	public override int GetRecordId()
	{
		return 152;
	}

	public int GetKind()
	{
		return kind;
	}

	public void SetKind(int value)
	{
		kind = value;
	}

	public int GetIndex()
	{
		return index;
	}

	public void SetIndex(int value)
	{
		index = value;
	}

	public int GetLevel()
	{
		return level;
	}

	public void SetLevel(int value)
	{
		level = value;
	}

	public uint GetFlags()
	{
		return flags;
	}

	public void SetFlags(uint value)
	{
		flags = value;
	}

	/// <summary>
	/// Returns the field itself, so callers and the reading constructor add to the record's own
	/// list.
	/// </summary>
	public System.Collections.Generic.IList<CellRangeBounds> GetRanges()
	{
		return ranges;
	}

	/// <summary>
	/// The new list must not be null, because both writing and debug output read its Count.
	/// </summary>
	public void SetRanges(System.Collections.Generic.IList<CellRangeBounds> value)
	{
		ranges = value;
	}

	protected override void ProcessRecord(BinaryBitWriter writer)
	{
		writer.Write(GetKind());
		writer.Write(GetIndex());
		writer.Write(GetLevel());
		writer.Write(GetFlags());
		// The count goes before the items so the reader knows how many ranges to read back.
		writer.Write(GetRanges().Count);
		foreach (CellRangeBounds item in GetRanges())
		{
			item.WriteTo(writer);
		}
	}

	/// <summary>
	/// Lists the fields in the same order as the binary layout, one line each, then each range's
	/// own text.
	/// </summary>
	protected override void AppendDebugText(System.Text.StringBuilder builder)
	{
		builder.AppendLine(StringTable.GetLabel(-535152713) + GetKind());
		builder.AppendLine(StringTable.GetLabel(-535152730) + GetIndex());
		builder.AppendLine(StringTable.GetLabel(-535152684) + GetLevel());
		builder.AppendLine(StringTable.GetLabel(-535152699) + GetFlags());
		builder.AppendLine(StringTable.GetLabel(-535152664) + GetRanges().Count);
		foreach (CellRangeBounds item in GetRanges())
		{
			item.AppendDebugText(builder);
		}
	}

	public RangeListRecord(BinaryRecordReader reader)
	{
		SetKind(reader.ReadInt32());
		SetIndex(reader.ReadInt32());
		SetLevel(reader.ReadInt32());
		SetFlags(reader.ReadUInt32());
		int num = reader.ReadInt32();
		for (int i = 0; i < num; i++)
		{
			GetRanges().Add(new CellRangeBounds(reader));
		}
	}

	public RangeListRecord()
	{
	}
}

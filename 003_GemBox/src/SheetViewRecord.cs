/*
 * A record with id 478 holding eight 32-bit fields, a 16-bit flag block and a label string. The
 * reading constructor and ProcessRecord must stay in the same field order; otherwise a record
 * written here would be read back misaligned.
 */
using GemBox.Spreadsheet;

internal sealed class SheetViewRecord : RecordBase4
{
	private uint firstRow;

	private uint lastRow;

	private uint firstColumn;

	private uint lastColumn;

	private uint sheetIndex;

	private int level;

	private uint offset;

	private uint size;

	private bool hidden;

	private bool locked;

	private bool selected;

	private bool visible;

	private bool hasBorder;

	private bool wrapped;

	private bool merged;

	private bool frozen;

	private int itemCount;

	private string label;

	/// <summary>
	/// Reads the fields in exactly the order ProcessRecord writes them.
	/// </summary>
	public SheetViewRecord(BinaryRecordReader reader)
	{
		SetFirstRow(reader.ReadUInt32());
		SetLastRow(reader.ReadUInt32());
		SetFirstColumn(reader.ReadUInt32());
		SetLastColumn(reader.ReadUInt32());
		SetSheetIndex(reader.ReadUInt32());
		SetLevel(reader.ReadInt32());
		SetOffset(reader.ReadUInt32());
		SetSize(reader.ReadUInt32());
		SetHidden(reader.ReadBit());
		SetLocked(reader.ReadBit());
		// Skips one bit that has no property; ProcessRecord writes a zero bit in the same place.
		reader.ReadBit();
		SetSelected(reader.ReadBit());
		SetVisible(reader.ReadBit());
		SetHasBorder(reader.ReadBit());
		SetWrapped(reader.ReadBit());
		SetMerged(reader.ReadBit());
		SetFrozen(reader.ReadBit());
		// Two bits hold the item count, so reading yields only values 0 to 3.
		SetItemCount(reader.ReadBits(2));
		// The five remaining bits pad the flag block to 16 bits: 9 single flags, 2 count bits and
		// 5 padding bits.
		reader.ReadBits(5);
		SetLabel(reader.ReadString());
	}

	/// <summary>
	/// An empty record whose numbers and flags are zero or false and whose label is null until the
	/// setters are called.
	/// </summary>
	public SheetViewRecord()
	{
	}

	public uint GetFirstRow()
	{
		return firstRow;
	}

	public void SetFirstRow(uint value)
	{
		firstRow = value;
	}

	public uint GetLastRow()
	{
		return lastRow;
	}

	public void SetLastRow(uint value)
	{
		lastRow = value;
	}

	public uint GetFirstColumn()
	{
		return firstColumn;
	}

	public void SetFirstColumn(uint value)
	{
		firstColumn = value;
	}

	public uint GetLastColumn()
	{
		return lastColumn;
	}

	public void SetLastColumn(uint value)
	{
		lastColumn = value;
	}

	public uint GetSheetIndex()
	{
		return sheetIndex;
	}

	public void SetSheetIndex(uint value)
	{
		sheetIndex = value;
	}

	public int GetLevel()
	{
		return level;
	}

	public void SetLevel(int value)
	{
		level = value;
	}

	public uint GetOffset()
	{
		return offset;
	}

	public void SetOffset(uint value)
	{
		offset = value;
	}

	public uint GetSize()
	{
		return size;
	}

	public void SetSize(uint value)
	{
		size = value;
	}

	public bool IsHidden()
	{
		return hidden;
	}

	public void SetHidden(bool value)
	{
		hidden = value;
	}

	public bool IsLocked()
	{
		return locked;
	}

	public void SetLocked(bool value)
	{
		locked = value;
	}

	public bool IsSelected()
	{
		return selected;
	}

	public void SetSelected(bool value)
	{
		selected = value;
	}

	public bool IsVisible()
	{
		return visible;
	}

	public void SetVisible(bool value)
	{
		visible = value;
	}

	public bool HasBorder()
	{
		return hasBorder;
	}

	public void SetHasBorder(bool value)
	{
		hasBorder = value;
	}

	public bool IsWrapped()
	{
		return wrapped;
	}

	public void SetWrapped(bool value)
	{
		wrapped = value;
	}

	public bool IsMerged()
	{
		return merged;
	}

	public void SetMerged(bool value)
	{
		merged = value;
	}

	public bool IsFrozen()
	{
		return frozen;
	}

	public void SetFrozen(bool value)
	{
		frozen = value;
	}

	public int GetItemCount()
	{
		return itemCount;
	}

	/// <summary>
	/// No range check is made; only 0 to 3 fit the two bits that ProcessRecord writes.
	/// </summary>
	public void SetItemCount(int value)
	{
		itemCount = value;
	}

	public string GetLabel()
	{
		return label;
	}

	public void SetLabel(string value)
	{
		label = value;
	}

	public override int GetRecordId()
	{
		return 478;
	}

	protected override void ProcessRecord(BinaryBitWriter writer)
	{
		writer.Write(GetFirstRow());
		writer.Write(GetLastRow());
		writer.Write(GetFirstColumn());
		writer.Write(GetLastColumn());
		writer.Write(GetSheetIndex());
		writer.Write(GetLevel());
		writer.Write(GetOffset());
		writer.Write(GetSize());
		writer.WriteBit(IsHidden());
		writer.WriteBit(IsLocked());
		// Keeps the unnamed bit position that the reading constructor skips.
		writer.WriteZeroBits(1);
		writer.WriteBit(IsSelected());
		writer.WriteBit(IsVisible());
		writer.WriteBit(HasBorder());
		writer.WriteBit(IsWrapped());
		writer.WriteBit(IsMerged());
		writer.WriteBit(IsFrozen());
		// The count goes into the two bits after the nine single flags, followed by five zero
		// bits.
		writer.WriteBits(GetItemCount(), 2);
		writer.WriteZeroBits(5);
		writer.WriteString(GetLabel());
	}
}

/*
 * Reads and writes a header record with ID 0. It holds two 32-bit integers, a 16-bit value, a
 * 24-bit field of flags and a 3-bit value, then a count-prefixed list of SubBlock entries. The
 * reading constructor and ProcessRecord walk the same layout in the same order, so any change to
 * one must be mirrored in the other. Reserved bits are skipped on read and written as zeros.
 */
using System.Collections.Generic;
using System.Text;

internal sealed class HeaderBlock2 : RecordBase4
{
	private int width;
	private int height;
	private ushort bitDepth;
	private bool flag1;
	private bool flag2;
	private int extraBits;
	private bool flag3;
	private bool flag4;
	private bool flag5;
	private bool flag6;
	private bool flag7;
	/// <summary>
	/// Created once and never replaced. The parameterless constructor leaves it empty, and callers
	/// fill it through GetEntries.
	/// </summary>
	private readonly IList<SubBlock> entries = new List<SubBlock>();

	public HeaderBlock2(BinaryRecordReader reader)
	{
		SetWidth(reader.ReadInt32());
		SetHeight(reader.ReadInt32());
		SetBitDepth(reader.ReadUInt16());
		SetFlag1(reader.ReadBit());
		SetFlag2(reader.ReadBit());
		// Bit field layout is flag1, flag2, six reserved bits, three-bit extraBits, flag3 to
		// flag6, one reserved bit, flag7, then seven reserved bits, which is 24 bits in all.
		reader.ReadBits(6);
		SetExtraBits(reader.ReadBits(3));
		SetFlag3(reader.ReadBit());
		SetFlag4(reader.ReadBit());
		SetFlag5(reader.ReadBit());
		SetFlag6(reader.ReadBit());
		reader.ReadBit();
		SetFlag7(reader.ReadBit());
		reader.ReadBits(7);
		// Each SubBlock reads its own bytes, so the count must be read before them, and entries
		// are appended in stream order.
		uint count = reader.ReadUInt32();
		for (int i = 0; i < count; i++)
			GetEntries().Add(new SubBlock(reader));
	}

	public HeaderBlock2()
	{
	}

	public override int GetRecordId()
	{
		return 0;
	}

	public int GetWidth()
	{
		return width;
	}

	public void SetWidth(int value)
	{
		width = value;
	}

	public int GetHeight()
	{
		return height;
	}

	public void SetHeight(int value)
	{
		height = value;
	}

	public ushort GetBitDepth()
	{
		return bitDepth;
	}

	public void SetBitDepth(ushort value)
	{
		bitDepth = value;
	}

	public bool GetFlag1()
	{
		return flag1;
	}

	public void SetFlag1(bool value)
	{
		flag1 = value;
	}

	public bool GetFlag2()
	{
		return flag2;
	}

	public void SetFlag2(bool value)
	{
		flag2 = value;
	}

	public int GetExtraBits()
	{
		return extraBits;
	}

	/// <summary>
	/// Only values 0 to 7 fit the three bits that ProcessRecord writes for this field.
	/// </summary>
	public void SetExtraBits(int value)
	{
		extraBits = value;
	}

	public bool GetFlag3()
	{
		return flag3;
	}

	public void SetFlag3(bool value)
	{
		flag3 = value;
	}

	public bool GetFlag4()
	{
		return flag4;
	}

	public void SetFlag4(bool value)
	{
		flag4 = value;
	}

	public bool GetFlag5()
	{
		return flag5;
	}

	public void SetFlag5(bool value)
	{
		flag5 = value;
	}

	public bool GetFlag6()
	{
		return flag6;
	}

	public void SetFlag6(bool value)
	{
		flag6 = value;
	}

	public bool GetFlag7()
	{
		return flag7;
	}

	public void SetFlag7(bool value)
	{
		flag7 = value;
	}

	public IList<SubBlock> GetEntries()
	{
		return entries;
	}

	protected override void AppendDebugText(StringBuilder builder)
	{
		builder.AppendLine(StringTable.GetLabel(-535153439) + GetWidth().ToString());
		builder.AppendLine(StringTable.GetLabel(-535153644) + GetHeight().ToString());
		builder.AppendLine(StringTable.GetLabel(-535153661) + GetBitDepth().ToString());
		builder.AppendLine(StringTable.GetLabel(-535153609) + GetExtraBits().ToString());
		builder.AppendLine(StringTable.GetLabel(-535153570) + GetFlag3().ToString());
		builder.AppendLine(StringTable.GetLabel(-535154185) + GetFlag4().ToString());
		builder.AppendLine(StringTable.GetLabel(-535153598) + GetFlag5().ToString());
		builder.AppendLine(StringTable.GetLabel(-535153559) + GetFlag6().ToString());
		// Entries are printed between two label lines, and each entry appends its own text.
		builder.AppendLine(StringTable.GetLabel(-535152752));
		foreach (SubBlock entry in GetEntries())
			entry.AppendTo(builder);
		builder.AppendLine(StringTable.GetLabel(-535152765));
	}

	protected override void ProcessRecord(BinaryBitWriter writer)
	{
		writer.Write(GetWidth());
		writer.Write(GetHeight());
		writer.Write(GetBitDepth());
		writer.WriteBit(GetFlag1());
		writer.WriteBit(GetFlag2());
		writer.WriteBits(0, 6);
		writer.WriteBits(GetExtraBits(), 3);
		writer.WriteBit(GetFlag3());
		writer.WriteBit(GetFlag4());
		writer.WriteBit(GetFlag5());
		writer.WriteBit(GetFlag6());
		writer.WriteBit(false);
		writer.WriteBit(GetFlag7());
		writer.WriteBits(0, 7);
		// Writes the live entry count, so entries added or removed after reading change the count
		// and the list together.
		writer.Write(GetEntries().Count);
		foreach (SubBlock entry in GetEntries())
			entry.WriteTo(writer);
	}
}

/*
 * Holds six boolean flags packed into one byte, followed by a padding byte, and reads and writes
 * them on a bit stream in the same order. It also gives a labelled text dump for debugging.
 * Reserved bit positions are dropped on read and written back as zero.
 */
using System.Text;

internal sealed class FlagBlock : RecordBase5
{
	private bool flag1;
	private bool flag2;
	private bool flag3;
	private bool flag4;
	private bool flag5;
	private bool flag6;

	public FlagBlock(BinaryRecordReader reader)
	{
		// Field layout in read order is reserved, flag1, reserved, flag2 through flag6, then a
		// whole byte that is discarded. WriteTo must keep this exact order.
		reader.ReadBit();
		SetFlag1(reader.ReadBit());
		reader.ReadBit();
		SetFlag2(reader.ReadBit());
		SetFlag3(reader.ReadBit());
		SetFlag4(reader.ReadBit());
		SetFlag5(reader.ReadBit());
		SetFlag6(reader.ReadBit());
		reader.ReadByte();
	}

	/// <summary>
	/// Leaves every flag false, so set them before calling WriteTo.
	/// </summary>
	public FlagBlock()
	{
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

	public override void WriteTo(BinaryBitWriter writer)
	{
		// Mirrors the constructor bit for bit, so reading then writing reproduces the flags but
		// zeroes the reserved bits and the trailing byte.
		writer.WriteBit(false);
		writer.WriteBit(GetFlag1());
		writer.WriteBit(false);
		writer.WriteBit(GetFlag2());
		writer.WriteBit(GetFlag3());
		writer.WriteBit(GetFlag4());
		writer.WriteBit(GetFlag5());
		writer.WriteBit(GetFlag6());
		writer.Write((byte)0);
	}

	protected override void WriteContent(StringBuilder builder)
	{
		builder.AppendLine(StringTable.GetLabel(-535151139) + GetFlag1().ToString());
		builder.AppendLine(StringTable.GetLabel(-535151154) + GetFlag2().ToString());
		builder.AppendLine(StringTable.GetLabel(-535151118) + GetFlag3().ToString());
		builder.AppendLine(StringTable.GetLabel(-535151132) + GetFlag4().ToString());
		builder.AppendLine(StringTable.GetLabel(-535151339) + GetFlag5().ToString());
		builder.AppendLine(StringTable.GetLabel(-535151304) + GetFlag6().ToString());
	}
}

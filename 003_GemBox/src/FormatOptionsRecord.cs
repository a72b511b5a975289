/// <summary>
/// Fixed-layout binary record with id 157 that holds three unsigned margins, a scale, an alignment
/// value and nine flags. The reading constructor and ProcessRecord visit the fields in the same
/// order, so a record that is read and written again keeps its layout. The parameterless
/// constructor leaves every field at zero or false for callers to fill through the setters.
/// </summary>
internal sealed class FormatOptionsRecord : RecordBase4
{
	private uint leftMargin;
	private uint topMargin;
	private uint rightMargin;
	private double scale;
	private int alignment;
	private bool bold;
	private bool italic;
	private bool underline;
	private bool strikeout;
	private bool shadow;
	private bool outline;
	private bool hidden;
	private bool locked;
	private bool visible;

	/// <summary>
	/// The field order must match ProcessRecord: three UInt32 values, a double, an Int32, then nine
	/// single bits.
	/// </summary>
	public FormatOptionsRecord(BinaryRecordReader reader)
	{
		SetLeftMargin(reader.ReadUInt32());
		SetTopMargin(reader.ReadUInt32());
		SetRightMargin(reader.ReadUInt32());
		SetScale(reader.ReadDouble());
		SetAlignment(reader.ReadInt32());
		SetBold(reader.ReadBit());
		SetItalic(reader.ReadBit());
		SetUnderline(reader.ReadBit());
		SetStrikeout(reader.ReadBit());
		SetShadow(reader.ReadBit());
		SetOutline(reader.ReadBit());
		SetHidden(reader.ReadBit());
		SetLocked(reader.ReadBit());
		SetVisible(reader.ReadBit());
		// The nine flag bits plus these seven skipped bits make 16 bits in all.
		reader.SkipBits(7);
	}

	public FormatOptionsRecord()
	{
	}

	public override int GetRecordId()
	{
		// Fixed identifier of this record type.
		return 157;
	}

	public uint GetLeftMargin()
	{
		return leftMargin;
	}

	public void SetLeftMargin(uint value)
	{
		leftMargin = value;
	}

	public uint GetTopMargin()
	{
		return topMargin;
	}

	public void SetTopMargin(uint value)
	{
		topMargin = value;
	}

	public uint GetRightMargin()
	{
		return rightMargin;
	}

	public void SetRightMargin(uint value)
	{
		rightMargin = value;
	}

	public double GetScale()
	{
		return scale;
	}

	public void SetScale(double value)
	{
		scale = value;
	}

	public int GetAlignment()
	{
		return alignment;
	}

	public void SetAlignment(int value)
	{
		alignment = value;
	}

	public bool GetBold()
	{
		return bold;
	}

	public void SetBold(bool value)
	{
		bold = value;
	}

	public bool GetItalic()
	{
		return italic;
	}

	public void SetItalic(bool value)
	{
		italic = value;
	}

	public bool GetUnderline()
	{
		return underline;
	}

	public void SetUnderline(bool value)
	{
		underline = value;
	}

	public bool GetStrikeout()
	{
		return strikeout;
	}

	public void SetStrikeout(bool value)
	{
		strikeout = value;
	}

	public bool GetShadow()
	{
		return shadow;
	}

	public void SetShadow(bool value)
	{
		shadow = value;
	}

	public bool GetOutline()
	{
		return outline;
	}

	public void SetOutline(bool value)
	{
		outline = value;
	}

	public bool GetHidden()
	{
		return hidden;
	}

	public void SetHidden(bool value)
	{
		hidden = value;
	}

	public bool GetLocked()
	{
		return locked;
	}

	public void SetLocked(bool value)
	{
		locked = value;
	}

	public bool GetVisible()
	{
		return visible;
	}

	public void SetVisible(bool value)
	{
		visible = value;
	}

	/// <summary>
	/// Mirror of the reading constructor; reordering either side without the other shifts every
	/// later field.
	/// </summary>
	protected override void ProcessRecord(BinaryBitWriter writer)
	{
		writer.Write(GetLeftMargin());
		writer.Write(GetTopMargin());
		writer.Write(GetRightMargin());
		writer.Write(GetScale());
		writer.Write(GetAlignment());
		writer.WriteBit(GetBold());
		writer.WriteBit(GetItalic());
		writer.WriteBit(GetUnderline());
		writer.WriteBit(GetStrikeout());
		writer.WriteBit(GetShadow());
		writer.WriteBit(GetOutline());
		writer.WriteBit(GetHidden());
		writer.WriteBit(GetLocked());
		writer.WriteBit(GetVisible());
		// Writes the seven padding bits that the reader skips, as zeros, so the written flag area
		// is 16 bits like the one that was read.
		writer.WriteZeroBits(7);
	}
}

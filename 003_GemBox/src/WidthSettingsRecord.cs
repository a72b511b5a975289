/*
 * A record with id 163 that holds a width and two flags. The reading constructor and ProcessRecord
 * must keep the same order: width, enabled, hidden, then 14 units of padding.
 */
using System.Runtime.CompilerServices;

internal sealed class WidthSettingsRecord : RecordBase4
{
	public WidthSettingsRecord(BinaryRecordReader reader)
	{
		SetWidth(reader.ReadInt());
		SetEnabled(reader.ReadBool());
		SetHidden(reader.ReadBool());
		// The trailing 14 units are skipped without being checked, and ProcessRecord writes them
		// back as zero bits.
		reader.Skip(14);
	}

	public WidthSettingsRecord()
	{
	}

	[SpecialName]
	public override int GetRecordId()
	{
		return 163;
	}

	public int GetWidth()
	{
		return width;
	}

	public void SetWidth(int value)
	{
		width = value;
	}

	public bool IsEnabled()
	{
		return enabled;
	}

	public void SetEnabled(bool value)
	{
		enabled = value;
	}

	public bool IsHidden()
	{
		return hidden;
	}

	public void SetHidden(bool value)
	{
		hidden = value;
	}

	protected override void ProcessRecord(BinaryBitWriter writer)
	{
		writer.Write(GetWidth());
		writer.WriteBit(IsEnabled());
		writer.WriteBit(IsHidden());
		writer.WriteZeroBits(14);
	}

	private int width;

	private bool enabled;

	private bool hidden;
}

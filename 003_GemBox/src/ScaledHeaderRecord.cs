/*
 * Stores a SheetSettingsRecord2 header followed by a double scale. They are read from the reader
 * in that order, written in the same order, and listed by WriteContent.
 */
using System.Text;

internal sealed class ScaledHeaderRecord : RecordBase5
{
	public ScaledHeaderRecord(BinaryRecordReader reader)
	{
		SetHeader(new SheetSettingsRecord2(reader));
		SetScale(reader.ReadDouble());
	}

	/// <summary>
	/// Leaves the header null, so SetHeader must be called before WriteTo or WriteContent.
	/// </summary>
	public ScaledHeaderRecord()
	{
	}

	public SheetSettingsRecord2 GetHeader()
	{
		return header;
	}

	public void SetHeader(SheetSettingsRecord2 value)
	{
		header = value;
	}

	public double GetScale()
	{
		return scale;
	}

	public void SetScale(double value)
	{
		scale = value;
	}

	public override void WriteTo(BinaryBitWriter writer)
	{
		GetHeader().SaveData(writer, false);
		writer.Write(GetScale());
	}

	protected override void WriteContent(StringBuilder builder)
	{
		builder.AppendLine(StringTable.GetLabel(-535151176));
		GetHeader().SaveData(builder);
		builder.AppendLine(StringTable.GetLabel(-535151319) + GetScale().ToString());
	}

	private SheetSettingsRecord2 header;

	private double scale;
}

/*
 * Wraps a fixed record id and a byte array as one record: GetRecordId reports the id, and
 * ProcessRecord writes the bytes to the writer unchanged.
 */
using System.Runtime.CompilerServices;
using System.Text;

internal sealed class BinaryPartWriter : RecordBase4
{
	private readonly int recordId;

	private readonly byte[] data;

	public BinaryPartWriter(int id, byte[] bytes)
	{
		recordId = id;
		data = bytes;
	}

	protected override void AppendDebugText(StringBuilder builder)
	{
		builder.AppendLine(StringTable.GetLabel(-535152143) + recordId);
	}

	[SpecialName]
	public override int GetRecordId()
	{
		return recordId;
	}

	protected override void ProcessRecord(BinaryBitWriter writer)
	{
		writer.Write(data);
	}
}

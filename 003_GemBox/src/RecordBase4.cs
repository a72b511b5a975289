/*
 * Base for binary records identified by an integer id. ToString produces a debug dump: a label
 * line with the type name, the subclass's AppendDebugText, and a closing label line. WriteRecord
 * writes the body produced by ProcessRecord, optionally preceded by a variable-length id and a
 * variable-length body length.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;

internal abstract class RecordBase4
{
	public abstract int GetRecordId();

	protected RecordBase4()
	{
	}

	public override string ToString()
	{
		StringBuilder dest = new StringBuilder();
		WriteTo(dest);
		return dest.ToString();
	}

	public void WriteTo(StringBuilder dest)
	{
		string name = GetType().Name;
		StringBuilderExtensions.AppendLine(dest, CultureInfo.InvariantCulture, StringTable.GetLabel(-535625516) + name + StringTable.GetLabel(-535623915));
		AppendDebugText(dest);
		StringBuilderExtensions.AppendLine(dest, CultureInfo.InvariantCulture, StringTable.GetLabel(-535629138) + name + StringTable.GetLabel(-535623915));
	}

	protected virtual void AppendDebugText(StringBuilder dest)
	{
	}

	public void WriteRecord(BinaryBitWriter output, bool withHeader)
	{
		// Without a header, only the body is written, straight to the output.
		if (!withHeader)
		{
			ProcessRecord(output);
			return;
		}
		output.WriteVarInt(GetRecordId());
		// The body is first written to a memory stream, because its length must be written before
		// it.
		MemoryStream memoryStream = new MemoryStream();
		try
		{
			ProcessRecord(new BinaryBitWriter(new BinaryWriter(memoryStream)));
			memoryStream.Position = 0L;
			output.WriteVarInt((int)memoryStream.Length);
			output.Write(memoryStream.ToArray());
		}
		finally
		{
			((IDisposable)memoryStream).Dispose();
		}
	}

	protected virtual void ProcessRecord(BinaryBitWriter output)
	{
	}
}

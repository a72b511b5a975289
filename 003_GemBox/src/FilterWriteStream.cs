/*
 * Write-only stream wrapper whose Write, WriteByte and Flush pass straight through to the stream
 * returned by bazh().
 */
using System.IO;

internal sealed class FilterWriteStream : PassThroughWriteBase
{
	public FilterWriteStream(Stream stream, bool leaveOpen)
		: base(stream, leaveOpen)
	{
	}

	public override void Write(byte[] buffer, int offset, int count)
	{
		bazh().Write(buffer, offset, count);
	}

	public override void WriteByte(byte value)
	{
		bazh().WriteByte(value);
	}

	public override void Flush()
	{
		bazh().Flush();
	}
}

/*
 * Sends outgoing message bytes line by line through the connection's shared buffer, doubling a DOT
 * that directly follows LF and sending each line as soon as its CR LF arrives. Disposing flushes
 * what is left and then sends DOT CR LF to end the data. The second class treats two memory
 * streams as equal when they expose the same buffer segment, whatever their content.
 */
using System.Collections.Generic;
using System.IO;
internal sealed class DotStuffingStream : Stream
{
	// Array with DOT+DOT+CR+LF bytes.
	public static readonly byte[] DataTerminator = { 46, 46, 13, 10 };

	/// <summary>
	/// Bytes accepted so far, including the extra stuffed DOTs; Length and Position both report
	/// this count.
	/// </summary>
	private int m_position;
	/// <summary>
	/// Fill level of the connection's buffer; it is reset to zero each time a line or the remainder
	/// is sent.
	/// </summary>
	private int m_bufferPosition;
	/// <summary>
	/// Previous input byte, used to spot a CR LF pair and a DOT that follows LF.
	/// </summary>
	private byte m_lastByteWritten;
	private SmtpClientConnection m_connection;

	public DotStuffingStream(SmtpClientConnection connection)
	{
		m_connection = connection;
	}

	public override bool CanRead {
		get { return false; }
	}

	public override bool CanSeek {
		get { return false; }
	}

	public override bool CanWrite {
		get { return true; }
	}

	public override long Length {
		get { return m_position; }
	}

	public override long Position {
		get { return m_position; }
		set { this.Seek(this.Position, SeekOrigin.Begin); }
	}

	private void WriteByteCore(byte value)
	{
		m_connection.GetBuffer()[m_bufferPosition++] = value;

		// A line goes out once its CR LF is in the buffer. Example: writing "a\r\n.b" sends
		// "a\r\n", then stores the DOT after LF twice, leaving "..b" buffered with m_position at 6
		// for 5 input bytes.
		if (value == 10 && m_lastByteWritten == 13)
		{
			// Detected line break ends with (CR + LF).

			m_connection.SendBytes(m_connection.GetBuffer(), 0, m_bufferPosition);

			m_bufferPosition = 0;
		}
		else if (value == 46 && m_lastByteWritten == 10)
		{
			// Detected line break ending with (LF) and followed by byte with value equal to (DOT).
			// Add additional (DOT) byte.

			m_connection.GetBuffer()[m_bufferPosition++] = value;
			m_position++;
		}

		m_position++;
		m_lastByteWritten = value;
	}

	protected override void Dispose(bool disposing)
	{
		if (m_connection != null)
		{
			this.Flush();
			// Sends bytes 1 to 3 of DataTerminator, that is DOT CR LF; clearing m_connection
			// afterwards makes a second Dispose skip this block.
			m_connection.SendBytes(DataTerminator, 1, 3);
			m_connection = null;
		}

		base.Dispose(disposing);
	}

	public override void Flush()
	{
		// Flush any content that is currently in the buffer.

		if (m_bufferPosition > 0)
		{
			m_connection.SendBytes(m_connection.GetBuffer(), 0, m_bufferPosition);
			m_bufferPosition = 0;
		}
	}

	public override int Read(byte[] buffer, int offset, int count)
	{
		throw new System.NotSupportedException(StringPool.GetString(-1530323914));
	}

	public override long Seek(long offset, SeekOrigin origin)
	{
		throw new System.NotSupportedException(StringPool.GetString(-1530323868));
	}

	public override void SetLength(long value)
	{
		throw new System.NotSupportedException(StringPool.GetString(-1530323868));
	}

	public override void Write(byte[] buffer, int offset, int count)
	{
		Guard.ThrowIfNull(buffer, StringPool.GetString(-1530323814));

		int writeCount = offset + count;
		int sourceIndex = offset;
		while (sourceIndex < writeCount)
		{
			this.WriteByteCore(buffer[sourceIndex]);
			sourceIndex++;
		}
	}

	public override void WriteByte(byte value)
	{
		this.WriteByteCore(value);
	}
}

internal sealed class MemoryStreamBufferComparer : IEqualityComparer<MemoryStream>
{
	private MemoryStreamBufferComparer()
	{
	}

	public static readonly MemoryStreamBufferComparer Instance = new MemoryStreamBufferComparer();

	public bool Equals(MemoryStream x, MemoryStream y)
	{
		if (ReferenceEquals(x, y))
			return true;

		var xData = StreamExtensions5.GetArraySegment(x);
		var yData = StreamExtensions5.GetArraySegment(y);
		// Equality needs the same array, offset and count, so equal bytes held in two different
		// arrays compare unequal.
		return xData.Array == yData.Array && xData.Offset == yData.Offset && xData.Count == yData.Count;
	}

	public int GetHashCode(MemoryStream memoryStream)
	{
		// Hashes the array reference to agree with Equals; when the segment has no array, the
		// stream's own hash is used instead.
		return StreamExtensions5.GetArraySegment(memoryStream).Array?.GetHashCode() ?? memoryStream.GetHashCode();
	}
}

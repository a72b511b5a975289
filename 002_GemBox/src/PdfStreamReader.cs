/*
 * Byte reader with one byte of lookahead, where current holds the next byte or -1 once the stream
 * is exhausted. The constructor and SetPosition refill it, ReadUInt32Value consumes it and
 * ReadUInt16Value only peeks.
 */
using System;
using System.Diagnostics;
using System.IO;

internal sealed class PdfStreamReader : SourceStream, IDisposable
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly bool leaveOpen;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Stream stream;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int current;

	public PdfStreamReader(Stream stream, bool leaveOpen)
	{
		this.stream = stream;
		this.leaveOpen = leaveOpen;
		current = this.stream.ReadByte();
	}

	public Stream GetStream()
	{
		return stream;
	}

	public long GetPosition()
	{
		// Subtracts the buffered byte, so the position names the byte not yet consumed.
		return stream.Position - (current >= 0 ? 1 : 0);
	}

	public void SetPosition(long value)
	{
		stream.Position = value;
		current = stream.ReadByte();
	}

	public int ReadInt16Value()
	{
		return -1;
	}

	public int ReadInt32Value()
	{
		return -1;
	}

	public int ReadUInt16Value()
	{
		return current;
	}

	public int ReadUInt32Value()
	{
		if (current >= 0)
		{
			int value = current;
			current = stream.ReadByte();
			return value;
		}
		return current;
	}

	public void SkipBytes(int value)
	{
		// Replaces the lookahead value without reading the stream.
		current = value;
	}

	public void Dispose()
	{
		// Clearing stream makes a second Dispose do nothing.
		if (!leaveOpen && stream != null)
		{
			stream.Dispose();
			stream = null;
		}
	}
}

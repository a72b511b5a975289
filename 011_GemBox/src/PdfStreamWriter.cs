/*
 * Writes bytes one at a time to a stream, counting them and tracking the line and column of the
 * last byte; ReadInt32, ReadInt16 and ReadByte report the line, the column and that byte.
 * SetPosition always throws, and Dispose closes the stream only when keepOpen is false.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;

sealed class PdfStreamWriter : IStreamWrapper, IDisposable
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly bool keepOpen;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	Stream stream;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	long position;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	byte previousByte = 10;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	int lineIndex = -1;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	int columnIndex = -1;

	public PdfStreamWriter(Stream value, bool keepOpen)
	{
		this.stream = value;
		this.keepOpen = keepOpen;
	}

	[SpecialName]
	public Stream __n024658576c29d6ecccac7cc6()
	{
		return this.stream;
	}

	[SpecialName]
	public long GetLength()
	{
		return this.position;
	}

	[SpecialName]
	public void SetPosition(long value)
	{
		throw new NotSupportedException();
	}

	[SpecialName]
	public int ReadInt32()
	{
		return this.lineIndex;
	}

	[SpecialName]
	public int ReadInt16()
	{
		return this.columnIndex;
	}

	public byte ReadByte()
	{
		return this.previousByte;
	}

	public void __n4566adbcecd4dc6d93a4fb75(byte value)
	{
		if (this.previousByte == 10 || (this.previousByte == 13 && value != 10))
		{
			this.lineIndex++;
			this.columnIndex = 0;
		}

		this.previousByte = value;
		this.stream.WriteByte(value);
		this.position++;
		this.columnIndex++;
	}

	public void Dispose()
	{
		if (!this.keepOpen && this.stream != null)
		{
			this.stream.Dispose();
			this.stream = null;
		}
	}
}

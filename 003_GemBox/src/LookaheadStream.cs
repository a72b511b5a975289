/*
 * Wraps a Stream with one byte of lookahead held in peeked, which is read at construction and
 * after every seek. Peek never touches the stream, and each read returns the held byte while
 * fetching the next one.
 */
#pragma warning disable
using System;
using System.IO;

internal sealed class LookaheadStream : kqa, IDisposable
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly bool leaveOpen;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private Stream stream;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private int peeked;

	public LookaheadStream(Stream stream, bool leaveOpen)
	{
		this.stream = stream;
		this.leaveOpen = leaveOpen;
		this.peeked = this.stream.ReadByte();
	}

	public Stream BaseStream()
	{
		return this.stream;
	}

	public long __ne6ca87c2e39bb69f012ebfe0()
	{
		// Reports the logical position, which is one behind the underlying stream while a byte is
		// held and equal to it at the end.
		return this.stream.Position - (this.peeked >= 0 ? 1 : 0);
	}

	public void Position(long position)
	{
		this.stream.Position = position;
		this.peeked = this.stream.ReadByte();
	}

	public int __nacd930e802d83820688a46be()
	{
		return -1;
	}

	public int NoValue()
	{
		return -1;
	}

	public int Peek()
	{
		return this.peeked;
	}

	public int __n0901b397232aadef4b66a7a3()
	{
		// At the end (-1) the stream is not read again, and -1 keeps being returned.
		if (this.peeked >= 0)
		{
			int current = this.peeked;
			this.peeked = this.stream.ReadByte();
			return current;
		}
		return this.peeked;
	}

	public void SetPeeked(int value)
	{
		this.peeked = value;
	}

	public void Dispose()
	{
		// The stream is disposed only when it was not meant to stay open, and the reference is
		// then dropped.
		if (!this.leaveOpen && this.stream != null)
		{
			this.stream.Dispose();
			this.stream = null;
		}
	}
}

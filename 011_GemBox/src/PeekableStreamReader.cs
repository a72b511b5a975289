/*
 * Wraps a stream with a one-byte lookahead. _Current holds the next unread byte, or -1 at end of
 * stream, and is refilled on construction, after each Read and after SetPosition.
 */
using System;
using System.Diagnostics;
using System.IO;

#pragma warning disable MA0048

internal sealed class PeekableStreamReader : ByteSource2, IDisposable
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly bool _LeaveOpen;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] private Stream _Stream;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] private int _Current;

	public PeekableStreamReader(Stream source, bool canLeaveOpen)
	{
		this._Stream = source;
		this._LeaveOpen = canLeaveOpen;
		this._Current = this._Stream.ReadByte();
	}

	public Stream GetBaseStream() => this._Stream;

	/// <summary>
	/// The lookahead byte has already left the stream, so one is subtracted while it holds data: a
	/// reader opened on a non-empty stream at 0 reports 0, not 1.
	/// </summary>
	public long Position() => this._Stream.Position - (this._Current >= 0 ? 1 : 0);

	public void SetPosition(long value)
	{
		this._Stream.Position = value;
		this._Current = this._Stream.ReadByte();
	}

	public int UnknownLength() => -1;

	public int UnknownSize() => -1;

	public int PeekByte() => this._Current;

	public int Read()
	{
		if (this._Current >= 0)
		{
			var result = this._Current;
			this._Current = this._Stream.ReadByte();
			return result;
		}
		else
		{
			return this._Current;
		}
	}

	public void SetPeeked(int value)
	{
		this._Current = value;
	}

	public void Dispose()
	{
		// With canLeaveOpen true the stream is left for the caller to close.
		if (this._LeaveOpen == true || this._Stream == null)
			return;

		this._Stream.Dispose();
		this._Stream = null;
	}
}

/*
 * Presents buffer[0..index) followed by the rest of the wrapped stream as one continuous stream.
 * _index tracks the read position inside the prefix. _isReadingSource flips once the prefix is
 * used up, and from then on every read goes straight to the base stream.
 */
using System;

internal sealed class PrefixedStream : FilterStream
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly byte[] _buffer;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly int _endIndex;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private int _index;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private bool _isReadingSource;

	public PrefixedStream(byte[] buffer, int index, System.IO.Stream stream, bool leaveOpen) : base(stream, leaveOpen)
	{
		this._buffer = buffer;
		// The constructor's index is the exclusive end of the prefix; reading always starts at
		// buffer position 0.
		this._endIndex = index;
	}

	public override int Read(byte[] buffer, int index, int count)
	{
		if (this._isReadingSource)
		{
			return this.GetBaseStream().Read(buffer, index, count);
		}

		int maxIndex = this._index + count;
		int offset = maxIndex - this._endIndex;

		// A request that runs past the prefix is split. With _endIndex 10, _index 6 and count 8,
		// four prefix bytes are copied, four more are requested from the base stream, and the sum
		// is returned.
		if (offset > 0)
		{
			int bufferCount = this._endIndex - this._index;
			Buffer.BlockCopy(this._buffer, this._index, buffer, index, bufferCount);

			this._index = this._endIndex;
			this._isReadingSource = true;

			index += bufferCount;
			count -= bufferCount;

			// The base Read may return fewer bytes or none, so the result can be as low as the
			// number of prefix bytes copied.
			return bufferCount + this.GetBaseStream().Read(buffer, index, count);
		}

		Buffer.BlockCopy(this._buffer, this._index, buffer, index, count);
		this._index = maxIndex;

		// An exact fit also drains the prefix, so the next call reads from the source.
		if (offset == 0)
		{
			this._isReadingSource = true;
		}

		return count;
	}

	public override int ReadByte()
	{
		if (this._isReadingSource)
		{
			return this.GetBaseStream().ReadByte();
		}

		byte result = this._buffer[this._index];
		++this._index;

		if (this._index == this._endIndex)
		{
			this._isReadingSource = true;
		}

		return result;
	}
}

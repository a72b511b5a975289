/*
 * Stream wrapper that yields one extra byte ahead of the wrapped stream's content. The first Read
 * or ReadByte returns the prefix, and every later call goes straight to the base stream.
 */
using System.Diagnostics;
using System.IO;

internal sealed class PrefixedByteStream : StreamWrapper {
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly byte _prefix;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool _prefixRead;

	public PrefixedByteStream(byte prefix, Stream stream, bool leaveOpen) : base(stream, leaveOpen) {
		_prefix = prefix;
	}

	public override int Read(byte[] buffer, int offset, int count) {
		if (_prefixRead)
			return GetBaseStream().Read(buffer, offset, count);

		_prefixRead = true;
		// The prefix fills buffer[offset] and the base stream fills up to count - 1 more slots;
		// with count 10 and 9 base bytes available, Read returns 10.
		buffer[offset] = _prefix;
		return 1 + GetBaseStream().Read(buffer, offset + 1, count - 1);
	}

	public override int ReadByte() {
		if (_prefixRead)
			return GetBaseStream().ReadByte();

		_prefixRead = true;
		return _prefix;
	}
}

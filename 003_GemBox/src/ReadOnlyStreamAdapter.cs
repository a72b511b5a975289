/*
 * Stream wrapper that forwards reading, seeking, length and position to the wrapped stream, while
 * Write always throws NotSupportedException. It adds helpers for byte-wise reads, rewinding to the
 * start and counting the bytes left.
 */
using System;
using System.Diagnostics;
using System.IO;

internal sealed class ReadOnlyStreamAdapter : Stream {
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	protected Stream innerStream;

	public ReadOnlyStreamAdapter(Stream stream) {
		innerStream = stream;
	}

	/// <summary>
	/// Computed as the wrapped stream's Length minus its Position, so the wrapped stream must
	/// support both.
	/// </summary>
	public int RemainingBytes() => (int)(innerStream.Length - innerStream.Position);

	public void CloseStream() {
		innerStream.Close();
	}

	public void ThrowNotSupported(int value) {
		throw new NotSupportedException();
	}

	/// <summary>
	/// Always false; the adapter keeps no buffer of its own.
	/// </summary>
	public bool HasPendingData() => false;

	public int ReadNextByte() => innerStream.ReadByte();

	/// <summary>
	/// Reads one byte at a time until the buffer is full or the stream ends. It returns -1 only
	/// when no byte was read and the end was hit. The start value only has to differ from -1, so an
	/// empty buffer returns 0.
	/// </summary>
	public int ReadBytesInto(byte[] buffer) {
		var count = 0;
		var current = 4611;
		while (count < buffer.Length) {
			current = innerStream.ReadByte();
			if (current == -1) {
				break;
			}
			buffer[count++] = (byte)current;
		}
		return count != 0 || current != -1 ? count : -1;
	}

	public override int Read(byte[] buffer, int offset, int count) => innerStream.Read(buffer, offset, count);

	public void Rewind() {
		innerStream.Seek(0L, SeekOrigin.Begin);
	}

	public long SeekFromStart(long offset) => innerStream.Seek(offset, SeekOrigin.Begin);

	public override bool CanRead => true;

	public override bool CanSeek => true;

	public override bool CanWrite => false;

	public override void Flush() { }

	public override long Length => innerStream.Length;

	public override long Position {
		get => innerStream.Position;
		set => innerStream.Position = value;
	}

	public override long Seek(long offset, SeekOrigin origin) => innerStream.Seek(offset, origin);

	public override void SetLength(long value) {
		innerStream.SetLength(value);
	}

	public override void Write(byte[] buffer, int offset, int count) {
		throw new NotSupportedException();
	}
}

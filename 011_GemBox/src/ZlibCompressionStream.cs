/*
 * Write-only stream that produces zlib data around DeflateStream. The constructor writes the
 * two-byte header. Each write deflates the data and adds the uncompressed bytes to an Adler-32
 * checksum. Dispose finishes the deflate data and appends the checksum.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;

internal sealed class ZlibCompressionStream : System.IO.Stream
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly System.IO.Stream baseStream;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly bool leaveOpen;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly DeflateStream deflateStream;

	/// <summary>
	/// Adler-32 starts from 1, not 0.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private uint checksum = 1u;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool disposed;

	public ZlibCompressionStream(System.IO.Stream stream, CompressionLevel level, bool leaveOpen = false)
	{
		if (stream == null)
		{
			throw new ArgumentNullException(StringTable.GetString(-1060722057));
		}
		if (!stream.CanWrite)
		{
			throw new ArgumentException(StringTable.GetString(-1060722102), StringTable.GetString(-1060721759));
		}
		baseStream = stream;
		this.leaveOpen = leaveOpen;
		byte flags = 1;
		// Flags are chosen so that 120 times 256 plus flags divides by 31; here (30720 + 1) % 31
		// is 0, so flags stays 1.
		int remainder = (30720 + flags) % 31;
		if (remainder != 0)
		{
			flags = (byte)(flags + (byte)(31 - remainder));
		}
		stream.WriteByte(120);
		stream.WriteByte(flags);
		// leaveOpen is true so that disposing the deflate stream keeps the base stream open for
		// the checksum trailer.
		deflateStream = new DeflateStream(stream, level, leaveOpen: true);
	}

	public override bool CanRead => false;

	public override bool CanSeek => false;

	public override bool CanWrite => baseStream.CanWrite;

	public override long Length => baseStream.Length;

	/// <summary>
	/// Reports the base stream's position, which includes the header bytes.
	/// </summary>
	public override long Position
	{
		get
		{
			return baseStream.Position;
		}
		set
		{
			throw new NotSupportedException();
		}
	}

	/// <summary>
	/// Does nothing; compressed bytes reach the base stream only as DeflateStream emits them or on
	/// dispose.
	/// </summary>
	public override void Flush()
	{
	}

	public override int Read(byte[] buffer, int offset, int count)
	{
		throw new NotSupportedException();
	}

	public override long Seek(long offset, SeekOrigin origin)
	{
		throw new NotSupportedException();
	}

	public override void SetLength(long value)
	{
		throw new NotSupportedException();
	}

	public override void Write(byte[] buffer, int offset, int count)
	{
		deflateStream.Write(buffer, offset, count);
		checksum = Adler32Update.Update(checksum, buffer.AsSpan(offset, count));
	}

	protected override void Dispose(bool disposing)
	{
		if (disposed)
		{
			return;
		}
		if (disposing)
		{
			// Disposing the deflate stream first writes the last compressed block, so the trailer
			// follows it; the checksum goes out most significant byte first, and any error while
			// writing it is ignored.
			deflateStream.Dispose();
			try
			{
				baseStream.WriteByte((byte)(checksum >> 24));
				baseStream.WriteByte((byte)(checksum >> 16));
				baseStream.WriteByte((byte)(checksum >> 8));
				baseStream.WriteByte((byte)checksum);
			}
			catch (Exception)
			{
			}
			if (!leaveOpen)
			{
				baseStream.Dispose();
			}
		}
		disposed = true;
		base.Dispose(disposing);
	}
}

/*
 * Wraps a file, a URI or a caller's stream so that reads, writes and seeks go to an inner stream,
 * and lets writes through only when allowWrite is set. WrapStream picks that inner stream from the
 * source's capabilities. Every data member goes through BaseStream, which throws once Dispose has
 * cleared the field. SwapWith moves the content into another instance's inner stream and adopts
 * that stream.
 */
#nullable disable

using System;
using System.IO;

internal sealed class SeekableStream : Stream
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private Stream baseStream;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private Boolean allowWrite;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private Uri uri;

	internal SeekableStream(Uri uri, Stream baseStream, Boolean allowWrite)
	{
		Guard.ThrowIfNull(baseStream, ResourceStrings.ResolveString(1898439893));
		this.Uri = uri;
		this.baseStream = WrapStream(uri, baseStream);
		this.allowWrite = allowWrite;
	}

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal Uri Uri {
		get => uri;
		private set => uri = value;
	}

	internal static SeekableStream Open(String path, Boolean read, Boolean write)
	{
		Guard.ThrowIfNull(path, ResourceStrings.ResolveString(1898438979));

		var baseStream = FileLoader.OpenFileOrUri(path, read, write, out var file);

		if (baseStream == null)
			throw new PlatformNotSupportedException(ResourceStrings.ResolveString(1898122345));

		return new SeekableStream(file, baseStream, write);
	}

	internal static Stream WrapStream(Uri file, Stream baseStream)
	{
		// Seekable streams that can read are used as they are, and non-seekable ones get a wrapper
		// chosen by capability. A write-only stream is always wrapped, even if it can seek. A
		// stream that can neither read nor write is rejected with a parse error naming the file.
		if (baseStream.CanRead && baseStream.CanWrite)
		{
			if (baseStream.CanSeek)
				return baseStream;

			return new def(baseStream);
		}
		else if (baseStream.CanRead)
		{
			if (baseStream.CanSeek)
				return baseStream;

			return new LazyReadStream(baseStream);
		}
		else if (baseStream.CanWrite)
		{
			return new SeekableBufferStream(baseStream);
		}
		else
		{
			throw new PdfParseException(MessageFormatter.FormatState(file), 0);
		}
	}

	private Stream BaseStream {
		get {
			var baseStream = this.baseStream;
			// A null field means Dispose has run, so data members raise ObjectDisposedException
			// rather than a null reference error.
			if (baseStream == null)
				throw new ObjectDisposedException(ResourceStrings.ResolveString(1898131855));
			return baseStream;
		}
	}

	/// <summary>
	/// Unlike data members, the capability properties do not throw after disposal; they report
	/// false.
	/// </summary>
	public override Boolean CanRead => baseStream?.CanRead ?? false;

	/// <summary>
	/// Writing is reported only when this instance allows it and the inner stream can write.
	/// </summary>
	public override Boolean CanWrite => allowWrite ? (baseStream?.CanWrite ?? false) : false;

	public override Boolean CanSeek => baseStream?.CanSeek ?? false;

	public override Int64 Position {
		get => BaseStream.Position;
		set => BaseStream.Position = value;
	}

	public override Int64 Length => BaseStream.Length;

	public override Int32 ReadTimeout {
		get => BaseStream.ReadTimeout;
		set => BaseStream.ReadTimeout = value;
	}

	public override Int32 WriteTimeout {
		get => BaseStream.WriteTimeout;
		set => BaseStream.WriteTimeout = value;
	}

	public override Int32 Read(Byte[] buffer, Int32 offset, Int32 count)
		=> BaseStream.Read(buffer, offset, count);

	public override Int32 ReadByte()
		=> BaseStream.ReadByte();

	public override void Write(Byte[] buffer, Int32 offset, Int32 count)
	{
		if (!allowWrite)
			throw new NotSupportedException(ResourceStrings.ResolveString(1898131899));
		BaseStream.Write(buffer, offset, count);
	}

	public override void WriteByte(Byte value)
	{
		if (!allowWrite)
			throw new NotSupportedException(ResourceStrings.ResolveString(1898131899));
		BaseStream.WriteByte(value);
	}

	public override void Flush()
		=> BaseStream.Flush();

	public override Int64 Seek(Int64 offset, SeekOrigin origin)
		=> BaseStream.Seek(offset, origin);

	public override void SetLength(Int64 value)
	{
		if (!allowWrite)
			throw new NotSupportedException(ResourceStrings.ResolveString(1898131899));
		BaseStream.SetLength(value);
	}

	/// <summary>
	/// The whole old content is copied from position 0 into the new inner stream before the old one
	/// is disposed, and the old position is then restored. Afterwards both instances hold the same
	/// inner stream, so disposing newStream also disposes the stream this instance now uses.
	/// </summary>
	internal void SwapWith(SeekableStream newStream)
	{
		var position = baseStream.Position;

		baseStream.Position = 0;
		newStream.baseStream.Position = 0;
		baseStream.CopyTo(newStream.baseStream);
		baseStream.Dispose();
		baseStream = newStream.baseStream;
		baseStream.Position = position;

		allowWrite = newStream.allowWrite;
		Uri = newStream.Uri;
	}

	protected override void Dispose(Boolean disposing)
	{
		if (disposing)
			baseStream?.Dispose();

		// Cleared even when disposing is false, so later data calls fail through BaseStream.
		baseStream = null;
		base.Dispose(disposing);
	}

	public override String ToString()
		=> Uri?.ToString() ?? base.ToString();
}

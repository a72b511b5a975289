/*
 * Gives any stream seeking and reading by mirroring its data in a memory buffer. When the wrapped
 * stream can seek, every write goes to both, and reads come from the buffer, after which the
 * wrapped stream is moved to the same offset. When it cannot seek, writes collect in the buffer
 * and Flush sends only the bytes past flushedLength; bytes already sent can no longer be
 * overwritten.
 */
using System;
using System.IO;

internal sealed class BufferedSeekStream : FilterStream
{
  /// <summary>
  /// Buffer length already copied to a non-seekable wrapped stream.
  /// </summary>
  [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
  private long flushedLength;

  [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
  private MemoryStream? buffer;

  public BufferedSeekStream(System.IO.Stream stream) : base(stream, false)
  {
    buffer = new System.IO.MemoryStream();
    // Matching length and position keeps buffer offsets equal to the wrapped stream's offsets.
    if (stream.CanSeek)
    {
      buffer.SetLength(stream.Length);
      buffer.Position = stream.Position;
    }
  }

  public override bool CanRead => !IsDisposed();

  public override bool CanSeek => !IsDisposed();

  public override long Position
  {
    get => GetBaseStream().CanSeek ? GetBaseStream().Position : buffer!.Position;

    set
    {
      if (GetBaseStream().CanSeek)
        GetBaseStream().Position = value;
      buffer!.Position = value;
    }
  }

  public override long Length => GetBaseStream().CanSeek ? GetBaseStream().Length : buffer!.Length;

  public override long Seek(long offset, System.IO.SeekOrigin origin)
  {
    var bufferPosition = buffer!.Seek(offset, origin);
    return GetBaseStream().CanSeek ? GetBaseStream().Seek(offset, origin) : bufferPosition;
  }

  public override void SetLength(long value)
  {
    if (GetBaseStream().CanSeek)
      GetBaseStream().SetLength(value);
    buffer!.SetLength(value);
  }

  public override int Read(byte[] array, int offset, int count)
  {
    var read = buffer!.Read(array, offset, count);

    if (GetBaseStream().CanSeek)
      GetBaseStream().Position = buffer.Position;

    return read;
  }

  public override int ReadByte()
  {
    var value = buffer!.ReadByte();

    if (GetBaseStream().CanSeek)
      GetBaseStream().Position = buffer.Position;

    return value;
  }

  public override void Write(byte[] array, int offset, int count)
  {
    // On a non-seekable wrapped stream, writing below flushedLength would alter bytes already
    // sent, so it is refused.
    if (GetBaseStream().CanSeek)
      GetBaseStream().Write(array, offset, count);
    else if (Position < flushedLength)
      throw CreateNotSupportedException();

    buffer!.Write(array, offset, count);
  }

  public override void WriteByte(byte value)
  {
    if (GetBaseStream().CanSeek)
      GetBaseStream().WriteByte(value);
    else if (Position < flushedLength)
      throw CreateNotSupportedException();

    buffer!.WriteByte(value);
  }

  public override void Flush()
  {
    buffer!.Flush();

    // Example: buffer length 100 and flushedLength 60: bytes 60 to 99 are copied, flushedLength
    // becomes 100, and the caller's position is restored.
    if (!GetBaseStream().CanSeek && buffer.Length - flushedLength > 0)
    {
      var position = buffer.Position;
      buffer.Position = flushedLength;
      buffer.CopyTo(GetBaseStream());
      flushedLength = buffer.Length;
      buffer.Position = position;
    }

    GetBaseStream().Flush();
  }

  protected override void Dispose(bool disposing)
  {
    // Flushing before the buffer is released pushes unsent bytes out; the null check skips this on
    // a second call.
    if (disposing && buffer != null)
    {
      Flush();
      buffer.Dispose();
    }

    buffer = null;

    base.Dispose(disposing);
  }
}

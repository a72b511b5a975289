/*
 * Exposes a read-only window of a base stream, running from start for length bytes, with positions
 * relative to start. Reads move the base stream to the window offset only when it has drifted, and
 * they clip counts at the window end. Disposing restores the base stream's position from
 * construction time.
 */
using System;
using System.IO;

internal sealed class StreamSegment : FilterStream
{
  [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
  private readonly long start;

  [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
  private readonly long length;

  [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
  private readonly long end;

  [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
  private readonly long originalPosition;

  [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
  private long position;

  [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
  private bool disposed;

  public StreamSegment(long start, long length, System.IO.Stream stream, bool leaveOpen) : base(stream, leaveOpen)
  {
    this.start = start;
    this.length = length;
    // Exclusive end offset in the base stream; e.g. start 100 and length 50 give 150.
    end = start + length;
    originalPosition = stream.Position;
    // Absolute base-stream offset of the next read.
    position = this.start;
  }

  public override bool CanWrite => false;

  public override long Position
  {
    get => position - start;

    set
    {
      if (disposed)
        throw new ObjectDisposedException("ViewStream");
      if (value < 0)
        throw new ArgumentOutOfRangeException("value");

      // Offsets past the end are accepted; reads there return 0 or -1.
      position = start + value;
    }
  }

  public override long Length => length;

  public override long Seek(long offset, SeekOrigin origin)
  {
    switch (origin)
    {
      case System.IO.SeekOrigin.Current:
        // Example: with Length 50, Seek(-10, End) gives Position 40; Begin offsets pass through
        // unchanged, and the Position setter rejects a negative result.
        offset += Position;
        break;

      case System.IO.SeekOrigin.End:
        offset += Length;
        break;
    }
    return Position = offset;
  }

  public override int Read(byte[] array, int offset, int count)
  {
    if (disposed)
      throw new System.ObjectDisposedException("ViewStream");

    var remaining = end - position;

    if (remaining <= 0)
      return 0;

    // Example: position 140 with end 150 and count 20 leaves remaining at 10, so count becomes 10.
    if (count > remaining)
      count = (int)remaining;

    if (GetBaseStream().Position != position)
      GetBaseStream().Position = position;

    var read = GetBaseStream().Read(array, offset, count);
    // Reading back the base position accounts for short reads.
    position = GetBaseStream().Position;
    return read;
  }

  public override int ReadByte()
  {
    if (disposed)
      throw new System.ObjectDisposedException("ViewStream");

    if (position >= end)
      return -1;

    if (GetBaseStream().Position != position)
      GetBaseStream().Position = position;

    var value = GetBaseStream().ReadByte();
    position = GetBaseStream().Position;
    return value;
  }

  public override void SetLength(long value)
  {
    throw CreateNotSupportedException();
  }

  public override void Write(byte[] array, int offset, int count)
  {
    throw CreateNotSupportedException();
  }

  public override void WriteByte(byte value)
  {
    throw CreateNotSupportedException();
  }

  public override void Flush()
  {
    throw CreateNotSupportedException();
  }

  protected override void Dispose(bool disposing)
  {
    // A second Dispose returns here, so the base position is restored at most once.
    if (disposed)
      return;

    disposed = true;

    if (disposing)
      GetBaseStream().Position = originalPosition;

    base.Dispose(disposing);
  }
}

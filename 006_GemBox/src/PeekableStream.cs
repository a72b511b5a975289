/*
 * Wraps a Stream with a one-byte lookahead. The next byte is always read ahead into peekedByte,
 * which holds -1 once the stream is exhausted, so PeekByte costs no read. The constructor performs
 * the first read, and SetPosition repeats it after seeking.
 */
using System;
using System.Diagnostics;
using System.IO;

#nullable disable
internal sealed class PeekableStream : IStreamReader, IDisposable
{
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private readonly bool leaveOpen;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private Stream stream;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private int peekedByte;

  public PeekableStream(Stream stream, bool leaveOpen)
  {
    this.stream = stream;
    this.leaveOpen = leaveOpen;
    this.peekedByte = this.stream.ReadByte();
  }

  public Stream GetBaseStream() => this.stream;

  /// <summary>
  /// The underlying stream sits one byte ahead while a byte is held, so one is subtracted; at end
  /// of stream nothing is held.
  /// </summary>
  public long GetPosition() => this.stream.Position - (this.peekedByte >= 0 ? 1L : 0L);

  public void SetPosition(long a)
  {
      this.stream.Position = a;
      this.peekedByte = this.stream.ReadByte();
  }

  public int GetStartIndex() => -1;

  public int GetLastIndex() => -1;

  public int PeekByte() => this.peekedByte;

  public int ReadByte()
  {
    // At end of stream -1 is returned again without touching the stream.
    if (this.peekedByte < 0)
      return this.peekedByte;
    int num = this.peekedByte;
    this.peekedByte = this.stream.ReadByte();
    return num;
  }

  /// <summary>
  /// Replaces the lookahead without moving the stream; GetPosition and ReadByte follow the new
  /// value.
  /// </summary>
  public void SetPeekedByte(int a) => this.peekedByte = a;

  public void Dispose()
  {
    // The stream is closed only when leaveOpen is false, and only once.
    if (this.leaveOpen || this.stream == null)
      return;
    this.stream.Dispose();
    this.stream = (Stream) null;
  }
}

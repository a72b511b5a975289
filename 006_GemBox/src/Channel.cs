/*
 * Presents a Stream, addressed by a Uri, as a Stream that can refuse writes and can take over
 * another channel's stream. The constructor passes the stream through WrapStream, which keeps
 * readable seekable streams and wraps the rest in cac, gmp or ReplayableStream. Open first
 * resolves a path to such a stream. Members that use the inner stream go through GetStream, which
 * throws ObjectDisposedException once Dispose has cleared the field.
 */
using System;
using System.Diagnostics;
using System.IO;

#nullable disable
internal sealed class Channel : Stream
{
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private Stream stream;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private bool writable;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private Uri uri;

  internal Channel(Uri uri, Stream stream, bool writable)
  {
    // Only the stream is validated; uri may be null.
    ArgumentValidator.NotNull(stream, ResourceStrings.GetString(-1865257817));
    this.Uri = uri;
    this.stream = Channel.WrapStream(uri, stream);
    this.writable = writable;
  }

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal Uri Uri
  {
    get => this.uri;
    private set => this.uri = value;
  }

  internal static Channel Open(string path, bool option, bool writable)
  {
    ArgumentValidator.NotNull(path, ResourceStrings.GetString(-1865257199));
    Uri resolvedUri;
    // aplk returns the stream together with the Uri it resolved. A null stream is reported as
    // PlatformNotSupportedException.
    Stream stream = DocumentPartCopier.aplk(path, option, writable, out resolvedUri);
    if (stream == null)
      throw new PlatformNotSupportedException(ResourceStrings.GetString(-1864723096));
    return new Channel(resolvedUri, stream, writable);
  }

  internal static Stream WrapStream(Uri uri, Stream stream)
  {
    // A readable stream is kept as it is when seekable and wrapped otherwise, in cac if it can
    // also write or in gmp if it is read-only. A write-only stream is always wrapped in
    // ReplayableStream, even when seekable. A stream that can neither read nor write raises
    // DuplicateException built from the uri.
    if (stream.CanRead && stream.CanWrite)
      return stream.CanSeek ? stream : new cac(stream);
    if (stream.CanRead)
      return stream.CanSeek ? stream : new gmp(stream);
    if (stream.CanWrite)
      return new ReplayableStream(stream);
    throw new DuplicateException(ErrorMessages2.cemo(uri), 0);
  }

  private Stream GetStream()
  {
    if (this.stream == null)
      throw new ObjectDisposedException(ResourceStrings.GetString(-1864730550));
    return this.stream;
  }

  /// <summary>
  /// After disposal these capability checks return false instead of throwing. CanWrite also needs
  /// the writable flag, so a read-write inner stream opened as not writable reports false.
  /// </summary>
  public override bool CanRead => this.stream?.CanRead ?? false;

  public override bool CanWrite => this.writable && (this.stream?.CanWrite ?? false);

  public override bool CanSeek => this.stream?.CanSeek ?? false;

  public override long Position
  {
    get => this.GetStream().Position;
    set => this.GetStream().Position = value;
  }

  public override long Length => this.GetStream().Length;

  public override int ReadTimeout
  {
    get => this.GetStream().ReadTimeout;
    set => this.GetStream().ReadTimeout = value;
  }

  public override int WriteTimeout
  {
    get => this.GetStream().WriteTimeout;
    set => this.GetStream().WriteTimeout = value;
  }

  public override int Read(byte[] buffer, int offset, int count)
  {
    return this.GetStream().Read(buffer, offset, count);
  }

  public override int ReadByte() => this.GetStream().ReadByte();

  public override void Write(byte[] buffer, int offset, int count)
  {
    // The flag blocks writing even when the inner stream itself can write; SetLength is checked
    // the same way.
    if (!this.writable)
      throw new NotSupportedException(ResourceStrings.GetString(-1864730458));
    this.GetStream().Write(buffer, offset, count);
  }

  public override void WriteByte(byte value)
  {
    if (!this.writable)
      throw new NotSupportedException(ResourceStrings.GetString(-1864730458));
    this.GetStream().WriteByte(value);
  }

  public override void Flush() => this.GetStream().Flush();

  public override long Seek(long offset, SeekOrigin origin)
  {
    return this.GetStream().Seek(offset, origin);
  }

  public override void SetLength(long value)
  {
    if (!this.writable)
      throw new NotSupportedException(ResourceStrings.GetString(-1864730458));
    this.GetStream().SetLength(value);
  }

  internal void ReplaceWith(Channel other)
  {
    // Copies this stream's whole content, from position 0, into the other channel's stream,
    // disposes the old stream, then adopts the other's stream, writable flag and Uri. The saved
    // position is restored on the adopted stream. Example: at position 10 in a 100-byte stream,
    // the adopted stream receives those 100 bytes and ends at position 10.
    long position = this.stream.Position;
    this.stream.Position = 0L;
    other.stream.Position = 0L;
    this.stream.CopyTo(other.stream);
    this.stream.Dispose();
    this.stream = other.stream;
    this.stream.Position = position;
    this.writable = other.writable;
    this.Uri = other.Uri;
  }

  protected override void Dispose(bool disposing)
  {
    // The inner stream is disposed only when disposing is true, but the field is cleared in both
    // cases, so later calls fail in GetStream.
    if (disposing)
      this.stream?.Dispose();
    this.stream = null;
    base.Dispose(disposing);
  }

  public override string ToString() => this.Uri?.ToString() ?? base.ToString();
}

/// <summary>
/// Holds one fixed 11-byte array created in the constructor; GetBuffer returns that same array on
/// every call, so callers share and change one buffer.
/// </summary>
internal sealed class ByteBuffer2
{
  private readonly byte[] buffer;

  public ByteBuffer2() => this.buffer = new byte[11];

  public byte[] GetBuffer() => this.buffer;
}

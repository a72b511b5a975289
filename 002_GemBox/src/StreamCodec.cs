/// <summary>
/// Abstract base for codecs that encode or decode byte buffers chunk by chunk. Flags mark the
/// first, last and final chunks, and results go to a sink set through SetOutputSink. Subclasses
/// share a current offset that starts at zero and the buffer length given to the constructor.
/// </summary>
abstract class StreamCodec {
  protected internal int currentOffset = 0;
  protected internal int bufferLength;
  public abstract int GetFrameCount ();
  public abstract int GetBlockSize ();
  public abstract int GetCapacity ();
  public abstract int Encode (byte[] data, int length, bool isFirst, bool isLast, bool isFinal);
  public abstract int Decode (byte[] data, int length, bool isFirst, bool isLast, int offset);
  public abstract void Flush ();
  public abstract void SetOutputSink (OutputSink sink);
  protected internal StreamCodec (int length) {
    bufferLength = length;
  }
}

/// <summary>
/// Readable and writable byte stream with a count, reset, positioning, single-byte reads and array
/// writes.
/// </summary>
internal interface IByteStream : IReadable, IPrimitiveWriter
{
    int GetCount();

    void Reset();

    int GetPosition2();

    void SetPosition(int position);

    byte ReadByte();

    void WriteBytes(byte[] buffer, int offset, int count);
}

/// <summary>
/// Positioned byte reading: Seek moves the position, and ReadBytes fills count bytes of buffer
/// starting at offset.
/// </summary>
internal interface ByteReader : IPositionable, IFlushable
{
    int Position();
    void Close();
    int GetLength();
    void Seek(int position);
    byte ReadByte();
    void ReadBytes(byte[] buffer, int offset, int count);
}

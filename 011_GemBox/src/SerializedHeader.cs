/// <summary>
/// Holds a fixed 28-byte header buffer. Reading fills that buffer from the stream over its built-in
/// bytes, and writing emits its current contents, so a read before a write passes the header
/// through.
/// </summary>
sealed class SerializedHeader : IPendingOperation
{
    readonly byte[] headerBytes = new byte[]
    {
        0x01, 0x00, 0xFE, 0xFF,
        0x03, 0x0A, 0x00, 0x00,
        0xFF, 0xFF, 0xFF, 0xFF,
        0x65, 0xCA, 0x01, 0xB8,
        0xFC, 0xA1, 0xD0, 0x11,
        0x85, 0xAD, 0x44, 0x45, 0x53, 0x54,
        0x00, 0x00,
    };

    public SerializedHeader()
    {
    }

    public void ProcessItem(ExtendedBinaryReader reader)
    {
        reader.Read(this.headerBytes, 0, 28);
    }

    public void ProcessGroup(RecordWriter writer)
    {
        writer.Write(this.headerBytes, 0, 28);
    }
}

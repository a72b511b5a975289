/*
 * Holds a byte payload whose size must be set before reading. Read takes exactly GetLength()
 * bytes. Write emits the payload alone, without the length.
 */
using System;

internal sealed class DataBlock : CloneableBase<DataBlock>
{

    private uint length;
    private byte[] payload;

    public DataBlock()
        : this(0u)
    {
    }

    public DataBlock(uint length)
    {
        SetLength(length);
    }

    public uint GetLength()
    {
        return length;
    }

    public void SetLength(uint value)
    {
        length = value;
    }

    public byte[] GetPayload()
    {
        return payload;
    }

    public void SetPayload(byte[] value)
    {
        payload = value;
    }

    /// <summary>
    /// Uses length zero and an empty array, so a default block reads nothing and Write has a
    /// non-null payload to emit.
    /// </summary>
    public static DataBlock CreateEmpty()
    {
        DataBlock block = new DataBlock(0u);
        block.SetPayload(Array.Empty<byte>());
        return block;
    }

    public override DataBlock CreateDefault()
    {
        return DataBlock.CreateEmpty();
    }

    public override void Read(ExtendedBinaryReader reader)
    {
        // The stored uint length is cast to int for ReadBytes. The caller sets the length
        // beforehand.
        SetPayload(reader.ReadBytes((int)GetLength()));
    }

    public override void Write(RecordWriter writer)
    {
        writer.Write(GetPayload());
    }

}

/*
 * Parses a binary record whose first twelve bytes hold three Int32 values and whose next Length -
 * 1 bytes become Payload; ToString adds the payload decoded as UTF-8.
 */
#nullable disable

using System;
using System.IO;
using System.Text;

internal sealed class PrefixedChunk : BinaryRecord
{
    public int Tag;
    public int Revision;
    public int Length;
    public byte[] Payload;

    protected internal PrefixedChunk(int recordType, byte[] data, int offset, int size) : base(recordType, data, offset, size)
    {
        int end = offset + size;
        Tag = RecordBase2.ReadInt32(data, offset);
        offset += 4;
        Revision = RecordBase2.ReadInt32(data, offset);
        offset += 4;
        Length = RecordBase2.ReadInt32(data, offset);
        offset += 4;
        // Length counts one more than the copied bytes, so it must be at least 1 and Length - 1
        // must fit before both the record end and the array end; with offset 0, size 16 and Length
        // 5, 4 bytes remain and 4 are copied.
        if (Length < 1 || Length - 1 > end - offset || Length - 1 > data.Length - offset)
            throw new InvalidDataException();
        Payload = new byte[Length - 1];
        Array.Copy(data, offset, Payload, 0, Length - 1);
    }

    public override string ToString()
        => ResourceStrings.GetString(-1865222408) + base.ToString() + ResourceStrings.GetString(-1865169557) +
            Encoding.UTF8.GetString(Payload, 0, Payload.Length) + ResourceStrings.GetString(-1865169582);
}

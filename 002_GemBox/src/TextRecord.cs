/*
 * Parses a tagged record whose body starts with three 32-bit fields (tag, format and byte length)
 * followed by text bytes, and ToString shows the text as UTF-8.
 */
using System;
using System.IO;
using System.Text;

sealed class TextRecord : TaggedRecord
{
    public int Tag;

    public int Format;

    public int ByteLength;

    public Byte[] Data;

    protected internal TextRecord(int tag, Byte[] data, int offset, int length) : base(tag, data, offset, length)
    {
        this.Tag = BinaryRecordBase.alaa(data, offset);
        offset = offset + 4;
        this.Format = BinaryRecordBase.alaa(data, offset);
        offset = offset + 4;
        this.ByteLength = BinaryRecordBase.alaa(data, offset);
        offset = offset + 4;
        // Rejects a length below 1 and any length that runs past the buffer. Comparing against the
        // remaining size avoids adding two values that could overflow.
        if (this.ByteLength < 1 || offset > data.Length || this.ByteLength - 1 > data.Length - offset)
        {
            throw new InvalidDataException();
        }
        // One byte of the stated length is left out: a ByteLength of 6 copies 5 bytes, starting 12
        // bytes past the original offset.
        this.Data = new Byte[this.ByteLength - 1];
        System.Array.Copy(data, offset, this.Data, 0, this.ByteLength - 1);
    }

    public override string ToString()
    {
        return String.Concat(ResourceStrings.ResolveString(1898434001), base.ToString(), ResourceStrings.ResolveString(1898397023), Encoding.UTF8.GetString(this.Data, 0, this.Data.Length), ResourceStrings.ResolveString(1898397008));
    }
}

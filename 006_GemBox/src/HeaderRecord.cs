/*
 * Reads a fixed-layout header out of a byte array and keeps it as an immutable value of three
 * 16-bit numbers and one byte. TryRead checks the signature that HeaderReader supplies, then reads
 * the fields at fixed offsets. It is the only member that builds a filled record. Equality and
 * hashing use all four values, so equal headers act as equal keys.
 */
using System;
using System.Buffers.Binary;
using System.Diagnostics;

internal readonly struct HeaderRecord : IEquatable<HeaderRecord>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly short first;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly short second;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly short third;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly byte fourth;

    private HeaderRecord(short first, short second, short third, byte fourth)
    {
        this.first = first;
        this.second = second;
        this.third = third;
        this.fourth = fourth;
    }

    public short GetFirstValue()
    {
        return this.first;
    }

    public short GetSecondValue()
    {
        return this.second;
    }

    public short GetThirdValue()
    {
        return this.third;
    }

    public byte GetFourthValue()
    {
        return this.fourth;
    }

    public static bool TryRead(byte[] bytes, out HeaderRecord record)
    {
        if (HeaderReader.StartsWith(bytes, HeaderReader.GetSignature()))
        {
            // Each pair of bytes is read big-endian, high byte first: bytes 0x01 and 0x02 give
            // 0x0102, which is 258. The cast to short turns values above 0x7FFF negative. The
            // reads go up to index 11.
            var first = (short)((bytes[5] << 8) | bytes[6]);
            var second = (short)((bytes[7] << 8) | bytes[8]);
            var third = (short)((bytes[9] << 8) | bytes[10]);
            var fourth = bytes[11];

            record = new HeaderRecord(first, second, third, fourth);
            return true;
        }

        // The default record has all four values at zero, so callers must check the return value
        // rather than the record.
        record = default;
        return false;
    }

    public bool Equals(HeaderRecord obj)
    {
        return (((this.GetFirstValue() == obj.GetFirstValue()) && (this.GetSecondValue() == obj.GetSecondValue())) &&
            (this.GetThirdValue() == obj.GetThirdValue())) && (this.GetFourthValue() == obj.GetFourthValue());
    }

    public override bool Equals(object obj)
    {
        if (obj is HeaderRecord)
        {
            HeaderRecord record = (HeaderRecord)obj;
            return this.Equals(record);
        }
        return false;
    }

    public override int GetHashCode()
    {
        // The hash is built from the same four values that Equals compares, so two equal records
        // always get equal hashes.
        return HashCombiner.Combine(this.GetFirstValue(), this.GetSecondValue(), this.GetThirdValue(), this.GetFourthValue());
    }
}

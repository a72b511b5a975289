/*
 * A format record carrying three unsigned 32-bit values, read from offsets 8, 12 and 16 after the
 * record's start, plus helpers for 16.16 fixed-point conversion.
 */
using System;
using System.IO;

internal class FixedPointRecord : FormatRecord
{
    protected internal FixedPointRecord(int iType, byte[] pData, int iOffset, int iSize) : base(iType, pData, iOffset, iSize)
    {
        this.FirstValue = BinaryHelper.ReadUInt32(pData, iOffset + 8);
        this.SecondValue = BinaryHelper.ReadUInt32(pData, iOffset + 12);
        this.ThirdValue = BinaryHelper.ReadUInt32(pData, iOffset + 16);
    }

    public static long ToFixed(double f)
    {
        // Scales by 2^16 and rounds halves upward: 1.5 gives 98304 and -0.5 gives -32768.
        return (long)Math.Floor(f * 65536.0 + 0.5);
    }

    public static double FromFixed(long n)
    {
        // Inverse scaling without rounding, so 98304 returns 1.5.
        return (double)n / 65536.0;
    }

    public override string ToString()
    {
        return StringTable.GetLabel(-535625516) + base.ToString() + StringTable.GetLabel(-535621360) + this.FirstValue.ToString() + StringTable.GetLabel(-535621664) + this.SecondValue.ToString() + StringTable.GetLabel(-535621664) + this.ThirdValue.ToString() + StringTable.GetLabel(-535566880);
    }

    public virtual void WriteFields(Stream stmOutput)
    {
        // Writes four bytes from each value's byte form in field order, mirroring the three slots
        // the constructor reads.
        byte[] array = BinaryHelper.GetBytes(this.FirstValue);
        byte[] array2 = BinaryHelper.GetBytes(this.SecondValue);
        byte[] array3 = BinaryHelper.GetBytes(this.ThirdValue);
        stmOutput.Write(array, 0, 4);
        stmOutput.Write(array2, 0, 4);
        stmOutput.Write(array3, 0, 4);
    }

    public long FirstValue;

    public long SecondValue;

    public long ThirdValue;
}

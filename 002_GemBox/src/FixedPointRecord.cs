/*
 * A TaggedRecord carrying three 32-bit integers, read from fixed positions after the record start
 * and written back as 4 bytes each, with helpers for 16.16 fixed-point values.
 */
using System;
using System.IO;

internal class FixedPointRecord : TaggedRecord
{
#region Fields

	public long Value1;
	public long Value2;
	public long Value3;

	protected internal FixedPointRecord(int linearizedHintsData, byte[] data, int objectNumber, int generationNumber)
		: base(linearizedHintsData, data, objectNumber, generationNumber)
	{
		// objectNumber serves as the byte offset of the record, and the three values sit at +8,
		// +12 and +16.
		this.Value1 = BinaryRecordBase.ReadInt32(data, objectNumber + 8);
		this.Value2 = BinaryRecordBase.ReadInt32(data, objectNumber + 12);
		this.Value3 = BinaryRecordBase.ReadInt32(data, objectNumber + 16);
	}

#endregion

#region StaticMembers

	public static long ToFixed(double value)
	{
		// Scales by 65536 and rounds half up, so 1.5 gives 98304 and -0.5 gives -32768.
		return (long)Math.Floor(value * 65536.0 + 0.5);
	}

	public static double FromFixed(long value)
	{
		return (double)value / 65536.0;
	}
#endregion

#region PublicMembers

	public override string ToString()
	{
		return ResourceStrings.ResolveString(1898434001) + base.ToString() + ResourceStrings.ResolveString(1898437039) + this.Value1.ToString() + ResourceStrings.ResolveString(1898437567) + this.Value2.ToString() + ResourceStrings.ResolveString(1898437567) + this.Value3.ToString() + ResourceStrings.ResolveString(1898384746);
	}

	public virtual void WriteTo(Stream stream)
	{
		var value1Bytes = BinaryRecordBase.GetBytes(this.Value1);
		var value2Bytes = BinaryRecordBase.GetBytes(this.Value2);
		var value3Bytes = BinaryRecordBase.GetBytes(this.Value3);

		// Only the first 4 bytes of each GetBytes result are written, matching the 32-bit reads.
		stream.Write(value1Bytes, 0, 4);
		stream.Write(value2Bytes, 0, 4);
		stream.Write(value3Bytes, 0, 4);
	}
#endregion
}

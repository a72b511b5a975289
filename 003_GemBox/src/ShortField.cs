/*
 * Holds a 16-bit value bound to a byte offset, and moves it between that offset of a byte array
 * and the value through LittleEndianHelper.
 */
#pragma warning disable
using System;
using System.Globalization;
using System.IO;

internal sealed class ShortField
{
	public ShortField(int offset)
	{
		// A negative offset throws IndexOutOfRangeException at construction.
		if (offset < 0)
		{
			throw new IndexOutOfRangeException(StringTable.GetLabel(-535806667) + offset.ToString());
		}
		this.offset = offset;
	}

	public ShortField(int offset, short value) : this(offset)
	{
		this.value = value;
	}

	public ShortField(int offset, byte[] data) : this(offset)
	{
		this.ReadFrom(data);
	}

	public ShortField(int offset, short value, ref byte[] data) : this(offset)
	{
		this.SetAndWrite(value, ref data);
	}

	public short GetValue()
	{
		return this.value;
	}

	public void SetValue(short value)
	{
		this.value = value;
	}

	public void SetAndWrite(short value, ref byte[] data)
	{
		// The value is kept even if the following write fails.
		this.value = value;
		this.WriteTo(data);
	}

	public void ReadFrom(byte[] data)
	{
		this.value = LittleEndianHelper.ReadInt16(data, this.offset);
	}

	public void ReadFrom(Stream stream)
	{
		// Reads from the stream's current position; the stored offset is not used.
		this.value = LittleEndianHelper.ReadInt16FromStream(stream);
	}

	public void WriteTo(byte[] data)
	{
		LittleEndianHelper.WriteInt16(data, this.offset, this.value);
	}

	public static void Write(int offset, short value, ref byte[] data)
	{
		// Writes to the given offset without touching any instance.
		LittleEndianHelper.WriteInt16(data, offset, value);
	}

	public override string ToString()
	{
		return Convert.ToString(this.value, CultureInfo.CurrentCulture);
	}

	private short value;

	private int offset;
}

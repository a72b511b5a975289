/*
 * Converts between unsigned integers or UTF-16 text and byte arrays in a byte order chosen at
 * construction, whatever the host's own order is. Each integer method compares
 * BitConverter.IsLittleEndian with the requested order and reverses the bytes when they differ.
 * The string method decodes, then cuts the text at the first NUL.
 */
using System;
using System.Collections.Generic;
using System.Text;

internal sealed class EndianBitConverter
{
	private bool littleEndian = true;

	internal EndianBitConverter(bool littleEndian)
	{
		this.littleEndian = littleEndian;
	}

	internal ulong ToUInt64(byte[] bytes)
	{
		// Array.Reverse works in place, so the caller's array is changed. For example, big-endian
		// {0,0,0,1} on a little-endian host becomes {1,0,0,0} and yields 1.
		if ( BitConverter.IsLittleEndian ^ this.littleEndian )
			Array.Reverse(bytes);
		return BitConverter.ToUInt64(bytes, 0);
	}

	internal uint ToUInt32(byte[] bytes)
	{
		if ( BitConverter.IsLittleEndian ^ this.littleEndian )
			Array.Reverse(bytes);
		return BitConverter.ToUInt32(bytes, 0);
	}

	internal ushort ToUInt16(byte[] bytes)
	{
		if ( BitConverter.IsLittleEndian ^ this.littleEndian )
			Array.Reverse(bytes);
		return BitConverter.ToUInt16(bytes, 0);
	}

	internal string ToUnicodeString(byte[] bytes)
	{
		// The first UnicodeEncoding argument means big-endian, hence the negation. The third makes
		// invalid bytes throw.
		string text = new UnicodeEncoding(!this.littleEndian, true, true).GetString(bytes);
		int terminator = text.IndexOf('\0');
		if ( terminator >= 0 )
			text = text.Remove(terminator);
		return text;
	}

	internal byte[] ToBytes(ushort value)
	{
		byte[] bytes = BitConverter.GetBytes(value);
		if ( BitConverter.IsLittleEndian ^ this.littleEndian )
			Array.Reverse(bytes);
		return bytes;
	}

	internal byte[] ToBytes(uint value)
	{
		byte[] bytes = BitConverter.GetBytes(value);
		if ( BitConverter.IsLittleEndian ^ this.littleEndian )
			Array.Reverse(bytes);
		return bytes;
	}

	internal byte[] ToBytes(ulong value)
	{
		byte[] bytes = BitConverter.GetBytes(value);
		if ( BitConverter.IsLittleEndian ^ this.littleEndian )
			Array.Reverse(bytes);
		return bytes;
	}

	internal List<byte> ToBytes(List<uint> values)
	{
		var result = new List<byte>();
		foreach ( uint value in values )
			result.AddRange(this.ToBytes(value));
		return result;
	}
}

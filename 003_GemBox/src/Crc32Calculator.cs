/*
 * Computes the reflected CRC-32 (polynomial 0xEDB88320, with an all-ones initial value and final
 * XOR) over a byte array, a string, a file or a stream. The constructor builds the 256-entry table
 * once per instance, and every ComputeCrc call reuses it. Results fit in 32 bits even though they
 * are held in ulong.
 */
using System.IO;
using System.Runtime.Versioning;
using System.Text;

#nullable enable

internal sealed class Crc32Calculator
{
	protected ulong[] CrcTable;

	public Crc32Calculator()
	{
		CrcTable = new ulong[256];
		ulong value = default(ulong);
		for (int i = 0; i < 256; i++)
		{
			value = (ulong)i;
			for (int bit = 8; bit > 0; bit--)
			{
				if ((value & 1) == 1L)
				{
					value = ((value >> 1) ^ 0xEDB88320u);
				}
				else
				{
					value >>= 1;
				}
			}
			CrcTable[i] = value;
		}
	}

	public ulong ComputeCrc(ref byte[] data)
	{
		ulong crc = uint.MaxValue;
		ulong length = (ulong)data.Length;
		for (ulong index = 0uL; index < length; index++)
		{
			ulong tableIndex = crc & 0xFF;
			tableIndex ^= data[index];
			crc >>= 8;
			crc ^= CrcTable[tableIndex];
		}
		return crc ^ uint.MaxValue;
	}

	public ulong ComputeStringCrc(string text)
	{
		// The CRC follows the bytes produced by Encoding.Default, so the same string can give a
		// different result where that encoding differs.
		byte[] bytes = Encoding.Default.GetBytes(text);
		return ComputeCrc(ref bytes);
	}

	public long ComputeFileCrc(string path)
	{
		using FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read);
		byte[] buffer = new byte[fileStream.Length];
		fileStream.Read(buffer, 0, buffer.Length);
		return (long)ComputeCrc(ref buffer);
	}

	/// <summary>
	/// Reads up to Length bytes from the current position and then closes the caller's stream, so
	/// the stream must support Length.
	/// </summary>
	public long ComputeStreamCrc(Stream stream)
	{
		try
		{
			byte[] buffer = new byte[stream.Length];
			for (int offset = 0, read; offset < buffer.Length && (read = stream.Read(buffer, offset, buffer.Length - offset)) > 0;)
				offset += read;
			stream.Close();
			return (long)ComputeCrc(ref buffer);
		}
		catch (IOException)
		{
			throw;
		}
	}
}

/*
 * Writes primitive values little-endian to a stream and returns the number of bytes written. It
 * also writes arrays of tagged values.
 */
using System.IO;

internal sealed class StreamWriterHelper
{
	public StreamWriterHelper()
	{
	}

	public static int WriteValue(Stream output, short value)
	{
		LittleEndianHelper.WriteInt16(output, value);
		return 2;
	}

	public static int WriteValue(Stream output, int value)
	{
		LittleEndianHelper.WriteInt32(value, output);
		return 4;
	}

	/// <summary>
	/// Fills a local four-byte buffer and writes it in a single call.
	/// </summary>
	public static int WriteValue(Stream output, uint value)
	{
		int len = 4;
		var buffer = new byte[len];
		LittleEndianHelper.WriteUInt32(buffer, 0, value);
		output.Write(buffer, 0, len);
		return len;
	}

	public static int WriteValue(Stream output, long value)
	{
		LittleEndianHelper.WriteInt64(value, output);
		return 8;
	}

	public static void WriteUInt16Checked(Stream output, int value)
	{
		// Any bit above the low 16 makes the value out of range, so negative values and values
		// from 65536 up throw.
		if ((value & -65536) != 0)
		{
			throw new SectionException(StringTable.GetLabel(-535608724) + value.ToString() + StringTable.GetLabel(-535633666));
		}
		LittleEndianHelper.WriteUInt16(value, output);
	}

	public static int WriteUInt32Checked(Stream output, uint value)
	{
		ulong and = value & 0xFFFFFFFF00000000;
		if (and != 0U && and != 0xFFFFFFFF00000000)
		{
			throw new SectionException(StringTable.GetLabel(-535608724) + value.ToString() + StringTable.GetLabel(-535633897));
		}
		LittleEndianHelper.WriteUInt32(value, output);
		return 4;
	}

	public static int WriteValue(Stream output, ByteStorage value)
	{
		// Always writes exactly 16 bytes, whatever the storage holds.
		var bytes = new byte[16];
		value.CopyTo(bytes, 0);
		output.Write(bytes, 0, bytes.Length);
		return bytes.Length;
	}

	/// <summary>
	/// Null writes nothing. Otherwise every id and size pair is written first as a table, then each
	/// entry's type code followed by its value encoded with the given code page.
	/// </summary>
	public static void WriteValue(Stream output, TaggedValue[] values, int codePage)
	{
		if (values == null)
			return;

		for (var i = 0; i < values.Length; i++)
		{
			var s = values[i];
			StreamWriterHelper.WriteUInt32Checked(output, (uint)s.GetId());
			StreamWriterHelper.WriteUInt32Checked(output, (uint)s.GetSize());
		}

		for (var i = 0; i < values.Length; i++)
		{
			var entry = values[i];
			var nLength = entry.GetErrorCode();
			StreamWriterHelper.WriteUInt32Checked(output, (uint)nLength);
			ValueCodec.WriteValue(output, (int)nLength, entry.GetPayload(), codePage);
		}
	}

	public static int WriteValue(Stream output, double value)
	{
		LittleEndianHelper.WriteDouble(value, output);
		return 8;
	}
}

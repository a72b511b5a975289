/*
 * Reads big-endian integers, fixed-point numbers, byte runs and text from a stream, and counts
 * Seek offsets from the position the stream had when the reader was created. Fixed-size reads go
 * through ReadExact, which loops until every requested byte has arrived and throws
 * EndOfStreamException if the stream ends first. ReadBytesUpTo is the only read here that returns
 * a short result instead of throwing. Small values are decoded from one 16-byte scratch buffer,
 * and ReadShort, ReadWord, ReadUShort, ReadOffset and ReadUInt8 repeat the core readers. Dispose
 * closes the stream only when leaveOpen is false.
 */
using System;
using System.Buffers.Binary;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

internal sealed class ByteReader : IDisposable
{
	/// <summary>
	/// The current stream position becomes offset zero for Seek with SeekOrigin.Begin, so a reader
	/// created in the middle of a stream treats that point as the start.
	/// </summary>
	public ByteReader(Stream stream, bool leaveOpen)
	{
		this.stream = stream;
		startPosition = stream.Position;
		this.leaveOpen = leaveOpen;
	}

	private long GetStartPosition()
	{
		return startPosition;
	}

	public Stream BaseStream()
	{
		return stream;
	}

	/// <summary>
	/// Only Begin offsets are shifted; Current and End offsets pass through unchanged. Example: for
	/// a reader created at position 100, Seek(12, Begin) moves the stream to 112.
	/// </summary>
	public void Seek(long offset, SeekOrigin seekOrigin)
	{
		if (seekOrigin == SeekOrigin.Begin)
		{
			offset += GetStartPosition();
		}
		BaseStream().Seek(offset, seekOrigin);
	}

	public byte ReadByte()
	{
		ReadExact(buffer, 1);
		return buffer[0];
	}

	public sbyte ReadSByte()
	{
		ReadExact(buffer, 1);
		return (sbyte)buffer[0];
	}

	/// <summary>
	/// Signed 2.14 fixed point: 0x4000 (16384) gives 1.0, 0xC000 (-16384) gives -1.0 and 0x2000
	/// gives 0.5.
	/// </summary>
	public float ReadF2Dot14()
	{
		return ReadEnum() / 16384f;
	}

	/// <summary>
	/// Despite its name this returns a plain signed big-endian 16-bit value, and ReadShort,
	/// ReadInt16Array and ReadF2Dot14 all depend on it.
	/// </summary>
	public short ReadEnum()
	{
		ReadExact(buffer, 2);
		return BinaryPrimitives.ReadInt16BigEndian(buffer);
	}

	/// <summary>
	/// Reinterprets an unsigned 16-bit value as TEnum. If TEnum's underlying type is not two bytes
	/// wide, the two bytes are still consumed but default(TEnum) is returned.
	/// </summary>
	public TEnum ReadEnum<TEnum>() where TEnum : struct, Enum
	{
		ByteReader.TryConvert<ushort, TEnum>(ReadUInt16(), out TEnum result);
		return result;
	}

	public short ReadShort()
	{
		return ReadEnum();
	}

	public short[] ReadShortArray(int count)
	{
		return ReadInt16Array(count);
	}

	public ushort ReadWord()
	{
		return ReadUInt16();
	}

	/// <summary>
	/// Signed 16.16 fixed point: 0x00018000 (98304) divided by 65536 gives 1.5.
	/// </summary>
	public float ReadFixed16Dot16()
	{
		ReadExact(buffer, 4);
		return BinaryPrimitives.ReadInt32BigEndian(buffer) / 65536f;
	}

	public int ReadInt32()
	{
		ReadExact(buffer, 4);
		return BinaryPrimitives.ReadInt32BigEndian(buffer);
	}

	public long ReadInt64()
	{
		ReadExact(buffer, 8);
		return BinaryPrimitives.ReadInt64BigEndian(buffer);
	}

	public ushort ReadUInt16()
	{
		ReadExact(buffer, 2);
		return BinaryPrimitives.ReadUInt16BigEndian(buffer);
	}

	public ushort ReadUShort()
	{
		return ReadUInt16();
	}

	public TEnum ReadUInt16<TEnum>() where TEnum : struct, Enum
	{
		ByteReader.TryConvert<ushort, TEnum>(ReadUInt16(), out TEnum result);
		return result;
	}

	/// <summary>
	/// A count of zero returns the shared empty array without reading from the stream.
	/// </summary>
	public ushort[] ReadUInt16Array(int count)
	{
		if (count == 0)
		{
			return Array.Empty<ushort>();
		}
		ushort[] array = new ushort[count];
		for (int i = 0; i < count; i++)
		{
			array[i] = ReadUInt16();
		}
		return array;
	}

	public void ReadUInt16Array(Span<ushort> span)
	{
		for (int i = 0; i < span.Length; i++)
		{
			span[i] = ReadUInt16();
		}
	}

	public uint[] ReadUInt32Array(int count)
	{
		if (count == 0)
		{
			return Array.Empty<uint>();
		}
		uint[] array = new uint[count];
		for (int i = 0; i < count; i++)
		{
			array[i] = ReadUInt32();
		}
		return array;
	}

	public byte[] ReadBytes(int length)
	{
		if (length == 0)
		{
			return Array.Empty<byte>();
		}
		byte[] array = new byte[length];
		ReadExact(array, length);
		return array;
	}

	public short[] ReadInt16Array(int count)
	{
		if (count == 0)
		{
			return Array.Empty<short>();
		}
		short[] array = new short[count];
		for (int i = 0; i < count; i++)
		{
			array[i] = ReadEnum();
		}
		return array;
	}

	public void ReadInt16Array(Span<short> span)
	{
		for (int i = 0; i < span.Length; i++)
		{
			span[i] = ReadEnum();
		}
	}

	public byte ReadUInt8()
	{
		ReadExact(buffer, 1);
		return buffer[0];
	}

	/// <summary>
	/// C# evaluates the operands left to right, so the byte is read before the ushort. Example:
	/// bytes 01 02 03 yield 0x010203, which is 66051.
	/// </summary>
	public int ReadInt24()
	{
		return ReadByte() << 16 | ReadUInt16();
	}

	public uint ReadUInt32()
	{
		ReadExact(buffer, 4);
		return BinaryPrimitives.ReadUInt32BigEndian(buffer);
	}

	public uint ReadOffset()
	{
		return ReadUInt32();
	}

	/// <summary>
	/// End of stream is not an error here. The bytes read so far are copied into an array of
	/// exactly that length, so asking for 10 bytes with 6 left returns 6 bytes.
	/// </summary>
	public byte[] ReadBytesUpTo(int length)
	{
		if (length == 0)
		{
			return Array.Empty<byte>();
		}
		byte[] array = new byte[length];
		int i = 0;
		while (i < length)
		{
			int bytesRead = BaseStream().Read(array, i, length - i);
			if (bytesRead == 0)
			{
				byte[] trimmed = new byte[i];
				Buffer.BlockCopy(array, 0, trimmed, 0, i);
				return trimmed;
			}
			i += bytesRead;
		}
		return array;
	}

	public string ReadString(int length, Encoding encoding)
	{
		byte[] array = new byte[length];
		ReadExact(array, length);
		return encoding.GetString(array, 0, array.Length);
	}

	public string ReadTag()
	{
		ReadExact(buffer, 4);
		return Encoding.UTF8.GetString(buffer, 0, 4);
	}

	/// <summary>
	/// Builds an unsigned big-endian value one byte at a time for sizes 1 to 4; for example, size 3
	/// with bytes 0A 0B 0C gives 0x0A0B0C. Any other size throws InvalidOperationException. With
	/// size 4, a first byte of 0x80 or more gives a negative int.
	/// </summary>
	public int ReadUIntOfSize(int size)
	{
		switch (size)
		{
		case 1:
			return ReadByte();
		case 2:
			return ReadByte() << 8 | ReadByte();
		case 3:
			return ReadByte() << 16 | ReadByte() << 8 | ReadByte();
		case 4:
			return ReadByte() << 24 | ReadByte() << 16 | ReadByte() << 8 | ReadByte();
		default:
			throw new InvalidOperationException();
		}
	}

	/// <summary>
	/// Stream.Read may return fewer bytes than requested, so the loop advances by each partial
	/// count. A return of zero means end of stream and throws, with the number of missing bytes in
	/// the message.
	/// </summary>
	private void ReadExact(byte[] bytes, int length)
	{
		int i = 0;
		while (i < length)
		{
			int bytesRead = BaseStream().Read(bytes, i, length - i);
			if (bytesRead == 0)
			{
				throw new EndOfStreamException($"{StringTable.GetLabel(-535606364)}{length - i}{StringTable.GetLabel(-535606330)}{((length - i == 1) ? StringTable.GetLabel(-535622568) : string.Empty)}{StringTable.GetLabel(-535606286)}");
			}
			i += bytesRead;
		}
	}

	public void Dispose()
	{
		if (!leaveOpen)
		{
			Stream stream = BaseStream();
			if (stream == null)
			{
				return;
			}
			stream.Dispose();
		}
	}

	/// <summary>
	/// When both types have the same size, copies the bits of input into TEnum without any range
	/// check, so undefined enum values pass through. Otherwise it outputs default and returns
	/// false.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private static bool TryConvert<T, TEnum>(T input, out TEnum output) where T : struct, IConvertible, IFormattable, IComparable where TEnum : struct, Enum
	{
		if (Unsafe.SizeOf<T>() == Unsafe.SizeOf<TEnum>())
		{
			output = Unsafe.As<T, TEnum>(ref input);
			return true;
		}
		output = default(TEnum);
		return false;
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly bool leaveOpen;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly long startPosition;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Stream stream;

	/// <summary>
	/// Every fixed-size read reuses this buffer, so each value must be decoded before the next read
	/// overwrites it.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly byte[] buffer = new byte[16];
}

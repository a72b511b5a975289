/*
 * Reads big-endian integers, fixed-point numbers, arrays, strings and four-byte tags from a
 * stream. Fixed-size reads go through FillBuffer, which keeps reading until the requested count
 * arrives or throws at end of stream. ReadBytesUpTo instead accepts a short result. Seeks from
 * Begin are taken relative to the stream position captured at construction. Dispose closes the
 * stream only when keepOpen was false.
 */
using System;
using System.Buffers.Binary;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

internal sealed class BigEndianReader : IDisposable
{
	/// <summary>
	/// Scratch space that each fixed-size read reuses, so its contents hold only until the next
	/// read; the widest read here uses 8 of its 16 bytes.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly byte[] buffer = new byte[16];
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly bool leaveOpen;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly long startPosition;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Stream stream;

	public BigEndianReader(Stream input, bool keepOpen)
	{
		stream = input;
		startPosition = input.Position;
		leaveOpen = keepOpen;
	}

	private long GetStartPosition()
	{
		return startPosition;
	}

	public Stream GetStream()
	{
		return stream;
	}

	/// <summary>
	/// Only Begin offsets are shifted. For example, a reader created at position 100 that calls
	/// SeekTo(8, Begin) seeks to 108. Current and End offsets reach the stream unchanged.
	/// </summary>
	public void SeekTo(long offset, SeekOrigin origin)
	{
		if (origin == SeekOrigin.Begin)
			offset += GetStartPosition();

		GetStream().Seek(offset, origin);
	}

	public byte ReadByte()
	{
		FillBuffer(buffer, 1);
		return buffer[0];
	}

	public sbyte ReadSByte()
	{
		FillBuffer(buffer, 1);
		return (sbyte)buffer[0];
	}

	/// <summary>
	/// Signed 2.14 fixed point: the 16-bit value divided by 16384, so 0x4000 gives 1.0 and 0xC000
	/// (-16384) gives -1.0.
	/// </summary>
	public float ReadF2Dot14()
	{
		return ReadEnum16() / (float)(1 << 14);
	}

	public short ReadEnum16()
	{
		FillBuffer(buffer, 2);
		return BinaryPrimitives.ReadInt16BigEndian(buffer);
	}

	/// <summary>
	/// Reads an unsigned 16-bit value and reinterprets its bits as TEnum. If TEnum is not two bytes
	/// wide, TryConvert fails and the default (zero) value is returned.
	/// </summary>
	public TEnum ReadEnum16<TEnum>() where TEnum : struct, Enum
	{
		TryConvert(ReadEnumUInt16(), out TEnum value);
		return value;
	}

	public short ReadInt16Value()
	{
		return ReadEnum16();
	}

	public short[] ReadShortArray(int count)
	{
		return ReadInt16Array(count);
	}

	public ushort ReadUShortValue()
	{
		return ReadEnumUInt16();
	}

	/// <summary>
	/// Signed 16.16 fixed point: 0x00018000 is 98304, and 98304 divided by 65536 gives 1.5.
	/// </summary>
	public float ReadFixed16()
	{
		FillBuffer(buffer, 4);
		return BinaryPrimitives.ReadInt32BigEndian(buffer) / (float)(1 << 16);
	}

	public int ReadInt32()
	{
		FillBuffer(buffer, 4);
		return BinaryPrimitives.ReadInt32BigEndian(buffer);
	}

	public long ReadInt64()
	{
		FillBuffer(buffer, 8);
		return BinaryPrimitives.ReadInt64BigEndian(buffer);
	}

	public ushort ReadEnumUInt16()
	{
		FillBuffer(buffer, 2);
		return BinaryPrimitives.ReadUInt16BigEndian(buffer);
	}

	public ushort ReadUInt16Value()
	{
		return ReadEnumUInt16();
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public TEnum ReadEnumUInt16<TEnum>() where TEnum : struct, Enum
	{
		TryConvert(ReadEnumUInt16(), out TEnum value);
		return value;
	}

	public ushort[] ReadUInt16Array(int count)
	{
		if (count == 0)
			return Array.Empty<ushort>();

		ushort[] result = new ushort[count];
		for (int i = 0; i < count; i++)
		{
			result[i] = ReadEnumUInt16();
		}

		return result;
	}

	public void ReadUInt16Into(Span<ushort> destination)
	{
		for (int i = 0; i < destination.Length; i++)
		{
			destination[i] = ReadEnumUInt16();
		}
	}

	public uint[] ReadUInt32Array(int count)
	{
		if (count == 0)
			return Array.Empty<uint>();

		uint[] result = new uint[count];
		for (int i = 0; i < count; i++)
		{
			result[i] = ReadUInt32();
		}

		return result;
	}

	public byte[] ReadBytes(int count)
	{
		if (count == 0)
			return Array.Empty<byte>();

		byte[] result = new byte[count];
		FillBuffer(result, count);
		return result;
	}

	public short[] ReadInt16Array(int count)
	{
		if (count == 0)
			return Array.Empty<short>();

		short[] result = new short[count];
		for (int i = 0; i < count; i++)
		{
			result[i] = ReadEnum16();
		}

		return result;
	}

	public void ReadInt16Into(Span<short> destination)
	{
		for (int i = 0; i < destination.Length; i++)
		{
			destination[i] = ReadEnum16();
		}
	}

	public byte ReadByteValue()
	{
		FillBuffer(buffer, 1);
		return buffer[0];
	}

	/// <summary>
	/// One high byte followed by a big-endian 16-bit value, so bytes 01 02 03 give 0x010203, which
	/// is 66051.
	/// </summary>
	public int ReadInt24()
	{
		return ReadByte() << 16 | ReadEnumUInt16();
	}

	public uint ReadUInt32()
	{
		FillBuffer(buffer, 4);
		return BinaryPrimitives.ReadUInt32BigEndian(buffer);
	}

	public uint ReadUInt32Value()
	{
		return ReadUInt32();
	}

	/// <summary>
	/// Unlike ReadBytes, reaching end of stream returns only the bytes read so far. Asking for 10
	/// bytes with 6 left yields a 6-byte array.
	/// </summary>
	public byte[] ReadBytesUpTo(int count)
	{
		if (count == 0)
			return Array.Empty<byte>();

		byte[] result = new byte[count];
		int i = 0;
		while (i < count)
		{
			int read = GetStream().Read(result, i, count - i);
			if (read == 0)
			{
				byte[] newBuffer = new byte[i];
				Buffer.BlockCopy(result, 0, newBuffer, 0, i);
				return newBuffer;
			}

			i += read;
		}

		return result;
	}

	public string ReadString(int length, Encoding encoding)
	{
		byte[] bytes = new byte[length];
		FillBuffer(bytes, length);
		return encoding.GetString(bytes, 0, bytes.Length);
	}

	public string ReadTag()
	{
		FillBuffer(buffer, 4);
		return Encoding.UTF8.GetString(buffer, 0, 4);
	}

	/// <summary>
	/// Operands are evaluated left to right, so the first byte read is the most significant. With
	/// size 4, a first byte of 0x80 or more lands in the sign bit and gives a negative int. Sizes
	/// outside 1 to 4 throw.
	/// </summary>
	public int ReadIntOfSize(int size)
	{
		int result;
		switch (size)
		{
			case 1: result = ReadByte(); break;
			case 2: result = ReadByte() << 8 | ReadByte(); break;
			case 3: result = ReadByte() << 16 | ReadByte() << 8 | ReadByte(); break;
			case 4: result = ReadByte() << 24 | ReadByte() << 16 | ReadByte() << 8 | ReadByte(); break;
			default: throw new InvalidOperationException();
		}

		return result;
	}

	/// <summary>
	/// Stream.Read may return fewer bytes than asked, so this keeps reading into the rest of
	/// target. A read of zero means end of stream and raises EndOfStreamException with the count of
	/// bytes still missing.
	/// </summary>
	private void FillBuffer(byte[] target, int count)
	{
		int i = 0;
		while (i < count)
		{
			int read = GetStream().Read(target, i, count - i);
			if (read == 0)
				throw new EndOfStreamException(ResourceStrings.GetString(-1865257615) + (count - i) + ResourceStrings.GetString(-1865257633) + ((count - i == 1) ? ResourceStrings.GetString(-1865225688) : string.Empty) + ResourceStrings.GetString(-1865257661));

			i += read;
		}
	}

	public void Dispose()
	{
		if (!leaveOpen)
			GetStream()?.Dispose();
	}

	/// <summary>
	/// Reinterprets the raw bits of value as TEnum when both types have the same size. Any other
	/// size leaves result at its default and returns false.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private static bool TryConvert<T, TEnum>(T value, out TEnum result) where T : struct, IConvertible, IFormattable, IComparable
		where TEnum : struct, Enum
	{
		if (Unsafe.SizeOf<T>() == Unsafe.SizeOf<TEnum>())
		{
			result = Unsafe.As<T, TEnum>(ref value);
			return true;
		}

		result = default(TEnum);
		return false;
	}
}

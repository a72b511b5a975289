using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;

internal sealed class ExtendedBinaryReader : BinaryReader
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private Encoding encoding;

	public ExtendedBinaryReader(Stream stream)
		: base(stream, System.Text.Encoding.UTF8)
	{
		SetEncoding(System.Text.Encoding.UTF8);
	}

	public ExtendedBinaryReader(Stream stream, Encoding encoding)
		: base(stream, encoding)
	{
		SetEncoding(encoding);
	}

	public Encoding GetEncoding()
	{
		return encoding;
	}

	public void SetEncoding(Encoding value)
	{
		encoding = value;
	}

	public T PeekValue<T>(Func<T> reader)
	{
		long position = BaseStream.Position;
		T result = reader();
		BaseStream.Position = position;
		return result;
	}

	public Guid ReadGuid()
	{
		byte[] array = default(byte[]);
		System.Buffers.ArrayPool<byte> shared = System.Buffers.ArrayPool<byte>.Shared;
		array = shared.Rent(16);
		try
		{
			Read(array, 0, 16);
			int num = array[3] << 24 | array[2] << 16 | array[1] << 8 | array[0];
			short num2 = (short)(array[5] << 8 | array[4]);
			short num3 = (short)(array[7] << 8 | array[6]);
			byte b = array[8];
			byte b2 = array[9];
			byte b3 = array[10];
			byte b4 = array[11];
			byte b5 = array[12];
			byte b6 = array[13];
			byte b7 = array[14];
			byte b8 = array[15];
			return new Guid(num, num2, num3, b, b2, b3, b4, b5, b6, b7, b8);
		}
		finally
		{
			shared.Return(array);
		}
	}

	public string ReadFixedString(uint length, Encoding textEncoding, int bytesPerChar)
	{
		if (length == 0)
		{
			return string.Empty;
		}
		byte[] array = default(byte[]);
		System.Buffers.ArrayPool<byte> shared = System.Buffers.ArrayPool<byte>.Shared;
		int exactSize = (int)length * bytesPerChar;
		array = shared.Rent(exactSize);
		try
		{
			Read(array, 0, exactSize);
			string text = (textEncoding ?? GetEncoding()).GetString(array, 0, exactSize);
			if (text[text.Length - 1] == '\0')
			{
				text = text.TrimEnd('\0');
			}
			return text;
		}
		finally
		{
			shared.Return(array);
		}
	}

	public string ReadPrefixedString(Encoding textEncoding, int bytesPerChar)
	{
		uint size = ReadUInt32();
		return ReadFixedString(size, textEncoding, bytesPerChar);
	}

	public string ReadNullTerminatedString(Encoding textEncoding)
	{
		byte[] array = default(byte[]);
		System.Buffers.ArrayPool<byte> shared = System.Buffers.ArrayPool<byte>.Shared;
		array = shared.Rent(1024);
		try
		{
			int num = 0;
			while (true)
			{
				byte b = ReadByte();
				if (b == 0)
				{
					break;
				}
				if (num == array.Length)
				{
					byte[] larger = shared.Rent(array.Length * 2);
					Buffer.BlockCopy(array, 0, larger, 0, num);
					shared.Return(array);
					array = larger;
				}
				array[num++] = b;
			}
			return (textEncoding ?? GetEncoding()).GetString(array, 0, num);
		}
		finally
		{
			shared.Return(array);
		}
	}

	private byte ReadByteValue()
	{
		return ReadByte();
	}

	private ushort ReadUInt16Value()
	{
		return ReadUInt16();
	}

	private uint ReadUInt32Value()
	{
		return ReadUInt32();
	}
}

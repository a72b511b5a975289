/*
 * Holds a byte payload read from a stream and writes it back as a framed block. Read collects
 * bytes up to a zero byte or the end of the stream, then keeps only what lies before the last 256.
 * ReadInto writes 11, the Signature.ceck() bytes, the payload, 1, the bytes 255 down to 1 and a
 * closing 0.
 */
using System;
using System.Diagnostics;
using System.IO;
using GemBox.Document;
using HarfBuzzSharp;


internal readonly struct PaddedBlock : IStreamReader2
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly byte[] data;

	public PaddedBlock(byte[] subTable)
	{
		data = subTable;
	}

	public byte ReadByte()
	{
		return 255;
	}

	public int ReadInt32()
	{
		if (GetData().Length == 0)
		{
			return 0;
		}
		return GetData().Length + 269;
	}

	public byte[] GetData()
	{
		return data;
	}

	public static PaddedBlock Read(System.IO.Stream stream, MemoryPool pool)
	{
		byte[] array = ReadUntilTerminator(stream, pool);
		// With 300 bytes before the terminator, the first 44 are kept. With 256 or fewer, the
		// payload is empty and the afwa call is skipped.
		int num = array.Length - 256;
		byte[] array2 = Array.Empty<byte>();
		if (num > 0)
		{
			array2 = new byte[num];
			new ReadOnlySpan<byte>(array, 0, num).CopyTo(array2);
			StreamExtensions2.afwa(stream, 1);
		}
		return new PaddedBlock(array2);
	}

	public int ReadInto(Span<byte> target)
	{
		int num = 0;
		target[num++] = 11;
		ReadOnlySpan<byte> readOnlySpan = Signature.ceck();
		readOnlySpan.CopyTo(target.Slice(num));
		num += readOnlySpan.Length;
		GetData().CopyTo(target.Slice(num));
		num += GetData().Length;
		target[num++] = 1;
		for (byte b = byte.MaxValue; b > 0; b = (byte)(b - 1))
		{
			target[num++] = b;
		}
		target[num++] = 0;
		return ReadInt32();
	}

	private static byte[] ReadUntilTerminator(System.IO.Stream stream, MemoryPool pool)
	{
		using BlockWriter2 ms = new BlockWriter2(pool);
		int num;
		while (true)
		{
			num = stream.ReadByte();
			if (num <= 0)
			{
				break;
			}
			ms.WriteByte((byte)num);
		}
		return ms.ziv();
	}
}

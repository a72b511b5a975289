/*
 * Describes one table entry read by FromReader as a tag followed by four UInt32 values, and opens
 * its contents as a ByteReader. When GetGeneration equals the stored length, the base class opens
 * the data directly; otherwise the bytes at GetOffset are zlib-decompressed into memory.
 */
using System.IO;

internal sealed class OffsetFontTable : ObjectEntry
{
	private readonly uint storedLength;

	public OffsetFontTable(string a, uint b, uint c, uint d, uint e) : base(a, e, b, d)
	{
		storedLength = c;
	}

	public uint GetLength2()
	{
		return storedLength;
	}

	public override ByteReader OpenAt(Stream a)
	{
		if (GetGeneration() == GetLength2())
		{
			return base.OpenAt(a);
		}
		a.Seek(GetOffset(), SeekOrigin.Begin);
		long num = 0;
		using (ZlibDecompressStream decompressor = new ZlibDecompressStream(a))
		{
			MemoryStream output = new MemoryStream();
			byte[] buffer = new byte[81920];
			// Reads in chunks of at most 81920 bytes until GetGeneration bytes are collected; for
			// example, 100000 bytes take one read of 81920 and then one of 18080.
			while (num < GetGeneration())
			{
				int num2 = (int)global::System.Math.Min(buffer.Length, GetGeneration() - num);
				int num3 = decompressor.Read(buffer, 0, num2);
				if (num3 <= 0)
				{
					// A stream that ends early throws, with a message holding the expected count
					// and the number of bytes read so far.
					throw new RemoteSigningException($"{ResourceStrings.ResolveString(1898424442)}{GetGeneration()}{ResourceStrings.ResolveString(1898424449)}{num}");
				}
				output.Write(buffer, 0, num3);
				num += num3;
			}
			// The buffer is rewound so the reader starts at the first decompressed byte.
			output.Position = 0;
			return new ByteReader(output, false);
		}
	}

	public static OffsetFontTable FromReader(ByteReader a)
	{
		return new OffsetFontTable(a.ReadTag(), a.ReadUInt32(), a.ReadUInt32(), a.ReadUInt32(), a.ReadUInt32());
	}
}

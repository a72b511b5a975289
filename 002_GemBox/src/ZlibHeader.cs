/*
 * Packs and unpacks the two zlib header bytes plus an optional four-byte preset-dictionary id. CMF
 * keeps the method in its low nibble and the info in its high nibble. FLG keeps five check bits,
 * the dictionary flag in bit 5 and the level in its top two bits. The public constructor builds a
 * header whose check bits make CMF*256+FLG a multiple of 31. TryRead parses that layout from a
 * stream, and Write emits it.
 */
using System.Diagnostics;
using System.IO;

/// <summary>
/// Represents ZLIB header.
/// </summary>
internal struct ZlibHeader
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private byte method;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private byte flags;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private uint dictionaryId;

	/// <summary>
	/// Keeps raw bytes exactly as read, without validation, and leaves the dictionary id 0 until
	/// SetDictId; IsValid checks separately.
	/// </summary>
	private ZlibHeader(byte method, byte flags)
	{
		this.method = method;
		this.flags = flags;

		dictionaryId = default;
	}

	/// <param name="compressionMethod">Compression method; 8 stands for deflate.</param>
	/// <param name="compressionInfo">Base-2 logarithm of LZ77 window size minus 8.</param>
	/// <param name="hasDictId">Whether a preset dictionary is used.</param>
	/// <param name="compressionLevel">Information about the compression configuration.</param>
	/// <param name="dictId">Identifier of the preset dictionary.</param>
	public ZlibHeader(int compressionMethod = 8, int compressionInfo = 7, bool hasDictId = false, int compressionLevel = 2, uint dictId = 0u)
	{
		// The setters OR bits into the current values, so both bytes must start at zero before any
		// setter runs.
		method = default;
		flags = default;

		dictionaryId = dictId;

		SetCompressionMethod(compressionMethod);
		SetCompressionInfo(compressionInfo);

		SetHasDictId(hasDictId);

		// The level goes in before the check bits because they depend on every other bit. With the
		// defaults, CMF is 0x78 and FLG is 0x80 before the check bits. 120*256+128 = 30848 leaves
		// remainder 3, so the check bits are 28 and FLG becomes 0x9C.
		SetCompressionLevel(compressionLevel);

		// Set check bits so that the header value is a multiple of 31.
		SetCheckBits(31 - ((method * 256 + flags) % 31));
	}

	public byte GetCmf() => method;

	public byte GetFlagByte() => flags;

	public readonly uint GetDictId() => dictionaryId;

	public void SetDictId(uint value) => dictionaryId = value;

	public int GetCompressionMethod() => method & 15;

	private void SetCompressionMethod(int value)
	{
		method = (byte)((method & 0xF0) | (value & 15));
	}

	public int GetCompressionInfo() => (method & 0xF0) >> 4;

	private void SetCompressionInfo(int value)
	{
		method = (byte)(((value << 4) & 0xF0) | (method & 15));
	}

	/// <summary>
	/// Window size is 2^(info+8), e.g. info 7 gives 32768 bytes.
	/// </summary>
	public int GetWindowSize() => 1 << (GetCompressionInfo() + 8);

	public int GetCheckBits() => flags & 0b11111;

	private void SetCheckBits(int value)
	{
		flags = (byte)((flags & 0b111_00000) | (value & 0b11111));
	}

	public bool HasDictId() => (flags & 0b00100000) != 0;

	private void SetHasDictId(bool value)
	{
		flags = (byte)((flags & 0b110_11111) | (value ? 0b00100000 : 0));
	}

	public int GetCompressionLevel() => (flags & 0b11_000000) >> 6;

	private void SetCompressionLevel(int value)
	{
		flags = (byte)(((value << 6) & 0b11_000000) | (flags & 0b111111));
	}

	public bool IsValid()
	{
		// See "ZLIB Compressed Data Format" section for more info.

		if (GetCompressionMethod() != 8)
			return false;

		if (GetCompressionInfo() > 7)
			return false;

		// The two bytes read as a big-endian number must be divisible by 31, e.g. 0x789C = 30876 =
		// 31*996.
		if ((method * 256 + flags) % 31 != 0)
			return false;

		return true;
	}

	/// <summary>
	/// Does not validate the header, so callers need IsValid. The count of bytes consumed is
	/// returned even on failure, and bytesRead, if given, must hold up to six bytes. If the
	/// dictionary bytes run short, the result is false while the two-byte header is still set.
	/// </summary>
	public static bool TryRead(Stream stream, byte[] bytesRead, out ZlibHeader zlibHeader, out int bytesReadCount)
	{
		bytesReadCount = 0;

		if (TryReadByte(stream, bytesRead, ref bytesReadCount, out var b0)
			&& TryReadByte(stream, bytesRead, ref bytesReadCount, out var b1))
		{
			zlibHeader = new(b0, b1);

			if (zlibHeader.HasDictId())
			{
				if (TryReadByte(stream, bytesRead, ref bytesReadCount, out var b2)
					&& TryReadByte(stream, bytesRead, ref bytesReadCount, out var b3)
					&& TryReadByte(stream, bytesRead, ref bytesReadCount, out var b4)
					&& TryReadByte(stream, bytesRead, ref bytesReadCount, out var b5))
				{
					// The dictionary id is big-endian: bytes 01 02 03 04 give 0x01020304.
					zlibHeader.SetDictId(((uint)b2 << 24) | ((uint)b3 << 16) | ((uint)b4 << 8) | b5);
				}
				else
				{
					return false;
				}
			}
			return true;
		}

		zlibHeader = default;
		return false;

		static bool TryReadByte(Stream stream, byte[] bytesRead, ref int count, out byte @byte)
		{
			int read = stream.ReadByte();
			if (read < 0)
			{
				@byte = 0;
				return false;
			}

			@byte = (byte)read;
			if (bytesRead != null)
			{
				bytesRead[count] = @byte;
			}
			++count;
			return true;
		}
	}

	public void Write(Stream stream)
	{
		stream.WriteByte(method);
		stream.WriteByte(flags);

		// The id is written only when the flag bit is set, big-endian, so that TryRead reads back
		// the same header.
		if (HasDictId())
		{
			stream.WriteByte((byte)(GetDictId() >> 24));
			stream.WriteByte((byte)(GetDictId() >> 16));
			stream.WriteByte((byte)(GetDictId() >> 8));
			stream.WriteByte((byte)GetDictId());
		}
	}
}

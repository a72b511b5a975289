/*
 * Holds a byte payload and moves it to and from a framed byte layout. WriteTo emits a leading 11,
 * the XMP signature, the payload, then a fixed trailer. ReadFrom reads bytes up to a zero and
 * keeps everything except the last 256 bytes.
 */
using System;
using System.Diagnostics;
using System.IO;

internal readonly struct ByteSequence : jkz
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly byte[] data;

	public ByteSequence(byte[] data)
	{
		this.data = data;
	}

	public byte GetMarkerByte()
	{
		return 255;
	}

	public int GetEncodedLength()
	{
		var name = GetData();
		// An empty payload reports zero. Otherwise 269 is added, which matches the bytes WriteTo
		// emits only when the signature is 11 long: 1 + 11 + payload + 1 + 255 + 1.
		return name.Length == 0 ? 0 : name.Length + 269;
	}

	public byte[] GetData()
	{
		return data;
	}

	public static ByteSequence ReadFrom(Stream stream, MemoryPool pool)
	{
		var content = ParseContent(stream, pool);
		// The 256 bytes cut off are the written trailer, the 1 followed by 255 down to 1. For
		// example, 356 bytes read give a 100-byte payload, and 256 or fewer give an empty payload
		// with no extra skip.
		var arrayLen = content.Length - 256;
		var data = Array.Empty<byte>();

		if (arrayLen > 0)
		{
			data = new byte[arrayLen];
			content.AsSpan(0, arrayLen).CopyTo(data);
			StreamExtensions2.SkipBytes(stream, 1);
		}

		return new ByteSequence(data);
	}

	public int WriteTo(Span<byte> buffer)
	{
		var pos = 0;

		buffer[pos++] = 11;
		ReadOnlySpan<byte> signature = ImageSignatures.XmpSignature();
		signature.CopyTo(buffer.Slice(pos));
		pos += signature.Length;

		GetData().CopyTo(buffer.Slice(pos));
		pos += GetData().Length;

		buffer[pos++] = 1;

		// The byte-typed counter writes 255 down to 1 and stops before 0, so the zero is written
		// separately just below.
		for (byte i = 255; i > 0; i--)
			buffer[pos++] = i;

		buffer[pos++] = 0;
		return GetEncodedLength();
	}

	static byte[] ParseContent(Stream stream, MemoryPool pool)
	{
		using var helperStream = new hja(pool);
		int value;

		// The loop ends at the first zero byte or at end of stream, since ReadByte then returns
		// -1. The zero itself is consumed and not stored, so a payload holding a zero byte would
		// be cut short there.
		while ((value = stream.ReadByte()) > 0)
			helperStream.WriteByte((byte) value);
		return helperStream.GTiFDiLPPdMkhFfAvfyrKE();
	}
}

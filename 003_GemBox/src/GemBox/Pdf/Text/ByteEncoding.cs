/*
 * Maps each character straight to a byte of the same value and back, one byte per character.
 * Decoding never fails, because every byte 0–255 becomes the character with that code. Encoding
 * reports characters above 255 through the encoder fallback.
 */
namespace GemBox.Pdf.Text;

using System;
using System.Diagnostics;

internal sealed class ByteEncoding: PdfEncoding
{
	private ByteEncoding()
	{
	}

	// IsSingleByte.
	//////////////////////////////////////////

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private protected override bool IsSingleByte => true;

	// GetMaxByteCountCore Method.
	//////////////////////////////////////////

	private protected override int GetMaxByteCountCore(int charCount) => charCount;

	// GetByteCountCore Method.
	//////////////////////////////////////////

	private protected override int GetByteCountCore(string s) => s.Length;

	// GetBytesCore Method.
	//////////////////////////////////////////

	private protected override int GetBytesCore(string s, byte[] bytes, int byteIndex)
	{
		for (var i = 0; i < s.Length; i++)
		{
			var c = s[i];

			// If the fallback returns, the cast in the default unchecked context keeps only the
			// low 8 bits; for example, U+0141 (321) is written as 0x41.
			if (c > 255) this.OnEncoderFallback('\0', c, i);

			bytes[byteIndex + i] = (byte)c;
		}

		return s.Length;
	}

	// GetStringCore Method.
	//////////////////////////////////////////

	private protected override string GetStringCore(byte[] bytes, int index, int count)
	{
		if (count == 0) return string.Empty;

		var chars = new char[count];
		for (var i = 0; i < chars.Length; i++)
		{
			chars[i] = (char)bytes[i + index];
		}

		return new string(chars);
	}

	// ToString Method.
	//////////////////////////////////////////

	public override string ToString() => "Byte encoding";

	// Instance.
	//////////////////////////////////////////

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public static readonly ByteEncoding Instance = new();
}

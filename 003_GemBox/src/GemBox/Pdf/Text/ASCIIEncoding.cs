/*
 * Implements 7-bit ASCII for PdfEncoding with exactly one byte per character, so the maximum and
 * actual byte counts both equal the character count. A character above 127 is reported through the
 * encoder fallback, and a byte above 127 through the decoder fallback; if the fallback returns,
 * '?' is written in that position.
 */
namespace GemBox.Pdf.Text;

using System.Diagnostics;

internal sealed class ASCIIEncoding: PdfEncoding
{
	private ASCIIEncoding()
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
		// The result length is s.Length even when characters are replaced. Example: "é" (233)
		// calls the fallback and, if it returns, yields byte 63.
		for (var i = 0; i < s.Length; i++)
		{
			var c = s[i];

			if (c <= 127)
				bytes[byteIndex + i] = (byte)c;

			else
			{
				this.OnEncoderFallback('\0', c, i);
				bytes[byteIndex + i] = (byte)'?';
			}
		}

		return s.Length;
	}

	// GetStringCore Method.
	//////////////////////////////////////////

	private protected override string GetStringCore(byte[] bytes, int index, int count)
	{
		// An empty range returns at once without allocating.
		if (count == 0) return string.Empty;

		var chars = new char[count];
		for (var i = 0; i < chars.Length; i++)
		{
			var by = bytes[index + i];

			if (by <= 127)
				chars[i] = (char)by;

			else
			{
				// Passes the absolute position in bytes, not the offset within the decoded range.
				this.OnDecoderFallback(bytes, i + index);
				chars[i] = '?';
			}
		}

		return new string(chars);
	}

	// ToString Method.
	//////////////////////////////////////////

	public override string ToString() => "ASCII encoding";

	// Instance.
	//////////////////////////////////////////

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public static readonly ASCIIEncoding Instance = new();
}

/*
 * Converts between raw bytes and quoted-printable text. It reads through a DisposableBase cursor:
 * GetSecondaryCode gives the current byte, and Advance moves on and reports whether input remains.
 * Encode turns "=XX" escapes and soft line breaks back into bytes. EncodeCount escapes bytes
 * outside the allowed class, can fold lines, and returns the bytes written. A non-default
 * EncodingMode selects the allowed class and adds the underscore-for-space rule.
 */
using System.Buffers;
using System.Collections.Concurrent;
using System.Data.Common;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Mail;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Xml.Schema;
using GemBox.Email;
using GemBox.Email.Mime;
using GemBox.Email.Security;
using GemBox.Email.Smtp;
using Microsoft.Win32;
using Net.Pkcs11Interop.Common;
using Net.Pkcs11Interop.HighLevelAPI;
using Net.Pkcs11Interop.HighLevelAPI.MechanismParams;
using Net.Pkcs11Interop.LowLevelAPI41;

internal sealed class QuotedPrintableCodec : TransferEncoder
{
	public QuotedPrintableCodec() : this(EncodingMode.Default, true)
	{
	}

	public QuotedPrintableCodec(EncodingMode quoting, bool folding)
	{
		this.quoting = quoting;
		this.allowedClass = MimeTokens.GetEncodedLimit(quoting);
		this.folding = folding;
	}

	[SpecialName]
	public override TransferEncodingType GetEncodingType()
	{
		return TransferEncodingType.QuotedPrintable;
	}

	/// <summary>
	/// Maps a hex digit character to its value, e.g. 'b' (98) and 'B' (66) give 11 and '7' (55)
	/// gives 7; it relies on MimeTokens.IsHex having accepted the character.
	/// </summary>
	private static byte HexValue(int hex)
	{
		if (hex >= 97)
		{
			return (byte)(hex - 87);
		}
		if (hex >= 65)
		{
			return (byte)(hex - 55);
		}
		return (byte)(hex - 48);
	}

	public override void Encode(DisposableBase byteIterator, Stream output)
	{
		// A negative current value means no input, so nothing is written.
		if (byteIterator.GetSecondaryCode() < 0)
		{
			return;
		}
		bool isSoftLineBreak = false;
		do
		{
			if (!isSoftLineBreak)
			{
				if (byteIterator.GetSecondaryCode() == 61)
				{
					// The '=' itself is not written; the flag makes the following bytes be read as
					// a line break or a two-digit escape.
					isSoftLineBreak = true;
				}
				else if (this.quoting != EncodingMode.Default && byteIterator.GetSecondaryCode() == 95)
				{
					output.WriteByte(32);
				}
				else
				{
					output.WriteByte((byte)byteIterator.GetSecondaryCode());
				}
			}
			else
			{
				// After '=', a CR is skipped and a following LF is a soft line break, so "=\r\n"
				// writes nothing. Input ending right after '=' or "=\r" also writes nothing.
				if (byteIterator.GetSecondaryCode() == 13 && !byteIterator.Advance())
				{
					break;
				}
				if (byteIterator.GetSecondaryCode() != 10)
				{
					int firstHexDigit = byteIterator.GetSecondaryCode();
					if (!byteIterator.Advance())
					{
						break;
					}
					if (MimeTokens.IsHex(firstHexDigit) && MimeTokens.IsHex(byteIterator.GetSecondaryCode()))
					{
						// Two hex digits become one byte, e.g. "=3D" gives 0x3D; anything else is
						// copied through as '=' followed by the two bytes unchanged.
						output.WriteByte((byte)(((int)QuotedPrintableCodec.HexValue(firstHexDigit) << 4) & 240 | (int)(QuotedPrintableCodec.HexValue(byteIterator.GetSecondaryCode()) & 15)));
					}
					else
					{
						output.Write(new byte[]
						{
							61,
							(byte)firstHexDigit,
							(byte)byteIterator.GetSecondaryCode()
						}, 0, 3);
					}
				}
				isSoftLineBreak = false;
			}
		}
		while (byteIterator.Advance());
	}

	public override int EncodeCount(DisposableBase byteIterator, Stream target)
	{
		// Unlike Encode, empty input is an error here rather than a no-op.
		if (byteIterator.GetSecondaryCode() < 0)
		{
			MimeTokens.ThrowEndOfStream();
		}
		int currentLineLength = 0;
		int totalBytesWritten = 0;
		byte[] bytes = new byte[6];
		do
		{
			bytes[0] = (byte)byteIterator.GetSecondaryCode();
			int bytesCount = 1;
			if (!MimeTokens.IsInClass(this.allowedClass, bytes[0]))
			{
				// In non-default mode, a space or tab outside the allowed class becomes '_', which
				// Encode turns back into a space. Any other such byte becomes '=' plus two
				// upper-case hex digits, e.g. 0xE9 gives "=E9".
				if (this.quoting != EncodingMode.Default && MimeTokens.IsSpaceOrTab(bytes[0]))
				{
					bytes[0] = 95;
				}
				else
				{
					bytes[0] = 61;
					bytes[1] = MimeTokens.hexUpper[(int)(byteIterator.GetSecondaryCode() >> 4 & 15)];
					bytes[2] = MimeTokens.hexUpper[byteIterator.GetSecondaryCode() & 15];
					bytesCount = 3;
				}
			}
			// The soft break is written before the current token when the token would not fit, so
			// a line never exceeds 76 columns including the trailing '='. For example, at column 74
			// a three-byte escape gives 74 + 3 >= 76, so "=\r\n" is written first and the escape
			// starts the next line at column 3.
			if (this.folding && currentLineLength + bytesCount >= 76)
			{
				target.Write(new byte[] { 61, 13, 10 }, 0, 3);
				totalBytesWritten += 3;
				currentLineLength = bytesCount;
			}
			else
			{
				currentLineLength += bytesCount;
			}
			target.Write(bytes, 0, bytesCount);
			totalBytesWritten += bytesCount;
		}
		while (byteIterator.Advance());
		// The count includes the three bytes of each soft line break.
		return totalBytesWritten;
	}

	private int allowedClass;

	private EncodingMode quoting;

	private bool folding;
}

/*
 * Measures how a header fragment would be written under MIME rules, one character at a time,
 * without producing output. Each EncodeCharacter call grows the length and may raise two ratchets.
 * The fragment kind moves from plain to quoted to encoded; the charset level picks the encoding
 * and forces the byte-counting encoder to be rebuilt. The transfer encoding and the encoded and
 * total lengths are derived from these counts. Fork starts a follower fragment at the current end,
 * and Append merges a later fragment back, counting the characters in the gap between the two.
 */
using System;
using System.Collections.Generic;

internal sealed class MimeEncoder
{
	/// <summary>
	/// Holds one char or a surrogate pair while its byte count is taken.
	/// </summary>
	private readonly char[] charBuffer = new char[2];

	private FragmentKind fragmentKind;
	private System.Text.Encoder encoder;

	private CharacterSet charsetLevel;
	
	/// <summary>
	/// These two counters grow only for characters that EncodeNonAscii counts, and through Append.
	/// </summary>
	private int encodedCharCount;
	private int encodedByteCount;
	/// <summary>
	/// Length of the current encoding's name, added into the encoded-word total in GetTotalLength.
	/// </summary>
	private int charsetNameLength;
	private int startOffset;
	private int length;
	private System.Text.Encoding encoding;
	/// <summary>
	/// Positions of '"' and '\\' characters; each one adds a character to GetTotalLength for a
	/// quoted fragment.
	/// </summary>
	private readonly List<int> quoteIndices = new List<int>();

	/// <summary>
	/// Used only by Fork, which fills in the fields itself, so no encoding is set here.
	/// </summary>
	private MimeEncoder() { }

	public MimeEncoder(System.Text.Encoding encoding)
	{
		if (encoding != null)
		{
			SetEncoding(encoding);
			// A caller-supplied encoding sets the level to Custom, after which EncodeNonAscii
			// stops changing the level.
			UpdateCharsetLevel(CharacterSet.Custom);
		}
		else
		{
			SetEncoding(System.Text.Encoding.ASCII);
			UpdateCharsetLevel(CharacterSet.Ascii);
		}
	}

	/// <summary>
	/// Looked up by name once, when the class initializes.
	/// </summary>
	public static readonly System.Text.Encoding Latin1 = System.Text.Encoding.GetEncoding(ResourceStrings.GetString(-1865414996));
	public static readonly System.Text.Encoding Utf8 = System.Text.Encoding.UTF8;

	public int GetStartOffset() => startOffset;
	public void SetStartOffset(int value) => startOffset = value;

	public int GetLength() => length;

	private void SetLength(int value) => length = value;

	public System.Text.Encoding GetEncoding() => encoding;

	private void SetEncoding(System.Text.Encoding value) => encoding = value;

	public List<int> GetQuoteIndices() => quoteIndices;

	public FragmentKind GetEncodingState() => fragmentKind;

	/// <summary>
	/// Only ever raises the kind, comparing enum values, so a plainer character later on cannot
	/// lower it.
	/// </summary>
	private void UpdateFragmentKind(FragmentKind value)
	{
		if (value > fragmentKind)
			fragmentKind = value;
	}

	public CharacterSet GetCharsetLevel() => charsetLevel;

	/// <summary>
	/// A ratchet like UpdateFragmentKind. A raise picks the level's encoding and drops the encoder.
	/// A null encoder, on the first call or after a raise, is rebuilt together with
	/// charsetNameLength.
	/// </summary>
	private void UpdateCharsetLevel(CharacterSet value)
	{
		if (value > charsetLevel)
		{
			charsetLevel = value;

			switch (value)
			{
				case CharacterSet.Ascii:
					SetEncoding(System.Text.Encoding.ASCII);
					break;
				case CharacterSet.Latin:
					SetEncoding(Latin1);
					break;
				// Custom keeps the encoding given to the constructor or copied by Fork.
				case CharacterSet.Custom:
					break;
				default:
					SetEncoding(Utf8);
					break;
			}

			// Force re-creating of encoder.
			encoder = null;
		}

		if (encoder == null)
		{
			encoder = GetEncoding().GetEncoder();
			charsetNameLength = PasswordGenerator.GetEncodingName(GetEncoding()).Length;
		}
	}

	/// <summary>
	/// Counted characters are replaced by their bytes. With length 10, 4 counted chars and 8 bytes:
	/// Base64 gives 10 - 4 + 8 = 14, then ceil(14/3)*4 = 20; quoted-printable gives 10 - 4 + 24 =
	/// 30.
	/// </summary>
	public int GetEncodedLength()
	{
		if (GetEncodingState() != FragmentKind.Encoded)
			return GetLength();

		int retVal;

		if (GetTransferEncoding() == ContentTransferEncoding.Base64)
		{
			retVal = GetLength() - encodedCharCount + encodedByteCount;
			retVal = ((int)Math.Ceiling(retVal / 3.0)) * 4;
		}
		else
		{
			retVal = GetLength() - encodedCharCount + (encodedByteCount * 3);
		}

		return retVal;
	}

	public int GetTotalLength()
	{
		switch (GetEncodingState())
		{
			case FragmentKind.Plain:
				return GetLength();
			case FragmentKind.Quoted:
				// A quoted fragment of length 6 with one quote index costs 6 + 1 + 2 = 9.
				return GetLength() + quoteIndices.Count + (2 * 1);
			default:
				// An encoded word costs the charset name, a fixed 7 characters and the encoded
				// text.
				return charsetNameLength + 7 + GetEncodedLength();
		}
	}

	public ContentTransferEncoding GetTransferEncoding()
	{
		if (GetEncodingState() == FragmentKind.Encoded)
		{
			// Base64 is chosen when more than 20% of the characters are counted: 3 of 10 gives
			// 0.3, so Base64; 2 of 10 gives exactly 0.2, so quoted-printable. A zero length makes
			// the ratio NaN, which compares false.
			if (((double)encodedCharCount / GetLength()) > 0.2)
				return ContentTransferEncoding.Base64;
			else
				return ContentTransferEncoding.QuotedPrintable;
		}
		else
		{
			return ContentTransferEncoding.SevenBit;
		}
	}

	private int EncodeNonAscii(string value, int index)
	{
		var c = value[index];
		UpdateFragmentKind(FragmentKind.Encoded);

		if (GetCharsetLevel() != CharacterSet.Custom)
		{
			if (c < 127)
				UpdateCharsetLevel(CharacterSet.Ascii);
			else if (c < 256)
				UpdateCharsetLevel(CharacterSet.Latin);
			else
				UpdateCharsetLevel(CharacterSet.Default);
		}

		int charCount = 1;
		charBuffer[0] = c;
		// remaining surrogate character if this is the highSurrogate
		if (c > 0xD800 && char.IsSurrogatePair(value, index))
		{
			charBuffer[1] = value[index + 1];
			charCount = 2;
		}

		// Only surrogate pairs, or levels whose value is above 1, feed the counters used by
		// GetEncodedLength.
		if (charCount > 1 || (int)GetCharsetLevel() > 1)
		{
			encodedByteCount += encoder.GetByteCount(charBuffer, 0, charCount, true);
			encodedCharCount += charCount;
		}

		SetLength(GetLength() + charCount);
		return charCount;
	}

	private void QuoteCharacter(char c, int position)
	{
		if (!HeaderCodec2.IsAtomChar(c))
		{
			UpdateFragmentKind(FragmentKind.Quoted);
			if (c == '"' || c == '\\')
				quoteIndices.Add(position);
		}

		int i = GetLength();
		SetLength(i + 1);
	}

	/// <summary>
	/// Returns how many chars were consumed (1, or 2 for a surrogate pair), so callers advance
	/// index by the result. Chars at 127 and above, and controls, go to EncodeNonAscii. Whitespace,
	/// and other printable chars when tryQuoting is false, only add to the length.
	/// </summary>
	public int EncodeCharacter(string value, int index, bool tryQuoting)
	{
		char c = value[index];
		if (c >= 127)
			return EncodeNonAscii(value, index);

		if (HeaderCodec2.IsWspChar(c))
		{
			int i = GetLength();
			SetLength(i + 1);
		}
		else if (HeaderCodec2.IsControl(c))
		{
			return EncodeNonAscii(value, index);
		}
		else if (tryQuoting)
		{
			QuoteCharacter(c, index);
		}
		else
		{
			int i = GetLength();
			SetLength(i + 1);
		}

		return 1;
	}

	/// <summary>
	/// The fork begins where this fragment ends and shares its kind, encoding and level. It starts
	/// with zero length, zero counts and no quote indices.
	/// </summary>
	public MimeEncoder Fork()
	{
		var retVal = new MimeEncoder();
		retVal.SetStartOffset(GetStartOffset() + GetLength());
		retVal.fragmentKind = fragmentKind;
		retVal.SetEncoding(GetEncoding());
		// Raising from the default level picks that level's encoding again (Custom keeps the
		// copied one) and creates the encoder.
		retVal.UpdateCharsetLevel(GetCharsetLevel());
		return retVal;
	}

	public void Append(MimeEncoder target)
	{
		UpdateFragmentKind(target.GetEncodingState());
		UpdateCharsetLevel(target.GetCharsetLevel());
		GetQuoteIndices().AddRange(target.GetQuoteIndices());
		// Characters lying between the two fragments are added to the length, as are the target's
		// characters.
		int offset = GetGap(this, target);
		// With this fragment at offset 0 and length 5 and the target at offset 8 with length 3,
		// the gap is 8 - 5 = 3 and the length becomes 5 + 3 + 3 = 11.
		SetLength(GetLength() + (offset + target.GetLength()));
		encodedCharCount += target.encodedCharCount;
		encodedByteCount += target.encodedByteCount;
	}

	public void SetState(FragmentKind a, CharacterSet b)
	{
		UpdateFragmentKind(a);
		UpdateCharsetLevel(b);
	}

	/// <summary>
	/// Negative if b starts before a ends.
	/// </summary>
	public static int GetGap(MimeEncoder a, MimeEncoder b) => b.GetStartOffset() - (a.GetStartOffset() + a.GetLength());
}

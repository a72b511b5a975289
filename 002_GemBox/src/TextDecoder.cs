/*
 * Turns character codes from PDF text strings into Unicode text, using one decoder per font that
 * ForFont chooses. A font is null or mapping is off: a shared decoder that yields nothing. A
 * single-byte font: a one-byte decoder. Anything else: a Type 0 decoder driven by CMaps. Callers
 * take a code off the byte segment with DecodeCode, then get its text with AppendCharacters or
 * GetCharacters. Each decoder has a pending flag that callers set and that is cleared when a
 * decoder falls back to a raw or replacement character.
 */
using System;
using System.Linq;
using System.Text;

using GemBox.Pdf.Content.Text;
using GemBox.Pdf.Text;

internal abstract class TextDecoder
{
	private bool pending;

	protected TextDecoder()
	{
	}

	/// <summary>
	/// Cached one-character strings for chars 0 to 255, so that common single characters need no
	/// new string allocation.
	/// </summary>
	private static readonly string[] singleCharStrings = Enumerable.Range(0, 256).Select(i => ((char)i).ToString()).ToArray();

	public bool IsPending() => pending;

	public void SetPending(bool value) => pending = value;

	/// <summary>
	/// A font that is not single-byte is cast to PdfType0Font, so any other font type throws
	/// InvalidCastException here.
	/// </summary>
	public static TextDecoder ForFont(PdfBasicFont font, bool codePointToCharEnabled)
	{
		if (font is null || !codePointToCharEnabled)
		{
			return EmptyFontDecoder.GetInstance();
		}
		else if (font.IsSingleByte())
		{
			return new SimpleFontDecoder((PdfFontBase)font);
		}
		else
		{
			return new CidFontDecoder((PdfType0Font)font);
		}
	}

	public abstract int DecodeCode(char charCode);

	public abstract int DecodeCode(ref ByteSegment unicodeStr);

	public abstract void AppendCharacters(int input, ByteSegment unicodeStr, StringBuilder unicodeChars);

	public string GetCharacters(int input, ByteSegment unicodeStr)
	{
		var unicodeChars = StringBuilderPool.Acquire(16);
		AppendCharacters(input, unicodeStr, unicodeChars);

		// Only a single char below 0x100 uses the cache: 'A' (0x41) returns the cached "A", while
		// '€' (0x20AC) goes through ToStringAndRelease. The builder is released before the cached
		// string is returned.
		if (unicodeChars.Length == 1 && (unicodeChars[0] & 0xFF00) == 0)
		{
			var converted = singleCharStrings[unicodeChars[0]];

			StringBuilderPool.Release(unicodeChars);

			return converted;
		}
		else
		{
			return StringBuilderPool.ToStringAndRelease(unicodeChars);
		}
	}

	public void MarkPending() => SetPending(true);

	private sealed class SimpleFontDecoder : TextDecoder
	{
		private readonly PdfFontBase font;
		private readonly bool isZapfDingbats;

		public SimpleFontDecoder(PdfFontBase font)
		{
			this.font = font;

			// The ZapfDingbats flag is set only for fonts that are not FontObject and whose base
			// font resolves to standard ZapfDingbats. It changes how glyph names are looked up.
			isZapfDingbats = !(font is FontObject)
				&& font.GetBaseFont().ToStandardFont() == StandardFont.ZapfDingbats;
		}

		public override int DecodeCode(char charCode) => (byte)charCode;

		public override int DecodeCode(ref ByteSegment unicodeStr)
		{
			// Narrows the segment to its first byte, so each simple-font code takes exactly one
			// byte of the string.
			unicodeStr = new ByteSegment(unicodeStr.Start, unicodeStr.Start + 1, unicodeStr.Bytes);
			return unicodeStr[0];
		}

		public override void AppendCharacters(int input, ByteSegment unicodeStr, StringBuilder unicodeChars)
		{
			// Use ToUnicode CMap.
			ByteSegment unknown = default;
			int charLength = 0;
			// Tries the descriptor mapping first. A result longer than one byte is decoded as
			// big-endian UTF-16, and a one-byte result is appended as a char. An empty result
			// leaves charLength 0 and falls through to the raw fallback.
			if (font.GetFontDescriptor2()?.TryGet(in unicodeStr, out unknown) ?? false)
			{
				if (unknown.GetLength() > 1)
				{
					charLength = UnicodeBigEndianEncoding.AppendDecodedSegment(unicodeChars, unknown);
				}
				else if (unknown.GetLength() > 0)
				{
					unicodeChars.Append((char)unknown[0]);
					charLength = 1;
				}
			}
			else
			{
				// Without that mapping, the input byte is turned into a glyph name through the
				// font's encoding; a segment with null Bytes means no name.
				var glyphName = font.GetCharMapping((byte)input);

				if (glyphName.Bytes != null)
				{
					int unicodeCharsLength = unicodeChars.Length;
					GlyphNames.AppendName(glyphName, isZapfDingbats, unicodeChars);
					charLength = unicodeChars.Length - unicodeCharsLength;

					// The name is not a known glyph name, so numeric naming patterns are tried.
					if (charLength == 0)
					{
						int codePoint = 0;
						bool valid = false;

						switch (glyphName[0])
						{
							// 'G' plus two hex digits, e.g. "G41" gives 0x41.
							case (byte)'G':
								if (glyphName.GetLength() == 3)
									valid = int.TryParse(PdfEncodingExtensions.DecodeBytes(PdfEncoding.GetDefaultEncoding(), glyphName.Slice(1)), System.Globalization.NumberStyles.AllowHexSpecifier, System.Globalization.NumberFormatInfo.InvariantInfo, out codePoint);
								break;
							case (byte)'g':
								// 'g' plus four hex digits, e.g. "g0041" gives 0x41.
								if (glyphName.GetLength() == 5)
									valid = int.TryParse(PdfEncodingExtensions.DecodeBytes(PdfEncoding.GetDefaultEncoding(), glyphName.Slice(1)), System.Globalization.NumberStyles.AllowHexSpecifier, System.Globalization.NumberFormatInfo.InvariantInfo, out codePoint);
								break;
							case (byte)'c':
							case (byte)'C':
								// 'c' or 'C' plus two or three characters is read as decimal
								// first, then as hex. "c65" gives 65, while "c4A" fails as decimal
								// and gives 0x4A = 74.
								if (glyphName.GetLength() == 3 || glyphName.GetLength() == 4)
								{
									string value = PdfEncodingExtensions.DecodeBytes(PdfEncoding.GetDefaultEncoding(), glyphName.Slice(1));

									valid = int.TryParse(value, System.Globalization.NumberStyles.None, System.Globalization.NumberFormatInfo.InvariantInfo, out codePoint);

									if (!valid)
										valid = int.TryParse(value, System.Globalization.NumberStyles.AllowHexSpecifier, System.Globalization.NumberFormatInfo.InvariantInfo, out codePoint);
								}
								break;
							case (byte)'u':
								// 'u' escapes append their text directly and leave valid false, so
								// the code-point step below is skipped.
								if (GlyphNames.TryAppendUnicodeEscape(in glyphName, unicodeChars))
								{
									charLength = unicodeChars.Length - unicodeCharsLength;
								}
								else if (GlyphNames.TryAppendLongUnicodeEscape(in glyphName, unicodeChars))
								{
									charLength = unicodeChars.Length - unicodeCharsLength;
								}
								break;
							default:
								{
									// Any other name is appended only when it equals one of three
									// resource strings, and then with every occurrence of a fourth
									// resource string removed.
									string resultString = PdfEncodingExtensions.DecodeBytes(PdfEncoding.GetDefaultEncoding(), glyphName);
									if (resultString == ResourceStrings.ResolveString(1898137558)
											|| resultString == ResourceStrings.ResolveString(1898137544)
											|| resultString == ResourceStrings.ResolveString(1898137538))
									{
										unicodeChars.Append(resultString.Replace(ResourceStrings.ResolveString(1898377685), string.Empty));
										charLength = unicodeChars.Length - unicodeCharsLength;
									}
								}
								break;
						}

						// 1114111 is 0x10FFFF, the largest Unicode code point; larger parsed
						// values are ignored.
						if (valid && codePoint <= 1114111)
						{
							// A parsed number equal to the input byte (e.g. "c65" for code 65) is
							// replaced by the encoding's fallback glyph name when one exists.
							if (codePoint == input
								&& font.FontEncoding is FontEncoding2 encoding
								&& encoding.Fallback?.TryGetGlyph(input, out glyphName) == true)
							{
								GlyphNames.AppendName(glyphName, isZapfDingbats, unicodeChars);
							}
							else
							{
								// BMP values are one char; others become a surrogate pair, e.g.
								// 0x1F600 gives D83D DE00.
								if (Utf16Converter.IsBmpCodePoint(codePoint))
								{
									unicodeChars.Append((char)codePoint);
								}
								else
								{
									Utf16Converter.SplitSurrogatePair(codePoint, out char highSurrogate, out char lowSurrogate);
									unicodeChars.Append(highSurrogate);
									unicodeChars.Append(lowSurrogate);
								}
							}
							charLength = unicodeChars.Length - unicodeCharsLength;
						}
					}
				}
			}

			// Nothing was produced, so pending is cleared and the input itself is appended as a
			// char, e.g. 0x41 gives 'A'.
			if (charLength == 0)
			{
				SetPending(false);
				unicodeChars.Append((char)input);
			}
		}
	}

	private sealed class CidFontDecoder : TextDecoder
	{
		/// <summary>
		/// A two-byte scratch segment for each thread, reused by every call on that thread, so its
		/// contents are overwritten by the next lookup.
		/// </summary>
		[ThreadStatic]
		private static ByteSegment buffer;

		private readonly PdfType0Font font;

		public CidFontDecoder(PdfType0Font font)
		{
			this.font = font;
		}

		private static ByteSegment GetBuffer()
		{
			if (buffer.Bytes == null)
			{
				return buffer = new ByteSegment(new byte[2]);
			}
			else
			{
				return buffer;
			}
		}

		/// <summary>
		/// CID codes pass through unchanged.
		/// </summary>
		public override int DecodeCode(char charCode) => charCode;

		public override int DecodeCode(ref ByteSegment unicodeStr)
		{
			// TryGetFirst gives the byte length of the next code, and the segment is advanced by
			// it whether or not a match was found. The result is 0 both when no code matches and
			// when the index lookup fails.
			var glyphCMap = font.GetToUnicodeCMap();
			if (glyphCMap.TryGetFirst(unicodeStr, out var length))
			{
				var code = unicodeStr.Slice(0, length);
				unicodeStr = unicodeStr.Advance(length);
				if (glyphCMap.TryGetIndex(code, out var output))
				{
					return output;
				}
			}
			else
			{
				unicodeStr = unicodeStr.Advance(length);
			}

			return 0;
		}

		public override void AppendCharacters(int input, ByteSegment unicodeStr, StringBuilder unicodeChars)
		{
			// Use input code for ToUnicode CMaps.
			int charLength = 0;

			var toUnicodeCMap = font.GetFontDescriptor2();
			if (toUnicodeCMap != null)
			{
				// The full code is tried first. A two-byte code with a zero high byte is then
				// retried with its low byte alone, e.g. 00 41 is retried as 41.
				if (toUnicodeCMap.TryGet(in unicodeStr, out var unknown))
				{
					charLength = UnicodeBigEndianEncoding.AppendDecodedSegment(unicodeChars, unknown);
				}
				else if (unicodeStr.GetLength() == 2 && unicodeStr[0] == 0
					&& toUnicodeCMap.TryGet(unicodeStr.Slice(1, 1), out unknown))
				{
					charLength = UnicodeBigEndianEncoding.AppendDecodedSegment(unicodeChars, unknown);
				}
			}
			else
			{
				// Get unicode value for glyph.
				var specialCidToUnicodeCMap = font.GetCharMap();
				// The input is keyed as two big-endian bytes, e.g. 0x0123 gives 01 23; bits above
				// 16 are dropped.
				if (specialCidToUnicodeCMap != null)
				{
					var input_cs = GetBuffer();
					input_cs.Bytes[0] = (byte)(input >> 8);
					input_cs.Bytes[1] = (byte)input;
					if (specialCidToUnicodeCMap.TryGet(in input_cs, out var unknown))
					{
						charLength = UnicodeBigEndianEncoding.AppendDecodedSegment(unicodeChars, unknown);
					}
				}
			}

			// With no mapping, pending is cleared and U+FFFD is appended so each code still yields
			// one char.
			if (charLength == 0)
			{
				SetPending(false);
				unicodeChars.Append('\uFFFD');
				charLength = 1;
			}
		}
	}

	/// <summary>
	/// A single shared instance decodes every code to 0 and appends nothing.
	/// </summary>
	private sealed class EmptyFontDecoder : TextDecoder
	{
		public EmptyFontDecoder()
		{
		}

		private static readonly EmptyFontDecoder instance = new();

		public static EmptyFontDecoder GetInstance() => instance;

		public override int DecodeCode(char charCode) => 0;

		public override int DecodeCode(ref ByteSegment unicodeStr) => 0;

		public override void AppendCharacters(int input, ByteSegment unicodeStr, StringBuilder unicodeChars)
		{
		}
	}
}

/*
 * Reads and writes MIME header fields. On the reading side, ReadHeader pulls one header's name and
 * unfolded value from a character reader. ParseParameters then rebuilds a parameterised value: it
 * decodes "=?charset?B|Q?...?=" words through ParseEncodedWord, and it gathers starred parameter
 * segments through DecodeText, ExtractEncoding and DecodePercentEncoding. On the writing side,
 * WriteHeader emits the name and colon, copies pure-ASCII raw content unchanged, and otherwise
 * chooses a writer by header id. Unstructured text goes to WriteBodyText, which splits it with
 * DivideEncodedWord. It then either merges the pieces (TryJoiningEncodedWords) or re-cuts them to
 * full size (CreateMaxSizeEncodedWordList), and writes each through one of three SegmentWriter
 * methods. The current column is carried by reference as lineLength, so callers must pass the
 * running value.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using GemBox.Email.Mime;

internal static class MimeHeaderCodec
{
	private const int CR = 13;
	private const int LF = 10;
	/// <summary>
	/// Column limit used by WriteFoldedLine and, through WriteBodyText, by WriteHeader for
	/// unstructured bodies.
	/// </summary>
	private const int MaxLineLength = 78;

	/// <summary>
	/// Writes one word, plus its separation from previousWord when there is one, and returns the
	/// columns it used; WriteBodyText adds that return value to lineLength.
	/// </summary>
	private delegate int SegmentWriter(string text, bool quotedWordOnly, MimeEncodingState previousWord, MimeEncodingState encodedWord, Stream stream);

	/// <summary>
	/// With multipleChars a whitespace run, including at most one line break, collapses to a single
	/// space; otherwise the whitespace is copied through ReadToken. In both branches a CR that
	/// ReadNewLine does not accept is kept as a literal '\r'.
	/// </summary>
	public static void AppendFoldingSpace(DisposableBase reader, StringBuilder text, bool multipleChars)
	{
		if (multipleChars)
		{
			MimeTokens.SkipWhitespace(reader, false);

			// Only a CR starts the line-break check here; other characters stop the whitespace
			// skip.
			if (reader.GetSecondaryCode() == CR)
			{
				if (!MimeTokens.ReadNewLine(reader))
					text.Append('\r');
				MimeTokens.SkipWhitespace(reader, false);
			}

			text.Append(' ');
		}
		else
		{
			MimeTokens.ReadToken(reader, text, TokenKind.Whitespace, false, false, false);
			if (reader.GetSecondaryCode() == CR)
			{
				if (!MimeTokens.ReadNewLine(reader))
					text.Append('\r');
				MimeTokens.ReadToken(reader, text, TokenKind.Whitespace, false, false, false);
			}
		}
	}

	/// <summary>
	/// Decodes one encoded word from the reader and appends the text to value, using the declared
	/// charset and the B or Q codec. The MemoryStream receives the decoded bytes and is disposed in
	/// the finally block even when decoding throws.
	/// </summary>
	private static void ParseEncodedWord(DisposableBase reader, StringBuilder value, HeaderId headerId)
	{
		var text = new StringBuilder();
		Encoding charset = null;
		TransferEncoder encoding = null;

		// The leading '=' is optional because ParseParameters consumes it before calling here.
		if (reader.GetSecondaryCode() == '=')
			reader.Advance();

		if (reader.GetSecondaryCode() != '?')
			throw new FormatException(SR.InvalidEncodedWord);
		if (!reader.Advance())
			MimeTokens.ThrowEndOfStream();

		MimeTokens.ReadToken(reader, text, TokenKind.EncodedWordParameter, true, true, false);
		charset = EncodingResolver.ResolveEncoding(text.ToString(), true);

		if (reader.GetSecondaryCode() != '?')
			throw new FormatException(SR.InvalidEncodedWord);
		if (!reader.Advance())
			MimeTokens.ThrowEndOfStream();

		// Only B and Q are accepted, in either letter case; any other letter throws
		// FormatException.
		switch (reader.GetSecondaryCode())
		{
			case 'B':
			case 'b':
				encoding = new Base64Encoder(false);
				break;
			case 'Q':
			case 'q':
				encoding = new QuotedPrintableCodec(EncodingMode.EncodedText, false);
				break;
			default:
				throw new FormatException(SR.UnknownTransferEncoding);
		}

		if (!reader.Advance())
			MimeTokens.ThrowEndOfStream();

		if (reader.GetSecondaryCode() != '?')
			throw new FormatException(SR.InvalidEncodedWord);
		if (!reader.Advance())
			MimeTokens.ThrowEndOfStream();

		var ms = new MemoryStream();
		try
		{
			encoding.Encode(reader, ms, SR.InvalidEncodedWordChar);
			var decodedWord = charset.GetString(ms.ToArray());
			// In headers that need quotes, a non-empty decoded word is re-encoded as a phrase
			// token, unless value already ends with '"'.
			if (!string.IsNullOrEmpty(decodedWord) && Headers.NeedsQuotes(headerId) && (value.Length == 0 || value[value.Length - 1] != '"'))
				decodedWord = MimeTokens.EncodeToken(decodedWord, TokenKind.InternationalPhrase, false);
			value.Append(decodedWord);
		}
		finally
		{
			if (ms != null)
				ms.Dispose();
		}
	}

	/// <summary>
	/// Divide encoded word into several shorter encoded words if necessary.
	/// </summary>
	private static EncodedItemCollection DivideEncodedWord(string text, Encoding charset, bool forceTypeToEncodedText, int maxLineLength)
	{
		// Splits the text at spaces and tabs into MimeEncodingState words. A word is stored only
		// when it has length, so a run of separators only moves the next word's offset. For "a
		// b", the second space moves the fresh word's offset to 3, and the list holds 'a' and 'b'.
		var index = 0;
		var encodedWordInfo = new MimeEncodingState(charset);

		var list = new EncodedItemCollection();
		while (index < text.Length)
		{
			if (MimeTokens.IsSpaceOrTab(text[index]))
			{
				if (encodedWordInfo.GetLength() > 0)
				{
					list.Add(encodedWordInfo);
					encodedWordInfo = new MimeEncodingState(charset);
				}
				index++;
				encodedWordInfo.SetOffset(index);
			}
			else
			{
				index += encodedWordInfo.ProcessChar(text, index, forceTypeToEncodedText);
				// A word that is not yet Encoded but has reached maxLineLength is forced to
				// Encoded with Ascii class.
				if (encodedWordInfo.GetEncodingLevel() != EncodingLevel.Encoded && encodedWordInfo.GetTotalLength() >= maxLineLength)
				{
					encodedWordInfo.UpdateState(EncodingLevel.Encoded, CharacterClass.Ascii);
				}
			}
		}
		if (encodedWordInfo.GetLength() > 0)
		{
			list.Add(encodedWordInfo);
		}
		return list;
	}

	/// <summary>
	/// Merges neighbouring words while the merged word, plus the gap between them, still fits on
	/// the current line. The first word and every word that starts a new line are raised to the
	/// list's highest level, so all lines are written the same way. An empty list is left as it is.
	/// </summary>
	private static void TryJoiningEncodedWords(EncodedItemCollection list, int lineLength, int maxLineLength)
	{
		int index = 0;
		if (list.Count == 0)
			return;
		list[0].UpdateState(list.GetMaxKind(), list.GetMaxSize());

		while (index + 1 < list.Count)
		{
			var first = list[index];
			var second = list[index + 1];
			// With lineLength 10, a first word of 20, a gap of 1 and a second word of 30, the sum
			// 61 fits within 78. The second word is merged, and index stays put so the grown word
			// is tested against the next neighbour.
			if (lineLength + first.GetTotalLength() + MimeEncodingState.CalculateGap(first, second) + second.GetEncodedLength() <= maxLineLength)
			{
				first.Append(second);
				list.RemoveAt(index + 1);
			}
			else
			{
				index++;
				// The new line starts at the gap width because the writers emit the gap text right
				// after the CRLF that WriteBodyText writes.
				lineLength = MimeEncodingState.CalculateGap(first, second);
				second.UpdateState(list.GetMaxKind(), list.GetMaxSize());
			}
		}
	}

	/// <summary>
	/// Rebuilds the list from the first word's offset, so leading whitespace is dropped. Every new
	/// word takes the highest level and size read from the old list before Clear. It reads list[0],
	/// so the list must hold at least one word.
	/// </summary>
	private static void CreateMaxSizeEncodedWordList(string text, Encoding charset, EncodedItemCollection list, int fillingWordLength, int maxlength)
	{
		int index = list[0].GetOffset();
		var encodedWord = new MimeEncodingState(charset);
		encodedWord.UpdateState(list.GetMaxKind(), list.GetMaxSize());
		list.Clear();
		while (index < text.Length)
		{
			index += encodedWord.ProcessChar(text, index, false);
			// A word is closed once the column it starts at plus its total length reaches
			// maxlength, and a clone of it continues collecting characters.
			if (fillingWordLength + encodedWord.GetTotalLength() >= maxlength)
			{
				list.Add(encodedWord);
				encodedWord = encodedWord.Clone();
				// Every line after the first counts one column for the space that
				// WriteUnstructuredEncodedWord writes before each following word.
				fillingWordLength = 1;
			}
		}
		if (encodedWord.GetLength() > 0)
		{
			list.Add(encodedWord);
		}
	}

	/// <summary>
	/// Writes the word's characters unchanged. When there is a previous word, the gap characters
	/// just before the word's offset in the source text are written first, so the original
	/// whitespace survives the line break.
	/// </summary>
	private static int WriteFirstEncodedWord(string text, bool quotedWordOnly, MimeEncodingState previousWord, MimeEncodingState encodedWord, Stream stream)
	{
		var previousLength = 0;
		if (previousWord != null)
		{
			previousLength = MimeEncodingState.CalculateGap(previousWord, encodedWord);
		}

		stream.Write(StringUtilities.ToBytesRange(text, encodedWord.GetOffset() - previousLength, encodedWord.GetLength() + previousLength), 0, encodedWord.GetLength() + previousLength);
		return previousLength + encodedWord.GetTotalLength();
	}

	/// <summary>
	/// Writes the gap text, then the word inside double quotes. A backslash is written before each
	/// quoted position, and the character at that position starts the next range.
	/// </summary>
	private static int WriteSecondEncodedWord(string text, bool quotedWordOnly, MimeEncodingState previousWord, MimeEncodingState encodedWord, Stream stream)
	{
		byte[] result;
		int previousLength = 0;

		if (previousWord != null)
		{
			previousLength = MimeEncodingState.CalculateGap(previousWord, encodedWord);
			result = StringUtilities.ToBytesRange(text, encodedWord.GetOffset() - previousLength, previousLength);
			stream.Write(result, 0, result.Length);
		}

		stream.WriteByte((byte)'"');
		var start = encodedWord.GetOffset();
		foreach (var index in encodedWord.GetQuotedPositions())
		{
			result = StringUtilities.ToBytesRange(text, start, index - start);
			stream.Write(result, 0, result.Length);
			stream.WriteByte((byte)'\\');
			start = index;
		}

		result = StringUtilities.ToBytesRange(text, start, encodedWord.GetEncodedLength() - (start - encodedWord.GetOffset()));
		stream.Write(result, 0, result.Length);
		stream.WriteByte((byte)'"');

		return previousLength + encodedWord.GetTotalLength();
	}

	/// <summary>
	/// Writes "=?name?B?...?=" or "=?name?Q?...?=", with the name taken from RandomText.GetBodyName
	/// for the word's encoding. For a 5-byte name and 20 encoded bytes with no previous word, the
	/// result is 3 + 5 + 2 + 20 + 2 = 32.
	/// </summary>
	private static int WriteUnstructuredEncodedWord(string text, bool quotedWordOnly, MimeEncodingState previousWord, MimeEncodingState encodedWord, Stream stream)
	{
		var previousLength = 0;
		if (previousWord != null)
		{
			stream.WriteByte((byte)' ');
			previousLength = 2;
		}

		stream.WriteByte((byte)'=');
		stream.WriteByte((byte)'?');
		var bytes = StringUtilities.ToBytes(RandomText.GetBodyName(encodedWord.GetEncoding()));

		stream.Write(bytes, 0, bytes.Length);
		stream.WriteByte((byte)'?');
		var total = previousLength + 3 + bytes.Length;

		TransferEncoder encoding;
		if (encodedWord.GetTransferEncoding() == TransferEncodingType.Base64)
		{
			stream.WriteByte((byte)'B');
			encoding = new Base64Encoder(false);
		}
		else
		{
			stream.WriteByte((byte)'Q');
			// quotedWordOnly selects the stricter EncodedWord mode of the Q codec; otherwise
			// EncodedText is used.
			encoding = new QuotedPrintableCodec(quotedWordOnly ? EncodingMode.EncodedWord : EncodingMode.EncodedText, false);
		}
		stream.WriteByte((byte)'?');
		total += 2;

		// The word's characters are turned into bytes with the word's own encoding and fed to the
		// codec; the enumerator is disposed in the finally block.
		DisposableBase readerWord = new ListRangeEnumerator(encodedWord.GetEncoding().GetBytes(text.ToCharArray(), encodedWord.GetOffset(), encodedWord.GetLength()));
		try
		{
			total += encoding.EncodeCount(readerWord, stream);
		}
		finally
		{
			((IDisposable)readerWord).Dispose();
		}

		stream.WriteByte((byte)'?');
		stream.WriteByte((byte)'=');
		return total + 2;
	}

	/// <summary>
	/// Reads the name, skips CFWS, requires ':' and then collects the value bytes. Collection stops
	/// at the first line break that is not followed by a space or tab. Folded breaks are kept as
	/// CRLF, and the following whitespace is added by the next append. The bytes are decoded as
	/// UTF-8.
	/// </summary>
	public static Header ReadHeader(DisposableBase reader)
	{
		var headerText = new StringBuilder();
		MimeTokens.ReadToken(reader, headerText, TokenKind.HeaderName, true, true, false);
		MimeTokens.SkipCFWS(reader, true);

		if (reader.GetSecondaryCode() != ':')
			throw new FormatException(SR.InvalidHeaderLine1Char);
		if (!reader.Advance())
			MimeTokens.ThrowEndOfStream();

		var name = headerText.ToString();
		var id = Headers.GetId(name);
		var bytes = new List<byte>(256);

		do
		{
			var c = reader.GetSecondaryCode();

			if (c == CR || c == LF)
			{
				if (!MimeTokens.ReadNewLine(reader))
				{
					bytes.Add(CR);
				}
				else if (MimeTokens.IsSpaceOrTab(reader.GetSecondaryCode()))
				{
					bytes.AddRange(MimeTokens.crlf);
				}
				else
				{
					break;
				}
			}

			bytes.Add((byte)reader.GetSecondaryCode());
		}
		while (reader.Advance());

		return new Header(id, name, Encoding.UTF8.GetString(bytes.ToArray()));
	}

	/// <summary>
	/// Throws ArgumentException for a null or empty name, and FormatException, naming the whole
	/// token, at the first character IsFieldName rejects.
	/// </summary>
	public static void ValidateHeaderName(string token)
	{
		if (string.IsNullOrEmpty(token))
			throw new ArgumentException(SR.TokenEmpty, StringPool.GetString(-1530345802));

		var tmp = token;
		for (int i = 0; i < tmp.Length; i++)
		{
			if (!MimeTokens.IsFieldName(tmp[i]))
				throw new FormatException(SR.InvalidTokenCharacter + token + SR.InvalidTokenCharacter2);
		}
	}

	/// <summary>
	/// Splits a "charset'language'value" parameter, leaving only the value in charsetLine. For
	/// "utf-8'en'a%20b" the name is "utf-8" and charsetLine becomes "a%20b". For "''abc" the name
	/// is empty, so "abc" remains and UTF-8 is returned. UTF-8 is also the fallback when the name
	/// cannot be resolved.
	/// </summary>
	public static Encoding ExtractEncoding(ref string charsetLine)
	{
		//Some mailers enclose the whole charset parameter in quotes. Remove them. 
		//http://tools.ietf.org/html/rfc2183#page-7
		if (charsetLine.StartsWith("\"") && charsetLine.EndsWith("\"") && charsetLine.Length > 2)
			charsetLine = charsetLine.Substring(1, (charsetLine.Length - 2));

		string charsetName = null;

		int index = charsetLine.IndexOf('\'');
		if (index >= 0)
		{
			charsetName = charsetLine.Substring(0, index);
			if (charsetName.StartsWith("\""))
				charsetName = charsetName.Substring(1);

			charsetLine = charsetLine.Substring(index + 1);
		}

		index = charsetLine.IndexOf('\'');
		if (index >= 0)
			charsetLine = charsetLine.Substring(index + 1);

		if (!string.IsNullOrEmpty(charsetName))
		{
			try
			{
				return EncodingResolver.ResolveEncoding(charsetName, true);
			}
			catch
			{
				;
			}
		}

		return Encoding.UTF8;
	}

	/// <summary>
	/// Consecutive %XX escapes are buffered and decoded together, so multi-byte sequences stay
	/// whole. With UTF-8, "%C3%A9x" gives "é" followed by "x". An escape with invalid hex digits
	/// throws from Convert.ToByte.
	/// </summary>
	public static string DecodePercentEncoding(string text, Encoding charset)
	{
		var result = new StringBuilder();
		var bytes = new List<byte>();

		for (int index = 0; index < text.Length; index++)
		{
			if (text[index] == '%')
			{
				// A '%' with fewer than two following characters empties the whole result: for
				// "%4" the length 2 is not above index + 2.
				if (text.Length <= index + 2)
					return string.Empty;

				bytes.Add(Convert.ToByte(text.Substring(index + 1, 2), 16));
				index += 2;
			}
			else
			{
				if (bytes.Count > 0)
				{
					result.Append(charset.GetString(bytes.ToArray()));
					bytes.Clear();
				}
				result.Append(text[index]);
			}
		}

		if (bytes.Count > 0)
			result.Append(charset.GetString(bytes.ToArray()));

		return result.ToString();
	}

	/// <summary>
	/// For extended values the charset is extracted only while none is known. Because charset is
	/// passed by reference, continuation segments reuse the charset of the first segment. The
	/// decode flag carries across calls whether a quote is still open.
	/// </summary>
	private static string DecodeText(string text, bool extended, bool multipleChars, ref Encoding charset, ref bool decode)
	{
		if (extended && text.Length > 0)
		{
			if (charset == null)
				charset = ExtractEncoding(ref text);
			text = DecodePercentEncoding(text, charset).ToString();
		}

		if (multipleChars)
		{
			int quoteCount = text.Count(c => c == '\"');

			if (decode)
				quoteCount += 1;

			// With decode false, "\"abc" has one quote, so decode becomes true; a following
			// "def\";" brings the count to 2 and clears it.
			decode = quoteCount % 2 == 1;

			text = text.Trim('\"', ';');
		}

		return text;
	}

	/// <summary>
	/// Walks the raw header content character by character and returns the rebuilt parameter text.
	/// Plain text gathers in buffer and is flushed at whitespace. Decoded encoded words go straight
	/// to output. Segments of starred parameters are gathered in wordBuilder and emitted once, in
	/// quotes, when the parameter name changes or the input ends.
	/// </summary>
	public static string ParseParameters(Header header)
	{
		// Output position just after the last decoded encoded word, or -1 once any other character
		// is read; a following encoded word uses it to delete the whitespace between them.
		int separatorIndex = -1;
		var output = new StringBuilder();
		var buffer = new StringBuilder();
		var wordBuilder = new StringBuilder();
		// True when the latest parameter name contained '*', so its value is a segment to be
		// gathered in wordBuilder.
		var lastTokenHasQuotes = false;
		// True right after a parameter name is read, and false once that parameter's value has
		// ended.
		var lastToken = false;
		var insideQuotes = false;
		var hasOpenQuote = false;

		string token = null;
		string lastPart = null;
		bool forceEncodeExtension = false, forceEncodeQuotes = false;
		Encoding charset = null;

		using (var reader = new StringCharReader(header.GetRawContent()))
		{
			MimeTokens.SkipWhitespace(reader, false);

			while (reader.GetSecondaryCode() != -1)
			{
				switch (reader.GetSecondaryCode())
				{
					case '"':
						// A quote inside a starred value closes insideQuotes and is dropped;
						// elsewhere it is kept in buffer.
						if (lastTokenHasQuotes)
						{
							insideQuotes = false;
						}
						else
						{
							buffer.Append((char)reader.GetSecondaryCode());
							separatorIndex = -1;
						}
						reader.ReadByte();
						break;

					case '=':
						if (insideQuotes)
						{
							buffer.Append((char)reader.GetSecondaryCode());
							reader.ReadByte();
							separatorIndex = -1;
						}
						else if (reader.ReadByte() && reader.GetSecondaryCode() == '?')
						{
							// We are reading an encoded word.

							// If some encoded words come right after one another, don't 
							// separate them with the spaces that divide them in the header.

							if (separatorIndex >= 0)
								output.Remove(separatorIndex, output.Length - separatorIndex);

							ParseEncodedWord(reader, buffer, header.Id);
							output.Append(buffer);
							separatorIndex = output.Length;
							buffer = new StringBuilder();
						}
						else
						{
							// For "filename*0*=", the name ends with '*', which is trimmed to
							// "filename*0". The '*' at index 8 then cuts it to "filename" and
							// marks a new starred parameter.
							token = buffer.ToString();

							// Note that wildcard char (*) has special meaning in the extended parameters.
							// It can be placed at the end of the token name and/or in the middle of the token.
							// It is possible that an extended parameter (unlike others) will show up multiple 
							// times in the values of one header. ex. [filename*0*=ISO8859-1''it%27s%20a%20f] 
							forceEncodeExtension = token.EndsWith("*", StringComparison.Ordinal) && !lastToken;
							if (token.Length > 0 && forceEncodeExtension)
								token = token.Substring(0, token.Length - 1);
							var asteriskIndex = token.IndexOf('*');
							var newToken = asteriskIndex > -1 && !lastToken;
							if (token.Length > 0 && asteriskIndex > -1 && !lastToken)
								token = token.Substring(0, asteriskIndex);

							if (lastTokenHasQuotes)
							{
								// A different name after starred segments flushes the gathered
								// words, adds ';' and folding space, and resets charset so the
								// next parameter reads its own.
								if (lastPart != token && !String.IsNullOrEmpty(lastPart))
								{
									// Append the collected words to the output.
									output.Append(wordBuilder);

									// Reset the collected words.
									wordBuilder = new StringBuilder();
									if (output[output.Length - 1] != ';')
										output.Append(';');
									AppendFoldingSpace(reader, output, header.NeedsFoldingWhitespace());

									charset = null;
									if (newToken)
									{
										buffer = new StringBuilder();
										buffer.Append(token);
									}
									buffer.Append('=');
									separatorIndex = -1;
								}
								else if (lastPart == token)
									buffer = new StringBuilder();
								separatorIndex = -1;
							}
							else
							{
								if (newToken || forceEncodeExtension)
								{
									// This will happen in two simmilar cases:
									// `filename*0*=` and `filename*0="text";`.
									// In both cases we have an extended parameter with multiple chars.
									// In one case the value is in quotes, in other it is not.

									buffer = new StringBuilder();
									buffer.Append(token);
								}

								buffer.Append('=');
								separatorIndex = -1;
							}

							lastTokenHasQuotes = newToken;
							lastPart = token;
							lastToken = true;
							// An opening quote right after a starred name is consumed, and
							// insideQuotes keeps spaces and '=' literal until the closing quote.
							if (lastTokenHasQuotes && reader.GetSecondaryCode() == '\"')
							{
								insideQuotes = true;
								reader.ReadByte();
							}

							if (buffer.Length > 0)
							{
								output.Append(buffer);
								buffer = new StringBuilder();
							}
						}
						break;

					case ' ':
					case '\t':
					case '\r':
						if (insideQuotes)
						{
							buffer.Append((char)reader.GetSecondaryCode());
							reader.ReadByte();
							separatorIndex = -1;
							continue;
						}

						token = DecodeText(buffer.ToString(), forceEncodeExtension, lastTokenHasQuotes, ref charset, ref hasOpenQuote);
						if (lastTokenHasQuotes)
						{
							forceEncodeQuotes = true;

							if (token != " " && token != "\t")
								wordBuilder.Append(token);

							// A starred value ends at a CR or at a trailing ';', but only while no
							// quote is open.
							if ((reader.GetSecondaryCode() == CR && !hasOpenQuote) || (buffer.Length > 0 && buffer[buffer.Length - 1] == ';' && !hasOpenQuote))
							{
								if (token.Length == 1 && wordBuilder.Length == 0)
								{
									output.Append(token);
									AppendFoldingSpace(reader, output, header.NeedsFoldingWhitespace());
								}

								lastToken = false;
							}
							else if (reader.GetSecondaryCode() != CR && lastToken)
							{
								wordBuilder.Append((char)reader.GetSecondaryCode());
							}

							buffer = new StringBuilder();

							// Read in NewLine or any other characters that will divide encoded words.
							reader.ReadByte();
							continue;
						}
						else
						{
							if (token.Length > 0)
								output.Append(token);

							// Skip FWS and read the next token.
							AppendFoldingSpace(reader, output, header.NeedsFoldingWhitespace());
							buffer = new StringBuilder();

							lastToken = false;
						}
						break;

					default:
						buffer.Append((char)reader.GetSecondaryCode());
						reader.ReadByte();
						separatorIndex = -1;
						break;
				}
			}

			// When any starred segment was seen, the gathered words are wrapped in quotes. If
			// plain text remains after them, the quote and ';' are closed before that text.
			var canQuote = forceEncodeQuotes;

			if (wordBuilder.Length > 0)
			{
				if (canQuote)
					output.Append('"');
				output.Append(wordBuilder);

				if (buffer.Length > 0 && !lastToken)
				{
					if (output[output.Length - 1] != ';')
					{
						if (forceEncodeQuotes)
							output.Append('"');
						output.Append(';');
						canQuote = false;
					}
					AppendFoldingSpace(reader, output, header.NeedsFoldingWhitespace());
				}
			}
			else if (canQuote)
				output.Append('"');

			// Decode the text that wasn't decoded during encoded word reading.
			output.Append(DecodeText(buffer.ToString(), forceEncodeExtension, lastTokenHasQuotes, ref charset, ref hasOpenQuote));

			if (canQuote)
				output.Append('"');

			return output.ToString();
		}
	}

	/// <summary>
	/// Breaks the line before the text, never inside it. With lineLength 70 and 10 bytes, 80
	/// exceeds 78, so CRLF is written and lineLength becomes 10.
	/// </summary>
	public static void WriteFoldedLine(string text, Stream stream, ref int lineLength)
	{
		var bytes = StringUtilities.ToBytes(text);
		if (lineLength + bytes.Length > MaxLineLength)
		{
			stream.Write(MimeTokens.crlf, 0, 2);
			lineLength = 0;
		}
		stream.Write(bytes, 0, bytes.Length);
		lineLength += bytes.Length;
	}

	public static void WriteBodyText(string text, Stream stream, Encoding textEncoding, bool specialChars, ref int lineLength, int maxLineLength)
	{
		var list = DivideEncodedWord(text, textEncoding, specialChars, maxLineLength);
		SegmentWriter func;

		// Plain and Quoted words are merged and then written raw or quoted; any higher level
		// re-cuts the text into full-size encoded words.
		switch (list.GetMaxKind())
		{
			case EncodingLevel.Plain:
				TryJoiningEncodedWords(list, lineLength, maxLineLength);
				func = WriteFirstEncodedWord;
				break;
			case EncodingLevel.Quoted:
				TryJoiningEncodedWords(list, lineLength, maxLineLength);
				func = WriteSecondEncodedWord;

				break;
			default:
				CreateMaxSizeEncodedWordList(text, textEncoding, list, lineLength, maxLineLength);
				func = WriteUnstructuredEncodedWord;
				break;
		}

		MimeEncodingState previousWord = null;
		foreach (MimeEncodingState word in list)
		{
			// Words after the first start on a new line, and the chosen writer emits their gap or
			// space after the CRLF.
			if (previousWord != null)
			{
				stream.Write(MimeTokens.crlf, 0, 2);
				lineLength = 0;
			}

			lineLength += func(text, specialChars, previousWord, word, stream);
			previousWord = word;
		}
	}

	public static void WriteHeader(Header header, Stream stream)
	{
		var name = StringUtilities.ToBytes(header.Name);
		// The column starts after the name and its colon.
		int lineLength = name.Length + 1;
		stream.Write(name, 0, name.Length);
		stream.WriteByte((byte)':');

		// Raw content made only of ASCII characters, including an empty one, is copied unchanged;
		// other content is written from Body.
		if (header.GetRawContent() != null && header.GetRawContent().All(c => c < 128))
		{
			var content = StringUtilities.ToBytes(header.GetRawContent());
			stream.Write(content, 0, content.Length);
		}
		else if (header.Body != null)
		{
			switch (header.Id)
			{
				case HeaderId.From:
				case HeaderId.Sender:
				case HeaderId.To:
				case HeaderId.Cc:
				case HeaderId.Bcc:
				case HeaderId.ResentFrom:
				case HeaderId.ResentSender:
				case HeaderId.ResentTo:
				case HeaderId.ResentCc:
				case HeaderId.ResentBcc:
				case HeaderId.ReplyTo:
					AddressParser.WriteFoldedAddresses(header, stream, lineLength);
					break;
				case HeaderId.Version:
				case HeaderId.MessageId:
				case HeaderId.ResentMessageId:
				case HeaderId.InReplyTo:
				case HeaderId.References:
				case HeaderId.Keywords:
				case HeaderId.ReturnPath:
				case HeaderId.Received:
				case HeaderId.ContentType:
				case HeaderId.ContentDisposition:
				case HeaderId.ContentTransferEncoding:
				case HeaderId.ContentId:
					MimeHeaderSerializer.WriteHeaderValue(header.GetContent(), stream, lineLength);
					break;
				case HeaderId.Date:
				case HeaderId.ResentDate:
					// Date headers are written after one space without folding.
					stream.WriteByte((byte)' ');
					var body = StringUtilities.ToBytes(header.Body);
					stream.Write(body, 0, body.Length);
					break;

				default:
					stream.WriteByte((byte)' ');
					lineLength += 1;
					WriteBodyText(header.Body, stream, header.BodyCharset, false, ref lineLength, MaxLineLength);
					break;
			}
		}

		stream.Write(MimeTokens.crlf, 0, 2);
	}

	/// <summary>
	/// Advances past the rest of a header, including folded continuation lines. It stops after a
	/// line break that is not followed by a space or tab, or at the end of input.
	/// </summary>
	public static void SkipFolding(DisposableBase reader)
	{
		while (true)
		{
			if (MimeTokens.ReadNewLine(reader))
			{
				if (!MimeTokens.IsSpaceOrTab(reader.GetSecondaryCode()))
					break;
			}

			if (!reader.Advance())
				break;
		}
	}
}

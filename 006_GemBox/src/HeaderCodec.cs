/*
 * Parses and writes mail header fields. On the read side, ReadHeaderField collects one field's
 * name and unfolded raw value from a character reader. FormatParameters walks a raw value to join
 * sectioned parameters, decode percent escapes through ReadCharset and DecodePercentEscapes, and
 * decode encoded words through DecodeEncodedWord. On the write side, WriteHeader dispatches by
 * field kind and sends unstructured non-ASCII values to WriteParameter, which splits text into
 * MimeEncoder words, folds them to a line limit and emits each word with one of three
 * SegmentWriter methods. Reader code here treats GetEndIndex as the current character code (-1 at
 * end) and CanRelease as the step to the next character, handling a false result as end of input.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

internal static class HeaderCodec
{
    /// <summary>
    /// Consumes whitespace and at most one line break at the reader's position and appends its
    /// replacement to buffer. With folding on, the whole run collapses to a single space. With
    /// folding off, the whitespace is copied as is and only the break itself is dropped.
    /// </summary>
    public static void WriteFoldingWhitespace(DisposableResource reader, StringBuilder buffer, bool folding)
    {
        if (folding)
        {
            HeaderCodec2.SkipWhitespace(reader, false);
            // 13 is CR. When ReadCrLf reports no complete CRLF, the lone CR is kept as a literal
            // '\r' instead of being lost.
            if (reader.GetEndIndex() == 13)
            {
                if (!HeaderCodec2.ReadCrLf(reader))
                    buffer.Append('\r');

                HeaderCodec2.SkipWhitespace(reader, false);
            }

            buffer.Append(' ');
        }
        else
        {
            HeaderCodec2.ReadHeaderToken(reader, buffer, TokenKind.Whitespace, false, false, false);

            // No line break follows the copied whitespace, so nothing more belongs to this run.
            if (reader.GetEndIndex() != 13)
                return;

            if (!HeaderCodec2.ReadCrLf(reader))
                buffer.Append('\r');

            HeaderCodec2.ReadHeaderToken(reader, buffer, TokenKind.Whitespace, false, false, false);
        }
    }

    /// <summary>
    /// Reads one encoded word of the form =?charset?Q|B?payload?= from the reader and appends its
    /// decoded text to buffer. Each delimiter is checked in turn, and a wrong character raises
    /// FormatException.
    /// </summary>
    private static void DecodeEncodedWord(DisposableResource reader, StringBuilder buffer, MailHeaderField field)
    {
        int encodingChar;

        StringBuilder charsetName = new StringBuilder();
        Encoding encoding = null;
        ContentEncoder decoder;
        decoder = null;

        // Callers may already have consumed the leading '=' (61), so it is skipped only if it is
        // still current; the '?' (63) after it is required.
        if (reader.GetEndIndex() == 61)
            reader.CanRelease();

        if (reader.GetEndIndex() != 63)
            throw new FormatException(ResourceStrings.GetString(-1865059646));

        if (!reader.CanRelease())
            HeaderCodec2.ThrowEndOfStream();

        HeaderCodec2.ReadHeaderToken(reader, charsetName, TokenKind.EncodedWordParameter, true, true, false);
        // The charset token is read up to the next delimiter and resolved right away, so the
        // payload can be turned into text once its bytes are decoded.
        encoding = EncodingResolver.GetEncodingOrFallback(charsetName.ToString(), true);

        if (reader.GetEndIndex() != 63)
            throw new FormatException(ResourceStrings.GetString(-1865059646));

        if (!reader.CanRelease())
            HeaderCodec2.ThrowEndOfStream();

        encodingChar = reader.GetEndIndex();
        // The transfer letter is matched case-insensitively: 81/113 are 'Q'/'q' for
        // quoted-printable and 66/98 are 'B'/'b' for base64.
        switch (encodingChar)
        {
            case 81:
            case 113:
                decoder = new QuotedPrintableEncoder(EncodingKind.EncodedText, false);
                break;

            case 66:
            case 98:
                decoder = new Base64Encoder(false);
                break;

            default:
                throw new FormatException(ResourceStrings.GetString(-1865060078));
        }

        if (!reader.CanRelease())
            HeaderCodec2.ThrowEndOfStream();

        if (reader.GetEndIndex() != 63)
            throw new FormatException(ResourceStrings.GetString(-1865059646));

        if (!reader.CanRelease())
            HeaderCodec2.ThrowEndOfStream();

        using (MemoryStream stream = new MemoryStream())
        {
            // The decoder reads payload characters from the reader until the given terminator and
            // writes the raw bytes into stream. Those bytes are then decoded with the word's own
            // charset.
            decoder.Encode(reader, stream, ResourceStrings.GetString(-1865059976));

            string text = encoding.GetString(stream.ToArray());

            if (!string.IsNullOrEmpty(text) && MailHeaderRegistry.IsSecondRange(field))
            {
                // For fields in MailHeaderRegistry's second range, decoded text is passed through
                // EncodeToken as a phrase, unless the buffer already ends in '"'.
                if (buffer.Length == 0 || buffer[buffer.Length - 1] != '"')
                    text = HeaderCodec2.EncodeToken(text, TokenKind.InternationalPhrase, false);
            }
            buffer.Append(text);
        }
    }

    /// <summary>
    /// Splits text at whitespace into MimeEncoder words; runs of whitespace produce no empty words.
    /// Each word records its start offset and the state that EncodeCharacter picks for it. Empty
    /// text gives an empty collection.
    /// </summary>
    private static RecordCollection SplitWords(string text, Encoding encoding, bool forceEncode, int maxLength)
    {
        int index = 0;
        MimeEncoder word = new MimeEncoder(encoding);
        RecordCollection words = new RecordCollection();

        while (index < text.Length)
        {
            if (HeaderCodec2.IsWspChar(text[index]))
            {
                if (word.GetLength() > 0)
                {
                    words.Add(word);
                    word = new MimeEncoder(encoding);
                }

                index++;
                // The next word starts after the whitespace. The whitespace between words is later
                // rebuilt from text through GetGap.
                word.SetStartOffset(index);
            }
            else
            {
                // EncodeCharacter returns how many characters it consumed, so index moves by that
                // count, not always by one.
                index += word.EncodeCharacter(text, index, forceEncode);

                if (word.GetEncodingState() != FragmentKind.Encoded && word.GetTotalLength() >= maxLength)
                    word.SetState(FragmentKind.Encoded, CharacterSet.Ascii);
            }
        }

        if (word.GetLength() > 0)
            words.Add(word);

        return words;
    }

    /// <summary>
    /// Joins neighbouring words while they fit on the current line, so each remaining entry becomes
    /// one output line. Needs at least one word, because words[0] is read at once.
    /// </summary>
    private static void FoldWords(RecordCollection words, int firstLineLength, int maxLength)
    {
        int index = 0;
        // Each line's first word takes the collection's widest kind and length, so all lines are
        // written alike.
        words[0].SetState(words.GetMaxVersion(), words.GetMaxLength());

        while (index + 1 < words.Count)
        {
            MimeEncoder current = words[index];
            MimeEncoder next = words[index + 1];

            // Example: line already at 10, current 30, gap 1, next 40 gives 81. That is over 78,
            // so a new line starts.
            if (firstLineLength + current.GetTotalLength() + MimeEncoder.GetGap(current, next) + next.GetEncodedLength() <= maxLength)
            {
                current.Append(next);
                words.RemoveAt(index + 1);
            }
            else
            {
                index++;
                // The new line begins with the gap's whitespace, so its length starts at the gap,
                // not at 0.
                firstLineLength = MimeEncoder.GetGap(current, next);

                next.SetState(words.GetMaxVersion(), words.GetMaxLength());
            }
        }
    }

    /// <summary>
    /// Ignores the whole-word split and re-cuts text from the first word's start, character by
    /// character, into pieces that each end the line once the limit is reached. This is used when
    /// words must be encoded.
    /// </summary>
    private static void ForceFold(string text, Encoding encoding, RecordCollection words, int firstLineLength, int maxLength)
    {
        int index = words[0].GetStartOffset();
        MimeEncoder word = new MimeEncoder(encoding);

        word.SetState(words.GetMaxVersion(), words.GetMaxLength());
        words.Clear();

        while (index < text.Length)
        {
            index += word.EncodeCharacter(text, index, false);

            if (firstLineLength + word.GetTotalLength() >= maxLength)
            {
                words.Add(word);
                word = word.Fork();
                // After the first piece, each line starts with the single space that
                // WriteEncodedWord writes before a following word.
                firstLineLength = 1;
            }
        }

        if (word.GetLength() > 0)
            words.Add(word);
    }

    /// <summary>
    /// Copies the word from text together with the whitespace before it, taken from text just ahead
    /// of the word's start offset. The return value is what the caller adds to the line length.
    /// </summary>
    private static int WritePlainWord(string text, bool forceEncode, MimeEncoder previous, MimeEncoder word, Stream stream)
    {
        int gap = 0;
        if (previous != null)
            gap = MimeEncoder.GetGap(previous, word);
        stream.Write(StringJoiner2.GetBytes(text, word.GetStartOffset() - gap, word.GetLength() + gap), 0, word.GetLength() + gap);
        return gap + word.GetTotalLength();
    }

    /// <summary>
    /// Writes the gap, then the word in double quotes (34), putting a backslash (92) before each
    /// index that GetQuoteIndices reports.
    /// </summary>
    private static int WriteQuotedWord(string text, bool forceEncode, MimeEncoder previous, MimeEncoder word, Stream stream)
    {
        byte[] bytes;
        int position;
        int gap = 0;
        if (previous != null)
        {
            gap = MimeEncoder.GetGap(previous, word);
            bytes = StringJoiner2.GetBytes(text, word.GetStartOffset() - gap, gap);
            stream.Write(bytes, 0, bytes.Length);
        }
        position = word.GetStartOffset();
        stream.WriteByte((byte)34);
        foreach (int quoteIndex in word.GetQuoteIndices())
        {
            bytes = StringJoiner2.GetBytes(text, position, quoteIndex - position);
            stream.Write(bytes, 0, bytes.Length);
            stream.WriteByte((byte)92);
            // position is set to the quote itself, so the quote character is written after its
            // backslash in the next chunk.
            position = quoteIndex;
        }
        // The rest of the word runs from the last escape point to the word's end (start offset
        // plus encoded length).
        bytes = StringJoiner2.GetBytes(text, position, word.GetEncodedLength() - (position - word.GetStartOffset()));
        stream.Write(bytes, 0, bytes.Length);
        stream.WriteByte((byte)34);
        return gap + word.GetTotalLength();
    }

    /// <summary>
    /// Writes one encoded word, =?charset?B?...?= or =?charset?Q?...?=, and returns the count that
    /// the caller adds to the line length. The word's characters are encoded with its own Encoding
    /// before transfer encoding.
    /// </summary>
    private static int WriteEncodedWord(string text, bool forceEncode, MimeEncoder previous, MimeEncoder word, Stream stream)
    {
        int length = 0;

        if (previous != null)
        {
            // A following word is separated by one space; this write stands in for the gap that
            // the other writers copy from text.
            stream.WriteByte((byte)32);
            length = 2;
        }

        stream.WriteByte((byte)61);
        stream.WriteByte((byte)63);
        byte[] charset = StringJoiner2.GetBytes(PasswordGenerator.GetEncodingName(word.GetEncoding()));
        stream.Write(charset, 0, charset.Length);
        stream.WriteByte((byte)63);
        length += 3 + charset.Length;

        ContentEncoder encoder;
        if (word.GetTransferEncoding() == ContentTransferEncoding.Base64)
        {
            stream.WriteByte((byte)66);
            encoder = new Base64Encoder(false);
        }
        else
        {
            stream.WriteByte((byte)81);
            // With forceEncode, the Q encoder uses phrase rules instead of text rules.
            encoder = new QuotedPrintableEncoder(forceEncode ? EncodingKind.EncodedPhrase : EncodingKind.EncodedText, false);
        }

        stream.WriteByte((byte)63);
        length += 2;

        using (DisposableResource source = new ByteListEnumerator((IList<byte>)word.GetEncoding().GetBytes(text.ToCharArray(), word.GetStartOffset(), word.GetLength())))
        {
            // encoder.Decode writes the transfer-encoded bytes and returns how many it wrote, so
            // the length covers the payload.
            length += encoder.Decode(source, stream);
        }

        stream.WriteByte((byte)63);
        stream.WriteByte((byte)61);
        return length + 2;
    }

    /// <summary>
    /// Reads one header field: the name up to ':' (58), then the value over folded lines until a
    /// line break that is not followed by whitespace. The value keeps its inner CRLFs and is
    /// decoded from the collected bytes as UTF-8.
    /// </summary>
    public static AddressHeader ReadHeaderField(DisposableResource reader)
    {
        StringBuilder nameBuilder = new StringBuilder();
        HeaderCodec2.ReadHeaderToken(reader, nameBuilder, TokenKind.HeaderName, true, true, false);
        HeaderCodec2.SkipCfws(reader, true);

        if (reader.GetEndIndex() != 58)
            throw new FormatException(ResourceStrings.GetString(-1865059985));

        if (!reader.CanRelease())
            HeaderCodec2.ThrowEndOfStream();

        string name = nameBuilder.ToString();
        MailHeaderField field = MailHeaderRegistry.FindHeaderByName(name);

        var value = new List<byte>(256);

        do
        {
            // CR (13) or LF (10) ends the field only when a full CRLF is read and the next
            // character is not space or tab. A folded line keeps its CRLF in the value.
            if (reader.GetEndIndex() == 13 || reader.GetEndIndex() == 10)
            {
                if (!HeaderCodec2.ReadCrLf(reader))
                {
                    value.Add((byte)13);
                }
                else
                {
                    if (!HeaderCodec2.IsWspChar(reader.GetEndIndex()))
                        break;

                    // The whitespace that opens the folded line is added by the statement below.
                    value.AddRange(HeaderCodec2.CrLf);
                }
            }
            value.Add((byte)reader.GetEndIndex());
        }
        while (reader.CanRelease());

        return new AddressHeader(field, name, Encoding.UTF8.GetString(value.ToArray()));
    }

    /// <summary>
    /// Rejects a null or empty name with ArgumentException, and any character that fails
    /// IsFieldNameChar with a FormatException that includes the name.
    /// </summary>
    public static void ValidateFieldName(string name)
    {
        if (string.IsNullOrEmpty(name))
            throw new ArgumentException(ResourceStrings.GetString(-1865060022), ResourceStrings.GetString(-1865059937));
        string text = name;
        for (int index = 0; index < text.Length; index++)
        {
            char ch = text[index];
            if (!HeaderCodec2.IsFieldNameChar(ch))
                throw new FormatException(ResourceStrings.GetString(-1865059964) + name + ResourceStrings.GetString(-1865273226));
        }
    }

    /// <summary>
    /// Splits a value of the form charset'language'text. It removes both leading parts from value
    /// in place and returns the charset's Encoding, or UTF-8 when no charset is given or it cannot
    /// be resolved. Example: utf-8'en'caf%C3%A9 leaves value as caf%C3%A9 and returns UTF-8.
    /// </summary>
    public static Encoding ReadCharset(ref string value)
    {
        // Outer quotes are removed only when something lies between them; "" and a lone '"' stay
        // as they are.
        if (StringExtensions.StartsWithChar(value, '"') && StringExtensions.EndsWithChar(value, '"') && value.Length > 2)
            value = value.Substring(1, value.Length - 1 - 1);

        string charset = null;
        int separator = value.IndexOf('\'');
        if (separator >= 0)
        {
            charset = value.Substring(0, separator);
            if (StringExtensions.StartsWithChar(charset, '"'))
                charset = charset.Substring(1);
            value = value.Substring(separator + 1);
        }
        // A second apostrophe closes the language part, which is dropped.
        separator = value.IndexOf('\'');
        if (separator >= 0)
            value = value.Substring(separator + 1);

        if (!(string.IsNullOrEmpty(charset)))
        {
            // Any failure to resolve the charset is swallowed, so a bad name falls back to UTF-8
            // below.
            try { return EncodingResolver.GetEncodingOrFallback(charset, true); } catch { }
        }

        return Encoding.UTF8;
    }

    /// <summary>
    /// Turns %XX escapes into bytes and decodes each run of consecutive escapes in one call, so a
    /// multi-byte character split over escapes stays whole. Example: caf%C3%A9 with UTF-8 gives
    /// café.
    /// </summary>
    public static string DecodePercentEscapes(string text, Encoding encoding)
    {
        var result = new StringBuilder();
        List<byte> pending = new List<byte>();

        for (int index = 0; index < text.Length; index++)
        {
            if (text[index] == '%')
            {
                // An escape cut short, such as a trailing "%4", makes the whole result empty.
                // Non-hex digits make Convert.ToByte throw.
                if (text.Length < index + 3)
                    return string.Empty;

                pending.Add(Convert.ToByte($"{text[index + 1]}{text[index + 2]}", 16));

                index = index + 2;
            }
            else
            {
                if (pending.Count > 0)
                {
                    result.Append(encoding.GetString(pending.ToArray()));
                    pending.Clear();
                }
                result.Append(text[index]);
            }
        }
        if (pending.Count > 0)
        {
            result.Append(encoding.GetString(pending.ToArray()));
        }

        return result.ToString();
    }

    /// <summary>
    /// Prepares one parameter value segment. Extended segments are percent-decoded, and a charset
    /// prefix is read only while charset is still null, so later sections reuse the first section's
    /// charset. For sections, quote parity is carried across segments in openQuote.
    /// </summary>
    private static string PreprocessValue(string value, bool percentEncoded, bool countQuotes, ref Encoding charset, ref bool openQuote)
    {
        if (percentEncoded && value.Length > 0)
        {
            if (charset == null)
                charset = HeaderCodec.ReadCharset(ref value);

            value = HeaderCodec.DecodePercentEscapes(value, charset).ToString();
        }

        if (countQuotes)
        {
            int quotes = value.Count(ch => ch == '"');
            if (openQuote)
                quotes++;
            // Example: openQuote false and segment "abc gives one quote, so a quote is left open.
            // A following def"; adds one more, making two, so openQuote is cleared.
            openQuote = quotes % 2 == 1;
            value = value.Trim(new char[] { '"', ';' });
        }

        return value;
    }

    /// <summary>
    /// Rebuilds a header value from its raw text. It joins parameters split into name*0, name*1
    /// sections into one value, decodes percent-encoded extended values and encoded words, and
    /// normalizes whitespace according to the header's folding flag. token holds the current
    /// characters, continuation holds the joined value of the open sectioned parameter, and
    /// lastEncodedEnd marks where the last decoded word ended in result.
    /// </summary>
    public static string FormatParameters(AddressHeader header)
    {
        StringBuilder token = new StringBuilder();
        StringBuilder result = new StringBuilder();
        StringBuilder continuation = new StringBuilder();
        string name;
        string value;
        string previousName = null;
        int ch;
        int starIndex;
        int lastEncodedEnd = -1;
        bool inValue = false;
        bool isContinuation = false;
        bool isExtended = false;
        bool pendingQuote = false;
        bool inQuotedValue = false;
        bool hasSection;
        bool openQuote = false;
        bool closeQuote;
        Encoding charset = null;

        using (StringCharReader reader = new StringCharReader(header.GetRawValue()))
        {
            HeaderCodec2.SkipWhitespace(reader, false);
            while (true)
            {
                ch = reader.GetEndIndex();
                switch (ch)
                {
                    case -1:
                        // At end of input, any open sectioned value is flushed with its quotes,
                        // then the last token is processed and appended.
                        closeQuote = pendingQuote;
                        if (continuation.Length > 0)
                        {
                            if (pendingQuote)
                                result.Append('"');
                            result.Append(continuation);
                            if (token.Length > 0 && !inValue)
                            {
                                if (result[result.Length - 1] != ';')
                                {
                                    if (pendingQuote)
                                        result.Append('"');
                                    result.Append(';');
                                    closeQuote = false;
                                }
                                HeaderCodec.WriteFoldingWhitespace(reader, result, header.IsFolding());
                            }
                        }
                        else if (pendingQuote)
                        {
                            result.Append('"');
                        }
                        result.Append(HeaderCodec.PreprocessValue(token.ToString(), isExtended, isContinuation, ref charset, ref openQuote));
                        if (closeQuote)
                            result.Append('"');
                        return result.ToString();

                    case 9:
                    case 13:
                    case 32:
                        // Inside a quoted section value, whitespace is part of the value. Unlike
                        // other whitespace it does not clear lastEncodedEnd.
                        if (inQuotedValue)
                        {
                            token.Append((char)reader.GetEndIndex());
                            reader.CanRelease();
                            lastEncodedEnd = -1;
                            continue;
                        }

                        value = HeaderCodec.PreprocessValue(token.ToString(), isExtended, isContinuation, ref charset, ref openQuote);
                        if (isContinuation)
                        {
                            pendingQuote = true;
                            // Segments equal to either of these two resource strings are not added
                            // to the joined value.
                            if (value != ResourceStrings.GetString(-1865241361) && value != ResourceStrings.GetString(-1865220374))
                                continuation.Append(value);
                            // A section ends at a CR outside an open quote, or when its token
                            // ended in ';'.
                            if ((reader.GetEndIndex() == 13 && !openQuote) || (token.Length > 0 && token[token.Length - 1] == ';' && !openQuote))
                            {
                                if (value.Length == 1 && continuation.Length == 0)
                                {
                                    result.Append(value);
                                    HeaderCodec.WriteFoldingWhitespace(reader, result, header.IsFolding());
                                }
                                inValue = false;
                            }
                            else if (!(reader.GetEndIndex() == 13) & inValue)
                                continuation.Append((char)reader.GetEndIndex());
                            token = new StringBuilder();
                            reader.CanRelease();
                            continue;
                        }

                        if (value.Length > 0)
                            result.Append(value);

                        // Here the reader is not advanced; WriteFoldingWhitespace consumes the
                        // whole whitespace run. lastEncodedEnd is kept, so whitespace between two
                        // encoded words can be removed later.
                        HeaderCodec.WriteFoldingWhitespace(reader, result, header.IsFolding());

                        token = new StringBuilder();
                        inValue = false;
                        continue;

                    case 34:
                        // In a section, quotes are dropped, since the joined value is quoted again
                        // as a whole.
                        if (isContinuation)
                            inQuotedValue = false;
                        else
                        {
                            token.Append((char)reader.GetEndIndex());
                            lastEncodedEnd = -1;
                        }

                        reader.CanRelease();
                        continue;

                    case 61:
                        if (inQuotedValue)
                        {
                            token.Append((char)reader.GetEndIndex());
                            reader.CanRelease();
                            lastEncodedEnd = -1;
                            continue;
                        }

                        // The '=' is consumed before the check. If '?' follows, this is an encoded
                        // word; otherwise the reader already stands on the first value character.
                        if (reader.CanRelease() && reader.GetEndIndex() == 63)
                        {
                            if (lastEncodedEnd >= 0)
                                result.Remove(lastEncodedEnd, result.Length - lastEncodedEnd);

                            HeaderCodec.DecodeEncodedWord(reader, token, header.GetField());

                            result.Append(token);
                            lastEncodedEnd = result.Length;
                            token = new StringBuilder();
                            continue;
                        }

                        name = token.ToString();
                        // A trailing '*' marks a percent-encoded value, and an inner '*' marks a
                        // section number. Example: filename*1*= is extended with base name
                        // filename.
                        isExtended = StringExtensions.EndsWithChar(name, '*') && !inValue;
                        if (name.Length > 0 & isExtended)
                            name = name.Substring(0, name.Length - 1);

                        starIndex = name.IndexOf('*');
                        hasSection = starIndex > -1 && !inValue;
                        if (name.Length > 0 && starIndex > -1 && !inValue)
                            name = name.Substring(0, starIndex);

                        if (isContinuation)
                        {
                            // A new base name closes the previous sectioned parameter. Its joined
                            // value is written, a ';' and separator are added, and charset is
                            // reset so the new parameter reads its own.
                            if (previousName != name && !string.IsNullOrEmpty(previousName))
                            {
                                result.Append(continuation);
                                continuation = new StringBuilder();
                                if (result[result.Length - 1] != ';')
                                    result.Append(';');
                                HeaderCodec.WriteFoldingWhitespace(reader, result, header.IsFolding());

                                charset = null;

                                if (hasSection)
                                {
                                    token = new StringBuilder();
                                    token.Append(name);
                                }
                                token.Append('=');
                            }
                            else if (previousName == name)
                                token = new StringBuilder();
                        }
                        else
                        {
                            if (hasSection | isExtended)
                            {
                                // The '*' markers are dropped, so the output uses the plain base
                                // name.
                                token = new StringBuilder();
                                token.Append(name);
                            }

                            token.Append('=');
                        }
                        lastEncodedEnd = -1;

                        isContinuation = hasSection;
                        previousName = name;
                        inValue = true;
                        // An opening quote right after a section's '=' is consumed and starts a
                        // quoted value, so that its whitespace is kept.
                        if (isContinuation && reader.GetEndIndex() == 34)
                        {
                            inQuotedValue = true;
                            reader.CanRelease();
                        }

                        if (token.Length > 0)
                        {
                            result.Append(token);
                            token = new StringBuilder();
                        }
                        continue;

                    default:
                        token.Append((char)reader.GetEndIndex());
                        reader.CanRelease();
                        lastEncodedEnd = -1;
                        continue;
                }
            }
        }
    }

    /// <summary>
    /// Writes text and starts a new line first if the text would take the line past 78 bytes.
    /// Example: 70 plus 10 gives 80, so CRLF is written and the line length becomes 10. No
    /// whitespace is added after the break.
    /// </summary>
    public static void WriteWrappedToken(string text, Stream stream, ref int lineLength)
    {
        byte[] bytes = StringJoiner2.GetBytes(text);
        if (lineLength + bytes.Length > 78)
        {
            stream.Write(HeaderCodec2.CrLf, 0, 2);
            lineLength = 0;
        }
        stream.Write(bytes, 0, bytes.Length);
        lineLength = lineLength + bytes.Length;
    }

    /// <summary>
    /// Writes text as folded words. The widest word kind decides the method: plain or quoted words
    /// are packed whole by FoldWords, and other kinds are re-cut by ForceFold and written as
    /// encoded words. Empty or all-whitespace text writes nothing.
    /// </summary>
    public static void WriteParameter(string text, Stream stream, Encoding encoding, bool forceEncode, ref int lineLength, int maxLineLength)
    {
        RecordCollection words = HeaderCodec.SplitWords(text, encoding, forceEncode, maxLineLength);
        if (words.Count == 0)
            return;

        SegmentWriter writer;
        switch (words.GetMaxVersion())
        {
            case FragmentKind.Plain: HeaderCodec.FoldWords(words, lineLength, maxLineLength); writer = HeaderCodec.WritePlainWord; break;
            case FragmentKind.Quoted: HeaderCodec.FoldWords(words, lineLength, maxLineLength); writer = HeaderCodec.WriteQuotedWord; break;
            default: HeaderCodec.ForceFold(text, encoding, words, lineLength, maxLineLength); writer = HeaderCodec.WriteEncodedWord; break;
        }

        MimeEncoder previous = null;
        foreach (MimeEncoder word in words)
        {
            if (previous != null)
            {
                // Every entry after the first starts a new line, and its writer supplies the
                // leading whitespace that continues the fold.
                stream.Write(HeaderCodec2.CrLf, 0, 2);
                lineLength = 0;
            }
            lineLength = lineLength + writer(text, forceEncode, previous, word, stream);
            previous = word;
        }
    }

    /// <summary>
    /// Writes name, ':' and the value, then ends with CRLF. lineLength starts at the name's byte
    /// count plus one for the colon.
    /// </summary>
    public static void WriteHeader(AddressHeader header, Stream stream)
    {
        byte[] bytes = StringJoiner2.GetBytes(header.Name);
        int lineLength = bytes.Length + 1;
        stream.Write(bytes, 0, bytes.Length);
        stream.WriteByte((byte)58);

        string rawValue = header.GetRawValue();
        // An all-ASCII raw value is written unchanged. Other values are written from the parsed
        // value by field kind. If both are null, only the name and colon are written.
        if (rawValue != null && rawValue.All(ch => ch < 128))
        {
            bytes = StringJoiner2.GetBytes(rawValue);
            stream.Write(bytes, 0, bytes.Length);
        }
        else if (header.GetValue() != null)
        {
            switch (header.GetField())
            {
                case MailHeaderField.From:
                case MailHeaderField.Sender:
                case MailHeaderField.To:
                case MailHeaderField.Cc:
                case MailHeaderField.Bcc:
                case MailHeaderField.ResentFrom:
                case MailHeaderField.ResentSender:
                case MailHeaderField.ResentTo:
                case MailHeaderField.ResentCc:
                case MailHeaderField.ResentBcc:
                case MailHeaderField.ReplyTo:
                    AddressParser.WriteAddressHeader(header, stream, lineLength);
                    break;

                case MailHeaderField.Version:
                case MailHeaderField.MessageId:
                case MailHeaderField.ResentMessageId:
                case MailHeaderField.InReplyTo:
                case MailHeaderField.References:
                case MailHeaderField.Keywords:
                case MailHeaderField.ReturnPath:
                case MailHeaderField.Received:
                case MailHeaderField.ContentType:
                case MailHeaderField.ContentDisposition:
                case MailHeaderField.ContentTransferEncoding:
                case MailHeaderField.ContentId:
                    MimeHeaderCodec.WriteField(header.GetParsedValue(), stream, lineLength);
                    break;

                case MailHeaderField.Date:
                case MailHeaderField.ResentDate:
                    stream.WriteByte((byte)32);
                    bytes = StringJoiner2.GetBytes(header.GetValue());
                    stream.Write(bytes, 0, bytes.Length);
                    break;

                default:
                    stream.WriteByte((byte)32);
                    lineLength++;
                    // Unstructured fields get a space, counted in lineLength, and are folded at 78
                    // without forced encoding.
                    HeaderCodec.WriteParameter(header.GetValue(), stream, header.GetEncoding(), false, ref lineLength, 78);
                    break;
            }
        }

        stream.Write(HeaderCodec2.CrLf, 0, 2);
    }

    /// <summary>
    /// Consumes characters until ReadCrLf succeeds and the next character is not space or tab. This
    /// skips the rest of the current field along with its folded lines, not only whitespace.
    /// </summary>
    public static void SkipWhitespace(DisposableResource reader)
    {
        do
        {
            if (HeaderCodec2.ReadCrLf(reader) && !HeaderCodec2.IsWspChar(reader.GetEndIndex()))
                return;
        }
        while (reader.CanRelease());
    }

    /// <summary>
    /// Shared signature of the three word writers. The int returned is the count that
    /// WriteParameter adds to the current line length.
    /// </summary>
    private delegate int SegmentWriter(string text, bool forceEncode, MimeEncoder previous, MimeEncoder word, Stream stream);
}

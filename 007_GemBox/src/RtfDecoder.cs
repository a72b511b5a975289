using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

/// <summary>
/// Class <c>RtfDecoder</c> contains helper methods for RTF parsing.
/// </summary>
internal static class RtfDecoder
{
    /// <summary>
    /// The code page map.
    /// </summary>
    private static readonly Dictionary<int, int> CharsetCodePages =
        new Dictionary<int, int>
        {
            { 0, 1252 },   // ASCII
            { 128, 932 },  // Shift JIS
            { 129, 949 },  // Hangul
            { 134, 936 },  // GB2312
            { 136, 950 },  // Big5
            { 161, 1253 }, // Greek
            { 162, 1254 }, // Turkish
            { 177, 1255 }, // Hebrew
            { 178, 1256 }, // Arabic
            { 186, 1257 }, // Baltic
            { 204, 1251 }, // Cyrillic
            { 222, 874 },  // Thai,
            { 238, 1250 }, // Eastern European
        };

    /// <summary>
    /// The compressed RTF prefix.
    /// </summary>
    private static readonly byte[] CompressedRtfPrefix =
        Encoding.GetEncoding(StringPool.GetString(-1530325333)).GetBytes(StringPool.GetString(-1530325313));

    /// <summary>
    /// Reads a 32-bit integer from the specified location in the <paramref name="data"/> array.
    /// </summary>
    /// <param name="data">The array containing the integer.</param>
    /// <param name="offset">The offset to read the integer from.</param>
    /// <returns>The integer read from the array.</returns>
    private static int ReadInt32(byte[] data, ref int offset)
    {
        // BitConverter reads in the machine's byte order, so the header fields are taken as
        // little-endian only on little-endian hosts; the caller must ensure four bytes remain from
        // the offset.
        int value = BitConverter.ToInt32(data, offset);
        offset += 4;

        return value;
    }

    /// <summary>
    /// Parses and skips an ignorable group.
    /// </summary>
    /// <param name="context">The reader.</param>
    private static void SkipIgnorableGroup(ParseContext context)
    {
        // Peeks without consuming, so the loop ends at end of input without throwing, leaving the
        // caller to see the Eof token.
        while (context.GetLexer().crf().GetKind() != RtfTokenType.Eof)
        {
            // Stop ignoring the group when the control word is found with a zero argument.
            RtfToken token = context.GetLexer().crd();
            // A zero argument on this control word ends the skipped region; without it the loop
            // would swallow the rest of the document.
            if (token.GetKind() == RtfTokenType.ControlWord && token.GetArgumentText() == StringPool.GetString(-1530325115) && token.GetNumericArgument() == 0)
            {
                break;
            }

            // When we encounter a new destination, select its node.
            if (token.GetKind() == RtfTokenType.ControlWord && token.GetArgumentText() == StringPool.GetString(-1530325093))
            {
                context.SetCurrentNodeById(token.GetNumericArgument());
            }

            // Reset the current node at the end of a group.
            if (token.GetKind() == RtfTokenType.GroupEnd)
            {
                // Clearing the node on a group end keeps a font selection from leaking past the
                // group that made it.
                context.SetCurrentNodeById(null);
            }
        }
    }

    /// <summary>
    /// Parses a text node.
    /// </summary>
    /// <param name="context">The reader.</param>
    private static void AppendText(ParseContext context)
    {
        // Text is only kept when the context is in raw mode; otherwise any pending Unicode
        // fallback state is still cleared.
        if (context.IsRaw())
        {
            // Get the text we're trying to insert.
            string text = context.GetLexer().crd().GetArgumentText();

            // Check if a Unicode character was appended just before.
            if (context.IsPending())
            {
                // Skip the fallback characters and the leading white space.
                int skip = context.GetMark();

                string source = text;
                for (int index = 0; index < source.Length; index++)
                {
                    if (!char.IsWhiteSpace(source[index]))
                    {
                        break;
                    }

                    skip++;
                }

                // Math.Min keeps Substring in range when the fallback count exceeds the text,
                // yielding an empty string instead of throwing.
                text = text.Substring(Math.Min(skip, text.Length));
                context.SetPending(false);
            }

            context.GetTextBuffer().Append(text);
        }
        else if (context.IsPending())
        {
            context.SetPending(false);
        }
    }

    /// <summary>
    /// Parses a symbol.
    /// </summary>
    /// <param name="context">The reader.</param>
    private static void ReadControlSymbol(ParseContext context)
    {
        // Only the hexadecimal control symbol is handled here; other control symbols only clear a
        // pending Unicode state.
        if (context.GetLexer().crd().GetArgumentText() == StringPool.GetString(-1530266056))
        {
            // A hex byte right after a Unicode character is its fallback, so it is dropped while
            // the pending flag is set.
            if (context.IsRaw() && !context.IsPending())
            {
                // A control symbol hexadecimal value.
                int value = context.GetLexer().crd().GetNumericArgument().Value;

                // Try to get the last found font encoding.
                Encoding encoding = context.GetCurrentNode()?.GetEncoding() ?? Encoding.GetEncoding(context.GetDepth());

                if (encoding.IsSingleByte)
                {
                    context.GetTextBuffer().Append(encoding.GetString(new[] { (byte)value }));
                }
                else
                {
                    // Double-byte encodings need two hex symbols; the first is held as a lead byte
                    // until the second arrives, then both decode as one character.
                    byte? leadByte = context.GetPendingByte();

                    if (leadByte != null)
                    {
                        context.GetTextBuffer().Append(encoding.GetString(new[] { (byte)leadByte, (byte)value }));

                        context.SetPendingByte(null);
                    }
                    else
                    {
                        context.SetPendingByte((byte)value);
                    }
                }
            }
            else if (context.IsPending())
            {
                context.SetPending(false);
            }
        }
    }

    /// <summary>
    /// Parses an RTF keyword and handles the significant ones (line breaks, tabs, code page, Unicode characters and fonts).
    /// </summary>
    /// <param name="context">The reader</param>
    private static void ReadControlWord(ParseContext context)
    {
        // Get the current keyword.
        string keyword = context.GetLexer().crd().GetArgumentText();

        if (keyword == StringPool.GetString(-1530325101) || keyword == StringPool.GetString(-1530325083))
        {
            if (context.IsRaw())
            {
                context.GetTextBuffer().AppendLine();
            }
        }
        else if (keyword == StringPool.GetString(-1530294715))
        {
            if (context.IsRaw())
            {
                context.GetTextBuffer().Append('\t');
            }
        }
        else if (keyword == StringPool.GetString(-1530325064))
        {
            // The code page of the document.
            int? codePage = context.GetLexer().crd().GetNumericArgument();
            // A code page word without an argument leaves the current code page unchanged.
            if (codePage != null)
            {
                context.SetDepth(context.GetLexer().crd().GetNumericArgument().Value);
            }
        }
        else if (keyword == StringPool.GetString(-1530325115))
        {
            int? argument = context.GetLexer().crd().GetNumericArgument();
            // Only the argument-less form starts skipping; with an argument this keyword is the
            // terminator seen inside SkipIgnorableGroup.
            if (argument == null)
            {
                SkipIgnorableGroup(context);
            }
        }
        else if (keyword == StringPool.GetString(-1530325042))
        {
            // The number of fallback characters that follow a Unicode character.
            context.SetMark(context.GetLexer().crd().GetNumericArgument().Value);
        }
        else if (keyword == "u")
        {
            if (context.IsRaw())
            {
                // The numeric argument is cast straight to a char, so a negative value wraps into
                // the 16-bit range, for example -3 becomes U+FFFD.
                context.GetTextBuffer().Append((char)context.GetLexer().crd().GetNumericArgument().Value);
                context.SetPending(true);
            }
        }
        else if (keyword == StringPool.GetString(-1530325049))
        {
            // A font character set. It is only read inside a font definition, to find the encoding for the next characters.
            if (context.PeekScope()?.GetArgumentText() == StringPool.GetString(-1530325093))
            {
                int? fontId = context.PeekScope().GetNumericArgument();

                // This is the one we need to read font encoding for.
                if (fontId != null && CharsetCodePages.TryGetValue(context.GetLexer().crd().GetNumericArgument().Value, out int charsetCodePage))
                {
                    try
                    {
                        EncodingHolder holder = new EncodingHolder();
                        holder.SetEncoding(Encoding.GetEncoding(charsetCodePage));

                        // Indexing the node table replaces an earlier encoding registered for the
                        // same font id.
                        context.GetNodes()[context.PeekScope().GetNumericArgument().Value] = holder;
                    }
                    catch (NotSupportedException)
                    {
                    }
                }
            }
        }
        else if (keyword == "f")
        {
            context.SetCurrentNodeById(context.GetLexer().crd().GetNumericArgument());
        }
    }

    /// <summary>
    /// Parses an RTF group.
    /// </summary>
    /// <param name="context">The reader.</param>
    private static void ReadGroup(ParseContext context)
    {
        // Remembers the scope depth so every scope pushed inside this group is popped on return,
        // however deep the recursion went.
        int scopeCount = context.GetScopeCount();

        // The first token after a group start decides how the group is entered; a group that opens
        // with another group recurses before the token list is read.
        switch (context.GetLexer().crf().GetKind())
        {
            case RtfTokenType.GroupStart:
                context.PushScope(context.GetLexer().crd());
                ReadGroup(context);

                break;

            case RtfTokenType.ControlWord:
            case RtfTokenType.IgnorableDestination:
                context.PushScope(context.GetLexer().crd());

                break;

            case RtfTokenType.GroupEnd:
                return;
            case RtfTokenType.None:
            case RtfTokenType.Eof:
                // Running out of input inside a group means the braces are unbalanced.
                throw new EndOfStreamException();
            case RtfTokenType.Text:
                AppendText(context);
                break;
        }

        ReadTokens(context);

        // Ends the group - return to the previous state.
        while (context.GetScopeCount() > scopeCount)
        {
            context.PopScope();
        }
    }

    /// <summary>
    /// Parses a list of RTF tokens up to the end of the current group.
    /// </summary>
    /// <param name="context">The reader.</param>
    private static void ReadTokens(ParseContext context)
    {
        // Loops until the matching group end; nested groups recurse through ReadGroup.
        while (true)
        {
            switch (context.GetLexer().crf().GetKind())
            {
                case RtfTokenType.GroupStart:
                    ReadGroup(context);
                    break;

                case RtfTokenType.ControlWord:
                    ReadControlWord(context);
                    break;

                case RtfTokenType.Text:
                    AppendText(context);
                    break;

                case RtfTokenType.Separator:
                    if (context.IsRaw())
                    {
                        // A separator token is written out as a semicolon in the text.
                        context.GetTextBuffer().Append(';');
                    }

                    break;

                case RtfTokenType.ControlSymbol:
                    ReadControlSymbol(context);
                    break;

                case RtfTokenType.GroupEnd:
                    return;

                case RtfTokenType.None:
                case RtfTokenType.Eof:
                    throw new EndOfStreamException();
            }
        }
    }

    /// <summary>
    /// Extracts text content from an RTF stream.
    /// </summary>
    /// <param name="context">The reader</param>
    /// <returns>The RTF plaintext.</returns>
    public static string ExtractPlainText(ParseContext context)
    {
        // The document must begin with a group start followed by the document control word;
        // anything else is rejected as not RTF.
        if (context.GetLexer().crf().GetKind() != RtfTokenType.GroupStart || context.GetLexer().crf().GetKind() != RtfTokenType.ControlWord
                                             || context.GetLexer().crd().GetArgumentText() != StringPool.GetString(-1530325034))
        {
            throw new FormatException(StringPool.GetString(-1530325016));
        }

        // Backup current state and only insert RTF plain text into a string builder.
        context.PushScope(new RtfToken(RtfTokenType.ControlWord, StringPool.GetString(-1530325034)));
        ReadTokens(context);

        // If the current scope is not the document scope, no text may have been collected.
        if (context.GetCurrentName() != StringPool.GetString(-1530325034) && context.GetTextBuffer().Length > 0)
        {
            throw new FormatException(StringPool.GetString(-1530325006));
        }

        return context.GetTextBuffer().ToString();
    }

    /// <summary>
    /// Converts the compressed RTF stream to uncompressed.
    /// </summary>
    /// <param name="data">The compressed RTF stream.</param>
    /// <returns>Uncompressed RTF stream.</returns>
    public static byte[] DecompressLzfu(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(StringPool.GetString(-1530325993));
        }

        // Sixteen bytes are the four 32-bit header fields: compressed size, raw size, compression
        // type and checksum.
        if (data.Length < 16)
        {
            throw new FormatException(StringPool.GetString(-1530325974));
        }

        int offset = 0;
        int compressedSize = ReadInt32(data, ref offset);
        int rawSize = ReadInt32(data, ref offset);
        int compressionType = ReadInt32(data, ref offset);
        int checksum = ReadInt32(data, ref offset);

        // The compressed size excludes its own four-byte field, so a 100-byte buffer must declare
        // 96.
        if (compressedSize != data.Length - 4 || rawSize < 0)
        {
            throw new FormatException(StringPool.GetString(-1530325941));
        }

        switch ((uint)compressionType)
        {
            // Stream is uncompressed.
            case 1095517517:
            {
                int remaining = data.Length - offset;
                int length = Math.Min(rawSize, remaining);

                byte[] result = new byte[length];
                Buffer.BlockCopy(data, offset, result, 0, length);

                return result;
            }

            // This compression type marks the LZ-compressed form, which must pass the checksum
            // before decoding.
            case 1967544908:
            {
                // The checksum covers only the bytes after the 16-byte header.
                if (checksum != new Crc32().ComputeChecksum(data, offset, data.Length - offset))
                {
                    throw new FormatException(StringPool.GetString(-1530325877));
                }

                // A single reference of two bytes expands to at most 17 bytes, which bounds the raw size.
                if (rawSize > (long)(data.Length - offset) * 9)
                {
                    throw new FormatException(StringPool.GetString(-1530325941));
                }

                // Stream is compressed - make preparations to decompress data.
                byte flags = 0;
                // The output starts with the fixed prefix so back-references into the prefix
                // dictionary resolve; it is cut off again at the end.
                int position = CompressedRtfPrefix.Length;
                byte[] output = new byte[CompressedRtfPrefix.Length + rawSize];
                Buffer.BlockCopy(CompressedRtfPrefix, 0, output, 0, CompressedRtfPrefix.Length);

                while (offset < data.Length)
                {
                    // Each flag byte governs the next eight items, one bit each, least significant
                    // bit first: clear means a literal byte, set means a two-byte reference.
                    flags = data[offset++];

                    for (int bit = 0; bit < 8; bit++)
                    {
                        if ((flags & (1 << bit)) == 0)
                        {
                            if (offset >= data.Length || position >= output.Length)
                            {
                                throw new FormatException(StringPool.GetString(-1530325974));
                            }

                            output[position++] = data[offset++];
                        }
                        else
                        {
                            if (offset + 1 >= data.Length)
                            {
                                throw new FormatException(StringPool.GetString(-1530325974));
                            }

                            int reference = data[offset++];
                            int count = data[offset++];

                            // A reference packs a 12-bit offset and a 4-bit length: bytes 0x12
                            // 0x34 give offset 0x123 and length 4 + 2 = 6.
                            reference = (reference << 4) | (count >> 4);
                            count = (count & 0x000F) + 2;
                            // The 12-bit offset is placed in the current 4096-byte window of the
                            // output.
                            reference = (position & ~0x0FFF) | reference;

                            // A reference to the current write position marks the end of the
                            // compressed data and stops the current flag byte.
                            if (reference == position)
                            {
                                break;
                            }

                            // An offset ahead of the write position belongs to the previous
                            // 4096-byte window.
                            if (reference > position)
                            {
                                reference -= 4096;
                            }

                            if (reference < 0 || position + count > output.Length)
                            {
                                throw new FormatException(StringPool.GetString(-1530325974));
                            }

                            int end = reference + count;

                            // Copies byte by byte because source and destination may overlap,
                            // which lets a short run repeat itself.
                            while (reference < end)
                            {
                                output[position++] = output[reference++];
                            }
                        }
                    }
                }

                // The raw size contains the number of bytes after the RTF prefix.
                data = output;
                // When the end marker comes early, the unfilled tail of the raw size stays zero.
                output = new byte[rawSize];
                Buffer.BlockCopy(data, CompressedRtfPrefix.Length, output, 0, rawSize);

                return output;
            }

            default:
                throw new FormatException(StringPool.GetString(-1530325913));
        }
    }

    /// <summary>
    /// Extracts plain text from an RTF stream.
    /// </summary>
    /// <param name="data">The RTF stream.</param>
    /// <param name="defaultEncoding">The default encoding.</param>
    /// <param name="text">The RTF plaintext.</param>
    /// <returns><c>true</c> if extraction was successful; otherwise <c>false</c>.</returns>
    public static bool TryExtractText(byte[] data, Encoding defaultEncoding, out string text)
    {
        try
        {
            using (ParseContext context = new ParseContext(data, defaultEncoding))
            {
                text = ExtractPlainText(context);
            }

            // An empty result counts as failure, so the caller can fall back to another body.
            return !string.IsNullOrEmpty(text);
        }
        catch
        {
            // Any exception during parsing makes extraction fail with a null text rather than
            // propagate.
            text = null;
            return false;
        }
    }
}

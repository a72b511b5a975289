/*
 * Reads, writes and formats the values of a fixed set of MIME headers, choosing a routine by
 * header id. ParseHeaderValue consumes characters from a DisposableBase reader into the typed
 * header object. WriteHeaderValue emits the value to a stream, given how many columns the line
 * already holds, and folds long output. FormatHeaderValue builds a single-line string instead.
 * Content-Type and Content-Disposition share TryReadParameter for their ";name=value" lists and
 * store each parameter with the GetPrimaryCode difference measured across it; any other header id
 * raises ArgumentException in all three entry points.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using GemBox.Email;
using GemBox.Email.Mime;

internal static class MimeHeaderSerializer {
    #region Private methods

    /// <summary>
    /// Formatter handed to the Content-Type "both" parameter; encodes the text as a
    /// header-parameter token.
    /// </summary>
    private static string EncodeQuotedParameter(string s) {
        return MimeTokens.EncodeToken(s, TokenKind.HeaderParameter, false);
    }

    /// <summary>
    /// Formatter handed to the Content-Type "boundary" parameter; encodes the text as an atom
    /// token.
    /// </summary>
    private static string EncodeAtom(string s) {
        return MimeTokens.EncodeToken(s, TokenKind.Atom, false);
    }

    /// <summary>
    /// Formatter handed to the Content-Disposition "filename" parameter; encodes the text as a
    /// header-parameter token.
    /// </summary>
    private static string EncodeParameter(string s) {
        return MimeTokens.EncodeToken(s, TokenKind.HeaderParameter, false);
    }

    /// <summary>
    /// Reads one ";name=value" parameter and leaves the reader past any trailing CFWS, so the next
    /// call sees the following ';' directly. It returns false when there is no ';', when nothing
    /// follows it, when the name starts at end of input or with a quote, or when input ends inside
    /// the name or right after the separator. The value kind comes from valueDecodeMethod when
    /// given, otherwise from GetParameterTokenKind(name).
    /// </summary>
    private static bool TryReadParameter(DisposableBase reader, out string name, out string value, TokenKind? valueDecodeMethod = null) {
        name = null;
        value = null;

        // Precondition: the reader must be positioned on the ';' that opens the parameter.
        if (reader.GetSecondaryCode() != ';' || !reader.Advance()) {
            return false;
        }

        MimeTokens.SkipFoldingWhitespace(reader, false);

        // Return false and allow processing of unnamed parameters.
        if (reader.GetSecondaryCode() < 0 || reader.GetSecondaryCode() == '"') {
            return false;
        }

        var stringBuilder = new StringBuilder();

        try {
            MimeTokens.ReadToken(reader, stringBuilder, TokenKind.HeaderParameter, true, true, false);
        } catch (EndOfStreamException) {
            return false;
        }

        MimeTokens.SkipCFWS(reader, true);
        name = stringBuilder.ToString();

        // Either '=' or ':' is accepted between name and value; anything else after a name is a
        // hard error rather than a false result.
        if (reader.GetSecondaryCode() != '=' && reader.GetSecondaryCode() != ':') {
            throw new FormatException("Invalid MIME header. Header parameter value is missing.");
        }
        // The result of Advance is not checked here; if input ends at this point, the SkipCFWS
        // below raises EndOfStreamException, which becomes a false result.
        reader.Advance();

        try {
            MimeTokens.SkipCFWS(reader, true);
        } catch (EndOfStreamException) {
            return false;
        }

        stringBuilder = new StringBuilder();

        try {
            // A leading quote selects quoted-string reading; otherwise the value is read as a bare
            // token of the chosen kind.
            if (reader.GetSecondaryCode() == '"') {
                MimeTokens.ReadQuotedString(reader, stringBuilder, false, false);
            } else {
                MimeTokens.ReadToken(reader, stringBuilder, valueDecodeMethod ?? GetParameterTokenKind(name), false, false, false);
            }
        } catch (FormatException) {
            // Only a parameter named VALUE (any case) recovers from an unparseable value. It takes
            // the fixed text "CDO-IMPORTANCE" and skips ahead to the next ';' or the end, so later
            // parameters can still be read. Every other name rethrows.
            if (name.Equals("VALUE", StringComparison.OrdinalIgnoreCase)) {
                stringBuilder = new StringBuilder("CDO-IMPORTANCE");

                do {
                    if (!reader.Advance()) {
                        break;
                    }
                } while (reader.GetSecondaryCode() != ';');
            } else {
                throw;
            }
        }

        MimeTokens.SkipCFWS(reader, false);

        value = stringBuilder.ToString();

        return true;
    }

    /// <summary>
    /// Writes a single space and then the text bytes, without folding and without updating any
    /// line-length count.
    /// </summary>
    private static void WriteSimpleValue(string text, Stream stream) {
        var buffer4 = StringUtilities.ToBytes(text);
        stream.WriteByte((byte) ' ');
        stream.Write(buffer4, 0, buffer4.Length);
    }

    /// <summary>
    /// Writes every parameter item as " " plus its text through the folding writer, with a ';'
    /// before each item that has a previous one. currentLineLength is a local copy, so the caller's
    /// count is not changed.
    /// </summary>
    private static void WriteContentType(HeaderEditor header, Stream stream, int currentLineLength) {
        foreach (HeaderItem fieldValue in header.GetItemList()) {
            if (fieldValue.GetPrevious() != null) {
                stream.WriteByte((byte) ';');
                currentLineLength++;
            }
            MimeHeaderCodec.WriteFoldedLine(" " + fieldValue.ToString(), stream, ref currentLineLength);
        }
    }

    /// <summary>
    /// Joins the items' text with "; "; two items whose text is "a=1" and "b=2" give "a=1; b=2",
    /// and an empty list gives an empty string.
    /// </summary>
    private static string FormatParameters(HeaderEditor header) {
        var builder = new StringBuilder();

        foreach (HeaderItem fieldValue in header.GetItemList()) {
            if (builder.Length > 0) {
                builder.Append("; ");
            }
            builder.Append(fieldValue.ToString());
        }

        return builder.ToString();
    }

    /// <summary>
    /// Replaces the item list, reads "type" or "type/subtype" as atoms, and then reads parameters
    /// until TryReadParameter returns false. A few known names go to dedicated setters and the rest
    /// go to the item list. The media type is assigned last, so the fallback below can use a value
    /// set by a parameter.
    /// </summary>
    private static void ParseContentType(ContentTypeHeader header, DisposableBase reader) {
        header.GetItemList().Clear();

        var stringBuilder4 = new StringBuilder();

        MimeTokens.SkipCFWS(reader, true);
        MimeTokens.ReadToken(reader, stringBuilder4, TokenKind.Atom, false, true, false);

        // After a '/', Advance moves past it and the subtype is appended to the same builder.
        if (reader.GetSecondaryCode() == '/' && reader.Advance()) {
            stringBuilder4.Append('/');
            MimeTokens.ReadToken(reader, stringBuilder4, TokenKind.Atom, false, true, false);
        }

        MimeTokens.SkipCFWS(reader, false);

        int index;

        MediaType? mediaType = null;
        // Position captured after the type, subtype and trailing CFWS; it is stored with the media
        // type at the end.
        int mediaTypePosition = reader.GetPrimaryCode();
        // A string that MediaType rejects is swallowed here and replaced by the fallback below.
        try {
            mediaType = new MediaType(stringBuilder4.ToString());
        } catch (ArgumentException) { }

        while (true) {
            index = reader.GetPrimaryCode();
            string name, value;
            if (!TryReadParameter(reader, out name, out value)) {
                break;
            }

            // Names are matched in lowercase, so "Boundary" and "BOUNDARY" take the same branch.
            string lowerName = name.ToLowerInvariant();
            switch (lowerName) {
                case "value":
                    // A "value" parameter whose value is "outlook" or "VALUE" (any case) is
                    // dropped entirely; any other value is resolved to an Encoding and assigned
                    // through AssignCharset.
                    if (value.Equals("outlook", StringComparison.OrdinalIgnoreCase)) continue;
                    if (value.Equals("VALUE", StringComparison.OrdinalIgnoreCase)) continue;
                    header.AssignCharset(new OptionalValue2<Encoding>(name, EncodingResolver.ResolveEncoding(value, true), reader.GetPrimaryCode() - index, RandomText.GetBodyName));
                    break;
                case "boundary":
                    header.AssignName(new OptionalValue2<string>(name, value, reader.GetPrimaryCode() - index, EncodeAtom));
                    break;
                case "memo-type":
                    header.AssignContentId(new OptionalValue2<string>(name, value, reader.GetPrimaryCode() - index));
                    break;
                case "both":
                    header.AssignContentLocation(new OptionalValue2<string>(name, value, reader.GetPrimaryCode() - index, EncodeQuotedParameter));
                    break;
                default:
                    header.GetItemList().Add(new OptionalValue2<string>(name, value, reader.GetPrimaryCode() - index));
                    break;
            }
        }

        // When the type text did not parse, the media type is resolved from ContentId if that is
        // non-empty, and otherwise becomes application/octet-stream.
        if (!mediaType.HasValue) {
            if (!string.IsNullOrEmpty(header.ContentId)) {
                mediaType = GemBox.Email.Mime.MediaTypes.Resolve(header.ContentId);
            } else {
                mediaType = GemBox.Email.Mime.MediaTypes.ApplicationOctetStream;
            }
        }

        header.AssignMediaType(new SizedNode<MediaType>(mediaType.Value, mediaTypePosition));
    }

    /// <summary>
    /// Replaces the item list, reads the disposition type as an atom, then reads parameters with
    /// every value decoded as an unquoted header parameter. Known names are converted to typed
    /// values; other names are kept as strings in the item list.
    /// </summary>
    private static void ParseContentDisposition(ContentDisposition2 header, DisposableBase reader) {
        header.GetItemList().Clear();

        int index;
        var stringBuilder = new StringBuilder();

        MimeTokens.SkipCFWS(reader, true);
        MimeTokens.ReadToken(reader, stringBuilder, TokenKind.Atom, false, true, false);

        MimeTokens.SkipCFWS(reader, false);
        // The disposition type is stored with the reader's GetPrimaryCode taken after the trailing
        // CFWS.
        header.AssignDispositionType(new SizedNode<string>(stringBuilder.ToString(), reader.GetPrimaryCode()));

        while (true) {
            index = reader.GetPrimaryCode();
            if (!TryReadParameter(reader, out var name, out var value, TokenKind.UnquotedHeaderParameter)) {
                break;
            }

            string lowerName = name.ToLowerInvariant();
            switch (lowerName) {
                case "filename":
                    header.AssignFileName(new OptionalValue2<string>(name, value, reader.GetPrimaryCode() - index, EncodeParameter));
                    break;
                case "creation-date":
                    // The three date parameters go through MailDateTime.ParseDate and are written
                    // back with the quoted date format.
                    header.AssignCreationDate(new OptionalValue2<DateTime>(name, MailDateTime.ParseDate(value), reader.GetPrimaryCode() - index, MailDateTime.FormatQuotedDate));
                    break;
                case "modification-date":
                    header.AssignModificationDate(new OptionalValue2<DateTime>(name, MailDateTime.ParseDate(value), reader.GetPrimaryCode() - index, MailDateTime.FormatQuotedDate));
                    break;
                case "read-date":
                    header.AssignReadDate(new OptionalValue2<DateTime>(name, MailDateTime.ParseDate(value), reader.GetPrimaryCode() - index, MailDateTime.FormatQuotedDate));
                    break;
                case "size":
                    int size;
                    // Only an invariant-culture integer is kept: "size=1024" stores 1024, while
                    // "size=abc" is ignored without an error.
                    if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out size)) {
                        header.AssignSize(new OptionalValue2<int>(name, size, reader.GetPrimaryCode() - index, v => v.ToString(CultureInfo.InvariantCulture)));
                    }
                    break;
                default:
                    header.GetItemList().Add(new OptionalValue2<string>(name, value, reader.GetPrimaryCode() - index));
                    break;
            }
        }
    }

    /// <summary>
    /// Writes items like WriteContentType, except that a string parameter named "filename" always
    /// starts on a new line. That line gets " filename=" and then the value, encoded in the
    /// header's body charset with an int.MaxValue line limit, so the name itself is not folded.
    /// </summary>
    private static void WriteContentDisposition(HeaderEditor header, Stream stream, int currentLineLength) {
        foreach (HeaderItem fieldValue in header.GetItemList()) {
            if (fieldValue.GetPrevious() != null) {
                stream.WriteByte((byte) ';');
                currentLineLength++;
            }

            var field = fieldValue as OptionalValue2<string>;
            if (field != null && field.GetName().Equals("filename", StringComparison.OrdinalIgnoreCase)) {
                stream.Write(MimeTokens.crlf, 0, 2);
                currentLineLength = 0;
                MimeHeaderCodec.WriteFoldedLine(" filename=", stream, ref currentLineLength);
                MimeHeaderCodec.WriteBodyText(field.GetItem(), stream, header.GetHeader().BodyCharset, true, ref currentLineLength, int.MaxValue);
            } else {
                MimeHeaderCodec.WriteFoldedLine(" " + fieldValue.ToString(), stream, ref currentLineLength);
            }
        }
    }

    /// <summary>
    /// Reads one atom after leading CFWS and converts it to a transfer encoding; any text after the
    /// atom is not read.
    /// </summary>
    private static void ParseTransferEncoding(TransferEncodingHeader header, DisposableBase reader) {
        var readCharacter = new StringBuilder();
        MimeTokens.SkipCFWS(reader, true);
        MimeTokens.ReadToken(reader, readCharacter, TokenKind.Atom, false, true, false);
        header.SetEncodingUnchecked(TransferEncoder.ParseTransferEncoding(readCharacter.ToString()));
    }

    /// <summary>
    /// Used for Message-ID, Resent-Message-ID and Return-Path; the loose addr-spec parser decides
    /// what it consumes from the reader.
    /// </summary>
    private static void ParseMessageId(AngleBracketValue header, DisposableBase reader) {
        header.StoreValue(AddressParser.ParseLooseAddrSpec(reader, false));
    }

    /// <summary>
    /// Takes everything left on the reader, trimmed, without enclosing angle brackets; empty input is an error.
    /// </summary>
    private static void ParseContentId(AngleBracketValue header, DisposableBase reader) {
        var stringBuilder = new StringBuilder();

        while (reader.GetSecondaryCode() >= 0) {
            stringBuilder.Append((char) reader.GetSecondaryCode());
            reader.Advance();
        }

        // Emptiness is checked before trimming, so input made only of spaces passes and is stored
        // as an empty string.
        if (stringBuilder.Length == 0) {
            throw new FormatException("Syntax error. Missing value.");
        }

        header.StoreValue(stringBuilder.ToString().Trim());
    }

    /// <summary>
    /// Shared by the write and format paths, so both emit single-valued ids as "&lt;value&gt;".
    /// </summary>
    private static string WrapInAngleBrackets(string value) {
        return "<" + value + ">";
    }

    /// <summary>
    /// Collects loosely parsed addr-specs until end of input and replaces the buffer with them.
    /// Before each one, CFWS and then at most one ',' or control character are skipped. Results
    /// that come back empty are not kept.
    /// </summary>
    private static void ParseMessageIdList(HeaderValueField header, DisposableBase reader) {
        var items = new List<string>();

        while (true) {
            MimeTokens.SkipCFWS(reader, false);
            if (reader.GetSecondaryCode() == ',' || MimeTokens.IsControl(reader.GetSecondaryCode())) {
                reader.Advance();
            }

            if (reader.GetSecondaryCode() < 0) {
                break;
            }

            string value = AddressParser.ParseLooseAddrSpec(reader, false);
            if (value.Any()) {
                items.Add(value);
            }
        }

        header.GetValueBuffer().ReplaceWith(items);
    }

    /// <summary>
    /// Writes each id as " &lt;id&gt;" through the folding writer; no commas are added between ids.
    /// </summary>
    private static void WriteMessageIdList(HeaderValueField header, Stream stream, int currentLineLength) {
        for (int i = 0; i < header.GetValueBuffer().Count; i++) {
            MimeHeaderCodec.WriteFoldedLine(" <" + header.GetValueBuffer()[i] + ">", stream, ref currentLineLength);
        }
    }

    /// <summary>
    /// Joins ids as bracketed items separated by one space: "a@x" and "b@y" give "&lt;a@x&gt;
    /// &lt;b@y&gt;", and an empty buffer gives "".
    /// </summary>
    private static string FormatMessageIdList(HeaderValueField header) {
        var builder = new StringBuilder();

        for (int index3 = 0; index3 < header.GetValueBuffer().Count; index3++) {
            if (index3 == 0) {
                builder.Append('<');
            }
            else {
                builder.Append(" <");
            }
            builder.Append(header.GetValueBuffer()[index3]);
            builder.Append('>');
        }

        return builder.ToString();
    }

    /// <summary>
    /// Reads comma-separated phrases and replaces the buffer with them. A trailing comma is
    /// tolerated: "a, b," gives [a, b], and empty input gives an empty list. Any character other
    /// than ',' after a phrase throws FormatException.
    /// </summary>
    private static void ParseKeywords(HeaderValueField header, DisposableBase reader) {
        var items = new List<string>();
        while (true) {
            MimeTokens.SkipWhitespace(reader, false);
            if (reader.GetSecondaryCode() < 0) {
                break;
            }

            var stringBuilder = new StringBuilder();
            MimeTokens.ReadToken(reader, stringBuilder, TokenKind.Phrase, false, true, false);
            items.Add(stringBuilder.ToString());

            MimeTokens.SkipWhitespace(reader, false);
            if (reader.GetSecondaryCode() >= 0) {
                if (reader.GetSecondaryCode() != ',') {
                    throw new FormatException("Invalid MIME header. Unexpected token.");
                }
                reader.Advance();
                continue;
            }
            break;
        }

        header.GetValueBuffer().ReplaceWith(items);
    }

    /// <summary>
    /// Writes ", keyword" pairs and starts a new line when the comma pushes the column past 78. A
    /// line at column 78 reaches 79 after the comma, so CRLF follows and the column restarts at 0
    /// before the space. Each keyword is encoded with the body charset and a 78-column limit.
    /// </summary>
    private static void WriteKeywords(HeaderValueField header, Stream stream, int currentLineLength) {
        for (int i = 0; i < header.GetValueBuffer().Count; i++) {
            if (i > 0) {
                stream.WriteByte((byte) ',');
                currentLineLength++;

                if ((currentLineLength > 78)) {
                    stream.Write(MimeTokens.crlf, 0, 2);
                    currentLineLength = 0;
                }
            }

            stream.WriteByte((byte) ' ');
            currentLineLength++;

            MimeHeaderCodec.WriteBodyText(header.GetValueBuffer()[i], stream, header.GetHeader().BodyCharset, true, ref currentLineLength, 78);
        }
    }

    /// <summary>
    /// Each keyword is encoded as a phrase token and joined with ", ", matching what ParseKeywords
    /// accepts.
    /// </summary>
    private static string FormatKeywords(HeaderValueField header) {
        var builder = new StringBuilder();

        for (int i = 0; i < header.GetValueBuffer().Count; i++) {
            if (i > 0) {
                builder.Append(", ");
            }
            builder.Append(MimeTokens.EncodeToken(header.GetValueBuffer()[i], TokenKind.Phrase, false));
        }

        return builder.ToString();
    }

    /// <summary>
    /// For string input the whole text is split at its last ';'. The part before it becomes the
    /// subject, with the split index stored as its size. The part after it is parsed as a date on a
    /// separate reader, after leading CFWS.
    /// </summary>
    private static void ParseReceived(TypedHeader header, StringCharReader reader) {
        int index2 = reader.GetText().LastIndexOf(';');
        var from = reader.GetText().Substring(0, index2);
        var rest = reader.GetText().Substring(index2 + 1);
        header.BindSubject(new SizedNode<string>(from, index2));
        var stringWindow = new StringCharReader(rest);
        MimeTokens.SkipCFWS(stringWindow, true);
        var dateTime = MailDateTime.ParseDate(stringWindow);
        header.BindDate(new SizedNode<DateTime>(dateTime, stringWindow.GetPrimaryCode(), MailDateTime.FormatDate));
    }

    /// <summary>
    /// Other readers are scanned forward to the first ';', and reaching end of input first throws
    /// through ThrowEndOfStream. So a string reader splits at the last ';', but any other reader
    /// splits at the first.
    /// </summary>
    private static void ParseReceived(TypedHeader header, DisposableBase reader) {
        if (reader is StringCharReader) {
            ParseReceived(header, (StringCharReader) reader);
            return;
        }
        bool flag = false;
        var stringBuilder = new StringBuilder();

        int num;
        while (!flag) {
            num = reader.GetSecondaryCode();
            if (num == -1) {
                MimeTokens.ThrowEndOfStream();
            }
            else if (num == 59) {
                reader.Advance();
                flag = true;
            }
            else {
                stringBuilder.Append((char) reader.GetSecondaryCode());
                reader.Advance();
            }
        }
        header.BindSubject(new SizedNode<string>(stringBuilder.ToString(), reader.GetPrimaryCode()));

        int index2 = reader.GetPrimaryCode();
        MimeTokens.SkipCFWS(reader, true);
        var dateTime = MailDateTime.ParseDate(reader);
        // The date's size is the GetPrimaryCode difference measured from just after the ';' to the
        // end of the parsed date.
        header.BindDate(new SizedNode<DateTime>(dateTime, reader.GetPrimaryCode() - index2, MailDateTime.FormatDate));
    }

    /// <summary>
    /// Writes " subject;" and then " date", breaking the line before the date when the space plus
    /// date would pass column 78. At column 60 with a 31-byte date, 60 + 31 + 1 = 92, so a CRLF
    /// comes first. The subject is written without a charset under a 78-column limit.
    /// </summary>
    private static void WriteReceived(TypedHeader header, Stream stream, int lineLength) {
        stream.WriteByte((byte) ' ');
        lineLength++;

        MimeHeaderCodec.WriteBodyText(header.GetSubject(), stream, null, false, ref lineLength, 78);
        stream.WriteByte((byte) ';');
        lineLength++;

        var buffer = StringUtilities.ToBytes(MailDateTime.FormatDate(header.GetDate()));
        if ((lineLength + buffer.Length + 1) > 78) {
            stream.Write(MimeTokens.crlf, 0, 2);
        }

        stream.WriteByte((byte) ' ');
        stream.Write(buffer, 0, buffer.Length);
    }

    private static string FormatReceived(TypedHeader header) {
        return header.GetSubject() + "; " + MailDateTime.FormatDate(header.GetDate());
    }

    /// <summary>
    /// Keeps only digits and dots, stepping over CFWS between them and dropping any other
    /// character. Both "1.0" and "1 . 0 (x)" give "1.0". The first character is examined before the
    /// first Advance.
    /// </summary>
    private static void ParseVersion(HeaderField header, DisposableBase reader) {
        var stringBuilder = new StringBuilder();
        do {
            if (MimeTokens.IsDigit(reader.GetSecondaryCode()) || reader.GetSecondaryCode() == '.') {
                stringBuilder.Append((char) reader.GetSecondaryCode());
            }
            else {
                MimeTokens.SkipCFWS(reader, false);
                if (MimeTokens.IsDigit(reader.GetSecondaryCode()) || reader.GetSecondaryCode() == '.') {
                    stringBuilder.Append((char) reader.GetSecondaryCode());
                }
            }
        } while (reader.Advance());

        header.SetValue(stringBuilder.ToString());
    }

    #endregion

    /// <summary>
    /// The header object must be the concrete type that matches its Id; otherwise the cast raises
    /// InvalidCastException.
    /// </summary>
    public static void ParseHeaderValue(HeaderEditor header, DisposableBase reader) {
        switch (header.GetHeader().Id) {
            case HeaderId.ContentType:
                ParseContentType((ContentTypeHeader) header, reader);
                break;
            case HeaderId.ContentDisposition:
                ParseContentDisposition((ContentDisposition2) header, reader);
                break;
            case HeaderId.ContentTransferEncoding:
                ParseTransferEncoding((TransferEncodingHeader) header, reader);
                break;
            case HeaderId.MessageId:
            case HeaderId.ResentMessageId:
            case HeaderId.ReturnPath:
                ParseMessageId((AngleBracketValue) header, reader);
                break;
            case HeaderId.ContentId:
                ParseContentId((AngleBracketValue) header, reader);
                break;
            case HeaderId.InReplyTo:
            case HeaderId.References:
                ParseMessageIdList((HeaderValueField) header, reader);
                break;
            case HeaderId.Keywords:
                ParseKeywords((HeaderValueField) header, reader);
                break;
            case HeaderId.Received:
                ParseReceived((TypedHeader) header, reader);
                break;
            case HeaderId.Version:
                ParseVersion((HeaderField) header, reader);
                break;
            default:
                throw new ArgumentException("Invalid header.", nameof(header));
        }
    }

    /// <summary>
    /// currentLineLength is the column already used on the header line. Only the list, parameter
    /// and Received writers use it; single values go through WriteSimpleValue unfolded.
    /// </summary>
    public static void WriteHeaderValue(HeaderEditor header, Stream stream, int currentLineLength) {
        switch (header.GetHeader().Id) {
            case HeaderId.ContentType:
                WriteContentType(header, stream, currentLineLength);
                break;
            case HeaderId.ContentDisposition:
                WriteContentDisposition(header, stream, currentLineLength);
                break;
            case HeaderId.ContentTransferEncoding:
                WriteSimpleValue(TransferEncoder.FormatTransferEncoding(((TransferEncodingHeader) header).GetEncoding()), stream);
                break;
            case HeaderId.MessageId:
            case HeaderId.ResentMessageId:
            case HeaderId.ReturnPath:
            case HeaderId.ContentId:
                WriteSimpleValue(WrapInAngleBrackets(((AngleBracketValue) header).GetValue()), stream);
                break;
            case HeaderId.InReplyTo:
            case HeaderId.References:
                WriteMessageIdList((HeaderValueField) header, stream, currentLineLength);
                break;
            case HeaderId.Keywords:
                WriteKeywords((HeaderValueField) header, stream, currentLineLength);
                break;
            case HeaderId.Received:
                WriteReceived((TypedHeader) header, stream, currentLineLength);
                break;
            case HeaderId.Version:
                WriteSimpleValue(((HeaderField) header).GetValue(), stream);
                break;
            default:
                throw new ArgumentException("Invalid header.", nameof(header));
        }
    }

    /// <summary>
    /// Dispatch uses the id argument rather than the header's own Id. Content-Type and
    /// Content-Disposition both reduce to the joined parameter items.
    /// </summary>
    public static string FormatHeaderValue(HeaderEditor header, HeaderId id) {
        switch (id) {
            case HeaderId.ContentType:
            case HeaderId.ContentDisposition:
                return FormatParameters(header);
            case HeaderId.ContentTransferEncoding:
                return TransferEncoder.FormatTransferEncoding(((TransferEncodingHeader) header).GetEncoding());
            case HeaderId.MessageId:
            case HeaderId.ResentMessageId:
            case HeaderId.ReturnPath:
            case HeaderId.ContentId:
                return WrapInAngleBrackets(((AngleBracketValue) header).GetValue());
            case HeaderId.InReplyTo:
            case HeaderId.References:
                return FormatMessageIdList((HeaderValueField) header);
            case HeaderId.Keywords:
                return FormatKeywords((HeaderValueField) header);
            case HeaderId.Received:
                return FormatReceived((TypedHeader) header);
            case HeaderId.Version:
                return ((HeaderField) header).GetValue();
        }
        throw new ArgumentException("Invalid header.", nameof(id));
    }

    #region Static methods

    /// <summary>
    /// Exact, case-sensitive comparison: "boundary" yields Boundary, "memo-type" yields
    /// UnquotedHeaderParameter, and any other spelling, including "Boundary", yields
    /// HeaderParameter.
    /// </summary>
    internal static TokenKind GetParameterTokenKind(string name) {
        return name == "boundary" ? TokenKind.Boundary :
            name == "memo-type" ? TokenKind.UnquotedHeaderParameter : TokenKind.HeaderParameter;
    }

    #endregion
}

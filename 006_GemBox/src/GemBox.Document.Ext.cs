/// <summary>
/// Reads structured mail header values from a character reader into typed header objects, and turns
/// them back into stream bytes or plain strings. ParseField, WriteField and FormatField each switch
/// on the field kind and hand off to one private routine per kind. Content type and disposition
/// parameters are read through TryReadParameter, which must start on a ';'; each successful call
/// leaves the reader where the next ';' would be, so the parse loops keep calling it until it
/// returns false. MessageWriter emits a cache and its two entry tables in blocks of at most 100.
/// HslRgbConverter and PolarConverter are standalone float colour conversions.
/// </summary>
internal static class MimeHeaderCodec {
    private static string EncodeParameterValue(string value) {
        return HeaderCodec2.EncodeToken(value, TokenKind.HeaderParameter, false);
    }
    private static string EncodeAtomValue(string value) {
        return HeaderCodec2.EncodeToken(value, TokenKind.Atom, false);
    }
    private static string EncodeDispositionValue(string value) {
        return HeaderCodec2.EncodeToken(value, TokenKind.HeaderParameter, false);
    }
    /// <summary>
    /// Reads one ";name=value" parameter. It returns false when there is no ';' to start from, when
    /// input runs out, or when a quote stands where the name should begin; name may already be set
    /// when input runs out after it. A name not followed by '=' or ':' throws FormatException. When
    /// tokenKind is null, SelectParameterEncoding(name) picks the value's token kind.
    /// </summary>
    private static bool TryReadParameter(DisposableResource reader, out string name, out string value, System.Nullable<TokenKind> tokenKind) {
        name = null;
        value = null;
        // The || short-circuits, so CanRelease moves past the ';' only when one is present; a ';'
        // with nothing after it ends the list.
        if (reader.GetEndIndex() != ';' || !reader.CanRelease()) {
            return false;
        }
        HeaderCodec2.SkipFoldingSpace(reader, false);
        // A quote where a name should begin is not read as a parameter, so the caller's loop stops
        // here.
        if (reader.GetEndIndex() < 0 || reader.GetEndIndex() == '"') {
            return false;
        }
        System.Text.StringBuilder text = new System.Text.StringBuilder();
        try {
            // Running out of input in the middle of the name counts as "no parameter" rather than
            // as an error.
            HeaderCodec2.ReadHeaderToken(reader, text, TokenKind.HeaderParameter, true, true, false);
        }
        catch (System.IO.EndOfStreamException) {
            return false;
        }
        HeaderCodec2.SkipCfws(reader, true);
        name = text.ToString();
        // Both '=' and ':' are accepted between name and value. Anything else is a hard format
        // error, unlike the soft false returns above.
        if (reader.GetEndIndex() != '=' && reader.GetEndIndex() != ':') {
            throw new System.FormatException(ResourceStrings.GetString(-1865059872));
        }
        reader.CanRelease();
        try {
            HeaderCodec2.SkipCfws(reader, true);
        }
        catch (System.IO.EndOfStreamException) {
            return false;
        }
        text = new System.Text.StringBuilder();
        try {
            // A leading quote selects quoted-string reading. Otherwise the value is a bare token
            // whose accepted characters depend on the token kind.
            if (reader.GetEndIndex() == '"') {
                HeaderCodec2.ReadQuotedString(reader, text, false, false);
            }
            else {
                HeaderCodec2.ReadHeaderToken(reader, text, tokenKind ?? SelectParameterEncoding(name), false, false, false);
            }
        }
        catch (System.FormatException) {
            // Recovery covers one parameter name, compared case-insensitively. For it, the
            // unreadable value is replaced by a fixed resource string; every other name rethrows
            // the original FormatException.
            if (name.Equals(ResourceStrings.GetString(-1865264558), System.StringComparison.OrdinalIgnoreCase)) {
                text = new System.Text.StringBuilder(ResourceStrings.GetString(-1865060303));
                // Skips the rest of the bad value up to, but not past, the next ';' or the end, so
                // the following TryReadParameter call still finds its ';'.
                do {
                    if (!reader.CanRelease()) {
                        break;
                    }
                }
                while (reader.GetEndIndex() != ';');
            }
            else {
                throw;
            }
        }
        // Trailing comments and whitespace are consumed so the reader rests on whatever follows
        // the value, which is where the next call looks for ';'.
        HeaderCodec2.SkipCfws(reader, false);
        value = text.ToString();
        return true;
    }
    /// <summary>
    /// Writes one space and then the value's bytes as a single piece. There is no wrapping and no
    /// column tracking.
    /// </summary>
    private static void WriteRawValue(string value, System.IO.Stream stream) {
        byte[] bytes = StringJoiner2.bowl(value);
        stream.WriteByte((byte)' ');
        stream.Write(bytes, 0, bytes.Length);
    }
    /// <summary>
    /// Walks the history nodes in order, and each node with a predecessor is preceded by ';', so
    /// the first gets none. Example: nodes a and b produce prefix+"a", then ";", then prefix+"b".
    /// Each piece goes to WriteWrappedToken together with the running column. column is a local
    /// copy, so the caller never sees the final position.
    /// </summary>
    private static void WriteContentTypeParameters(EditableTextBase header, System.IO.Stream stream, int column) {
        foreach (LinkedNode2 parameter in header.GetHistory()) {
            if (parameter.Previous() != null) {
                stream.WriteByte((byte)';');
                column++;
            }
            HeaderCodec.WriteWrappedToken(ResourceStrings.GetString(-1865220374) + parameter.ToString(), stream, ref column);
        }
    }
    /// <summary>
    /// Joins the ToString text of each history node with a resource-string separator; an empty
    /// history gives an empty string.
    /// </summary>
    private static string FormatParameters(EditableTextBase header) {
        System.Text.StringBuilder text = new System.Text.StringBuilder();
        foreach (LinkedNode2 parameter in header.GetHistory()) {
            if (text.Length > 0) {
                text.Append(ResourceStrings.GetString(-1865154910));
            }
            text.Append(parameter.ToString());
        }
        return text.ToString();
    }
    /// <summary>
    /// Reads "type/subtype" and then the parameter list. The media type string is offered to jeu's
    /// constructor. If that throws ArgumentException, the format is derived from the Title
    /// parameter's extension, or set to ExtensionFormatUnknown when there is no title. Recognised
    /// parameter names fill dedicated slots on contentType, and each stored value records how many
    /// reader positions its parameter took.
    /// </summary>
    private static void ParseContentType(ContentTypeHeaderValue contentType, DisposableResource reader) {
        // History is cleared first, so parsing into the same header object again does not pile up
        // parameters from an earlier value.
        contentType.GetHistory().Clear();
        System.Text.StringBuilder mediaType = new System.Text.StringBuilder();
        HeaderCodec2.SkipCfws(reader, true);
        HeaderCodec2.ReadHeaderToken(reader, mediaType, TokenKind.Atom, false, true, false);
        // The condition consumes the '/' only when it is present; a media type without a subtype
        // stays a single token.
        if (reader.GetEndIndex() == '/' && reader.CanRelease()) {
            mediaType.Append('/');
            HeaderCodec2.ReadHeaderToken(reader, mediaType, TokenKind.Atom, false, true, false);
        }
        HeaderCodec2.SkipCfws(reader, false);
        System.Nullable<jeu> format = null;
        // This is the position after the media type and its trailing whitespace, before any
        // parameter; it is stored with the format node.
        int formatPosition = reader.GetStartIndex();
        try {
            format = new jeu(mediaType.ToString());
        }
        catch (System.ArgumentException) {
        }
        while (true) {
            // Example of a recorded span: if GetStartIndex is 12 here and 31 after
            // TryReadParameter returns, the parameter is stored with 19, covering its ';', name,
            // separator and value.
            int start = reader.GetStartIndex();
            string name, value;
            if (!TryReadParameter(reader, out name, out value, null)) {
                break;
            }
            // Lower-casing makes name matching case-insensitive, while the stored ParameterValue
            // keeps the name as written.
            string key = name.ToLowerInvariant();
            if (key == ResourceStrings.GetString(-1865264558)) {
                // Two specific values for this parameter are dropped, leaving whatever encoding
                // contentType already held.
                if (value.Equals(ResourceStrings.GetString(-1865060315), System.StringComparison.OrdinalIgnoreCase)) {
                    continue;
                }
                if (value.Equals(ResourceStrings.GetString(-1865264558), System.StringComparison.OrdinalIgnoreCase)) {
                    continue;
                }
                // Any other value is resolved to a System.Text.Encoding, with a fallback for
                // unrecognised names. It is stored together with GetEncodingName, a delegate that
                // gives text back.
                System.Text.Encoding encoding = EncodingResolver.GetEncodingOrFallback(value, true);
                contentType.ReplaceEncoding(new ParameterValue<System.Text.Encoding>(name, encoding, reader.GetStartIndex() - start, PasswordGenerator.GetEncodingName));
            }
            else if (key == ResourceStrings.GetString(-1865053103)) {
                contentType.ReplaceLabel(new ParameterValue<string>(name, value, reader.GetStartIndex() - start, EncodeAtomValue));
            }
            else if (key == ResourceStrings.GetString(-1865257806)) {
                contentType.ReplaceTitle(new ParameterValue<string>(name, value, reader.GetStartIndex() - start));
            }
            else if (key == ResourceStrings.GetString(-1865053118)) {
                contentType.ReplaceAuthor(new ParameterValue<string>(name, value, reader.GetStartIndex() - start, EncodeParameterValue));
            }
            else {
                // Unrecognised parameters are appended to the history in arrival order, which is
                // the order WriteContentTypeParameters and FormatParameters emit them.
                contentType.GetHistory().Add(new ParameterValue<string>(name, value, reader.GetStartIndex() - start));
            }
        }
        // Title is consulted only after every parameter has been read, so where it sits in the
        // list does not matter.
        if (!format.HasValue) {
            if (!string.IsNullOrEmpty(contentType.Title)) {
                format = FileFormatRegistry.FormatFromExtension(contentType.Title);
            }
            else {
                format = FileFormatRegistry.ExtensionFormatUnknown;
            }
        }
        // format has a value here: either construction succeeded or one of the two fallbacks
        // assigned it.
        contentType.ReplaceCollection(new SizedNode<jeu>(format.Value, formatPosition));
    }
    /// <summary>
    /// Works like ParseContentType, but every value is read as an UnquotedHeaderParameter token.
    /// Three names are parsed as dates, one as an integer size and one stored as the file name. All
    /// other parameters go to the history in order.
    /// </summary>
    private static void ParseContentDisposition(ContentDispositionHeader disposition, DisposableResource reader) {
        disposition.GetHistory().Clear();
        System.Text.StringBuilder dispositionType = new System.Text.StringBuilder();
        HeaderCodec2.SkipCfws(reader, true);
        HeaderCodec2.ReadHeaderToken(reader, dispositionType, TokenKind.Atom, false, true, false);
        HeaderCodec2.SkipCfws(reader, false);
        // The node holds the reader position after the type and its trailing whitespace, not a
        // span length as the parameters do.
        disposition.SetDispositionTypeToken(new SizedNode<string>(dispositionType.ToString(), reader.GetStartIndex()));
        while (true) {
            int start = reader.GetStartIndex();
            string name, value;
            // Passing a fixed token kind means SelectParameterEncoding is never consulted for
            // disposition parameters.
            if (!TryReadParameter(reader, out name, out value, TokenKind.UnquotedHeaderParameter)) {
                break;
            }
            string key = name.ToLowerInvariant();
            if (key == ResourceStrings.GetString(-1865052704)) {
                disposition.SetFileNameToken(new ParameterValue<string>(name, value, reader.GetStartIndex() - start, EncodeDispositionValue));
            }
            else if (key == ResourceStrings.GetString(-1865052719)) {
                // The date text is converted at parse time and stored with FormatQuoted as its
                // text delegate.
                System.DateTime date = DateTimeText.ParseDateTime(value);
                disposition.SetCreationDateToken(new ParameterValue<System.DateTime>(name, date, reader.GetStartIndex() - start, DateTimeText.FormatQuoted));
            }
            else if (key == ResourceStrings.GetString(-1865052723)) {
                System.DateTime date = DateTimeText.ParseDateTime(value);
                disposition.SetModificationDateToken(new ParameterValue<System.DateTime>(name, date, reader.GetStartIndex() - start, DateTimeText.FormatQuoted));
            }
            else if (key == ResourceStrings.GetString(-1865053147)) {
                System.DateTime date = DateTimeText.ParseDateTime(value);
                disposition.SetReadDateToken(new ParameterValue<System.DateTime>(name, date, reader.GetStartIndex() - start, DateTimeText.FormatQuoted));
            }
            else if (key == ResourceStrings.GetString(-1865161936)) {
                int size;
                // A size that is not an integer in invariant culture, such as "12kB" or one beyond
                // int range, is dropped and not kept in the history either.
                if (!int.TryParse(value, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out size)) {
                    continue;
                }
                disposition.SetSizeToken(new ParameterValue<int>(name, size, reader.GetStartIndex() - start, number => number.ToString(System.Globalization.CultureInfo.InvariantCulture)));
            }
            else {
                disposition.GetHistory().Add(new ParameterValue<string>(name, value, reader.GetStartIndex() - start));
            }
        }
    }
    /// <summary>
    /// Uses the same ';' separation as WriteContentTypeParameters, except for the parameter named
    /// by the file-name key from ParseContentDisposition. That one starts a fresh line with column
    /// reset to 0 and writes a fixed resource token. Its value then goes through WriteParameter
    /// with no width limit (int.MaxValue).
    /// </summary>
    private static void WriteContentDispositionParameters(EditableTextBase header, System.IO.Stream stream, int column) {
        foreach (LinkedNode2 parameter in header.GetHistory()) {
            if (parameter.Previous() != null) {
                stream.WriteByte((byte)';');
                column++;
            }
            // Date and size parameters fail this cast and take the generic path below.
            ParameterValue<string> textParameter = parameter as ParameterValue<string>;
            if (textParameter != null && textParameter.afyi().Equals(ResourceStrings.GetString(-1865052704), System.StringComparison.OrdinalIgnoreCase)) {
                stream.Write(HeaderCodec2.CrLf, 0, 2);
                column = 0;
                HeaderCodec.WriteWrappedToken(ResourceStrings.GetString(-1865060312), stream, ref column);
                HeaderCodec.WriteParameter(textParameter.GetValue(), stream, header.GetContent().ajbg(), true, ref column, int.MaxValue);
            }
            else {
                HeaderCodec.WriteWrappedToken(ResourceStrings.GetString(-1865220374) + parameter.ToString(), stream, ref column);
            }
        }
    }
    /// <summary>
    /// Reads one atom after leading comments and whitespace, and stores the value
    /// ContentEncoder.ParseEncoding maps it to. Nothing after the atom is read here.
    /// </summary>
    private static void ParseTransferEncoding(EnumSetting setting, DisposableResource reader) {
        System.Text.StringBuilder text = new System.Text.StringBuilder();
        HeaderCodec2.SkipCfws(reader, true);
        HeaderCodec2.ReadHeaderToken(reader, text, TokenKind.Atom, false, true, false);
        setting.AssignValue(ContentEncoder.ParseEncoding(text.ToString()));
    }
    /// <summary>
    /// Shared by MessageId, ResentMessageId and ReturnPath; the text ParseLooseMailbox returns
    /// becomes the raw name.
    /// </summary>
    private static void ParseMessageId(BracketedName header, DisposableResource reader) {
        header.SetRawName(AddressParser.ParseLooseMailbox(reader, false));
    }
    /// <summary>
    /// Copies every remaining character verbatim, with no whitespace, comment or bracket removal,
    /// so "&lt;a@b&gt;" is stored with its brackets. Empty input throws FormatException.
    /// </summary>
    private static void ParseContentId(BracketedName header, DisposableResource reader) {
        System.Text.StringBuilder text = new System.Text.StringBuilder();
        while (reader.GetEndIndex() >= 0) {
            text.Append((char)reader.GetEndIndex());
            reader.CanRelease();
        }
        if (text.Length == 0) {
            throw new System.FormatException(ResourceStrings.GetString(-1865060345));
        }
        header.SetRawName(text.ToString());
    }
    /// <summary>
    /// Surrounds the value with two resource strings; the closing one is the same string
    /// WriteIdList appends after each id.
    /// </summary>
    private static string WrapInAngleBrackets(string value) {
        return ResourceStrings.GetString(-1865223523) + value + ResourceStrings.GetString(-1865223481);
    }
    /// <summary>
    /// Each pass skips comments and whitespace and consumes at most one ',' or control character.
    /// It stops at end of input, or else parses one mailbox-style id; ids with no characters are
    /// not added.
    /// </summary>
    private static void ParseIdList(IdListHeaderValue header, DisposableResource reader) {
        System.Collections.Generic.List<string> ids = new System.Collections.Generic.List<string>();
        while (true) {
            HeaderCodec2.SkipCfws(reader, false);
            if (reader.GetEndIndex() == ',' || HeaderCodec2.IsControl(reader.GetEndIndex())) {
                reader.CanRelease();
            }
            if (reader.GetEndIndex() < 0) {
                break;
            }
            string id = AddressParser.ParseLooseMailbox(reader, false);
            // Enumerable.Any on a string is true when it has at least one character.
            if (System.Linq.Enumerable.Any(id)) {
                ids.Add(id);
            }
        }
        header.bogr().apkk(ids);
    }
    /// <summary>
    /// Each id is written as its own wrapped token: a resource prefix, the id and the closing
    /// resource string. The column is carried from token to token.
    /// </summary>
    private static void WriteIdList(IdListHeaderValue header, System.IO.Stream stream, int column) {
        for (int index = 0; index < header.bogr().Count; index++) {
            HeaderCodec.WriteWrappedToken(ResourceStrings.GetString(-1865056599) + header.bogr()[index] + ResourceStrings.GetString(-1865223481), stream, ref column);
        }
    }
    /// <summary>
    /// The first id opens with '&lt;', later ids open with a resource separator, and every id
    /// closes with '&gt;'. Example: ids x and y give "&lt;x&gt;", then the separator, "y" and
    /// "&gt;". An empty list gives "".
    /// </summary>
    private static string FormatIdList(IdListHeaderValue header) {
        System.Text.StringBuilder text = new System.Text.StringBuilder();
        for (int index = 0; index < header.bogr().Count; index++) {
            if (index == 0) {
                text.Append('<');
            }
            else {
                text.Append(ResourceStrings.GetString(-1865056599));
            }
            text.Append(header.bogr()[index]);
            text.Append('>');
        }
        return text.ToString();
    }
    /// <summary>
    /// Reads comma-separated phrases with whitespace allowed around each. After a phrase only ','
    /// or end of input may follow, otherwise FormatException is thrown. Example: "a, b," yields a
    /// and b, because the trailing comma is followed by end of input on the next pass. Empty input
    /// yields an empty list.
    /// </summary>
    private static void ParseKeywords(IdListHeaderValue header, DisposableResource reader) {
        System.Collections.Generic.List<string> keywords = new System.Collections.Generic.List<string>();
        while (true) {
            HeaderCodec2.SkipWhitespace(reader, false);
            if (reader.GetEndIndex() < 0) {
                break;
            }
            System.Text.StringBuilder keyword = new System.Text.StringBuilder();
            HeaderCodec2.ReadHeaderToken(reader, keyword, TokenKind.Phrase, false, true, false);
            keywords.Add(keyword.ToString());
            HeaderCodec2.SkipWhitespace(reader, false);
            if (reader.GetEndIndex() >= 0) {
                if (reader.GetEndIndex() == ',') {
                    reader.CanRelease();
                    continue;
                }
                throw new System.FormatException(ResourceStrings.GetString(-1865060256));
            }
            break;
        }
        header.bogr().apkk(keywords);
    }
    /// <summary>
    /// Keywords after the first are preceded by ','. When the column then passes 78, a CRLF is
    /// written and the column reset, and the space written next starts the continuation line as
    /// header folding requires. Each keyword goes through WriteParameter with a 78-column limit.
    /// </summary>
    private static void WriteKeywords(IdListHeaderValue header, System.IO.Stream stream, int column) {
        for (int index = 0; index < header.bogr().Count; index++) {
            if (index > 0) {
                stream.WriteByte((byte)',');
                column++;
                if (column > 78) {
                    stream.Write(HeaderCodec2.CrLf, 0, 2);
                    column = 0;
                }
            }
            stream.WriteByte((byte)' ');
            column++;
            HeaderCodec.WriteParameter(header.bogr()[index], stream, header.GetContent().ajbg(), true, ref column, 78);
        }
    }
    /// <summary>
    /// Each keyword is encoded as a Phrase token and joined with a resource separator; unlike
    /// WriteKeywords, the result has no line breaks.
    /// </summary>
    private static string FormatKeywords(IdListHeaderValue header) {
        System.Text.StringBuilder text = new System.Text.StringBuilder();
        for (int index = 0; index < header.bogr().Count; index++) {
            if (index > 0) {
                text.Append(ResourceStrings.GetString(-1865244128));
            }
            text.Append(HeaderCodec2.EncodeToken(header.bogr()[index], TokenKind.Phrase, false));
        }
        return text.ToString();
    }
    /// <summary>
    /// Works on the reader's whole text rather than its current position: everything before the
    /// last ';' is the name and the rest is the date. Example: "a;b; date" splits at the second
    /// ';', so the name is "a;b". A text with no ';' makes LastIndexOf return -1 and Substring
    /// throw ArgumentOutOfRangeException.
    /// </summary>
    private static void ParseReceived(ObservedValues received, StringCharReader reader) {
        int separator = reader.GetText().LastIndexOf(';');
        string name = reader.GetText().Substring(0, separator);
        string dateText = reader.GetText().Substring(separator + 1);
        // The name node records the split index, which equals the name's length.
        received.BindName(new SizedNode<string>(name, separator));
        StringCharReader dateReader = new StringCharReader(dateText);
        // Comments and whitespace after the ';' are skipped before the date is parsed, and the
        // timestamp node records the date reader's position afterwards.
        HeaderCodec2.SkipCfws(dateReader, true);
        System.DateTime timestamp = DateTimeText.ParseDateTime(dateReader);
        received.BindTimestamp(new SizedNode<System.DateTime>(timestamp, dateReader.GetStartIndex(), DateTimeText.Format));
    }
    /// <summary>
    /// String readers take the last-';' path above. Any other reader is read up to its first ';',
    /// which is consumed; reaching the end first calls ThrowEndOfStream. The timestamp node records
    /// how many positions the skip and date parse used.
    /// </summary>
    private static void ParseReceived(ObservedValues received, DisposableResource reader) {
        StringCharReader stringReader = reader as StringCharReader;
        if (stringReader != null) {
            ParseReceived(received, stringReader);
            return;
        }
        bool done = false;
        System.Text.StringBuilder name = new System.Text.StringBuilder();
        while (!done) {
            int current = reader.GetEndIndex();
            if (current == -1) {
                HeaderCodec2.ThrowEndOfStream();
            }
            else if (current == ';') {
                reader.CanRelease();
                done = true;
            }
            else {
                name.Append((char)reader.GetEndIndex());
                reader.CanRelease();
            }
        }
        received.BindName(new SizedNode<string>(name.ToString(), reader.GetStartIndex()));
        int start = reader.GetStartIndex();
        HeaderCodec2.SkipCfws(reader, true);
        System.DateTime timestamp = DateTimeText.ParseDateTime(reader);
        received.BindTimestamp(new SizedNode<System.DateTime>(timestamp, reader.GetStartIndex() - start, DateTimeText.Format));
    }
    /// <summary>
    /// Writes a space, then the name through WriteParameter with a 78-column limit, then ';'. The
    /// date and its leading space move to a new line when they would pass column 78. Example: at
    /// column 60 with a 31-byte date, 60 + 31 + 1 = 92 &gt; 78, so CRLF comes first.
    /// </summary>
    private static void WriteReceived(ObservedValues received, System.IO.Stream stream, int column) {
        stream.WriteByte((byte)' ');
        column++;
        HeaderCodec.WriteParameter(received.GetName(), stream, null, false, ref column, 78);
        stream.WriteByte((byte)';');
        column++;
        byte[] dateBytes = StringJoiner2.bowl(DateTimeText.Format(received.GetTimestamp()));
        if (column + dateBytes.Length + 1 > 78) {
            stream.Write(HeaderCodec2.CrLf, 0, 2);
        }
        stream.WriteByte((byte)' ');
        stream.Write(dateBytes, 0, dateBytes.Length);
    }
    /// <summary>
    /// Joins name and formatted timestamp with a resource separator, without folding.
    /// </summary>
    private static string FormatReceived(ObservedValues received) {
        return received.GetName() + ResourceStrings.GetString(-1865154910) + DateTimeText.Format(received.GetTimestamp());
    }
    /// <summary>
    /// Keeps only digits and '.'. On any other character it skips comments and whitespace, then
    /// keeps the character it lands on if that is a digit or '.'. Example: "1 .0" gives "1.0". The
    /// do-while reads before advancing, so the first character counts.
    /// </summary>
    private static void ParseVersion(VersionHeaderValue version, DisposableResource reader) {
        System.Text.StringBuilder text = new System.Text.StringBuilder();
        do {
            if (HeaderCodec2.IsDigit(reader.GetEndIndex()) || reader.GetEndIndex() == '.') {
                text.Append((char)reader.GetEndIndex());
            }
            else {
                HeaderCodec2.SkipCfws(reader, false);
                if (HeaderCodec2.IsDigit(reader.GetEndIndex()) || reader.GetEndIndex() == '.') {
                    text.Append((char)reader.GetEndIndex());
                }
            }
        }
        while (reader.CanRelease());
        version.bywy(text.ToString());
    }
    /// <summary>
    /// Dispatches on the field kind from header.GetContent().ajbc(). The header must be the
    /// matching subtype or the cast throws InvalidCastException, and kinds not listed throw
    /// ArgumentException.
    /// </summary>
    public static void ParseField(EditableTextBase header, DisposableResource reader) {
        switch (header.GetContent().ajbc()) {
            case MailHeaderField.ContentType:
                ParseContentType((ContentTypeHeaderValue)header, reader);
                return;
            case MailHeaderField.ContentDisposition:
                ParseContentDisposition((ContentDispositionHeader)header, reader);
                return;
            case MailHeaderField.ContentTransferEncoding:
                ParseTransferEncoding((EnumSetting)header, reader);
                return;
            case MailHeaderField.MessageId:
            case MailHeaderField.ResentMessageId:
            case MailHeaderField.ReturnPath:
                ParseMessageId((BracketedName)header, reader);
                return;
            case MailHeaderField.ContentId:
                ParseContentId((BracketedName)header, reader);
                return;
            case MailHeaderField.InReplyTo:
            case MailHeaderField.References:
                ParseIdList((IdListHeaderValue)header, reader);
                return;
            case MailHeaderField.Keywords:
                ParseKeywords((IdListHeaderValue)header, reader);
                return;
            case MailHeaderField.Received:
                ParseReceived((ObservedValues)header, reader);
                return;
            case MailHeaderField.Version:
                ParseVersion((VersionHeaderValue)header, reader);
                return;
            default:
                throw new System.ArgumentException(ResourceStrings.GetString(-1865060278), ResourceStrings.GetString(-1865060181));
        }
    }
    /// <summary>
    /// Output counterpart of ParseField; column is the position already used on the current line.
    /// Transfer encoding, the bracketed ids and Version go through WriteRawValue, which ignores
    /// column.
    /// </summary>
    public static void WriteField(EditableTextBase header, System.IO.Stream stream, int column) {
        switch (header.GetContent().ajbc()) {
            case MailHeaderField.ContentType:
                WriteContentTypeParameters(header, stream, column);
                return;
            case MailHeaderField.ContentDisposition:
                WriteContentDispositionParameters(header, stream, column);
                return;
            case MailHeaderField.ContentTransferEncoding:
                WriteRawValue(ContentEncoder.EncodingName(((EnumSetting)header).GetValue()), stream);
                return;
            case MailHeaderField.MessageId:
            case MailHeaderField.ResentMessageId:
            case MailHeaderField.ReturnPath:
            case MailHeaderField.ContentId:
                WriteRawValue(WrapInAngleBrackets(((BracketedName)header).GetName()), stream);
                return;
            case MailHeaderField.InReplyTo:
            case MailHeaderField.References:
                WriteIdList((IdListHeaderValue)header, stream, column);
                return;
            case MailHeaderField.Keywords:
                WriteKeywords((IdListHeaderValue)header, stream, column);
                return;
            case MailHeaderField.Received:
                WriteReceived((ObservedValues)header, stream, column);
                return;
            case MailHeaderField.Version:
                WriteRawValue(((VersionHeaderValue)header).bywx(), stream);
                return;
            default:
                throw new System.ArgumentException(ResourceStrings.GetString(-1865060278), ResourceStrings.GetString(-1865060208));
        }
    }
    /// <summary>
    /// The field kind is passed in rather than read from the header, and every result is a single
    /// string. ContentType and ContentDisposition share FormatParameters.
    /// </summary>
    public static string FormatField(EditableTextBase header, MailHeaderField field) {
        switch (field) {
            case MailHeaderField.ContentType:
            case MailHeaderField.ContentDisposition:
                return FormatParameters(header);
            case MailHeaderField.ContentTransferEncoding:
                return ContentEncoder.EncodingName(((EnumSetting)header).GetValue());
            case MailHeaderField.MessageId:
            case MailHeaderField.ResentMessageId:
            case MailHeaderField.ReturnPath:
            case MailHeaderField.ContentId:
                return WrapInAngleBrackets(((BracketedName)header).GetName());
            case MailHeaderField.InReplyTo:
            case MailHeaderField.References:
                return FormatIdList((IdListHeaderValue)header);
            case MailHeaderField.Keywords:
                return FormatKeywords((IdListHeaderValue)header);
            case MailHeaderField.Received:
                return FormatReceived((ObservedValues)header);
            case MailHeaderField.Version:
                return ((VersionHeaderValue)header).bywx();
            default:
                throw new System.ArgumentException(ResourceStrings.GetString(-1865060278), ResourceStrings.GetString(-1865060219));
        }
    }
    /// <summary>
    /// Compares the name exactly and case-sensitively against the label and title keys used in
    /// ParseContentType. A name that differs only in case falls through to HeaderParameter.
    /// </summary>
    internal static TokenKind SelectParameterEncoding(string name) {
        if (name == ResourceStrings.GetString(-1865053103)) {
            return TokenKind.Boundary;
        }
        if (name == ResourceStrings.GetString(-1865257806)) {
            return TokenKind.UnquotedHeaderParameter;
        }
        return TokenKind.HeaderParameter;
    }
}
/// <summary>
/// Serialises a ScopedCache by calling the writing methods inherited from egv in a fixed sequence.
/// </summary>
internal sealed class MessageWriter : egv {
    internal MessageWriter(System.IO.Stream stream) : base(stream) {
    }
    /// <summary>
    /// The order is: an opening call with the source's btyn() text and the scope; an optional
    /// reference to the parent's source; the scope; three keyed values (source btyn(), the constant
    /// one, and one or zero for root); optional qgq; then the ownValues and mdc tables. Null or
    /// empty parts are left out rather than written empty.
    /// </summary>
    public void WriteMessage(ScopedCache cache) {
        auyq(cache.GetSource().btyn().ToString(), cache.GetScope());
        auyr();
        if (cache.GetParentCache() != null) {
            aazf(cache.GetParentCache().GetSource().btyn());
            aayv(ResourceStrings.GetString(-1864711601));
            aayo();
            aayo();
        }
        auyt(cache.GetScope());
        auyu(Utf8Sequence.FromString(ResourceStrings.GetString(-1864712004)), cache.GetSource().btyn());
        auyu(Utf8Sequence.FromString(ResourceStrings.GetString(-1864710240)), CachedNumber.One);
        auyu(Utf8Sequence.FromString(ResourceStrings.GetString(-1864710255)), cache.GetIsRoot() ? CachedNumber.One : CachedNumber.Zero);
        aayo();
        if (cache.qgq != null && cache.qgq.Length != 0) {
            auyv(cache.qgq);
        }
        if (cache.ownValues != null && cache.ownValues.Count > 0) {
            WriteEntries(cache.ownValues, ResourceStrings.GetString(-1864712000), ResourceStrings.GetString(-1864710342));
        }
        if (cache.mdc != null && cache.mdc.Count > 0) {
            WriteEntries(cache.mdc, ResourceStrings.GetString(-1864710314), ResourceStrings.GetString(-1864710333));
        }
        auys();
    }
    /// <summary>
    /// Splits entries into blocks of at most 100, each opened by its count and beginKeyword and
    /// closed by endKeyword. Example: 250 entries give blocks of 100, 100 and 50. After the first
    /// 100, inBlock is 0 with 150 remaining, so a new block of 100 opens, then one of 50. Exactly
    /// 100 entries give one block.
    /// </summary>
    private void WriteEntries(System.Collections.Generic.IDictionary<ByteSlice, int> entries, string beginKeyword, string endKeyword) {
        int remaining = entries.Count;
        int inBlock = System.Math.Min(remaining, 100);
        remaining -= inBlock;
        aazc(inBlock);
        aayv(beginKeyword);
        aayo();
        foreach (System.Collections.Generic.KeyValuePair<ByteSlice, int> entry in entries) {
            aazm(entry.Key, false, false);
            aazc(entry.Value);
            aayo();
            inBlock--;
            // The remaining > 0 test keeps a block from opening after the last entry; the lines
            // after the loop close the final block.
            if (inBlock == 0 && remaining > 0) {
                inBlock = System.Math.Min(remaining, 100);
                remaining -= inBlock;
                aayv(endKeyword);
                aayo();
                aayo();
                aazc(inBlock);
                aayv(beginKeyword);
                aayo();
            }
        }
        aayv(endKeyword);
        aayo();
        aayo();
    }
}
/// <summary>
/// Converts between HSL values held in HsvColor (hue in degrees, saturation, and Value used as
/// lightness) and RGB float triples, with Tolerances.azln as the near-zero threshold.
/// </summary>
internal sealed class HslRgbConverter {
    public HslRgbConverter() {
    }
    /// <summary>
    /// Hue is scaled from degrees to 0..1. Lightness near zero gives black, and near-zero
    /// saturation gives grey equal to the lightness. Otherwise each channel samples the hue shifted
    /// by a third between lower and upper bounds. Example: lightness 0.25 and saturation 0.5 give
    /// upper 0.375 and lower 0.125.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public ColorVector2 HslToRgb(in HsvColor color) {
        float lightness, saturation, upper;
        float hue = color.Hue / 360f;
        float red = 0f;
        float green = 0f;
        float blue = 0f;
        saturation = color.Saturation;
        lightness = color.Value;
        if (System.MathF.Abs(lightness) > Tolerances.azln) {
            if (System.MathF.Abs(saturation) < Tolerances.azln) {
                float gray = lightness;
                blue = gray;
                green = gray;
                red = gray;
            }
            else {
                // Above lightness 0.5, the form L + S − L·S keeps upper at most 1 for saturation
                // up to 1.
                upper = lightness < 0.5f ? lightness * (1f + saturation) : lightness + saturation - lightness * saturation;
                float lower = 2f * lightness - upper;
                red = HueToChannel(lower, upper, hue + 0.3333333f);
                green = HueToChannel(lower, upper, hue);
                blue = HueToChannel(lower, upper, hue - 0.3333333f);
            }
        }
        return new ColorVector2(red, green, blue);
    }
    /// <summary>
    /// Lightness is the midpoint of the largest and smallest channel, and near-equal channels give
    /// hue 0 and saturation 0. Hue comes from the sector of the largest channel, checked red first,
    /// times 60. Example: (1, 0, 0.5) gives (0 − 0.5)/1 × 60 = −30, wrapped to 330, and saturation
    /// 1/(1 + 0) = 1.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public HsvColor RgbToHsl(in ColorVector2 color) {
        float hue, max, delta;
        float red = color.bmbt;
        float green = color.bmbu;
        float blue = color.bmbv;
        max = System.MathF.Max(red, System.MathF.Max(green, blue));
        float min = System.MathF.Min(red, System.MathF.Min(green, blue));
        delta = max - min;
        hue = 0f;
        float saturation = 0f;
        float lightness = (max + min) / 2f;
        if (System.MathF.Abs(delta) < Tolerances.azln) {
            return new HsvColor(0f, saturation, lightness);
        }
        if (System.MathF.Abs(red - max) < Tolerances.azln) {
            hue = (green - blue) / delta;
        }
        else if (System.MathF.Abs(green - max) < Tolerances.azln) {
            hue = 2f + (blue - red) / delta;
        }
        else if (System.MathF.Abs(blue - max) < Tolerances.azln) {
            hue = 4f + (red - green) / delta;
        }
        hue *= 60f;
        if (hue < 0f) {
            hue += 360f;
        }
        // Each formula divides by the distance to the nearer lightness extreme, so saturation
        // stays within 0..1 for channels in 0..1; delta is above tolerance here, so neither
        // denominator is zero.
        if (lightness <= 0.5f) {
            saturation = delta / (max + min);
        }
        else {
            saturation = delta / (2f - max - min);
        }
        return new HsvColor(hue, saturation, lightness);
    }
    /// <summary>
    /// The channel rises linearly from lower to upper over the first sixth, stays at upper until
    /// one half, falls back by two thirds, and is lower beyond that.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    private static float HueToChannel(float lower, float upper, float hue) {
        hue = WrapUnit(hue);
        if (hue < 0.1666667f) {
            return lower + (upper - lower) * 6f * hue;
        }
        if (hue < 0.5f) {
            return upper;
        }
        if (hue < 0.6666667f) {
            return lower + (upper - lower) * (0.6666667f - hue) * 6f;
        }
        return lower;
    }
    /// <summary>
    /// For a hue in 0..1 shifted by at most a third, as HslToRgb passes it, the value lies in
    /// [−1/3, 4/3], and one shift by 1 brings it into 0..1.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    private static float WrapUnit(float value) {
        if (value < 0f) {
            value++;
        }
        else if (value > 1f) {
            value--;
        }
        return value;
    }
}
internal sealed class PolarConverter {
    public PolarConverter() {
    }
    /// <summary>
    /// Converts a polar colour (lightness, chroma, hue angle in degrees) to cartesian form. The
    /// angle is turned into radians, x is chroma times cosine and y is chroma times sine, while
    /// lightness and bmdo pass through unchanged. Example: chroma 10 at 90° gives x near 0 and y
    /// 10.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public LuvColor ToCartesian(in gvq color) {
        float lightness = color.bmdl;
        float chroma = color.bmdm;
        float angle = AngleConverter.DegreesToRadians(color.bmdn);
        float x = chroma * System.MathF.Cos(angle);
        float y = chroma * System.MathF.Sin(angle);
        return new LuvColor(lightness, x, y, color.bmdo);
    }
}

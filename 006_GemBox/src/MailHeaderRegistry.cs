/*
 * Maps each known mail header field to its header name text and a format class, and answers
 * lookups in both directions. The static names table is the one shared source. The per-field
 * getters and GetHeaderName read names from it, ReadFlags and its two wrappers turn its format
 * value into two booleans, and FindHeaderByName scans it to map text back to a field, falling back
 * to Extension or Custom. CreateHeaderValue picks a parsed value type for a few fields, and the
 * two range checks test raw enum numbers.
 */
using System;

internal static class MailHeaderRegistry
{
    /// <summary>
    /// Custom and Extension have no entry, so an indexer lookup on them would throw; ReadFlags
    /// checks for them before its lookup and GetHeaderName after a failed TryGetValue. Nothing in
    /// this class writes to the table after initialization.
    /// </summary>
    private static readonly System.Collections.Generic.Dictionary<MailHeaderField, HeaderInfo> names = new System.Collections.Generic.Dictionary<MailHeaderField, HeaderInfo>()
    {
        { MailHeaderField.Version, new HeaderInfo(ResourceStrings.GetString(-1865055462), HeaderFormat.Structured) },
        { MailHeaderField.Date, new HeaderInfo(ResourceStrings.GetString(-1865055369), HeaderFormat.Formatted) },
        { MailHeaderField.From, new HeaderInfo(ResourceStrings.GetString(-1865055364), HeaderFormat.Formatted) },
        { MailHeaderField.Sender, new HeaderInfo(ResourceStrings.GetString(-1865055391), HeaderFormat.Formatted) },
        { MailHeaderField.To, new HeaderInfo(ResourceStrings.GetString(-1865055404), HeaderFormat.Formatted) },
        { MailHeaderField.Cc, new HeaderInfo(ResourceStrings.GetString(-1865055397), HeaderFormat.Formatted) },
        { MailHeaderField.Bcc, new HeaderInfo(ResourceStrings.GetString(-1865055422), HeaderFormat.Formatted) },
        { MailHeaderField.MessageId, new HeaderInfo(ResourceStrings.GetString(-1865055416), HeaderFormat.Structured) },
        { MailHeaderField.ResentDate, new HeaderInfo(ResourceStrings.GetString(-1865055321), HeaderFormat.Formatted) },
        { MailHeaderField.ResentFrom, new HeaderInfo(ResourceStrings.GetString(-1865055339), HeaderFormat.Formatted) },
        { MailHeaderField.ResentSender, new HeaderInfo(ResourceStrings.GetString(-1865055357), HeaderFormat.Formatted) },
        { MailHeaderField.ResentTo, new HeaderInfo(ResourceStrings.GetString(-1865055233), HeaderFormat.Formatted) },
        { MailHeaderField.ResentCc, new HeaderInfo(ResourceStrings.GetString(-1865055249), HeaderFormat.Formatted) },
        { MailHeaderField.ResentBcc, new HeaderInfo(ResourceStrings.GetString(-1865055265), HeaderFormat.Formatted) },
        { MailHeaderField.ResentMessageId, new HeaderInfo(ResourceStrings.GetString(-1865055282), HeaderFormat.Structured) },
        { MailHeaderField.ReplyTo, new HeaderInfo(ResourceStrings.GetString(-1865055706), HeaderFormat.Formatted) },
        { MailHeaderField.InReplyTo, new HeaderInfo(ResourceStrings.GetString(-1865055721), HeaderFormat.Structured) },
        { MailHeaderField.References, new HeaderInfo(ResourceStrings.GetString(-1865055739), HeaderFormat.Structured) },
        { MailHeaderField.Subject, new HeaderInfo(ResourceStrings.GetString(-1865338455), HeaderFormat.None) },
        { MailHeaderField.Comments, new HeaderInfo(ResourceStrings.GetString(-1865338369), HeaderFormat.None) },
        { MailHeaderField.Keywords, new HeaderInfo(ResourceStrings.GetString(-1865338415), HeaderFormat.Structured) },
        { MailHeaderField.ReturnPath, new HeaderInfo(ResourceStrings.GetString(-1865055628), HeaderFormat.Structured) },
        { MailHeaderField.Received, new HeaderInfo(ResourceStrings.GetString(-1865055646), HeaderFormat.Structured) },
        { MailHeaderField.ReturnReceiptTo, new HeaderInfo(ResourceStrings.GetString(-1865055661), HeaderFormat.Formatted) },
        { MailHeaderField.DispositionNotificationTo, new HeaderInfo(ResourceStrings.GetString(-1865055669), HeaderFormat.Formatted) },
        { MailHeaderField.ContentId, new HeaderInfo(ResourceStrings.GetString(-1865055575), HeaderFormat.Structured) },
        { MailHeaderField.ContentType, new HeaderInfo(ResourceStrings.GetString(-1865055592), HeaderFormat.Structured) },
        { MailHeaderField.ContentDisposition, new HeaderInfo(ResourceStrings.GetString(-1865055499), HeaderFormat.Structured) },
        { MailHeaderField.ContentDescription, new HeaderInfo(ResourceStrings.GetString(-1865055509), HeaderFormat.None) },
        { MailHeaderField.ContentTransferEncoding, new HeaderInfo(ResourceStrings.GetString(-1865055551), HeaderFormat.Structured) },
        { MailHeaderField.ContentLocation, new HeaderInfo(ResourceStrings.GetString(-1865348871), HeaderFormat.Structured) },
        { MailHeaderField.Priority, new HeaderInfo(ResourceStrings.GetString(-1865055967), HeaderFormat.Formatted) },
        { MailHeaderField.Importance, new HeaderInfo(ResourceStrings.GetString(-1865055982), HeaderFormat.Formatted) },
    };

    /// <summary>For internal use only.</summary>
    public static string GetVersionText() { return names[MailHeaderField.Version].GetName(); }

    /// <summary>For internal use only.</summary>
    public static string GetDateText() { return names[MailHeaderField.Date].GetName(); }

    /// <summary>For internal use only.</summary>
    public static string GetFromText() { return names[MailHeaderField.From].GetName(); }

    /// <summary>For internal use only.</summary>
    public static string GetSenderText() { return names[MailHeaderField.Sender].GetName(); }

    /// <summary>For internal use only.</summary>
    public static string GetToText() { return names[MailHeaderField.To].GetName(); }

    /// <summary>For internal use only.</summary>
    public static string GetCcText() { return names[MailHeaderField.Cc].GetName(); }

    /// <summary>For internal use only.</summary>
    public static string GetBccText() { return names[MailHeaderField.Bcc].GetName(); }

    /// <summary>For internal use only.</summary>
    public static string GetMessageIdText() { return names[MailHeaderField.MessageId].GetName(); }

    /// <summary>For internal use only.</summary>
    public static string GetResentDateText() { return names[MailHeaderField.ResentDate].GetName(); }

    /// <summary>For internal use only.</summary>
    public static string GetResentFromText() { return names[MailHeaderField.ResentFrom].GetName(); }

    /// <summary>For internal use only.</summary>
    public static string GetResentSenderText() { return names[MailHeaderField.ResentSender].GetName(); }

    /// <summary>For internal use only.</summary>
    public static string GetResentToText() { return names[MailHeaderField.ResentTo].GetName(); }

    /// <summary>For internal use only.</summary>
    public static string GetResentCcText() { return names[MailHeaderField.ResentCc].GetName(); }

    /// <summary>For internal use only.</summary>
    public static string GetResentBccText() { return names[MailHeaderField.ResentBcc].GetName(); }

    /// <summary>For internal use only.</summary>
    public static string GetResentMessageIdText() { return names[MailHeaderField.ResentMessageId].GetName(); }

    /// <summary>For internal use only.</summary>
    public static string GetReplyToText() { return names[MailHeaderField.ReplyTo].GetName(); }

    /// <summary>For internal use only.</summary>
    public static string GetInReplyToText() { return names[MailHeaderField.InReplyTo].GetName(); }

    /// <summary>For internal use only.</summary>
    public static string GetReferencesText() { return names[MailHeaderField.References].GetName(); }

    /// <summary>For internal use only.</summary>
    public static string GetSubjectText() { return names[MailHeaderField.Subject].GetName(); }

    /// <summary>For internal use only.</summary>
    public static string GetCommentsText() { return names[MailHeaderField.Comments].GetName(); }

    /// <summary>For internal use only.</summary>
    public static string GetKeywordsText() { return names[MailHeaderField.Keywords].GetName(); }

    /// <summary>For internal use only.</summary>
    public static string GetReturnPathText() { return names[MailHeaderField.ReturnPath].GetName(); }

    /// <summary>For internal use only.</summary>
    public static string GetReceivedText() { return names[MailHeaderField.Received].GetName(); }

    /// <summary>For internal use only.</summary>
    public static string GetContentIdText() { return names[MailHeaderField.ContentId].GetName(); }

    /// <summary>For internal use only.</summary>
    public static string GetContentTypeText() { return names[MailHeaderField.ContentType].GetName(); }

    /// <summary>For internal use only.</summary>
    public static string GetContentDispositionText() { return names[MailHeaderField.ContentDisposition].GetName(); }

    /// <summary>For internal use only.</summary>
    public static string GetContentDescriptionText() { return names[MailHeaderField.ContentDescription].GetName(); }

    /// <summary>For internal use only.</summary>
    public static string GetContentTransferEncodingText() { return names[MailHeaderField.ContentTransferEncoding].GetName(); }

    /// <summary>
    /// True for entries marked Formatted or Structured, because Structured contains the Formatted
    /// bit; false for None entries and for Custom and Extension.
    /// </summary>
    internal static bool IsFormatted(MailHeaderField name)
    {
        bool formatted, structured;
        ReadFlags(name, out formatted, out structured);

        return formatted;
    }

    /// <summary>
    /// True only for entries marked Structured; for example, ContentType gives true while Date and
    /// Subject give false.
    /// </summary>
    internal static bool IsStructured(MailHeaderField name)
    {
        bool formatted, structured;
        // The out arguments are passed in swapped order, so the local named formatted receives
        // ReadFlags' structured flag, and that flag is what is returned.
        ReadFlags(name, out structured, out formatted);

        return formatted;
    }

    /// <summary>
    /// Custom and Extension are answered before the lookup because names has no key for them; any
    /// field without an entry would make the Dictionary indexer throw KeyNotFoundException.
    /// </summary>
    internal static void ReadFlags(MailHeaderField name, out bool formatted, out bool structured)
    {
        if (name == MailHeaderField.Custom || name == MailHeaderField.Extension)
        {
            formatted = false;
            structured = false;

            return;
        }

        HeaderInfo definition = names[name];

        // Any set low bit counts as formatted, so Structured (3) also reads as formatted.
        formatted = (definition.GetFormat() & HeaderFormat.Formatted) != 0;
        // Both bits are required here: Formatted (1) & 3 gives 1, not 3. So ContentType yields
        // formatted true and structured true, Date yields true and false, and Subject yields false
        // for both.
        structured = (definition.GetFormat() & HeaderFormat.Structured) == HeaderFormat.Structured;
    }

    /// <summary>
    /// True when the field's underlying number is 35 to 40 inclusive; the test uses raw enum
    /// values, so it depends on how MailHeaderField is numbered, not on names.
    /// </summary>
    internal static bool IsFirstRange(MailHeaderField name)
    {
        int value = (int)name;
        if (value >= 35 && value <= 40)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Same raw-number test over two inclusive bands, 12 to 16 and 19 to 23; for example, 17, 18
    /// and 24 give false.
    /// </summary>
    internal static bool IsSecondRange(MailHeaderField name)
    {
        int value = (int)name;
        if ((value >= 12 && value <= 16) || (value >= 19 && value <= 23))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Chooses a parsed value object from the field carried in nameAndValue. Every field marked
    /// Formatted, every None field, and ContentLocation fall to the default branch and get null.
    /// </summary>
    internal static EditableTextBase CreateHeaderValue(AddressHeader nameAndValue)
    {
        switch (nameAndValue.GetName())
        {
            case MailHeaderField.Version:
                return new VersionHeaderValue(nameAndValue);

            case MailHeaderField.Received:
                return new ObservedValues(nameAndValue);

            case MailHeaderField.ContentType:
                return new ContentTypeHeaderValue(nameAndValue);

            case MailHeaderField.ContentDisposition:
                return new ContentDispositionHeader(nameAndValue);

            case MailHeaderField.ContentTransferEncoding:
                return new EnumSetting(nameAndValue);

            // These three fields share one value type built with the flag true; ContentId below
            // uses the same type with false.
            case MailHeaderField.MessageId:
            case MailHeaderField.ResentMessageId:
            case MailHeaderField.ReturnPath:
                return new BracketedName(nameAndValue, true);

            case MailHeaderField.ContentId:
                return new BracketedName(nameAndValue, false);

            // Three Structured fields share the list value type.
            case MailHeaderField.InReplyTo:
            case MailHeaderField.References:
            case MailHeaderField.Keywords:
                return new IdListHeaderValue(nameAndValue);

            default:
                break;
        }

        return null;
    }

    /// <summary>For internal use only.</summary>
    /// <remarks>Throws <see cref="NotSupportedException" /> if the header name is not supported.</remarks>
    public static string GetHeaderName(MailHeaderField name)
    {
        // Unlike the getters, reports an unknown field with its own exception type instead of the
        // indexer's KeyNotFoundException.
        HeaderInfo headerDefinition;
        if (!names.TryGetValue(name, out headerDefinition))
        {
            // Custom and Extension get NotSupportedException; any other field absent from names
            // gets InvalidOperationException. Both messages put the field's enum name between two
            // resource strings.
            if (name == MailHeaderField.Custom || name == MailHeaderField.Extension)
                throw new NotSupportedException(ResourceStrings.GetString(-1865055999) + name.ToString() + ResourceStrings.GetString(-1865055899));
            else
                throw new InvalidOperationException(ResourceStrings.GetString(-1865055915) + name.ToString() + ResourceStrings.GetString(-1865039856));
        }

        return headerDefinition.GetName();
    }

    /// <summary>For internal use only.</summary>
    public static MailHeaderField FindHeaderByName(string name)
    {
        // Null or empty text is rejected with ArgumentException before any scan.
        if (string.IsNullOrEmpty(name))
            throw new ArgumentException(ResourceStrings.GetString(-1865053005), ResourceStrings.GetString(-1865055933));

        // Linear scan of every entry using ordinal, case-insensitive equality, so casing variants
        // of a known name map to the same field; the first match in enumeration order is returned.
        foreach (System.Collections.Generic.KeyValuePair<MailHeaderField, HeaderInfo> pair in names)
        {
            if (pair.Value.GetName().Equals(name, StringComparison.OrdinalIgnoreCase))
                return pair.Key;
        }

        // Text that matches no known name is tested for a resource-string prefix, ignoring case; a
        // match yields Extension, and anything else yields Custom.
        if (name.StartsWith(ResourceStrings.GetString(-1865055928), StringComparison.OrdinalIgnoreCase))
            return MailHeaderField.Extension;

        return MailHeaderField.Custom;
    }

    /// <summary>
    /// Holds one entry's name and format; the setters are private and only the constructor calls
    /// them, so values are fixed once built.
    /// </summary>
    private sealed class HeaderInfo
    {
        private string _name;
        private HeaderFormat _format;

        public HeaderInfo(string name, HeaderFormat format)
        {
            SetName(name);
            SetFormat(format);
        }

        public string GetName() { return _name; }

        private void SetName(string value) { _name = value; }

        public HeaderFormat GetFormat() { return _format; }

        private void SetFormat(HeaderFormat value) { _format = value; }
    }

    /// <summary>
    /// Values act as bits: ReadFlags tests bit 1 for formatted and both bits for structured, so
    /// None reads as neither.
    /// </summary>
    private enum HeaderFormat
    {
        None = 0,
        Formatted = 1,
        // Structured can also be formatted.
        Structured = 1 | 2
    }
}

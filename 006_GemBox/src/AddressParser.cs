/*
 * Reads addresses in RFC 2822 form through a character reader whose GetEndIndex returns the
 * current character, or -1 at the end of text, and whose CanRelease steps past it.
 * ParseMailboxAddressInternal reads one local-part@domain, optionally inside angle brackets.
 * ParseMailRecipient reads a phrase and then, depending on the next character, a group, an angle
 * address or a bare address. Each result becomes a NamedValue whose name is the address and whose
 * value is the display name. ParseMailboxes and ParseMailboxesLenient repeat this over a
 * comma-separated list, and WriteAddressHeader parses a header leniently and writes it back folded
 * near 78 bytes per line.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;

#pragma warning disable 1591

/// <summary>
/// Parses email address(es) from specified text.
/// See RFC2822/3.4.
/// </summary>
internal static class AddressParser
{
    #region ParseMailbox

    /// <summary>
    /// Wraps the string in a reader so that the internal parser can run on plain text. The finally
    /// block disposes the reader even when parsing throws a FormatException. Passing false as the
    /// last argument turns off the extra recipient checks.
    /// </summary>
    public static string ParseMailboxAddress(string sText, bool isMailboxRequired)
    {
        var lexer = new StringCharReader(sText);

        try
        {
            return AddressParser.ParseMailboxAddressInternal( lexer, isMailboxRequired, false );
        }
        finally
        {
            lexer.Dispose();
        }
    }

    /// <summary>
    /// Reads local part, '@' and domain from the reader's current position and leaves the reader
    /// after the optional closing '&gt;'. When isMailboxRequired is true, the address must be
    /// wrapped as '&lt;...&gt;'. When ccremote is true, a second '@' after the domain is rejected,
    /// and so is a domain without a '.'.
    /// </summary>
    public static string ParseMailboxAddressInternal(DisposableResource lexer, bool isMailboxRequired, bool ccremote )
    {
        // Comments and folding white space are skipped both before and after the optional '<'.
        HeaderCodec2.SkipCfws(lexer, true);

        if (lexer.GetEndIndex() == '<')
        {
            lexer.CanRelease();
            HeaderCodec2.SkipCfws(lexer, true);
        }
        else if (isMailboxRequired)
            throw new System.FormatException("Expected address in the form '<mailbox@domain>'.");

        var mailbox = new StringBuilder();
        // A local part that starts with '"' is read as a quoted string. Anything else is read as
        // an InternationalSpacedDotAtom token.
        if (lexer.GetEndIndex() == '"')
            HeaderCodec2.ReadQuotedString(lexer, mailbox, true, true);
        else
            HeaderCodec2.ReadHeaderToken(lexer, mailbox, TokenKind.InternationalSpacedDotAtom, false, true, ccremote);

        // After the local part the reader must stand on '@'. A '<' here means that the text read
        // so far was a display phrase, as in 'phrase <local@domain>', so the method restarts on
        // the bracketed address and drops what it has collected.
        if (lexer.GetEndIndex() == '@')
        {
            mailbox.Append('@');
        }
        else if ( lexer.GetEndIndex() == '<' )
        {
            return ParseMailboxAddressInternal( lexer, isMailboxRequired, ccremote );
        }
        else
        {
            throw new System.FormatException( "Expected domain part of the email address." );
        }

        // Steps past '@' and skips any comments before the domain.
        lexer.CanRelease();
        HeaderCodec2.SkipCfws(lexer, true);

        // '[' starts a domain literal; any other character starts a token of the same kind as the
        // local part.
        if (lexer.GetEndIndex() == '[')
        {
            HeaderCodec2.ReadDomainLiteral( lexer, mailbox, false );
        }
        else
        {
            HeaderCodec2.ReadHeaderToken(lexer, mailbox, TokenKind.InternationalSpacedDotAtom, false, false, ccremote);
        }

        if (ccremote && lexer.GetEndIndex() == '@')
            throw new System.FormatException("Unexpected '@' in email address.");

        // The closing '>' is consumed when present but demanded only in required mode, so a bare
        // address without brackets passes when isMailboxRequired is false.
        if (lexer.GetEndIndex() == '>')
            lexer.CanRelease();
        else if (isMailboxRequired)
            throw new System.FormatException("Expected end of email address.");

        // The dot rules run on the assembled text, so they cover both parts: a '.' may not come
        // first or last, touch '@' on either side, or follow another '.'. The first and last
        // position checks come before the neighbour checks, which keeps i-1 and i+1 in range. For
        // example, 'a..b@c' fails at its second dot and 'a.@c' fails on '.@'.
        var sMailbox = mailbox.ToString();
        int i;
        var isNotMailList = false;
        var offset = sMailbox.IndexOf('@');
        for (i = 0; i < sMailbox.Length; ++i)
            if (mailbox[i] == '.')
            {
                // This value is overwritten at every dot, so after the loop it only tells whether
                // the last '.' lies after the '@', which means the domain contains a dot; 'x@host'
                // leaves it false.
                isNotMailList = offset < i;

                if (i == 0)
                    throw new System.FormatException("Address part in the email address cannot start with '.'.");

                if (i == mailbox.Length - 1)
                    throw new System.FormatException("Address part in the email address cannot end with '.'.");

                if (mailbox[i + 1] == '@')
                    throw new System.FormatException("Unexpected '.@' in email address.");

                if (mailbox[i - 1] == '@')
                    throw new System.FormatException("Unexpected '@.' in email address.");

                if (mailbox[i - 1] == '.')
                    throw new System.FormatException("Unexpected '..' in email address.");
            }

        if (!isNotMailList && ccremote)
            throw new System.FormatException("Expected multiple addresses to be ';' separated.");

        return sMailbox;
    }

    /// <summary>
    /// Uses the same bracket handling as ParseMailboxAddressInternal, but more loosely. The local
    /// part is always a plain SpacedDotAtom token, with no quoted strings. The '@' and domain are
    /// optional, and neither the dot rules nor the ccremote checks apply, so the input 'local'
    /// alone returns 'local'.
    /// </summary>
    public static string ParseLooseMailbox(DisposableResource lexer, bool isMailboxRequired)
    {
        HeaderCodec2.SkipCfws(lexer, true);

        if (lexer.GetEndIndex() == '<')
        {
            lexer.CanRelease();
            HeaderCodec2.SkipCfws(lexer, true);
        }
        else if (isMailboxRequired)
            throw new System.FormatException("Expected address in the form '<mailbox@domain>'.");

        var mailbox = new StringBuilder();
        HeaderCodec2.ReadHeaderToken(lexer, mailbox, TokenKind.SpacedDotAtom, false, true, false);

        if (lexer.GetEndIndex() == '@')
        {
            mailbox.Append('@');
            lexer.CanRelease();
            HeaderCodec2.SkipCfws(lexer, true);

            if (lexer.GetEndIndex() == '[')
                HeaderCodec2.ReadDomainLiteral(lexer, mailbox, false);
            else
                HeaderCodec2.ReadHeaderToken(lexer, mailbox, TokenKind.SpacedDotAtom, false, false, false);
        }

        if (lexer.GetEndIndex() == '>')
            lexer.CanRelease();
        else if (isMailboxRequired)
            throw new System.FormatException("Expected end of email address.");

        return mailbox.ToString();
    }

    #endregion

    #region ParseAddr

    /// <summary>
    /// Parses exactly one recipient from a string and disposes the reader afterwards, also on
    /// failure.
    /// </summary>
    public static NamedValue ParseAddress(string sText, bool isMailboxRequired)
    {
        var lexer = new StringCharReader(sText);
        try
        {
            return AddressParser.ParseAddress(lexer, isMailboxRequired);
        }
        finally
        {
            lexer.Dispose();
        }
    }

    /// <summary>
    /// Collects the result in a temporary list and insists on exactly one entry. isMailboxRequired
    /// is passed on as ParseMailRecipient's ccremote flag, and isMailListNest is false, so a group
    /// ':' throws here.
    /// </summary>
    public static NamedValue ParseAddress( DisposableResource lexer, bool isMailboxRequired )
    {
        var addresses = new List<NamedValue>();
        AddressParser.ParseMailRecipient( lexer, addresses, false, isMailboxRequired );

        if (addresses.Count != 1)
            throw new System.FormatException("Expected email address or display name.");

        return addresses[0];
    }

    /// <summary>
    /// Reads a phrase token first and then goes on character by character, appending unrecognised
    /// characters to the phrase, until ':', '&lt;' or '@' decides the form. Reaching the end of
    /// text first throws, so a phrase with no address is never accepted.
    /// </summary>
    private static void ParseMailRecipient( DisposableResource lexer, IList<NamedValue> mailboxes, bool isMailListNest, bool ccremote )
    {
        string sDisplayName = null, sEmail = null;
        var text = new StringBuilder();
        HeaderCodec2.SkipCfws(lexer, true);
        HeaderCodec2.ReadHeaderToken(lexer, text, TokenKind.InternationalPhrase, false, false, false);

        while (true)
        {
            switch (lexer.GetEndIndex())
            {
                case -1:
                    throw new System.FormatException("Unexpected end of text while parsing email address or display name.");


                // The group form 'name: a, b;' is accepted only when isMailListNest is set. The
                // group name is discarded, the members are added through ParseMailboxes, and the
                // closing ';' is required and consumed. An empty group 'name:;' adds nothing.
                case ':': //Group
                    if (!isMailListNest)
                        throw new System.FormatException("Expected email address or display name.");

                    if (!lexer.CanRelease())
                        HeaderCodec2.ThrowEndOfStream();

                    HeaderCodec2.SkipCfws(lexer, true);
                    if (lexer.GetEndIndex() != ';')
                        AddressParser.ParseMailboxes(lexer, mailboxes);

                    if (lexer.GetEndIndex() != ';')
                        throw new System.FormatException(ResourceStrings.GetString(-1865056665));

                    lexer.CanRelease();
                    return;


                // In the angle form, the collected phrase with trailing spaces trimmed becomes the
                // display name. The bracketed address is parsed with isMailboxRequired true, so
                // both '<' and '>' must be present.
                case '<':
                    if (text.Length > 0)
                        sDisplayName = text.ToString().TrimEnd();

                    sEmail = AddressParser.ParseMailboxAddressInternal(lexer, true, ccremote);
                    mailboxes.Add(new NamedValue(sEmail, sDisplayName));
                    return;


                // In the bare form, the characters collected so far are the local part. A reader
                // over them is chained in front of the live reader so that the whole address is
                // parsed again from the start, without brackets and without a display name. The
                // inner reader is disposed before the outer one.
                case '@':
                    DisposableResource localPart = new StringCharReader(text.ToString());
                    try
                    {
                        DisposableResource joined = new ConcatenatedReader(localPart, lexer, true);
                        try
                        {
                            sEmail = AddressParser.ParseMailboxAddressInternal(joined, false, ccremote);
                        }
                        finally
                        {
                            joined.Dispose();
                        }
                    }
                    finally
                    {
                        localPart.Dispose();
                    }

                    mailboxes.Add(new NamedValue(sEmail, sDisplayName));
                    return;


                // Any other character is added to the phrase and consumed before the scan
                // continues.
                default:
                    text.Append( (char)lexer.GetEndIndex() );
                    lexer.CanRelease();
                    continue;
            }
        }
    }

    /// <summary>
    /// Writes only the address when there is no display name. Otherwise it writes the display name,
    /// encoded as an InternationalPhrase, followed by ' &lt;address&gt;'. The address itself is
    /// appended without encoding.
    /// </summary>
    public static void AppendAddress(NamedValue mailRecipient, StringBuilder builder)
    {
        if (string.IsNullOrEmpty(mailRecipient.GetValue()))
        {
            builder.Append(mailRecipient.GetName());
        }
        else
        {
            HeaderCodec2.EncodeToken(mailRecipient.GetValue(), TokenKind.InternationalPhrase, false, builder);
            builder.Append(" <");
            builder.Append(mailRecipient.GetName());
            builder.Append('>');
        }
    }

    /// <summary>
    /// Lets ParseMailRecipient accept the group form and add each member to the list.
    /// </summary>
    public static void ParseGroupMembers(DisposableResource lexer, IList<NamedValue> list)
    {
        AddressParser.ParseMailRecipient(lexer, list, true, false);
    }


    /// <summary>
    /// Parses comma-separated entries until the text ends or a character other than ',' follows an
    /// entry. That character is left unread, which is how the group branch of ParseMailRecipient
    /// finds its ';'. Empty input adds nothing.
    /// </summary>
    public static void ParseMailboxes(DisposableResource lexer, IList<NamedValue> list)
    {
        ArgumentValidator.NotNull(list, "list");

        do
        {
            HeaderCodec2.SkipCfws(lexer, false);

            if (lexer.GetEndIndex() < 0)
                break;

            // Each entry goes through ParseAddress, so a nested group is rejected.
            list.Add(AddressParser.ParseAddress(lexer, false));
            HeaderCodec2.SkipCfws(lexer, false);
        } while (lexer.GetEndIndex() == ',' && lexer.CanRelease());
    }

    /// <summary>
    /// Works like ParseMailboxes, but each entry may be a group. The catch takes any exception and
    /// skips the entry: it advances to the next ',' and continues, or returns when the text ends
    /// first.
    /// </summary>
    public static void ParseMailboxesLenient(DisposableResource lexer, IList<NamedValue> list)
    {
        ArgumentValidator.NotNull(list, "list");

        do
        {
            HeaderCodec2.SkipCfws(lexer, false);

            if (lexer.GetEndIndex() < 0)
                break;

            try
            {
                AddressParser.ParseMailRecipient(lexer, list, true, false);
            } catch
            {
                while(lexer.GetEndIndex() != ',')
                    if ( !lexer.CanRelease() )
                        return;
            }
            HeaderCodec2.SkipCfws(lexer, false);
        } while (lexer.GetEndIndex() == ',' && lexer.CanRelease());
    }

    #endregion

    public static string FormatAddress(NamedValue mailRecipient)
    {
        var builder = new StringBuilder();

        AddressParser.AppendAddress(mailRecipient, builder);

        return builder.ToString();
    }

    /// <summary>
    /// Re-emits the header value as a folded recipient list. lineByteCount is the number of bytes
    /// already on the current line, and a CRLF is written once that count passes 78. Entries that
    /// the lenient parser skips do not appear in the output.
    /// </summary>
    public static void WriteAddressHeader(AddressHeader header, Stream output, int lineByteCount)
    {
        var recipients = new List<NamedValue>();
        var lexer = new StringCharReader(header.GetValue());
        try
        {
            AddressParser.ParseMailboxesLenient(lexer, recipients);
        }
        finally
        {
            lexer.Dispose();
        }

        var first = true;
        foreach (var recipient in recipients)
        {
            // Every recipient except the first is preceded by a comma, which counts toward the
            // line before the fold check.
            if (!first)
            {
                output.WriteByte((byte)',');
                ++lineByteCount;
            }

            // The CRLF comes before the leading space, so each continuation line starts with white
            // space, as header folding needs.
            if (lineByteCount > 78)
            {
                output.Write(HeaderCodec2.CrLf, 0, 2);
                lineByteCount = 0;
            }
            output.WriteByte((byte)' ');
            ++lineByteCount;

            // Without a display name, only the address bytes are written, and no length check
            // comes before them.
            if (string.IsNullOrEmpty(recipient.GetValue()))
            {
                var email = StringJoiner2.GetBytes(recipient.GetName());
                output.Write(email, 0, email.Length);
                lineByteCount += email.Length;
            }
            else
            {
                // WriteParameter writes the display name in the header's encoding and updates
                // lineByteCount through ref.
                HeaderCodec.WriteParameter(recipient.GetValue(), output, header.GetEncoding(), true, ref lineByteCount, 78);

                var email = StringJoiner2.GetBytes(recipient.GetName());

                // The 3 covers the space, '<' and '>'. For example, at 60 bytes with a 20-byte
                // address, 60 + 20 + 3 = 83 > 78, so the address starts a new line.
                if (lineByteCount + email.Length + 3 > 78)
                {
                    output.Write(HeaderCodec2.CrLf, 0, 2);
                    lineByteCount = 0;
                }

                output.WriteByte((byte)' ');
                output.WriteByte((byte)'<');
                output.Write(email, 0, email.Length);
                output.WriteByte((byte)'>');
                lineByteCount += 3 + email.Length;
            }

            first = false;
        }
    }
}

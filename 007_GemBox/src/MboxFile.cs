/*
 * Reads and writes mbox data, where each message follows a From separator line. Readers stack a
 * BoundaryReader and an MboxFromReader over one shared LookaheadStreamReader. After a message or
 * its headers are parsed, BypassEmail consumes input through the next "\nFrom " separator and the
 * rest of its line, so the next loop turn starts at the following message. Saving writes a from
 * line, then the message, with a CRLF between messages.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GemBox.Email;
using GemBox.Email.Mime;

internal static class MboxFile
{
    /// <summary>
    /// Reads at least one header, then stops once the current code is CR or LF and ReadNewLine
    /// succeeds, which is the blank line that ends the header block.
    /// </summary>
    private static List<Header> RetrieveHeaders(DisposableBase decoder)
    {
        var headers = new List<Header>();

        do
        {
            headers.Add(MimeHeaderCodec.ReadHeader(decoder));
        }
        while ((decoder.GetSecondaryCode() != '\r' && decoder.GetSecondaryCode() != '\n') || !MimeTokens.ReadNewLine(decoder));

        return headers;
    }
    
    /// <summary>
    /// Matches "\nFrom " one character at a time, advancing on each match. A mismatch returns false
    /// with the matched prefix already consumed; for example, "\nFrog" stops after "\nFro".
    /// </summary>
    private static bool SkipSeparatorLine(BoundaryReader reader)
    {
        char[] separator = { '\n', 'F', 'r', 'o', 'm', ' ' };

        for (var j = 0; separator[j] == reader.GetSecondaryCode(); j++)
        {
            reader.__nb70fb233afed3fad58c02574();

            if (j == separator.Length - 1)
                return true;
        }

        return false;
    }

    private static void BypassEmail(BoundaryReader reader)
    {
        // Advances before each check, so the character at entry is never tested as the start of a
        // separator. After a match, the rest of that line is skipped, stopping on its '\n'.
        while (reader.__nb70fb233afed3fad58c02574())
        {
            if (SkipSeparatorLine(reader))
            {
                while (reader.GetSecondaryCode() != '\n' && reader.__nb70fb233afed3fad58c02574())
                    ;

                break;
            }
        }
    }
    
    private static void BypassEmails(LookaheadStreamReader decoder, int count)
    {
        // Stops early when input ends, leaving the caller to detect a count that is too large.
        for (var i = 0; i < count && decoder.GetSecondaryCode() >= 0; i++)
        {
            using var reader = new BoundaryReader(decoder, true);
            BypassEmail(reader);
        }
    }

    public static MailMessageCollection Load(System.IO.Stream stream)
    {
        var messages = new MailMessageCollection();

        foreach (var message in EnumerateMessages(stream))
            messages.Add(message);
        
        return messages;
    }

    public static IEnumerable<MailMessage> EnumerateMessages(System.IO.Stream stream)
    {
        var payload = stream;

        // An empty stream yields nothing. Reading Length requires a seekable stream.
        if (payload.Length == 0)
            yield break;

        using var searchDecoder = new LookaheadStreamReader(payload, true);

        while (searchDecoder.GetSecondaryCode() >= 0)
        {
            using (var reader = new BoundaryReader(searchDecoder, true))
            using (var decoder = new MboxFromReader(reader, true))
            {
                var item = MailMessageIo.ReadMessage(decoder);

                // The rest of the message is skipped before yielding, and the readers are disposed
                // only when enumeration resumes or ends.
                BypassEmail(reader);

                yield return item;
            }
        }
    }

    public static List<HeaderCollection> ReadHeaderCollections(System.IO.Stream stream)
    {
        var headers = new List<HeaderCollection>();
        
        using var searchDecoder = new LookaheadStreamReader(stream, true);
        
        while (searchDecoder.GetSecondaryCode() >= 0)
        {
            using var reader = new BoundaryReader(searchDecoder, true);
            using var decoder = new MboxFromReader(reader, true);

            var parsedHeaders = RetrieveHeaders(decoder);
            headers.Add(new HeaderCollection(parsedHeaders));

            BypassEmail(reader);
        }

        return headers;
    }

    public static MailMessage LoadMessage(System.IO.Stream stream, int itemIndex)
    {
        if (itemIndex < 0)
            throw new IndexOutOfRangeException(StringPool.GetString(-1530314923));

        using var searchDecoder = new LookaheadStreamReader(stream, true);

        BypassEmails(searchDecoder, itemIndex);

        // Fails when there are fewer than itemIndex + 1 messages; for example, index 2 in a
        // two-message file throws here.
        if (searchDecoder.GetSecondaryCode() < 0)
            throw new IndexOutOfRangeException(StringPool.GetString(-1530314867) + itemIndex);

        using var reader = new BoundaryReader(searchDecoder, true);
        using var decoder = new MboxFromReader(reader, true);

        return MailMessageIo.ReadMessage(decoder);
    }
    
    public static void Save(MailMessageCollection messages, System.IO.Stream stream)
    {
        var i = 0;
        
        foreach (var message in messages)
        {
            WriteFromLine(message, stream);
            
            MailMessageIo.WriteMessage(message, stream, DotStuffing.Stuff, false);

            // CRLF goes between messages only, so three messages get it after the first and the
            // second.
            if (i != messages.Count - 1)
                stream.Write(MimeTokens.crlf, 0, 2);
            
            i++;
        }
    }

    public static void WriteFromLine(MailMessage message, System.IO.Stream stream)
    {
        // An empty From list gives an empty sender; only the first address is used.
        var from = message.From.Count == 0 ? string.Empty : message.From[0].Address;
        var date = MailDateTime.FormatUtcDateTime(message.Date);
        var line = StringPool.GetString(-1530315003) + from + StringPool.GetString(-1530272190) + date;
        var lineData = StringUtilities.ToBytes(line);
        stream.Write(lineData, 0, lineData.Length);
        stream.Write(MimeTokens.crlf, 0, 2);
    }
}

/*
 * Parses MIME entities from byte readers into header lists plus either content or multipart
 * entities, and writes them back to streams. ParseEntity reads the header block up to an empty
 * line, then picks ParseContent or ParseMultipart from the top-level media type. ParseMultipart
 * splits the body at delimiters through CommentReader and calls ParseEntity for each part, so
 * nested multiparts recurse. When preserveRaw is set, the consumed bytes are captured by a
 * ReplayReader and stored on the entity. WriteMessage rejects repeated key headers, may add Date
 * and Version, and then WriteEntity and WriteMultipart emit headers, an empty line and the body,
 * replaying stored raw bytes when a multipart has them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

internal static class MimeHelper
{
    private static GemBox.Email.Mime.MultipartEntity ParseMultipart(DisposableBase source, List<GemBox.Email.Mime.Header> headers, bool preserveRaw)
    {
        // Reuses the caller's reader when it is already a ReplayReader, otherwise wraps it; every
        // part reader below reads from this one, so its position moves past each delimiter in
        // turn.
        var reader = source as ReplayReader ?? new ReplayReader(source, true);
        var multipartEntity = new GemBox.Email.Mime.MultipartEntity(headers);
        // The preamble reader stops at a pooled prefix followed by the boundary; bytes before the
        // first delimiter are gathered here and stored only when at least one was read.
        using (DisposableBase preambleReader = new CommentReader(reader, true, StringPool.GetString(-1530332895) + multipartEntity.Boundary, true))
        using (var memoryStream = new MemoryStream())
        {
            for (; preambleReader.GetSecondaryCode() >= 0; preambleReader.Advance())
            {
                memoryStream.WriteByte((byte)preambleReader.GetSecondaryCode());
            }
            if (memoryStream.Length > 0)
            {
                multipartEntity.Preamble = memoryStream.ToArray();
            }
        }
        // A line break must follow the first delimiter. If none does, the entity is returned with
        // no parts only when byte 45 occurs twice: either the byte just before the current
        // position in the reader's buffer is 45, or one more byte is consumed and it is also 45.
        // Anything else is a format error.
        if (!MimeTokens.ReadNewLine(reader))
        {
            if (reader.GetSecondaryCode() == 45 && (reader.GetBytes()[reader.GetPrimaryCode() - 1] == 45 || (reader.Consume() && reader.GetSecondaryCode() == 45)))
            {
                return multipartEntity;
            }
            throw new FormatException(StringPool.GetString(-1530332870));
        }
        while (true)
        {
            // Each part is bounded by a fresh CommentReader with the same delimiter and is parsed
            // recursively with the same preserveRaw flag.
            using (DisposableBase partReader = new CommentReader(reader, true, StringPool.GetString(-1530332895) + multipartEntity.Boundary, true))
            {
                var entity = ParseEntity(partReader, preserveRaw);
                // A content part whose Content is null is parsed but not added; multipart parts
                // are always added.
                if (entity.IsMultipart || ((GemBox.Email.Mime.ContentEntity)entity).Content != null)
                {
                    multipartEntity.AddPart(entity);
                }
                // Drains whatever the part parser left unread, so the outer reader sits after this
                // delimiter before its next byte is inspected.
                while (partReader.Advance())
                {
                }
            }
            // The byte after a delimiter decides what follows: end of input (-1) ends parsing,
            // byte 45 must pair with another 45 as at the first delimiter, a line break must be
            // well formed and starts another part unless input ends right after it, and any other
            // byte starts another part at once.
            switch (reader.GetSecondaryCode())
            {
                case -1:
                    return multipartEntity;
                default:
                    continue;
                case 45:
                    if (reader.GetBytes()[reader.GetPrimaryCode() - 1] != 45 && (!reader.Consume() || reader.GetSecondaryCode() != 45))
                    {
                        throw new FormatException(StringPool.GetString(-1530332847));
                    }
                    return multipartEntity;
                case 10:
                case 13:
                    {
                        if (!MimeTokens.ReadNewLine(reader))
                        {
                            throw new FormatException(StringPool.GetString(-1530332788));
                        }
                        if (reader.GetSecondaryCode() == -1)
                        {
                            return multipartEntity;
                        }
                        continue;
                    }
            }
        }
    }

    /// <summary>
    /// Copies every remaining byte of source, then removes one trailing 13,10 pair: the five bytes
    /// 'a','b','c',13,10 become three bytes, while 'abc' followed by a lone 10, or a body shorter
    /// than two bytes, is kept as is.
    /// </summary>
    private static GemBox.Email.Mime.ContentEntity ParseContent(DisposableBase source, List<GemBox.Email.Mime.Header> headers)
    {
        using var memoryStream = new MemoryStream();
        for (; source.GetSecondaryCode() >= 0; source.Advance())
        {
            memoryStream.WriteByte((byte)source.GetSecondaryCode());
        }
        if (1 < memoryStream.Length)
        {
            memoryStream.Position = memoryStream.Length - 2;
            if (13 == memoryStream.ReadByte() && 10 == memoryStream.ReadByte())
            {
                memoryStream.SetLength(memoryStream.Length - 2);
            }
        }
        return new GemBox.Email.Mime.ContentEntity(headers, memoryStream.ToArray());
    }

    /// <summary>
    /// Wraps the stream in a LookaheadStreamReader that is disposed on return, and parses without
    /// keeping raw bytes.
    /// </summary>
    public static GemBox.Email.Mime.Entity ParseEntity(Stream stream)
    {
        using DisposableBase message = new LookaheadStreamReader(stream, true);
        return ParseEntity(message, false);
    }

    public static GemBox.Email.Mime.Entity ParseEntity(DisposableBase source, bool preserveRaw)
    {
        // When preserveRaw is set, all reads go through this ReplayReader so that its GetBytes()
        // can be stored on the entity after parsing.
        ReplayReader replay = null;
        if (preserveRaw)
        {
            source = replay = new ReplayReader(source, true);
        }
        var headers = new List<GemBox.Email.Mime.Header>();
        // Without a Content-Type header the entity keeps MediaTypes.TextPlain.
        GemBox.Email.Mime.MediaType mediaType = GemBox.Email.Mime.MediaTypes.TextPlain;
        // Input that starts with byte 13 or 10 has no headers, but that empty line must still be a
        // valid line break.
        if (source.GetSecondaryCode() == 13 || source.GetSecondaryCode() == 10)
        {
            if (!MimeTokens.ReadNewLine(source))
            {
                throw new FormatException(StringPool.GetString(-1530332762));
            }
        }
        else
        {
            var headerReader = new ReplayReader(source, true);
            while (true)
            {
                try
                {
                    // Headers are read through a separate ReplayReader whose buffer is restarted
                    // after each header that parses.
                    var header = MimeHeaderCodec.ReadHeader(headerReader);
                    headerReader.RestartBuffer();
                    if (GemBox.Email.Mime.HeaderId.ContentType == header.Id)
                    {
                        // Each Content-Type header seen replaces mediaType, so the last one wins.
                        mediaType = ((ContentTypeHeader)header.GetBody()).GetMediaType();
                    }
                    headers.Add(header);
                }
                catch (FormatException)
                {
                    // A header that fails to parse is dropped: its folded continuation lines are
                    // skipped and reading goes on with the next header.
                    MimeHeaderCodec.SkipFolding(headerReader);
                }
                // The header block ends only when a line break is read at the current position,
                // that is, at an empty line.
                if ((source.GetSecondaryCode() == 13 || source.GetSecondaryCode() == 10) && MimeTokens.ReadNewLine(source))
                {
                    break;
                }
            }
            // The body is then read through headerReader.ToReplaySource() rather than the original
            // source.
            source = headerReader.ToReplaySource();
        }
        // Only a top-level type equal to the pooled string goes to ParseMultipart; every other
        // type goes to ParseContent.
        GemBox.Email.Mime.Entity entity = (!(mediaType.TopLevelType == StringPool.GetString(-1530314812))) ? (GemBox.Email.Mime.Entity)ParseContent(source, headers) : ParseMultipart(source, headers, preserveRaw);
        if (preserveRaw && replay != null)
        {
            entity.SetRawData(replay.GetBytes());
        }
        // Raw data is marked valid exactly when the entity reports it as preserved.
        entity.SetRawDataValid(entity.IsRawDataPreserved());
        return entity;
    }

    /// <summary>
    /// Returns null when the entity is not an embedded message, or when any step throws, since the
    /// catch below swallows every exception.
    /// </summary>
    internal static GemBox.Email.Mime.Entity ParseEmbeddedEntity(GemBox.Email.Mime.ContentEntity contentEntity, bool preserveRaw)
    {
        if (!contentEntity.IsEmbeddedMessage())
        {
            return null;
        }
        try
        {
            // Called on contentEntity itself before its Content is read.
            contentEntity.ChangeTransferEncoding(GemBox.Email.Mime.TransferEncodingType.Binary, true);
            // The bytes parsed as the inner entity are the body of the header that this Parse call
            // yields for the content.
            var contentHeader = HashAlgorithmSet.Default.Parse(contentEntity.Content, false, false).GetHeader();
            DisposableBase reader = new LookaheadStreamReader(new MemoryStream(contentHeader.GetBody()), true);
            GemBox.Email.Mime.Entity result;
            try
            {
                var value = ParseEntity(reader, preserveRaw);
                // Appends clones of the outer entity's non-content headers after the inner
                // entity's own headers.
                CollectionExtensions2.AddRange(value.Headers, contentEntity.Headers.Where((GemBox.Email.Mime.Header header) => !header.IsContentHeader()).Select((GemBox.Email.Mime.Header header) => header.Clone()));
                result = value;
            }
            finally
            {
                if (reader != null)
                {
                    reader.Dispose();
                }
            }
            return result;
        }
        catch
        {
        }
        return null;
    }

    private static void WriteMultipart(GemBox.Email.Mime.MultipartEntity multipartEntity, Stream stream, Func<byte[], byte[]> contentTransform)
    {
        // A multipart that keeps raw data and has some is written byte for byte instead of being
        // rebuilt from its parts.
        if (multipartEntity.IsRawDataPreserved() && multipartEntity.HasRawData())
        {
            stream.Write(multipartEntity.GetRawData(), 0, multipartEntity.GetRawData().Length);
            return;
        }
        // The boundary is framed by the pooled string on both sides; each part delimiter leaves
        // off the last two bytes of this sequence, and the closing delimiter writes it in full.
        var boundary = StringPool.GetString(-1530332895) + multipartEntity.Boundary + StringPool.GetString(-1530332895);
        var bytes = StringUtilities.ToBytes(boundary);
        // Multipart parts are always written; content parts are written unless
        // AttachmentFilter.IsHidden returns true for them.
        foreach (var item in multipartEntity.Where((GemBox.Email.Mime.Entity part) => part.IsMultipart || !AttachmentFilter.IsHidden(part)))
        {
            stream.Write(bytes, 0, bytes.Length - 2);
            stream.Write(MimeTokens.crlf, 0, 2);
            WriteEntity(item, stream, contentTransform, false);
            // An extra line break follows each part when raw data is marked preserved but none is
            // stored.
            if (multipartEntity.IsRawDataPreserved())
            {
                stream.Write(MimeTokens.crlf, 0, 2);
            }
        }
        stream.Write(bytes, 0, bytes.Length);
        stream.Write(MimeTokens.crlf, 0, 2);
    }

    /// <summary>
    /// Writes headers, an empty line, then either the nested multipart body or the content followed
    /// by a line break; Bcc is filtered only at the top level, since nested parts are written with
    /// skipBcc false.
    /// </summary>
    private static void WriteEntity(GemBox.Email.Mime.Entity entity, Stream stream, Func<byte[], byte[]> contentTransform, bool skipBcc)
    {
        WriteHeaders(entity.Headers, stream, skipBcc);
        stream.Write(MimeTokens.crlf, 0, 2);
        if (entity.IsMultipart)
        {
            WriteMultipart((GemBox.Email.Mime.MultipartEntity)entity, stream, contentTransform);
            return;
        }
        // Null or empty content still gets the trailing line break.
        var array = GetContent((GemBox.Email.Mime.ContentEntity)entity, contentTransform);
        if (array != null && array.Length != 0)
        {
            stream.Write(array, 0, array.Length);
        }
        stream.Write(MimeTokens.crlf, 0, 2);
    }

    /// <summary>
    /// Passes the content through contentTransform when one is given, otherwise returns it
    /// unchanged.
    /// </summary>
    private static byte[] GetContent(GemBox.Email.Mime.ContentEntity contentEntity, Func<byte[], byte[]> contentTransform)
    {
        if (contentTransform != null)
        {
            return contentTransform(contentEntity.Content);
        }
        return contentEntity.Content;
    }

    public static GemBox.Email.Mime.HeaderCollection ReadHeaders(DisposableBase source)
    {
        return ReadHeaders(source, false);
    }

    /// <summary>
    /// Appends each current code cast to a char until Advance returns false; the first code is
    /// appended before any check.
    /// </summary>
    public static string ReadLine(DisposableBase source)
    {
        var stringBuilder = new System.Text.StringBuilder();
        do
        {
            stringBuilder.Append((char)source.GetSecondaryCode());
        }
        while (
            source.Advance()
            );
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Reads headers until an empty line or end of input. With ignoreErrors, a malformed header is
    /// skipped along with its folded lines and an unexpected end stops reading; otherwise both
    /// exceptions propagate. Empty input gives an empty collection.
    /// </summary>
    public static GemBox.Email.Mime.HeaderCollection ReadHeaders(DisposableBase source, bool ignoreErrors)
    {
        var list = new List<GemBox.Email.Mime.Header>();
        while (source.GetSecondaryCode() >= 0)
        {
            try
            {
                list.Add(MimeHeaderCodec.ReadHeader(source));
            }
            catch (FormatException)
            {
                if (!ignoreErrors)
                {
                    throw;
                }
                MimeHeaderCodec.SkipFolding(source);
            }
            catch (EndOfStreamException)
            {
                if (!ignoreErrors)
                {
                    throw;
                }
                break;
            }
            // A line break right after a header means an empty line, which ends the header block.
            if (MimeTokens.ReadNewLine(source))
            {
                break;
            }
        }
        return new GemBox.Email.Mime.HeaderCollection(list);
    }

    public static void WriteHeaders(IEnumerable<GemBox.Email.Mime.Header> headers, Stream stream, bool skipBcc)
    {
        foreach (var item in headers)
        {
            // Bcc headers are left out only when skipBcc is true.
            if (!skipBcc || GemBox.Email.Mime.HeaderId.Bcc != item.Id)
            {
                MimeHeaderCodec.WriteHeader(item, stream);
            }
        }
    }

    public static void WriteMessage(GemBox.Email.Mime.Entity entity, Stream stream, Func<byte[], byte[]> contentTransform, bool skipBcc, bool keepHeaders)
    {
        // Each of these header ids may occur at most once; its flag records whether it has been
        // seen.
        var dictionary = new Dictionary<GemBox.Email.Mime.HeaderId, bool>
{
    {
        GemBox.Email.Mime.HeaderId.Version,
        false
    },
    {
        GemBox.Email.Mime.HeaderId.Date,
        false
    },
    {
        GemBox.Email.Mime.HeaderId.From,
        false
    },
    {
        GemBox.Email.Mime.HeaderId.Sender,
        false
    },
    {
        GemBox.Email.Mime.HeaderId.To,
        false
    },
    {
        GemBox.Email.Mime.HeaderId.Cc,
        false
    },
    {
        GemBox.Email.Mime.HeaderId.Bcc,
        false
    },
    {
        GemBox.Email.Mime.HeaderId.MessageId,
        false
    },
    {
        GemBox.Email.Mime.HeaderId.InReplyTo,
        false
    },
    {
        GemBox.Email.Mime.HeaderId.ReplyTo,
        false
    },
    {
        GemBox.Email.Mime.HeaderId.References,
        false
    },
    {
        GemBox.Email.Mime.HeaderId.Subject,
        false
    }
};
        foreach (var item in entity.Headers)
        {
            if (dictionary.TryGetValue(item.Id, out var value))
            {
                if (!value)
                {
                    dictionary[item.Id] = true;
                    continue;
                }
                // A second occurrence throws, with the header's name placed between two pooled
                // strings.
                throw new FormatException(StringPool.GetString(-1530332725) + item.Name + StringPool.GetString(-1530332704));
            }
        }
        // Unless keepHeaders is set, a missing Date is added with the current local time and a
        // missing Version with a pooled value; both go into the entity's own header list.
        if (!keepHeaders)
        {
            if (!dictionary[GemBox.Email.Mime.HeaderId.Date])
            {
                entity.Headers.Add(new GemBox.Email.Mime.Header(GemBox.Email.Mime.HeaderId.Date, MailDateTime.FormatDate(DateTime.Now)));
            }
            if (!dictionary[GemBox.Email.Mime.HeaderId.Version])
            {
                entity.Headers.Add(new GemBox.Email.Mime.Header(GemBox.Email.Mime.HeaderId.Version, StringPool.GetString(-1530332687)));
            }
        }
        WriteEntity(entity, stream, contentTransform, skipBcc);
    }
}

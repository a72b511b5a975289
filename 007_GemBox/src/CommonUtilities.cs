using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Net;
using System.Net.Sockets;

using GemBox.Email;
using GemBox.Email.Calendar;
using GemBox.Email.Mime;

internal static class CommonUtilities
{
    internal static void ConnectWithTimeout(Socket socket, IPAddress address, int port, int timeout)
    {
        // WaitOne returns either when the attempt finishes or when the timeout elapses, so the
        // outcome is judged by socket.Connected and not by the wait result.
        var asyncResult = socket.BeginConnect(address, port, null, null);
        asyncResult.AsyncWaitHandle.WaitOne(timeout);

        if (socket.Connected)
        {
            // EndConnect completes the asynchronous operation that BeginConnect started, and it
            // rethrows any error the connect raised.
            socket.EndConnect(asyncResult);
        }
        else
        {
            // Closing the socket abandons the pending connect, so the caller must not reuse this
            // socket after the TimeoutException.
            socket.Close();
            throw new TimeoutException(StringPool.GetString(-1530324295) + address.ToString() + StringPool.GetString(-1530269235) + IntToInvariantString(port) + StringPool.GetString(-1530324259));
        }
    }

    internal static void FillRandomBytes(byte[] buffer, bool cryptoRandom)
    {
        using (var randomGenerator = RandomNumberGenerator.Create())
        {
            // Both branches draw from the cryptographic generator. When cryptoRandom is false, the
            // buffer is filled with bytes that are never zero.
            if (cryptoRandom)
                randomGenerator.GetBytes(buffer);
            else
                randomGenerator.GetNonZeroBytes(buffer);
        }
    }

    internal static byte[] CreateRandomBytes(int count, bool cryptoRandom)
    {
        var buffer = new byte[count];
        FillRandomBytes(buffer, cryptoRandom);
        return buffer;
    }

    /// <summary>
    /// Returns the index where the first match of search starts inside [start, end), or -1 if there
    /// is none. search must not be empty.
    /// </summary>
    internal static int FindBytePattern(byte[] buffer, int start, int end, byte[] search)
    {
        int i = 0;

        while (start < end)
        {
            if (buffer[start] == search[i])
            {
                if (++i == search.Length)
                    return start - search.Length + 1;
            }
            else if (i > 0)
            {
                // After a partial match, the current byte is compared again against the first byte
                // of search without advancing.
                i = 0;
                continue;
            }

            start++;
        }

        return -1;
    }

    internal static string IntToInvariantString(int value)
    {
        return value.ToString(CultureInfo.InvariantCulture);
    }

    internal static int ParseInt(string value)
    {
        return int.Parse(value, CultureInfo.InvariantCulture);
    }

    internal static long ParseLong(string value)
    {
        return long.Parse(value, CultureInfo.InvariantCulture);
    }

    internal static string Identity(string value)
    {
        return value;
    }

    internal static string JoinWithSeparator(string separator, IEnumerable<string> values)
    {
        var sb = new StringBuilder();
        foreach (var value in values)
        {
            sb.Append(value);
            sb.Append(separator);
        }

        // Reached only when nothing was appended, so no trailing separator needs trimming.
        if (sb.Length == 0)
            return string.Empty;

        // Every value is followed by a separator, so the last one is cut off. For example, "a" and
        // "b" joined with "," build "a,b," and return "a,b".
        return sb.ToString(0, sb.Length - separator.Length);
    }

    internal static string ConcatStrings(string[] values)
    {
        var sb = new StringBuilder();
        foreach (var value in values)
            sb.Append(value);

        return sb.ToString();
    }

    internal static void AppendMailExtension(ref string fileName, MailMessageFormat format)
    {
        // An existing extension is kept as it is, and one is added only when the name has none.
        if (string.IsNullOrEmpty(Path.GetExtension(fileName)))
            fileName += StringPool.GetString(-1530292807) + format.ToString().ToLowerInvariant();
    }

    internal static void AppendCalendarExtension(ref string fileName, CalendarFormat calendarFormat)
    {
        if (string.IsNullOrEmpty(Path.GetExtension(fileName)))
        {
            // Only the Ical format has an extension to append. Any other format throws, but only
            // when the name has no extension.
            if (calendarFormat == CalendarFormat.Ical)
                fileName += StringPool.GetString(-1530324218);
            else
                throw new ArgumentException(StringPool.GetString(-1530324199));
        }
    }

    /// <summary>
    /// Returns the text after the last '\\', '/' or ':'. For example, "C:\\mail\\a.eml" gives
    /// "a.eml". A trailing separator gives an empty string, and null is returned unchanged.
    /// </summary>
    internal static string GetFileName(string fileName)
    {
        if (fileName != null)
        {
            int endIndex = fileName.Length;

            for (int i = endIndex; --i >= 0;)
            {
                var ch = fileName[i];
                if (ch == '\\' || ch == '/' || ch == ':')
                    return fileName.Substring(i + 1, endIndex - i - 1);
            }
        }

        return fileName;
    }

    internal static MailMessageFormat GetMailMessageFormat(string fileName)
    {
        // The extension is lower-cased, so the comparisons below ignore case. An unrecognized
        // extension throws ArgumentException.
        var extension = Path.GetExtension(fileName).ToLowerInvariant();
        if (extension == StringPool.GetString(-1530324165))
            return MailMessageFormat.Msg;
        if (extension == StringPool.GetString(-1530324146) || extension == StringPool.GetString(-1530324159))
            return MailMessageFormat.Mhtml;
        if (extension == StringPool.GetString(-1530324138))
            return MailMessageFormat.Eml;
        if (extension == StringPool.GetString(-1530324119))
            return MailMessageFormat.Mbox;

        throw new ArgumentException(StringPool.GetString(-1530324099), StringPool.GetString(-1530324093));
    }

    internal static CalendarFormat GetCalendarFormat(string fileName)
    {
        var extension = Path.GetExtension(fileName).ToLowerInvariant();
        if (extension == StringPool.GetString(-1530324218) ||
            extension == StringPool.GetString(-1530324074) ||
            extension == StringPool.GetString(-1530324054) ||
            extension == StringPool.GetString(-1530324035))
            return CalendarFormat.Ical;

        throw new ArgumentException(StringPool.GetString(-1530324099), StringPool.GetString(-1530324018));
    }

    internal static byte[] SubArray(byte[] buffer, int index, int count)
    {
        var result = new byte[count];
        Buffer.BlockCopy(buffer, index, result, 0, count);
        return result;
    }

    internal static void CopyBytes(byte[] destination, byte[] source, int offset)
    {
        Buffer.BlockCopy(source, 0, destination, offset, source.Length);
    }

    internal static string AppendNumber(string value, int number)
    {
        return value + number.ToString(StringPool.GetString(-1530327589), CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Every exception from getMethod is swallowed, and on failure result is default(T).
    /// </summary>
    internal static bool TryInvoke<T>(Func<T> getMethod, out T result)
    {
        try
        {
            result = getMethod();
            return true;
        }
        catch
        {
            result = default(T);
            return false;
        }
    }

    internal static MailAddress[] ToMailAddresses(string[] values)
    {
        // A null input yields null rather than an empty array.
        if (values == null)
            return null;

        var result = new MailAddress[values.Length];
        for (int i = 0; i < result.Length; i++)
            result[i] = new MailAddress(values[i]);

        return result;
    }

    internal static void ReplaceMimeContent(MailMessage message, byte[] source)
    {
        MailMessage sourceMessage;
        using (DisposableBase sourceStream = new ListRangeEnumerator(source))
            sourceMessage = MailMessageIo.ReadMessage(sourceStream);

        // Parts are replaced only when both Content-Type bodies match after the same substitution
        // is applied to each. Otherwise the message is left untouched.
        if (IsSameContentType(message.MimeEntity.Headers[HeaderId.ContentType], sourceMessage.MimeEntity.Headers[HeaderId.ContentType]))
        {
            // The casts require both root entities to be multipart once the content types match.
            var messageEntity = (MultipartEntity) message.MimeEntity;
            messageEntity.Clear();
            foreach (var entity in (MultipartEntity) sourceMessage.MimeEntity)
                messageEntity.AddInternal(entity);

            // The views now come from the source parts, so their dispositions are cleared.
            if (message.GetAlternateView()?.Disposition != null)
                message.GetAlternateView().Disposition = null;
            if (message.GetAttachedAlternateView()?.Disposition != null)
                message.GetAttachedAlternateView().Disposition = null;
        }
    }

    private static bool IsSameContentType(Header sourceHeader, Header toCompare)
    {
        return sourceHeader.Body.Replace(StringPool.GetString(-1530316771), StringPool.GetString(-1530316665)) == toCompare.Body.Replace(StringPool.GetString(-1530316771), StringPool.GetString(-1530316665));
    }

    internal static ConversationIndex ParseConversationIndex(byte[] conversationIndexBytes)
    {
        using (var memoryStream = new MemoryStream(conversationIndexBytes))
        {
            ConversationIndex conversationIndex = null;

            // Returns null when fewer than 22 bytes are present or the header time is zero.
            // Subsequent records are read only after a valid header.
            if (TryParseConversationIndexFirstData(memoryStream, out long fileTime, out Guid guid))
            {
                conversationIndex = new ConversationIndex(guid, fileTime);

                while (TryParseConversationIndexSubsequentData(memoryStream, out long nextFileTime, out byte ownerIndex))
                    conversationIndex.AddMessageRecord(nextFileTime, ownerIndex);
            }

            return conversationIndex;
        }
    }

    private static bool TryParseConversationIndexFirstData(MemoryStream memoryStream, out long fileTime, out Guid guid)
    {
        fileTime = 0;
        guid = Guid.Empty;

        // The header is 22 bytes: 6 bytes of time followed by a 16-byte GUID.
        if (memoryStream.Length - memoryStream.Position < 22)
            return false;

        var fileTimeBytes = new byte[sizeof(long)];
        // The 6 bytes are placed at offsets 2 to 7 of an 8-byte buffer, so after reversal they
        // read as a big-endian value. For example, 01 D2 3A 4B 5C 6D gives 0x01D23A4B5C6D.
        memoryStream.Read(fileTimeBytes, 2, 6);
        // A leading time byte above 1 is treated as 0.
        if (fileTimeBytes[2] > 1)
            fileTimeBytes[2] = 0;
        if (BitConverter.IsLittleEndian)
            Array.Reverse(fileTimeBytes);

        fileTime = BitConverter.ToInt64(fileTimeBytes, 0);
        if (fileTime == 0)
            return false;

        // The stored bytes hold the time without its low 16 bits, and this shift restores the
        // scale.
        fileTime <<= 16;

        var byteArray = new byte[16];
        memoryStream.Read(byteArray, 0, 16);
        guid = new Guid(byteArray);

        return true;
    }

    private static bool TryParseConversationIndexSubsequentData(MemoryStream memoryStream, out long fileTime, out byte ownerIndex)
    {
        fileTime = 0;
        ownerIndex = 0;

        // Each record is 5 bytes: 4 bytes of time followed by one owner byte. A shorter tail is
        // ignored.
        if (memoryStream.Length - memoryStream.Position < 5)
            return false;

        var fileTime32BitsBytes = new byte[4];
        memoryStream.Read(fileTime32BitsBytes, 0, 4);
        // Bit 0 of the first byte selects the scale used below: a shift of 23 when the bit is set,
        // and 18 when it is clear.
        var continuation = (fileTime32BitsBytes[0] & 1) != 0;
        fileTime32BitsBytes[0] = (byte)((fileTime32BitsBytes[0] << 1) >> 1);

        var fileTimeBytes = new byte[sizeof(long)];
        fileTime32BitsBytes.CopyTo(fileTimeBytes, 4);
        if (BitConverter.IsLittleEndian)
            Array.Reverse(fileTimeBytes);

        fileTime = BitConverter.ToInt64(fileTimeBytes, 0);
        // A zero delta ends the record list.
        if (fileTime == 0)
            return false;

        fileTime = continuation ? fileTime << 23 : fileTime << 18;
        ownerIndex = (byte) memoryStream.ReadByte();

        return true;
    }

    internal static byte[] SerializeConversationIndex(ConversationIndex conversationIndex)
    {
        using (var memoryStream = new MemoryStream())
        {
            CreateConversationIndexFirstData(memoryStream, conversationIndex.GetTimeStamp(), conversationIndex.MessageId);

            foreach (FileTimeInfo messageRecord in conversationIndex.GetMessageRecords())
                CreateConversationIndexSubsequentData(memoryStream, messageRecord.GetOffsetTicks(), messageRecord.GetFlags());

            return memoryStream.ToArray();
        }
    }

    private static void CreateConversationIndexFirstData(MemoryStream memoryStream, long fileTime, Guid guid)
    {
        // This mirrors the parse step: the low 16 bits are dropped and the remaining 6 big-endian
        // bytes are written.
        fileTime >>= 16;
        var fileTimeBytes = BitConverter.GetBytes(fileTime);
        if (BitConverter.IsLittleEndian)
            Array.Reverse(fileTimeBytes);

        var byteArray = guid.ToByteArray();

        memoryStream.Write(fileTimeBytes, 2, 6);
        memoryStream.Write(byteArray, 0, 16);
    }

    private static void CreateConversationIndexSubsequentData(MemoryStream memoryStream, long fileTime, byte ownerIndex)
    {
        // Offsets of 620.5 days or more use the coarser 23-bit shift and set the flag bit.
        int continuation = fileTime >= TimeSpan.MaxValue.Milliseconds || TimeSpan.FromMilliseconds(fileTime).TotalDays >= 620.5 ? 1 : 0;

        fileTime = continuation == 1 ? (fileTime >> 23) : (fileTime >> 18);

        var fileTimeBytes = BitConverter.GetBytes(fileTime);
        if (BitConverter.IsLittleEndian)
            Array.Reverse(fileTimeBytes);

        var startIndex = BitConverter.IsLittleEndian ? 4 : 0;
        // The flag is set on the first of the 4 bytes written, which matches the bit the parser
        // tests.
        fileTimeBytes[startIndex] |= (byte)continuation;

        memoryStream.Write(fileTimeBytes, startIndex, 4);
        memoryStream.WriteByte(ownerIndex);
    }
}

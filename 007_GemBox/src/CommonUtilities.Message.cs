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

// The part of CommonUtilities that works on messages, addresses and conversation indexes.
internal static partial class CommonUtilities
{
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

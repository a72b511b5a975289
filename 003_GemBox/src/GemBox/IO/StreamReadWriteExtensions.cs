/*
 * Extension methods read and write big-endian integers, one-byte-per-character strings, UTF-8
 * strings and byte arrays on any Stream. The integer readers build values from successive ReadByte
 * calls, most significant byte first, and the writers emit bytes in the same order. The
 * byte-string helpers map each byte to the char with the same code and back. ReadByteArray loops
 * until the count is filled or the stream ends, because a single Read may return fewer bytes.
 */
using System;
using System.IO;
using System.Text;

namespace GemBox.IO
{
    internal static partial class StreamReadWriteExtensions
    {
        /// <summary>
        /// Every integer reader fetches its bytes through this single helper.
        /// </summary>
        private static int ReadNextByte(this Stream stream)
        {
            return stream.ReadByte();
        }

        public static UInt16 ReadUInt16BE(this Stream stream)
        {
            // For example, bytes 0x12 then 0x34 give 0x1234.
            return (UInt16)(
                (stream.ReadNextByte() << 8) |
                (stream.ReadNextByte() << 0));
        }

        public static void WriteUInt16BE(this Stream stream, UInt16 value)
        {
            // The high byte goes first, and each cast keeps only the low 8 bits.
            stream.WriteByte((byte)(value >> 8));
            stream.WriteByte((byte)value);
        }

        public static Int32 ReadInt32BE(this Stream stream)
        {
            // For example, bytes 0x00, 0x00, 0x01, 0x02 give 258.
            return (Int32)(
                (stream.ReadNextByte() << 24) |
                (stream.ReadNextByte() << 16) |
                (stream.ReadNextByte() << 8) |
                (stream.ReadNextByte() << 0));
        }

        public static void WriteInt32BE(this Stream stream, Int32 value)
        {
            stream.WriteByte((byte)(value >> 24));
            stream.WriteByte((byte)(value >> 16));
            stream.WriteByte((byte)(value >> 8));
            stream.WriteByte((byte)value);
        }

        public static UInt32 ReadUInt32BE(this Stream stream)
        {
            // Same byte order as ReadInt32BE. The int is reinterpreted as unsigned, so a first
            // byte of 0xFF yields a value above int.MaxValue.
            return (UInt32)(
                (stream.ReadNextByte() << 24) |
                (stream.ReadNextByte() << 16) |
                (stream.ReadNextByte() << 8) |
                (stream.ReadNextByte() << 0));
        }

        public static void WriteUInt32BE(this Stream stream, UInt32 value)
        {
            stream.WriteByte((byte)(value >> 24));
            stream.WriteByte((byte)(value >> 16));
            stream.WriteByte((byte)(value >> 8));
            stream.WriteByte((byte)value);
        }

        public static Int64 ReadInt64BE(this Stream stream)
        {
            // The upper four bytes form a signed int that is widened to long, and after the shift
            // its sign becomes the sign of the result.
            long bytes1 = (stream.ReadNextByte() << 24) |
                (stream.ReadNextByte() << 16) |
                (stream.ReadNextByte() << 8) |
                (stream.ReadNextByte() << 0);

            // The uint cast stops the lower half from sign-extending; without it, a 0x80 first
            // byte here would fill the top 32 bits with ones before the OR.
            long bytes2 = (uint)((stream.ReadNextByte() << 24) |
                (stream.ReadNextByte() << 16) |
                (stream.ReadNextByte() << 8) |
                (stream.ReadNextByte() << 0));

            return (bytes1 << 32) | bytes2;
        }

        /// <summary>
        /// Returns true only when the next bytes equal the char codes of value in order. It stops
        /// at the first mismatch or at end of stream, leaving the stream part-way through. With
        /// nullTerminated set, a zero byte must also follow.
        /// </summary>
        public static bool ReadByteString(this Stream stream, string value, bool nullTerminated)
        {
            var length = value.Length;

            for (int index = 0; index < length; ++index)
            {
                int readValue = stream.ReadByte();

                if (readValue < 0 || readValue != value[index])
                    return false;
            }

            // Check for NUL-terminating character.
            return !nullTerminated || stream.ReadByte() == 0x00;
        }

        public static string ReadByteStringNullTerminated(this Stream stream)
        {
            var builder = StringBuilderCache.Acquire(16);

            // This will break on reading a '\0' character.
            for (int currentByte = stream.ReadByte(); currentByte > 0; currentByte = stream.ReadByte())
                builder.Append((char)currentByte);
            return StringBuilderCache.ReleaseAndToString(builder);
        }

        /// <summary>
        /// Each byte becomes the char with the same code, so 0xE9 becomes U+00E9.
        /// </summary>
        public static string ReadByteString(this Stream stream, int length)
        {
            var chars = new char[length];

            for (int i = 0; i < length; ++i)
                chars[i] = (char)stream.ReadByte();

            return new string(chars);
        }

        public static string ReadByteString(this Stream stream)
        {
            var builder = StringBuilderCache.Acquire(16);

            // Reads to the end of the stream and keeps zero bytes, unlike the null-terminated
            // variant.
            for (int currentByte = stream.ReadByte(); currentByte >= 0; currentByte = stream.ReadByte())
                builder.Append((char)currentByte);

            return StringBuilderCache.ReleaseAndToString(builder);
        }

        public static void WriteByteString(this Stream stream, string value)
        {
            // Convert.ToByte throws OverflowException for chars above 255, so only chars in the
            // range 0–255 can be written.
            WriteByteArray(stream, Array.ConvertAll(value.ToCharArray(), (c) => Convert.ToByte(c)));
        }

        /// <summary>
        /// Built with the byte order mark preamble turned off.
        /// </summary>
        private static readonly Encoding utf8Encoding = new UTF8Encoding(false);

        /// <summary>
        /// Reads length bytes through ReadByteArray and decodes them as UTF-8.
        /// </summary>
        public static string ReadUTF8String(this Stream stream, int length)
        {
            var bytes = new byte[length];
            ReadByteArray(stream, bytes);

            return utf8Encoding.GetString(bytes);
        }

        public static string ReadUTF8String(this Stream stream)
        {
            using (var memoryStream = new MemoryStream())
            {
                stream.CopyTo(memoryStream);

                // GetBuffer returns the internal buffer, which can be longer than the data, so
                // only Length bytes are decoded; this avoids the copy that ToArray would make.
                return utf8Encoding.GetString(memoryStream.GetBuffer(), 0, (int)memoryStream.Length);
            }
        }

        public static void WriteUTF8String(this Stream stream, string value)
        {
            WriteByteArray(stream, utf8Encoding.GetBytes(value));
        }

        public static int ReadByteArray(this Stream stream, byte[] buffer)
        {
            return ReadByteArray(stream, buffer, 0, buffer.Length);
        }

        public static void WriteByteArray(this Stream stream, byte[] buffer)
        {
            stream.Write(buffer, 0, buffer.Length);
        }

        /// <summary>
        /// For example, count 10 where the first Read returns 6 and the second returns 4: offset
        /// moves to 6 and then 10, count reaches 0, and 10 is returned. If the stream ends after 6
        /// bytes, the next Read returns 0, the loop stops, and 6 is returned.
        /// </summary>
        public static int ReadByteArray(this Stream stream, byte[] buffer, int offset, int count)
        {
            int initialCount = count;
            int readCount;

            do
            {
                readCount = stream.Read(buffer, offset, count);
                offset += readCount;
                count -= readCount;
            } while (readCount > 0 && count > 0);

            return initialCount - count;
        }
    }
}

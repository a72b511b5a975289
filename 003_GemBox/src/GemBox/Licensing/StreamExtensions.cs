/*
 * Reads and writes a small binary format on a stream: a boolean is one byte, a byte array is a
 * one-byte length followed by its bytes, and a string is its UTF-8 bytes as such an array. Values
 * must be read in the order they were written, as the key reader in SignatureVerifier does.
 */
using System;
using System.IO;
using System.Text;

namespace GemBox.Licensing
{
    internal static class StreamExtensions
    {
        public static void WriteBoolean(this Stream stream, bool value)
        {
            stream.WriteByte(value ? (byte) 1 : (byte) 0);
        }

        /// <summary>
        /// Any nonzero byte reads as true; end of stream throws.
        /// </summary>
        public static bool ReadBoolean(this Stream stream)
        {
            var value = stream.ReadByte();

            switch (value)
            {
                case -1:
                    throw new EndOfStreamException();
                case 0:
                    return false;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Null and empty arrays both write a single zero byte; arrays over 255 bytes throw. For
        /// example, a 32-byte array writes 0x20 and then the 32 bytes.
        /// </summary>
        public static void WriteArray(this Stream stream, byte[] array)
        {
            var length = array == null ? 0 : array.Length;

            if (length > byte.MaxValue)
            {
                throw new ArgumentOutOfRangeException("array");
            }

            stream.WriteByte((byte) length);

            if (length > 0)
            {
                stream.Write(array, 0, length);
            }
        }

        public static byte[] ReadArray(this Stream stream)
        {
            var length = stream.ReadByte();

            if (length < 0)
            {
                throw new EndOfStreamException();
            }

            // Gives an empty array, never null, so ReadString returns an empty string here.
            if (length == 0)
            {
                return new byte[0];
            }

            var value = new byte[length];
            stream.Read(value, 0, value.Length);

            return value;
        }

        public static void WriteString(this Stream stream, string value)
        {
            // A null string and an empty string are written the same way, as length zero.
            WriteArray(stream, string.IsNullOrEmpty(value) ? null : encoding.GetBytes(value));
        }

        public static string ReadString(this Stream stream)
        {
            var value = ReadArray(stream);

            return value == null ? null : encoding.GetString(value);
        }

        private static readonly Encoding encoding = Encoding.UTF8;
    }
}

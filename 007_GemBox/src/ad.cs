using System;
using System.Buffers;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Serialization;
using System.Text.RegularExpressions;
using GemBox.Email;
using GemBox.Email.Mime;

internal sealed class RtfHelper
{
    public static Encoding GetRtfEncoding(string rtf)
    {
        var groupName = StringPool.GetString(-1530326386);
        var regex = new Regex(StringPool.GetString(-1530326375) + groupName + StringPool.GetString(-1530326337),
            RegexOptions.IgnoreCase | RegexOptions.Compiled);
        var match = regex.Match(rtf);
        if (!match.Success)
        {
            return null;
        }

        try
        {
            // An encoding name that cannot be resolved gives null, not an exception.
            return EncodingResolver.ResolveEncoding(match.Groups[groupName].Value, true);
        }
        catch
        {
            return null;
        }
    }

    public static byte[] WrapRtfAsBytes(string text)
    {
        var escaped = EscapeRtf(text);
        var content = Encoding.ASCII.GetBytes(StringPool.GetString(-1530326329) + escaped + StringPool.GetString(-1530326230));
        // A 16-byte header comes before the RTF: the size counting everything after the first
        // field, the raw size, a marker value and a zero field.
        var result = new byte[content.Length + 16];
        // The first field leaves out its own 4 bytes: 12 header bytes plus the content.
        BitConverter.GetBytes(content.Length + 12).CopyTo(result, 0);
        BitConverter.GetBytes(content.Length).CopyTo(result, 4);
        BitConverter.GetBytes(1095517517).CopyTo(result, 8);
        BitConverter.GetBytes(0).CopyTo(result, 12);
        content.CopyTo(result, 16);
        return result;
    }

    public static string EscapeRtf(string text)
    {
        var builder = new StringBuilder();
        foreach (var c in text)
        {
            // Characters of 128 and above are written as numeric escapes, so the ASCII encoding in
            // WrapRtfAsBytes loses nothing.
            if (c < 128)
            {
                if (c == '{' || c == '}' || c == '\\')
                {
                    builder.Append('\\');
                }

                builder.Append(c);
            }
            else
            {
                builder.Append(CultureInfo.InvariantCulture,
                    $"{StringPool.GetString(-1530326212)}{Convert.ToUInt32(c)}{StringPool.GetString(-1530326219)}");
            }
        }

        return builder.ToString();
    }
}

internal sealed class EncodedBinaryWriter : BinaryWriter
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Encoding encoding;

    public EncodedBinaryWriter(Stream output) : base(output)
    {
        SetEncoding(Encoding.UTF8);
    }

    public EncodedBinaryWriter(Stream output, Encoding encoding) : base(output, encoding)
    {
        SetEncoding(encoding);
    }

    public Encoding GetEncoding()
    {
        return encoding;
    }

    public void SetEncoding(Encoding value)
    {
        encoding = value;
    }

    public void WriteEncodedString(string text, Encoding textEncoding, bool writeLength, bool writeTerminator, int unitSize)
    {
        if (text.Length == 0)
        {
            if (writeLength)
            {
                // An empty string with a length prefix writes only a zero count, with no
                // terminator.
                Write(0);
                return;
            }

            if (writeTerminator)
            {
                // Write(char) encodes through the writer's own encoding, not textEncoding or
                // unitSize, so the terminator width can differ from the non-empty case.
                Write('\0');
            }

            return;
        }

        byte[] buffer;

        var pool = ArrayPool<byte>.Shared;
        // Four bytes per char plus one is the upper bound for any encoding used here; the rented
        // array may be larger than requested.
        var bufferSize = text.Length * 4 + 1;
        buffer = pool.Rent(bufferSize);

        try
        {
            if (textEncoding == null)
            {
                textEncoding = GetEncoding();
            }

            var byteCount = textEncoding.GetBytes(text, 0, text.Length, buffer, 0);
            if (writeLength)
            {
                // The length prefix is in units of unitSize bytes, for example 2 for UTF-16, and
                // counts the terminator as one unit.
                Write(byteCount / unitSize + (writeTerminator ? 1 : 0));
            }

            Write(buffer, 0, byteCount);
            if (writeTerminator)
            {
                for (var i = 0; i < unitSize; i++)
                {
                    Write((byte)0);
                }
            }
        }
        finally
        {
            pool.Return(buffer, false);
        }
    }
}

internal sealed class DestinationReference
{
    [JsonPropertyName("destinationId")]
    public string DestinationId { get; set; }
}

internal static class InvariantConverter
{
    public static T Parse<T>(string text)
    {
        return ParserBase<T>.Instance.Parse(text);
    }

    public static T Parse<T>(string text, NumberStyles styles)
    {
        return ParserBase<T>.Instance.Parse(text, styles, CultureInfo.InvariantCulture);
    }

    public static bool TryParse<T>(string text, out T result)
    {
        return ParserBase<T>.Instance.TryParse(text, out result);
    }

    public static string Format<T>(T value, string format)
    {
        return ParserBase<T>.Instance.Format(value, format, CultureInfo.InvariantCulture);
    }

    public static string Format<T>(T value)
    {
        return ParserBase<T>.Instance.Format(value);
    }

    private class ParserBase<T0>
    {
        protected readonly NumberStyles defaultStyles;

        protected ParserBase() : this(NumberStyles.None)
        {
        }

        protected ParserBase(NumberStyles styles)
        {
            defaultStyles = styles;
        }

        /// <summary>
        /// Built once for each T0; types with no dedicated parser get the base class, whose
        /// TryParse always throws.
        /// </summary>
        public static readonly ParserBase<T0> Instance = (ParserBase<T0>)CreateInstance();

        public virtual bool TryParse(string text, NumberStyles styles, IFormatProvider provider, out T0 result)
        {
            throw new NotImplementedException(string.Format(CultureInfo.InvariantCulture,
                StringPool.GetString(-1530343919), typeof(T0)));
        }

        public bool TryParse(string text, NumberStyles styles, out T0 result)
        {
            return TryParse(text, styles, NumberFormatInfo.InvariantInfo, out result);
        }

        public bool TryParse(string text, out T0 result)
        {
            return TryParse(text, defaultStyles, out result);
        }

        public T0 Parse(string text, NumberStyles styles, IFormatProvider provider)
        {
            if (!TryParse(text, styles, provider, out var result))
            {
                throw new FormatException(string.Format(CultureInfo.InvariantCulture,
                    StringPool.GetString(-1530343844), text, typeof(T0)));
            }

            return result;
        }

        public T0 Parse(string text)
        {
            return Parse(text, defaultStyles, CultureInfo.InvariantCulture);
        }

        public virtual string Format(T0 value, string format, IFormatProvider provider)
        {
            if (!(value is IFormattable formattable))
            {
                return Convert.ToString(value, provider);
            }

            return formattable.ToString(format, provider);
        }

        public string Format(T0 value)
        {
            return Format(value, null, CultureInfo.InvariantCulture);
        }

        private static object CreateInstance()
        {
            if (typeof(T0) == typeof(bool))
            {
                return new BooleanParser();
            }

            if (typeof(T0) == typeof(int))
            {
                return new Int32Parser();
            }

            if (typeof(T0) == typeof(long))
            {
                return new Int64Parser();
            }

            if (typeof(T0) == typeof(double))
            {
                return new DoubleParser();
            }

            if (typeof(T0) == typeof(string))
            {
                return new StringParser();
            }

            return new ParserBase<T0>();
        }

        internal sealed class StringParser : ParserBase<string>
        {
            public StringParser()
            {
            }

            public override bool TryParse(string text, NumberStyles styles, IFormatProvider provider, out string result)
            {
                result = text;
                return true;
            }

            public override string Format(string value, string format, IFormatProvider provider)
            {
                return value;
            }
        }

        internal sealed class Int32Parser : ParserBase<int>
        {
            public Int32Parser() : base(NumberStyles.Integer)
            {
            }

            public override bool TryParse(string text, NumberStyles styles, IFormatProvider provider, out int result)
            {
                return int.TryParse(text, styles, provider, out result);
            }

            public override string Format(int value, string format, IFormatProvider provider)
            {
                return value.ToString(format, provider);
            }
        }

        internal sealed class Int64Parser : ParserBase<long>
        {
            public Int64Parser() : base(NumberStyles.Integer)
            {
            }

            public override bool TryParse(string text, NumberStyles styles, IFormatProvider provider, out long result)
            {
                return long.TryParse(text, styles, provider, out result);
            }

            public override string Format(long value, string format, IFormatProvider provider)
            {
                return value.ToString(format, provider);
            }
        }

        internal sealed class DoubleParser : ParserBase<double>
        {
            public DoubleParser() : base(NumberStyles.Float)
            {
            }

            public override bool TryParse(string text, NumberStyles styles, IFormatProvider provider, out double result)
            {
                return double.TryParse(text, styles, provider, out result);
            }

            public override string Format(double value, string format, IFormatProvider provider)
            {
                return value.ToString(format, provider);
            }
        }

        internal sealed class BooleanParser : ParserBase<bool>
        {
            public BooleanParser() : base(NumberStyles.None)
            {
            }

            public override bool TryParse(string text, NumberStyles styles, IFormatProvider provider, out bool result)
            {
                result = false;
                if (text == null)
                {
                    return false;
                }

                // Exact, case-sensitive matches; any other text gives false with result false.
                switch (text)
                {
                    case "1":
                    case "t":
                        result = true;
                        return true;
                    case "0":
                    case "f":
                        return true;
                }

                if (text == StringPool.GetString(-1530347012) ||
                    text == StringPool.GetString(-1530347019) ||
                    text == StringPool.GetString(-1530321272))
                {
                    result = true;
                    return true;
                }

                return text == StringPool.GetString(-1530343921) ||
                       text == StringPool.GetString(-1530321292);
            }

            public override string Format(bool value, string format, IFormatProvider provider)
            {
                if (value)
                {
                    if (format == StringPool.GetString(-1530343935))
                    {
                        return StringPool.GetString(-1530320061);
                    }

                    if (format == StringPool.GetString(-1530343911))
                    {
                        return StringPool.GetString(-1530347468);
                    }

                    return StringPool.GetString(-1530321272);
                }

                if (format == StringPool.GetString(-1530343935))
                {
                    return StringPool.GetString(-1530326830);
                }

                if (format == StringPool.GetString(-1530343911))
                {
                    return StringPool.GetString(-1530325093);
                }

                return StringPool.GetString(-1530321292);
            }
        }
    }
}

internal static class AesExtensions
{
    public static void ConfigureCipher(this SymmetricAlgorithm algorithm, CipherMode mode, PaddingMode padding, byte[] key, byte[] iv)
    {
        algorithm.Mode = mode;
        algorithm.Padding = padding;
        algorithm.Key = key;
        algorithm.IV = iv;
    }

    public static byte[] Decrypt(this Aes aes, byte[] input, int offset, int count, byte[] output, out int resultOffset, out int resultLength)
    {
        resultOffset = 0;
        resultLength = aes.Decrypt(input, offset, count, output);
        return output;
    }

    public static int Decrypt(this Aes aes, byte[] input, int offset, int count, byte[] output)
    {
        using var decryptor = aes.CreateDecryptor();
        var written = 0;
        if (decryptor.CanTransformMultipleBlocks)
        {
            if (count > 0)
            {
                // A decryptor that can take many blocks is handed the whole input in one call;
                // TransformBlock may hold back the last block for padding, which
                // TransformFinalBlock then returns, so the written count can be less than count
                // here.
                written = decryptor.TransformBlock(input, offset, count, output, written);
                // Zeroing count makes the final call below run on an empty tail, so the held-back
                // block is emitted only through TransformFinalBlock.
                count = 0;
            }
        }
        else
        {
            // This loop assumes count is a multiple of 16; with any other count it hands
            // TransformBlock a partial block.
            while (count > 0)
            {
                written += decryptor.TransformBlock(input, offset, 16, output, written);
                offset += 16;
                count -= 16;
            }
        }

        // TransformFinalBlock strips the padding set in ConfigureCipher, so the total returned can
        // be smaller than the input length.
        var finalBlock = decryptor.TransformFinalBlock(input, offset, count);
        written += ByteUtils.CopyBytes(finalBlock, 0, output, written, finalBlock.Length);
        return written;
    }

    public static byte[] Encrypt(this Aes aes, byte[] input, int offset, int count, byte[] output, out int resultOffset, out int resultLength)
    {
        resultOffset = 0;
        // Output begins 16 bytes in, so the first 16 bytes of output are left for the caller; the
        // value returned is the end offset, not the number of bytes encrypted.
        resultLength = aes.Encrypt(input, offset, count, output, 16);
        return output;
    }

    /// <summary>
    /// Returns the offset just past the last byte written, so the caller must subtract the starting
    /// outputOffset to get a length.
    /// </summary>
    public static int Encrypt(this Aes aes, byte[] input, int offset, int count, byte[] output, int outputOffset)
    {
        using ICryptoTransform encryptor = aes.CreateEncryptor();
        if (encryptor.CanTransformMultipleBlocks)
        {
            // Rounds down to whole 16-byte AES blocks, for example count 37 gives 32 bytes here
            // and leaves 5 for the final block.
            var blockBytes = count / 16 * 16;
            if (blockBytes > 0)
            {
                outputOffset += encryptor.TransformBlock(input, offset, blockBytes, output, outputOffset);
                offset += blockBytes;
                count -= blockBytes;
            }
        }
        else
        {
            while (count >= 16)
            {
                outputOffset += encryptor.TransformBlock(input, offset, 16, output, outputOffset);
                offset += 16;
                count -= 16;
            }
        }

        // The remaining 0 to 15 bytes go through TransformFinalBlock, which adds the padding; with
        // padding active, a count of 0 still produces one full block.
        var finalBlock = encryptor.TransformFinalBlock(input, offset, count);
        outputOffset += ByteUtils.CopyBytes(finalBlock, 0, output, outputOffset, finalBlock.Length);
        return outputOffset;
    }
}

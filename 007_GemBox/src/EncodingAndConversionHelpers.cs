/*
 * Gathers encoding and conversion helpers used around message handling. RtfHelper reads a declared
 * encoding out of RTF text, escapes text into RTF and wraps it in a fixed 16-byte header, and
 * EncodedBinaryWriter writes strings with an optional length prefix and zero terminator.
 * InvariantConverter sends every parse and format call to one cached parser object per type, and
 * always uses the invariant culture. MimeEncodingState is fed one character at a time and works
 * out whether a header segment can stay plain, must be quoted, or must become an encoded word,
 * which charset and transfer encoding that needs, and how long the output will be. AesExtensions
 * run AES transforms over byte ranges into caller-supplied buffers.
 */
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
    /// <summary>
    /// Builds the pattern from pooled pieces around a named group, and resolves only that group's
    /// captured text. It returns null both when nothing matches and when resolving throws, so
    /// callers cannot tell the two cases apart.
    /// </summary>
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
            return EncodingResolver.ResolveEncoding(match.Groups[groupName].Value, true);
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// Escapes and ASCII-encodes the text, then puts a header of four 32-bit integers in the
    /// machine's byte order in front of it. Example: 100 content bytes give a 116-byte array whose
    /// first two fields are 112 and 100.
    /// </summary>
    public static byte[] WrapRtfAsBytes(string text)
    {
        var escaped = EscapeRtf(text);
        // EscapeRtf leaves only characters below 128 in the escaped text, so ASCII encoding loses
        // none of it.
        var content = Encoding.ASCII.GetBytes(StringPool.GetString(-1530326329) + escaped + StringPool.GetString(-1530326230));
        var result = new byte[content.Length + 16];
        // The first field counts everything after itself: the remaining 12 header bytes plus the
        // content.
        BitConverter.GetBytes(content.Length + 12).CopyTo(result, 0);
        BitConverter.GetBytes(content.Length).CopyTo(result, 4);
        BitConverter.GetBytes(1095517517).CopyTo(result, 8);
        BitConverter.GetBytes(0).CopyTo(result, 12);
        content.CopyTo(result, 16);
        return result;
    }

    /// <summary>
    /// Puts a backslash before the characters '{', '}' and '\', and turns every character from 128
    /// up into pooled prefix + decimal code + pooled suffix. Work is done per UTF-16 unit, so 'é'
    /// emits 233 and a surrogate pair emits two separate escapes.
    /// </summary>
    public static string EscapeRtf(string text)
    {
        var builder = new StringBuilder();
        foreach (var c in text)
        {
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

/// <summary>
/// BinaryWriter that keeps its own Encoding; WriteEncodedString falls back to it when the caller
/// passes none. The one-argument constructor stores UTF-8.
/// </summary>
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

    /// <summary>
    /// On empty text with writeLength it writes only a 4-byte zero, even if a terminator was
    /// requested. Without writeLength but with writeTerminator it writes one '\0' char through the
    /// base writer's encoding, not unitSize zero bytes.
    /// </summary>
    public void WriteEncodedString(string text, Encoding textEncoding, bool writeLength, bool writeTerminator, int unitSize)
    {
        if (text.Length == 0)
        {
            if (writeLength)
            {
                Write(0);
                return;
            }

            if (writeTerminator)
            {
                Write('\0');
            }

            return;
        }

        byte[] buffer;

        var pool = ArrayPool<byte>.Shared;
        // Four bytes per char plus one covers UTF-8, UTF-16 and UTF-32 output. The pool may return
        // a larger array, so byteCount, not buffer.Length, limits what is written.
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
                // The prefix counts code units of unitSize, plus one for the terminator. Example:
                // "abc" in UTF-16 is 6 bytes, unitSize 2 gives 3, and the terminator makes it 4,
                // written as a 4-byte int.
                Write(byteCount / unitSize + (writeTerminator ? 1 : 0));
            }

            Write(buffer, 0, byteCount);
            if (writeTerminator)
            {
                // The terminator is one full code unit of zeros, so two bytes for UTF-16 or four
                // for UTF-32.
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

/// <summary>
/// JSON shape holding a single id, serialized under the name "destinationId".
/// </summary>
internal sealed class DestinationReference
{
    [JsonPropertyName("destinationId")]
    public string DestinationId { get; set; }
}

/// <summary>
/// Static front end: each generic call is passed to the parser cached for T. Overloads without
/// styles use that parser's default styles, and the culture is always invariant.
/// </summary>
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

    /// <summary>
    /// For a T with no dedicated parser this throws NotImplementedException instead of returning
    /// false. Format still works for any T through the base Format.
    /// </summary>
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

    private class ParserBase<T>
    {
        /// <summary>
        /// Styles used by the text-only overloads: None for bool, string and unsupported types,
        /// Integer for int and long, Float for double.
        /// </summary>
        protected readonly NumberStyles defaultStyles;

        protected ParserBase() : this(NumberStyles.None)
        {
        }

        protected ParserBase(NumberStyles styles)
        {
            defaultStyles = styles;
        }

        /// <summary>
        /// Built once for each T; types with no dedicated parser get the base class, whose
        /// TryParse always throws.
        /// </summary>
        public static readonly ParserBase<T> Instance = (ParserBase<T>)CreateInstance();

        public virtual bool TryParse(string text, NumberStyles styles, IFormatProvider provider, out T result)
        {
            throw new NotImplementedException(string.Format(CultureInfo.InvariantCulture,
                StringPool.GetString(-1530343919), typeof(T)));
        }

        public bool TryParse(string text, NumberStyles styles, out T result)
        {
            return TryParse(text, styles, NumberFormatInfo.InvariantInfo, out result);
        }

        public bool TryParse(string text, out T result)
        {
            return TryParse(text, defaultStyles, out result);
        }

        /// <summary>
        /// A false TryParse becomes a FormatException naming the text and type. For unsupported T
        /// the NotImplementedException from TryParse passes through unchanged.
        /// </summary>
        public T Parse(string text, NumberStyles styles, IFormatProvider provider)
        {
            if (!TryParse(text, styles, provider, out var result))
            {
                throw new FormatException(string.Format(CultureInfo.InvariantCulture,
                    StringPool.GetString(-1530343844), text, typeof(T)));
            }

            return result;
        }

        public T Parse(string text)
        {
            return Parse(text, defaultStyles, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// IFormattable values get the format and provider. Anything else goes through
        /// Convert.ToString, which ignores the format and gives an empty string for null.
        /// </summary>
        public virtual string Format(T value, string format, IFormatProvider provider)
        {
            if (!(value is IFormattable formattable))
            {
                return Convert.ToString(value, provider);
            }

            return formattable.ToString(format, provider);
        }

        public string Format(T value)
        {
            return Format(value, null, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Returns object because, for example, Int32Parser is a ParserBase&lt;int&gt; and not a
        /// ParserBase&lt;T&gt;; the cast to ParserBase&lt;T&gt; in Instance succeeds because the
        /// type check already matched T.
        /// </summary>
        private static object CreateInstance()
        {
            if (typeof(T) == typeof(bool))
            {
                return new BooleanParser();
            }

            if (typeof(T) == typeof(int))
            {
                return new Int32Parser();
            }

            if (typeof(T) == typeof(long))
            {
                return new Int64Parser();
            }

            if (typeof(T) == typeof(double))
            {
                return new DoubleParser();
            }

            if (typeof(T) == typeof(string))
            {
                return new StringParser();
            }

            return new ParserBase<T>();
        }

        internal sealed class StringParser : ParserBase<string>
        {
            public StringParser()
            {
            }

            /// <summary>
            /// Accepts any text, null included, and returns it unchanged; Format returns the value
            /// and ignores the format.
            /// </summary>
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

            /// <summary>
            /// With the default Integer style, leading and trailing spaces and a leading sign are
            /// allowed: " -42 " parses to -42, but "1,000" fails because thousands separators are
            /// not allowed.
            /// </summary>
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

            /// <summary>
            /// The default Float style allows a decimal point and an exponent, so "1.5e3" gives
            /// 1500, but thousands separators fail.
            /// </summary>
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

            /// <summary>
            /// Ignores styles and provider, and every comparison is case-sensitive. Recognised
            /// false spellings return true with result left false; any other text returns false,
            /// also with result false.
            /// </summary>
            public override bool TryParse(string text, NumberStyles styles, IFormatProvider provider, out bool result)
            {
                result = false;
                if (text == null)
                {
                    return false;
                }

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

                // The last value in this check is also what Format returns for true by default,
                // and the last false spelling below matches Format's default for false, so default
                // formatting parses back.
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

            /// <summary>
            /// Two pooled format strings each choose another pair of spellings. Any other format,
            /// null included, gives the default spelling that TryParse accepts.
            /// </summary>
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
/// <summary>
/// Measures one segment of header text. The escalation level (plain, quoted, encoded) and the
/// charset class only rise through the Raise methods. The counters feed the length estimates and
/// the choice of transfer encoding.
/// </summary>
internal sealed class MimeEncodingState
{
    private EncodingLevel encodingLevel;
    private Encoder encoder;
    private CharacterClass charsetKind;
    /// <summary>
    /// UTF-16 units routed through ProcessEncodedChar, and the bytes the current encoder needs for
    /// them.
    /// </summary>
    private int encodedCharCount;
    private int encodedByteCount;
    /// <summary>
    /// Length of the encoding's body name, refreshed whenever the encoder is rebuilt; used for
    /// encoded-word overhead.
    /// </summary>
    private int charsetNameLength;
    /// <summary>
    /// offset is where the segment starts in the source text and length is how many characters it
    /// covers. Clone and CalculateGap work from these two values.
    /// </summary>
    private int offset;
    private int length;
    private Encoding encoding;
    /// <summary>
    /// Holds one char or a surrogate pair so bytes can be counted without allocating.
    /// </summary>
    private readonly char[] charBuffer = new char[2];
    /// <summary>
    /// Absolute text indexes of '"' and '\' characters, each needing a backslash once quoted.
    /// </summary>
    private readonly List<int> quotedPositions = new List<int>();

    private MimeEncodingState() { }

    /// <summary>
    /// A custom encoding is fixed from the start; otherwise the state starts as ASCII. Both paths
    /// go through RaiseCharsetKind so an encoder exists before any character is measured.
    /// </summary>
    public MimeEncodingState(Encoding customEncoding)
    {
        if (customEncoding != null)
        {
            SetEncoding(customEncoding);
            RaiseCharsetKind(CharacterClass.Custom);
            return;
        }
        SetEncoding(Encoding.ASCII);
        RaiseCharsetKind(CharacterClass.Ascii);
    }

    public static readonly Encoding LatinEncoding = Encoding.GetEncoding(StringPool.GetString(-1530346196));
    public static readonly Encoding Utf8Encoding = Encoding.UTF8;

    public int GetOffset() => offset;
    public void SetOffset(int value) => offset = value;
    public int GetLength() => length;
    private void SetLength(int value) => length = value;
    public Encoding GetEncoding() => encoding;
    private void SetEncoding(Encoding value) => encoding = value;
    public List<int> GetQuotedPositions() => quotedPositions;
    public EncodingLevel GetEncodingLevel() => encodingLevel;

    private void RaiseEncodingLevel(EncodingLevel value)
    {
        if (value > encodingLevel)
        {
            encodingLevel = value;
        }
    }

    public CharacterClass GetCharsetKind() => charsetKind;

    /// <summary>
    /// Only a higher class replaces the current one and switches encoding; Custom keeps the
    /// encoding already set, and every class not listed falls to UTF-8. A change drops the encoder.
    /// The null check then rebuilds it, and this also runs on the first call even when the class
    /// does not rise.
    /// </summary>
    private void RaiseCharsetKind(CharacterClass value)
    {
        if (value > charsetKind)
        {
            charsetKind = value;
            switch (value)
            {
                case CharacterClass.Ascii:
                    SetEncoding(Encoding.ASCII);
                    break;
                case CharacterClass.Latin:
                    SetEncoding(LatinEncoding);
                    break;
                case CharacterClass.Custom:
                    break;
                default:
                    SetEncoding(Utf8Encoding);
                    break;
            }

            encoder = null;
        }
        if (encoder == null)
        {
            encoder = GetEncoding().GetEncoder();
            charsetNameLength = RandomText.GetBodyName(GetEncoding()).Length;
        }
    }

    /// <summary>
    /// Base64 counts unencoded chars as one byte each plus the encoded bytes, then rounds up to 4
    /// per 3. Example: length 10 with 4 encoded chars taking 8 bytes gives 14, then 5 groups, so
    /// 20. Quoted-printable counts 3 per encoded byte: 10 - 4 + 24 = 30.
    /// </summary>
    public int GetEncodedLength()
    {
        if (GetEncodingLevel() != EncodingLevel.Encoded)
        {
            return GetLength();
        }
        int count;
        if (GetTransferEncoding() == TransferEncodingType.Base64)
        {
            count = GetLength() - encodedCharCount + encodedByteCount;
            count = (int)Math.Ceiling(count / 3.0) * 4;
        }
        else
        {
            count = GetLength() - encodedCharCount + encodedByteCount * 3;
        }
        return count;
    }

    /// <summary>
    /// Quoted adds one backslash per recorded position plus two quote marks. Encoded adds 7 for the
    /// fixed characters of =?charset?X?text?=, so UTF-8 with body name "utf-8" adds 12.
    /// </summary>
    public int GetTotalLength() => GetEncodingLevel() switch
    {
        EncodingLevel.Plain => GetLength(),
        EncodingLevel.Quoted => GetLength() + quotedPositions.Count + 2,
        _ => charsetNameLength + 7 + GetEncodedLength()
    };

    public TransferEncodingType GetTransferEncoding()
    {
        if (GetEncodingLevel() != EncodingLevel.Encoded)
        {
            return TransferEncodingType.SevenBit;
        }
        // Base64 is chosen only when more than 20% of chars were encoded: 3 of 10 picks Base64, 2
        // of 10 stays quoted-printable. With length 0 the ratio is NaN and quoted-printable is
        // chosen.
        return (double)encodedCharCount / GetLength() > 0.2 ? TransferEncodingType.Base64 : TransferEncodingType.QuotedPrintable;
    }

    /// <summary>
    /// Any char routed here forces the encoded level. Unless the charset is Custom, the char's
    /// value sets the minimum class. A surrogate pair is consumed together and 2 is returned so the
    /// caller moves past both halves.
    /// </summary>
    private int ProcessEncodedChar(string text, int index)
    {
        var c = text[index];
        RaiseEncodingLevel(EncodingLevel.Encoded);
        if (GetCharsetKind() != CharacterClass.Custom)
        {
            if (c < '\u007f')
            {
                RaiseCharsetKind(CharacterClass.Ascii);
            }
            else if (c < '\u0100')
            {
                RaiseCharsetKind(CharacterClass.Latin);
            }
            else
            {
                RaiseCharsetKind(CharacterClass.Default);
            }
        }
        var charCount = 1;
        this.charBuffer[0] = c;
        if (c > '\ud800' && char.IsSurrogatePair(text, index))
        {
            this.charBuffer[1] = text[index + 1];
            charCount = 2;
        }
        // Bytes are counted for every encoded character. For ASCII or Latin a character is always
        // one byte.
        // flush: true keeps encoder state from carrying over between calls, so each character
        // is measured on its own.
        this.encodedByteCount += encoder.GetByteCount(this.charBuffer, 0, charCount, flush: true);
        encodedCharCount += charCount;
        SetLength(GetLength() + charCount);
        return charCount;
    }

    /// <summary>
    /// Only non-atom characters force quoting, and of those only '"' and '\' are recorded for
    /// escaping; length grows by one either way.
    /// </summary>
    private void ProcessQuotableChar(char c, int index)
    {
        if (!MimeTokens.IsAtom(c))
        {
            RaiseEncodingLevel(EncodingLevel.Quoted);
            if (c == '"' || c == '\\')
            {
                quotedPositions.Add(index);
            }
        }
        var current = GetLength();
        SetLength(current + 1);
    }

    /// <summary>
    /// Returns how many chars were consumed, which the caller adds to index. Chars from 0x7F up and
    /// control chars need encoding, spaces and tabs stay plain, and other chars are checked for
    /// quoting only when quoteSpecials is set.
    /// </summary>
    public int ProcessChar(string text, int index, bool quoteSpecials)
    {
        var c = text[index];
        if (c >= '\u007f')
        {
            return ProcessEncodedChar(text, index);
        }
        int current;
        if (MimeTokens.IsSpaceOrTab(c))
        {
            current = GetLength();
            SetLength(current + 1);
        }
        else if (MimeTokens.IsControl(c))
        {
            return ProcessEncodedChar(text, index);
        }
        else if (quoteSpecials)
        {
            ProcessQuotableChar(c, index);
        }
        else
        {
            current = GetLength();
            SetLength(current + 1);
        }
        return 1;
    }

    /// <summary>
    /// Starts an empty segment right where this one ends. It inherits the level, encoding and
    /// charset class, but has zero counts and no quoted positions.
    /// </summary>
    public MimeEncodingState Clone()
    {
        var clone = new MimeEncodingState
        {
            offset = GetOffset() + GetLength(), encodingLevel = this.encodingLevel
        };
        clone.SetEncoding(GetEncoding());
        // On the fresh clone the kind either rises and sets its encoding, or stays and rebuilds
        // the encoder from the encoding copied just above.
        clone.RaiseCharsetKind(GetCharsetKind());
        return clone;
    }

    /// <summary>
    /// Merges a later segment, counting any characters between the two into the length. Example:
    /// this at offset 0 with length 5 and other at offset 7 with length 3 gives a gap of 2 and a
    /// length of 10. Quoted positions are absolute, so they merge as they are.
    /// </summary>
    public void Append(MimeEncodingState other)
    {
        RaiseEncodingLevel(other.GetEncodingLevel());
        RaiseCharsetKind(other.GetCharsetKind());
        GetQuotedPositions().AddRange(other.GetQuotedPositions());
        SetLength(GetLength() + (CalculateGap(this, other) + other.GetLength()));
        encodedCharCount += other.encodedCharCount;
        encodedByteCount += other.encodedByteCount;
    }

    public void UpdateState(EncodingLevel level, CharacterClass kind)
    {
        RaiseEncodingLevel(level);
        RaiseCharsetKind(kind);
    }

    /// <summary>
    /// Negative when the second segment starts before the first one ends.
    /// </summary>
    public static int CalculateGap(MimeEncodingState first, MimeEncodingState second) => second.GetOffset() - (first.GetOffset() + first.GetLength());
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

    /// <summary>
    /// Transforms with multi-block support get the whole range in one call, then an empty final
    /// block. Otherwise 16-byte steps run before the final block. The decryptor may hold back the
    /// last block until TransformFinalBlock, so the returned count is the true number of plaintext
    /// bytes.
    /// </summary>
    public static int Decrypt(this Aes aes, byte[] input, int offset, int count, byte[] output)
    {
        using var decryptor = aes.CreateDecryptor();
        var written = 0;
        if (decryptor.CanTransformMultipleBlocks)
        {
            if (count > 0)
            {
                written = decryptor.TransformBlock(input, offset, count, output, written);
                count = 0;
            }
        }
        else
        {
            while (count > 0)
            {
                written += decryptor.TransformBlock(input, offset, 16, output, written);
                offset += 16;
                count -= 16;
            }
        }

        var finalBlock = decryptor.TransformFinalBlock(input, offset, count);
        written += ByteUtils.CopyBytes(finalBlock, 0, output, written, finalBlock.Length);
        return written;
    }

    /// <summary>
    /// Ciphertext is written from index 16, leaving the first 16 bytes of output to the caller;
    /// resultLength gets the end position, which includes those 16 bytes.
    /// </summary>
    public static byte[] Encrypt(this Aes aes, byte[] input, int offset, int count, byte[] output, out int resultOffset, out int resultLength)
    {
        resultOffset = 0;
        resultLength = aes.Encrypt(input, offset, count, output, 16);
        return output;
    }

    /// <summary>
    /// Whole blocks go through TransformBlock, and the 0 to 15 leftover bytes go to
    /// TransformFinalBlock, which pads them according to Padding. Example: 40 bytes send 32 through
    /// TransformBlock and 8 to the final block; with PKCS7 that final block yields 16 bytes, so the
    /// method returns outputOffset + 48.
    /// </summary>
    public static int Encrypt(this Aes aes, byte[] input, int offset, int count, byte[] output, int outputOffset)
    {
        using ICryptoTransform encryptor = aes.CreateEncryptor();
        if (encryptor.CanTransformMultipleBlocks)
        {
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

        var finalBlock = encryptor.TransformFinalBlock(input, offset, count);
        outputOffset += ByteUtils.CopyBytes(finalBlock, 0, output, outputOffset, finalBlock.Length);
        return outputOffset;
    }
}

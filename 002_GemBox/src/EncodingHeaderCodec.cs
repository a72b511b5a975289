/*
 * Reads and writes text stored as an eight-byte encoding signature followed by the text bytes.
 * Each TextEncoding maps to one signature and one System.Text.Encoding, and unrecognised values
 * are treated as Undefined and decoded as UTF-8. TryParse identifies the signature and decodes the
 * bytes after it; Write puts the signature and then the encoded text into a buffer that
 * GetByteCount2 sizes.
 */
#nullable enable

using System;
using System.Buffers.Binary;
using System.Text;

internal static class EncodingHeaderCodec
{
    private static ReadOnlySpan<byte> AsciiSignature() => new byte[]
    {
        (byte)'A', (byte)'S', (byte)'C', (byte)'I', (byte)'I', 0, 0, 0,
    };

    private static ReadOnlySpan<byte> JisSignature() => new byte[]
    {
        (byte)'J', (byte)'I', (byte)'S', 0, 0, 0, 0, 0,
    };

    private static ReadOnlySpan<byte> UnicodeSignature() => new byte[]
    {
        (byte)'U', (byte)'N', (byte)'I', (byte)'C', (byte)'O', (byte)'D', (byte)'E', 0,
    };

    private static ReadOnlySpan<byte> UndefinedSignature() => new byte[]
    {
        (byte)0, (byte)0, (byte)0, (byte)0, (byte)0, (byte)0, (byte)0, (byte)0,
    };

    /// <summary>
    /// Code page 20932 is obtained from CodePagesEncodingProvider each time this property is read.
    /// </summary>
    private static Encoding JisEncoding => CodePagesEncodingProvider.Instance.GetEncoding(20932)!;

    public static bool IsCommentTag(TagKind tag)
    {
        return tag is TagKind.UserComment or TagKind.GPSProcessingMethod or TagKind.GPSAreaInformation;
    }

    public static ReadOnlySpan<byte> GetSignature(EncodedText.TextEncoding encoding) => encoding switch
    {
        EncodedText.TextEncoding.ASCII => AsciiSignature(),
        EncodedText.TextEncoding.JIS => JisSignature(),
        EncodedText.TextEncoding.Unicode => UnicodeSignature(),
        EncodedText.TextEncoding.Undefined => UndefinedSignature(),
        _ => UndefinedSignature(),
    };

    public static Encoding GetEncoding(EncodedText.TextEncoding encoding) => encoding switch
    {
        EncodedText.TextEncoding.ASCII => Encoding.ASCII,
        EncodedText.TextEncoding.JIS => JisEncoding,
        EncodedText.TextEncoding.Unicode => Encoding.Unicode,
        EncodedText.TextEncoding.Undefined => Encoding.UTF8,
        _ => Encoding.UTF8,
    };

    public static bool TryParse(ReadOnlySpan<byte> data, out EncodedText text)
    {
        if (TryReadEncoding(data, out var code))
        {
            // Everything after the eight signature bytes is text; an input of exactly eight bytes
            // gives an empty string.
            var value = GetEncoding(code).GetString(data.Slice(8));
            text = new EncodedText(code, value);
            return true;
        }

        text = default;
        return false;
    }

    public static uint GetByteCount2(EncodedText text)
    {
        // The text's byte count plus eight for the signature, e.g. ASCII "abc" needs 11 bytes;
        // Write needs a destination at least this long.
        return (uint)(GetEncoding(text.GetEncoding()).GetByteCount(text.GetText()) + 8);
    }

    public static int Write(EncodedText text, Span<byte> destination)
    {
        GetSignature(text.GetEncoding()).CopyTo(destination);
        var value = text.GetText();
        // Encoding.GetBytes throws ArgumentException if the slice after the signature is too short
        // for the encoded text.
        var count = WriteString(GetEncoding(text.GetEncoding()), value, destination.Slice(8));
        return 8 + count;
    }

    public static int WriteString(Encoding encoding, string value, Span<byte> destination)
    {
        return encoding.GetBytes(value.AsSpan(), destination);
    }

    private static bool TryReadEncoding(ReadOnlySpan<byte> data, out EncodedText.TextEncoding encoding)
    {
        if (data.Length >= 8)
        {
            // The first eight bytes are read as one little-endian integer and compared with four
            // constants, one for each encoding; any other value, or an input shorter than eight
            // bytes, fails.
            var ui = BinaryPrimitives.ReadUInt64LittleEndian(data);
            switch (ui)
            {
                case 0UL:
                    encoding = EncodedText.TextEncoding.Undefined;
                    return true;
                case 5458250UL:
                    encoding = EncodedText.TextEncoding.JIS;
                    return true;
                case 314761761601UL:
                    encoding = EncodedText.TextEncoding.ASCII;
                    return true;
                case 19496880615018069UL:
                    encoding = EncodedText.TextEncoding.Unicode;
                    return true;
            }
        }

        // On failure the out value is ASCII, but TryParse discards it and returns a default
        // EncodedText.
        encoding = EncodedText.TextEncoding.ASCII;
        return false;
    }
}

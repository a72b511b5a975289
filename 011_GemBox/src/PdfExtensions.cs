/*
 * Converts between PDF values and .NET types: PDF date strings to DateTimeOffset and back, 16-byte
 * strings to Guid and back, and string or stream content to text. The string-to-text path picks
 * Unicode or standard decoding by checking for a leading byte-order mark. EncodeToObject goes the
 * other way: it keeps short encodings as literal strings and moves longer ones into a new
 * Flate-filtered stream. Decompress rewrites a stream's decoded content into a fresh Flate stream
 * and returns strings unchanged. The date formats and the apostrophe array are static state shared
 * by the date parsing and formatting methods.
 */
using System;
using System.Globalization;
using System.IO;

// Disable XML documentation comment warnings.
#pragma warning disable 1591

internal static class PdfExtensions
{
    #region DateTime conversion

    /// <summary>
    /// Returns null in every case where TryParseDate fails, so callers cannot tell a missing string
    /// from a malformed one.
    /// </summary>
    public static DateTimeOffset? ParseDateOrNull(this PdfString pdfString)
    {
        DateTimeOffset dateTimeOffset;
        if (TryParseDate(pdfString, out dateTimeOffset))
            return dateTimeOffset;
        else
            return null;
    }

    /// <summary>
    /// The order matters: FromDate always writes with the first pattern, while parsing accepts any
    /// pattern in the array.
    /// </summary>
    private static readonly string[] dateTimeFormats =
    {
        "D':'yyyyMMddHH':'mm':'ss",
        "D':'yyyyMMddHH':'mm':'ssK",
        StringTable.GetString(-1061129077),
        StringTable.GetString(-1061129067),
        StringTable.GetString(-1061128987),
        StringTable.GetString(-1061128965)
    };
    private static readonly char[] apostropheSymbol = { '\'' };

    public static bool TryParseDate(this PdfString pdfString,
        out DateTimeOffset dateTimeOffset)
    {
        // Two characters or fewer cannot hold the "D:" prefix plus any date digits.
        if (pdfString == null || pdfString.GetLength() <= 2)
        {
            dateTimeOffset = default(DateTimeOffset);
            return false;
        }

        // Check it's a PDF date string.
        for (int i = 0; i < 2; i++)
            if (pdfString[i] != "D:"[i])
            {
                dateTimeOffset = default(DateTimeOffset);
                return false;
            }

        string dateTimeString = pdfString.GetString(EncodingBase.GetLatin1());

        // Drops "D:", trims trailing apostrophes and turns the rest into colons, so an offset
        // "+05'00'" becomes "+05:00", which the K specifier can read.
        dateTimeString = dateTimeString.Substring(2).TrimEnd(apostropheSymbol).Replace('\'', ':');

        // A UTC marker written as "Z00'00'" reaches here as "Z00:00"; cutting the last five
        // characters leaves a bare "Z".
        if (dateTimeString.EndsWith("Z00:00", StringComparison.Ordinal))
            dateTimeString = dateTimeString.Substring(0, dateTimeString.Length - 5);

        // AssumeUniversal treats strings without an offset as UTC instead of local time.
        return DateTimeOffset.TryParseExact(dateTimeString, dateTimeFormats,
            CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out dateTimeOffset);
    }

    public static PdfString FromNullableDate(this DateTimeOffset? dateTimeOffset)
    {
        if (!dateTimeOffset.HasValue)
            return null;
        else
            return FromDate(dateTimeOffset.GetValueOrDefault());
    }

    public static PdfString FromDate(this DateTimeOffset dateTimeOffset)
    {
        // Formats with the first pattern, swaps colons for apostrophes and appends a zero offset,
        // encoded as a Latin-1 literal string.
        return PdfString.Create("D:" + dateTimeOffset.ToString(dateTimeFormats[0],
            CultureInfo.InvariantCulture).Replace(':', '\'') + "'00'", EncodingBase.GetLatin1(), StringEncoding.Literal);
    }

    #endregion

    #region Guid conversion

    public static Guid ToGuid(this PdfString pdfString)
    {
        if (pdfString == null)
            return Guid.Empty;

        ByteSegment pdfBytes = pdfString.GetBytes();
        // Any length other than 16 bytes yields Guid.Empty rather than an exception from the Guid
        // constructor.
        if (pdfBytes.GetCount() != 16)
            return Guid.Empty;

        return new Guid(pdfBytes.ToArray());
    }

    public static PdfString FromGuid(this Guid guid)
    {
        // Uses hexadecimal encoding because the Guid's raw bytes are arbitrary binary.
        return PdfString.Create(StringEncoding.Hexadecimal, guid.ToByteArray());
    }

    #endregion

    #region Reference string conversion

    public static string ToReferenceString(this PdfString pdfString)
    {
        return StringTable.GetString(-1060878737) + pdfString.AsGuidString() + StringTable.GetString(-1060649552);
    }

    private static string AsGuidString(this PdfString pdfString)
    {
        // When ToGuid returns Guid.Empty, the raw bytes are shown as dash-separated hex pairs from
        // BitConverter.
        Guid value = ToGuid(pdfString);
        if (value == Guid.Empty)
        {
            var pdfBytes = pdfString.GetBytes();
            // Reads from the segment's offset and count, not the whole backing array.
            return BitConverter.ToString(pdfBytes.Array, pdfBytes.Offset, pdfBytes.GetCount());
        }
        else
            return value.ToString(StringTable.GetString(-1060730258));
    }

    #endregion

    #region XmlString conversion

    /// <summary>
    /// Only strings and streams produce text; any other value kind, and null, yields null.
    /// </summary>
    public static string ToStringValue(this PdfValue pdfObject)
    {
        if (pdfObject == null)
            return null;

        switch (pdfObject.GetObjectKind())
        {
            case ValueKind.String:
                return ToStringValue(((PdfString)pdfObject).GetBytes());

            case ValueKind.Stream:
                // Streams are read in decoded form, so filtered content is decompressed before
                // text conversion.
                return ToStringValue(((PdfStream)pdfObject).GetDecodedBytes());

            default:
                return null;
        }
    }

    private static string ToStringValue(this ByteSegment bytes)
    {
        var encoding = IsUnicode(bytes) ?
            EncodingBase.GetUnicode() : EncodingBase.GetStandard();

        return EncodingExtensions.GetStringFromSegment(encoding, bytes);
    }

    private static bool IsUnicode(ByteSegment bytes)
    {
        var byteOrderMark = ByteOrderMarks.Unicode;

        // Checks the count first so one-byte or empty segments are never indexed past their end.
        return bytes.GetCount() >= 2
            && bytes[0] == byteOrderMark[0]
            && bytes[1] == byteOrderMark[1];
    }

    public static PdfValue EncodeToObject(this string value, EncodingBase encoding, int defaultCompressionLimit)
    {
        ReadOnlySpan<char> chars = value.AsSpan();
        // Without an explicit encoding, standard is used when every character fits it, otherwise
        // Unicode.
        if (encoding == null)
            encoding = EncodingBase.CanEncodeStandard(chars) ?
                EncodingBase.GetStandard() : EncodingBase.GetUnicode();

        byte[] bytes = EncodingExtensions.ToBytes(encoding, chars);

        // Strict comparison: with a limit of 1024, 1023 bytes stay a literal string and 1024 bytes
        // go into a stream.
        if (bytes.Length < defaultCompressionLimit)
            return PdfString.Create(StringEncoding.Literal, bytes);

        var metadataStream = PdfStream.CreateAndRegister();
        metadataStream.GetPrimaryAccessor().SetValue(FilterName.FlateDecode);

        // Writing in decoded mode lets the FlateDecode filter set above compress the bytes.
        using (var streamOut = metadataStream.OpenStream(StreamAccess.Write, DecodeMode.Decoded,
            ImageLoadOptions.Default))
            streamOut.Write(bytes, 0, bytes.Length);

        metadataStream.SetDecodedLength(null);

        return metadataStream;
    }

    public static PdfValue Decompress(this PdfValue pdfObject)
    {
        if (pdfObject == null)
            return null;

        switch (pdfObject.GetObjectKind())
        {
            case ValueKind.String:
                // Strings have no filter and are returned as the same object.
                return pdfObject;

            case ValueKind.Stream:
                PdfStream metadataStream, metadataStreamCopy;
                metadataStream = (PdfStream)pdfObject;

                // A new registered stream receives the content, so the original stream is not
                // modified.
                metadataStreamCopy = PdfStream.CreateAndRegister();
                metadataStreamCopy.GetPrimaryAccessor().SetValue(FilterName.FlateDecode);

                using (var originalStream = metadataStream.OpenStream(StreamAccess.Read,
                    DecodeMode.Decoded, ImageLoadOptions.Default))
                using (var copyStream = metadataStreamCopy.OpenStream(StreamAccess.Write,
                    DecodeMode.Decoded, ImageLoadOptions.Default))
                    originalStream.CopyTo(copyStream);

                metadataStreamCopy.SetDecodedLength(null);

                return metadataStreamCopy;

            default:
                return null;
        }
    }

    #endregion
}

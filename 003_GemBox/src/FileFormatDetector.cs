/*
 * Chooses GemBox load options for a spreadsheet stream by comparing its first bytes with fixed
 * signatures. For ZIP-based streams it also looks for known entry names inside the archive.
 * IsKnownFormat only reports whether any signature matches, while DetectLoadOptions maps a match
 * to default options or returns null. Both methods set Position to 0 after reading, so the stream
 * must be seekable.
 */
using GemBox.Spreadsheet;
using System.IO;
using System.IO.Compression;
using System.Linq;

internal sealed class FileFormatDetector
{
    private static readonly byte[] PkSignature = new byte[] { 0x50, 0x4B, 0x03, 0x04 };
    private static readonly byte[] CdfSignature = { 0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1 };
    private static readonly byte[][] HtmlSignatures = {
        // <!doctype
        new byte[] { 0x3C, 0x21, 0x64, 0x6F, 0x63, 0x74, 0x79, 0x70 },
        // <!DOCTYPE
        new byte[] { 0x3C, 0x21, 0x44, 0x4F, 0x43, 0x54, 0x59, 0x50 },
        // <html
        new byte[] { 0x3C, 0x68, 0x74, 0x6D, 0x6C },
        // <body
        new byte[] { 0x3C, 0x62, 0x6F, 0x64, 0x79 },
    };
    private static readonly byte[] XmlSignature = { 0x3C, 0x3F, 0x78, 0x6D, 0x6C };
    private static readonly byte[] XmlAsciiSignature = { 0x3C, 0x00, 0x3F, 0x00, 0x78, 0x00, 0x6D, 0x00, 0x6C, 0x00 };

    /// <summary>
    /// Compares only the first destination.Length bytes, so source must be at least as long as the
    /// signature. The 8- and 10-byte buffers cover every signature they are checked against, and
    /// bytes a short read leaves unfilled stay zero.
    /// </summary>
    private static bool EqualsBytes(byte[] source, byte[] destination)
    {
        for (int i = 0; i < destination.Length; i++)
        {
            if (source[i] != destination[i])
                return false;
        }

        return true;
    }

    private static LoadOptions GetForCdfOrPk(Stream stream)
    {
        try
        {
            stream.Position = 0;
            // leaveOpen is true, so disposing the archive does not close the caller's stream.
            using var zipArchive = new ZipArchive(stream, ZipArchiveMode.Read, true);

            // The first match wins: the binary workbook entry is checked first, then the XML
            // workbook, then the ODS content entry.
            if (Contains(zipArchive, "xl/workbook.bin"))
                return LoadOptions.XlsbDefault;

            if (Contains(zipArchive, "xl/workbook.xml"))
                return LoadOptions.XlsxDefault;

            if (Contains(zipArchive, "content.xml"))
                return LoadOptions.OdsDefault;

            return null;
        }
        catch
        {
            // Ignore any exceptions such as NotSupportedException if stream isn't seekable;
            // or InvalidDataException if Stream data is corrupt or unreadable.
            return null;
        }
        finally
        {
            // Rewinds after both success and failure so the caller can load from the start. It is
            // skipped for non-seekable streams, where setting Position would throw.
            if (stream.CanSeek)
                stream.Position = 0;
        }
    }

    private static LoadOptions GetForCdf(Stream stream)
    {
        // An encrypted XLSX package is stored inside a compound file, so an encrypted compound
        // file loads as XLSX and any other compound file loads as XLS.
        if (XlsxLoadOptions.IsEncrypted(stream))
            return LoadOptions.XlsxDefault;

        return LoadOptions.XlsDefault;
    }

    private static bool Contains(ZipArchive zipArchive, string entryName)
    {
        // Accepts the entry name as written or with a leading slash.
        return zipArchive.Entries.Any(entry => entry.FullName == entryName) ||
            zipArchive.Entries.Any(entry => entry.FullName == "/" + entryName);
    }

    public static bool IsKnownFormat(Stream stream)
    {
        var beginning = new byte[10];
        _ = stream.Read(beginning, 0, 10);
        stream.Position = 0;

        return EqualsBytes(beginning, PkSignature)
            || EqualsBytes(beginning, CdfSignature)
            || HtmlSignatures.Any(htmlSignature => EqualsBytes(beginning, htmlSignature))
            || EqualsBytes(beginning, XmlSignature)
            || EqualsBytes(beginning, XmlAsciiSignature);
    }

    public static LoadOptions DetectLoadOptions(Stream stream)
    {
        var beginning = new byte[8];
        _ = stream.Read(beginning, 0, 8);
        stream.Position = 0;

        if (EqualsBytes(beginning, PkSignature))
            return GetForCdfOrPk(stream);
        if (EqualsBytes(beginning, CdfSignature))
            return GetForCdf(stream);
        if (EqualsBytes(beginning, XmlSignature))
            return LoadOptions.XmlDefault;
        if (HtmlSignatures.Any(htmlSignature => EqualsBytes(beginning, htmlSignature)))
            return LoadOptions.HtmlDefault;

        return null;
    }
}

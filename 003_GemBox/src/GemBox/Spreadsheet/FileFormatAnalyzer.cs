/*
 * Sorts a spreadsheet stream by its first bytes, both to accept or reject it (IsValidFormat) and
 * to pick default LoadOptions (DetermineLoadOptions). Both public methods read a short header,
 * rewind the stream and compare the header against the static signature arrays through
 * CheckFileSignature. A ZipHeader match is narrowed by opening the archive and looking for a
 * marker entry. A CompoundFileHeader match is narrowed by asking XlsxLoadOptions whether the
 * content is encrypted. Every path resets Position, so the stream must be seekable.
 */
using External.Zip.Internal;
using System.IO;
using System.Linq;

namespace GemBox.Spreadsheet
{
	internal class FileFormatAnalyzer
	{
		/// <summary>
		/// See https://en.wikipedia.org/wiki/List_of_file_signatures.
		/// </summary>

		private static readonly byte[] ZipHeader = new byte[] { 0x50, 0x4B, 0x03, 0x04 };
		private static readonly byte[] CompoundFileHeader = new byte[] { 0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1 };
		private static readonly byte[][] HtmlHeaders = new byte[][] { new byte[] { 0x3C, 0x21, 0x64, 0x6f, 0x63, 0x74, 0x79, 0x70 }, new byte[] { 0x3C, 0x21, 0x44, 0x4F, 0x43, 0x54, 0x59, 0x50 }, new byte[] { 0x3C, 0x68, 0x74, 0x6D, 0x6C }, new byte[] { 0x3C, 0x62, 0x6F, 0x64, 0x79 } };
		private static readonly byte[] XmlHeader = new byte[] { 0x3C, 0x3F, 0x78, 0x6D, 0x6C };
		private static readonly byte[] XmlUTF16LEHeader = new byte[] { 0x3C, 0X00, 0x3F, 0x00, 0x78, 0x00, 0x6D, 0x00, 0x6c, 0 };

		private static readonly string XlsbNecesseryEntry = "xl/workbook.bin";
		private static readonly string XlsxNecesseryEntry = "[Content_Types].xml";
		private static readonly string OdsNecesseryEntry = "META-INF/manifest.xml";

		/// <summary>
		/// Checks if file signature is valid.
		/// </summary>
		private static bool CheckFileSignature(byte[] fileHeader, byte[] signature)
		{
			// Only the first signature.Length bytes are compared, so fileHeader must be at least
			// that long, and any later header bytes are ignored.
			for (int i = 0; i < signature.Length; i++)
			{
				if (fileHeader[i] != signature[i])
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Determines load options from the entries contained in the zip stream.
		/// </summary>
		private static LoadOptions ZipOptions(Stream stream)
		{
			try
			{
				ZipFile file = ZipFile.Read(stream);
				// Rewinds after reading the archive, so whoever loads with the returned options
				// reads from the start.
				stream.Position = 0;
				// The tests run in this order, so an archive holding both xl/workbook.bin and
				// [Content_Types].xml is taken as XLSB; an archive with none of the three entries
				// yields null.
				if (ZipFileContainsEntry(file, XlsbNecesseryEntry))
				{
					return LoadOptions.XlsbDefault;
				}
				else if (ZipFileContainsEntry(file, XlsxNecesseryEntry))
				{
					return LoadOptions.XlsxDefault;
				}
				else if (ZipFileContainsEntry(file, OdsNecesseryEntry))
				{
					return LoadOptions.OdsDefault;
				}
				return null;
			}
			catch (ZipException)
			{
				// An archive that can't be parsed is reported like an unknown format.
				return null;
			}

		}

		/// <summary>
		/// Checks if stream is encryped.
		/// </summary>
		private static LoadOptions CompoundFileOptions(Stream stream)
		{
			// An encrypted compound file maps to XLSX options; any other compound file maps to
			// XLS.
			if (XlsxLoadOptions.IsEncrypted(stream))
			{
				return LoadOptions.XlsxDefault;
			}
			return LoadOptions.XlsDefault;
		}

		/// <summary>
		/// Checks if specific entry is contained in File.
		/// </summary>
		private static bool ZipFileContainsEntry(ZipFile file, string entryName)
		{
			return file.Entries.Any(entry => entry.FileName == entryName);
		}

		/// <summary>
		/// Verifies if a file header is of valid format.
		/// </summary>
		public static bool IsValidFormat(Stream stream)
		{
			// Ten bytes matches the longest array, XmlUTF16LEHeader, so every comparison below
			// stays inside the buffer.
			byte[] fileHeader = new byte[10];
			stream.Read(fileHeader, 0, 10);
			stream.Position = 0;

			return CheckFileSignature(fileHeader, ZipHeader) ||
								 CheckFileSignature(fileHeader, CompoundFileHeader) ||
								 HtmlHeaders.Any(htmlHeader => CheckFileSignature(fileHeader, htmlHeader)) ||
								 CheckFileSignature(fileHeader, XmlHeader) ||
								 CheckFileSignature(fileHeader, XmlUTF16LEHeader);
		}

		/// <summary>
		/// Detects filetype by checking file headers
		/// </summary>
		public static LoadOptions DetermineLoadOptions(Stream stream)
		{
			byte[] fileHeader = new byte[8];
			stream.Read(fileHeader, 0, 8);
			// Eight bytes cover every signature tested below, and XmlUTF16LEHeader is not one of
			// them, so content starting with it falls through to null.
			stream.Position = 0;

			if (CheckFileSignature(fileHeader, ZipHeader))
			{
				return ZipOptions(stream);
			}
			else if (CheckFileSignature(fileHeader, CompoundFileHeader))
			{
				return CompoundFileOptions(stream);
			}
			else if (CheckFileSignature(fileHeader, XmlHeader))
			{
				return LoadOptions.XmlDefault;
			}
			else if (HtmlHeaders.Any(htmlHeader => CheckFileSignature(fileHeader, htmlHeader)))
			{
				return LoadOptions.HtmlDefault;
			}
			return null;
		}
	}
}

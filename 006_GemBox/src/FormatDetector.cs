/*
 * Picks GemBox.Document load options from the first bytes of a stream. ReadHeader takes up to 30
 * bytes, drops a byte order mark and leading low bytes, and the result is compared with signature
 * prefixes in a fixed order. Compound files and XML need a second look at the stream, and an
 * unknown format gives null. Every read rewinds the stream to position 0, so the stream must
 * support seeking.
 */
using System;
using System.IO;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using GemBox.Document;

internal sealed class FormatDetector
{
	private static readonly byte[] Utf8Bom = new byte[] { 239, 187, 191 };

	private static readonly byte[] Utf16Bom = new byte[] { 255, 254 };

	private static readonly byte[] ZipSignature = new byte[] { 80, 75, 3, 4 };

	private static readonly byte[] CompoundFileSignature = new byte[] { 208, 207, 17, 224, 161, 177, 26, 225 };

	private static readonly byte[] PdfSignature = new byte[] { 37, 80, 68, 70 };

	private static readonly byte[] RtfSignature = new byte[] { 123, 92, 114, 116, 102, 49 };

	private static readonly byte[] XmlUtf8Signature = new byte[] { 60, 63, 120, 109, 108 };

	private static readonly byte[] XmlUtf16Signature = new byte[] { 60, 0, 63, 0, 120, 0, 109, 0, 108, 0 };

	private static readonly byte[][] HtmlUtf8Signatures = new byte[][]
	{
		new byte[] { 60, 33, 100, 111, 99, 116, 121, 112 },
		new byte[] { 60, 33, 68, 79, 67, 84, 89, 80 },
		new byte[] { 60, 104, 116, 109, 108 },
		new byte[] { 60, 98, 111, 100, 121 }
	};

	private static readonly byte[][] HtmlUtf16Signatures = new byte[][]
	{
		new byte[] { 60, 0, 33, 0, 100, 0, 111, 0, 99, 0, 116, 0, 121, 0, 112, 0},
		new byte[] { 60, 0, 33, 0, 68, 0, 79, 0, 67, 0, 84, 0, 89, 0, 80, 0},
		new byte[] { 60, 0, 104, 0, 116, 0, 109, 0, 108, 0 },
		new byte[] { 60, 0, 98, 0, 111, 0, 100, 0, 121, 0 }
	};

	/// <summary>
	/// Checks the same prefixes as GetLoadOptions but not the MIME text fallback. A stream with
	/// only a MIME header is therefore unsupported here but still gets HTML options there.
	/// </summary>
	public static bool IsSupported(Stream stream)
	{
		byte[] array = ReadHeader(stream);
		return HasPrefix(array, ZipSignature) || HasPrefix(array, CompoundFileSignature) || HasPrefix(array, RtfSignature) || HasPrefix(array, PdfSignature) || HtmlUtf8Signatures.Any((byte[] x) => HasPrefix(array, x)) || HtmlUtf16Signatures.Any((byte[] x) => HasPrefix(array, x)) || HasPrefix(array, XmlUtf8Signature) || HasPrefix(array, XmlUtf16Signature);
	}

	public static LoadOptions GetLoadOptions(Stream stream)
	{
		byte[] array = ReadHeader(stream);
		// Checks run in the order shown, and the first match wins.
		if (HasPrefix(array, ZipSignature))
		{
			return LoadOptions.DocxDefault;
		}
		if (HasPrefix(array, CompoundFileSignature))
		{
			// Compound files need a second look: an encrypted one gets Docx options and any other
			// gets Doc options.
			return GetCompoundFileLoadOptions(stream);
		}
		if (HasPrefix(array, RtfSignature))
		{
			return LoadOptions.RtfDefault;
		}
		if (HasPrefix(array, PdfSignature))
		{
			return LoadOptions.PdfDefault;
		}
		if (HtmlUtf8Signatures.Any((byte[] x) => HasPrefix(array, x)))
		{
			return LoadOptions.HtmlDefault;
		}
		if (HtmlUtf16Signatures.Any((byte[] x) => HasPrefix(array, x)))
		{
			// Matches from the UTF-16 signature list are loaded with Encoding.Unicode instead of
			// the default HTML options.
			return new HtmlLoadOptions
			{
				Encoding = Encoding.Unicode
			};
		}
		if (HasPrefix(array, XmlUtf8Signature))
		{
			return GetXmlLoadOptions(stream, Encoding.UTF8);
		}
		if (HasPrefix(array, XmlUtf16Signature))
		{
			return GetXmlLoadOptions(stream, Encoding.Unicode);
		}
		// Fallback for text: the first 256 characters are read as UTF-8 and passed to cviw with a
		// case-insensitive comparison.
		if (StringExtensions.cviw(ReadText(stream, Encoding.UTF8, 256), "MIME-Version:", StringComparison.OrdinalIgnoreCase))
		{
			return new HtmlLoadOptions
			{
				HtmlType = HtmlType.Mhtml
			};
		}
		// null means the format was not recognised.
		return null;
	}

	/// <summary>
	/// Reads the first 256 characters and picks FlatOPC or WordML by the processing instruction
	/// found there; any other XML throws ArgumentException.
	/// </summary>
	public static XmlLoadOptions GetXmlLoadOptions(Stream stream, Encoding encoding)
	{
		string text = ReadText(stream, encoding, 256);
		if (text.Contains("<?mso-application progid=\"Word.Document\"?>"))
		{
			return new XmlLoadOptions
			{
				XmlType = XmlType.FlatOPC
			};
		}
		if (text.Contains("<?mso-application progid=\"Word.Picture\"?>"))
		{
			return new XmlLoadOptions
			{
				XmlType = XmlType.WordML
			};
		}
		throw new ArgumentException("The format is not recognized as a WordML.");
	}

	private static byte[] ReadHeader(Stream stream)
	{
		byte[] array = new byte[30];
		// A single Read call, so fewer than 30 bytes may come back; num bounds everything below.
		int num = stream.Read(array, 0, array.Length);
		// Rewinds so that later checks and the loader start at the beginning.
		stream.Position = 0L;
		int num2 = 0;
		if (HasPrefix(array, Utf8Bom))
		{
			num2 = Utf8Bom.Length;
		}
		else if (HasPrefix(array, Utf16Bom))
		{
			num2 = Utf16Bom.Length;
		}
		// Skips bytes valued 0 to 32 so leading whitespace does not hide a signature. Example: a
		// UTF-8 BOM followed by two spaces makes the header start at buffer offset 5.
		while (num2 < num && array[num2] <= 32)
		{
			num2++;
		}
		int num3 = num - num2;
		byte[] array2 = new byte[num3];
		Buffer.BlockCopy(array, num2, array2, 0, num3);
		return array2;
	}

	/// <summary>
	/// A header shorter than the prefix never matches, so a short or empty stream falls through
	/// every check.
	/// </summary>
	private static bool HasPrefix(byte[] data, byte[] prefix)
	{
		if (data.Length < prefix.Length)
		{
			return false;
		}
		for (int i = 0; i < prefix.Length; i++)
		{
			if (data[i] != prefix[i])
			{
				return false;
			}
		}
		return true;
	}

	private static string ReadText(Stream stream, Encoding encoding, int length)
	{
		string result;
		// A byte order mark in the stream overrides the given encoding, and leaveOpen keeps the
		// caller's stream usable after the reader is disposed.
		using (StreamReader streamReader = new StreamReader(stream, encoding, true, 1024, true))
		{
			char[] array = new char[length];
			int num = streamReader.Read(array, 0, length);
			// Rewinds because the reader may have buffered up to 1024 bytes beyond what it
			// returned.
			stream.Position = 0L;
			result = new string(array, 0, num);
		}
		return result;
	}

	private static LoadOptions GetCompoundFileLoadOptions(Stream stream)
	{
		if (DocxLoadOptions.IsEncrypted(stream))
		{
			return LoadOptions.DocxDefault;
		}
		return LoadOptions.DocDefault;
	}
}

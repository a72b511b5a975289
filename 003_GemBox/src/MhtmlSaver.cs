/*
 * Writes a multipart text output. Header parts go straight to Writer. Sheet or document markup is
 * rendered by the base exporter into an in-memory XML writer, then re-encoded as quoted-printable
 * text. Image resources are written as base64 lines. Every body-writing override follows the same
 * order: create a MemoryStream-backed XmlWriter2, let a base method fill it, then call
 * WriteFromStream, which flushes, rewinds and encodes. Literal text comes from StringTable labels,
 * mostly formatted with the invariant culture.
 */
using GemBox.Spreadsheet;
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;

internal sealed class MhtmlSaver : HtmlExporter
{
	/// <summary>
	/// Limit on the counted characters of an encoded line; reaching it forces a line break in
	/// GetSpreadsheetXmlString.
	/// </summary>
	private const int MAX_MIME_LINE_LENGTH = 73;

	#region construction

	public MhtmlSaver(HtmlSaveOptions saveOptions, XmlWriter2 writer, string settingsXml, ExcelFile document)
		: base(saveOptions, writer, settingsXml, document) { }

	#endregion

	#region method

	public override void WriteResources()
	{
		// Each image becomes its own part: four header writes that use its MIME type and file
		// name, then its bytes as base64.
		foreach (ImageResource image in ImageResources.Values)
		{
			Writer.Write(string.Format(CultureInfo.InvariantCulture, StringTable.GetLabel(-535101254), StringTable.GetLabel(-535101270)));
			Writer.Write(string.Format(CultureInfo.InvariantCulture, StringTable.GetLabel(-535101229), image.GetMimeType()));
			Writer.Write(StringTable.GetLabel(-535101187));
			Writer.Write(string.Format(CultureInfo.InvariantCulture, StringTable.GetLabel(-535101417), StringTable.GetLabel(-535101398), image.GetFileName()));

			StringBuilder data = new StringBuilder();
			byte[] bytes = image.GetStreamBytes().ToArray();

			// 57 input bytes encode to exactly 76 base64 characters, so each full chunk makes one
			// output line.
			int chunkSize = 57;
			int bytesLength = bytes.Length;

			if (bytesLength <= chunkSize)
				data.AppendLine(Convert.ToBase64String(bytes, 0, bytesLength));
			else
			{
				int index = 0;
				// The strict < leaves the last chunk, full or partial, to the remainder branch.
				// Example: 130 bytes writes chunks at 0 and 57, the loop exits at 114, then the
				// remaining 16 bytes are written.
				for (index = 0; (index + chunkSize) < bytesLength; index += chunkSize)
					data.AppendLine(Convert.ToBase64String(bytes, index, chunkSize));

				if (index != bytesLength)
					data.AppendLine(Convert.ToBase64String(bytes, index, bytesLength - index));
			}

			Writer.Write(data.ToString());
		}
	}

	public override void WriteDocumentHeader()
	{
		Writer.Write(StringTable.GetLabel(-535101360));
		// The middle argument is a label only when the entire file is exported; for any other
		// selection type it is an empty string.
		Writer.Write(string.Format(CultureInfo.InvariantCulture, StringTable.GetLabel(-535101318), SaveOptions.SelectionType == SelectionType.EntireFile ? StringTable.GetLabel(-535100538) : string.Empty, StringTable.GetLabel(-535101270)));
		Writer.Write(StringTable.GetLabel(-535100498));
	}

	public override void WriteFooter()
	{
		Writer.Write(string.Format(CultureInfo.InvariantCulture, StringTable.GetLabel(-535100763), StringTable.GetLabel(-535101270)));
	}

	public override void WriteDocument()
	{
		// Writing the header to the main Writer first places it ahead of the encoded body in the
		// output.
		WriteHeaderForUber();

		XmlWriterSettings settings = SaveOptions.CreateXmlWriterSettings();

		using (Stream memoryStream = new MemoryStream())
		using (XmlWriter2 uberWriter = new XmlWriter2(XmlWriter.Create(memoryStream, settings)))
		{
			WriteDocumentContent(uberWriter, StringTable.GetLabel(-535101398));

			WriteFromStream(memoryStream, uberWriter);
		}
	}

	public override void WriteNamedDocument()
	{
		WritePartHeader(FilePath);

		XmlWriterSettings settings = SaveOptions.CreateXmlWriterSettings();

		using (Stream memoryStream = new MemoryStream())
		using (XmlWriter2 uberWriter = new XmlWriter2(XmlWriter.Create(memoryStream, settings)))
		{
			WriteNamedDocumentContent(uberWriter, Path.GetFileNameWithoutExtension(FilePath), StringTable.GetLabel(-535101398));

			WriteFromStream(memoryStream, uberWriter);
		}
	}

	public override void WriteHeader(string filePath)
	{
		Writer.Write(string.Format(CultureInfo.InvariantCulture, StringTable.GetLabel(-535100727), StringTable.GetLabel(-535101270)));
		// A null or empty path falls back to a label. In either case only the name without
		// directory or extension is written.
		Writer.Write(string.Format(CultureInfo.InvariantCulture, StringTable.GetLabel(-535100677), StringTable.GetLabel(-535101398), Path.GetFileNameWithoutExtension(!string.IsNullOrEmpty(filePath) ? filePath : StringTable.GetLabel(-535100912))));
		Writer.Write(StringTable.GetLabel(-535100917));
		Writer.Write(StringTable.GetLabel(-535100834));
	}

	public override void WriteRange(CellRange range)
	{
		XmlWriterSettings settings = SaveOptions.CreateXmlWriterSettings();

		using (Stream memoryStream = new MemoryStream())
		using (XmlWriter2 uberWriter = new XmlWriter2(XmlWriter.Create(memoryStream, settings)))
		{
			WriteRange(range, uberWriter);

			WriteFromStream(memoryStream, uberWriter);
		}
	}

	public override void WriteWorksheet(int sheetIndex, string instanceName)
	{
		XmlWriterSettings settings = SaveOptions.CreateXmlWriterSettings();

		using (Stream memoryStream = new MemoryStream())
		using (XmlWriter2 uberWriter = new XmlWriter2(XmlWriter.Create(memoryStream, settings)))
		{
			WriteWorksheetContent(Workbook.Worksheets[sheetIndex].GetCellRange(), instanceName, uberWriter);

			WriteFromStream(memoryStream, uberWriter);
		}
	}

	public override string GetInstanceName() => StringTable.GetLabel(-535101398);

	#endregion

	#region WriteSpreadsheet

	private void WritePartHeader(string filePath)
	{
		Writer.Write(string.Format(CultureInfo.InvariantCulture, StringTable.GetLabel(-535101254), StringTable.GetLabel(-535101270)));
		Writer.Write(string.Format(CultureInfo.InvariantCulture, StringTable.GetLabel(-535100677), StringTable.GetLabel(-535101398), Path.GetFileNameWithoutExtension(filePath)));
		Writer.Write(StringTable.GetLabel(-535100917));
		Writer.Write(StringTable.GetLabel(-535100834));
	}

	private void WriteHeaderForUber()
	{
		Writer.Write(string.Format(CultureInfo.InvariantCulture, StringTable.GetLabel(-535100727), StringTable.GetLabel(-535101270)));
		Writer.Write(string.Format(CultureInfo.InvariantCulture, StringTable.GetLabel(-535100831), StringTable.GetLabel(-535101398)));
		Writer.Write(StringTable.GetLabel(-535100917));
		Writer.Write(StringTable.GetLabel(-535099973) + SaveOptions.Encoding.WebName + StringTable.GetLabel(-535099950));
	}

	private void WriteFromStream(Stream stream, XmlWriter2 writer)
	{
		// XmlWriter buffers its output, so flushing first makes the stream hold all content;
		// rewinding lets the reader start from the first byte.
		writer.Flush();
		stream.Position = 0;

		Writer.Write(GetSpreadsheetXmlString(stream, SaveOptions.Encoding));
	}

	/// <summary>
	/// Returns an empty string for an empty stream. Otherwise it reads characters through a
	/// StreamReader and escapes them into one string with inserted line breaks.
	/// </summary>
	private static string GetSpreadsheetXmlString(Stream outputStream, Encoding encoding)
	{
		if (outputStream.Length == 0)
			return string.Empty;

		StringBuilder quotedPrintableBuilder;
		int letter = 0;
		int lastSpaceIndex = 0, charactersInLine = 0, totalLines = 0;

		quotedPrintableBuilder = new StringBuilder();
		StreamReader outputStreamReader = new StreamReader(outputStream);
		while (!outputStreamReader.EndOfStream)
		{
			letter = outputStreamReader.Read();
			char currChar = System.Convert.ToChar(letter);
			// Code 61 is '=' and codes above 126 lie past '~'. Such a character is written as the
			// bytes of the given encoding, each as '=' plus uppercase hex, and counts three
			// characters per byte.
			if (letter == 61 || letter > 126)
			{
				foreach (byte b in encoding.GetBytes(currChar.ToString()))
				{
					quotedPrintableBuilder.Append('=');
					quotedPrintableBuilder.Append(System.Convert.ToString(b, 16).ToUpperInvariant());
					charactersInLine += 3;
				}
			}
			else
			{
				quotedPrintableBuilder.Append(currChar);
				charactersInLine++;
				// Remembers the position just after the latest space, so a break can go there
				// rather than mid-token.
				if (letter == 32)
					lastSpaceIndex = quotedPrintableBuilder.Length;
			}

			if (charactersInLine >= MAX_MIME_LINE_LENGTH)
			{
				// Inserts the break label and a newline at the last space, or at the end when no
				// space was seen on this line. The count then restarts from the characters after
				// the break point, and the space marker is cleared.
				quotedPrintableBuilder.Insert((lastSpaceIndex > 0) ? lastSpaceIndex : quotedPrintableBuilder.Length, StringTable.GetLabel(-535704661) + Environment.NewLine);

				charactersInLine = (lastSpaceIndex > 0) ? quotedPrintableBuilder.Length - lastSpaceIndex - 1 : 0;
				totalLines++;
				lastSpaceIndex = 0;
			}
		}
		// Only when at least one break was inserted is a trailing space at the very end replaced
		// by label text.
		if ((totalLines > 0) && (quotedPrintableBuilder[quotedPrintableBuilder.Length - 1] == ' '))
		{
			quotedPrintableBuilder.Remove(quotedPrintableBuilder.Length - 1, 1);
			quotedPrintableBuilder.Append(StringTable.GetLabel(-535099968));
		}
		return quotedPrintableBuilder.ToString();
	}

	#endregion
}

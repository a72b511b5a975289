/// <summary>
/// Emits fixed sequences of comments, names, tokens, integers and newlines through a
/// LineTrackingWriter over the given stream. Each method writes one self-contained block ending in
/// newlines, and the caller decides the order the blocks appear in.
/// </summary>
internal abstract class PdfWriterBase3 : PdfContentWriter
{
	protected PdfWriterBase3(
		System.IO.Stream stream)
		: base(new LineTrackingWriter(stream, true), new flf())
	{
	}

	/// <summary>
	/// Writes seven comment lines, two of them formatted with the invariant culture from name and
	/// from the registry, ordering and supplement of info, then ends with a blank line.
	/// </summary>
	protected void WriteRgbColorSpace(
		string name,
		CidSystemInfo info)
	{
		WriteComment2(ResourceStrings.ResolveString(1898150415));
		WriteComment2(ResourceStrings.ResolveString(1898150441));
		WriteComment2(ResourceStrings.ResolveString(1898150523));
		WriteComment2(
			string.Format((System.IFormatProvider)System.Globalization.
				CultureInfo.InvariantCulture,
				ResourceStrings.ResolveString(1898150541), name));
		WriteComment2(string.Format((System.IFormatProvider)System.Globalization.
			CultureInfo.InvariantCulture, ResourceStrings.ResolveString(1898150574),
			name, info.GetRegistry(), info.GetOrdering(),
			info.GetSupplement()));
		WriteComment2(ResourceStrings.ResolveString(1898150606));
		WriteComment2(ResourceStrings.ResolveString(1898150645));
		WriteNewlineBytes();
	}

	protected void WriteResourceDictionary()
	{
		WriteName(
			 GemBox.Pdf.Objects.PdfName.
				Create(ResourceStrings.ResolveString(1898150624)));
		WriteName(
			 GemBox.Pdf.Objects.PdfName.
				Create(ResourceStrings.ResolveString(1898140926)));
		WriteToken(ResourceStrings.ResolveString(1898137075));
		WriteToken(ResourceStrings.ResolveString(1898136981));
		WriteNewlineBytes();
		WriteNewlineBytes();
		// The integer 12 sits between two token pairs, each pair followed by a blank line.
		WriteInt32(12);
		WriteToken(ResourceStrings.ResolveString(1898137080));
		WriteToken(ResourceStrings.ResolveString(1898136981));
		WriteNewlineBytes();
		WriteNewlineBytes();
		WriteToken(ResourceStrings.ResolveString(1898136799));
		WriteNewlineBytes();
		WriteNewlineBytes();
	}

	protected void WritePageTree()
	{
		WriteToken(ResourceStrings.ResolveString(1898136783));
		WriteNewlineBytes();
		WriteToken(ResourceStrings.ResolveString(1898150678));
		WriteToken(ResourceStrings.ResolveString(1898136969));
		WriteName(
			 GemBox.Pdf.Objects.PdfName.
				Create(ResourceStrings.ResolveString(1898150661)));
		WriteToken(ResourceStrings.ResolveString(1898137043));
		WriteToken(ResourceStrings.ResolveString(1898137049));
		WriteNewlineBytes();
		WriteToken(ResourceStrings.ResolveString(1898136999));
		WriteNewlineBytes();
		WriteToken(ResourceStrings.ResolveString(1898136999));
		WriteNewlineBytes();
		WriteNewlineBytes();
		WriteComment2(ResourceStrings.ResolveString(1898150712));
		WriteComment2(ResourceStrings.ResolveString(1898150699));
	}

	/// <summary>
	/// Writes the integer 3, then three entries: registry and ordering as PDF strings, and
	/// supplement as a PDF integer.
	/// </summary>
	protected void WriteImageDictionary(CidSystemInfo info)
	{
		WriteName(
			 GemBox.Pdf.Objects.PdfName.
				Create(ResourceStrings.ResolveString(1898150750)));
		WriteInt32(3);
		WriteToken(ResourceStrings.ResolveString(1898137080));
		WriteToken(ResourceStrings.ResolveString(1898137005));
		WriteToken(ResourceStrings.ResolveString(1898136981));
		WriteNewlineBytes();
		WriteEntry(
			 GemBox.Pdf.Objects.PdfName.
				Create(ResourceStrings.ResolveString(1898150730)),
			 GemBox.Pdf.Objects.PdfString.
				Create(info.GetRegistry()));
		WriteEntry(
			 GemBox.Pdf.Objects.PdfName.
				Create(ResourceStrings.ResolveString(1898165486)),
			 GemBox.Pdf.Objects.PdfString.
				Create(info.GetOrdering()));
		WriteEntry(
			 GemBox.Pdf.Objects.PdfName.
				Create(ResourceStrings.ResolveString(1898150777)),
			 GemBox.Pdf.Objects.PdfInteger.
				Create(info.GetSupplement()));
		WriteToken(ResourceStrings.ResolveString(1898136999));
		WriteToken(ResourceStrings.ResolveString(1898137019));
		WriteNewlineBytes();
		WriteNewlineBytes();
	}

	protected void WriteEntry(
		GemBox.Pdf.Objects.PdfName key,
		GemBox.Pdf.Objects.PdfBasicObject value)
	{
		// Every entry is followed by the same token and a newline, so each call ends its own line.
		WriteDictionaryEntry(new GemBox.Pdf.Objects.PdfDictionaryEntry(key, value));
		WriteToken(ResourceStrings.ResolveString(1898137019));
		WriteNewlineBytes();
	}

	/// <summary>
	/// Splits ranges into groups of at most 100, each opened by its size and a token and closed by
	/// another token and a blank line. Example: 250 ranges give remaining 150 after the first
	/// header, then a header of 100 at item 100 and one of 50 at item 200; at item 250 remaining is
	/// 0, so no header is written and the loop-end close finishes the last group. An empty array
	/// writes a group of size 0.
	/// </summary>
	protected void WriteChunkedEntries(ByteBounds[] ranges)
	{
		int remaining = ranges.Length;
		int chunk = (int)System.Math.Min(remaining, 100);
		remaining -= chunk;
		WriteInt32(chunk);
		WriteToken(ResourceStrings.ResolveString(1898136801));
		WriteNewlineBytes();

		foreach (ByteBounds range in ranges)
		{
			// Each range puts its two bounds as hex strings on one line.
			WriteHexString(range.ayoc, true, false);
			WriteHexString(range.ayod, true, false);
			WriteNewlineBytes();
			chunk--;

			if (chunk == 0 && remaining > 0)
			{
				chunk = (int)System.Math.Min(remaining, 100);
				remaining -= chunk;
				WriteToken(ResourceStrings.ResolveString(1898136877));
				WriteNewlineBytes();
				WriteNewlineBytes();
				WriteInt32(chunk);
				WriteToken(ResourceStrings.ResolveString(1898136801));
				WriteNewlineBytes();
			}
		}

		WriteToken(ResourceStrings.ResolveString(1898136877));
		WriteNewlineBytes();
		WriteNewlineBytes();
	}
}

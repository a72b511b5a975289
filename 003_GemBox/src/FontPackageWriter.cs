/*
 * Writes a document's pages into a package and embeds the fonts and images those pages use. Write
 * opens a PackageWriter and marks it as the current part, so GetFontUrl, AddUsedCharacters and the
 * image method can run while pages are written. It then writes each page's XML, followed by the
 * collected fonts. Fonts are merged into FontEntry records, keyed by source URI and fragment or by
 * descriptor; each record gathers referencing URLs and used code points. Images are cached so each
 * one is stored once. All per-write state is cleared in a finally block, so the writer can be used
 * again.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;

internal sealed partial class FontPackageWriter : FontWriterBase, IFontWriter
{
	private readonly PackageContainer excelFile;
	/// <summary>
	/// Fonts loaded from a URI are keyed by that URI and its fragment; others go into
	/// identityFontDictionary. fontsList keeps each entry once, in creation order, for WriteFonts.
	/// </summary>
	private readonly Dictionary<(Uri, String), FontEntry> fontsAndFragmentDictionary;
	private readonly Dictionary<FontDescriptor, FontEntry> identityFontDictionary;
	private readonly List<FontEntry> fontsList;
	/// <summary>
	/// Maps each image already written to its part URI, so later references reuse that part.
	/// </summary>
	private readonly Dictionary<ImageSource2, String> objectReferenceDictionary;

	/// <summary>
	/// Set only while Write runs. EnsureWriting uses it to refuse calls outside a write, and Write
	/// uses it to refuse a nested write.
	/// </summary>
	private PackageWriter availablePart;

	internal FontPackageWriter(PackageContainer excelFile)
	{
		if (excelFile == null)
			throw new ArgumentNullException(nameof(excelFile));

		this.fontsAndFragmentDictionary = new Dictionary<(Uri, String), FontEntry>();
		this.identityFontDictionary = new Dictionary<FontDescriptor, FontEntry>();
		this.fontsList = new List<FontEntry>();

		this.objectReferenceDictionary = new Dictionary<ImageSource2, String>();

		this.excelFile = excelFile;
	}

	/// <summary>
	/// Compares the element at i with the one after it in a ushort or uint array; any other array
	/// type gives false. i + 1 must be inside the array.
	/// </summary>
	private static Boolean ValuesAreNotZero(Array flatRanges, Int32 i)
	{
		if (flatRanges is UInt16[] uint16Values)
		{
			return uint16Values[i] != uint16Values[i + 1];
		}
		else if (flatRanges is UInt32[] uint32Values)
		{
			return uint32Values[i] != uint32Values[i + 1];
		}
		else
		{
			return false;
		}
	}

	// https://docs.microsoft.com/en-us/typography/opentype/spec/otff#ttc-header
	private static Boolean ContainsRequiredTablesForSubsetting(Byte[] bytes)
	{
		// OpenType font data should be at least 32 bytes as described in documentation.
		// https://docs.microsoft.com/en-us/typography/opentype/spec/otff
		if (bytes.Length < 32)
			return false;

		var data0 = bytes[0];
		var data1 = bytes[1];
		var data2 = bytes[2];
		var data3 = bytes[3];

		// Fonts are in SFNT (PostScript/OpenType) or TrueType font version 1.0 container format.
		if (!((data0 == 0x00 && data1 == 0x01 && data2 == 0x00 && data3 == 0x00) // TrueType font version 1.0
			|| (data0 == 0x4F && data1 == 0x54 && data2 == 0x54 && data3 == 0x4F) // 'OTTO', PostScript with glyphs defined using Compact Font Format (CFF) tables
			|| (data0 == 0x74 && data1 == 0x72 && data2 == 0x75 && data3 == 0x65)))  // Mac OS version of TrueType font where the font starts with the section header ‘true’.
			return false;

		// Offset table header.
		var numTables = (bytes[4] << 8) + bytes[5];
		// Each table record is 16 bytes after the 12-byte header, so 10 tables need at least 172
		// bytes. A count of zero is refused.
		if (numTables <= 0 || 12 /* header size */ + 16 * numTables > bytes.Length)
			return false;

		var tagSet = new HashSet<String>(StringComparer.Ordinal);
		var nonEmptyTagSet = new HashSet<String>(StringComparer.Ordinal);

		for (int i = 0; i < numTables; i++)
		{
			var pos = 12 /* header size */ + (i * 16) /* table record size */;
			var offset = GetUInt32(bytes, pos + 8);
			var length = GetUInt32(bytes, pos + 12);

			// Each table must start past the record directory, on a 4-byte boundary, and lie
			// wholly inside the data. Because offset is checked against Length first, the length
			// test cannot overflow.
			if (offset < 12 /* header size */ + 16 * numTables || (offset & 0x03) != 0
				|| offset > bytes.Length || length > bytes.Length - offset)
				return false;

			var tag = Encoding.ASCII.GetString(bytes, pos, 4);
			if (!tagSet.Add(tag))
				return false; // Duplicate tag.

			// A zero-length table counts as present, which matters for post, but it does not count
			// toward the required set.
			if (length != 0)
				nonEmptyTagSet.Add(tag);
		}

		// All eight named tables must be non-empty. post may be empty only when a non-empty CFF
		// table exists.
		return nonEmptyTagSet.Contains("cmap")
			&& nonEmptyTagSet.Contains("glyf")
			&& nonEmptyTagSet.Contains("head")
			&& nonEmptyTagSet.Contains("hhea")
			&& nonEmptyTagSet.Contains("hmtx")
			&& nonEmptyTagSet.Contains("loca")
			&& nonEmptyTagSet.Contains("maxp")
			&& nonEmptyTagSet.Contains("name")
			&& (nonEmptyTagSet.Contains("post") || tagSet.Contains("post") && nonEmptyTagSet.Contains("CFF "));
	}

	/// <summary>
	/// Reads four bytes as a big-endian unsigned integer. The caller must keep offset + 3 inside
	/// the array.
	/// </summary>
	private static UInt32 GetUInt32(Byte[] data, Int32 offset)
		=> ((UInt32) data[offset] << 24) | ((UInt32) data[offset + 1] << 16) | ((UInt32) data[offset + 2] << 8) | data[offset + 3];

	#region Methods

	/// <summary>
	/// Uri equality ignores the fragment, so the fragment is part of the key; URIs that differ only
	/// there get separate entries. Descriptors that map to one key share an entry, which merges
	/// their used characters and references.
	/// </summary>
	private FontEntry GetOrCreateFontEntry(FontDescriptor font)
	{
		Uri uri = font.xmr().bxio();
		if (uri != null)
		{
			var key = (uri, uri.Fragment);
			FontEntry link;
			if (this.fontsAndFragmentDictionary.TryGetValue(key, out link))
				return link;

			link = this.CreateFontEntry(font);
			this.fontsAndFragmentDictionary.Add(key, link);
			return link;
		}

		FontEntry other;
		if (this.identityFontDictionary.TryGetValue(font, out other))
			return other;

		other = this.CreateFontEntry(font);
		this.identityFontDictionary.Add(font, other);
		return other;
	}

	/// <summary>
	/// The font is turned into bytes once here. A font that is not an OpenTypeFont, or that fails
	/// the table check, throws NotSupportedException before any entry is added.
	/// </summary>
	private FontEntry CreateFontEntry(FontDescriptor font)
	{
		var openTypeFont = font.xnc() as OpenTypeFont;
		if (openTypeFont == null)
			throw new NotSupportedException(StringTable.GetLabel(-535460033));

		Byte[] fontBytes;
		using (var stream = new MemoryStream())
		{
			openTypeFont.__n31240a5501d3eeb3d3598c11(stream);
			fontBytes = stream.ToArray();
		}

		if (!ContainsRequiredTablesForSubsetting(fontBytes))
			throw new NotSupportedException(StringTable.GetLabel(-535460033));

		var entry = new FontEntry(font, fontBytes);
		this.fontsList.Add(entry);
		return entry;
	}

	/// <summary>
	/// qqw may give replacement bytes for the entry. If it returns null or bytes that fail the
	/// table check, the original FontBytes are used.
	/// </summary>
	private void WriteFonts(PackageWriter writer)
	{
		foreach (var entry in this.fontsList)
		{
			var fontData = this.qqw(entry);
			if (fontData == null || !ContainsRequiredTablesForSubsetting(fontData))
				fontData = entry.FontBytes;

			// A copy is changed, so entry.FontBytes stays intact. The first 32 bytes are XORed
			// with two-digit hex numbers read from the GUID text from the end backward: bytes 0
			// and 16 use the last pair, and bytes 15 and 31 use the first pair.
			var obfuscatedData = (Byte[]) fontData.Clone();
			var guidText = entry.FontGuid.ToString(StringTable.GetLabel(-535600406));
			for (int i = 0; i < 32; i++)
				obfuscatedData[i] ^= Convert.ToByte(guidText.Substring((15 - i % 16) * 2, 2), 16);

			var contentType = StringTable.GetLabel(-535459991);
			// Each URL that referenced the font gets a relation to the same FontUrl part, written
			// from the same bytes.
			foreach (var referencingUrl in entry.ReferencingUrls)
			{
				writer.auyh(referencingUrl, entry.FontUrl, contentType, (Stream _stream) =>
				{
					_stream.Write(obfuscatedData, 0, obfuscatedData.Length);
				}, true);
			}

			// Entries marked BitmapsOnly by GetFontUrl get an extra auyf call on their URL.
			if (entry.BitmapsOnly)
				writer.auyf(entry.FontUrl);
		}
	}

	/// <summary>
	/// Only one write may run per instance at a time. Pages are written in index order. Each page
	/// goes through a callback that renders it into an XML fragment with a 4/3 scale factor, and
	/// the fonts follow afterwards.
	/// </summary>
	public void Write(DocumentContext document, String name, Stream stream)
	{
		if (this.availablePart != null)
			throw new InvalidOperationException(StringTable.GetLabel(-535460162));

		using (var writer = new PackageWriter(stream))
		{
			this.availablePart = writer;
			try
			{
				writer.auyi(document.__ncd3ef01e2e983134a538a91f());
				for (int pageIndex = 0; pageIndex < document.__n460d5e03e495ffab4aa5d9bd(); pageIndex++)
				{
					// index is copied so each callback captures its own page number, not the
					// single shared loop variable.
					var index = pageIndex;
					var page = document.__nc81d44e050e9e4126dad38e8(index);
					writer.auyg(page.anzn(), page.anzp(), (XmlWriter xmlWriter, String partName) =>
					{
						var sb = new StringBuilder();
						XmlWriterSettings settings = new XmlWriterSettings
						{
							ConformanceLevel = ConformanceLevel.Fragment,
							OmitXmlDeclaration = true
						};

						using (var w = XmlWriter.Create(sb, settings))
						{
							var _writer = new SheetXmlWriter3(w, partName, page, this, 4.0d / 3.0d);
							document.__n0d8120ebd59635fb02c87470(index, _writer, this.excelFile);
							w.Flush();
							_writer.WriteFragment(xmlWriter, sb.ToString());
						}
					});
				}

				this.WriteFonts(writer);
			}
			catch
			{
				writer.auye();
				throw;
			}
			finally
			{
				this.availablePart = null;
				this.fontsAndFragmentDictionary.Clear();
				this.identityFontDictionary.Clear();
				this.fontsList.Clear();
				this.objectReferenceDictionary.Clear();
			}
		}
	}

	/// <summary>
	/// Fonts whose permission allows only bitmaps are refused outright. Otherwise the shared entry
	/// is fetched. Subsetting is turned off for good once any use forbids it, through &amp;=.
	/// BitmapsOnly is turned on once any use has PreviewAndPrint or PreviewAndPrintButNoSubsetting.
	/// The result is a label prefix plus the entry's FontUrl.
	/// </summary>
	public String GetFontUrl(String attributeName, FontDescriptor font)
	{
		this.EnsureWriting();

		Boolean bitmapsOnly;
		switch (font.xnh())
		{
			case EmbeddingPermission.InstallableButWithBitmapsOnly:
			case EmbeddingPermission.InstallableButNoSubsettingAndWithBitmapsOnly:
			case EmbeddingPermission.RestrictedLicense:
			case EmbeddingPermission.PreviewAndPrintButWithBitmapsOnly:
			case EmbeddingPermission.PreviewAndPrintButNoSubsettingAndWithBitmapsOnly:
			case EmbeddingPermission.EditableButWithBitmapsOnly:
			case EmbeddingPermission.EditableButNoSubsettingAndWithBitmapsOnly:
				bitmapsOnly = true;
				break;
			default:
				bitmapsOnly = false;
				break;
		}

		if (bitmapsOnly)
			throw new NotSupportedException(StringTable.GetLabel(-535460146));

		var link = this.GetOrCreateFontEntry(font);
		var rendering = font.xnh();

		Boolean noSubsetting;
		switch (rendering)
		{
			case EmbeddingPermission.InstallableButNoSubsetting:
			case EmbeddingPermission.PreviewAndPrintButNoSubsetting:
			case EmbeddingPermission.EditableButNoSubsetting:
				noSubsetting = true;
				break;
			default:
				noSubsetting = false;
				break;
		}

		link.IsSubsetRequired &= !noSubsetting;
		link.BitmapsOnly |= rendering == EmbeddingPermission.PreviewAndPrint || rendering == EmbeddingPermission.PreviewAndPrintButNoSubsetting;
		link.ReferencingUrls.Add(attributeName);
		return StringTable.GetLabel(-535622774) + link.FontUrl;
	}

	/// <summary>
	/// Only code points from 1 to 0xFFFF are recorded, so zero, negatives and higher planes are
	/// dropped. Repeats collapse in the HashSet.
	/// </summary>
	public void AddUsedCharacters(String attributeName, FontDescriptor font, ItemList<Int32> codePoints)
	{
		this.EnsureWriting();

		var link = this.GetOrCreateFontEntry(font);
		for (int i = 0; i < codePoints.Count; i++)
		{
			var codePoint = codePoints[i];
			if (codePoint > 0 && codePoint < 0x10000)
				link.UsedCodePoints.Add(codePoint);
		}
	}

	/// <summary>
	/// An image seen before only gets a new relation from attributeName to its existing part,
	/// written with an empty callback; the content type is chosen from the URI ending. A new image
	/// is turned into PNG when its detected format is not PNG, then written and cached.
	/// </summary>
	public String __ncc04b4764482b11a4eeee34c(String attributeName, ImageSource2 image)
	{
		this.EnsureWriting();

		String uri;
		if (this.objectReferenceDictionary.TryGetValue(image, out uri))
		{
			var contentType = uri.EndsWith(StringTable.GetLabel(-535359513), StringComparison.Ordinal) ? StringTable.GetLabel(-535589410) : StringTable.GetLabel(-535588256);
			return this.availablePart.auyh(attributeName, uri, contentType, (Stream _stream) => { }, false);
		}

		var imageBytes = image.betv();

		MemoryStream stream = new MemoryStream(imageBytes, false);
		try
		{
			if (ChartModel.aulr(stream, out String signature) != ImageFormat.Png)
			{
				var transcode = this.excelFile.bmqg().chgd().cuku(stream, ImageFormat.Png);
				try
				{
					using (var outputStream = new MemoryStream())
					{
						transcode.CopyTo(outputStream);
						imageBytes = outputStream.ToArray();
					}
				}
				finally
				{
					transcode?.Dispose();
				}
			}

			// The number follows the cache size, so the third new image in a write is numbered 3.
			// The cache is cleared after each Write, so numbering restarts at 1 in each package.
			uri = StringTable.GetLabel(-535460337) + (this.objectReferenceDictionary.Count + 1).ToString(CultureInfo.InvariantCulture) + StringTable.GetLabel(-535359726);
			this.availablePart.auyh(attributeName, uri, StringTable.GetLabel(-535588256), (Stream _stream) =>
			{
				_stream.Write(imageBytes, 0, imageBytes.Length);
			}, false);
		}
		finally
		{
			stream.Dispose();
		}

		this.objectReferenceDictionary.Add(image, uri);
		return StringTable.GetLabel(-535622774) + uri;
	}

	private void EnsureWriting()
	{
		if (this.availablePart == null)
			throw new InvalidOperationException(StringTable.GetLabel(-535460308));
	}

	#endregion

	/// <summary>
	/// One embedded font: its bytes, a new GUID that names its part and drives the XOR in
	/// WriteFonts, the URLs that reference it, and the code points used. GetFontUrl only ever
	/// clears IsSubsetRequired, which starts true, and only ever sets BitmapsOnly.
	/// </summary>
	private sealed class FontEntry
	{
		internal readonly FontDescriptor Font;
		internal readonly Guid FontGuid;
		internal readonly String FontUrl;
		internal readonly Byte[] FontBytes;
		internal readonly HashSet<String> ReferencingUrls;
		internal readonly HashSet<Int32> UsedCodePoints;
		internal Boolean IsSubsetRequired;
		internal Boolean BitmapsOnly;

		internal FontEntry(FontDescriptor font, Byte[] fontBytes)
		{
			this.ReferencingUrls = new HashSet<String>(StringComparer.Ordinal);
			this.UsedCodePoints = new HashSet<Int32>();
			this.IsSubsetRequired = true;
			this.Font = font;
			this.FontBytes = fontBytes;
			this.FontGuid = Guid.NewGuid();
			this.FontUrl = StringTable.GetLabel(-535459872) + this.FontGuid.ToString(StringTable.GetLabel(-535600462)) + StringTable.GetLabel(-535460073);
		}
	}
}

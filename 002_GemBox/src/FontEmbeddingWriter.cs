/*
 * Writes a document into a zip package. Write walks the pages and gives each page's write context
 * this object as its FontRegistry. RegisterFont, AddGlyphs and AddImage then collect one entry per
 * font, keyed by URI or by font instance, and collect images. Images become resources on their
 * pages at once. Fonts are emitted only after every page, by WriteFonts, so each font entry has
 * every page URI and glyph by then. The registry calls need an active Write, and Write clears all
 * per-document state when it ends.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;

internal sealed partial class FontEmbeddingWriter : PdfWriterBase2, FontRegistry
{
	/// <summary>
	/// The source is required and kept for image conversion and page properties. The collections
	/// start empty and are reused across successive Write calls.
	/// </summary>
	internal FontEmbeddingWriter(IDocumentSource source)
	{
		this.m_fontsByUri = new Dictionary<ValueTuple<Uri, string>, FontEmbeddingWriter.FontEntry>();
		this.m_fontsByFont = new Dictionary<CacheEntry, FontEmbeddingWriter.FontEntry>();
		this.m_entries = new List<FontEmbeddingWriter.FontEntry>();
		this.m_images = new Dictionary<CachedImage, string>();
		this.m_source = source ?? throw new ArgumentNullException(ResourceStrings.ResolveString(1898157466));
	}

	/// <summary>
	/// Compares element index with element index+1 of a ushort[] or uint[], so index+1 must be in
	/// range. Any other array type, or null, gives false.
	/// </summary>
	private static bool DiffersFromNext(Array values, int index)
	{
		ushort[] shorts = values as ushort[];
		if (shorts == null)
		{
			uint[] ints = values as uint[];
			if (ints == null)
			{
				return false;
			}
			return ints[index] != ints[index + 1];
		}
		return shorts[index] != shorts[index + 1];
	}

	/// <summary>
	/// Checks the font file header and table directory: a 12-byte header followed by 16-byte table
	/// records. Subset or saved font bytes are rejected unless every table lies inside the data and
	/// the required tables exist.
	/// </summary>
	private static bool IsValidFontData(byte[] data)
	{
		if (data.Length < 32)
		{
			return false;
		}
		// The first four bytes must match one of three accepted signatures.
		if ((data[0] != 0 || data[1] != 1 || data[2] != 0 || data[3] != 0) && (data[0] != 79 || data[1] != 84 || data[2] != 84 || data[3] != 79) && (data[0] != 116 || data[1] != 114 || data[2] != 117 || data[3] != 101))
		{
			return false;
		}
		// The table count is a big-endian 16-bit value at bytes 4-5. For example, bytes 0x00 0x0B
		// give 11 tables, whose records need 12 + 11*16 = 188 bytes.
		int tableCount = data[4] * 256 + data[5];
		if (tableCount == 0 || 12 + tableCount * 16 > data.Length)
		{
			return false;
		}
		HashSet<string> allTables = new HashSet<string>(StringComparer.Ordinal);
		HashSet<string> nonEmptyTables = new HashSet<string>(StringComparer.Ordinal);
		for (int i = 0; i < tableCount; i++)
		{
			int recordOffset = 12 + i * 16;
			uint offset = FontEmbeddingWriter.ReadUInt32(data, recordOffset + 8);
			uint length = FontEmbeddingWriter.ReadUInt32(data, recordOffset + 12);
			// Each table must start after the directory, sit on a 4-byte boundary, and end within
			// the data. Lengths are compared as long values so a huge uint length cannot wrap.
			if ((long)offset < 12 + tableCount * 16 || (offset & 3U) != 0U || (long)offset > data.Length || (long)length > data.Length - (long)offset)
			{
				return false;
			}
			string tag = Encoding.ASCII.GetString(data, recordOffset, 4);
			// A tag listed twice makes the font invalid.
			if (!allTables.Add(tag))
			{
				return false;
			}
			// A table present with zero length counts only in allTables. Most required tables must
			// be non-empty, but the last alternative only needs one table to exist.
			if (length != 0U)
			{
				nonEmptyTables.Add(tag);
			}
		}
		return nonEmptyTables.Contains(ResourceStrings.ResolveString(1898426635)) && nonEmptyTables.Contains(ResourceStrings.ResolveString(1898439842)) && nonEmptyTables.Contains(ResourceStrings.ResolveString(1898426660)) && nonEmptyTables.Contains(ResourceStrings.ResolveString(1898426847)) && nonEmptyTables.Contains(ResourceStrings.ResolveString(1898426853)) && nonEmptyTables.Contains(ResourceStrings.ResolveString(1898427928)) && nonEmptyTables.Contains(ResourceStrings.ResolveString(1898427953)) && nonEmptyTables.Contains(ResourceStrings.ResolveString(1898428415)) && (nonEmptyTables.Contains(ResourceStrings.ResolveString(1898416299)) || (allTables.Contains(ResourceStrings.ResolveString(1898427425)) && nonEmptyTables.Contains(ResourceStrings.ResolveString(1898427438))));
	}

	/// <summary>
	/// Reads a big-endian unsigned 32-bit value. For example, bytes 00 00 01 0C give 268.
	/// </summary>
	private static uint ReadUInt32(byte[] data, int offset)
	{
		return (uint)data[offset] << 24 | (uint)data[offset + 1] << 16 | (uint)data[offset + 2] << 8 | data[offset + 3];
	}

	/// <summary>
	/// Returns the shared entry for a font so that repeated registrations on many pages merge into
	/// one embedded resource. Fonts with a URI are keyed by URI, and fonts without one are keyed by
	/// the CacheEntry instance.
	/// </summary>
	private FontEmbeddingWriter.FontEntry GetOrCreateEntry(CacheEntry font)
	{
		Uri uri = font.GetFontSource().GetUri();
		FontEmbeddingWriter.FontEntry entry;
		if (uri != null)
		{
			// Uri equality in .NET ignores the fragment, so the fragment is added to the key. This
			// keeps URIs that differ only by fragment as separate entries.
			ValueTuple<Uri, string> key = new ValueTuple<Uri, string>(uri, uri.Fragment);
			if (this.m_fontsByUri.TryGetValue(key, out entry))
			{
				return entry;
			}
			entry = this.CreateEntry(font);
			this.m_fontsByUri.Add(key, entry);
			return entry;
		}
		if (this.m_fontsByFont.TryGetValue(font, out entry))
		{
			return entry;
		}
		entry = this.CreateEntry(font);
		this.m_fontsByFont.Add(font, entry);
		return entry;
	}

	/// <summary>
	/// Serializes the full font face to bytes and validates them before an entry exists. Either
	/// failure throws, so invalid fonts are never recorded. New entries are appended in order, and
	/// WriteFonts follows that order.
	/// </summary>
	private FontEmbeddingWriter.FontEntry CreateEntry(CacheEntry font)
	{
		FontTableCollection tables = font.GetFontFace() as FontTableCollection;
		if (tables == null)
		{
			throw new NotSupportedException(ResourceStrings.ResolveString(1898157453));
		}
		byte[] bytes;
		using (MemoryStream memoryStream = new MemoryStream())
		{
			tables.Save(memoryStream);
			bytes = memoryStream.ToArray();
		}
		if (!FontEmbeddingWriter.IsValidFontData(bytes))
		{
			throw new NotSupportedException(ResourceStrings.ResolveString(1898157453));
		}
		FontEmbeddingWriter.FontEntry entry = new FontEmbeddingWriter.FontEntry(font, bytes);
		this.m_entries.Add(entry);
		return entry;
	}

	/// <summary>
	/// Runs after all pages are written, so each entry's PageUris and GlyphIndices are complete.
	/// </summary>
	private void WriteFonts(ZipPackageWriter writer)
	{
		foreach (FontEmbeddingWriter.FontEntry entry in this.m_entries)
		{
			byte[] data = this.GetSubsetData(entry);
			// Falls back to the full font bytes when GetSubsetData returns null or bytes that fail
			// the header check.
			if (data == null || !FontEmbeddingWriter.IsValidFontData(data))
			{
				data = entry.FontData;
			}
			// Works on a clone so entry.FontData keeps its original bytes. The data is at least 32
			// bytes because it passed IsValidFontData.
			byte[] obfuscated = (byte[])data.Clone();
			string key = entry.Id.ToString(ResourceStrings.ResolveString(1898417233));
			// XORs the first 32 bytes with hex byte pairs taken from the Id string in reverse
			// order. Byte 0 uses key characters 30-31, byte 15 uses characters 0-1, and byte 16
			// starts again at 30-31.
			for (int i = 0; i < 32; i++)
			{
				obfuscated[i] ^= Convert.ToByte(key.Substring((15 - i % 16) * 2, 2), 16);
			}
			string contentType = ResourceStrings.ResolveString(1898157511);
			foreach (string pageUri in entry.PageUris)
			{
				// The same byte array is attached under the same resource name to every page that
				// registered the font.
				writer.AddResource(pageUri, entry.ResourceName, contentType, stream => stream.Write(obfuscated, 0, obfuscated.Length), true);
			}
			// Restricted fonts also get a document-level relation, added once per entry.
			if (entry.IsRestricted)
			{
				writer.AddDocumentRelation(entry.ResourceName);
			}
		}
	}

	/// <summary>
	/// Write is not reentrant: a second call while m_writer is set throws. The registry methods
	/// depend on m_writer being set for the whole call.
	/// </summary>
	public void Write(IDocumentModel document, string name, Stream stream)
	{
		if (this.m_writer != null)
		{
			throw new InvalidOperationException(ResourceStrings.ResolveString(1898154508));
		}
		using (ZipPackageWriter writer = new ZipPackageWriter(stream))
		{
			this.m_writer = writer;
			try
			{
				writer.WriteMetadata(document.GetSettings());
				for (int i = 0; i < document.PageCount; i++)
				{
					// Copies the loop variable so each page callback keeps its own index, even if
					// the callback runs after the loop has moved on.
					int pageIndex = i;
					DoubleSize page = document.GetPage(pageIndex);
					writer.AddPage(page.GetWidth(), page.GetHeight(), (xmlWriter, pageName) =>
					{
						StringBuilder stringBuilder = new StringBuilder();
						XmlWriterSettings settings = new XmlWriterSettings
						{
							ConformanceLevel = ConformanceLevel.Fragment,
							OmitXmlDeclaration = true
						};
						// The page content is first written as an XML fragment into a string
						// builder. It is flushed and then handed to the context, which emits it
						// into the package writer.
						using (XmlWriter fragmentWriter = XmlWriter.Create(stringBuilder, settings))
						{
							PdfXmlWriteContext context = new PdfXmlWriteContext(fragmentWriter, pageName, page, this, 1.3333333333333333);
							document.SetPageProperty(pageIndex, context, this.m_source);
							fragmentWriter.Flush();
							context.WriteFragment(xmlWriter, stringBuilder.ToString());
						}
					});
				}
				// Fonts come last because page rendering is what registers the fonts and their
				// glyphs.
				this.WriteFonts(writer);
			}
			catch
			{
				// Flags the package as failed before rethrowing, so disposing the writer knows the
				// output is incomplete.
				writer.MarkFailed();
				throw;
			}
			finally
			{
				// Clears all per-document state on success or failure, so the next Write starts
				// fresh and later registry calls throw.
				this.m_writer = null;
				this.m_fontsByUri.Clear();
				this.m_fontsByFont.Clear();
				this.m_entries.Clear();
				this.m_images.Clear();
			}
		}
	}

	/// <summary>
	/// Returns a reference to the font resource, made from a fixed prefix plus the entry's resource
	/// name.
	/// </summary>
	public string RegisterFont(string pageUri, CacheEntry font)
	{
		this.EnsureWriting();
		// Bitmap-only and restricted-license permissions cannot be embedded and throw before any
		// entry is created.
		switch (font.GetEmbeddingPermission())
		{
		case FontEmbeddingPermission.InstallableButWithBitmapsOnly:
		case FontEmbeddingPermission.InstallableButNoSubsettingAndWithBitmapsOnly:
		case FontEmbeddingPermission.RestrictedLicense:
		case FontEmbeddingPermission.PreviewAndPrintButWithBitmapsOnly:
		case FontEmbeddingPermission.PreviewAndPrintButNoSubsettingAndWithBitmapsOnly:
		case FontEmbeddingPermission.EditableButWithBitmapsOnly:
		case FontEmbeddingPermission.EditableButNoSubsettingAndWithBitmapsOnly:
			throw new NotSupportedException(ResourceStrings.ResolveString(1898154588));
		}
		FontEmbeddingWriter.FontEntry entry = this.GetOrCreateEntry(font);
		FontEmbeddingPermission permission = font.GetEmbeddingPermission();
		bool noSubsetting = permission == FontEmbeddingPermission.InstallableButNoSubsetting || permission == FontEmbeddingPermission.PreviewAndPrintButNoSubsetting || permission == FontEmbeddingPermission.EditableButNoSubsetting;
		// These flags are sticky across registrations: once any registration forbids subsetting,
		// CanSubset stays false.
		entry.CanSubset = entry.CanSubset & !noSubsetting;
		bool restricted = permission == FontEmbeddingPermission.PreviewAndPrint || permission == FontEmbeddingPermission.PreviewAndPrintButNoSubsetting;
		// Likewise, IsRestricted, once set by a preview-and-print permission, stays true.
		entry.IsRestricted = entry.IsRestricted | restricted;
		entry.PageUris.Add(pageUri);
		return ResourceStrings.ResolveString(1898397001) + entry.ResourceName;
	}

	/// <summary>
	/// Records which glyphs the font uses, for GetSubsetData.
	/// </summary>
	public void AddGlyphs(string pageUri, CacheEntry font, Slice2<int> glyphs)
	{
		this.EnsureWriting();
		FontEmbeddingWriter.FontEntry entry = this.GetOrCreateEntry(font);
		for (int i = 0; i < glyphs.Count; i++)
		{
			int glyph = glyphs[i];
			// Only indices 1 through 65535 are kept, so glyph 0 and values outside 16 bits are
			// dropped. Duplicates collapse in the set.
			if (glyph > 0 && glyph < 65536)
			{
				entry.GlyphIndices.Add(glyph);
			}
		}
	}

	/// <summary>
	/// Embeds each distinct image once, as PNG, and returns a reference built from a fixed prefix
	/// and the image name.
	/// </summary>
	public string AddImage(string pageUri, CachedImage image)
	{
		string imageName;
		this.EnsureWriting();
		// For an image already seen, the resource is added for this page with a callback that
		// writes nothing. The content type is chosen from the suffix of the stored name.
		if (this.m_images.TryGetValue(image, out imageName))
		{
			return this.m_writer.AddResource(pageUri, imageName, imageName.EndsWith(ResourceStrings.ResolveString(1898298773), StringComparison.Ordinal) ? ResourceStrings.ResolveString(1898423601) : ResourceStrings.ResolveString(1898405059), stream => { }, false);
		}
		byte[] data = image.GetImageData();
		using (MemoryStream memoryStream = new MemoryStream(data, false))
		{
			string mimeType;
			// Any data not detected as PNG is converted to PNG through the source's imaging
			// encoder.
			if (ImageDecoder3.DetectFormat(memoryStream, out mimeType) != ImageFormat3.Png)
			{
				using (Stream converted = this.m_source.GetImaging().GetEncoder().Convert(memoryStream, ImageFormat3.Png))
				{
					using (MemoryStream memoryStream2 = new MemoryStream())
					{
						converted.CopyTo(memoryStream2);
						data = memoryStream2.ToArray();
					}
				}
			}
			// Names are numbered by cache size plus one. For example, the third new image gets
			// number 3, and names stay unique because entries are only added.
			imageName = ResourceStrings.ResolveString(1898154653) + (this.m_images.Count + 1).ToString(CultureInfo.InvariantCulture) + ResourceStrings.ResolveString(1898298760);
			this.m_writer.AddResource(pageUri, imageName, ResourceStrings.ResolveString(1898405059), stream => stream.Write(data, 0, data.Length), false);
		}
		this.m_images.Add(image, imageName);
		return ResourceStrings.ResolveString(1898397001) + imageName;
	}

	/// <summary>
	/// Guards the registry methods, which are valid only inside Write.
	/// </summary>
	private void EnsureWriting()
	{
		if (this.m_writer == null)
		{
			throw new InvalidOperationException(ResourceStrings.ResolveString(1898154626));
		}
	}

	private readonly IDocumentSource m_source;

	/// <summary>
	/// Font entries keyed by URI plus fragment.
	/// </summary>
	private readonly Dictionary<ValueTuple<Uri, string>, FontEmbeddingWriter.FontEntry> m_fontsByUri;

	/// <summary>
	/// All font entries in creation order. Each one is reachable from exactly one of the two
	/// dictionaries.
	/// </summary>
	private readonly List<FontEmbeddingWriter.FontEntry> m_entries;

	/// <summary>
	/// Maps each written image to its resource name for reuse.
	/// </summary>
	private readonly Dictionary<CachedImage, string> m_images;

	/// <summary>
	/// Non-null only while Write is running.
	/// </summary>
	private ZipPackageWriter m_writer;

	private sealed partial class FontEntry
	{
		/// <summary>
		/// Holds one embedded font: its full bytes, the pages using it, the glyphs used, and its
		/// permission flags. Subsetting is allowed until some registration forbids it.
		/// </summary>
		internal FontEntry(CacheEntry font, byte[] fontData)
		{
			this.PageUris = new HashSet<string>(StringComparer.Ordinal);
			this.GlyphIndices = new HashSet<int>();
			this.CanSubset = true;
			this.Font = font;
			this.FontData = fontData;
			// A fresh random Id per entry. It is used both for the resource name and as the XOR
			// key in WriteFonts.
			this.Id = Guid.NewGuid();
			this.ResourceName = string.Concat(ResourceStrings.ResolveString(1898157438), this.Id.ToString(ResourceStrings.ResolveString(1898417177)), ResourceStrings.ResolveString(1898157413));
		}

		internal readonly Guid Id;

		internal readonly string ResourceName;

		internal readonly byte[] FontData;

		internal readonly HashSet<string> PageUris;

		internal readonly HashSet<int> GlyphIndices;

		internal bool CanSubset;

		internal bool IsRestricted;
	}
}

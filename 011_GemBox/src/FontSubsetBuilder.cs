/*
 * Builds an embeddable font from a FontDescriptor3 and fills the document context's font
 * descriptor with its metrics. ReadToken turns each glyph and its text into a cached GlyphEntry.
 * The entry names the font object, a one-byte WinAnsi code (simple font) or a two-byte glyph id
 * (composite Identity-H font), and a width. ResetState then pushes new entries into the PDF
 * objects, rewriting the font file, name, widths and ToUnicode data only when the matching counts
 * have grown. GetCompleteFont instead adds every encoding mapping at once. A builder made from
 * another one consults that base builder's entries first and shares its descriptor.
 */
using System.Linq;

internal sealed class FontSubsetBuilder : ParserBase
{
	/// <summary>
	/// Set only by the second constructor; lookups try it, and its own base, before this builder's
	/// entries.
	/// </summary>
	private readonly FontSubsetBuilder baseBuilder;

	private readonly FontDescriptor3 descriptor;

	private readonly bool isNonSymbolic;

	private readonly FontFileStream fontFile;

	/// <summary>
	/// Keyed by (char &lt;&lt; 16) | glyph when the text is a single char, otherwise by the bare
	/// glyph id. Composite entries are also stored under the glyph id.
	/// </summary>
	private readonly System.Collections.Generic.Dictionary<int, GlyphEntry> entries = new();

	/// <summary>
	/// Glyph ids in use. WriteSubset keeps these glyphs, the subset tag comes from their sum, and
	/// the CIDSet size from their maximum.
	/// </summary>
	private readonly System.Collections.Generic.HashSet<int> usedGlyphs = new();

	private SimpleFont simpleFont;

	private ToUnicodeCMap compositeFont;

	private PdfCompositeFontBase cidFont;

	/// <summary>
	/// Assigned only together with simpleFont, so it is non-null whenever simpleFont is.
	/// </summary>
	private CodeRange codeRange;

	/// <summary>
	/// Assigned with cidFont, unicodeMap and mappingBuffer in GetCompositeFont; ResetState reads
	/// these only when compositeFont is set.
	/// </summary>
	private WeightTable weights;

	private GradientFunction unicodeMap;

	private ByteBuffer mappingBuffer;

	/// <summary>
	/// Counts seen by the last ResetState. Each section there runs only once its count has grown
	/// past these.
	/// </summary>
	private int lastEntryCount;

	private int lastCode;

	private int lastWeightCount;

	/// <summary>
	/// Set when a tentative entry's Unicode mapping is replaced, which leaves the mapping count
	/// unchanged, so ResetState still rebuilds the ToUnicode data.
	/// </summary>
	private bool mappingChanged;

	private static readonly CharMapBase winAnsi = Defaults.GetCharMap(SourceKind.WinAnsiEncoding);

	private static readonly BinarySequence identityEncoding = EnumMapper.ToInvCode<CMapEncoding>(CMapEncoding.Identity_H);

	private static readonly CMapInfo identityCMap = CMapFactory.Create(CMapEncoding.Identity_H, PdfVersion.PDF_1_5);

	/// <summary>
	/// Starts at -1 so that the first ResetState after a composite font exists always rebuilds its
	/// ToUnicode data, even with zero mappings.
	/// </summary>
	private int lastMappingCount = -1;

	public FontSubsetBuilder(FontDescriptor3 layout, PdfDocument source = default) : base(DocumentContext.Create(source, false))
	{
		// Bit 256 starts the builder in complete mode. In that mode ResetState writes the font
		// through WriteHeader without a subset tag, instead of through WriteSubset.
		isInitialized = (layout.GetFlags() & 256) != 0;
		this.descriptor = layout;
		this.isNonSymbolic = (layout.GetStyleFlags() & FontDescriptor3.FontFlags.Symbolic) == 0;
		document.SetFontName(new FontName(layout.GetName2()));
		document.SetFlags((FontDescriptorFlags)layout.GetStyleFlags());
		document.FontBBox = BoundingBox3.Create(layout.GetMinX() * layout.GetMsPerUnit(), layout.GetMinY() * layout.GetMsPerUnit(), layout.GetMaxX() * layout.GetMsPerUnit(), layout.GetMaxY() * layout.GetMsPerUnit());
		// Dividing by 65536 reads the angle as 16.16 fixed point; for example, -786432 becomes
		// -12.
		document.SetItalicAngle(layout.GetItalicAngle() / 65536f);
		document.SetAscent(layout.GetAscent() * layout.GetMsPerUnit());
		document.SetDescent(layout.GetDescent() * layout.GetMsPerUnit());
		document.SetCapHeight(layout.GetCapHeight() * layout.GetMsPerUnit());
		document.SetStemV(layout.GetStemV());
		if (!string.IsNullOrEmpty(layout.GetFaceName()))
		{
			document.FontFamily = layout.GetFaceName();
		}

		if (layout.GetStyle() is { } style)
		{
			document.SetFontStyle((FontStyle)style.ToStyle());
		}

		if (layout.GetStretch() is { } stretch)
		{
			document.SetFontStretch((FontStretch)stretch.ToStretch());
		}

		if (layout.GetXHeight() is { } xHeight)
		{
			document.SetXHeight(xHeight * layout.GetMsPerUnit());
		}

		if (layout.GetLeading() is { } leading)
		{
			document.SetLeading(leading * layout.GetMsPerUnit());
		}

		if (layout.GetStemH() is { } stemH)
		{
			document.SetStemH(stemH);
		}

		if (layout.GetAvgWidth() is { } avgWidth)
		{
			document.SetAvgWidth(layout.ToScaledInt(avgWidth));
		}

		if (layout.GetMaxWidth() is { } maxWidth)
		{
			document.SetMaxWidth(layout.ToScaledInt(maxWidth));
		}

		if (layout.GetMissingWidth() is { } missingWidth)
		{
			document.SetMissingWidth(layout.ToScaledInt(missingWidth));
		}

		// The high byte of the family class, so 0x0805 gives 8. The style is set only for a class
		// of 1 to 14 or a PANOSE family type of 2 to 5.
		byte familyClass = (byte)(layout.GetFamilyClass() >> 8);
		if ((familyClass > 0 && familyClass <= 14) || layout.GetPanose().FamilyType is >= 2 and <= 5)
		{
			document.SetStyle(layout.GetFamilyClass(), layout.GetPanose());
		}

		this.fontFile = this.CreateFontFile();
	}

	public FontSubsetBuilder(FontSubsetBuilder basic) : base(DocumentContext.Create(basic.document))
	{
		this.baseBuilder = basic;
		this.descriptor = basic.descriptor;
		this.isNonSymbolic = basic.isNonSymbolic;
		this.fontFile = this.CreateFontFile();
		document.SetFontName(new FontName(descriptor.GetName2()));
	}

	/// <summary>
	/// OpenType data goes to FontFile3 with an OpenType subtype; anything else goes to FontFile2,
	/// whose Length1 stays 0 until ResetState writes the file. Both streams are Flate-compressed.
	/// </summary>
	private FontFileStream CreateFontFile()
	{
		FontFileStream stream = FontFileStream.Create();
		if (this.descriptor.GetFontSource() == FontFormat2.OpenType)
		{
			stream.SetFontType(PdfObjectType2.OpenType);
			document.FontFile3 = stream;
		}
		else
		{
			stream.SetLength1(new int?(0));
			document.FontFile2 = stream;
		}

		stream.GetSourceObject().GetStream().GetPrimaryAccessor().Add(FilterName.FlateDecode);
		return stream;
	}

	private SimpleFont GetSimpleFont()
	{
		if (this.simpleFont == null)
		{
			if (this.descriptor.GetFontSource() != FontFormat2.OpenType)
			{
				this.simpleFont = new TrueTypeSimpleFont(this, null, this.codeRange = new CodeRange(), document, winAnsi, null);
			}
			else
			{
				this.simpleFont = new OpenTypeSimpleFont(this, null, this.codeRange = new CodeRange(), document, winAnsi, null);
			}
		}

		return this.simpleFont;
	}

	private ToUnicodeCMap GetCompositeFont()
	{
		// For OpenType sources this creates a CidFontType0. For others it creates a CidFontType2,
		// which also gets a fallback encoding entry when the permissions value is present.
		if (this.compositeFont == null)
		{
			if (this.descriptor.GetFontSource() == FontFormat2.OpenType)
			{
				this.cidFont = new CidFontType0(identityCMap.GetSystemInfo(), document, this.weights = new WeightTable());
			}
			else
			{
				CidFontType2 trueTypeFont = new(identityCMap.GetSystemInfo(), document, this.weights = new WeightTable());
				if (PackedValueExtensions.HasValue(GetPermissions()))
				{
					trueTypeFont.SetEncodingEntry(WordSequence.Fallback);
				}

				this.cidFont = trueTypeFont;
			}

			this.unicodeMap = new GradientFunction(null, GradientPresets.GetWideStops(), new System.Collections.Generic.Dictionary<ByteSegment, ByteSegment>());
			this.mappingBuffer = new ByteBuffer();
			this.compositeFont = new ToUnicodeCMap(this, this.unicodeMap, identityEncoding, this.cidFont);
		}

		return this.compositeFont;
	}

	public override bool TryReadFlag()
	{
		return true;
	}

	public override double GetUnitScale()
	{
		return this.descriptor.GetMsPerUnit();
	}

	public override void Finish()
	{
		// Locks each created font's object tree on the first call only.
		if (!this.IsFinished())
		{
			base.Finish();
			simpleFont?.GetSourceObject().LockDeep();
			compositeFont?.GetSourceObject().LockDeep();
		}
	}

	/// <summary>
	/// Recurses through the base chain first. A still-tentative entry is refused when text is
	/// supplied, so the caller can upgrade it rather than reuse it.
	/// </summary>
	private bool TryGetEntry(int key, CharBuffer<char> text, out GlyphEntry entry, out bool updated)
	{
		if (this.baseBuilder != null && this.baseBuilder.TryGetEntry(key, text, out entry, out updated))
		{
			return true;
		}
		else
		{
			updated = false;
			if (!this.entries.TryGetValue(key, out entry))
			{
				return false;
			}

			if (text.Count > 0 && entry.IsTentative())
			{
				return false;
			}

			return true;
		}
	}

	public override FontBase ReadToken(int glyph, CharBuffer<char> text, bool tentative, out byte? highByte, out byte lowByte, out int width, out bool updated)
	{
		// Example: 'A' (0x41) with glyph 36 gives key 0x410024. Empty text, or text of several
		// chars such as a surrogate pair, uses 36 alone.
		bool isSingle = text.Count == 1;
		char character;
		int key;
		if (isSingle)
		{
			character = text[0];
			key = ((int)character << 16) | glyph;
		}
		else
		{
			character = '\0';
			key = glyph;
		}

		GlyphEntry entry;
		// An entry from a base builder is returned as is, with no tentative upgrade.
		if (this.baseBuilder != null && this.baseBuilder.TryGetEntry(key, text, out entry, out updated))
		{
			highByte = entry.GetHighByte();
			lowByte = entry.GetLowByte();
			width = entry.GetWidth();
			return entry.GetFont();
		}

		if (this.entries.TryGetValue(key, out entry))
		{
			highByte = entry.GetHighByte();
			lowByte = entry.GetLowByte();
			width = entry.GetWidth();
			this.UpdateEntry(glyph, text, tentative, ref entry, out updated);
			return entry.GetFont();
		}

		int code;
		// The simple font is used only when all of these hold: the font is non-symbolic, there is
		// one char, WinAnsi has a code for it, and the encoding maps that char to this very glyph.
		// Every other case goes to the composite font.
		if ((this.isNonSymbolic & isSingle) && (code = winAnsi.GetCode(character)) >= 0 && this.descriptor.GetEncoding().TryGetIndex((int)character, out int mappedGlyph) && mappedGlyph == glyph)
		{
			updated = false;
			entry = this.AddSimpleGlyph(key, glyph, text, false, (byte)code);
		}
		else
		{
			entry = this.AddCompositeGlyph(isSingle, key, glyph, text, tentative, out updated);
		}

		highByte = entry.GetHighByte();
		lowByte = entry.GetLowByte();
		width = entry.GetWidth();
		return entry.GetFont();
	}

	private void UpdateEntry(int key, CharBuffer<char> text, bool tentative, ref GlyphEntry entry, out bool updated)
	{
		updated = false;
		// Only a tentative entry with text that now receives non-tentative text is rewritten. Its
		// Unicode mapping is replaced, and the new entry keeps the font, codes and width under the
		// key passed in.
		if (text.Count > 0 && entry.IsTentative() && !tentative)
		{
			this.mappingChanged |= this.unicodeMap.UpdateMapping(entry.GetHighByte().GetValueOrDefault(), entry.GetLowByte(), text, this.mappingBuffer);
			this.entries[key] = entry = new GlyphEntry(entry.GetFont(), entry.GetHighByte(), entry.GetLowByte(), entry.GetWidth(), tentative, text);
		}
	}

	private GlyphEntry AddSimpleGlyph(int key, int glyph, CharBuffer<char> text, bool tentative, byte code)
	{
		// The code range stores the width scaled, while the entry keeps the raw glyph-set value.
		int width = this.descriptor.GetGlyphSet()[glyph];
		SimpleFont font = this.GetSimpleFont();
		this.codeRange.SetWidth(code, this.descriptor.ToScaledInt(width));
		GlyphEntry entry = new(font, default, code, width, tentative, text);
		this.usedGlyphs.Add(glyph);
		this.entries.Add(key, entry);
		return entry;
	}

	private GlyphEntry AddCompositeGlyph(bool isSingle, int key, int glyph, CharBuffer<char> text, bool tentative, out bool updated)
	{
		GlyphEntry entry;
		// Reuses an entry stored under the bare glyph id, upgrading it if needed, so every char
		// that maps to one glyph shares one code.
		if (isSingle && this.entries.TryGetValue(glyph, out entry))
		{
			this.UpdateEntry(glyph, text, tentative, ref entry, out updated);
		}
		else
		{
			updated = false;
			// The Identity-H code is the glyph id split into two bytes; for example, 0x0123 gives
			// 0x01 and 0x23.
			byte highByte = (byte)(glyph >> 8);
			byte lowByte = (byte)glyph;
			int width = this.descriptor.GetGlyphSet()[glyph];
			ToUnicodeCMap font = this.GetCompositeFont();
			this.weights.AddWeight(glyph, this.descriptor.ToScaledInt(width));
			if (text.Count > 0)
			{
				this.unicodeMap.AddMapping(highByte, lowByte, text, this.mappingBuffer);
			}

			entry = new GlyphEntry(font, highByte, lowByte, width, tentative, text);
			// Also stored under the bare glyph id, so that a later char for this glyph reaches the
			// branch above.
			if (isSingle && glyph != key)
			{
				this.entries.Add(glyph, entry);
			}

			this.usedGlyphs.Add(glyph);
		}

		// Dictionary.Add throws on a duplicate key, so callers check for the key before calling.
		this.entries.Add(key, entry);
		return entry;
	}

	private FontBase GetLoadedFont()
	{
		if (this.baseBuilder != null)
		{
			FontBase font = this.baseBuilder.GetLoadedFont();
			if (font != null)
			{
				return font;
			}
		}

		// Outside complete mode this returns null unless a base builder already has a font.
		if (!this.isInitialized)
		{
			return null;
		}

		return this.isNonSymbolic ? this.simpleFont : this.compositeFont;
	}

	public override FontBase GetCompleteFont()
	{
		if (this.baseBuilder != null)
		{
			FontBase font = this.baseBuilder.GetLoadedFont();
			if (font != null)
			{
				return font;
			}
		}

		// Runs once. It switches to complete mode and adds an entry for every encoding mapping not
		// already cached.
		if (!this.isInitialized)
		{
			this.isInitialized = true;
			CharacterMap2 encoding = this.descriptor.GetEncoding();
			if (this.isNonSymbolic)
			{
				ByteBuffer4<char> chars = new(winAnsi.GetChars());
				for (int i = 0; i < chars.Count; i++)
				{
					char character = chars[i];
					int key;
					// U+FFFD marks WinAnsi codes that have no character, so those codes are
					// skipped.
					if (character != '\uFFFD' && encoding.TryGetIndex((int)character, out int glyph) && !this.entries.ContainsKey(key = (character << 16 | glyph)))
					{
						this.AddSimpleGlyph(key, glyph, new CharBuffer<char>(chars, i, 1), false, (byte)winAnsi.GetCode(character));
					}
				}
			}
			else
			{
				// One growing buffer holds all the chars, and each entry's text is a slice of it
				// starting at position.
				ByteBuffer4<char> chars = new();
				int position = 0;
				foreach (System.Collections.Generic.KeyValuePair<int, int> item in encoding)
				{
					int codePoint = item.Key;
					int glyph = item.Value;
					bool isBmp = Utf16Helpers.IsBmpCodePoint(codePoint);
					// Non-BMP code points key on the glyph alone and carry their text as a
					// surrogate pair.
					int key = isBmp ? codePoint << 16 | glyph : glyph;
					if (this.entries.ContainsKey(key))
					{
						continue;
					}

					char highSurrogate;
					char lowSurrogate;
					CharBuffer<char> text;
					if (isBmp)
					{
						chars.Add((char)codePoint);
						text = new CharBuffer<char>(chars, position, 1);
						position++;
					}
					else
					{
						Utf16Helpers.SplitSurrogates(codePoint, out highSurrogate, out lowSurrogate);
						chars.Add(highSurrogate);
						chars.Add(lowSurrogate);
						text = new CharBuffer<char>(chars, position, 2);
						position += 2;
					}

					this.AddCompositeGlyph(isBmp, key, glyph, text, false, out var _);
				}
			}

			ResetState();
		}

		return this.isNonSymbolic ? this.simpleFont : this.compositeFont;
	}

	public override void ResetState()
	{
		// Skipped when no entries were added since the last call; the ToUnicode check at the end
		// still runs.
		if (this.entries.Count > this.lastEntryCount)
		{
			bool nameChanged = true;
			FontName fontName = default;
			if (this.isInitialized)
			{
				// In complete mode the name is restored only if it still carries a subset tag;
				// otherwise nameChanged is false.
				if (this.document.GetFontName().IsSubset())
				{
					fontName = new FontName(this.descriptor.GetName2());
				}
				else
				{
					nameChanged = false;
				}
			}
			else
			{
				// In subset mode the tag comes from the sum of the used glyph ids, so each call
				// that adds glyphs can change the name.
				fontName = this.document.GetFontName().WithSubsetTag(this.usedGlyphs.Sum());
			}

			if (nameChanged)
			{
				this.document.SetFontName(fontName);
			}

			bool fileWritten = false;
			// The file is rewritten in subset mode, after a name change, or while the stream is
			// still empty.
			if (!this.isInitialized || nameChanged || this.fontFile.GetSourceObject().GetStream().GetEncodedLength() == 0)
			{
				using (System.IO.MemoryStream memoryStream = new())
				{
					if (this.isInitialized)
					{
						this.descriptor.WriteHeader(memoryStream);
					}
					else
					{
						this.descriptor.WriteSubset(memoryStream, this.simpleFont != null, this.usedGlyphs);
					}

					if (this.descriptor.GetFontSource() != FontFormat2.OpenType)
					{
						// For non-OpenType files, Length1 is set to the uncompressed length.
						this.fontFile.SetLength1((int)memoryStream.Length);
					}

					memoryStream.Position = 0L;
					System.IO.Stream stream;
					using (stream = this.fontFile.GetSourceObject().GetStream().OpenStream(StreamAccess.Write, DecodeMode.Decoded, ImageLoadOptions.Default))
					{
						memoryStream.CopyTo(stream);
					}

					this.fontFile.GetSourceObject().GetStream().SetDecodedLength(default(int?));
					fileWritten = true;
				}
			}

			if (this.simpleFont != null)
			{
				if (nameChanged)
				{
					this.simpleFont.SetNameEntry(fontName);
				}

				if (this.codeRange.GetLastCode() > this.lastCode)
				{
					this.simpleFont.SyncWidthsToEntries();
					this.simpleFont.ResetMetrics();
					this.lastCode = this.codeRange.GetLastCode();
				}

				if (fileWritten)
				{
					this.simpleFont.ResetCharset();
				}
			}

			if (this.compositeFont != null)
			{
				if (nameChanged)
				{
					this.cidFont.SetBaseFont(fontName);
					this.compositeFont.SetNameEntry(this.cidFont is CidFontType2 ? fontName : new FontName(fontName, identityEncoding));
				}

				if (this.weights.GetCount() > this.lastWeightCount)
				{
					this.cidFont.LoadWidths();
					this.compositeFont.ResetMetrics();
					this.lastWeightCount = this.weights.GetCount();
				}

				if (fileWritten)
				{
					this.compositeFont.ResetCharset();
					if (PackedValueExtensions.IsOne(GetPermissions()))
					{
						// In complete mode the CIDSet covers the descriptor's glyph count;
						// otherwise it covers ids up to the largest used one.
						FontSubsetBuilder.WriteCidSet(this.document, this.isInitialized ? this.descriptor.GetGlyphCount() : this.usedGlyphs.Max() + 1);
					}
				}
			}

			this.lastEntryCount = this.entries.Count;
		}

		if (this.compositeFont != null)
		{
			// Runs on every call, so tentative upgrades that add no entries are still flushed.
			if (this.unicodeMap.GetEntryCount() > this.lastMappingCount || this.mappingChanged)
			{
				this.compositeFont.ResetOutline();
				this.lastMappingCount = this.unicodeMap.GetEntryCount();
				this.mappingChanged = false;
			}
		}
	}

	private static void WriteCidSet(DocumentContext context, int glyphCount)
	{
		PdfStream cidSet = context.CidSet;
		// A missing or read-only CIDSet is replaced by a newly registered stream.
		if (cidSet == null || cidSet.IsReadOnly)
		{
			context.CidSet = cidSet = PdfStream.CreateAndRegister();
		}

		// One bit per CID, with the first CID in the highest bit. Example: glyphCount 10 gives two
		// bytes, 0xFF and (byte)(255 << 6) = 0xC0.
		byte[] array = new byte[(glyphCount + 7) / 8];
		int fullBytes = glyphCount / 8;
		for (int i = 0; i < fullBytes; i++)
		{
			array[i] = byte.MaxValue;
		}

		if (fullBytes < array.Length)
		{
			array[fullBytes] = (byte)(255 << 8 - glyphCount % 8);
		}

		// Flate is added only for sets over 256 bytes that have no filter yet.
		if (array.Length > 256 && cidSet.GetPrimaryAccessor().Count == 0)
		{
			cidSet.GetPrimaryAccessor().Add(FilterName.FlateDecode);
		}

		using (System.IO.Stream stream = cidSet.OpenStream(StreamAccess.Write, DecodeMode.Decoded, ImageLoadOptions.Default))
		{
			stream.Write(array, 0, array.Length);
		}

		cidSet.SetDecodedLength(default(int?));
	}
}

/*
 * Represents a Type0 PDF font, built either from an existing dictionary through the registered
 * factory or from a descendant font and character map. Its CMap, descendant font and character map
 * are each created lazily and cached. They supply glyph widths, metrics, the font descriptor and
 * vertical layout. GetCharacterMapper picks how character codes decode to text: first a map from
 * the font descriptor, then the built character map, then a map from glyph names, and finally
 * identity.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using GemBox.Pdf;
using GemBox.Pdf.Content.Text;
using GemBox.Pdf.Objects;

internal sealed partial class PdfType0Font : PdfBasicFont
{
	/// <summary>
	/// The Encoding entry may be a name or a stream and is required.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfEntryDescriptor s_encodingEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898416744), PdfObjectType2.Name | PdfObjectType2.Stream, 288, PdfVersion.PDF_1_0, PdfRequirement.Required, null);

	/// <summary>
	/// DescendantFonts must be an array. Only its first element is read.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfEntryDescriptor s_descendantFontsEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898151384), PdfObjectType2.Array, 288, PdfVersion.PDF_1_0, PdfRequirement.Required, null);

	/// <summary>
	/// Null until first needed. It is then built from the Encoding entry, or preset to Identity-H
	/// by the building constructor.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private CMap m_cmap;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private DescendantFont m_descendantFont;

	/// <summary>
	/// The null check goes through IsInitialized rather than the value itself, so a null result
	/// from CreateCharMap is cached and not rebuilt on every call.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private CachedValue<CharacterMap> m_charMap;

	/// <summary>
	/// Registers a factory so that dictionaries identified as this type are wrapped in a
	/// PdfType0Font.
	/// </summary>
	static PdfType0Font()
	{
		PdfBasicCollection.RegisterFactory(PdfObjectFactory.ForDictionary<PdfType0Font>(dictionary => new PdfType0Font(dictionary)));
	}

	private PdfType0Font(PdfDictionary dictionary)
		: base(dictionary)
	{
	}

	/// <summary>
	/// Builds a new font using the Identity-H CMap. The descendant font is referenced indirectly
	/// from a one-element DescendantFonts array.
	/// </summary>
	internal PdfType0Font(TextStateBase textState, CharacterMap characterMap, PdfName name, DescendantFont descendantFont)
		: base(textState, characterMap)
	{
		this.m_cmap = IdentityCMap.IdentityH;
		this.m_descendantFont = descendantFont;
		this.m_charMap = (CachedValue<CharacterMap>)(CharacterMap)null;
		this.Initialize();
		// A CidFontType2Dictionary descendant keeps its own base font name. Other descendants have
		// their name combined with the given name through FontNameMapper.
		this.SetBaseFontName((descendantFont is CidFontType2Dictionary) ? descendantFont.GetBaseFontName() : new FontNameMapper(descendantFont.GetBaseFontName(), name));
		this.SetEncodingEntry(name);
		PdfArray pdfArray = PdfArray.Create(1);
		pdfArray.Add(descendantFont.GetDictionary().GetIndirect());
		this.SetDescendantFonts(pdfArray);
		// The character map is serialized as a CMap stream and stored through SetFontFileStream.
		this.SetFontFileStream(CMapStream.Create(characterMap).GetDictionary().AsStream());
	}

	internal override BaseLookup GetFontKind()
	{
		return this.GetToUnicodeCMap();
	}

	private protected override ScaleProvider GetGlyphWidths()
	{
		return this.GetEncoding2().GetScaleProvider();
	}

	private protected override FontEncodingMap GetGlyphMetrics(CacheEntry entry)
	{
		return this.GetEncoding2().CreateMap(entry, this.HasVerticalMetrics());
	}

	/// <summary>
	/// The descriptor's map is used first and matches raw code bytes. The char map is used next and
	/// is keyed by a two-byte code. Glyph-name decoding comes only when both are null.
	/// </summary>
	private protected override BaseEncoding GetCharacterMapper()
	{
		CharacterMap fontMap = this.GetFontDescriptor2();
		if (fontMap == null)
		{
			CharacterMap charMap = this.GetCharMap();
			if (charMap == null)
			{
				return this.CreateGlyphNameMapper();
			}
			return new PdfType0Font.TwoByteCMap(charMap);
		}
		return new PdfType0Font.BinaryCMap(fontMap);
	}

	/// <summary>
	/// Builds a code-to-character map from the encoding's glyph labels. Labels with a certain
	/// prefix, glyphs without a code, and names that do not decode to exactly one character are
	/// skipped. A later glyph with the same code overwrites an earlier one. If nothing maps,
	/// identity decoding is used.
	/// </summary>
	private BaseEncoding CreateGlyphNameMapper()
	{
		CachedPayloadReader reader = this.GetEncoding() as CachedPayloadReader;
		if (reader != null)
		{
			FieldDescriptor descriptor = reader.GetCachedValue();
			if (descriptor != null)
			{
				Dictionary<int, char> map = new Dictionary<int, char>();
				StringBuilder stringBuilder = StringBuilderPool.Acquire(16);
				foreach (FontGlyphData glyph in descriptor.GetItems())
				{
					int? code = glyph.GetCachedWidth();
					if (code.HasValue && glyph.Label != null && !glyph.Label.StartsWith(ResourceStrings.ResolveString(1898416487)))
					{
						stringBuilder.Length = 0;
						// Each label character is narrowed to its low byte before the name is
						// decoded.
						GlyphNames.AppendName(new ByteSegment(Array.ConvertAll<char, byte>(glyph.Label.ToCharArray(), c => (byte)c)), false, stringBuilder);
						if (stringBuilder.Length == 1)
						{
							code = glyph.GetCachedWidth();
							map[code.GetValueOrDefault()] = stringBuilder[0];
						}
					}
				}
				StringBuilderPool.Release(stringBuilder);
				if (map.Count > 0)
				{
					return new PdfType0Font.DictionaryCharMap(map);
				}
			}
		}
		return BaseEncoding.Identity;
	}

	private protected override GlyphEncoding GetGlyphMap()
	{
		return this.GetEncoding2().GetGlyphEncoding();
	}

	internal static PdfType0Font CreateEmpty()
	{
		PdfType0Font pdfType0Font = new PdfType0Font(PdfDictionary.Create());
		pdfType0Font.Initialize();
		return pdfType0Font;
	}

	internal override void Initialize()
	{
		base.Initialize();
		this.SetFlags(PdfObjectType.Type0);
	}

	internal override PdfObjectType GetFlags()
	{
		return PdfObjectExtensions.GetOptionalFlagValue(this, true, false, PdfObjectType.Type0);
	}

	internal override void SetFlags(PdfObjectType value)
	{
		PdfObjectExtensions.SetOptionalFlagValue(this, value, true, false, PdfObjectType.Type0);
	}

	private PdfBasicObject GetEncodingEntry()
	{
		return this.FontDictionary.GetEntry(PdfType0Font.s_encodingEntry);
	}

	private void SetEncodingEntry(PdfBasicObject value)
	{
		this.FontDictionary.SetEntry(PdfType0Font.s_encodingEntry, value);
	}

	private void SetDescendantFonts(PdfArray value)
	{
		this.FontDictionary.SetEntry(PdfType0Font.s_descendantFontsEntry, value);
	}

	/// <summary>
	/// Codes for this font are never treated as single bytes.
	/// </summary>
	internal override bool IsSingleByte()
	{
		return false;
	}

	internal override bool HasVerticalMetrics()
	{
		return this.GetToUnicodeCMap().IsVertical();
	}

	internal override FontDescriptor3 GetFontDescriptor()
	{
		return this.GetEncoding2().GetFontDescriptor();
	}

	internal CMap GetToUnicodeCMap()
	{
		return this.m_cmap ?? (this.m_cmap = this.CreateCMap());
	}

	internal DescendantFont GetEncoding2()
	{
		return this.m_descendantFont ?? (this.m_descendantFont = this.CreateDescendantFont());
	}

	internal CharacterMap GetCharMap()
	{
		CachedValue<CharacterMap> value;
		if (!this.m_charMap.IsInitialized())
		{
			value = this.m_charMap = (CachedValue<CharacterMap>)this.CreateCharMap();
		}
		else
		{
			value = this.m_charMap;
		}
		return (CharacterMap)value;
	}

	private CMap CreateCMap()
	{
		return CMapFactory.Create(this.GetEncodingEntry());
	}

	/// <summary>
	/// Reads the first element of DescendantFonts, so an empty array makes this throw.
	/// </summary>
	private DescendantFont CreateDescendantFont()
	{
		return DescendantFont.Create((PdfDictionary)this.GetDescendantFonts()[0].ResolveDirect());
	}

	/// <summary>
	/// Uses the ordering from the CMap's CID system info, or from the descendant font when that
	/// ordering is 0, to fetch a cached map. Without one, only an Identity-H or Identity-V CMap
	/// with a ResourceLoader encoding builds a map from the document's name table. The CID-to-GID
	/// mapping is passed in unless the descendant uses identity mapping. Any exception gives null.
	/// </summary>
	private CharacterMap CreateCharMap()
	{
		CidOrdering ordering = this.GetToUnicodeCMap().GetCidSystemInfo().GetOrdering();
		if (ordering == 0)
		{
			ordering = this.GetEncoding2().GetCidSystemInfo().GetOrdering();
		}
		CharacterMap cached = ColorStopDefaults.GetCached(ordering);
		if (cached != null)
		{
			return cached;
		}
		try
		{
			CMapEncoding encoding = this.GetToUnicodeCMap().GetNameInfo().GetCMapEncoding();
			if (encoding == CMapEncoding.Identity_H || encoding == CMapEncoding.Identity_V)
			{
				ResourceLoader loader = this.GetEncoding() as ResourceLoader;
				if (loader != null)
				{
					return CharacterMap.Build(loader.GetDocument().GetNameTable(), this.GetEncoding2().UsesIdentityMapping() ? null : this.GetEncoding2().CidToGidMap.GetMapping());
				}
			}
			return null;
		}
		catch
		{
			return null;
		}
	}

	private protected override StreamHolderBase GetWidthsInfo()
	{
		return this.GetEncoding2().GetWidthsInfo();
	}

	/// <summary>
	/// Decodes a code through a lookup table, producing one character and reporting one consumed
	/// unit when the code is found.
	/// </summary>
	private sealed class DictionaryCharMap : BaseEncoding
	{
		private readonly Dictionary<int, char> m_map;

		public DictionaryCharMap(Dictionary<int, char> map)
		{
			this.m_map = map;
		}

		public override bool TryDecode(ByteSegment bytes, int code, StringBuilder output, out int consumed)
		{
			char character;
			if (this.m_map.TryGetValue(code, out character))
			{
				output.Append(character);
				consumed = 1;
				return true;
			}
			consumed = 0;
			return false;
		}
	}

	/// <summary>
	/// Looks up the raw code bytes. If a two-byte code starting with zero is not found, it retries
	/// with the second byte alone: for bytes 00 41, the key 41 is tried.
	/// </summary>
	private sealed class BinaryCMap : BaseEncoding
	{
		private readonly CharacterMap m_map;

		public BinaryCMap(CharacterMap map)
		{
			this.m_map = map;
		}

		public override bool TryDecode(ByteSegment bytes, int code, StringBuilder output, out int consumed)
		{
			ByteSegment mapped;
			if (this.m_map.TryGet(in bytes, out mapped))
			{
				consumed = UnicodeBigEndianEncoding.AppendDecodedSegment(output, mapped);
			}
			else if (bytes.GetLength() == 2 && bytes[0] == 0)
			{
				bytes = bytes.Slice(1, 1);
				if (this.m_map.TryGet(in bytes, out mapped))
				{
					consumed = UnicodeBigEndianEncoding.AppendDecodedSegment(output, mapped);
				}
				else
				{
					consumed = 0;
				}
			}
			else
			{
				consumed = 0;
			}
			return consumed > 0;
		}
	}

	/// <summary>
	/// Ignores the input bytes and rebuilds a big-endian two-byte key from the code.
	/// </summary>
	private sealed class TwoByteCMap : BaseEncoding
	{
		/// <summary>
		/// One two-byte buffer per thread, reused on every call. ThreadStatic keeps concurrent
		/// decoders from overwriting each other's key.
		/// </summary>
		[ThreadStatic]
		private static ByteSegment s_buffer;

		private readonly CharacterMap m_map;

		public TwoByteCMap(CharacterMap map)
		{
			this.m_map = map;
		}

		private static ByteSegment GetBuffer()
		{
			if (TwoByteCMap.s_buffer.Buffer == null)
			{
				return TwoByteCMap.s_buffer = new ByteSegment(new byte[2]);
			}
			return TwoByteCMap.s_buffer;
		}

		public override bool TryDecode(ByteSegment bytes, int code, StringBuilder output, out int consumed)
		{
			ByteSegment key = TwoByteCMap.GetBuffer();
			// Only the low 16 bits of the code are kept: 0x1234 becomes bytes 12 34, and 0x11234
			// gives the same key.
			key.Buffer[0] = (byte)(code >> 8);
			key.Buffer[1] = (byte)code;
			ByteSegment mapped;
			if (this.m_map.TryGet(in key, out mapped))
			{
				consumed = UnicodeBigEndianEncoding.AppendDecodedSegment(output, mapped);
			}
			else
			{
				consumed = 0;
			}
			return consumed > 0;
		}
	}
}

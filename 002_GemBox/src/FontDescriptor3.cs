/*
 * Wraps a PDF dictionary as a font descriptor. Typed setters write entries keyed by static entry
 * descriptors, and the getters feed font lookup. The static constructor builds those descriptors
 * and registers a factory, so a dictionary can be wrapped again on demand; each wrapper stores
 * itself in its dictionary's State. GetFontFace picks a family name and returns a standard face
 * when that name maps to one and no font file is present. Otherwise it tries an embedded program
 * through GetCharsetMapping before falling back to FontResolver. BuildPanose and SetStyle derive
 * and store classification bytes, and the IDocumentProperties members expose descriptor values
 * through that interface.
 */
using System;
using System.Diagnostics;
using GemBox.Pdf;
using GemBox.Pdf.Content;
using GemBox.Pdf.Content.Text;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Text;

internal sealed partial class FontDescriptor3 : PdfObject, IDocumentProperties
{
	/// <summary>
	/// Each descriptor below pairs an entry key with its expected PDF object type, a number, a PDF
	/// version and a requirement level; all of them are assigned in the static constructor.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfEntryDescriptor FontName_k;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfEntryDescriptor FontFamily_k;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfEntryDescriptor FontStretch_k;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfEntryDescriptor FontWeight_k;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfEntryDescriptor Flags_k;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfEntryDescriptor FontBBox_k;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfEntryDescriptor ItalicAngle_k;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfEntryDescriptor Ascent_k;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfEntryDescriptor Descent_k;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfEntryDescriptor Leading_k;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfEntryDescriptor CapHeight_k;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfEntryDescriptor XHeight_k;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfEntryDescriptor StemV_k;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfEntryDescriptor StemH_k;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfEntryDescriptor AvgWidth_k;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfEntryDescriptor MaxWidth_k;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfEntryDescriptor MissingWidth_k;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfEntryDescriptor FontFile_k;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfEntryDescriptor FontFile2_k;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfEntryDescriptor FontFile3_k;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfEntryDescriptor CharSet_k;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfEntryDescriptor Style_k;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfEntryDescriptor CIDSet_k;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfEntryDescriptor Panose_k;

	/// <summary>
	/// Runs once, before the type is first used. Only FontName, Flags and ItalicAngle are marked
	/// Required; every other entry is Optional.
	/// </summary>
	static FontDescriptor3()
	{
		FontName_k = new(ResourceStrings.ResolveString(1898417004), PdfObjectType2.Name, 289, PdfVersion.PDF_1_0, PdfRequirement.Required, null);
		FontFamily_k = new(ResourceStrings.ResolveString(1898189183), PdfObjectType2.String, 289, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
		FontStretch_k = new(ResourceStrings.ResolveString(1898150285), PdfObjectType2.Name, 290, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
		FontWeight_k = new(ResourceStrings.ResolveString(1898150335), PdfObjectType2.Number, 290, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
		Flags_k = new(ResourceStrings.ResolveString(1898150312), PdfObjectType2.Number, 290, PdfVersion.PDF_1_0, PdfRequirement.Required, null);
		FontBBox_k = new(ResourceStrings.ResolveString(1898416678), PdfObjectType2.Array, 290, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
		ItalicAngle_k = new(ResourceStrings.ResolveString(1898419630), PdfObjectType2.Number, 290, PdfVersion.PDF_1_0, PdfRequirement.Required, null);
		Ascent_k = new(ResourceStrings.ResolveString(1898150364), PdfObjectType2.Number, 290, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
		Descent_k = new(ResourceStrings.ResolveString(1898150353), PdfObjectType2.Number, 290, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
		Leading_k = new(ResourceStrings.ResolveString(1898150343), PdfObjectType2.Number, 290, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
		CapHeight_k = new(ResourceStrings.ResolveString(1898150389), PdfObjectType2.Number, 290, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
		XHeight_k = new(ResourceStrings.ResolveString(1898192526), PdfObjectType2.Number, 290, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
		StemV_k = new(ResourceStrings.ResolveString(1898150373), PdfObjectType2.Number, 290, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
		StemH_k = new(ResourceStrings.ResolveString(1898151449), PdfObjectType2.Number, 290, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
		AvgWidth_k = new(ResourceStrings.ResolveString(1898151437), PdfObjectType2.Number, 291, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
		MaxWidth_k = new(ResourceStrings.ResolveString(1898151484), PdfObjectType2.Number, 291, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
		MissingWidth_k = new(ResourceStrings.ResolveString(1898151475), PdfObjectType2.Number, 291, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
		FontFile_k = new(ResourceStrings.ResolveString(1898151518), PdfObjectType2.Stream, 291, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
		FontFile2_k = new(ResourceStrings.ResolveString(1898151501), PdfObjectType2.Stream, 291, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
		FontFile3_k = new(ResourceStrings.ResolveString(1898151549), PdfObjectType2.Stream, 291, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
		CharSet_k = new(ResourceStrings.ResolveString(1898151533), PdfObjectType2.String, 291, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
		Style_k = new(ResourceStrings.ResolveString(1898190624), PdfObjectType2.Dictionary, 293, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
		CIDSet_k = new(ResourceStrings.ResolveString(1898151523), PdfObjectType2.Stream, 293, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
		Panose_k = new(ResourceStrings.ResolveString(1898151568), PdfObjectType2.String, 293, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);

		// The registered factory lets the collection layer turn a plain dictionary back into a
		// FontDescriptor3 by calling the private constructor.
		PdfBasicCollection.RegisterFactory(PdfObjectFactory.ForDictionary<FontDescriptor3>(dictionary => new FontDescriptor3(dictionary)));
	}

	private FontDescriptor3(PdfDictionary dictionary)
	{
		Dictionary = dictionary;
		// Storing the wrapper in State lets code that holds only the dictionary get back to this
		// object; the FontFile2 and FontFile3 getters rely on the same pattern for their holders.
		Dictionary.State = this;
	}

	internal sealed override PdfBasicCollection Source => Dictionary;

	internal sealed override PdfDictionary GetDictionary() => Dictionary;

	/// <summary>
	/// Uses an indirect dictionary when isObjectStreamNeeded is true and a plain one otherwise,
	/// then tags it through Initialize. When a document is given, the dictionary is wrapped in an
	/// indirect object and propagated into the document's dictionary; with a null document the
	/// descriptor is returned unattached.
	/// </summary>
	internal static FontDescriptor3 Create(PdfDocument document, bool isObjectStreamNeeded)
	{
		var descriptor = new FontDescriptor3(isObjectStreamNeeded ? PdfDictionary.CreateIndirect(0) : PdfDictionary.Create());
		descriptor.Initialize();

		if (document != null)
			document.GetDictionary().PropagateDictionary(PdfIndirectObject.Create(descriptor.Dictionary));

		return descriptor;
	}

	/// <summary>
	/// Clones the dictionary with the flag set to true and wraps the clone in a new indirect
	/// object. The clone is propagated into the original's containing dictionary when there is one;
	/// otherwise the indirect object is created but attached nowhere.
	/// </summary>
	internal static FontDescriptor3 Clone(FontDescriptor3 existingDescriptor)
	{
		var dictionary = existingDescriptor.GetDictionary();

		var dictionaryClone = dictionary.Clone(true);
		var parentDictionary = dictionary.ContainingDictionary;

		if (parentDictionary == null)
			PdfIndirectObject.Create(dictionaryClone);
		else
			parentDictionary.PropagateDictionary(PdfIndirectObject.Create(dictionaryClone));

		return new FontDescriptor3(dictionaryClone);
	}

	internal override void Initialize()
	{
		__n28bd4dca05f872c2869eefa6(PdfObjectType.FontDescriptor);
	}

	/// <summary>
	/// Reads back the same FontDescriptor type flag that Initialize writes through the method
	/// below.
	/// </summary>
	internal sealed override PdfObjectType GetState2() => PdfObjectExtensions.GetFlagValue(this, true, PdfObjectType.FontDescriptor);

	internal sealed override void __n28bd4dca05f872c2869eefa6(PdfObjectType value) => PdfObjectExtensions.SetFlagValue(this, value, true, PdfObjectType.FontDescriptor);

	internal void SetFontName(FontNameMapper value) => Dictionary.SetEntry(FontName_k, value.wnb());

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public string FontFamily
	{
		// Returns null both when the entry is absent and when it holds something other than a
		// PdfString.
		get => (Dictionary.GetEntry(FontFamily_k) as PdfString)?.ToString();
		// Names and strings are stored as byte-encoded literal PDF strings, and the CharSet setter
		// follows the same rule.
		internal set => Dictionary.SetEntry(FontFamily_k, value != null ? PdfString.Create(value, PdfEncoding.Byte, PdfStringForm.Literal) : null);
	}

	/// <summary>
	/// A null stretch is passed to SetEntry as null; a value is first converted through EnumHelper.
	/// </summary>
	internal void SetFontStretch(PdfFontStretch? value) => Dictionary.SetEntry(FontStretch_k, value.HasValue ? EnumHelper.ayvo<PdfFontStretch>(value.Value) : null);

	internal void SetFontWeight(PdfFontWeight? value) => Dictionary.SetEntry(FontWeight_k, PdfInteger.bosi((int?) value));

	internal void SetFlags(FontDescriptorFlags value) => Dictionary.SetEntry(Flags_k, PdfInteger.Create((int) value));

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal PdfRectangle FontBoundingBox { set => Dictionary.SetEntry(FontBBox_k, value != null ? value.Source.GetWritable(false) : null); }

	internal void SetItalicAngle(double value) => Dictionary.SetEntry(ItalicAngle_k, PdfNumber.Create(value));

	internal void SetAscent(double? value) => Dictionary.SetEntry(Ascent_k, PdfNumber.botc(value));

	internal void SetDescent(double? value) => Dictionary.SetEntry(Descent_k, PdfNumber.botc(value));

	/// <summary>
	/// Leading, XHeight, StemH, AvgWidth, MaxWidth and MissingWidth take a plain double and store
	/// null for 0, so zero and unset are written the same way. The nullable setters for Ascent,
	/// Descent, CapHeight and StemV go through PdfNumber.botc instead.
	/// </summary>
	internal void SetLeading(double value) => Dictionary.SetEntry(Leading_k, value != 0 ? PdfNumber.Create(value) : null);

	internal void SetCapHeight(double? value) => Dictionary.SetEntry(CapHeight_k, PdfNumber.botc(value));

	internal void SetXHeight(double value) => Dictionary.SetEntry(XHeight_k, value != 0 ? PdfNumber.Create(value) : null);

	internal void SetStemV(double? value) => Dictionary.SetEntry(StemV_k, PdfNumber.botc(value));

	internal void SetStemH(double value) => Dictionary.SetEntry(StemH_k, value != 0 ? PdfNumber.Create(value) : null);

	internal void SetAvgWidth(double value) => Dictionary.SetEntry(AvgWidth_k, value != 0 ? PdfNumber.Create(value) : null);

	internal void SetMaxWidth(double value) => Dictionary.SetEntry(MaxWidth_k, value != 0 ? PdfNumber.Create(value) : null);

	/// <summary>
	/// Tests only whether the key is present, so an entry holding any value counts.
	/// </summary>
	internal bool HasMissingWidth() => Dictionary.ContainsKey(MissingWidth_k.GetPdfName());

	internal void SetMissingWidth(double value) => Dictionary.SetEntry(MissingWidth_k, value != 0 ? PdfNumber.Create(value) : null);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal FontFileHolder FontFile
	{
		// FontFile has only a setter; the stored object is the holder's dictionary as a stream.
		set => Dictionary.SetEntry(FontFile_k, value != null ? value.GetDictionary().AsStream() : null);
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal FontFileHolder FontFile2
	{
		// Yields null when the entry is missing, is not a stream, or its State is not a
		// FontFileHolder.
		get => (Dictionary.GetEntry(FontFile2_k) as PdfStream)?.Dictionary.State as FontFileHolder;
		set => Dictionary.SetEntry(FontFile2_k, value != null ? value.GetDictionary().AsStream() : null);
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal FontFileHolder FontFile3
	{
		get => (Dictionary.GetEntry(FontFile3_k) as PdfStream)?.Dictionary.State as FontFileHolder;
		set => Dictionary.SetEntry(FontFile3_k, value != null ? value.GetDictionary().AsStream() : null);
	}

	/// <summary>
	/// Acts only on FontFile2 and FontFile3, the two file entries that have getters.
	/// </summary>
	internal void ReleaseFontFiles()
	{
		FontFile2?.ymj();
		FontFile3?.ymj();
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal string CharSet { set => Dictionary.SetEntry(CharSet_k, value != null ? PdfString.Create(value, PdfEncoding.Byte, PdfStringForm.Literal) : null); }

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal PdfStream CidSet
	{
		// Uses a hard cast, so a missing entry gives null, but an entry of another type throws
		// InvalidCastException.
		get => (PdfStream) Dictionary.GetEntry(CIDSet_k);
		set => Dictionary.SetEntry(CIDSet_k, value);
	}

	/// <summary>
	/// Counts as embedded when the font-name check passes or when either the CharSet key or the
	/// CIDSet key is present.
	/// </summary>
	internal bool IsEmbedded() => GetFontName().wnc() || Dictionary.ContainsKey(CharSet_k.GetPdfName()) || Dictionary.ContainsKey(CIDSet_k.GetPdfName());

	/// <summary>
	/// A stored Panose value is returned unchanged. Otherwise the bytes come from the flags, tested
	/// in the order Symbolic, Script, SmallCap, AllCap, then a default, so the first flag that
	/// matches decides. Example: Serif and Italic set, with none of the four earlier flags, reaches
	/// the default and gives 2, 2, 0, 0, 0, 0, 0, 9, 0, 0.
	/// </summary>
	internal PanoseInfo BuildPanose()
	{
		PanoseInfo? existingValue = GetPanose();
		if (existingValue.HasValue)
			return existingValue.GetValueOrDefault();

		FontDescriptorFlags flags = GetFontFlags();

		// Within the first two branches, FixedPitch only changes the fourth byte, from 0 to 3.
		if (FontFlags.lof(flags, FontDescriptorFlags.Symbolic))
			return new PanoseInfo(5, 0, 0, (byte) (FontFlags.lof(flags, FontDescriptorFlags.FixedPitch) ? 3 : 0), 0, 0, 0, 0, 0, 0);

		if (FontFlags.lof(flags, FontDescriptorFlags.Script))
			return new PanoseInfo(3, 0, 0, (byte) (FontFlags.lof(flags, FontDescriptorFlags.FixedPitch) ? 3 : 0), 0, 0, 0, 0, 0, 0);

		// SmallCap and AllCap differ only in the last two bytes; Serif chooses 2 rather than 11
		// for the sixth byte.
		if (FontFlags.lof(flags, FontDescriptorFlags.SmallCap))
			return new PanoseInfo(4, 0, 0, 0, 0, (byte) (FontFlags.lof(flags, FontDescriptorFlags.Serif) ? 2 : 11), 0, 0, 10, 5);

		if (FontFlags.lof(flags, FontDescriptorFlags.AllCap))
			return new PanoseInfo(4, 0, 0, 0, 0, (byte) (FontFlags.lof(flags, FontDescriptorFlags.Serif) ? 2 : 11), 0, 0, 0, 4);

		return new PanoseInfo(
			2,
			(byte) (FontFlags.lof(flags, FontDescriptorFlags.Serif) ? 2 : 11),
			0,
			(byte) (FontFlags.lof(flags, FontDescriptorFlags.FixedPitch) ? 9 : 0),
			0, 0, 0,
			(byte) (FontFlags.lof(flags, FontDescriptorFlags.Italic) ? 9 : 2),
			0, 0
		);
	}

	/// <summary>
	/// Builds a one-entry Style dictionary whose value is a 12-byte hexadecimal string: the high
	/// byte of familyKind, then its low byte, then ten panose fields in this order. Example:
	/// familyKind 0x0805 starts the string with bytes 08 05.
	/// </summary>
	internal void SetStyle(short familyKind, PanoseInfo panose)
	{
		var subDictionary = PdfDictionary.Create(1);
		subDictionary.Add(Panose_k.GetPdfName(), PdfString.bowi(PdfStringForm.Hexadecimal, new byte[] { (byte) (familyKind >> 8), (byte) familyKind, panose.bejg, panose.SerifStyle, panose.Weight, panose.Proportion, panose.bejk, panose.StrokeVariation, panose.ArmStyle, panose.Letterform, panose.bejo, panose.XHeight }));
		Dictionary[Style_k.GetPdfName()] = subDictionary;
	}

	/// <summary>
	/// Prefers the FontFile2 holder and uses FontFile3 only when its flags equal OpenType. With
	/// neither, it returns null, which GetFontFace treats as having no usable embedded program.
	/// </summary>
	private CacheEntry GetCharsetMapping(FontSimulation charMap, FontTableKind? symbolicMapping, PdfBasicFont basicFont)
	{
		FontFileHolder fontFileStream = FontFile2;

		if (fontFileStream == null)
		{
			fontFileStream = FontFile3;

			if (fontFileStream != null && fontFileStream.GetFlags() != PdfObjectType.OpenType)
				fontFileStream = null;
		}

		if (fontFileStream != null)
		{
			EmbeddedUri.ResourceAccessor accessor;

			if (symbolicMapping.HasValue)
			{
				FontTableKind mapping = symbolicMapping.GetValueOrDefault();
				EmbeddedUri.TransformedAccessor cacheInfo = fontFileStream.ymi().GetTransformedAccessor();

				// The cached transformed accessor is rebuilt when it has no Format or lacks any
				// requested mapping bit. It is also rebuilt when it has no Pairs while the font is
				// multi-byte and has a non-null GetFontDescriptor2. Example: a mapping with two
				// bits against cached options holding only one fails the (mapping & options) ==
				// mapping test.
				if (cacheInfo.Format == null || (mapping & cacheInfo.GetOptions()) != mapping || (cacheInfo.Pairs == null && !basicFont.IsSingleByte() && basicFont.GetFontDescriptor2() != null))
				{
					// The accessor is fetched again after the reset so that cacheInfo refers to
					// the fresh instance before Format and the options are set on it.
					fontFileStream.ymi().ResetTransformedAccessor();

					cacheInfo = fontFileStream.ymi().GetTransformedAccessor();
					cacheInfo.Format = this;
					cacheInfo.SetOptions(mapping);

					// Pairs are filled only for Type0 fonts whose character map is non-null; they
					// are enumerated with the font's ToUnicode CMap.
					if (basicFont is PdfType0Font type0Font)
					{
						CharacterMap characterMap = type0Font.GetFontDescriptor2();
						if (characterMap != null)
							cacheInfo.Pairs = characterMap.EnumeratePairs(type0Font.GetToUnicodeCMap(), type0Font.GetEncoding2().bqpi);
					}
				}

				accessor = cacheInfo;
			}
			else
				accessor = fontFileStream.ymi().GetAccessor();

			// Both accessor kinds resolve the entry for the same charMap.
			return accessor.GetEntry(charMap);
		}

		return null;
	}

	/// <summary>
	/// Tries the font's own name, then the name from its resource link. After that it builds a name
	/// from a fixed prefix and the object number, adding a separator and the generation number only
	/// when the generation is non-zero. Example: object 12, generation 0 gives prefix + "12";
	/// generation 3 adds the separator and "3". Without a positive object number, the formatted
	/// hash code is used instead.
	/// </summary>
	private static PdfName CreateFontName(FontObject font)
	{
		PdfName name = font.advp();
		if (name != null)
			return name;

		ColorValue3 resourceLink = font.GetResourceLink();

		name = resourceLink.ayip();
		if (name != null)
			return name;

		PdfIndirectObjectIdentifier? id = PdfObjectExtensions.GetDictionary(font).Indirect?.Id;

		if (id.HasValue && id.GetValueOrDefault().ObjectNumber > 0)
		{
			PdfIndirectObjectIdentifier objectIdentifier = id.GetValueOrDefault();

			string generation = objectIdentifier.GenerationNumber == 0
				? string.Empty
				: ResourceStrings.ResolveString(1898377685) + objectIdentifier.GenerationNumber.ToString();

			return PdfName.Create(ResourceStrings.ResolveString(1898151557) + objectIdentifier.ObjectNumber.ToString() + generation);
		}

		return PdfName.Create(ResourceStrings.ResolveString(1898151557) + font.GetHashCode().ToString(ResourceStrings.ResolveString(1898417289)));
	}

	internal PdfFontFace GetFontFace(FontSimulation charMap, bool allowEmbedded, FontTableKind? symbolicMapping, PdfBasicFont basicFont)
	{
		// The family name comes from the FontName entry when present, else from the Type0
		// encoding, else from CreateFontName, else from the basic font itself.
		FontNameMapper familyName;

		if (Dictionary.ContainsKey(FontName_k.GetPdfName()))
			familyName = GetFontName();
		else if (basicFont is PdfType0Font type0Font)
			familyName = type0Font.GetEncoding2().abny();
		else if (basicFont is FontObject fontObject)
			familyName = new FontNameMapper(CreateFontName(fontObject));
		else
			familyName = basicFont.bmta();

		familyName = familyName.wnf();

		StandardFont genericFamily = familyName.wng();
		// The standard-face shortcut applies only when none of the FontFile, FontFile2 or
		// FontFile3 keys exists, so any embedded program disables it.
		if (genericFamily != default(StandardFont) && !Dictionary.ContainsKey(FontFile_k.GetPdfName()) && !Dictionary.ContainsKey(FontFile2_k.GetPdfName()) && !Dictionary.ContainsKey(FontFile3_k.GetPdfName()))
		{
			return PdfFonts.GetFaceByName(EnumHelper.ayvo<StandardFont>(genericFamily).ToString());
		}

		PdfFontStyle? fontStyle;
		// Only the Italic flag sets a style; otherwise null is passed and no style is requested.
		if (FontFlags.lof(GetFontFlags(), FontDescriptorFlags.Italic))
			fontStyle = PdfFontStyle.Italic;
		else
			fontStyle = default(PdfFontStyle?);

		// With allowEmbedded false, or when no mapping is found, control falls through to
		// FontResolver at the end of the method.
		if (allowEmbedded)
		{
			CacheEntry charsetMapping = GetCharsetMapping(charMap, symbolicMapping, basicFont);

			if (charsetMapping != null)
			{
				PdfFontFamily pdfFontFamily;

				// When the cache entry carries no record, only the resolver's family is used; the
				// face itself is still built on the embedded entry.
				if (charsetMapping.unf() == null)
					pdfFontFamily = FontResolver.ResolveFontFace(familyName.ToString(), charMap, FontFamily, fontStyle, GetFontWeight(), GetFontStretch()).Family;
				else
					pdfFontFamily = PdfFontFamily.FromRecord(charsetMapping.unf());

				return new PdfFontFace(pdfFontFamily, charsetMapping.__nb5c60a544b8de739c899de4d(), charsetMapping);
			}
		}

		return FontResolver.ResolveFontFace(familyName.ToString(), charMap, FontFamily, fontStyle, GetFontWeight(), GetFontStretch());
	}

	/// <summary>
	/// The interface members map descriptor data onto document-property calls: the font name
	/// becomes the title, the family becomes the author, and weight and stretch become numbers.
	/// </summary>
	bool IDocumentProperties.IsDirty() => FontFlags.lod(GetFontFlags());

	string IDocumentProperties.GetTitle() => GetFontName().wnd().ToString();

	string IDocumentProperties.GetAuthor() => FontFamily;

	/// <summary>
	/// A missing weight becomes PdfFontWeight.Normal before the cast to int, and stretch is treated
	/// the same way on the next member.
	/// </summary>
	int IDocumentProperties.GetPageCount() => (int) GetFontWeight().GetValueOrDefault(PdfFontWeight.Normal);

	int IDocumentProperties.GetWordCount() => (int) GetFontStretch().GetValueOrDefault(PdfFontStretch.Normal);

	bool IDocumentProperties.IsProtected() => FontFlags.lof(GetFontFlags(), FontDescriptorFlags.Italic);

	/// <summary>
	/// A missing Ascent defaults to 800, giving 0.8; Ascent 750 gives 0.75.
	/// </summary>
	double IDocumentProperties.GetWidth() => GetAscent().GetValueOrDefault(800d) / 1000d;

	/// <summary>
	/// Descent is taken as an absolute value with a default of 200, so Descent -250 gives 0.25 and
	/// a missing entry gives 0.2.
	/// </summary>
	double IDocumentProperties.GetHeight() => Math.Abs(GetDescent().GetValueOrDefault(200d)) / 1000d;
}

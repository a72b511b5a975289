/*
 * Wraps a PDF font dictionary as a content resource and derives per-font data from it on demand:
 * glyph metrics, character and ToUnicode maps, encoding, a loaded character map, a default width,
 * a PANOSE classification and a resolved font face. Each derived value sits in a CachedValue
 * field. Builders fill these fields on first use, mostly abstract ones that derived font types
 * implement. The Reset methods clear related groups of fields so the next getter rebuilds them.
 * Copying to another document, or through a copier, yields a new font built by CreateFont over the
 * copied dictionary.
 */
namespace GemBox.Pdf.Content.Text {

using System;
using System.Diagnostics;
using GemBox.Pdf.Objects;

/// <summary>
/// Represents PDF basic font.
/// </summary>
public abstract partial class PdfBasicFont : PdfContentResource
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal static readonly PdfObjectType[] SupportedSubtypes = { PdfObjectType.Type0, PdfObjectType.Type1, PdfObjectType.MMType1, PdfObjectType.Type3, PdfObjectType.TrueType };

	/// <summary>
	/// Describes an optional stream entry: GetFontFileStream and SetFontFileStream read and write
	/// it, and GetFontDescriptor2 and ResetToUnicodeMap work on the stream it yields.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	static readonly PdfEntryDescriptor FontFileEntry = new(ResourceStrings.ResolveString(1898149995), PdfObjectType2.Stream, 263, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal static readonly PdfEntryDescriptor SubtypeEntry = new(ResourceStrings.ResolveString(1898150043), PdfObjectType2.Name, 254, PdfVersion.PDF_1_0, PdfRequirement.Required, null);

	/// <summary>
	/// Keyed cache: it stays valid only while GetGlyphMap receives the same CacheEntry reference
	/// stored in glyphMapEntry; ResetEncoding clears both the value and the key.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	CachedValue<FontEncodingMap?> glyphMap;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	CachedValue<ScaleProvider?> metrics;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	CachedValue<GlyphEncoding?> characterMap;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	CachedValue<BaseEncoding?> toUnicodeMap;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	CachedValue<StreamHolderBase> encoding;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	CachedValue<CharacterMap?> fontDescriptor2;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	CachedValue<double> defaultWidth;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal FontFaceEntry faceEntry;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal FontFaceEntry?[] faceEntries;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly TextStateBase? textState;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	TextDecoder? decoder;

	/// <summary>
	/// Setting State links the dictionary back to this wrapper, so code holding only the dictionary
	/// can reach the font object.
	/// </summary>
	private protected PdfBasicFont(PdfDictionary dictionary)
	{
		this.dictionary = dictionary;
		this.dictionary.State = this;
	}

	/// <summary>
	/// Pre-seeds the fontDescriptor2 cache with shortName, so GetFontDescriptor2 returns it without
	/// reading a font file stream.
	/// </summary>
	internal PdfBasicFont(TextStateBase encoding, CharacterMap shortName)
		: this(PdfDictionary.CreateIndirect(0))
	{
		textState = encoding;
		fontDescriptor2 = shortName;
	}

	internal sealed override PdfBasicCollection Source => dictionary;

	internal sealed override PdfDictionary GetDictionary() => dictionary;

	internal sealed override ColorValue3? GetResourceLink() => base.GetResourceLink();

	/// <summary>
	/// The link is stored first and read back, so the check sees the new value; single-byte fonts
	/// whose link has an owner then get their base font entry cleared.
	/// </summary>
	internal sealed override void SetResourceLink(ColorValue3? value)
	{
		base.SetResourceLink(value);
		if (GetResourceLink()?.GetOwner() != null && IsSingleByte())
		{
			((PdfFontBase) this).SetBaseFont(null);
		}
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal TextStateBase? Source2 => textState;

	/// <summary>
	/// Builds the TextDecoder on the first call and returns that same instance afterwards; nothing
	/// in this class clears it.
	/// </summary>
	internal TextDecoder GetFontPrograms()
	{
		if (decoder == null)
		{
			decoder = TextDecoder.ForFont(this, true);
		}

		return decoder;
	}

	/// <summary>
	/// Creates new font from PDF dictionary.
	/// </summary>
	/// <param name="dictionary">The font dictionary.</param>
	/// <returns>New font.</returns>
	public static PdfBasicFont? FromDictionary(PdfDictionary dictionary)
	{
		// Rejects a null dictionary before delegating to CreateFont, whose result may be null.
		Guard.ThrowIfNull(dictionary, ResourceStrings.ResolveString(1898165533));

		return CreateFont(dictionary);
	}

	internal abstract override PdfObjectType GetFlags();

	internal abstract override void SetFlags(PdfObjectType value);

	internal override void Initialize()
	{
		SetState2(PdfObjectType.Font);
	}

	internal sealed override PdfObjectType GetState2()
	{
		return PdfObjectExtensions.GetFlagValue(this, true, PdfObjectType.Font);
	}

	internal sealed override void SetState2(PdfObjectType value)
	{
		PdfObjectExtensions.SetFlagValue(this, value, true, PdfObjectType.Font);
	}

	/// <summary>
	/// Rebuilds when nothing is cached or compareOptions is a different object than the stored key,
	/// even if equal in value; two calls with one instance reuse one map, and a call with a new
	/// instance rebuilds and replaces it.
	/// </summary>
	internal FontEncodingMap? GetGlyphMap(CacheEntry compareOptions)
	{
		if (!glyphMap.HasValue() || !ReferenceEquals(glyphMapEntry, compareOptions))
			return glyphMap = GetGlyphMetrics(glyphMapEntry = compareOptions);

		return glyphMap;
	}

	internal abstract bool IsSingleByte();

	private protected abstract ScaleProvider GetGlyphWidths();

	/// <summary>
	/// This and the similar getters below call their builder only when the cache is empty and
	/// return the cached value until a Reset method clears it.
	/// </summary>
	internal ScaleProvider? GetMetrics()
	{
		return !metrics.HasValue() ? metrics = GetGlyphWidths() : metrics;
	}

	internal abstract bool HasVerticalMetrics();

	private protected abstract GlyphEncoding GetGlyphMap();

	internal GlyphEncoding? GetCharacterMap()
	{
		return !characterMap.HasValue() ? characterMap = GetGlyphMap() : characterMap;
	}

	private protected abstract BaseEncoding GetCharacterMapper();

	internal BaseEncoding? GetToUnicodeMap()
	{
		return !toUnicodeMap.HasValue() ? toUnicodeMap = GetCharacterMapper() : toUnicodeMap;
	}

	internal abstract BaseLookup GetFontKind();

	/// <summary>
	/// A subset-tagged base font name counts as embedded without consulting the descriptor.
	/// </summary>
	private protected bool IsEmbedded()
	{
		return GetBaseFont().IsSubset() || GetFontDescriptor()?.IsEmbedded() == true;
	}

	internal void SetBaseFontName(FontNameMapper typeName)
	{
		dictionary.SetEntry(SubtypeEntry, typeName.ToName());
	}

	abstract internal FontDescriptor3 GetFontDescriptor();

	private protected PdfStream? GetFontFileStream()
	{
		return dictionary.GetEntry(FontFileEntry) as PdfStream;
	}

	private protected void SetFontFileStream(PdfStream stream)
	{
		dictionary.SetEntry(FontFileEntry, stream);
	}

	/// <summary>
	/// Converts glyph-space units to text space: with 0.001, a width of 500 becomes 0.5. It is
	/// virtual so derived fonts can supply another factor.
	/// </summary>
	internal virtual double GetGlyphScale() => 0.001;

	private protected abstract StreamHolderBase GetWidthsInfo();

	internal StreamHolderBase? GetEncoding()
	{
		return !encoding.HasValue() ? encoding = GetWidthsInfo() : encoding;
	}

	internal CharacterMap? GetFontDescriptor2()
	{
		return !fontDescriptor2.HasValue() ? fontDescriptor2 = LoadCharacterMap(GetFontFileStream()) : fontDescriptor2;
	}

	internal double GetDefaultWidth()
	{
		return !defaultWidth.HasValue() ? defaultWidth = ComputeDefaultWidth() : defaultWidth;
	}

	private protected sealed override PdfContentResource? CloneForDocument(PdfDocument document)
	{
		return ToDocument(document);
	}

	/// <summary>
	/// When TryAttach produces a new dictionary for the target document, the method wraps it in a
	/// new font; otherwise it returns this font unchanged.
	/// </summary>
	internal PdfBasicFont? ToDocument(PdfDocument document)
	{
		Source2?.ResetState();
		if (TryAttach(dictionary, document, true, out var newDict))
			return CreateFont((PdfDictionary) newDict);

		return this;
	}

	internal PdfBasicFont? CopyFor(PdfDocumentCopier cloningContext)
	{
		Source2?.ResetState();
		return CreateFont((PdfDictionary) cloningContext.CopyCollection(dictionary));
	}

	internal void ResetToUnicodeMap()
	{
		((CMapStream) GetFontFileStream()!.Dictionary.State).WriteCMapStream();
		toUnicodeMap = default;
	}

	internal void ResetEncoding()
	{
		// Clearing the key as well forces the next GetGlyphMap call to rebuild, whatever
		// CacheEntry it receives.
		encoding = default;
		glyphMapEntry = null!;
		glyphMap = default;
	}

	internal void ResetMetrics()
	{
		defaultWidth = default;
		metrics = default;
		characterMap = default;
	}

	/// <summary>
	/// Takes the first nonzero source and scales it. Fonts with vertical metrics use the
	/// GetEncoding2 default width. Otherwise the descriptor's missing, average, max, fallback and
	/// bounding-box widths are tried in turn and scaled by 0.25. If nothing is found, 250 is used,
	/// and the result is finally multiplied by 0.75. Example: missing 0 and average 400 gives 100,
	/// then 75; no descriptor gives 187.5; a vertical default width of 1000 gives 750.
	/// </summary>
	double ComputeDefaultWidth()
	{
		double missingWidth = 0;
		if (HasVerticalMetrics())
		{
			// The cast requires any font that reports vertical metrics to be a PdfType0Font.
			missingWidth = ((PdfType0Font) this).GetEncoding2().GetDefaultWidth();
		}
		else if (GetFontDescriptor() is { } fd)
		{
			missingWidth = fd.GetMissingWidth();
			if (missingWidth == 0)
				missingWidth = fd.GetAverageWidth();
			if (missingWidth == 0)
				missingWidth = fd.GetMaxWidth() ?? 0d;
			if (missingWidth == 0)
				missingWidth = fd.GetFallbackWidth();
			if (missingWidth == 0)
				missingWidth = fd.FontBoundingBox?.Width ?? 0d;

			missingWidth *= 0.25;
		}

		if (missingWidth == 0)
			missingWidth = 250;

		missingWidth *= 0.75;

		return missingWidth;
	}

	/// <summary>
	/// Tries the descriptor's stored PANOSE first. Next it tries the document PANOSE from a
	/// ResourceLoader encoding, when that value is not the default. Failing both, it builds a
	/// classification from the descriptor flags.
	/// </summary>
	internal virtual PanoseClassification GetPanose()
	{
		var fd = GetFontDescriptor();
		if (fd != null)
		{
			var panose = fd.GetPanose();
			if (panose != null)
				return PanoseClassification.FromPanose(panose.Value);
		}

		if (fd != null && GetEncoding() is ResourceLoader loader)
		{
			var documentPanose = loader.GetDocument().GetPanoseInfo();
			if (!documentPanose.Equals(default(PanoseInfo)))
				return PanoseClassification.FromPanose(documentPanose);
		}

		var isFontSpecific = PanoseClassification.Family.Text;
		var style = PanoseClassification.Style.Normal;
		var serif = PanoseClassification.SerifStyle.NoFit;
		var weight = PanoseClassification.Weight.Book;
		var width = PanoseClassification.Width.Normal;
		var proportion = PanoseClassification.Proportion.Modern;
		var @fixed = PanoseClassification.Spacing.Proportional;

		if (fd != null)
		{
			// Script is checked before Symbolic, so a font with both flags is classed as
			// handwritten.
			var flags = fd.GetFlags();
			if (FontFlags.HasFlag(flags, FontDescriptorFlags.Script))
				isFontSpecific = PanoseClassification.Family.HandWritten;
			else if (FontFlags.HasFlag(flags, FontDescriptorFlags.Symbolic))
				isFontSpecific = PanoseClassification.Family.Symbol;

			if (FontFlags.HasFlag(flags, FontDescriptorFlags.Serif))
			{
				style = PanoseClassification.Style.NoFit;
				serif = PanoseClassification.SerifStyle.Cove;
			}

			// Weights fall into buckets of 100 that end at each fifty: 400 maps to Book, 700 to
			// Bold, and 960 to ExtraBlack.
			var weightValue = fd.GetFontWeight();
			if (weightValue != null)
			{
				weight = (int) weightValue.Value switch
				{
					<= 150 => PanoseClassification.Weight.VeryLight,
					<= 250 => PanoseClassification.Weight.Light,
					<= 350 => PanoseClassification.Weight.Thin,
					<= 450 => PanoseClassification.Weight.Book,
					<= 550 => PanoseClassification.Weight.Medium,
					<= 650 => PanoseClassification.Weight.Demi,
					<= 750 => PanoseClassification.Weight.Bold,
					<= 850 => PanoseClassification.Weight.Heavy,
					<= 950 => PanoseClassification.Weight.Black,
					_ => PanoseClassification.Weight.ExtraBlack
				};
			}

			if (FontFlags.HasFlag(flags, FontDescriptorFlags.FixedPitch))
			{
				width = PanoseClassification.Width.NoFit;
				proportion = PanoseClassification.Proportion.NoFit;
				@fixed = PanoseClassification.Spacing.Monospaced;
			}

			// A present stretch replaces the width, including the NoFit that FixedPitch set; fixed
			// pitch with Condensed stretch yields Width.Condensed.
			var stretch = fd.GetFontStretch();
			if (stretch != null)
			{
				width = stretch switch
				{
					PdfFontStretch.UltraCondensed => PanoseClassification.Width.SuperCondensed,
					PdfFontStretch.ExtraCondensed => PanoseClassification.Width.VeryCondensed,
					PdfFontStretch.Condensed => PanoseClassification.Width.Condensed,
					PdfFontStretch.SemiCondensed => PanoseClassification.Width.Condensed,
					PdfFontStretch.Normal => PanoseClassification.Width.Normal,
					PdfFontStretch.SemiExpanded => PanoseClassification.Width.Extended,
					PdfFontStretch.Expanded => PanoseClassification.Width.Extended,
					PdfFontStretch.ExtraExpanded => PanoseClassification.Width.VeryExtended,
					PdfFontStretch.UltraExpanded => PanoseClassification.Width.SuperExtended,
					_ => PanoseClassification.Width.NoFit
				};
			}
		}

		// Starts from a zero value and sets all seven fields, so none keeps its zero default.
		var panose2 = new PanoseClassification(0);

		panose2.SetFamily(isFontSpecific);
		panose2.SetStyle(style);
		panose2.SetSerifStyle(serif);
		panose2.SetWeight(weight);
		panose2.SetWidth(width);
		panose2.SetProportion(proportion);
		panose2.SetSpacing(@fixed);

		return panose2;
	}

	internal PdfFontFace CreateFontFace(FontSimulation parser, bool resetReadingState, FontTableKind? edef)
	{
		// The descriptor's face wins. Otherwise the face is resolved by subtype from the base font
		// name with its subset tag stripped. Subtypes without a case here, such as MMType1 and
		// Type3, fall through to the default face. A resolution that returns null also falls
		// through to the default face.
		var result = GetFontDescriptor()?.GetFontFace(parser, resetReadingState, edef, this);

		if (result != null)
			return result;

		FontNameMapper fontName;
		StandardFont standardTypeface;
		switch (GetFlags())
		{
			case PdfObjectType.Type1:
				fontName = GetBaseFont();
				var n = fontName.StripSubsetTag();
				standardTypeface = n.ToStandardFont();

				// Type1 names that map to a standard font use the built-in face by its standard
				// name; other names go through the resolver.
				if (standardTypeface != default)
					result = PdfFonts.GetFaceByName(EnumHelper.Wrap(standardTypeface).ToString());
				else
					result = FontResolver.ResolveFontFace(n.ToString()!, parser, null, null, null, null);

				break;
			case PdfObjectType.TrueType:
				fontName = GetBaseFont();
				fontName = fontName.StripSubsetTag();
				result = FontResolver.ResolveFontFace(fontName.ToString()!, parser, null, null, null, null);
				break;
			case PdfObjectType.Type0:
				// Type0 fonts take the name from GetEncoding2 rather than from GetBaseFont.
				fontName = ((PdfType0Font) this).GetEncoding2().GetBaseFontName();
				fontName = fontName.StripSubsetTag();
				result = FontResolver.ResolveFontFace(fontName.ToString()!, parser, null, null, null, null);
				break;
		}

		return result ?? PdfFonts.GetDefaultFace();
	}
}
}

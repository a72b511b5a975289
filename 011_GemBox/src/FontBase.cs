/*
 * Abstract base for a PDF font object that wraps a PdfDictionary and registers itself as that
 * dictionary's container. Subclasses supply the encoding, program, glyph table, outline,
 * descriptor and font file through abstract methods. The Get methods here call each factory on
 * first use and keep the result in a CachedValue field until a Reset method clears it. MeasureText
 * finds a font to render with: it tries the descriptor first, then a name lookup chosen by font
 * type, then a fallback font. ComputeWidth and CreatePanose derive an estimated character width
 * and a PANOSE classification from descriptor data when a descriptor exists.
 */
using System.Diagnostics;

internal abstract partial class FontBase : ViewNodeBase {

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal static readonly PdfObjectType2[] SupportedFontTypes = new PdfObjectType2[] { PdfObjectType2.Type0, PdfObjectType2.Type1, PdfObjectType2.MMType1, PdfObjectType2.Type3, PdfObjectType2.TrueType };

	/// <summary>
	/// Optional stream-valued entry. GetOptionalEntry and SetOptionalEntry read and write it,
	/// GetDescriptor builds from it, and ResetOutline requires it to be present.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly VersionedName OptionalEntry = new VersionedName(StringTable.Get(-1061108178), PdfObjectType.Stream, 263, PdfVersion.PDF_1_0, ReferenceFlags.Optional, null);

	/// <summary>
	/// Required name-valued entry written by SetNameEntry.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal static readonly VersionedName NameEntry = new VersionedName(StringTable.Get(-1061108162), PdfObjectType.Name, 254, PdfVersion.PDF_1_0, ReferenceFlags.Required, null);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private CachedValue<BinaryTableBase> __NameLazyValue;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private CachedValue<GradientFunction> __FontIdLazyValue;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private CachedValue<double> __MaxCharWidthLazyValue;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal ItemLookup CachedToPdfValue;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal ItemLookup[] CachedToUnicodesValue;

	/// <summary>
	/// Set only by the ParserBase constructor. WithSource and WithDocumentSource reset its state
	/// before moving or attaching the dictionary.
	/// </summary>
	private readonly ParserBase __DescriptorSource;

	/// <summary>
	/// Built once by GetSubsetter; none of the Reset methods clear it.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private CharIndexMap __CharGlyphDictionaryCache;

	private CachedValue<EmptyLookup2> __GlyphMapLazyValue;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private CachedValue<CurveBase2> __KerningMapLazyValue;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private CachedValue<EmptyLookup> __FontMetricsLazyValue;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private CachedValue<CharacterDecoder> __StandardFontMetricsLazyValue;

	/// <summary>
	/// Sets the dictionary's Container back to this wrapper, so the dictionary refers to the object
	/// built over it.
	/// </summary>
	private protected FontBase(PdfDictionary a) {
		__PdfDictionary = a;
		__PdfDictionary.Container = this;
	}

	/// <summary>
	/// Starts from a new empty dictionary and seeds the descriptor cache with b, so GetDescriptor
	/// can return b instead of building from the optional stream.
	/// </summary>
	internal FontBase(ParserBase a, GradientFunction b)
	  : this(PdfDictionary.Create(0)) {
		__DescriptorSource = a;
		__FontIdLazyValue = b;
	}

	internal abstract override PdfObjectType2 GetFontType();

	internal abstract override void SetFontType(PdfObjectType2 A_1);

	internal abstract bool IsSymbolic();

	internal abstract bool UsesCustomWidths();

	internal abstract IndexMatcher GetFontFile();

	private protected abstract CurveBase2 CreateProgram();

	private protected abstract EmptyLookup CreateGlyphTable();

	private protected abstract CharacterDecoder CreateOutline();

	internal abstract DocumentContext GetFontDescriptor();

	private protected abstract BinaryTableBase CreateEncoding();

	/// <summary>
	/// Gets the source of this object.
	/// </summary>
	internal sealed override ObjectSource Source {
		get { return __PdfDictionary; }
	}

	internal sealed override PdfDictionary GetSourceObject() {
		return __PdfDictionary;
	}

	internal sealed override ColorValue GetCachedValue() {
		return base.GetCachedValue();
	}

	/// <summary>
	/// Stores the value first. Then, for a symbolic font whose cached value has a non-null target,
	/// it clears the subtype. The cast requires such a font to be a SimpleFont and throws
	/// InvalidCastException otherwise.
	/// </summary>
	internal sealed override void SetCachedValue(ColorValue A_1) {
		base.SetCachedValue(A_1);

		if (GetCachedValue().GetTarget() != null && IsSymbolic()) {
			((SimpleFont)this).SetSubtype(null);
		}
	}

	internal ParserBase DescriptorSource {
		get { return __DescriptorSource; }
	}

	/// <summary>
	/// Passes true as the second argument on creation and returns the same instance on every later
	/// call.
	/// </summary>
	internal CharIndexMap GetSubsetter() {
		if (__CharGlyphDictionaryCache is null)
			__CharGlyphDictionaryCache = CharIndexMap.Create(this, true);

		return __CharGlyphDictionaryCache;
	}

	/// <summary>
	/// Checks the dictionary with Guard2.NotNull, then builds the wrapper through FromDictionary.
	/// </summary>
	public static FontBase CreateFont(PdfDictionary document) {
		Guard2.NotNull(document, StringTable.Get(-1060957218));
		return FromDictionary(document);
	}

	internal override void ResetFontType() {
		SetDefaultFontType(PdfObjectType2.Font);
	}

	internal sealed override PdfObjectType2 GetDefaultFontType() {
		return PdfObjectHelper.GetObjectType(this, true, PdfObjectType2.Font);
	}

	internal sealed override void SetDefaultFontType(PdfObjectType2 value) {
		PdfObjectHelper.SetObjectType(this, value, true, PdfObjectType2.Font);
	}

	/// <summary>
	/// The cache is keyed by reference identity of the style. A different TextStyle instance, even
	/// an equal one, runs DecodeCharacters again and replaces both the stored style and the result.
	/// </summary>
	internal EmptyLookup2 GetCharset(TextStyle A) {
		if (!__GlyphMapLazyValue.HasValue() || !ReferenceEquals(__GlyphMap, A))
			__GlyphMapLazyValue = DecodeCharacters(__GlyphMap = A);

		return __GlyphMapLazyValue;
	}

	/// <summary>
	/// Same lazy pattern as the other getters: the first call runs the subclass factory, and later
	/// calls return the cached result until ResetMetrics clears it.
	/// </summary>
	internal CurveBase2 GetProgram() {
		if (__KerningMapLazyValue.HasValue())
			return __KerningMapLazyValue;

		return __KerningMapLazyValue = CreateProgram();
	}

	internal EmptyLookup GetGlyphTable() {
		if (__FontMetricsLazyValue.HasValue())
			return __FontMetricsLazyValue;

		return __FontMetricsLazyValue = CreateGlyphTable();
	}

	/// <summary>
	/// Cached until ResetOutline, which also rewrites the optional stream.
	/// </summary>
	internal CharacterDecoder GetOutline() {
		if (__StandardFontMetricsLazyValue.HasValue())
			return __StandardFontMetricsLazyValue;

		return __StandardFontMetricsLazyValue = CreateOutline();
	}

	/// <summary>
	/// True for a standard base font, or when a descriptor exists and reports an embedded font. A
	/// missing descriptor counts as false.
	/// </summary>
	private protected bool HasFontFile() {
		return GetBaseFont().IsStandardFont() || (GetFontDescriptor()?.HasEmbeddedFont() ?? false);
	}

	internal void SetNameEntry(PdfNameValue a) {
		__PdfDictionary.SetEntry(NameEntry, a.ToPdfName());
	}

	private protected PdfStream GetOptionalEntry() {
		return __PdfDictionary.GetEntry(OptionalEntry) as PdfStream;
	}

	private protected void SetOptionalEntry(PdfStream a) {
		__PdfDictionary.SetEntry(OptionalEntry, a);
	}

	internal virtual double GetLineWidthThreshold() {
		return 0.001;
	}

	/// <summary>
	/// Cleared together with the charset cache by ResetCharset.
	/// </summary>
	internal BinaryTableBase GetEncoding() {
		if (__NameLazyValue.HasValue())
			return __NameLazyValue;

		return __NameLazyValue = CreateEncoding();
	}

	/// <summary>
	/// Built from the optional stream on first use unless the constructor seeded it. None of the
	/// Reset methods here clear it.
	/// </summary>
	internal GradientFunction GetDescriptor() {
		if (__FontIdLazyValue.HasValue())
			return __FontIdLazyValue;

		return __FontIdLazyValue = CreateDescriptor(GetOptionalEntry());
	}

	/// <summary>
	/// Cached result of ComputeWidth; ResetMetrics clears it.
	/// </summary>
	internal double GetWidth() {
		if (__MaxCharWidthLazyValue.HasValue())
			return __MaxCharWidthLazyValue;

		return __MaxCharWidthLazyValue = ComputeWidth();
	}

	/// <summary>
	/// Requires the optional stream to exist and its dictionary's container to be a
	/// CMapStreamObject; otherwise a null reference or invalid cast exception is thrown. The stream
	/// is rewritten before the cached outline is dropped, so the next GetOutline runs CreateOutline
	/// again.
	/// </summary>
	internal void ResetOutline() {
		((CMapStreamObject)GetOptionalEntry().GetDictionary().Container).WriteStream();
		__StandardFontMetricsLazyValue = default;
	}

	/// <summary>
	/// Clears the encoding and charset caches together. Nulling the stored style forces the next
	/// GetCharset call to decode.
	/// </summary>
	internal void ResetCharset() {
		__NameLazyValue = default;
		__GlyphMap = null;
		__GlyphMapLazyValue = default;
	}

	/// <summary>
	/// Drops width, program and glyph table, so each is recomputed on its next Get call.
	/// </summary>
	internal void ResetMetrics() {
		__MaxCharWidthLazyValue = default;
		__KerningMapLazyValue = default;
		__FontMetricsLazyValue = default;
	}

	/// <summary>
	/// A font resolved by the descriptor wins. Otherwise the name lookup depends on the font type;
	/// any other type, or a lookup that returns null, ends in the fallback font.
	/// </summary>
	internal FontDescriptor2 MeasureText(FontRequest A, bool B, DocumentPartKind? C) {
		FontDescriptor2 result = GetFontDescriptor()?.ResolveFont(A, B, C, this);

		if (result != null)
			return result;

		PdfNameValue d;

		switch (GetFontType()) {
			// A resolved base font name that maps to a standard font uses the built-in standard
			// font. Any other name goes through FontResolver with request A.
			case PdfObjectType2.Type1:
				// Either a standard Type1 font or a custom font.
				d = GetBaseFont();
				PdfNameValue b = d.Resolve();
				FontName c = b.GetStandardFontName();

				if (c != default(FontName))
					result = FontDefaults.GetStandardFont(EnumMapper.ToInvCode(c).ToString());
				else
					result = FontResolver.Resolve(b.ToString(), A, null, null, null, null);
				break;
			case PdfObjectType2.TrueType:
				d = GetBaseFont();
				d = d.Resolve();
				result = FontResolver.Resolve(d.ToString(), A, null, null, null, null);
				break;
			case PdfObjectType2.Type0:
				// The name comes from GetEncoding2 on the ToUnicodeCMap cast, so a Type0 font must
				// be that type.
				d = ((ToUnicodeCMap)this).GetEncoding2().GetFontName();
				d = d.Resolve();
				result = FontResolver.Resolve(d.ToString(), A, null, null, null, null);
				break;
		}

		return result ?? FontDefaults.GetFallbackFont();
	}

	private protected sealed override ViewNodeBase CloneCore(PdfDocument A) {
		return WithSource(A);
	}

	/// <summary>
	/// Returns a new wrapper only when MoveTo reports that the dictionary moved into A; otherwise
	/// it returns this same instance. The descriptor source is reset in both cases.
	/// </summary>
	internal FontBase WithSource(PdfDocument A) {
		DescriptorSource?.ResetState();

		if (ViewNodeBase.MoveTo(__PdfDictionary, A, true, out DataNode2 a))
			return FromDictionary((PdfDictionary)a);

		return this;
	}

	/// <summary>
	/// Wraps whatever dictionary A.Attach returns, through FromDictionary.
	/// </summary>
	internal FontBase WithDocumentSource(AttachMode A) {
		DescriptorSource?.ResetState();
		return FromDictionary((PdfDictionary)A.Attach(__PdfDictionary));
	}

	/// <summary>
	/// Fallback chain. With custom widths it uses GetEncoding2's average width. Otherwise it uses
	/// the descriptor's average, max, missing width, x-height and bounding-box width, takes the
	/// first nonzero one and scales it by 0.25. Zero from every source becomes 250, and every
	/// result is then scaled by 0.75. Example: average 0 and max 1000 give 1000 × 0.25 = 250, then
	/// 187.5. No descriptor gives 250 × 0.75 = 187.5. A custom average of 500 gives 375.
	/// </summary>
	private double ComputeWidth() {
		double result = 0;

		if (UsesCustomWidths()) {
			result = ((ToUnicodeCMap)this).GetEncoding2().GetAverageWidth();
		} else {
			DocumentContext A = GetFontDescriptor();

			if (A != null) {
				result = A.GetAverageWidth();

				if (result == 0)
					result = A.GetMaxWidth();

				if (result == 0) {
					result = A.GetMissingWidth().GetValueOrDefault();

					if (result == 0)
						result = A.GetXHeight();

					if (result == 0)
						result = A.BoundingBox?.GetWidth() ?? 0;
				}

				// Only descriptor-derived widths get this factor; the custom-width branch skips
				// it.
				result *= 0.25;
			}
		}

		// Also reached when the descriptor is null or every source yields 0.
		if (result == 0)
			result = 250;

		result *= 0.75;

		return result;
	}

	/// <summary>
	/// First tries the descriptor's own PANOSE value. Next, when a descriptor exists and
	/// GetEncoding returns FontTables, it tries a non-default PANOSE from the OS/2 table. Otherwise
	/// it starts from defaults (Text, Normal serif, Book weight, Proportional) and adjusts them by
	/// descriptor flags, weight and stretch.
	/// </summary>
	internal virtual PanoseClassification CreatePanose() {
		DocumentContext A = GetFontDescriptor();

		if (A != null) {
			PanoseValue? panose = A.GetPanose();
			if (panose.HasValue)
				return PanoseClassification.FromValue(panose.Value);
		}

		if (A != null) {
			FontTables tables = GetEncoding() as FontTables;
			if (tables != null) {
				PanoseValue value = tables.GetOs2Table().GetPanose();
				if (!value.Equals(default(PanoseValue)))
					return PanoseClassification.FromValue(value);
			}
		}

		PanoseClassification.PanoseFamilyKind familyKind = PanoseClassification.PanoseFamilyKind.Text;
		PanoseClassification.PanoseGeneralSerifStyle serifStyle = PanoseClassification.PanoseGeneralSerifStyle.Normal;
		PanoseClassification.PanoseAltSerifStyle altSerifStyle = PanoseClassification.PanoseAltSerifStyle.NoFit;
		PanoseClassification.PanoseGeneralWeight weight = PanoseClassification.PanoseGeneralWeight.Book;
		PanoseClassification.PanoseGeneralWidth width = PanoseClassification.PanoseGeneralWidth.Normal;
		PanoseClassification.PanoseGeneralProportion proportion = PanoseClassification.PanoseGeneralProportion.Modern;
		PanoseClassification.PanoseSpacing spacing = PanoseClassification.PanoseSpacing.Proportional;

		if (A != null) {
			// Compute defaults based on font flags and characteristics.
			FontDescriptorFlags B = A.GetFlags();
			// Script takes precedence over Symbolic for the family kind.
			if (B.HasFlag(FontDescriptorFlags.Script)) {
				familyKind = PanoseClassification.PanoseFamilyKind.HandWritten;
			} else if (B.HasFlag(FontDescriptorFlags.Symbolic)) {
				familyKind = PanoseClassification.PanoseFamilyKind.Symbol;
			}

			if (B.HasFlag(FontDescriptorFlags.Serif)) {
				serifStyle = PanoseClassification.PanoseGeneralSerifStyle.NoFit;
				altSerifStyle = PanoseClassification.PanoseAltSerifStyle.Cove;
			}

			// Buckets are 100 wide, centred on each hundred. For example, 400 falls in 351–450 and
			// maps to Book, 700 maps to Bold, and anything above 950 is ExtraBlack.
			FontStretch? weight2 = A.GetFontWeight();
			if (weight2.HasValue) {
				int value = (int)weight2.Value;

				if (value <= 150)
					weight = PanoseClassification.PanoseGeneralWeight.VeryLight;
				else if (value <= 250)
					weight = PanoseClassification.PanoseGeneralWeight.Light;
				else if (value <= 350)
					weight = PanoseClassification.PanoseGeneralWeight.Thin;
				else if (value <= 450)
					weight = PanoseClassification.PanoseGeneralWeight.Book;
				else if (value <= 550)
					weight = PanoseClassification.PanoseGeneralWeight.Medium;
				else if (value <= 650)
					weight = PanoseClassification.PanoseGeneralWeight.Demi;
				else if (value <= 750)
					weight = PanoseClassification.PanoseGeneralWeight.Bold;
				else if (value <= 850)
					weight = PanoseClassification.PanoseGeneralWeight.Heavy;
				else if (value <= 950)
					weight = PanoseClassification.PanoseGeneralWeight.Black;
				else
					weight = PanoseClassification.PanoseGeneralWeight.ExtraBlack;
			}

			// Fixed pitch sets width and proportion to NoFit and spacing to Monospaced. A stretch
			// value below can still overwrite width.
			if (B.HasFlag(FontDescriptorFlags.FixedPitch)) {
				width = PanoseClassification.PanoseGeneralWidth.NoFit;
				proportion = PanoseClassification.PanoseGeneralProportion.NoFit;
				spacing = PanoseClassification.PanoseSpacing.Monospaced;
			}

			FontStyle? fontStretch = A.GetFontStretch();
			if (fontStretch.HasValue) {
				// SemiCondensed is grouped with Condensed and SemiExpanded with Expanded. Any
				// unlisted value becomes NoFit.
				switch (fontStretch.Value) {
					case FontStyle.UltraCondensed:
						width = PanoseClassification.PanoseGeneralWidth.SuperCondensed;
						break;
					case FontStyle.ExtraCondensed:
						width = PanoseClassification.PanoseGeneralWidth.VeryCondensed;
						break;
					case FontStyle.Condensed:
					case FontStyle.SemiCondensed:
						width = PanoseClassification.PanoseGeneralWidth.Condensed;
						break;
					case FontStyle.Normal:
						width = PanoseClassification.PanoseGeneralWidth.Normal;
						break;
					case FontStyle.SemiExpanded:
					case FontStyle.Expanded:
						width = PanoseClassification.PanoseGeneralWidth.Extended;
						break;
					case FontStyle.ExtraExpanded:
						width = PanoseClassification.PanoseGeneralWidth.VeryExtended;
						break;
					case FontStyle.UltraExpanded:
						width = PanoseClassification.PanoseGeneralWidth.SuperExtended;
						break;
					default:
						width = PanoseClassification.PanoseGeneralWidth.NoFit;
						break;
				}
			}
		}

		PanoseClassification result = new PanoseClassification((sbyte)0);

		result.SetFamilyKind(familyKind);
		result.SetSerifStyle(serifStyle);
		result.SetAltSerifStyle(altSerifStyle);
		result.SetWeight(weight);
		result.SetWidth(width);
		result.SetProportion(proportion);
		result.SetSpacing(spacing);

		return result;
	}

}

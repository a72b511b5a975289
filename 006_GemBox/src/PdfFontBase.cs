/*
 * Wraps a PDF font dictionary, bufb, and links the dictionary back to this wrapper. Each entry is
 * read and written through key descriptors with GetInheritableValue and SetInheritableValue.
 * Derived values such as the default width, encoding, font file, font program and the map built
 * from the FontMatrixKey entry are computed on first use and held in CachedResult fields, where
 * bmfx reports whether a value is already cached. RefreshWidths keeps the default-width and widths
 * entries in step with the cached encoding.
 */
using System.Diagnostics;

internal abstract partial class PdfFontBase : CidSystemInfoBase {
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private CachedResult<double> defaultWidthCache;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private CachedResult<double> widthCache;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private double baseWidth;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private CachedResult<EncodingInfo> encodingCache;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private CachedResult<GlyphLookup> fontFileCache;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private CachedResult<WordList> toUnicodeMapCache;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private CachedResult<StreamSourceBase> fontProgramCache;

	internal abstract override AccessFlags ReadSubtypeCore();

	internal abstract override void WriteSubtypeCore(AccessFlags value);

	protected abstract StreamSourceBase CreateFontProgram();

	private protected PdfFontBase(PdfDictionary dictionary) {
		// Stores the dictionary and points its cyty back at this wrapper, so the two refer to each
		// other.
		bufb = dictionary;
		bufb.cyty = this;
	}

	internal PdfFontBase(CidSystemInfo cidSystemInfo, FontDescriptor5 fontDescriptor, EncodingInfo encoding) : this(PdfDictionary.CreateIndirect(0)) {
		// Seeds the encoding cache from the argument, so GetEncoding returns this value without
		// calling bugi.
		encodingCache = (CachedResult<EncodingInfo>)encoding;

		// SetDefaultName is virtual and is called from a constructor, so a subclass override runs
		// before the rest of this constructor.
		SetDefaultName();
		SetDescriptor(fontDescriptor.ccei());
		SetCidSystemInfo(cidSystemInfo);
		SetFontDescriptor(fontDescriptor);
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly AccessFlags[] cidFontSubtypes = new AccessFlags[] { AccessFlags.CIDFontType0, AccessFlags.CIDFontType2 };

	/// <summary>
	/// Each descriptor pairs a key name from the resource strings with the expected object kind, a
	/// numeric code, a PDF version and whether the key is required.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfKeyDescriptor CidSystemInfoKey = new PdfKeyDescriptor(
		ResourceStrings.GetString(-1864711948),
		PdfObjectType2.Dictionary,
		277,
		PdfVersion.PDF_1_0,
		PdfRequirement.Required,
		default(PdfRequirement?)
	);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfKeyDescriptor DefaultWidthKey = new PdfKeyDescriptor(
		ResourceStrings.GetString(-1864710624),
		PdfObjectType2.Number,
		277,
		PdfVersion.PDF_1_0,
		PdfRequirement.Optional,
		default(PdfRequirement?)
	);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfKeyDescriptor WidthsKey = new PdfKeyDescriptor(
		ResourceStrings.GetString(-1865222540),
		PdfObjectType2.Array,
		278,
		PdfVersion.PDF_1_0,
		PdfRequirement.Optional,
		default(PdfRequirement?)
	);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfKeyDescriptor VerticalDefaultKey = new PdfKeyDescriptor(
		ResourceStrings.GetString(-1864710633),
		PdfObjectType2.Array,
		278,
		PdfVersion.PDF_1_0,
		PdfRequirement.Optional,
		default(PdfRequirement?)
	);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfKeyDescriptor VerticalWidthsKey = new PdfKeyDescriptor(
		ResourceStrings.GetString(-1864710627),
		PdfObjectType2.Array,
		278,
		PdfVersion.PDF_1_0,
		PdfRequirement.Optional,
		default(PdfRequirement?)
	);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfKeyDescriptor FontMatrixKey = new PdfKeyDescriptor(
		ResourceStrings.GetString(-1864710652),
		PdfObjectType2.NameOrStream,
		278,
		PdfVersion.PDF_1_0,
		PdfRequirement.Optional,
		default(PdfRequirement?)
	);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly RequirementWrapper NumberRequirement = new RequirementWrapper(
		PdfObjectType2.Number,
		279,
		PdfRequirement.Required,
		default(PdfRequirement?)
	);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly RequirementWrapper NumberOrArrayRequirement = new RequirementWrapper(
		PdfObjectType2.NumberOrArray,
		279,
		PdfRequirement.Required,
		default(PdfRequirement?)
	);

	internal sealed override DataSource2 Source => bufb;

	internal sealed override PdfDictionary GetRawObject() {
		return bufb;
	}

	internal override void SetDefaultName() {
		SetSubtype(AccessFlags.Font);
	}

	internal sealed override AccessFlags GetSubtype() {
		return AnnotationExtensions.GetFlagValue(this, true, AccessFlags.Font);
	}

	internal sealed override void SetSubtype(AccessFlags value) {
		AnnotationExtensions.SetFlagValue(this, value, true, AccessFlags.Font);
	}

	internal void SetDescriptor(FontFamilyQuery query) {
		bufb.SetInheritableValue(FontObject.arim, query.auax());
	}

	private void SetCidSystemInfo(CidSystemInfo cidSystemInfo) {
		bufb.SetInheritableValue(CidSystemInfoKey, cidSystemInfo != null ? cidSystemInfo.GetSourceStore().cpuf(false) : null);
	}

	private void SetFontDescriptor(FontDescriptor5 fontDescriptor) {
		bufb.SetInheritableValue(MatcherBase.bjpm, fontDescriptor != null ? fontDescriptor.GetDictionary() : null);
	}

	internal StreamSourceBase GetFontProgram() {
		CachedResult<StreamSourceBase> lazyLocal;

		// First use calls CreateFontProgram and caches its result; later calls return the cached
		// result without calling it again.
		if (!this.fontProgramCache.bmfx())
			lazyLocal = this.fontProgramCache = (CachedResult<StreamSourceBase>)CreateFontProgram();
		else
			lazyLocal = this.fontProgramCache;

		return (StreamSourceBase)lazyLocal;
	}

	private double ReadDefaultWidth() {
		// Falls back to 1000 when the entry is absent.
		return ((NumericObject)GetRawObject().GetInheritableValue(DefaultWidthKey))?.GetValue() ?? 1000d;
	}

	private void WriteDefaultWidth(double value) {
		// A value of 1000 is stored as null, so the default is left implicit. Writing 1000 and
		// then reading gives 1000 again through the fallback in ReadDefaultWidth.
		bufb.SetInheritableValue(DefaultWidthKey, value != 1000d ? NumericObject.Create(value) : null);
	}

	private void SetWidthsArray(PdfArray widths) {
		bufb.SetInheritableValue(WidthsKey, widths?.cpuf(false));
	}

	internal Operand GetFontMatrix() {
		return bufb.GetInheritableValue(FontMatrixKey);
	}

	internal void SetFontMatrix(Operand value) {
		bufb.SetInheritableValue(FontMatrixKey, value);
	}

	private double GetDefaultWidth() {
		CachedResult<double> lazyLocal;

		if (!this.defaultWidthCache.bmfx())
			lazyLocal = this.defaultWidthCache = (CachedResult<double>)ReadDefaultWidth();
		else
			lazyLocal = this.defaultWidthCache;

		return (double)lazyLocal;
	}

	internal EncodingInfo GetEncoding() {
		CachedResult<EncodingInfo> lazyLocal;

		if (!this.encodingCache.bmfx())
			lazyLocal = this.encodingCache = (CachedResult<EncodingInfo>)bugi();
		else
			lazyLocal = this.encodingCache;

		return (EncodingInfo)lazyLocal;
	}

	private double GetBaseWidth() {
		// GetWidth checks the same widthCache flag, so both accessors rely on bugk, and it is
		// skipped once that flag reports a cached value.
		if (!this.widthCache.bmfx())
			bugk();

		return this.baseWidth;
	}

	internal double GetWidth() {
		if (!this.widthCache.bmfx())
			bugk();

		return (double)this.widthCache;
	}

	internal GlyphLookup GetFontFile() {
		CachedResult<GlyphLookup> lazyLocal;

		if (!this.fontFileCache.bmfx())
			lazyLocal = this.fontFileCache = (CachedResult<GlyphLookup>)bugl();
		else
			lazyLocal = this.fontFileCache;

		return (GlyphLookup)lazyLocal;
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal WordList ToUnicodeMap {
		get {
			CachedResult<WordList> lazyLocal;

			if (!this.toUnicodeMapCache.bmfx())
				lazyLocal = this.toUnicodeMapCache = (CachedResult<WordList>)WordList.FromObject(GetFontMatrix());
			else
				lazyLocal = this.toUnicodeMapCache;

			return (WordList)lazyLocal;
		}
	}

	internal bool HasIdentityMatrix() {
		Operand matrix = GetFontMatrix();

		// True when the entry is absent or equals WordList.caoc.
		return matrix == null || WordList.caoc.Equals(matrix);
	}

	private protected bool IsEmbedded() {
		// When bufk().auay() is false, the answer comes from bufo(), and a null result from bufo()
		// counts as not embedded.
		if (!bufk().auay())
			return bufo()?.IsEmbedded() ?? false;

		return true;
	}

	internal ushort GetUnicodeAt(int index) {
		WordList map = ToUnicodeMap;

		// Returns 0 when there is no map; the index itself is not checked here.
		if (map == null)
			return 0;

		return map[index];
	}

	internal void RefreshWidths() {
		// Reads encodingCache directly and does not trigger the lazy load that GetEncoding
		// performs.
		double? defaultWidth = this.encodingCache.bmfy().adyb();

		// When the encoding supplies a default width, for example 500, that width is cached and
		// written and the widths array is removed. A supplied value of 1000 is cached but leaves
		// the entry absent, because WriteDefaultWidth stores null for 1000.
		if (defaultWidth.HasValue) {
			this.defaultWidthCache = (CachedResult<double>)defaultWidth.GetValueOrDefault();
			WriteDefaultWidth(this.defaultWidthCache.bmfy());
			SetWidthsArray(null);
			return;
		}

		// Otherwise the default-width cache is reset so the next read goes back to the dictionary
		// and gets 1000, and the widths array comes from the encoding's adyc.
		this.defaultWidthCache = default(CachedResult<double>);
		WriteDefaultWidth(1000d);
		SetWidthsArray(this.encodingCache.bmfy().adyc());
	}
}

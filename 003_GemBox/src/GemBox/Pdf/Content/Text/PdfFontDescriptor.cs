/*
 * Wraps a PDF font descriptor dictionary as a typed object: each property reads or writes one
 * dictionary entry, and ToFace turns the descriptor into a font face. A static constructor
 * registers a factory that builds this wrapper from a dictionary, and the private constructor
 * links the dictionary back to its wrapper. Several numeric properties treat zero and a missing
 * entry as the same value, while the nullable ones keep "missing" distinct. ToFace tries a
 * standard font face first, then an embedded font program, then resolution by name and style. The
 * explicit IFontDescriptor members fill in defaults for missing weight, stretch, ascent and
 * descent.
 */
using System;
using GemBox.Drawing;
using GemBox.Drawing.Text;
using GemBox.Drawing.Text.Fonts;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Text;

namespace GemBox.Pdf.Content.Text
{
	internal sealed class PdfFontDescriptor : PdfObject, IFontDescriptor
	{
		/// <summary>
		/// Each entry info gives a key, its PDF value type, a version and whether the entry is
		/// required; every accessor below reads and writes through one of these.
		/// </summary>
		private static readonly PdfDictionaryEntryInfo FontNameEntryInfo = new PdfDictionaryEntryInfo("FontName", Objects.PdfValueTypes.Name, 289, PdfVersion.PDF_1_0, PdfValueOptions.Required);
		private static readonly PdfDictionaryEntryInfo FontFamilyEntryInfo = new PdfDictionaryEntryInfo("FontFamily", Objects.PdfValueTypes.String, 289, PdfVersion.PDF_1_0, PdfValueOptions.Optional);
		private static readonly PdfDictionaryEntryInfo FontStretchEntryInfo = new PdfDictionaryEntryInfo("FontStretch", Objects.PdfValueTypes.Name, 290, PdfVersion.PDF_1_0, PdfValueOptions.Optional);
		private static readonly PdfDictionaryEntryInfo FontWeightEntryInfo = new PdfDictionaryEntryInfo("FontWeight", PdfValueTypes.Number, 290, PdfVersion.PDF_1_0, PdfValueOptions.Optional);
		private static readonly PdfDictionaryEntryInfo FlagsEntryInfo = new PdfDictionaryEntryInfo("Flags", PdfValueTypes.Number, 290, PdfVersion.PDF_1_0, PdfValueOptions.Required);
		private static readonly PdfDictionaryEntryInfo FontBBoxEntryInfo = new PdfDictionaryEntryInfo("FontBBox", PdfValueTypes.Array, 290, PdfVersion.PDF_1_0, PdfValueOptions.Optional);
		private static readonly PdfDictionaryEntryInfo ItalicAngleEntryInfo = new PdfDictionaryEntryInfo("ItalicAngle", PdfValueTypes.Number, 290, PdfVersion.PDF_1_0, PdfValueOptions.Required);
		private static readonly PdfDictionaryEntryInfo AscentEntryInfo = new PdfDictionaryEntryInfo("Ascent", PdfValueTypes.Number, 290, PdfVersion.PDF_1_0, PdfValueOptions.Optional);
		private static readonly PdfDictionaryEntryInfo DescentEntryInfo = new PdfDictionaryEntryInfo("Descent", PdfValueTypes.Number, 290, PdfVersion.PDF_1_0, PdfValueOptions.Optional);
		private static readonly PdfDictionaryEntryInfo LeadingEntryInfo = new PdfDictionaryEntryInfo("Leading", PdfValueTypes.Number, 290, PdfVersion.PDF_1_0, PdfValueOptions.Optional);
		private static readonly PdfDictionaryEntryInfo CapHeightEntryInfo = new PdfDictionaryEntryInfo("CapHeight", PdfValueTypes.Number, 290, PdfVersion.PDF_1_0, PdfValueOptions.Optional);
		private static readonly PdfDictionaryEntryInfo XHeightEntryInfo = new PdfDictionaryEntryInfo("XHeight", PdfValueTypes.Number, 290, PdfVersion.PDF_1_0, PdfValueOptions.Optional);
		private static readonly PdfDictionaryEntryInfo StemVEntryInfo = new PdfDictionaryEntryInfo("StemV", PdfValueTypes.Number, 290, PdfVersion.PDF_1_0, PdfValueOptions.Optional);
		private static readonly PdfDictionaryEntryInfo StemHEntryInfo = new PdfDictionaryEntryInfo("StemH", PdfValueTypes.Number, 290, PdfVersion.PDF_1_0, PdfValueOptions.Optional);
		private static readonly PdfDictionaryEntryInfo AvgWidthEntryInfo = new PdfDictionaryEntryInfo("AvgWidth", PdfValueTypes.Number, 291, PdfVersion.PDF_1_0, PdfValueOptions.Optional);
		private static readonly PdfDictionaryEntryInfo MaxWidthEntryInfo = new PdfDictionaryEntryInfo("MaxWidth", PdfValueTypes.Number, 291, PdfVersion.PDF_1_0, PdfValueOptions.Optional);
		private static readonly PdfDictionaryEntryInfo MissingWidthEntryInfo = new PdfDictionaryEntryInfo("MissingWidth", PdfValueTypes.Number, 291, PdfVersion.PDF_1_0, PdfValueOptions.Optional);
		private static readonly PdfDictionaryEntryInfo FontFileEntryInfo = new PdfDictionaryEntryInfo("FontFile", PdfValueTypes.Stream, 291, PdfVersion.PDF_1_0, PdfValueOptions.Optional);
		private static readonly PdfDictionaryEntryInfo FontFile2EntryInfo = new PdfDictionaryEntryInfo("FontFile2", PdfValueTypes.Stream, 291, PdfVersion.PDF_1_0, PdfValueOptions.Optional);
		private static readonly PdfDictionaryEntryInfo FontFile3EntryInfo = new PdfDictionaryEntryInfo("FontFile3", PdfValueTypes.Stream, 291, PdfVersion.PDF_1_0, PdfValueOptions.Optional);
		private static readonly PdfDictionaryEntryInfo CharSetEntryInfo = new PdfDictionaryEntryInfo("CharSet", PdfValueTypes.String, 291, PdfVersion.PDF_1_0, PdfValueOptions.Optional);

		static PdfFontDescriptor()
		{
			// Because this runs in the static constructor, the factory is registered once, the
			// first time this type is used.
			PdfBasicCollection.RegisterAttachedObjectFactory(PdfObjectFactory.FromDictionary(dictionary => new PdfFontDescriptor(dictionary)));
		}

		/// <summary>
		/// This dictionary is the only storage: no property caches a value, so a change made
		/// through the dictionary shows up in the getters at once.
		/// </summary>
		private readonly PdfDictionary dictionary;

		internal sealed override PdfBasicCollection Source => dictionary;

		internal sealed override PdfDictionary Dictionary => dictionary;

		/// <summary>
		/// Initialize writes only the Type entry. The required FontName, Flags and ItalicAngle
		/// entries are left unset, and the Flags and ItalicAngle getters read Value with no null
		/// check, so the caller must set them before reading.
		/// </summary>
		internal static PdfFontDescriptor Create()
		{
			var result = new PdfFontDescriptor(PdfDictionary.Create());
			result.Initialize();
			return result;
		}

		internal static PdfFontDescriptor Create(PdfFontDescriptor source)
		{
			// Initialize is not called for a copy; the Type entry comes from the cloned source
			// dictionary.
			var dictionary = source.Dictionary.Clone(fromParent: true);

			// The clone is registered as an indirect object before it is wrapped.
			PdfIndirectObject.Create(dictionary);

			return new PdfFontDescriptor(dictionary);
		}

		private PdfFontDescriptor(PdfDictionary dictionary)
		{
			this.dictionary = dictionary;
			// Attaching the wrapper to its dictionary lets code that holds only the dictionary
			// reach this same object.
			this.dictionary.AttachedObject = this;
		}

		internal override void Initialize()
		{
			Type = PdfObjectType.FontDescriptor;
		}

		internal sealed override PdfObjectType Type
		{
			// Type is required, and PdfObjectType.FontDescriptor is passed as its default.
			get => this.GetTypeValue(required: true, PdfObjectType.FontDescriptor);
			set => this.SetTypeValue(value, required: true, PdfObjectType.FontDescriptor);
		}

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		internal PdfFontName FontName
		{
			get => new PdfFontName(dictionary.GetValue<PdfName>(FontNameEntryInfo));
			// ValueOrNull lets a font name with no value clear the entry instead of storing
			// something.
			set => dictionary[FontNameEntryInfo] = value.ValueOrNull;
		}

		public string FontFamily
		{
			// The family string uses byte encoding in both directions, and a null value removes
			// the entry.
			get => dictionary.GetValue<PdfString>(FontFamilyEntryInfo)?.ToString(PdfEncoding.Byte);
			internal set => dictionary[FontFamilyEntryInfo] = value != null ? PdfString.Create(value, PdfEncoding.Byte, PdfStringForm.Literal) : null;
		}

		public PdfFontStretch? FontStretch
		{
			// The stretch is stored as a PDF name, and PdfEnum maps between that name and the enum
			// member.
			get => PdfEnum.GetEnum<PdfFontStretch>(dictionary.GetValue<PdfName>(FontStretchEntryInfo));
			internal set => dictionary[FontStretchEntryInfo] = value.HasValue ? PdfEnum.GetName(value.Value) : null;
		}

		public PdfFontWeight? FontWeight
		{
			// The weight is stored as a plain integer and cast to the enum. The nullable cast
			// keeps a missing entry as null.
			get => (PdfFontWeight?) dictionary.GetValue<PdfInteger>(FontWeightEntryInfo)?.Value;
			internal set => dictionary[FontWeightEntryInfo] = PdfInteger.Create((int?) value);
		}

		public PdfFontDescriptorFlags Flags
		{
			// Flags is a bit field. The raw integer is cast straight to the flags enum, so bits
			// that have no named member are kept.
			get => (PdfFontDescriptorFlags) dictionary.GetValue<PdfInteger>(FlagsEntryInfo).Value;
			internal set => dictionary[FlagsEntryInfo] = PdfInteger.Create((int) value);
		}

		public PdfRectangle FontBBox
		{
			// The bounding box array gets a PdfRectangle attached to it, so repeated reads can
			// share one wrapper.
			get => dictionary.GetValue<PdfArray>(FontBBoxEntryInfo)?.GetOrCreateAttachedObject<PdfRectangle>();
			internal set => dictionary[FontBBoxEntryInfo] = value?.Source.AsSettable();
		}

		public double ItalicAngle
		{
			get => dictionary.GetValue<PdfNumber>(ItalicAngleEntryInfo).Value;
			internal set => dictionary[ItalicAngleEntryInfo] = PdfNumber.Create(value);
		}

		public double? Ascent
		{
			// Unlike Leading, Ascent stays nullable, so callers can tell a missing entry apart
			// from a zero value.
			get => dictionary.GetValue<PdfNumber>(AscentEntryInfo)?.Value;
			internal set => dictionary[AscentEntryInfo] = PdfNumber.Create(value);
		}

		public double? Descent
		{
			get => dictionary.GetValue<PdfNumber>(DescentEntryInfo)?.Value;
			internal set => dictionary[DescentEntryInfo] = PdfNumber.Create(value);
		}

		public double Leading
		{
			// Leading treats zero and "absent" as the same value. Reading a missing entry gives 0,
			// and setting 0 removes the entry, so 0 is never written. For example, setting 5
			// stores 5; setting 0 afterwards deletes the key, and the getter returns 0 again.
			// XHeight, StemH, AvgWidth, MaxWidth and MissingWidth follow the same rule.
			get => dictionary.GetValue<PdfNumber>(LeadingEntryInfo)?.Value ?? 0;
			internal set => dictionary[LeadingEntryInfo] = value != 0 ? PdfNumber.Create(value) : null;
		}

		public double? CapHeight
		{
			get => dictionary.GetValue<PdfNumber>(CapHeightEntryInfo)?.Value;
			internal set => dictionary[CapHeightEntryInfo] = PdfNumber.Create(value);
		}

		public double XHeight
		{
			get => dictionary.GetValue<PdfNumber>(XHeightEntryInfo)?.Value ?? 0;
			internal set => dictionary[XHeightEntryInfo] = value != 0 ? PdfNumber.Create(value) : null;
		}

		public double? StemV
		{
			get => dictionary.GetValue<PdfNumber>(StemVEntryInfo)?.Value;
			internal set => dictionary[StemVEntryInfo] = PdfNumber.Create(value);
		}

		public double StemH
		{
			get => dictionary.GetValue<PdfNumber>(StemHEntryInfo)?.Value ?? 0;
			internal set => dictionary[StemHEntryInfo] = value != 0 ? PdfNumber.Create(value) : null;
		}

		public double AvgWidth
		{
			get => dictionary.GetValue<PdfNumber>(AvgWidthEntryInfo)?.Value ?? 0;
			internal set => dictionary[AvgWidthEntryInfo] = value != 0 ? PdfNumber.Create(value) : null;
		}

		public double MaxWidth
		{
			get => dictionary.GetValue<PdfNumber>(MaxWidthEntryInfo)?.Value ?? 0;
			internal set => dictionary[MaxWidthEntryInfo] = value != 0 ? PdfNumber.Create(value) : null;
		}

		public double MissingWidth
		{
			get => dictionary.GetValue<PdfNumber>(MissingWidthEntryInfo)?.Value ?? 0;
			internal set => dictionary[MissingWidthEntryInfo] = value != 0 ? PdfNumber.Create(value) : null;
		}

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		internal PdfEmbeddedFontProgram FontFile
		{
			// The entry is cast to a stream. The font program wrapper is attached to that stream's
			// dictionary, and the setter stores the stream that owns the wrapper's dictionary.
			get => ((PdfStream) dictionary[FontFileEntryInfo])?.Dictionary.GetOrCreateAttachedObject<PdfEmbeddedFontProgram>();
			set => dictionary[FontFileEntryInfo] = value?.Dictionary.ParentStream;
		}

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		internal PdfEmbeddedFontProgram FontFile2
		{
			get => ((PdfStream) dictionary[FontFile2EntryInfo])?.Dictionary.GetOrCreateAttachedObject<PdfEmbeddedFontProgram>();
			set => dictionary[FontFile2EntryInfo] = value?.Dictionary.ParentStream;
		}

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		internal PdfEmbeddedFontProgram FontFile3
		{
			get => ((PdfStream) dictionary[FontFile3EntryInfo])?.Dictionary.GetOrCreateAttachedObject<PdfEmbeddedFontProgram>();
			set => dictionary[FontFile3EntryInfo] = value?.Dictionary.ParentStream;
		}

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		internal string CharSet
		{
			get => dictionary.GetValue<PdfString>(CharSetEntryInfo)?.ToString(PdfEncoding.Byte);
			set => dictionary[CharSetEntryInfo] = value != null ? PdfString.Create(value, PdfEncoding.Byte, PdfStringForm.Literal) : null;
		}

		internal PdfFontFace ToFace(StyleSimulations styleSimulations, bool fromEmbeddedFontProgram)
		{
			// The name is matched only after the subset prefix is stripped.
			var fontName = FontName.WithoutSubsetPrefix;
			var standardFontName = fontName.Standard;

			// A standard font face is used only when the name is a known standard font and none of
			// the three font file keys is present. Any embedded program, of any kind, skips this
			// path.
			if (standardFontName != PdfStandardFontName.Unknown && !dictionary.ContainsKey(FontFileEntryInfo.Key) && !dictionary.ContainsKey(FontFile2EntryInfo.Key) && !dictionary.ContainsKey(FontFile3EntryInfo.Key))
				return PdfFonts.GetStandardFontFace(PdfEnum.GetName(standardFontName).ToString());

			if (fromEmbeddedFontProgram)
			{
				// FontFile2 wins when present. FontFile3 is used only when its subtype is
				// OpenType. FontFile is never used on this path.
				var fontFileDictionary = FontFile2 ?? (FontFile3 is { Subtype: PdfObjectType.OpenType } ? FontFile3 : null);
				if (fontFileDictionary != null)
				{
					// The packed font file is indexed by the style simulations. A null typeface
					// falls through to name-based resolution below.
					var canonicalTypeface = fontFileDictionary.PackUri.File[styleSimulations];
					if (canonicalTypeface != null)
						return new PdfFontFace(canonicalTypeface.FontFamily == null ? PdfFontFaceResolver.Resolve(fontName.ToString(), styleSimulations, FontFamily, Flags.Is(PdfFontDescriptorFlags.Italic) ? PdfFontStyle.Italic : null, FontWeight, FontStretch).Family : PdfFontFamily.FromCanonical(canonicalTypeface.FontFamily), canonicalTypeface.Axes, canonicalTypeface);
				}
			}

			// This is the fallback for every case the branches above do not return from. The
			// Italic flag becomes an italic style; otherwise the style is left null.
			return PdfFontFaceResolver.Resolve(fontName.ToString(), styleSimulations, FontFamily, Flags.Is(PdfFontDescriptorFlags.Italic) ? PdfFontStyle.Italic : null, FontWeight, FontStretch);
		}

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		bool IFontDescriptor.IsSymbolic => Flags.IsSymbolic();

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		string IFontDescriptor.PostScriptName => FontName.ValueWithoutSubsetPrefix.ToString();

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		string IFontDescriptor.FontFamilyName => FontFamily;

		/// <summary>
		/// A missing weight falls back to Normal before it is cast to its integer value.
		/// </summary>
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		int IFontDescriptor.Weight => (int) (FontWeight ?? PdfFontWeight.Normal);

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		int IFontDescriptor.Stretch => (int) (FontStretch ?? PdfFontStretch.Normal);

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		bool IFontDescriptor.Italic => Flags.Is(PdfFontDescriptorFlags.Italic);

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		double IFontDescriptor.Ascent => (Ascent ?? 800) / 1000;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		double IFontDescriptor.Descent => Math.Abs(Descent ?? 200) / 1000;
	}
}

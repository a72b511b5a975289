internal sealed partial class FontDescriptor5 : CidSystemInfoBase, ISettingsSource {
	/// <summary>
	/// Each key descriptor pairs a dictionary key name with the PDF object type expected under it
	/// and whether the key is required. The setters below write through SetInheritableValue with
	/// these descriptors, while presence checks use GetName() with ContainsKey. The attribute hides
	/// each field from debugger variable windows.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	static readonly PdfKeyDescriptor descriptorTypeKey;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	static readonly PdfKeyDescriptor fontNameKey;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	static readonly PdfKeyDescriptor stretchKey;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	static readonly PdfKeyDescriptor weightKey;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	static readonly PdfKeyDescriptor flagsKey;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	static readonly PdfKeyDescriptor fontBoundingBoxKey;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	static readonly PdfKeyDescriptor italicAngleKey;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	static readonly PdfKeyDescriptor ascentKey;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	static readonly PdfKeyDescriptor descentKey;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	static readonly PdfKeyDescriptor leadingKey;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	static readonly PdfKeyDescriptor capHeightKey;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	static readonly PdfKeyDescriptor xHeightKey;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	static readonly PdfKeyDescriptor stemVKey;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	static readonly PdfKeyDescriptor stemHKey;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	static readonly PdfKeyDescriptor avgWidthKey;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	static readonly PdfKeyDescriptor maxWidthKey;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	static readonly PdfKeyDescriptor missingWidthKey;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	static readonly PdfKeyDescriptor fontFileKey;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	static readonly PdfKeyDescriptor fontFile2Key;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	static readonly PdfKeyDescriptor fontFile3Key;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	static readonly PdfKeyDescriptor charSetKey;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	static readonly PdfKeyDescriptor styleKey;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	static readonly PdfKeyDescriptor cidSetKey;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	static readonly PdfKeyDescriptor panoseKey;
	/// <summary>
	/// Builds every key descriptor once per type. Only the descriptor type, flags and italic angle
	/// keys are marked Required; all others are Optional, and all are tagged PDF_1_0. After the
	/// keys exist, the factory is registered with DataSource2.
	/// </summary>
	static FontDescriptor5() {
		descriptorTypeKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1865264809), PdfObjectType2.Name, 289, PdfVersion.PDF_1_0, PdfRequirement.Required, default(System.Nullable<PdfRequirement>));
		fontNameKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1865146278), PdfObjectType2.String, 289, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(System.Nullable<PdfRequirement>));
		stretchKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864710875), PdfObjectType2.Name, 290, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(System.Nullable<PdfRequirement>));
		weightKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864710893), PdfObjectType2.Number, 290, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(System.Nullable<PdfRequirement>));
		flagsKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864710910), PdfObjectType2.Number, 290, PdfVersion.PDF_1_0, PdfRequirement.Required, default(System.Nullable<PdfRequirement>));
		fontBoundingBoxKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1865264626), PdfObjectType2.Array, 290, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(System.Nullable<PdfRequirement>));
		italicAngleKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1865264250), PdfObjectType2.Number, 290, PdfVersion.PDF_1_0, PdfRequirement.Required, default(System.Nullable<PdfRequirement>));
		ascentKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864710794), PdfObjectType2.Number, 290, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(System.Nullable<PdfRequirement>));
		descentKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864710791), PdfObjectType2.Number, 290, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(System.Nullable<PdfRequirement>));
		leadingKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864710805), PdfObjectType2.Number, 290, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(System.Nullable<PdfRequirement>));
		capHeightKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864710819), PdfObjectType2.Number, 290, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(System.Nullable<PdfRequirement>));
		xHeightKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1865142375), PdfObjectType2.Number, 290, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(System.Nullable<PdfRequirement>));
		stemVKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864710835), PdfObjectType2.Number, 290, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(System.Nullable<PdfRequirement>));
		stemHKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864710735), PdfObjectType2.Number, 290, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(System.Nullable<PdfRequirement>));
		avgWidthKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864710747), PdfObjectType2.Number, 291, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(System.Nullable<PdfRequirement>));
		maxWidthKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864710762), PdfObjectType2.Number, 291, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(System.Nullable<PdfRequirement>));
		missingWidthKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864710777), PdfObjectType2.Number, 291, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(System.Nullable<PdfRequirement>));
		fontFileKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864710668), PdfObjectType2.Stream, 291, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(System.Nullable<PdfRequirement>));
		fontFile2Key = new PdfKeyDescriptor(ResourceStrings.GetString(-1864710683), PdfObjectType2.Stream, 291, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(System.Nullable<PdfRequirement>));
		fontFile3Key = new PdfKeyDescriptor(ResourceStrings.GetString(-1864710699), PdfObjectType2.Stream, 291, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(System.Nullable<PdfRequirement>));
		charSetKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864710715), PdfObjectType2.String, 291, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(System.Nullable<PdfRequirement>));
		styleKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1865144719), PdfObjectType2.Dictionary, 293, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(System.Nullable<PdfRequirement>));
		cidSetKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864711113), PdfObjectType2.Stream, 293, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(System.Nullable<PdfRequirement>));
		panoseKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864711110), PdfObjectType2.String, 293, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(System.Nullable<PdfRequirement>));
		// Registration hands DataSource2 the nested factory's Create method, so dictionaries
		// wrapped through the factory reach the private constructor like those made by Create and
		// CreateCopy.
		DataSource2.RegisterFactory(TypeFactory.CreateFactory<FontDescriptor5>(FontDescriptor5.FontDescriptorFactory.Instance.Create));
	}
	/// <summary>
	/// Stores the dictionary and sets its Owner back to this wrapper, so the dictionary and the
	/// descriptor refer to each other. The constructor is private, so every instance is made by
	/// Create, CreateCopy or the nested factory.
	/// </summary>
	private FontDescriptor5(PdfDictionary source) {
		dictionary = source;
		dictionary.Owner = this;
	}
	internal sealed override DataSource2 Source {
		get {
			return dictionary;
		}
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal sealed override PdfDictionary GetDictionary() {
		return dictionary;
	}
	/// <summary>
	/// The indirect flag picks CreateIndirect(0) over Create(). InitializeType stamps the object
	/// type before any registration. With a null document, the new dictionary is never added to a
	/// document's object table.
	/// </summary>
	internal static FontDescriptor5 Create(PdfDocument2 document, bool indirect) {
		FontDescriptor5 result = new FontDescriptor5(indirect ? PdfDictionary.CreateIndirect(0) : PdfDictionary.Create());
		result.InitializeType();
		if (document != null) {
			document.GetDictionary().AddObject(IndirectObject.Create((Operand)result.dictionary));
		}
		return result;
	}
	/// <summary>
	/// Copies the source dictionary with Copy(true). If the original belongs to a container, the
	/// copy is registered there as a new indirect object. Otherwise an indirect object is still
	/// created for the copy but added nowhere. The returned wrapper owns the copy, not the
	/// original.
	/// </summary>
	internal static FontDescriptor5 CreateCopy(FontDescriptor5 source) {
		PdfDictionary original = source.GetDictionary();
		PdfDictionary copy = original.Copy(true);
		PdfDictionary container = original.Container;
		if (container != null) {
			container.AddObject(IndirectObject.Create((Operand)copy));
		} else {
			IndirectObject.Create((Operand)copy);
		}
		return new FontDescriptor5(copy);
	}
	/// <summary>
	/// Called by Create right after construction so a fresh dictionary carries the FontDescriptor
	/// type.
	/// </summary>
	internal sealed override void InitializeType() {
		SetObjectType(AccessFlags.FontDescriptor);
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal sealed override AccessFlags GetObjectType() {
		return AnnotationExtensions.GetFlagValue((CidSystemInfoBase)this, true, AccessFlags.FontDescriptor);
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal sealed override void SetObjectType(AccessFlags type) {
		AnnotationExtensions.SetFlagValue((CidSystemInfoBase)this, type, true, AccessFlags.FontDescriptor);
	}
	/// <summary>
	/// The family query is stored as a PDF name. BuildFontObject reads it back through
	/// GetDescriptorType whenever the key is present.
	/// </summary>
	internal void SetDescriptorType(FontFamilyQuery type) {
		dictionary.SetInheritableValue(descriptorTypeKey, type.ToPdfName());
	}
	internal string FontName {
		// Non-null text is encoded as a literal string using the default encoding. Null is passed
		// through unchanged.
		set {
			dictionary.SetInheritableValue(fontNameKey, value != null ? ByteSequence.ParseWithEncoding(value, ByteReaderFactory.GetDefaultEncoding(), StringEncodingKind.Literal) : null);
		}
	}
	internal void SetStretch(System.Nullable<FontStretch> stretch) {
		// A stretch value is written as the enum's PDF name, and a missing value as null.
		dictionary.SetInheritableValue(stretchKey, stretch.HasValue ? EnumConverter.ToName<FontStretch>(stretch.Value) : null);
	}
	internal void SetWeight(System.Nullable<FontWeight> weight) {
		// Weight is stored as the enum's integer value. A null weight reaches FromNullableInt32 as
		// a null int.
		dictionary.SetInheritableValue(weightKey, CachedNumber.FromNullableInt32(weight == null ? null : new System.Nullable<int>((int)(FontWeight)weight)));
	}
	internal void SetFlags(FontFlags flags) {
		// Flags go in as their raw integer bitmask. BuildPanose, BuildFontObject and the
		// ISettingsSource members all read them back through GetFlags.
		dictionary.SetInheritableValue(flagsKey, CachedNumber.FromInt32((int)flags));
	}
	internal BoundingBox2 FontBoundingBox {
		set {
			// Stores a Clone(false) of the box's source rather than the caller's own object, so
			// later changes to the caller's box do not reach this dictionary.
			dictionary.SetInheritableValue(fontBoundingBoxKey, value != null ? value.Source.Clone(false) : null);
		}
	}
	internal void SetItalicAngle(double angle) {
		// Italic angle is a required key and is always written, even when it is 0. Compare
		// SetLeading, where 0 is dropped.
		dictionary.SetInheritableValue(italicAngleKey, NumericObject.Create(angle));
	}
	internal void SetAscent(System.Nullable<double> ascent) {
		// The nullable value goes straight to NumericObject.Create, so an ascent of 0 is still
		// written. SetCapHeight, SetDescent and SetStemV do the same.
		dictionary.SetInheritableValue(ascentKey, NumericObject.Create(ascent));
	}
	internal void SetDescent(System.Nullable<double> descent) {
		dictionary.SetInheritableValue(descentKey, NumericObject.Create(descent));
	}
	internal void SetLeading(double leading) {
		// Zero is treated as absent: SetLeading(0) passes null, while SetLeading(12.5) stores
		// 12.5. SetXHeight, SetStemH, SetAvgWidth, SetMaxWidth and SetMissingWidth use the same
		// rule.
		dictionary.SetInheritableValue(leadingKey, leading != 0d ? NumericObject.Create(leading) : null);
	}
	internal void SetCapHeight(System.Nullable<double> capHeight) {
		dictionary.SetInheritableValue(capHeightKey, NumericObject.Create(capHeight));
	}
	internal void SetXHeight(double xHeight) {
		dictionary.SetInheritableValue(xHeightKey, xHeight != 0d ? NumericObject.Create(xHeight) : null);
	}
	internal void SetStemV(System.Nullable<double> stemV) {
		dictionary.SetInheritableValue(stemVKey, NumericObject.Create(stemV));
	}
	internal void SetStemH(double stemH) {
		dictionary.SetInheritableValue(stemHKey, stemH != 0d ? NumericObject.Create(stemH) : null);
	}
	internal void SetAvgWidth(double width) {
		dictionary.SetInheritableValue(avgWidthKey, width != 0d ? NumericObject.Create(width) : null);
	}
	internal void SetMaxWidth(double width) {
		dictionary.SetInheritableValue(maxWidthKey, width != 0d ? NumericObject.Create(width) : null);
	}
	internal bool HasMissingWidth() {
		// Checks only for the key directly in this dictionary with ContainsKey, not through the
		// inheritable lookup the setters use.
		return dictionary.ContainsKey(missingWidthKey.GetName());
	}
	internal void SetMissingWidth(double width) {
		dictionary.SetInheritableValue(missingWidthKey, width != 0d ? NumericObject.Create(width) : null);
	}
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal FontFileStream FontFile {
		set {
			// The descriptor stores the raw stream of the file's dictionary, not the
			// FontFileStream wrapper. FontFile2 and FontFile3 below do the same under their own
			// keys.
			dictionary.SetInheritableValue(fontFileKey, value != null ? value.GetDictionary().GetRawStream() : null);
		}
	}
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal FontFileStream FontFile2 {
		set {
			dictionary.SetInheritableValue(fontFile2Key, value != null ? value.GetDictionary().GetRawStream() : null);
		}
	}
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal FontFileStream FontFile3 {
		set {
			dictionary.SetInheritableValue(fontFile3Key, value != null ? value.GetDictionary().GetRawStream() : null);
		}
	}
	/// <summary>
	/// Only FontFile2 and FontFile3 are reset, each only if present. The FontFile entry is left as
	/// it is.
	/// </summary>
	internal void ResetFontFiles() {
		FontFile2?.Reset();
		FontFile3?.Reset();
	}
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal string CharSet {
		set {
			dictionary.SetInheritableValue(charSetKey, value != null ? ByteSequence.ParseWithEncoding(value, ByteReaderFactory.GetDefaultEncoding(), StringEncodingKind.Literal) : null);
		}
	}
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal DecodeContext2 CidSet {
		get {
			// Reads through the inheritable lookup and casts the result to DecodeContext2. The
			// setter stores the given value as is.
			return (DecodeContext2)dictionary.GetInheritableValue(cidSetKey);
		}
		set {
			dictionary.SetInheritableValue(cidSetKey, value);
		}
	}
	internal bool IsEmbedded() {
		// True when the descriptor type reports a subset, or when a CharSet or CIDSet key sits
		// directly in this dictionary. Any one of the three is enough.
		return GetDescriptorType().IsSubset() || dictionary.ContainsKey(charSetKey.GetName()) || dictionary.ContainsKey(cidSetKey.GetName());
	}
	/// <summary>
	/// A stored panose is returned first. Otherwise ten bytes are derived from the flags, checked
	/// in the fixed order Symbolic, Script, SmallCap, AllCap and then the default. Only the first
	/// matching flag counts, so a font flagged both Symbolic and Script takes the Symbolic branch.
	/// </summary>
	internal FontMetricsData2 BuildPanose() {
		FontMetricsData2 panose;
		System.Nullable<FontMetricsData2> stored = GetPanose();
		if (stored.HasValue) {
			panose = stored.GetValueOrDefault();
			return panose;
		}
		FontFlags flags = GetFlags();
		if (FontFlagsExtensions.Contains(flags, FontFlags.Symbolic)) {
			// Symbolic gives a first byte of 5, and the fourth byte becomes 3 only with
			// FixedPitch. For example, Symbolic plus FixedPitch yields (5,0,0,3,0,0,0,0,0,0).
			return new FontMetricsData2((byte)5, (byte)0, (byte)0, FontFlagsExtensions.Contains(flags, FontFlags.FixedPitch) ? (byte)3 : (byte)0, (byte)0, (byte)0, (byte)0, (byte)0, (byte)0, (byte)0);
		}
		if (FontFlagsExtensions.Contains(flags, FontFlags.Script)) {
			return new FontMetricsData2((byte)3, (byte)0, (byte)0, FontFlagsExtensions.Contains(flags, FontFlags.FixedPitch) ? (byte)3 : (byte)0, (byte)0, (byte)0, (byte)0, (byte)0, (byte)0, (byte)0);
		}
		if (FontFlagsExtensions.Contains(flags, FontFlags.SmallCap)) {
			// SmallCap and AllCap share first byte 4, and their sixth byte is 2 with Serif and 11
			// without. They differ only in the last two bytes: (10,5) for SmallCap and (0,4) for
			// AllCap.
			return new FontMetricsData2((byte)4, (byte)0, (byte)0, (byte)0, (byte)0, FontFlagsExtensions.Contains(flags, FontFlags.Serif) ? (byte)2 : (byte)11, (byte)0, (byte)0, (byte)10, (byte)5);
		}
		if (FontFlagsExtensions.Contains(flags, FontFlags.AllCap)) {
			return new FontMetricsData2((byte)4, (byte)0, (byte)0, (byte)0, (byte)0, FontFlagsExtensions.Contains(flags, FontFlags.Serif) ? (byte)2 : (byte)11, (byte)0, (byte)0, (byte)0, (byte)4);
		}
		// Default case, traced: flags Serif and Italic without FixedPitch give
		// (2,2,0,0,0,0,0,9,0,0). With no flags at all the result is (2,11,0,0,0,0,0,2,0,0).
		return new FontMetricsData2((byte)2, FontFlagsExtensions.Contains(flags, FontFlags.Serif) ? (byte)2 : (byte)11, (byte)0, FontFlagsExtensions.Contains(flags, FontFlags.FixedPitch) ? (byte)9 : (byte)0, (byte)0, (byte)0, (byte)0, FontFlagsExtensions.Contains(flags, FontFlags.Italic) ? (byte)9 : (byte)2, (byte)0, (byte)0);
	}
	/// <summary>
	/// Writes a 12-byte hex string: the family class high byte first, then its low byte, then the
	/// ten panose fields in the order listed. For example, familyClass 0x0801 starts the string
	/// with 08 01. The style key is assigned a new one-entry dictionary, so anything stored there
	/// before is replaced.
	/// </summary>
	internal void SetPanose(short familyClass, FontMetricsData2 panose) {
		PdfDictionary style = PdfDictionary.Create(1);
		style.Add(panoseKey.GetName(), ByteSequence.FromBytes(StringEncodingKind.Hexadecimal, new byte[] {
			(byte)(familyClass >> 8),
			(byte)familyClass,
			panose.FamilyType,
			panose.SerifStyle,
			panose.Weight,
			panose.Proportion,
			panose.Contrast,
			panose.StrokeVariation,
			panose.ArmStyle,
			panose.Letterform,
			panose.Midline,
			panose.XHeight
		}));
		dictionary[styleKey.GetName()] = style;
	}
	/// <summary>
	/// Prefers the FontFile2 stream. FontFile3 is used only when its subtype is OpenType, and
	/// FontFile is never consulted, so null comes back when neither qualifies. Without a requested
	/// family, the file view answers directly for the simulation.
	/// </summary>
	private CmapTable GetCmapTable(FontSimulation simulation, System.Nullable<FontFamily> family, FontObject font) {
		FontFileStream fontFile = FontFile2;
		if (fontFile == null) {
			fontFile = FontFile3;
			if (fontFile != null && fontFile.GetSubtype() != AccessFlags.OpenType) {
				fontFile = null;
			}
		}
		if (fontFile != null) {
			PackageUri.MappedResourceUri view;
			if (!family.HasValue) {
				return fontFile.GetPackageUri().GetFileView().GetItem(simulation);
			}
			FontFamily requested = family.GetValueOrDefault();
			view = fontFile.GetPackageUri().GetDataView();
			// Because && binds tighter than ||, the cached data view is rebuilt in three cases.
			// The first is when it has no settings. The second is when it lacks any requested
			// family bit: requested A|B against metadata A gives A, which is not equal to A|B. The
			// third is when it has no mappings while the font is unloaded and has a font
			// dictionary.
			if (view.Settings == null || (requested & view.GetMetadataInfo()) != requested || view.Mappings == null && !font.IsLoaded() && font.GetFontDictionary() != null) {
				fontFile.GetPackageUri().ResetDataView();
				view = fontFile.GetPackageUri().GetDataView();
				// The rebuilt view takes this descriptor as its settings, so the ISettingsSource
				// members below supply its flags, weight, stretch, ascent and descent.
				view.Settings = this;
				view.SetMetadataInfo(requested);
				CompositeFont composite = font as CompositeFont;
				if (composite != null) {
					// Mappings are built only for composite fonts with a font dictionary, from
					// that font's CMap and its descendant's system info. Other fonts leave the
					// view's mappings unset.
					CmapSubtable subtable = composite.GetFontDictionary();
					if (subtable != null) {
						view.Mappings = subtable.EnumerateMappings(composite.GetCMap(), composite.GetDescendant().SystemInfo);
					}
				}
			}
			return view.GetItem(simulation);
		}
		return null;
	}
	/// <summary>
	/// Tries the font's own name, then the inherited value's name. After that it builds a name from
	/// the indirect reference, and as a last resort from the font's hash code formatted with a
	/// resource format string.
	/// </summary>
	private static Utf8Sequence GetFallbackName(Type3Font font) {
		Utf8Sequence result = font.GetName();
		if (result != null) {
			return result;
		}
		ColorSample2 inherited = font.GetInheritedValue();
		result = inherited.GetName();
		if (result != null) {
			return result;
		}
		System.Nullable<ContentToken> reference = AnnotationExtensions.GetDictionary(font).Reference?.GetParentDataOrEmpty();
		if (reference.HasValue) {
			ContentToken token = reference.GetValueOrDefault();
			// The reference name is used only when the object number is positive. Generation 0
			// adds no suffix. For object 12 generation 3, the text is the prefix, 12, the
			// separator string and 3.
			if (token.GetObjectNumber() > 0) {
				return Utf8Sequence.FromString(ResourceStrings.GetString(-1864711123) + token.GetObjectNumber().ToString() + ((token.GetGeneration() == 0) ? "" : (ResourceStrings.GetString(-1865222804) + token.GetGeneration().ToString())));
			}
		}
		return Utf8Sequence.FromString(ResourceStrings.GetString(-1864711123) + font.GetHashCode().ToString(ResourceStrings.GetString(-1865222575)));
	}
	/// <summary>
	/// Picks the family query from the first available source: the descriptor type key if present,
	/// then a composite font's descendant, then a Type 3 fallback name, then the font's own query.
	/// The chosen query is normalized before any lookup.
	/// </summary>
	internal FontDescriptor3 BuildFontObject(FontSimulation simulation, bool useEmbedded, System.Nullable<FontFamily> family, FontObject font) {
		FontFamilyQuery query;
		if (dictionary.ContainsKey(descriptorTypeKey.GetName())) {
			query = GetDescriptorType();
		} else {
			CompositeFont composite = font as CompositeFont;
			if (composite != null) {
				query = composite.GetDescendant().GetFamilyQuery();
			} else {
				Type3Font type3 = font as Type3Font;
				if (type3 != null) {
					query = new FontFamilyQuery(GetFallbackName(type3));
				} else {
					query = font.GetFamilyQuery();
				}
			}
		}
		query = query.Normalize();
		Standard14Font standardFont = query.GetStandard14Font();
		// A Standard 14 name maps to the registry font only when none of the three font file keys
		// is present. Any embedded file key skips this branch, even when useEmbedded is false.
		if (standardFont != Standard14Font.None && !dictionary.ContainsKey(fontFileKey.GetName()) && !dictionary.ContainsKey(fontFile2Key.GetName()) && !dictionary.ContainsKey(fontFile3Key.GetName())) {
			return FontRegistry.GetStandardFont(EnumConverter.ToName<Standard14Font>(standardFont).ToString());
		}
		// With useEmbedded and a cmap table found, the table's font name is used when it has one.
		// Otherwise a name is taken from FontMatcher, using the same family, font name, italic,
		// weight and stretch inputs as the final fallback.
		if (useEmbedded) {
			CmapTable table = GetCmapTable(simulation, family, font);
			if (table != null) {
				FontNameValue name;
				if (table.GetFontName() == null) {
					string familyName = query.ToString();
					FontSimulation requestedSimulation = simulation;
					string fontName = FontName;
					System.Nullable<FontStyle> style;
					if (!FontFlagsExtensions.Contains(GetFlags(), FontFlags.Italic)) {
						System.Nullable<FontStyle> noStyle = default(System.Nullable<FontStyle>);
						style = noStyle;
					} else {
						style = new System.Nullable<FontStyle>(FontStyle.Italic);
					}
					name = FontMatcher.ResolveFont(familyName, requestedSimulation, fontName, style, GetWeight(), GetStretch()).GetFontName();
				} else {
					name = FontNameValue.Create(table.GetFontName());
				}
				// The result wraps the chosen name, the table's identifier and the table itself.
				return new FontDescriptor3(name, table.Identifier(), (LocalizedNamedItem)table);
			}
		}
		// This is reached when embedded data is not wanted or not found. Italic style is requested
		// only when the Italic flag is set, and weight and stretch may be null.
		string resolvedFamilyName = query.ToString();
		FontSimulation resolvedSimulation = simulation;
		string resolvedFontName = FontName;
		System.Nullable<FontStyle> resolvedStyle;
		if (!FontFlagsExtensions.Contains(GetFlags(), FontFlags.Italic)) {
			System.Nullable<FontStyle> noResolvedStyle = default(System.Nullable<FontStyle>);
			resolvedStyle = noResolvedStyle;
		} else {
			resolvedStyle = new System.Nullable<FontStyle>(FontStyle.Italic);
		}
		return FontMatcher.ResolveFont(resolvedFamilyName, resolvedSimulation, resolvedFontName, resolvedStyle, GetWeight(), GetStretch());
	}
	/// <summary>
	/// These ISettingsSource members answer from the descriptor's own flags, type, name and
	/// metrics. This is the object GetCmapTable assigns as the data view's settings.
	/// </summary>
	bool ISettingsSource.IsEnabled() {
		return FontFlagsExtensions.IsEnabled(GetFlags());
	}
	string ISettingsSource.GetFamilyName() {
		return GetDescriptorType().GetFamilyName().ToString();
	}
	string ISettingsSource.GetDescription() {
		return FontName;
	}
	int ISettingsSource.GetPriority() {
		// An absent weight falls back to FontWeight.Normal before the int cast.
		return (int)GetWeight().GetValueOrDefault(FontWeight.Normal);
	}
	int ISettingsSource.GetOffset() {
		// An absent stretch falls back to FontStretch.Normal before the int cast.
		return (int)GetStretch().GetValueOrDefault(FontStretch.Normal);
	}
	bool ISettingsSource.IsVisible() {
		return FontFlagsExtensions.Contains(GetFlags(), FontFlags.Italic);
	}
	double ISettingsSource.GetScale() {
		// The ascent is divided by 1000 and defaults to 800, so a missing ascent gives 0.8 and an
		// ascent of 750 gives 0.75.
		return GetAscent().GetValueOrDefault(800d) / 1000d;
	}
	double ISettingsSource.GetRatio() {
		// The descent's absolute value is divided by 1000 and defaults to 200. A descent of -250
		// gives 0.25, and a missing one gives 0.2.
		return System.Math.Abs(GetDescent().GetValueOrDefault(200d)) / 1000d;
	}
	[System.Serializable]
	sealed class FontDescriptorFactory {
		public static readonly FontDescriptor5.FontDescriptorFactory Instance = new FontDescriptor5.FontDescriptorFactory();
		public FontDescriptorFactory() {
		}
		internal FontDescriptor5 Create(PdfDictionary source) {
			return new FontDescriptor5(source);
		}
	}
}

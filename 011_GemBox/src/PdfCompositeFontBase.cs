/*
 * Wraps a composite font dictionary, bgmt, for the CIDFontType0 and CIDFontType2 subtypes. Setters
 * write entries straight into the dictionary. Getters read or build values once and keep them in
 * CachedValue fields, checked through bkcx. The font program, default width, width table and
 * encoding are created lazily, and CMap is loaded from the encoding entry. LoadWidths turns the
 * width table into either a single default width or a widths array.
 */
using System.Diagnostics;

internal abstract partial class PdfCompositeFontBase : ObjectBase
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private CachedValue<double> defaultWidth;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private CachedValue<double> averageWidth;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private double computedWidth;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private CachedValue<WeightTable> widthTable;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private CachedValue<axw> encoding;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private CachedValue<WordSequence> cMap;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private CachedValue<BinaryTableBase> fontProgram;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfObjectType2[] subtypes = new PdfObjectType2[2]
	{
		PdfObjectType2.CIDFontType0,
		PdfObjectType2.CIDFontType2
	};

	/// <summary>
	/// descriptorEntry is the only VersionedName here marked Required; the others are optional.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly VersionedName descriptorEntry = new VersionedName(StringTable.bvwc(-1061108255), PdfObjectType.Dictionary, 277, PdfVersion.PDF_1_0, ReferenceFlags.Required, default(System.Nullable<ReferenceFlags>));

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly VersionedName defaultWidthEntry = new VersionedName(StringTable.bvwc(-1061108211), PdfObjectType.Number, 277, PdfVersion.PDF_1_0, ReferenceFlags.Optional, default(System.Nullable<ReferenceFlags>));

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly VersionedName widthsEntry = new VersionedName(StringTable.bvwc(-1060729882), PdfObjectType.Array, 278, PdfVersion.PDF_1_0, ReferenceFlags.Optional, default(System.Nullable<ReferenceFlags>));

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly VersionedName verticalMetricsEntry = new VersionedName(StringTable.bvwc(-1061108218), PdfObjectType.Array, 278, PdfVersion.PDF_1_0, ReferenceFlags.Optional, default(System.Nullable<ReferenceFlags>));

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly VersionedName verticalWidthsEntry = new VersionedName(StringTable.bvwc(-1061108200), PdfObjectType.Array, 278, PdfVersion.PDF_1_0, ReferenceFlags.Optional, default(System.Nullable<ReferenceFlags>));

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly VersionedName encodingEntry = new VersionedName(StringTable.bvwc(-1061108207), PdfObjectType.NameOrStream, 278, PdfVersion.PDF_1_0, ReferenceFlags.Optional, default(System.Nullable<ReferenceFlags>));

	/// <summary>
	/// Element descriptors for width arrays: one accepts only numbers, the other a number or an
	/// array.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly TypedEntry widthNumberEntry = new TypedEntry(PdfObjectType.Number, 279, ReferenceFlags.Required, default(System.Nullable<ReferenceFlags>));

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly TypedEntry widthItemEntry = new TypedEntry(PdfObjectType.NumberOrArray, 279, ReferenceFlags.Required, default(System.Nullable<ReferenceFlags>));

	internal sealed override ObjectSource Source
	{
		get
		{
			// Source and Store both expose bgmt, the dictionary given at construction.
			return bgmt;
		}
	}

	internal abstract override PdfObjectType2 Subtype { get; set; }

	internal sealed override PdfDictionary Store
	{
		get
		{
			return bgmt;
		}
	}

	protected abstract BinaryTableBase CreateFontProgram();

	internal override void InitializeDefaults()
	{
		FontKind = PdfObjectType2.Font;
	}

	internal sealed override PdfObjectType2 FontKind
	{
		get
		{
			return PdfObjectHelper.aolx(this, true, PdfObjectType2.Font);
		}
		set
		{
			PdfObjectHelper.aolz(this, value, true, PdfObjectType2.Font);
		}
	}

	private protected PdfCompositeFontBase(PdfDictionary a)
	{
		bgmt = a;
		// Registers this object on the dictionary through cfcv.
		bgmt.cfcv = this;
	}

	/// <summary>
	/// Starts from a new dictionary and seeds the width table cache with c, so GetFontDescriptor
	/// returns c without calling bgoa. FontKind is set before the base font, descriptor and
	/// encoding entries are written.
	/// </summary>
	internal PdfCompositeFontBase(dks a, DocumentContext b, WeightTable c)
		: this(PdfDictionary.bikb(0))
	{
		widthTable = (CachedValue<WeightTable>)c;
		InitializeDefaults();
		SetBaseFont(b.aksj());
		SetDescriptor(a);
		SetEncodingDictionary(b);
	}

	internal void SetBaseFont(aql a)
	{
		bgmt.bikz(FontBase.NameEntry, a.udy());
	}

	private void SetDescriptor(dks a)
	{
		// Passes null when no descriptor is given.
		bgmt.bikz(descriptorEntry, a?.Store.blgy(false));
	}

	private void SetEncodingDictionary(DocumentContext a)
	{
		bgmt.bikz(SimpleFont.encodingDictionaryKey, a?.Store);
	}

	/// <summary>
	/// Calls the abstract CreateFontProgram only when no program is cached yet, then returns the
	/// cached program.
	/// </summary>
	internal BinaryTableBase GetFontProgram()
	{
		CachedValue<BinaryTableBase> cached;
		if (!fontProgram.bkcx())
		{
			CachedValue<BinaryTableBase> created = (fontProgram = (CachedValue<BinaryTableBase>)CreateFontProgram());
			cached = created;
		}
		else
		{
			cached = fontProgram;
		}
		return (BinaryTableBase)cached;
	}

	private double ReadDefaultWidth()
	{
		// A missing default width entry reads as 1000.
		return ((NumericValue)(object)Store.biky(defaultWidthEntry))?.GetDouble() ?? 1000.0;
	}

	private void WriteDefaultWidth(double a)
	{
		// A width of 1000 is written as null rather than as a number, so the default stays
		// implicit and matches what ReadDefaultWidth assumes.
		bgmt.bikz(defaultWidthEntry, (a != 1000.0) ? NumericValue.Create(a) : null);
	}

	private void SetWidths(PdfArray a)
	{
		bgmt.bikz(widthsEntry, a?.blgy(false));
	}

	internal PdfValue GetEncodingEntry()
	{
		return bgmt.biky(encodingEntry);
	}

	internal void SetEncodingEntry(PdfValue a)
	{
		bgmt.bikz(encodingEntry, a);
	}

	/// <summary>
	/// Reads the dictionary only on the first call, or again after LoadWidths clears the cache.
	/// </summary>
	private double GetDefaultWidth()
	{
		CachedValue<double> cached;
		if (!defaultWidth.bkcx())
		{
			CachedValue<double> created = (defaultWidth = (CachedValue<double>)ReadDefaultWidth());
			cached = created;
		}
		else
		{
			cached = defaultWidth;
		}
		return (double)cached;
	}

	internal WeightTable GetFontDescriptor()
	{
		CachedValue<WeightTable> cached;
		if (!widthTable.bkcx())
		{
			CachedValue<WeightTable> created = (widthTable = (CachedValue<WeightTable>)bgoa());
			cached = created;
		}
		else
		{
			cached = widthTable;
		}
		return (WeightTable)cached;
	}

	/// <summary>
	/// Both this method and GetAverageWidth call bgoc when averageWidth is not yet cached. This one
	/// returns computedWidth as it stands afterwards.
	/// </summary>
	private double GetComputedWidth()
	{
		if (!averageWidth.bkcx())
		{
			bgoc();
		}
		return computedWidth;
	}

	internal double GetAverageWidth()
	{
		if (!averageWidth.bkcx())
		{
			bgoc();
		}
		return (double)averageWidth;
	}

	internal axw GetEncoding()
	{
		CachedValue<axw> cached;
		if (!encoding.bkcx())
		{
			CachedValue<axw> created = (encoding = (CachedValue<axw>)bgod());
			cached = created;
		}
		else
		{
			cached = encoding;
		}
		return (axw)cached;
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal WordSequence CMap
	{
		get
		{
			CachedValue<WordSequence> cached;
			if (!cMap.bkcx())
			{
				CachedValue<WordSequence> created = (cMap = (CachedValue<WordSequence>)WordSequence.Load(GetEncodingEntry()));
				cached = created;
			}
			else
			{
				cached = cMap;
			}
			return (WordSequence)cached;
		}
	}

	/// <summary>
	/// Returns true when there is no encoding entry or when the entry equals WordSequence.Fallback.
	/// </summary>
	internal bool IsIdentityEncoding()
	{
		PdfValue a = GetEncodingEntry();
		if (a == null)
		{
			return true;
		}
		return WordSequence.Fallback.Equals(a);
	}

	private protected bool HasEmbeddedProgram()
	{
		// Returns true when bgnc().udz() holds. Otherwise it uses bgng()?.akud(), and false when
		// bgng returns null.
		if (!bgnc().udz())
		{
			return bgng()?.akud() ?? false;
		}
		return true;
	}

	/// <summary>
	/// Returns CID 0 when no CMap could be loaded.
	/// </summary>
	internal ushort GetCid(int a)
	{
		WordSequence sequence = CMap;
		if (sequence == null)
		{
			return 0;
		}
		return sequence[a];
	}

	/// <summary>
	/// Reads widthTable through bkcy, not GetFontDescriptor, so this does not start the lazy bgoa
	/// load. If every width is the same, for example 500, that value becomes the default width and
	/// the widths array is removed. Otherwise the default is reset to 1000 and the cache cleared,
	/// and a widths array is built from the table.
	/// </summary>
	internal void LoadWidths()
	{
		System.Nullable<double> value = widthTable.bkcy().GetCommonValue();
		if (value.HasValue)
		{
			defaultWidth = (CachedValue<double>)value.GetValueOrDefault();
			WriteDefaultWidth(defaultWidth.bkcy());
			SetWidths(null);
		}
		else
		{
			defaultWidth = default(CachedValue<double>);
			WriteDefaultWidth(1000.0);
			SetWidths(widthTable.bkcy().BuildPayload());
		}
	}
}

/*
 * Base for single-byte PDF fonts that reads and writes font-dictionary entries and caches what it
 * derives from them: widths, descriptor, encoding, the ToUnicodeMap value and the character
 * encoder. Each cache is filled lazily on first access, from the dictionary or from subclass
 * hooks. Writers that change an entry also reset or refresh the matching cache. A second
 * constructor builds a font from ready-made parts and writes placeholder width entries.
 * UpdateWidthsEntries later fills those entries from the cached curve.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using GemBox.Pdf;
using GemBox.Pdf.Content.Text;
using GemBox.Pdf.Objects;

internal abstract partial class PdfFontBase : PdfBasicFont
{
	/// <summary>
	/// Looks the input up in a character map first and falls back to another encoding when the map
	/// gives no usable value.
	/// </summary>
	private protected sealed class CompositeTextDecoder : BaseEncoding
	{
		private readonly CharacterMap characterMap;

		private readonly BaseEncoding fallback;

		public CompositeTextDecoder(CharacterMap map, BaseEncoding fallbackEncoding)
		{
			characterMap = map;
			fallback = fallbackEncoding;
		}

		public override bool TryDecodeChar(ByteSegment segment, int index, StringBuilder builder, out int consumed)
		{
			if (characterMap.TryGet(segment, out var value))
			{
				// A value with several units is appended by AppendDecodedSegment, whose return
				// becomes the consumed count; a single unit is appended as one char and counts 1;
				// an empty value counts 0.
				if (value.GetLength() > 1)
				{
					consumed = UnicodeBigEndianEncoding.AppendDecodedSegment(builder, value);
				}
				else if (value.GetLength() > 0)
				{
					builder.Append((char)value[0]);
					consumed = 1;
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
			// Any zero count, whether from a miss, an empty value or a multi-unit append that
			// consumed nothing, passes the same segment and index to the fallback, which then sets
			// consumed.
			return consumed != 0 || fallback.TryDecodeChar(segment, index, builder, out consumed);
		}
	}

	/// <summary>
	/// Entry descriptors pair a resolved key name with the expected object type and requirement;
	/// the getters and setters below use them to read and write the font dictionary.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfEntryDescriptor baseFontEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898283251), PdfObjectType2.Name, 262, PdfVersion.PDF_1_0, PdfRequirement.Optional);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfEntryDescriptor firstCharEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898151606), PdfObjectType2.Number, 263, PdfVersion.PDF_1_0, PdfRequirement.Required);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfEntryDescriptor lastCharEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898151590), PdfObjectType2.Number, 263, PdfVersion.PDF_1_0, PdfRequirement.Required);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfEntryDescriptor widthsEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898151637), PdfObjectType2.Array, 263, PdfVersion.PDF_1_0, PdfRequirement.Required, PdfRequirement.Encoding);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfEntryDescriptor encodingEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898416744), PdfObjectType2.Unknown, 263, PdfVersion.PDF_1_0, PdfRequirement.Optional);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal static readonly PdfEntryDescriptor FontDescriptorEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898151626), PdfObjectType2.Dictionary, 263, PdfVersion.PDF_1_0, PdfRequirement.Required, PdfRequirement.Encoding);

	/// <summary>
	/// Lazy caches: a default value means not yet loaded, and each getter fills its cache on first
	/// use.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private CachedValue<SampledCurve3> widthsCache;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private CachedValue<FontDescriptor3> descriptorCache;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private CachedValue<EncodingMap> encodingCache;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private CachedValue<EncodingMap2> toUnicodeCache;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private CachedValue<CachedEncoder> characterMapCache;

	internal sealed override BaseLookup GetFontKind()
	{
		return BaseLookup.Default;
	}

	private protected sealed override ScaleProvider GetGlyphWidths()
	{
		return GetWidths();
	}

	private protected override BaseEncoding GetCharacterMapper()
	{
		// Without an encoder from the font's own data, the default encoding's cached encoder is
		// used; a map from GetFontDescriptor2, when present, is layered in front of that encoder.
		CachedEncoder encoder = ActiveCharacterMap ?? EncodingTables2.GetDefaultEncoding().GetCachedEncoder();
		CharacterMap map = GetFontDescriptor2();
		if (map == null)
		{
			return encoder;
		}
		return new CompositeTextDecoder(map, encoder);
	}

	private protected sealed override GlyphEncoding GetGlyphMap()
	{
		throw new NotSupportedException();
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal CachedEncoder ActiveCharacterMap
	{
		get
		{
			CachedValue<CachedEncoder> result;
			// The encoder is built once by the subclass hook and kept until SetEncodingEntry
			// clears this cache.
			if (!characterMapCache.HasValue())
			{
				result = characterMapCache = (CachedValue<CachedEncoder>)GetCharEncoding();
			}
			else
			{
				result = characterMapCache;
			}
			return (CachedEncoder)result;
		}
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal EncodingMap FontEncoding
	{
		get
		{
			CachedValue<EncodingMap> result;
			if (!encodingCache.HasValue())
			{
				result = encodingCache = (CachedValue<EncodingMap>)EncodingMap.FromObject(GetEncodingEntry());
			}
			else
			{
				result = encodingCache;
			}
			return (EncodingMap)result;
		}
		private protected set
		{
			// The cache is set before the entry is written, and writing the entry clears the
			// character map cache so ActiveCharacterMap rebuilds from the new encoding.
			encodingCache = (CachedValue<EncodingMap>)value;
			SetEncodingEntry(value.ToPdfObject());
		}
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal EncodingMap2 ToUnicodeMap
	{
		get
		{
			CachedValue<EncodingMap2> result;
			if (!toUnicodeCache.HasValue())
			{
				result = toUnicodeCache = (CachedValue<EncodingMap2>)LoadToUnicodeMap();
			}
			else
			{
				result = toUnicodeCache;
			}
			return (EncodingMap2)result;
		}
	}

	private protected abstract CachedEncoder GetCharEncoding();

	protected abstract EncodingMap2 GetEncodingSource();

	private protected PdfFontBase(PdfDictionary dictionary)
		: base(dictionary)
	{
	}

	/// <summary>
	/// Primes the caches directly, so later getters return these objects instead of loading from
	/// the dictionary. descriptor must not be null, because its font name is read for the base font
	/// entry.
	/// </summary>
	internal PdfFontBase(TextStateBase state, CharacterMap characterMap, SampledCurve3 widths, FontDescriptor3 descriptor, EncodingMap encoding, EncodingMap2 toUnicode)
		: base(state, characterMap)
	{
		widthsCache = (CachedValue<SampledCurve3>)widths;
		descriptorCache = (CachedValue<FontDescriptor3>)descriptor;
		encodingCache = (CachedValue<EncodingMap>)encoding;
		toUnicodeCache = (CachedValue<EncodingMap2>)toUnicode;
		Initialize();
		SetBaseFontName(descriptor.GetFontName());
		// First and last char start at 0 with an empty widths array as placeholders;
		// UpdateWidthsEntries rewrites them once a widths curve is cached.
		SetFirstChar(0);
		SetLastChar(0);
		SetWidths(PdfArray.Create());
		SetFontDescriptor(descriptor);
		if (encoding != null)
		{
			// A nonzero base encoding is written as a name; otherwise an indirect encoding
			// dictionary built from the same encoding object is written.
			if (encoding.GetBaseEncoding() != 0)
			{
				SetEncodingEntry(EnumHelper.ToPdfName<FontEncoding>(encoding.GetBaseEncoding()));
			}
			else
			{
				SetEncodingEntry(PdfIndirectObject.Create(EncodingDictionary.Create((FontEncoding2)(object)encoding).GetDictionary()));
			}
		}
		if (characterMap != null)
		{
			// A supplied character map is written as a CMap stream through SetFontFileStream.
			SetFontFileStream(CMapStream.Create(characterMap).GetDictionary().AsStream());
		}
	}

	internal void SetBaseFont(PdfName name)
	{
		base.FontDictionary.SetEntry(baseFontEntry, name);
	}

	private void SetFirstChar(byte value)
	{
		base.FontDictionary.SetEntry(firstCharEntry, PdfInteger.Create(value));
	}

	private void SetLastChar(byte value)
	{
		base.FontDictionary.SetEntry(lastCharEntry, PdfInteger.Create(value));
	}

	private void SetWidths(PdfArray value)
	{
		base.FontDictionary.SetEntry(widthsEntry, (value == null) ? null : value);
	}

	private protected void SetFontDescriptor(FontDescriptor3 value)
	{
		base.FontDictionary.SetEntry(FontDescriptorEntry, (value == null) ? null : value.GetDictionary());
	}

	private PdfBasicObject GetEncodingEntry()
	{
		return base.FontDictionary.GetEntry(encodingEntry);
	}

	private void SetEncodingEntry(PdfBasicObject value)
	{
		base.FontDictionary.SetEntry(encodingEntry, value);
		// Any change to the encoding entry clears the character encoder cache, because
		// ActiveCharacterMap is derived from that entry.
		characterMapCache = default(CachedValue<CachedEncoder>);
	}

	private protected bool HasWidthInfo()
	{
		// Width data counts as present only when the first char, last char and widths keys all
		// exist.
		if (base.FontDictionary.ContainsKey(firstCharEntry.GetPdfName()) && base.FontDictionary.ContainsKey(lastCharEntry.GetPdfName()))
		{
			return base.FontDictionary.ContainsKey(widthsEntry.GetPdfName());
		}
		return false;
	}

	private bool HasDescriptorEntry()
	{
		return base.FontDictionary.ContainsKey(FontDescriptorEntry.GetPdfName());
	}

	private protected bool HasFontFileEntry()
	{
		return base.FontDictionary.ContainsKey(encodingEntry.GetPdfName());
	}

	internal SampledCurve3 GetWidths()
	{
		CachedValue<SampledCurve3> result;
		if (!widthsCache.HasValue())
		{
			result = widthsCache = (CachedValue<SampledCurve3>)ComputeWidths();
		}
		else
		{
			result = widthsCache;
		}
		return (SampledCurve3)result;
	}

	private protected void ReplaceWidths(SampledCurve3 widths)
	{
		widthsCache = (CachedValue<SampledCurve3>)widths;
		UpdateWidthsEntries();
	}

	internal void SetGlyphWidth(byte charCode, double width)
	{
		SampledCurve3 widths = GetWidths();
		widths[charCode] = width;
		// The PDF widths array starts at the curve's minimum index, so the slot is charCode minus
		// that index: with a minimum of 32, code 65 goes to slot 33. charCode must lie within the
		// curve's range.
		GetWidthsArray()[charCode - widths.GetMinIndex()] = PdfNumber.Create(width);
	}

	internal sealed override bool IsSingleByte()
	{
		return true;
	}

	internal sealed override FontDescriptor3 GetFontDescriptor()
	{
		CachedValue<FontDescriptor3> result;
		if (!descriptorCache.HasValue())
		{
			result = descriptorCache = (CachedValue<FontDescriptor3>)LoadFontDescriptor();
		}
		else
		{
			result = descriptorCache;
		}
		return (FontDescriptor3)result;
	}

	internal sealed override bool HasVerticalMetrics()
	{
		return false;
	}

	private protected virtual SampledCurve3 ComputeWidths()
	{
		if (HasWidthInfo())
		{
			FontDescriptor3 descriptor = GetFontDescriptor();
			// The descriptor's missing width, or NaN when there is none, replaces any widths
			// element that is not a number and becomes the curve's default.
			double valueOrDefault = (descriptor != null && descriptor.HasMissingWidth()) ? descriptor.GetMissingWidth() : double.NaN;
			PdfArray pdfArray = GetWidthsArray();
			double[] array = new double[pdfArray.Count];
			for (int i = 0; i < array.Length; i++)
			{
				PdfBasicObject pdfBasicObject = pdfArray[i].ResolveDirect();
				array[i] = ((pdfBasicObject.ObjectType == PdfBasicObjectType.Number) ? ((PdfNumber)pdfBasicObject).Value : valueOrDefault);
			}
			return new SampledCurve3(GetFirstChar(), GetLastChar(), array, valueOrDefault);
		}
		// Without complete width data the curve holds one entry at code 0, set to the missing
		// width or NaN.
		FontDescriptor3 value = GetFontDescriptor();
		if (value != null && value.HasMissingWidth())
		{
			double missingWidth = value.GetMissingWidth();
			return new SampledCurve3(0, 0, new double[1] { missingWidth }, missingWidth);
		}
		return new SampledCurve3(0, 0, new double[1] { double.NaN }, double.NaN);
	}

	/// <summary>
	/// For each of the 256 codes, takes the width from charWidths when the encoding maps the code
	/// to a char listed there, and keeps the current width otherwise. If encoding is null, or no
	/// width changes, the original curve object is returned unchanged.
	/// </summary>
	private protected static SampledCurve3 ApplyEncodingWidths(SampledCurve3 widths, Dictionary<char, double> charWidths, EncodingMap encoding)
	{
		if (encoding == null)
		{
			return widths;
		}
		double[] array = new double[256];
		bool flag = false;
		for (int i = 0; i < array.Length; i++)
		{
			byte code = (byte)i;
			if (encoding.TryGetChar(code, out var result, out var _) && charWidths.TryGetValue(result, out var value))
			{
				array[code] = value;
				// For example, code 65 mapping to a char of width 722 while the curve holds 700
				// sets the flag, and a new 0 to 255 curve replaces the old one.
				if (value != widths[code])
				{
					flag = true;
				}
			}
			else
			{
				array[code] = widths[code];
			}
		}
		if (flag)
		{
			widths = new SampledCurve3(0, byte.MaxValue, array, widths.DefaultValue);
		}
		return widths;
	}

	internal void UpdateWidthsEntries()
	{
		// Reads the cached curve directly, so the cache must already hold a value, as
		// ReplaceWidths ensures before calling.
		SampledCurve3 widths = widthsCache.GetValue();
		SetFirstChar(widths.GetMinIndex());
		SetLastChar(widths.GetMaxIndex());
		PdfArray pdfArray;
		if (!base.FontDictionary.ContainsKey(widthsEntry.GetPdfName()))
		{
			// A missing array is created with room for max − min + 1 widths, for example 95 for
			// codes 32 to 126; an existing array is cleared and refilled in place.
			SetWidths(pdfArray = PdfArray.Create(widths.GetMaxIndex() - widths.GetMinIndex() + 1));
		}
		else
		{
			pdfArray = GetWidthsArray();
			pdfArray.Clear();
		}
		for (int i = widths.GetMinIndex(); i <= widths.GetMaxIndex(); i++)
		{
			pdfArray.Add(PdfNumber.Create(widths[(byte)i]));
		}
		ResetMetrics();
	}

	internal void ClearWidths()
	{
		// Emptying the cache makes the next GetWidths call rebuild the curve from the dictionary
		// through ComputeWidths.
		widthsCache = default(CachedValue<SampledCurve3>);
	}

	private FontDescriptor3 LoadFontDescriptor()
	{
		// A Type1 font without a descriptor entry whose base font name identifies a standard font
		// takes its descriptor from built-in standard metrics. Type3 and TrueType fonts without
		// the entry get null. Every other case reads the entry.
		PdfObjectType type = GetFlags();
		if (type == PdfObjectType.Type1 && !HasDescriptorEntry())
		{
			StandardFont standardFont = GetBaseFontName().GetStandardFont();
			if (standardFont != 0)
			{
				return StandardFontMetrics.GetFontMetrics(standardFont).GetDescriptor();
			}
		}
		if ((type == PdfObjectType.Type3 || type == PdfObjectType.TrueType) && !HasDescriptorEntry())
		{
			return null;
		}
		return GetDescriptorEntry();
	}

	private EncodingMap2 LoadToUnicodeMap()
	{
		// Type1 without an encoding tries standard-font metrics first. Type1 and MMType1 without
		// an encoding then give null for a symbolic descriptor and the default encoding otherwise.
		// With an encoding they, and TrueType always, use the subclass source; other types get
		// null.
		switch (GetFlags())
		{
		case PdfObjectType.Type1:
			if (GetEncoding() == null)
			{
				StandardFont standardFont = GetBaseFontName().GetStandardFont();
				if (standardFont != 0)
				{
					return StandardFontMetrics.GetFontMetrics(standardFont).GetEncoding();
				}
				// A font with no descriptor is treated as non-symbolic.
				if (GetFontDescriptor() != null && FontFlags.IsSymbolic(GetFontDescriptor().GetFontFlags()))
				{
					return null;
				}
				return EncodingTables2.GetDefaultEncoding();
			}
			return GetEncodingSource();
		case PdfObjectType.MMType1:
			if (GetEncoding() != null)
			{
				return GetEncodingSource();
			}
			if (GetFontDescriptor() != null && FontFlags.IsSymbolic(GetFontDescriptor().GetFontFlags()))
			{
				return null;
			}
			return EncodingTables2.GetDefaultEncoding();
		case PdfObjectType.TrueType:
			return GetEncodingSource();
		default:
			return null;
		}
	}

	internal void SetDescriptorReference(FontEncoding2 encoding)
	{
		((EncodingDictionary)((PdfDictionary)GetEncodingEntry()).State).LoadFrom(encoding ?? (FontEncoding2)(object)encodingCache.GetValue());
	}

	/// <summary>
	/// Tries FontEncoding first, then ToUnicodeMap when the first gives no buffer. If ToUnicodeMap
	/// exists but also gives nothing, FontNameKey's segment is returned. If both maps are null, a
	/// default segment with a null buffer comes back.
	/// </summary>
	internal ByteSegment GetCharMapping(byte code)
	{
		ByteSegment result = default(ByteSegment);
		EncodingMap map = FontEncoding;
		map?.TryGetGlyph(code, out result);
		if (result.Buffer == null)
		{
			map = ToUnicodeMap;
			map?.TryGetGlyph(code, out result);
		}
		if (result.Buffer == null && map != null)
		{
			return EncodingTables2.FontNameKey.ToSegment();
		}
		return result;
	}
}

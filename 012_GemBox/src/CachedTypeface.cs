/*
 * Wraps one face of a loaded font (a FontFaceBase, its face index and a TypefaceKey holding the
 * font URI and style simulation flags) and exposes it as a FontSource. Metrics are read in font
 * units and divided by the value GetUnitsPerEm returns. Width tables are wrapped to add synthetic
 * bold width, or rejected with an exception when a requested simulation cannot be applied, and
 * localized name lists become culture dictionaries. The PostScript name, classification, WPF glyph
 * typeface and per-size TextFont objects are built lazily and cached on the instance. Static
 * helpers make extra instances that simulate bold or italic over the same FontFaceBase, and Clone
 * makes a shallow copy that drops layout and outline.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security;

internal sealed class CachedTypeface : FontSource, IHandle, IEquatable<IHandle>
{
	/// <summary>
	/// Tangent of a fixed angle, computed once in the static constructor so callers can turn a
	/// height into a horizontal shear offset without calling Math.Tan each time.
	/// </summary>
	internal static readonly double SkewTangent;

	/// <summary>
	/// Cache of TextFont objects keyed by (size, bold, italic), filled by GetOrCreateTypeface;
	/// MemberwiseClone in Clone shares this same dictionary with the copy.
	/// </summary>
	private readonly ConcurrentDictionary<ValueTuple<float, bool, bool>, TextFont> typefaces;
	private readonly TypefaceKey key;
	private readonly int faceIndex;
	private readonly FontFaceBase fontFace;
	/// <summary>
	/// Supplies face properties, simulations and family names; the public constructor derives it
	/// from the face's glyph wrapper with the key's simulations, while the static factories pass a
	/// matcher extended with bold or italic simulation.
	/// </summary>
	private readonly FontMatcher matcher;
	private string postScriptName;
	private FontClassification? fontClass;
	private Binding layout;
	private Resolution outline;
	/// <summary>
	/// True only for instances built by CreateSyntheticBold or CreateSyntheticItalic; the
	/// gap-filling helpers pass false even though they also add a simulation flag.
	/// </summary>
	private readonly bool isSynthetic;
	/// <summary>
	/// Lazily created by GetGlyphTypeface and reset by ClearTypeface so the next request rebuilds
	/// it.
	/// </summary>
	private System.Windows.Media.GlyphTypeface glyphTypeface;

	internal CachedTypeface(TypefaceKey key, int faceIndex, FontFaceBase fontFace)
		: this(key, faceIndex, fontFace, fontFace.GetGlyphWrapper().WithSimulations(key.GetStyleSimulations()), false)
	{
	}

	private CachedTypeface(TypefaceKey key, int faceIndex, FontFaceBase fontFace, FontMatcher matcher, bool isSynthetic)
	{
		typefaces = new ConcurrentDictionary<ValueTuple<float, bool, bool>, TextFont>();
		this.key = key;
		this.faceIndex = faceIndex;
		this.fontFace = fontFace;
		this.matcher = matcher;
		this.isSynthetic = isSynthetic;
	}

	static CachedTypeface()
	{
		SkewTangent = Math.Tan(0.3490658503988659);
	}

	internal FontHandle GetFontBytes()
	{
		return fontFace.GetMetadata();
	}

	internal TextFont GetOrCreateTypeface(float size, bool bold, bool italic)
	{
		ValueTuple<float, bool, bool> cacheKey = (size, bold, italic);
		TextFont font;
		// Lookup and store are two separate steps, so two threads asking for the same key at once
		// may each build a TextFont; the later store replaces the earlier one in the cache, while
		// each caller still gets the instance it built.
		if (!typefaces.TryGetValue(cacheKey, out font))
		{
			// The style argument is always Regular; bold and italic are passed as separate flags,
			// and the same flags form part of the cache key.
			font = new TextFont(GetFontBytes(), size, FontStyles2.Regular, bold, italic);
			typefaces[cacheKey] = font;
		}
		return font;
	}

	internal SkiaSharp.SKTypeface GetSkiaTypeface()
	{
		return fontFace.GetTypeface();
	}

	internal void Release()
	{
		fontFace.ReleaseTypeface();
	}

	internal string WriteTo(IResourceCache cache)
	{
		// The resource key is derived from the face's source, not from this instance, so every
		// instance sharing a FontFaceBase (including synthetic bold or italic ones) gets the same
		// key.
		return cache.ComputeKey(fontFace.GetSource());
	}

	public TypefaceKey GetKey()
	{
		return key;
	}

	public override bool IsPlaceholder()
	{
		return false;
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal override Uri SourceUri
	{
		get
		{
			return GetKey().GetFontUri();
		}
	}

	internal override int GetFaceIndex()
	{
		return faceIndex;
	}

	public Binding GetLayout()
	{
		return layout;
	}

	private void SetLayoutValue(Binding value)
	{
		layout = value;
	}

	protected override FontFace CreateFamily()
	{
		return GetLayout();
	}

	public override FaceProperties Face()
	{
		return matcher.GetFace();
	}

	public override void Face(FaceProperties value)
	{
		// Face properties come from the matcher and cannot be replaced; every metric setter in
		// this class throws the same exception.
		throw new NotSupportedException(StringResources.GetString(1104275907));
	}

	internal void SetLayout(Binding value)
	{
		SetLayoutValue(value);
	}

	internal override void SetLayout(FontFace value)
	{
		// Narrows the base-class FontFace to Binding with a cast, so passing any other FontFace
		// type throws InvalidCastException.
		SetLayout((Binding)value);
	}

	internal Resolution GetOutline()
	{
		return outline;
	}

	private void SetOutlineValue(Resolution value)
	{
		outline = value;
	}

	internal void SetOutline(Resolution value)
	{
		SetOutlineValue(value);
	}

	internal FontPanose GetBaseSimulations()
	{
		return matcher.GetSimulations();
	}

	internal bool IsSynthetic()
	{
		return isSynthetic;
	}

	public override bool NeedsEmboldening()
	{
		// Tests the bold simulation bit of the key; this decides whether the width-table getters
		// below wrap their tables in BoldWidths.
		return (GetKey().GetStyleSimulations() & FontPanose.BoldSimulation) != 0;
	}

	public override bool NeedsSkew()
	{
		// Tests the italic simulation bit; the italic, strict width-table getters throw when it is
		// set.
		return (GetKey().GetStyleSimulations() & FontPanose.ItalicSimulation) != 0;
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal IEnumerable<KeyValuePair<CultureInfo, string>> LocalizedFamilyNames
	{
		get
		{
			return matcher.FamilyNames;
		}
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal override IEnumerable<KeyValuePair<CultureInfo, string>> LocalizedNames
	{
		get
		{
			return matcher.FallbackNames;
		}
	}

	internal FontFormat GetCharacterMap()
	{
		return fontFace.GetFontFormat();
	}

	public double GetNormalizedLineSpacing()
	{
		// Font-unit value divided by units per em, in double arithmetic: 2400 over 2048 gives
		// about 1.17. A zero divisor yields Infinity or NaN, not an exception; the metric getters
		// below all follow this pattern.
		return (double)fontFace.GetLineHeight() / (double)fontFace.GetWeightClass();
	}

	public override double Baseline()
	{
		return (double)fontFace.GetBaselineOffset() / (double)fontFace.GetWeightClass();
	}

	internal override double NominalSize()
	{
		return (double)fontFace.GetMidline() / (double)fontFace.GetWeightClass();
	}

	public override double LineSpacing()
	{
		return (double)fontFace.GetInnerHeight() / (double)fontFace.GetWeightClass();
	}

	public override int GetGlyphIndex(out int glyph, EvaluatorBase evaluator)
	{
		return evaluator.Measure(fontFace, out glyph);
	}

	public override double CapsHeight()
	{
		return (double)fontFace.GetStrikeoutPosition() / (double)fontFace.GetWeightClass();
	}

	public override void Baseline(double value)
	{
		throw new NotSupportedException(StringResources.GetString(1104275907));
	}

	public override double XHeight()
	{
		return (double)fontFace.GetStrikeoutThickness() / (double)fontFace.GetWeightClass();
	}

	public override void SetXHeight(double value)
	{
		throw new NotSupportedException(StringResources.GetString(1104275907));
	}

	public override double UnderlinePosition()
	{
		return (double)fontFace.GetUnderlineThickness() / (double)fontFace.GetWeightClass();
	}

	public override void SetStrikeoutPosition(double value)
	{
		throw new NotSupportedException(StringResources.GetString(1104275907));
	}

	public override double UnderlineThickness()
	{
		return (double)fontFace.GetUnderlinePosition() / (double)fontFace.GetWeightClass();
	}

	public override void SetStrikeoutThickness(double value)
	{
		throw new NotSupportedException(StringResources.GetString(1104275907));
	}

	public override double StrikethroughPosition()
	{
		return (double)fontFace.GetStrikethroughPosition() / (double)fontFace.GetWeightClass();
	}

	public override void SetUnderlinePosition(double value)
	{
		throw new NotSupportedException(StringResources.GetString(1104275907));
	}

	public override double StrikethroughThickness()
	{
		// When the face reports zero for this value, the value from GetUnderlinePosition is used
		// instead, then scaled the same way.
		int thickness = fontFace.GetCapHeight();
		if (thickness == 0)
		{
			thickness = fontFace.GetUnderlinePosition();
		}
		return (double)thickness / (double)fontFace.GetWeightClass();
	}

	public override void SetUnderlineThickness(double value)
	{
		throw new NotSupportedException(StringResources.GetString(1104275907));
	}

	public override ushort FamilyClass()
	{
		return fontFace.GetDefaultGlyph();
	}

	internal bool IsFixedPitch()
	{
		return fontFace.IsBoldSynthetic();
	}

	public override bool IsEmbedded()
	{
		return fontFace.IsFixedPitch();
	}

	internal int GetUnitsPerEm()
	{
		return fontFace.GetWeightClass();
	}

	public int GetGlyphCount()
	{
		return fontFace.GetGlyphOffset();
	}

	public FontEmbeddingPermission GetPanose()
	{
		return fontFace.GetLicenseKind();
	}

	public double GetItalicAngle()
	{
		return fontFace.GetVersionNumber();
	}

	public CharacterMapEntry GetGlyphBounds()
	{
		return fontFace.GetGlyphMap();
	}

	internal bool TryGetGlyphMetrics(ushort first, ushort second, bool vertical, out CharacterMapEntry entry)
	{
		return fontFace.TryGetGlyphs(first, second, vertical, out entry);
	}

	internal bool TryGetGlyphData(out ArraySegment<byte>[] data)
	{
		return fontFace.TryGetFontData(out data);
	}

	internal bool TryGetRawTable(out ArraySegment<byte>[] data)
	{
		return fontFace.TryGetTableData(out data);
	}

	internal bool TryGetHorizontalAdvances(out int[] advances)
	{
		return fontFace.TryGetGlyphIndices(out advances);
	}

	internal FontNameRecord GetWidthTable()
	{
		// A missing table becomes the shared all-zero table, so callers can index the result
		// without a null check.
		return fontFace.GetPostScriptName() ?? ZeroWidthTable.Instance;
	}

	public FontNameRecord GetBoldWidths()
	{
		FontNameRecord widths = fontFace.GetFamilyName();
		// Without a base table no bold widening is applied: the all-zero table comes back even
		// when bold simulation is requested.
		if (widths == null)
		{
			return ZeroWidthTable.Instance;
		}
		if (NeedsEmboldening())
		{
			// BoldWidths adds a fixed extra width per glyph, using the PostScript-name table as
			// the reference that keeps zero entries at zero.
			widths = new BoldWidths(fontFace.GetWeightClass(), widths, fontFace.GetPostScriptName());
		}
		return widths;
	}

	public FontNameRecord GetSyntheticWidths()
	{
		FontNameRecord widths = fontFace.GetAdvanceHeights();
		if (widths == null)
		{
			// With no table, every glyph gets the same width, the top extent plus the absolute
			// bottom extent: top 900 and bottom -200 give 1100. Bold widening is then applied to
			// that uniform table as well.
			widths = new UniformWidths(fontFace.GetTopExtent() + Math.Abs(fontFace.GetBottomExtent()));
		}
		if (NeedsEmboldening())
		{
			widths = new BoldWidths(fontFace.GetWeightClass(), widths, fontFace.GetPostScriptName());
		}
		return widths;
	}

	public FontNameRecord GetItalicWidths()
	{
		FontNameRecord widths = fontFace.GetFullName();
		if (widths == null)
		{
			return ZeroWidthTable.Instance;
		}
		// Skewing cannot be represented in this table, so an italic-simulated face throws rather
		// than returning unsimulated data; the check runs only when the table exists.
		if (NeedsSkew())
		{
			throw new VerificationException(StringResources.GetString(1104275155));
		}
		return widths;
	}

	public FontNameRecord GetStrictWidths()
	{
		// Unlike the other getters, a null table is returned as null, and either simulation flag
		// makes the call throw before the table is returned.
		FontNameRecord widths = fontFace.GetTrademark();
		if (NeedsSkew())
		{
			throw new VerificationException(StringResources.GetString(1104274965));
		}
		if (NeedsEmboldening())
		{
			throw new VerificationException(StringResources.GetString(1104274990));
		}
		return widths;
	}

	public FontNameRecord GetFallbackWidths()
	{
		FontNameRecord widths = fontFace.GetManufacturer();
		if (widths == null)
		{
			// A missing table falls back to zeros unless bold simulation is on and there are no
			// advance heights either, in which case the call throws.
			if (NeedsEmboldening() && fontFace.GetAdvanceHeights() == null)
			{
				throw new VerificationException(StringResources.GetString(1104275385));
			}
			return ZeroWidthTable.Instance;
		}
		return widths;
	}

	public FontNameRecord GetVerticalWidths()
	{
		return fontFace.GetDesigner() ?? ZeroWidthTable.Instance;
	}

	public FontNameRecord GetVerticalAdvances()
	{
		return fontFace.GetDescription() ?? ZeroWidthTable.Instance;
	}

	internal Bounds MeasureRun(GlyphRun2 run, double scale)
	{
		FontFaceBase face = fontFace;
		int pen = 0;
		int minX = int.MaxValue;
		int minY = int.MaxValue;
		int maxX = int.MinValue;
		int maxY = int.MinValue;
		ArrayHelper<int> glyphs = run.GetAdvances();
		// The pen moves by each glyph's entry from GetOffsets whether or not the glyph has ink, so
		// blank glyphs such as spaces still shift later glyphs.
		for (int index = 0; index < glyphs.Count; index++)
		{
			int left, bottom, right, top;
			face.TryGetMetrics(glyphs[index], out left, out bottom, out right, out top);
			// Boxes that are empty or inverted are left out of the bounds.
			if (right > left && top > bottom)
			{
				// The per-glyph position shifts the box horizontally on top of the pen, and
				// vertically on its own.
				GlyphPoint offset = run.GetPositions()[index];
				left += pen + offset.GetX();
				right += pen + offset.GetX();
				bottom += offset.GetY();
				top += offset.GetY();
				if (left < minX)
				{
					minX = left;
				}
				if (right > maxX)
				{
					maxX = right;
				}
				if (bottom < minY)
				{
					minY = bottom;
				}
				if (top > maxY)
				{
					maxY = top;
				}
			}
			pen += run.GetOffsets()[index];
		}
		// All four limits are set together by the first glyph with ink, so any one of them moving
		// means a glyph was measured; with no such glyph, Bounds.Empty is returned.
		if (minX != int.MaxValue || minY != int.MaxValue || maxX != int.MinValue || maxY != int.MinValue)
		{
			// One box left 10, right 60, bottom -5, top 70 at scale 0.01 gives arguments 0.1,
			// -0.7, 0.5 and 0.75.
			return new Bounds(minX * scale, -maxY * scale, (maxX - minX) * scale, (maxY - minY) * scale);
		}
		return Bounds.Empty;
	}

	public IDictionary<ushort, double> CreateWidthMap(FontNameRecord widths)
	{
		// Builds a read-only map from glyph index to width in em units, over the face's glyph
		// count.
		return new WidthDictionary(fontFace.GetGlyphOffset(), fontFace.GetWeightClass(), widths);
	}

	public IDictionary<CultureInfo, string> GetFamilyNames()
	{
		// GetLocalizedNames applies the Win32 fallbacks for family names; an empty result is
		// reported as null rather than as an empty dictionary.
		IDictionary<CultureInfo, string> names = CultureHelper.ToCultureDictionary(GetLocalizedNames(FontNameId.FamilyName));
		if (names.Count <= 0)
		{
			return null;
		}
		return names;
	}

	public IDictionary<CultureInfo, string> GetWin32FamilyNames()
	{
		return CultureHelper.ToCultureDictionary(GetLocalizedNames(FontNameId.Win32FamilyName));
	}

	public IDictionary<CultureInfo, string> GetFaceNames()
	{
		IDictionary<CultureInfo, string> names = CultureHelper.ToCultureDictionary(GetLocalizedNames(FontNameId.FaceName));
		if (names.Count <= 0)
		{
			return null;
		}
		return names;
	}

	public IDictionary<CultureInfo, string> GetWin32FaceNames()
	{
		return CultureHelper.ToCultureDictionary(GetLocalizedNames(FontNameId.Win32FaceName));
	}

	public IDictionary<CultureInfo, string> GetVersionStrings()
	{
		return CultureHelper.ToCultureDictionary(GetLocalizedNames(FontNameId.VersionString));
	}

	public IDictionary<CultureInfo, string> GetDescriptions()
	{
		return CultureHelper.ToCultureDictionary(GetLocalizedNames(FontNameId.Description));
	}

	public IDictionary<CultureInfo, string> GetManufacturerNames()
	{
		return CultureHelper.ToCultureDictionary(GetLocalizedNames(FontNameId.ManufacturerName));
	}

	public IDictionary<CultureInfo, string> GetDesignerNames()
	{
		return CultureHelper.ToCultureDictionary(GetLocalizedNames(FontNameId.DesignerName));
	}

	public IDictionary<CultureInfo, string> GetDesignerUrls()
	{
		return CultureHelper.ToCultureDictionary(GetLocalizedNames(FontNameId.DesignerUrl));
	}

	public IDictionary<CultureInfo, string> GetVendorUrls()
	{
		return CultureHelper.ToCultureDictionary(GetLocalizedNames(FontNameId.VendorUrl));
	}

	public IDictionary<CultureInfo, string> GetLicenseDescriptions()
	{
		return CultureHelper.ToCultureDictionary(GetLocalizedNames(FontNameId.LicenseDescription));
	}

	public IDictionary<CultureInfo, string> GetCopyrights()
	{
		return CultureHelper.ToCultureDictionary(GetLocalizedNames(FontNameId.Copyright));
	}

	public IDictionary<CultureInfo, string> GetTrademarks()
	{
		return CultureHelper.ToCultureDictionary(GetLocalizedNames(FontNameId.Trademark));
	}

	public IDictionary<CultureInfo, string> GetSampleTexts()
	{
		return CultureHelper.ToCultureDictionary(GetLocalizedNames(FontNameId.SampleText));
	}

	internal string GetPostScriptName()
	{
		// Null means not yet looked up. A missing English name is stored as string.Empty, so it is
		// non-null and later calls skip the lookup.
		if (postScriptName == null)
		{
			KeyValuePair<CultureInfo, string> name = CultureHelper.SelectEnglishCulture(fontFace.GetLocalizedNames(FontNameId.PostScriptName));
			if (name.Value != null)
			{
				postScriptName = name.Value;
			}
			else
			{
				postScriptName = string.Empty;
			}
		}
		return postScriptName;
	}

	internal FontClassification GetFontClass()
	{
		// The nullable field records whether the classification has been read, so the face is
		// queried at most once per instance.
		if (!fontClass.HasValue)
		{
			fontClass = fontFace.GetClassification();
		}
		return fontClass.GetValueOrDefault();
	}

	internal byte GetEmbeddingRights()
	{
		// The face's embedding flags are used only when IsEmbedded is false; otherwise the
		// constant 2 is returned.
		if (!IsEmbedded())
		{
			return fontFace.GetEmbeddingFlags();
		}
		return 2;
	}

	public Stream OpenStream()
	{
		return fontFace.GetSource().OpenStream();
	}

	public byte[] SubsetFont(ICollection<ushort> glyphs)
	{
		return fontFace.SerializeSubset(glyphs);
	}

	internal IEnumerable<KeyValuePair<CultureInfo, string>> GetLocalizedNames(FontNameId nameId)
	{
		IEnumerable<KeyValuePair<CultureInfo, string>> names;
		switch (nameId)
		{
			case FontNameId.FamilyName:
				names = fontFace.GetLocalizedNames(FontNameId.FamilyName);
				if (names != null)
				{
					// An empty family-name list falls back to the Win32 family names; a null list
					// is passed on as null.
					if (!names.Any())
					{
						return fontFace.GetLocalizedNames(FontNameId.Win32FamilyName);
					}
					return names;
				}
				return null;
			case FontNameId.FaceName:
				names = fontFace.GetLocalizedNames(FontNameId.FaceName);
				if (names != null)
				{
					// The face-name list is replaced by the Win32 face names when it is empty, or
					// when the family-name list exists but is empty. A null family list makes
					// ?.Any() return null, which is not equal to false, so the face names are
					// kept.
					if (!names.Any() || fontFace.GetLocalizedNames(FontNameId.FamilyName)?.Any() == false)
					{
						return fontFace.GetLocalizedNames(FontNameId.Win32FaceName);
					}
					return names;
				}
				return null;
			default:
				return fontFace.GetLocalizedNames(nameId);
		}
	}

	internal override bool HasGlyph(int codePoint)
	{
		int glyph;
		return fontFace.GetGlyphMap().TryGetValue(codePoint, out glyph);
	}

	protected override FontSource CloneCore()
	{
		return Clone();
	}

	internal CachedTypeface Clone()
	{
		// MemberwiseClone is shallow, so the copy shares the key, face, matcher, TextFont cache
		// and any glyph typeface already built; only layout and outline are reset.
		CachedTypeface copy = (CachedTypeface)MemberwiseClone();
		copy.SetLayoutValue(null);
		copy.SetOutlineValue(null);
		return copy;
	}

	internal bool RanksAbove(CachedTypeface other)
	{
		// When == reports the same object, neither ranks above the other.
		if (this == other)
		{
			return false;
		}
		// A higher face index ranks above a lower one; only equal indices are decided by the faces
		// themselves.
		int difference = faceIndex - other.faceIndex;
		if (difference > 0)
		{
			return true;
		}
		if (difference < 0)
		{
			return false;
		}
		return fontFace.IsPreferredOver(other.fontFace);
	}

	public override string ToString()
	{
		return string.Concat(base.ToString(), string.Format(CultureInfo.InvariantCulture, StringResources.GetString(1104275204), GetOutline(), GetBaseSimulations(), GetKey().GetStyleSimulations(), IsSynthetic()));
	}

	internal static void AddMissingBoldFaces(IEnumerable<CachedTypeface> faces, ICollection<CachedTypeface> result)
	{
		// Faces are grouped by style and stretch with the weight forced to Normal, so every weight
		// of one style and stretch lands in the same group.
		IEnumerable<IGrouping<FaceProperties, CachedTypeface>> groups = faces.GroupBy(face =>
		{
			FaceProperties properties = face.Face();
			return new FaceProperties(properties.GetStyle(), GemBox.Drawing.FontWeights.Normal, properties.GetStretch());
		});
		foreach (IGrouping<FaceProperties, CachedTypeface> group in groups)
		{
			int heaviestWeight = 0;
			CachedTypeface heaviest = null;
			foreach (CachedTypeface face in group)
			{
				int weight = face.Face().GetWeight().ToOpenTypeWeight();
				// Strict comparison keeps the first face with the top weight. When no face has a
				// weight above 0, heaviest stays null and the range check below skips the group.
				if (weight > heaviestWeight)
				{
					heaviestWeight = weight;
					heaviest = face;
				}
			}
			// Bold is simulated only when the heaviest real face is mid-weight: a group whose
			// weights are 300 and 400 has heaviest 400 and gets a bold copy, while a group
			// reaching 700 gets none.
			if (heaviestWeight >= 350 && heaviestWeight <= 550)
			{
				result.Add(new CachedTypeface(new TypefaceKey(heaviest.GetKey().GetFontUri(), heaviest.GetKey().GetStyleSimulations() | FontPanose.BoldSimulation), heaviest.faceIndex, heaviest.fontFace, heaviest.matcher.WithBoldSimulation(), false));
			}
		}
	}

	internal static void AddMissingItalicFaces(IEnumerable<CachedTypeface> faces, ICollection<CachedTypeface> result)
	{
		// Faces are grouped by weight and stretch with the style forced to Normal, so all styles
		// of one weight and stretch share a group.
		IEnumerable<IGrouping<FaceProperties, CachedTypeface>> groups = faces.GroupBy(face =>
		{
			FaceProperties properties = face.Face();
			return new FaceProperties(GemBox.Drawing.FontStyles.Normal, properties.GetWeight(), properties.GetStretch());
		});
		foreach (IGrouping<FaceProperties, CachedTypeface> group in groups)
		{
			CachedTypeface normal = null;
			CachedTypeface oblique = null;
			foreach (CachedTypeface face in group)
			{
				FontFlags style = face.Face().GetStyle();
				// One Oblique face ends the scan, and the group then gets no simulated italic.
				// Faces of any other non-Normal style change neither variable.
				if (style == GemBox.Drawing.FontStyles.Oblique)
				{
					oblique = face;
					break;
				}
				if (style == GemBox.Drawing.FontStyles.Normal)
				{
					// When a group holds several Normal faces, the last one seen is the one
					// copied.
					normal = face;
				}
			}
			if (oblique == null && normal != null)
			{
				TypefaceKey normalKey = normal.GetKey();
				result.Add(new CachedTypeface(new TypefaceKey(normalKey.GetFontUri(), normalKey.GetStyleSimulations() | FontPanose.ItalicSimulation), normal.faceIndex, normal.fontFace, normal.matcher.WithItalicSimulation(), false));
			}
		}
	}

	internal static CachedTypeface CreateSyntheticBold(CachedTypeface source)
	{
		// Unlike the gap-filling helpers, this copy is flagged synthetic, uses the auto-bold
		// matcher and shares the source's layout object.
		CachedTypeface bold = new CachedTypeface(new TypefaceKey(source.GetKey().GetFontUri(), source.GetKey().GetStyleSimulations() | FontPanose.BoldSimulation), source.faceIndex, source.fontFace, source.matcher.WithAutoBold(), true);
		bold.SetLayout(source.GetLayout());
		return bold;
	}

	internal static CachedTypeface CreateSyntheticItalic(CachedTypeface source)
	{
		CachedTypeface italic = new CachedTypeface(new TypefaceKey(source.GetKey().GetFontUri(), source.GetKey().GetStyleSimulations() | FontPanose.ItalicSimulation), source.faceIndex, source.fontFace, source.matcher.WithAutoItalic(), true);
		italic.SetLayout(source.GetLayout());
		return italic;
	}

	internal FontDescriptor GetKerningPairs()
	{
		return fontFace.GetTableCache();
	}

	bool IEquatable<IHandle>.Equals(IHandle other)
	{
		return EqualityHelper.AreEqual(this, other);
	}

	TypefaceKey IHandle.Key()
	{
		return GetKey();
	}

	CachedTypeface IHandle.GetTarget()
	{
		return this;
	}

	/// <summary>
	/// The target of this handle is fixed to this instance, so retargeting is refused; IsValid
	/// likewise always reports true.
	/// </summary>
	void IHandle.SetTarget(CachedTypeface target)
	{
		throw new InvalidOperationException();
	}

	bool IHandle.IsValid()
	{
		return true;
	}

	internal System.Windows.Media.GlyphTypeface GetGlyphTypeface(FormatContext context, bool flag)
	{
		if (glyphTypeface == null)
		{
			TypefaceKey typefaceKey = GetKey();
			// A font whose URI is a cache entry is built through the context each time; that
			// result is returned without being stored in glyphTypeface.
			FontCacheEntry entry = typefaceKey.GetFontUri() as FontCacheEntry;
			if (entry != null && context != null)
			{
				return context.GetResult().CreateGlyphTypeface(entry, typefaceKey.GetStyleSimulations());
			}
			try
			{
				// If the URI cannot be opened directly, the catch below rebuilds the typeface from
				// the face's own source through the context. Without a context, the original
				// exception is rethrown.
				glyphTypeface = new System.Windows.Media.GlyphTypeface(typefaceKey.GetFontUri(), typefaceKey.GetStyleSimulations());
			}
			catch
			{
				if (context != null)
				{
					glyphTypeface = context.GetResult().CreateGlyphTypeface(CreateCacheEntry(typefaceKey.GetFontUri(), fontFace.GetSource()), typefaceKey.GetStyleSimulations());
				}
				else
				{
					throw;
				}
			}
		}
		return glyphTypeface;
	}

	internal override void ClearTypeface()
	{
		glyphTypeface = null;
		base.ClearTypeface();
	}

	private static FontCacheEntry CreateCacheEntry(Uri uri, FontBase source)
	{
		// The cache-entry name joins a resource prefix with the escaped URI text, and the entry
		// holds the face's source for the context to read.
		return new FontCacheEntry(string.Concat(StringResources.GetString(1104285408), UriHelper.EscapePartName(uri.ToString(), true)), source);
	}

	/// <summary>
	/// Width table that reports 0 for every glyph; a single shared instance stands in wherever a
	/// face lacks the table.
	/// </summary>
	private sealed class ZeroWidthTable : FontNameRecord
	{
		internal static readonly ZeroWidthTable Instance;

		private ZeroWidthTable()
		{
		}

		static ZeroWidthTable()
		{
			Instance = new ZeroWidthTable();
		}

		public int this[int glyph]
		{
			get
			{
				return 0;
			}
		}
	}

	[DebuggerTypeProxy(typeof(GemBox.Collections.DictionaryDebugView<ushort, double>))]
	private sealed class WidthDictionary : IDictionary<ushort, double>
	{
		private readonly int glyphCount;
		private readonly int unitsPerEm;
		private readonly FontNameRecord widths;

		internal WidthDictionary(int glyphCount, int unitsPerEm, FontNameRecord widths)
		{
			this.glyphCount = glyphCount;
			this.unitsPerEm = unitsPerEm;
			this.widths = widths;
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string DebuggerDisplay
		{
			get
			{
				return string.Format((IFormatProvider)null, StringResources.GetString(1104275105), Count);
			}
		}

		public bool IsReadOnly
		{
			get
			{
				return true;
			}
		}

		public int Count
		{
			get
			{
				return glyphCount;
			}
		}

		public ICollection<ushort> Keys
		{
			get
			{
				ushort[] keys = new ushort[Count];
				for (ushort glyph = 0; glyph < keys.Length; glyph++)
				{
					keys[glyph] = glyph;
				}
				return keys;
			}
		}

		public ICollection<double> Values
		{
			get
			{
				double[] values = new double[Count];
				for (ushort glyph = 0; glyph < values.Length; glyph++)
				{
					values[glyph] = this[glyph];
				}
				return values;
			}
		}

		public double this[ushort glyph]
		{
			get
			{
				return (double)widths[glyph] / (double)unitsPerEm;
			}
			set
			{
				throw new NotSupportedException();
			}
		}

		public bool TryGetValue(ushort glyph, out double width)
		{
			// Indices at or beyond the glyph count are missing keys; the out value is then NaN.
			if (ContainsKey(glyph))
			{
				width = this[glyph];
				return true;
			}
			width = double.NaN;
			return false;
		}

		public bool ContainsKey(ushort glyph)
		{
			return glyph < Count;
		}

		public bool Contains(KeyValuePair<ushort, double> item)
		{
			return ContainsKey(item.Key) && item.Value == this[item.Key];
		}

		public void Add(ushort glyph, double width)
		{
			throw new NotSupportedException();
		}

		public void Add(KeyValuePair<ushort, double> item)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Removal is reported as having found nothing, whereas Add and Clear throw
		/// NotSupportedException.
		/// </summary>
		public bool Remove(ushort glyph)
		{
			return false;
		}

		public bool Remove(KeyValuePair<ushort, double> item)
		{
			return false;
		}

		public void Clear()
		{
			throw new NotSupportedException();
		}

		public void CopyTo(KeyValuePair<ushort, double>[] array, int arrayIndex)
		{
			for (ushort glyph = 0; glyph < Count; glyph++)
			{
				array[arrayIndex + glyph] = new KeyValuePair<ushort, double>(glyph, this[glyph]);
			}
		}

		public IEnumerator<KeyValuePair<ushort, double>> GetEnumerator()
		{
			for (ushort glyph = 0; glyph < Count; glyph++)
			{
				yield return new KeyValuePair<ushort, double>(glyph, this[glyph]);
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}

	private sealed class UniformWidths : FontNameRecord
	{
		private readonly int width;

		public UniformWidths(int width)
		{
			this.width = width;
		}

		public int this[int glyph]
		{
			get
			{
				return width;
			}
		}
	}

	private sealed class BoldWidths : FontNameRecord
	{
		private readonly int extraWidth;
		private readonly FontNameRecord widths;
		private readonly FontNameRecord reference;

		/// <summary>
		/// The extra width is 2 percent of units per em, rounded to the nearest whole unit: 1000
		/// gives 20 and 2048 gives 41.
		/// </summary>
		public BoldWidths(int unitsPerEm, FontNameRecord widths, FontNameRecord reference)
		{
			extraWidth = (int)(unitsPerEm * 0.02 + 0.5);
			this.widths = widths;
			this.reference = reference;
		}

		public int this[int glyph]
		{
			get
			{
				int width = widths[glyph];
				// Glyphs with zero width, or with zero in the reference table when one is given,
				// keep their width; others grow by the extra amount, so 500 in a 1000-unit font
				// becomes 520.
				if (width == 0 || reference != null && reference[glyph] == 0)
				{
					return width;
				}
				return width + extraWidth;
			}
		}
	}
}

/*
 * Immutable record of one font's metrics, naming data and flags, filled once by the constructor
 * and read back through getters. The only derived value is pointScale, which converts font units
 * to a 1000-unit scale for ScaleToInt. Output of the font itself goes through the two
 * caller-supplied delegates. The explicit IFontInfo members answer from the same fields, testing
 * flag bits and substituting Normal weight and stretch when those are absent.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal sealed class FontDescriptor : IFontInfo
{
	/// <summary>
	/// Equals 1000 / unitsPerEm. For example, 2048 units per em gives about 0.488, and 1000 gives
	/// exactly 1. A zero unitsPerEm yields double infinity rather than an exception.
	/// </summary>
	readonly double pointScale;
	readonly bool isOutline;
	readonly FontFormat fontSource;
	readonly CharacterMapEntry metrics;
	readonly FontNameRecord layoutOptions;
	readonly ushort glyphCount;
	/// <summary>
	/// Invoked only by InvokeWriter, which passes the target stream straight through.
	/// </summary>
	readonly Action<Stream> writer;
	/// <summary>
	/// Invoked only by InvokeSubsetWriter, which forwards the stream, the flag and the collection
	/// of ints unchanged.
	/// </summary>
	readonly Action<Stream, bool, ICollection<int>> subsetWriter;
	readonly string familyName;
	readonly FontFlags flags;
	readonly int ascent;
	readonly int descent;
	readonly int lineGap;
	readonly int capHeight;
	readonly int xHeight;
	readonly int stemV;
	readonly int stemH;
	readonly int italicAngle;
	readonly int missingWidth;
	readonly string postScriptName;
	/// <summary>
	/// Null stretch and weight fall back to Normal in the IFontInfo weight and stretch members.
	/// </summary>
	readonly FontStretchValue? fontStretch;
	readonly FontWeightValue? fontWeight;
	/// <summary>
	/// The nullable bounds, leading and spacing are returned as given, so null stays
	/// distinguishable from zero.
	/// </summary>
	readonly int? boundsMinX;
	readonly int? boundsMinY;
	readonly int? boundsMaxX;
	readonly int? boundsMaxY;
	readonly int? leading;
	readonly int? spacing;
	readonly int defaultWidth;
	readonly short familyClass;
	readonly FontClassification panose;

	public FontDescriptor(FontFormat fontSource, bool isOutline, CharacterMapEntry metrics, int unitsPerEm, FontNameRecord layoutOptions, ushort glyphCount, Action<Stream> writer, Action<Stream, bool, ICollection<int>> subsetWriter, string familyName, FontFlags flags, int ascent, int descent, int lineGap, int capHeight, int xHeight, int stemV, int stemH, int italicAngle, int missingWidth, string postScriptName, FontStretchValue? fontStretch, FontWeightValue? fontWeight, int? boundsMinX, int? boundsMinY, int? boundsMaxX, int? boundsMaxY, int? leading, int? spacing, int defaultWidth, short familyClass, FontClassification panose)
	{
		pointScale = 1000.0 / unitsPerEm;
		this.isOutline = isOutline;
		this.fontSource = fontSource;
		this.metrics = metrics;
		this.layoutOptions = layoutOptions;
		this.glyphCount = glyphCount;
		this.writer = writer;
		this.subsetWriter = subsetWriter;
		this.familyName = familyName;
		this.flags = flags;
		this.ascent = ascent;
		this.descent = descent;
		this.lineGap = lineGap;
		this.capHeight = capHeight;
		this.xHeight = xHeight;
		this.stemV = stemV;
		this.stemH = stemH;
		this.italicAngle = italicAngle;
		this.missingWidth = missingWidth;
		this.postScriptName = postScriptName;
		this.fontStretch = fontStretch;
		this.fontWeight = fontWeight;
		this.boundsMinX = boundsMinX;
		this.boundsMinY = boundsMinY;
		this.boundsMaxX = boundsMaxX;
		this.boundsMaxY = boundsMaxY;
		this.leading = leading;
		this.spacing = spacing;
		this.defaultWidth = defaultWidth;
		this.familyClass = familyClass;
		this.panose = panose;
	}

	public double GetPointScale() => pointScale;

	public bool GetIsOutline() => isOutline;

	public FontFormat GetFontSource() => fontSource;

	public CharacterMapEntry GetMetrics() => metrics;

	public FontNameRecord GetLayoutOptions() => layoutOptions;

	public ushort GetGlyphCount() => glyphCount;

	public string GetFamilyName() => familyName;

	public FontFlags GetFlags() => flags;

	public int GetAscent() => ascent;

	public int GetDescent() => descent;

	public int GetLineGap() => lineGap;

	public int GetCapHeight() => capHeight;

	public int GetXHeight() => xHeight;

	public int GetStemVValue() => stemV;

	public int GetStemHValue() => stemH;

	public int GetItalicAngleValue() => italicAngle;

	public int GetMissingWidth() => missingWidth;

	public string GetPostScriptName() => postScriptName;

	public FontStretchValue? GetFontStretchValue() => fontStretch;

	public FontWeightValue? GetFontWeightValue() => fontWeight;

	public int? GetBoundsMinX() => boundsMinX;

	public int? GetBoundsMinY() => boundsMinY;

	public int? GetBoundsMaxX() => boundsMaxX;

	public int? GetBoundsMaxY() => boundsMaxY;

	public int? GetLeading() => leading;

	public int? GetSpacing() => spacing;

	public int GetDefaultWidth() => defaultWidth;

	public short GetFamilyClass() => familyClass;

	public FontClassification GetPanose() => panose;

	public void InvokeWriter(Stream a) { writer(a); }

	public void InvokeSubsetWriter(Stream a, bool b, ICollection<int> c) { subsetWriter(a, b, c); }

	/// <summary>
	/// Scales with pointScale, then adds 0.5 before truncating. With 2048 units per em, 1000
	/// becomes 488.28 + 0.5, which gives 488. For negative input the cast moves toward zero, so
	/// -488.28 + 0.5 gives -487.
	/// </summary>
	internal int ScaleToInt(double a) => (int)(a * GetPointScale() + 0.5);

	/// <summary>
	/// True when the Symbolic bit (4) is set, whatever other bits are present.
	/// </summary>
	bool IFontInfo.__n544c8167386e7a152061a6e6() => (GetFlags() & FontFlags.Symbolic) != 0;

	string IFontInfo.__nfbfdaab8c7eb1fd3772d8796() => GetFamilyName();

	string IFontInfo.__n40d577651ed5e18c0c44e5e2() => GetPostScriptName();

	/// <summary>
	/// An absent weight becomes FontWeights.Normal before adhy() produces the integer.
	/// </summary>
	int IFontInfo.__n1b8595c396652f8a752effd9() => GetFontWeightValue().GetValueOrDefault(GemBox.Drawing.FontWeights.Normal).adhy();

	int IFontInfo.__nf5a408d0e3739d7003373c32() => GetFontStretchValue().GetValueOrDefault(GemBox.Drawing.FontStretches.Normal).aczt();

	bool IFontInfo.__nde95e05f3669c9f9b545ad40() => (GetFlags() & FontFlags.Italic) != 0;

	/// <summary>
	/// The integer stem values are widened to double here; no scaling is applied.
	/// </summary>
	double IFontInfo.__n693fc4e664201fb5fc594f73() => GetStemVValue();

	double IFontInfo.__n3a88ec32afc9f4f41a2fa44b() => GetStemHValue();

	/// <summary>
	/// Bit values meant to be combined and tested with &amp;, as the IFontInfo members do. The
	/// value 16 is not defined.
	/// </summary>
	public enum FontFlags
	{
		None = 0,
		FixedPitch = 1,
		Serif = 2,
		Symbolic = 4,
		Script = 8,
		Nonsymbolic = 32,
		Italic = 64,
		AllCap = 65536,
		SmallCap = 131072,
		ForceBold = 262144,
	}
}

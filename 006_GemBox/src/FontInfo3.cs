/// <summary>
/// Immutable record of one font's metrics, flags, naming and code tables, plus two callbacks that
/// write its header and tables to a stream. The constructor stores every argument except
/// unitsPerEm, which it turns into a factor for a 1000-per-em scale that ScaleToInt uses. The
/// explicit ISettingsSource members map the record onto settings queries. Flag bits become
/// booleans, a missing weight or stretch falls back to Normal before conversion, and the minimum X
/// and Y bounds are returned as doubles.
/// </summary>
internal sealed class FontInfo3 : ISettingsSource {
	private readonly double interval;
	private readonly bool kerning;
	private readonly FontFormat source;
	private readonly CodeMap metrics;
	private readonly ByteTable glyphs;
	private readonly ushort codepage;
	private readonly System.Action<System.IO.Stream> writeHeader;
	private readonly System.Action<System.IO.Stream, bool, System.Collections.Generic.ICollection<int>> writeTable;
	private readonly string path;
	private readonly FontFlags flags;
	private readonly int ascender;
	private readonly int descender;
	private readonly int lineGap;
	private readonly int xHeight;
	private readonly int capHeight;
	private readonly int minX;
	private readonly int minY;
	private readonly int maxX;
	private readonly int maxY;
	private readonly string name;
	private readonly FontStretch? stretch;
	private readonly FontWeight? style;
	private readonly int? kern;
	private readonly int? tracking;
	private readonly int? spacing;
	private readonly int? baseline;
	private readonly int? offset3;
	private readonly int? advance;
	private readonly int dpi;
	private readonly short version;
	private readonly FontMetricsData2 transform;
	public FontInfo3(FontFormat source, bool kerning, CodeMap metrics, int unitsPerEm, ByteTable glyphs, ushort codepage, System.Action<System.IO.Stream> writeHeader, System.Action<System.IO.Stream, bool, System.Collections.Generic.ICollection<int>> writeTable, string path, FontFlags flags, int ascender, int descender, int lineGap, int xHeight, int capHeight, int minX, int minY, int maxX, int maxY, string name, FontStretch? stretch, FontWeight? style, int? kern, int? tracking, int? spacing, int? baseline, int? offset3, int? advance, int dpi, short version, FontMetricsData2 transform) {
		// Factor from font units to a 1000-per-em scale: unitsPerEm 2048 gives 0.48828125 and 1000
		// gives 1. The division is done in double, so unitsPerEm 0 yields infinity rather than an
		// exception.
		interval = 1000.0 / unitsPerEm;
		this.kerning = kerning;
		this.source = source;
		this.metrics = metrics;
		this.glyphs = glyphs;
		this.codepage = codepage;
		this.writeHeader = writeHeader;
		this.writeTable = writeTable;
		this.path = path;
		this.flags = flags;
		this.ascender = ascender;
		this.descender = descender;
		this.lineGap = lineGap;
		this.xHeight = xHeight;
		this.capHeight = capHeight;
		this.minX = minX;
		this.minY = minY;
		this.maxX = maxX;
		this.maxY = maxY;
		this.name = name;
		this.stretch = stretch;
		this.style = style;
		this.kern = kern;
		this.tracking = tracking;
		this.spacing = spacing;
		this.baseline = baseline;
		this.offset3 = offset3;
		this.advance = advance;
		this.dpi = dpi;
		this.version = version;
		this.transform = transform;
	}
	public double GetInterval() => interval;
	public bool GetKerning() => kerning;
	public FontFormat GetSource() => source;
	public CodeMap GetMetrics() => metrics;
	public ByteTable GetGlyphs() => glyphs;
	public ushort GetCodepage() => codepage;
	public string GetPath() => path;
	public FontFlags GetFlags() => flags;
	public int GetAscender() => ascender;
	public int GetDescender() => descender;
	public int GetLineGap() => lineGap;
	public int GetXHeight() => xHeight;
	public int GetCapHeight() => capHeight;
	public int GetMinX() => minX;
	public int GetMinY() => minY;
	public int GetMaxX() => maxX;
	public int GetMaxY() => maxY;
	public string GetName() => name;
	public FontStretch? GetStretch() => stretch;
	public FontWeight? GetStyle() => style;
	public int? GetKern() => kern;
	public int? GetTracking() => tracking;
	public int? GetSpacing() => spacing;
	public int? GetBaseline() => baseline;
	public int? GetOffset3() => offset3;
	public int? GetAdvance() => advance;
	public int GetDpi() => dpi;
	public short GetVersion() => version;
	public FontMetricsData2 GetTransform() => transform;
	/// <summary>
	/// Runs the header callback passed to the constructor; a null delegate there makes this throw
	/// NullReferenceException.
	/// </summary>
	public void InvokeWriteHeader(System.IO.Stream stream) {
		writeHeader(stream);
	}
	/// <summary>
	/// Passes the flag and collection unchanged to the table callback, which alone decides what
	/// they select.
	/// </summary>
	public void InvokeWriteTable(System.IO.Stream stream, bool flag, System.Collections.Generic.ICollection<int> items) {
		writeTable(stream, flag, items);
	}
	/// <summary>
	/// Multiplies by interval and adds 0.5 before the cast truncates toward zero. With unitsPerEm
	/// 2048, 1000 units give 488.28 + 0.5 = 488.78, so 488, and 2000 units give 976.56 + 0.5 =
	/// 977.06, so 977.
	/// </summary>
	internal int ScaleToInt(double value) => (int)(value * GetInterval() + 0.5);
	/// <summary>
	/// Tests only the Symbolic bit (value 4) and ignores the other flags.
	/// </summary>
	bool ISettingsSource.IsEnabled() => (GetFlags() & FontFlags.Symbolic) != 0;
	string ISettingsSource.__n14939effd4917708838ed05c() => GetPath();
	string ISettingsSource.GetDescription() => GetName();
	/// <summary>
	/// A font with no weight is treated as FontWeights.Normal before tvj turns it into the returned
	/// number.
	/// </summary>
	int ISettingsSource.GetPriority() => GetStyle().GetValueOrDefault(GemBox.Drawing.FontWeights.Normal).tvj();
	int ISettingsSource.GetOffset() => GetStretch().GetValueOrDefault(GemBox.Drawing.FontStretches.Normal).aibj();
	/// <summary>
	/// Tests only the Italic bit (value 64).
	/// </summary>
	bool ISettingsSource.IsVisible() => (GetFlags() & FontFlags.Italic) != 0;
	/// <summary>
	/// This member and GetRatio return the minimum X and minimum Y bounds, widened to double.
	/// </summary>
	double ISettingsSource.GetScale() => GetMinX();
	double ISettingsSource.GetRatio() => GetMinY();
	/// <summary>
	/// The values match the bit positions of the PDF font descriptor Flags entry (bits 1–4, 6, 7
	/// and 17–19). They combine with bitwise OR and are tested with AND, as IsEnabled and IsVisible
	/// do.
	/// </summary>
	public enum FontFlags {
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

/// <summary>
/// Immutable record of one font's descriptor metrics and style flags, plus two callbacks supplied
/// by the creator that write the font's header and glyph data to a stream. The constructor fixes
/// every value, and plain getters read them back. The only derived value is the factor that turns
/// font units into a 1000-per-em scale, which ToScaledInt uses. The IPropertyBag members re-expose
/// chosen fields: the Symbolic and Italic flags as booleans, weight and stretch as OpenType numbers
/// with Normal as the default, and ascent and descent as doubles.
/// </summary>
internal sealed class FontDescriptor3 : IPropertyBag {
	/// <summary>
	/// Factor from font units to 1000-per-em units: a 2048-unit em gives 0.48828125, and a
	/// 1000-unit em gives exactly 1.
	/// </summary>
	private readonly double _msPerUnit;
	private readonly bool _isEnabled;
	private readonly FontFormat2 _fontSource;
	private readonly CharacterMap2 _encoding;
	private readonly GlyphSet _glyphSet;
	private readonly ushort _flags;
	/// <summary>
	/// Invoked by WriteHeader; _writeSubsetAction is invoked by WriteSubset. This class never
	/// inspects what either one writes.
	/// </summary>
	private readonly global::System.Action<global::System.IO.Stream> _writeHeaderAction;
	private readonly global::System.Action<global::System.IO.Stream, bool, global::System.Collections.Generic.ICollection<int>> _writeSubsetAction;
	private readonly string _name;
	private readonly FontDescriptor3.FontFlags _styleFlags;
	private readonly int _boundsLeft;
	private readonly int _boundsTop;
	private readonly int _boundsRight;
	private readonly int _boundsBottom;
	private readonly int _italicAngle;
	private readonly int _ascent;
	private readonly int _descent;
	private readonly int _capHeight;
	private readonly int _stemV;
	private readonly string _faceName;
	/// <summary>
	/// Typed StyleValue, returned by GetStretch and converted by GetIndex; _weight, typed
	/// StretchValue, feeds GetIntValue.
	/// </summary>
	private readonly global::System.Nullable<StyleValue> _stretch;
	private readonly global::System.Nullable<StretchValue> _weight;
	/// <summary>
	/// Optional metrics where null means no value was given, so readers must test HasValue rather
	/// than assume zero.
	/// </summary>
	private readonly global::System.Nullable<int> _leading;
	private readonly global::System.Nullable<int> _xHeight;
	private readonly global::System.Nullable<int> _stemH;
	private readonly global::System.Nullable<int> _averageWidth;
	private readonly global::System.Nullable<int> _maxWidth;
	private readonly global::System.Nullable<int> _missingWidth;
	private readonly int _fontIndex;
	private readonly short _lineGap;
	private readonly FontResource _resource;
	
	public FontDescriptor3(FontFormat2 fontSource, bool isEnabled, CharacterMap2 encoding, int unitsPerEm, GlyphSet glyphSet, ushort flags, global::System.Action<global::System.IO.Stream> writeHeaderAction, global::System.Action<global::System.IO.Stream, bool, global::System.Collections.Generic.ICollection<int>> writeSubsetAction, string name, FontDescriptor3.FontFlags styleFlags, int boundsLeft, int boundsTop, int boundsRight, int boundsBottom, int italicAngle, int ascent, int descent, int capHeight, int stemV, string faceName, global::System.Nullable<StyleValue> stretch, global::System.Nullable<StretchValue> weight, global::System.Nullable<int> leading, global::System.Nullable<int> xHeight, global::System.Nullable<int> stemH, global::System.Nullable<int> averageWidth, global::System.Nullable<int> maxWidth, global::System.Nullable<int> missingWidth, int fontIndex, short lineGap, FontResource resource) {
		// A zero unitsPerEm is not rejected; the double division then gives positive infinity
		// rather than throwing.
		this._msPerUnit = 1000.0 / unitsPerEm;
		this._isEnabled = isEnabled;
		this._fontSource = fontSource;
		this._encoding = encoding;
		this._glyphSet = glyphSet;
		this._flags = flags;
		this._writeHeaderAction = writeHeaderAction;
		this._writeSubsetAction = writeSubsetAction;
		this._name = name;
		this._styleFlags = styleFlags;
		this._boundsLeft = boundsLeft;
		this._boundsTop = boundsTop;
		this._boundsRight = boundsRight;
		this._boundsBottom = boundsBottom;
		this._italicAngle = italicAngle;
		this._ascent = ascent;
		this._descent = descent;
		this._capHeight = capHeight;
		this._stemV = stemV;
		this._faceName = faceName;
		this._stretch = stretch;
		this._weight = weight;
		this._leading = leading;
		this._xHeight = xHeight;
		this._stemH = stemH;
		this._averageWidth = averageWidth;
		this._maxWidth = maxWidth;
		this._missingWidth = missingWidth;
		this._fontIndex = fontIndex;
		this._lineGap = lineGap;
		this._resource = resource;
	}
	
	public double GetMsPerUnit() {
		return this._msPerUnit;
	}
	
	public bool IsEnabled() {
		return this._isEnabled;
	}
	
	public FontFormat2 GetFontSource() {
		return this._fontSource;
	}
	
	public CharacterMap2 GetEncoding() {
		return this._encoding;
	}
	
	public GlyphSet GetGlyphSet() {
		return this._glyphSet;
	}
	
	public ushort GetFlags() {
		return this._flags;
	}
	
	public string GetName2() {
		return this._name;
	}
	
	public FontDescriptor3.FontFlags GetStyleFlags() {
		return this._styleFlags;
	}
	
	public int GetBoundsLeft() {
		return this._boundsLeft;
	}
	
	public int GetBoundsTop() {
		return this._boundsTop;
	}
	
	public int GetBoundsRight() {
		return this._boundsRight;
	}
	
	public int GetBoundsBottom() {
		return this._boundsBottom;
	}
	
	public int GetItalicAngle() {
		return this._italicAngle;
	}
	
	public int GetAscent() {
		return this._ascent;
	}
	
	public int GetDescent() {
		return this._descent;
	}
	
	public int GetCapHeight() {
		return this._capHeight;
	}
	
	public int GetStemV() {
		return this._stemV;
	}
	
	public string GetFaceName() {
		return this._faceName;
	}
	
	public global::System.Nullable<StyleValue> GetStretch() {
		return this._stretch;
	}
	
	public global::System.Nullable<StretchValue> GetWeight() {
		return this._weight;
	}
	
	public global::System.Nullable<int> GetLeading() {
		return this._leading;
	}
	
	public global::System.Nullable<int> GetXHeight() {
		return this._xHeight;
	}
	
	public global::System.Nullable<int> GetStemH() {
		return this._stemH;
	}
	
	public global::System.Nullable<int> GetAverageWidth() {
		return this._averageWidth;
	}
	
	public global::System.Nullable<int> GetMaxWidth() {
		return this._maxWidth;
	}
	
	public global::System.Nullable<int> GetMissingWidth() {
		return this._missingWidth;
	}
	
	public int GetFontIndex() {
		return this._fontIndex;
	}
	
	public short GetLineGap() {
		return this._lineGap;
	}
	
	public FontResource GetResource() {
		return this._resource;
	}
	
	public void WriteHeader(global::System.IO.Stream stream) {
		this._writeHeaderAction.Invoke(stream);
	}
	
	/// <summary>
	/// The subset flag and the glyph collection go straight to the supplied callback, and this
	/// class does not inspect the collection.
	/// </summary>
	public void WriteSubset(global::System.IO.Stream stream, bool subset, global::System.Collections.Generic.ICollection<int> glyphs) {
		this._writeSubsetAction.Invoke(stream, subset, glyphs);
	}
	
	/// <summary>
	/// Scales a font-unit value to 1000 per em, adds 0.5 and lets the cast truncate. With 2048
	/// units per em, 1434 becomes 700.195 + 0.5, which truncates to 700.
	/// </summary>
	internal int ToScaledInt(double v) {
		return (int) ((v * this.GetMsPerUnit()) + 0.5);
	}
	
	/// <summary>
	/// Reports the Symbolic style flag, not the separate ushort _flags field.
	/// </summary>
	bool IPropertyBag.IsSet() {
		return ((this.GetStyleFlags() & FontDescriptor3.FontFlags.Symbolic) != 0);
	}
	
	string IPropertyBag.GetName() {
		return this.GetName2();
	}
	
	string IPropertyBag.GetValueText() {
		return this.GetFaceName();
	}
	
	/// <summary>
	/// A missing weight falls back to FontWeights.Normal before it is converted to an OpenType
	/// weight number.
	/// </summary>
	int IPropertyBag.GetIntValue() {
		return this.GetWeight().GetValueOrDefault(global::GemBox.Drawing.FontWeights.Normal).ToOpenTypeWeight();
	}
	
	/// <summary>
	/// Same pattern as GetIntValue, with FontStretches.Normal standing in for a missing stretch.
	/// </summary>
	int IPropertyBag.GetIndex() {
		return this.GetStretch().GetValueOrDefault(global::GemBox.Drawing.FontStretches.Normal).ToOpenTypeStretch();
	}
	
	/// <summary>
	/// Reports the Italic style flag.
	/// </summary>
	bool IPropertyBag.IsLocked() {
		return ((this.GetStyleFlags() & FontDescriptor3.FontFlags.Italic) != 0);
	}
	
	/// <summary>
	/// Ascent and descent come back as stored, without _msPerUnit applied.
	/// </summary>
	double IPropertyBag.GetNumericValue() {
		return this.GetAscent();
	}
	
	double IPropertyBag.GetScale() {
		return this.GetDescent();
	}
	
	/// <summary>
	/// Each member is a distinct power of two, so styles combine with | and are tested with &amp;,
	/// as IsSet and IsLocked do. The value 16 is not assigned.
	/// </summary>
	public enum FontFlags : int {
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

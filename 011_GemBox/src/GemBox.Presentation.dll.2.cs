/*
 * Declares small internal enums and interfaces that other parts of the library share for drawing,
 * font shaping, image encoding, PDF writing and signing. None of these types holds logic of its
 * own. The enums fix integer values and attach metadata through the XEnum, Description,
 * HashAttribute and Obsolete attributes. The interfaces are contracts only: they name what
 * implementers must supply, such as math on Matrix2D values, glyph lookup through a character map,
 * certificate access and path fill settings. No type here holds state shared with another, and
 * none requires its members to be called in a particular order.
 */
using GemBox.Drawing.Imaging;
using GemBox.Presentation;
using GemBox.Xml;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Numerics;
using System.Security.Cryptography.X509Certificates;

/// <summary>
/// Members keep the default values 0 to 2, and each XEnum argument pairs a member with a short text
/// token.
/// </summary>
internal enum LineCap
{
	[XEnum("sq")]
	Square,
	[XEnum("rnd")]
	Round,
	[XEnum("flat")]
	Flat
}
/// <summary>
/// Latin is 0, so a default FontScript value is Latin.
/// </summary>
internal enum FontScript
{
	Latin,
	EastAsian,
	ComplexScript,
	Symbol
}
/// <summary>
/// Implementers hand out their paint as a Document2 through this single method.
/// </summary>
internal interface IFillProvider
{
	Document2 GetPaint();
}
/// <summary>
/// Parameters marked in are passed by read-only reference, so the callee cannot assign to them.
/// Parameters marked ref, as in TryInvert, Offset, Translate, Scale and Rotate, are the ones a
/// method may change in place.
/// </summary>
internal interface IVectorMath
{
	double GetLength(in Matrix2D matrix);

	bool TryInvert(ref Matrix2D matrix);

	void CopyPoint(in Matrix2D source, ref Matrix2D target);

	void Offset(ref Matrix2D matrix, in Matrix2D offset);

	void Translate(ref Matrix2D matrix, in PathSize size);

	void Scale(ref Matrix2D matrix, double factor);

	void Rotate(ref Matrix2D matrix, double angle);

	/// <summary>
	/// The radius and angle come back through the two ref doubles rather than as a return value.
	/// </summary>
	void ToPolar(in Matrix2D matrix, double x, double y, ref double radius, ref double angle);

	PathSize TransformPoint(in Matrix2D matrix, in PathSize point);

	void ClipToBounds(in Matrix2D matrix, ref BoundingBox bounds);

	/// <summary>
	/// Each Try method reports success through its bool and puts the result in its out parameter.
	/// The caller supplies the IEqualityComparer&lt;double&gt; used for comparing doubles, which
	/// makes the caller the one who picks the tolerance.
	/// </summary>
	bool TryGetDistance(in Matrix2D first, in Matrix2D second, IEqualityComparer<double> comparer, out double distance);

	bool TryGetAngle(in Matrix2D first, in Matrix2D second, IEqualityComparer<double> comparer, out double angle);

	bool TryGetOffset(in Matrix2D first, in Matrix2D second, IEqualityComparer<double> comparer, out PathSize offset);

	bool EqualsWithin(ref Matrix2D first, ref Matrix2D second, IEqualityComparer<double> comparer);

	bool AlmostEquals(ref Matrix2D first, ref Matrix2D second, IEqualityComparer<double> comparer);

	double GetMagnitude(in Matrix2D matrix);

	double GetSquaredLength(in Matrix2D matrix);

	/// <summary>
	/// TryDecompose and TrySplit have the same signature: a matrix passed by ref, with an angle and
	/// a PathSize scale as outputs.
	/// </summary>
	bool TryDecompose(ref Matrix2D matrix, out double angle, out PathSize scale);

	bool TrySplit(ref Matrix2D matrix, out double angle, out PathSize scale);

	Matrix3x2 CreateMatrix(in Matrix2D matrix, PathSize size);

	bool TryGetBounds(in Matrix2D matrix, out BoundingBox bounds);
}
/// <summary>
/// Ver_4 takes the value after 3, which is 4, so casting the integers 3 and 4 to this enum gives
/// named members.
/// </summary>
internal enum FormatVersion
{
	Ver_3 = 3,
	Ver_4
}
/// <summary>
/// Because this is a struct, assigning a CacheState copies all six int and ten double fields.
/// Changing a copy leaves the original untouched, so pass it by ref when the caller must see the
/// change.
/// </summary>
internal struct CacheState
{
	/// <summary>
	/// DebuggerBrowsableState.Never hides this field, and each field below, from debugger variable
	/// windows; it has no effect at run time.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public int Level;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public int Position;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public int Offset;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public int Index;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public int Length;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public int Flags;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public double CoefficientA;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public double CoefficientB;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public double CoefficientC;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public double CoefficientD;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public double CoefficientE;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public double CoefficientF;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public double CoefficientG;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public double CoefficientH;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public double CoefficientI;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public double CoefficientJ;
}
/// <summary>
/// Each Description attribute holds a readable feature name, which can only be read through
/// reflection on the member's field.
/// </summary>
internal enum OpenTypeFeature : uint
{
	[Description("Access All Alternates")]
	aalt = 1633774708u,
	[Description("Above-base Forms")]
	abvf = 1633842790u,
	[Description("Above-base Mark Positioning")]
	abvm = 1633842797u,
	[Description("Above-base Substitutions")]
	abvs = 1633842803u,
	[Description("Alternative Fractions")]
	afrc = 1634103907u,
	[Description("Akhands")]
	akhn = 1634429038u,
	[Description("Below-base Forms")]
	blwf = 1651275622u,
	[Description("Below-base Mark Positioning")]
	blwm = 1651275629u,
	[Description("Below-base Substitutions")]
	blws = 1651275635u,
	[Description("Contextual Alternates")]
	calt = 1667329140u,
	/// <summary>
	/// case is a C# keyword, so the member is declared with the @ prefix. Code refers to it as
	/// OpenTypeFeature.@case, while its name as returned by ToString is case.
	/// </summary>
	[Description("Case-Sensitive Forms")]
	@case = 1667330917u,
	[Description("Glyph Composition / Decomposition")]
	ccmp = 1667460464u,
	[Description("Conjunct Form After Ro")]
	cfar = 1667654002u,
	[Description("Conjunct Forms")]
	cjct = 1667916660u,
	[Description("Contextual Ligatures")]
	clig = 1668049255u,
	[Description("Centered CJK Punctuation")]
	cpct = 1668309876u,
	[Description("Capital Spacing")]
	cpsp = 1668313968u,
	[Description("Contextual Swash")]
	cswh = 1668511592u,
	[Description("Cursive Positioning")]
	curs = 1668641395u,
	/// <summary>
	/// Of the character variants, members exist only for cv01 and cv99; in contrast, the stylistic
	/// sets ss01 through ss20 all have members.
	/// </summary>
	[Description("Character Variant 1")]
	cv01 = 1668689969u,
	[Description("Character Variant 99")]
	cv99 = 1668692281u,
	[Description("Petite Capitals From Capitals")]
	c2pc = 1664249955u,
	[Description("Small Capitals From Capitals")]
	c2sc = 1664250723u,
	[Description("Distances")]
	dist = 1684632436u,
	[Description("Discretionary Ligatures")]
	dlig = 1684826471u,
	[Description("Denominators")]
	dnom = 1684959085u,
	[Description("Dotless Forms")]
	dtls = 1685351539u,
	[Description("Expert Forms")]
	expt = 1702391924u,
	[Description("Final Glyph on Line Alternates")]
	falt = 1717660788u,
	[Description("Terminal Forms #2")]
	fin2 = 1718185522u,
	[Description("Terminal Forms #3")]
	fin3 = 1718185523u,
	[Description("Terminal Forms")]
	fina = 1718185569u,
	[Description("Flattened accent forms")]
	flac = 1718378851u,
	[Description("Fractions")]
	frac = 1718772067u,
	[Description("Full Widths")]
	fwid = 1719101796u,
	[Description("Half Forms")]
	half = 1751215206u,
	[Description("Halant Forms")]
	haln = 1751215214u,
	[Description("Alternate Half Widths")]
	halt = 1751215220u,
	[Description("Historical Forms")]
	hist = 1751741300u,
	[Description("Horizontal Kana Alternates")]
	hkna = 1751871073u,
	[Description("Historical Ligatures")]
	hlig = 1751935335u,
	/// <summary>
	/// Because hngl is marked Obsolete, any code that references it compiles with a warning, but
	/// the member and its value still work.
	/// </summary>
	[Description("Hangul")]
	[Obsolete("DEPRECATED in 2016")]
	hngl = 1752065900u,
	[Description("Hojo Kanji Forms (JIS X 0212-1990 Kanji Forms)")]
	hojo = 1752132207u,
	[Description("Half Widths")]
	hwid = 1752656228u,
	[Description("Initial Forms")]
	init = 1768843636u,
	[Description("Isolated Forms")]
	isol = 1769172844u,
	[Description("Italics")]
	ital = 1769234796u,
	[Description("Justification Alternates")]
	jalt = 1784769652u,
	[Description("JIS78 Forms")]
	jp78 = 1785739064u,
	[Description("JIS83 Forms")]
	jp83 = 1785739315u,
	[Description("JIS90 Forms")]
	jp90 = 1785739568u,
	[Description("JIS2004 Forms")]
	jp04 = 1785737268u,
	[Description("Kerning")]
	kern = 1801810542u,
	[Description("Left Bounds")]
	lfbd = 1818649188u,
	[Description("Standard Ligatures")]
	liga = 1818847073u,
	[Description("Leading Jamo Forms")]
	ljmo = 1818914159u,
	[Description("Lining Figures")]
	lnum = 1819178349u,
	[Description("Localized Forms")]
	locl = 1819239276u,
	[Description("Left-to-right alternates")]
	ltra = 1819570785u,
	[Description("Left-to-right mirrored forms")]
	ltrm = 1819570797u,
	[Description("Mark Positioning")]
	mark = 1835102827u,
	[Description("Medial Forms #2")]
	med2 = 1835361330u,
	[Description("Medial Forms")]
	medi = 1835361385u,
	[Description("Mathematical Greek")]
	mgrk = 1835496043u,
	[Description("Mark to Mark Positioning")]
	mkmk = 1835756907u,
	[Description("Mark Positioning via Substitution")]
	mset = 1836279156u,
	[Description("Alternate Annotation Forms")]
	nalt = 1851878516u,
	[Description("NLC Kanji Forms")]
	nlck = 1852597099u,
	[Description("Nukta Forms")]
	nukt = 1853188980u,
	[Description("Numerators")]
	numr = 1853189490u,
	[Description("Oldstyle Figures")]
	onum = 1869509997u,
	[Description("Optical Bounds")]
	opbd = 1869636196u,
	[Description("Ordinals")]
	ordn = 1869767790u,
	[Description("Ornaments")]
	ornm = 1869770349u,
	[Description("Proportional Alternate Widths")]
	palt = 1885432948u,
	[Description("Petite Capitals")]
	pcap = 1885561200u,
	[Description("Proportional Kana")]
	pkna = 1886088801u,
	[Description("Proportional Figures")]
	pnum = 1886287213u,
	[Description("Pre-Base Forms")]
	pref = 1886545254u,
	[Description("Pre-base Substitutions")]
	pres = 1886545267u,
	[Description("Post-base Forms")]
	pstf = 1886614630u,
	[Description("Post-base Substitutions")]
	psts = 1886614643u,
	[Description("Proportional Widths")]
	pwid = 1886873956u,
	[Description("Quarter Widths")]
	qwid = 1903651172u,
	[Description("Randomize")]
	rand = 1918987876u,
	[Description("Required Contextual Alternates")]
	rclt = 1919118452u,
	[Description("Rakar Forms")]
	rkrf = 1919644262u,
	[Description("Required Ligatures")]
	rlig = 1919707495u,
	[Description("Reph Forms")]
	rphf = 1919969382u,
	[Description("Right Bounds")]
	rtbd = 1920229988u,
	[Description("Right-to-left alternates")]
	rtla = 1920232545u,
	[Description("Right-to-left mirrored forms")]
	rtlm = 1920232557u,
	[Description("Ruby Notation Forms")]
	ruby = 1920295545u,
	[Description("Required Variation Alternates")]
	rvrn = 1920365166u,
	[Description("Stylistic Alternates")]
	salt = 1935764596u,
	[Description("Scientific Inferiors")]
	sinf = 1936289382u,
	[Description("Optical size")]
	size = 1936292453u,
	[Description("Small Capitals")]
	smcp = 1936548720u,
	[Description("Simplified Forms")]
	smpl = 1936552044u,
	[Description("Stylistic Set 1")]
	ss01 = 1936928817u,
	[Description("Stylistic Set 2")]
	ss02 = 1936928818u,
	[Description("Stylistic Set 3")]
	ss03 = 1936928819u,
	[Description("Stylistic Set 4")]
	ss04 = 1936928820u,
	[Description("Stylistic Set 5")]
	ss05 = 1936928821u,
	[Description("Stylistic Set 6")]
	ss06 = 1936928822u,
	[Description("Stylistic Set 7")]
	ss07 = 1936928823u,
	[Description("Stylistic Set 8")]
	ss08 = 1936928824u,
	[Description("Stylistic Set 9")]
	ss09 = 1936928825u,
	[Description("Stylistic Set 10")]
	ss10 = 1936929072u,
	[Description("Stylistic Set 11")]
	ss11 = 1936929073u,
	[Description("Stylistic Set 12")]
	ss12 = 1936929074u,
	[Description("Stylistic Set 13")]
	ss13 = 1936929075u,
	[Description("Stylistic Set 14")]
	ss14 = 1936929076u,
	[Description("Stylistic Set 15")]
	ss15 = 1936929077u,
	[Description("Stylistic Set 16")]
	ss16 = 1936929078u,
	[Description("Stylistic Set 17")]
	ss17 = 1936929079u,
	[Description("Stylistic Set 18")]
	ss18 = 1936929080u,
	[Description("Stylistic Set 19")]
	ss19 = 1936929081u,
	[Description("Stylistic Set 20")]
	ss20 = 1936929328u,
	[Description("Math script style alternates")]
	ssty = 1936946297u,
	[Description("Stretching Glyph Decomposition")]
	stch = 1937007464u,
	[Description("Subscript")]
	subs = 1937072755u,
	[Description("Superscript")]
	sups = 1937076339u,
	[Description("Swash")]
	swsh = 1937208168u,
	[Description("Titling")]
	titl = 1953068140u,
	[Description("Trailing Jamo Forms")]
	tjmo = 1953131887u,
	[Description("Traditional Name Forms")]
	tnam = 1953390957u,
	[Description("Tabular Figures")]
	tnum = 1953396077u,
	[Description("Traditional Forms")]
	trad = 1953653092u,
	[Description("Third Widths")]
	twid = 1953982820u,
	[Description("Unicase")]
	unic = 1970170211u,
	[Description("Alternate Vertical Metrics")]
	valt = 1986096244u,
	[Description("Vattu Variants")]
	vatu = 1986098293u,
	[Description("Vertical Writing")]
	vert = 1986359924u,
	[Description("Alternate Vertical Half Metrics")]
	vhal = 1986552172u,
	[Description("Vowel Jamo Forms")]
	vjmo = 1986686319u,
	[Description("Vertical Kana Alternates")]
	vkna = 1986752097u,
	[Description("Vertical Kerning")]
	vkrn = 1986753134u,
	[Description("Proportional Alternate Vertical Metrics")]
	vpal = 1987076460u,
	[Description("Vertical Alternates and Rotation")]
	vrt2 = 1987212338u,
	[Description("Vertical Alternates for Rotation")]
	vrtr = 1987212402u,
	[Description("Slashed Zero")]
	zero = 2053468783u
}
internal enum ScalingMode
{
	Standard,
	None,
	Auto
}
/// <summary>
/// Every value is a single bit, so options combine with bitwise OR. For example, ETO_OPAQUE |
/// ETO_CLIPPED is 2 | 4 = 6, and an option is present when (value &amp; option) != 0.
/// </summary>
internal enum ExtTextOutOptions
{
	ETO_OPAQUE = 2,
	ETO_CLIPPED = 4,
	ETO_GLYPH_INDEX = 0x10,
	ETO_RTLREADING = 0x80,
	ETO_NUMERICSLOCAL = 0x400,
	ETO_NUMERICSLATIN = 0x800,
	ETO_IGNORELANGUAGE = 0x1000,
	ETO_PDY = 0x2000
}
/// <summary>
/// Enumerating the table yields code-to-glyph pairs as int keys and values. Both lookup methods
/// return a bool and place the glyph in their out parameter.
/// </summary>
internal interface ICmapTable : IEnumerable<KeyValuePair<int, int>>, IEnumerable
{
	int Count { get; }

	bool TryGetGlyph(int code, out int glyph);

	bool TryGetGlyphRange(int code, int variant, out int glyph);

	/// <summary>
	/// The values in this map are ushort, so it can only hold glyph indices from 0 to 65535,
	/// whereas the other members use int.
	/// </summary>
	IDictionary<int, ushort> CodeToGlyphMap { get; }
}
internal interface IGlyphTable : IGlyphSource, IMathOperations
{
	int GetGlyphIndex(int code);

	int GetKerning(int left, int right);

	GlyphLookup GetSubstitution(int glyph, GlyphLookup lookup);

	GlyphLookup GetAlternate(int glyph, GlyphLookup lookup);
}
/// <summary>
/// Byte-backed, so a value takes one byte when stored in a field or array.
/// </summary>
internal enum SampleSize : byte
{
	Bit,
	Byte,
	Short
}
internal enum ColorSpaceType
{
	Gray,
	Indexed,
	Rgb,
	Cmyk,
	Gradient,
	Pattern
}
/// <summary>
/// Several names share a value: Level0 and NoCompression are 0, Level1 and BestSpeed are 1, Level6
/// and DefaultCompression are 6, and Level9 and BestCompression are 9. Aliases compare equal, so a
/// switch cannot have separate cases for two of them, and ToString on such a value may return
/// either name.
/// </summary>
internal enum CompressionLevel2
{
	Level0 = 0,
	NoCompression = 0,
	Level1 = 1,
	BestSpeed = 1,
	Level2 = 2,
	Level3 = 3,
	Level4 = 4,
	Level5 = 5,
	Level6 = 6,
	DefaultCompression = 6,
	Level7 = 7,
	Level8 = 8,
	Level9 = 9,
	BestCompression = 9
}
internal interface IPresentationAccess
{
	TextOptions GetTextOptions();

	TextOptions GetTextDefaults();

	PresentationDocument GetDocument();

	void VerifyActionType(ActionType actionType);
}
/// <summary>
/// Each member pairs with an XEnum token; note that RoundDot pairs with sysDot and SquareDot with
/// sysDash.
/// </summary>
internal enum LineDashStyle
{
	[XEnum("solid")]
	Solid,
	[XEnum("dot")]
	Dot,
	[XEnum("dash")]
	Dash,
	[XEnum("dashDot")]
	DashDot,
	[XEnum("lgDash")]
	LongDash,
	[XEnum("lgDashDot")]
	LongDashDot,
	[XEnum("lgDashDotDot")]
	LongDashDotDot,
	[XEnum("sysDot")]
	RoundDot,
	[XEnum("sysDash")]
	SquareDot,
	[XEnum("sysDashDot")]
	SystemDashDot,
	[XEnum("sysDashDotDot")]
	SystemDashDotDot,
	[XEnum("")]
	Custom
}
internal enum IntraPredictionMode
{
	DcPrediction,
	TrueMotion,
	VPrediction,
	HPrediction
}
internal enum ColorTransformMode : byte
{
	Direct,
	Spatial,
	SubGreen,
	SpatialSubGreen,
	Palette,
	PaletteAndSpatial,
	NumEntropyIx
}
/// <summary>
/// This enum uses the same aliasing as CompressionLevel2: Fastest equals Level0, Default equals
/// Level4, and BestQuality equals Level6.
/// </summary>
internal enum CompressionEffort
{
	Level0 = 0,
	Fastest = 0,
	Level1 = 1,
	Level2 = 2,
	Level3 = 3,
	Level4 = 4,
	Default = 4,
	Level5 = 5,
	Level6 = 6,
	BestQuality = 6
}
/// <summary>
/// HashAttribute gives each member a name string, which is null for Unknown; the second argument is
/// false on every member. MD5, SHA1 and RIPEMD160 are marked Obsolete, so any reference to them
/// produces a compiler warning.
/// </summary>
internal enum HashAlgorithm
{
	[HashAttribute(null, false)]
	Unknown = 0,
	[HashAttribute("MD5", false)]
	[Obsolete("The use of MD5 and SHA1 is deprecated with PDF 2.0.")]
	MD5 = 1,
	[HashAttribute("SHA1", false)]
	[Obsolete("The use of MD5 and SHA1 is deprecated with PDF 2.0.")]
	SHA1 = 2,
	[HashAttribute("RIPEMD160", false)]
	[Obsolete("RIPEMD160 has been superseded by the Secure Hash Algorithms SHA256 and SHA512. SHA256 and SHA512 offer better security and performance than RIPEMD160. Use RIPEMD160 only for compatibility with legacy applications and data.")]
	RIPEMD160 = 3,
	[HashAttribute("SHA256", false)]
	SHA256 = 4,
	[HashAttribute("SHA384", false)]
	SHA384 = 5,
	[HashAttribute("SHA512", false)]
	SHA512 = 6
}
internal interface IShapeRenderer : IRenderable
{
	void Render(DrawingContext2 context, DoubleRect bounds);
}
/// <summary>
/// TA_NOUPDATECP, TA_LEFT, TA_TOP, VTA_TOP and VTA_RIGHT are all 0. They cannot be tested with a
/// bitwise AND; a setting like TA_LEFT holds when the related bits are clear.
/// </summary>
internal enum TextAlignFlags2
{
	TA_NOUPDATECP = 0,
	TA_LEFT = 0,
	TA_TOP = 0,
	TA_UPDATECP = 1,
	TA_RIGHT = 2,
	/// <summary>
	/// TA_CENTER is 6, which contains TA_RIGHT's bit 2, so (flags &amp; TA_RIGHT) != 0 is also true
	/// for centered text. To tell them apart, mask with TA_CENTER: flags of 6 give 6 (center),
	/// flags of 2 give 2 (right), and 0 means left.
	/// </summary>
	TA_CENTER = 6,
	TA_BOTTOM = 8,
	/// <summary>
	/// TA_BASELINE is 0x18 and includes TA_BOTTOM's bit 8. Masking with 0x18 gives 0 for top, 8 for
	/// bottom and 0x18 for baseline.
	/// </summary>
	TA_BASELINE = 0x18,
	TA_RTLREADING = 0x100,
	/// <summary>
	/// The VTA members reuse TA numbers: VTA_BOTTOM equals TA_RIGHT (2), VTA_CENTER equals
	/// TA_CENTER (6), and VTA_LEFT equals TA_BOTTOM (8). The same integer therefore reads
	/// differently depending on which group the caller interprets it by.
	/// </summary>
	VTA_TOP = 0,
	VTA_RIGHT = 0,
	VTA_BOTTOM = 2,
	VTA_CENTER = 6,
	VTA_LEFT = 8,
	VTA_BASELINE = 0x18
}
internal enum FilterMode
{
	None,
	Pass,
	Horizontal,
	Vertical0,
	VerticalR1,
	VerticalR2,
	VerticalR3,
	VerticalL1,
	VerticalL2,
	VerticalL3,
	Extensions1D,
	Extensions2D
}
/// <summary>
/// T is restricted to value types, and each item in the list is one Memory&lt;T&gt; segment.
/// </summary>
internal interface IMemoryList<T> : IReadOnlyList<Memory<T>>, IEnumerable<Memory<T>>, IEnumerable, IReadOnlyCollection<Memory<T>> where T : struct
{
	int GetLength();

	long GetLongLength();

	bool IsSingleSegment();

	MemoryChunk<T> GetSingleChunk();
}
/// <summary>
/// Default is 0, so a TextRenderingEngine field that was never assigned reads as Default.
/// </summary>
internal enum TextRenderingEngine
{
	Default,
	WPF,
	WPFDisplay,
	HarfBuzz
}
/// <summary>
/// Every permission except None is a single bit, so permissions combine with bitwise OR; for
/// example, Print | CopyContent is 4 | 0x10 = 0x14. The bits 1, 2, 0x40 and 0x80 have no member.
/// </summary>
internal enum DocumentPermissions
{
	None = 0,
	Print = 4,
	ChangeContent = 8,
	CopyContent = 0x10,
	CommentAndFillForm = 0x20,
	FillForm = 0x100,
	CopyContentForAccessibility = 0x200,
	AssembleDocument = 0x400,
	PrintHighResolution = 0x800
}
internal enum LayoutRelativeTo
{
	Line,
	Margin,
	Page,
	Paragraph,
	TopMargin,
	BottomMargin,
	InsideMargin,
	OutsideMargin
}
internal interface ITextParagraph : PropertyAccessor<TextParagraphFormatData>, IValueHolder<TextParagraphFormatData>, IPageNumberSource
{
	ISlideTextCharacterFormat GetSpacing();

	BulletFormat GetBulletFormat();

	Length GetIndent();

	CharacterFormat GetCharacterFormat();

	SlideObject Slide { get; }
}
/// <summary>
/// All is 0, so default(SelectionMode) selects All.
/// </summary>
internal enum SelectionMode
{
	All,
	Include,
	Exclude
}
internal interface IImageSource2 : IRenderable
{
	object GetTag();

	ImageCropRegion Crop { get; }

	BitmapEffects GetEffects();

	int? GetTransparentColor();
}
internal interface IShapeSequence : IEnumerable<IShape>, IEnumerable
{
	Bounds GetCursor();

	IShapeSequence Transform(Matrix3x2 matrix);
}
internal interface IFontSubsetter : IRangeMapper, IMathOperations
{
	void SetLevel(int level);
}
/// <summary>
/// BoldItalic is 3, which equals Bold | Italic (1 | 2), so (style &amp; Bold) != 0 holds for both
/// Bold and BoldItalic.
/// </summary>
internal enum FontStyle2
{
	Regular = 0,
	Bold = 1,
	Italic = 2,
	BoldItalic = 3
}
/// <summary>
/// Each flag is a single bit and flags combine with OR; for example, OpenStart | OpenEnd is 3.
/// </summary>
internal enum GlyphFlags
{
	None = 0,
	OpenStart = 1,
	OpenEnd = 2,
	LocalMax = 4,
	LocalMin = 8
}
/// <summary>
/// Backed by uint, with values 0 to 4 following declaration order.
/// </summary>
internal enum FillType2 : uint
{
	SolidColor,
	HatchFill,
	TextureFill,
	PathGradient,
	LinearGradient
}
internal enum SectionBreak
{
	BreakNextPage,
	BreakEvenPage,
	BreakOddPage,
	Continuous
}
/// <summary>
/// Backed by ushort and starting at 0, so each member's value is one less than the number in its
/// name: Type1 is 0 and Type3 is 2.
/// </summary>
internal enum FontType : ushort
{
	Type1,
	Type2,
	Type3
}
/// <summary>
/// Values are set explicitly and are not contiguous, so a member cannot serve as an array index,
/// and Enum.IsDefined is the way to check an arbitrary int.
/// </summary>
internal enum PdfOperator
{
	w = 119,
	J = 74,
	j = 106,
	M = 77,
	d = 100,
	ri = 0x6972,
	i = 105,
	gs = 0x7367,
	q = 113,
	Q = 81,
	cm = 0x6D63,
	m = 109,
	l = 108,
	c = 99,
	v = 118,
	y = 121,
	h = 104,
	re = 0x6572,
	S = 83,
	s = 115,
	f = 102,
	/// <summary>
	/// F carries Obsolete, so referencing it compiles with a warning; the attribute points to f.
	/// </summary>
	[Obsolete("Use f instead.")]
	F = 70,
	f_star = 0x2A66,
	B = 66,
	B_star = 0x2A42,
	b = 98,
	b_star = 0x2A62,
	n = 110,
	W = 87,
	W_star = 0x2A57,
	BT = 0x5442,
	ET = 0x5445,
	Tc = 0x6354,
	Tw = 0x7754,
	Tz = 0x7A54,
	TL = 0x4C54,
	Tf = 0x6654,
	Tr = 0x7254,
	Ts = 0x7354,
	Td = 0x6454,
	TD = 0x4454,
	Tm = 0x6D54,
	T_star = 0x2A54,
	Tj = 0x6A54,
	_apos = 39,
	_quot = 34,
	TJ = 0x4A54,
	d0 = 0x3064,
	d1 = 0x3164,
	CS = 0x5343,
	cs = 0x7363,
	SC = 0x4353,
	SCN = 0x4E4353,
	sc = 0x6373,
	scn = 0x6E6373,
	G = 71,
	g = 103,
	RG = 0x4752,
	rg = 0x6772,
	K = 75,
	k = 107,
	sh = 0x6873,
	BI = 0x4942,
	ID = 0x4449,
	EI = 0x4945,
	Do = 0x6F44,
	MP = 0x504D,
	DP = 0x5044,
	BMC = 0x434D42,
	BDC = 0x434442,
	EMC = 0x434D45,
	BX = 0x5842,
	EX = 0x5845
}
/// <summary>
/// The certificate and private key are returned as object, so callers must cast them to the
/// concrete types they expect. Encrypt and Verify take the algorithm as a string and pass options
/// as object.
/// </summary>
internal interface ICertificateProvider
{
	object GetCertificate();

	object GetPrivateKey();

	X509KeyStorageFlags GetKeyStorageFlags();

	bool HasPrivateKey();

	bool IsCertificateValid();

	bool CanExport();

	bool IsRevoked();

	bool IsTrusted();

	byte[] Encrypt(byte[] data, string algorithm, object options);

	bool Verify(byte[] data, byte[] signature, string algorithm, object options);
}
internal enum ButtonContent
{
	TextOnly,
	IconOnly,
	TextBelowIcon,
	TextAboveIcon,
	TextRightOfIcon,
	TextLeftOfIcon,
	TextOverIcon
}
/// <summary>
/// Only 0, 1 and 3 are given, so 2 is not a member and Enum.IsDefined(typeof(PathCommand), (byte)2)
/// returns false.
/// </summary>
internal enum PathCommand : byte
{
	Start = 0,
	Line = 1,
	Bezier = 3
}
internal enum DataEncoding
{
	Decoded,
	Encoded
}
/// <summary>
/// Values are the color type codes from the PNG standard, and the byte backing matches that
/// one-byte header field. The values 1 and 5 have no member.
/// </summary>
internal enum PngColorType : byte
{
	Greyscale = 0,
	Truecolor = 2,
	Indexed = 3,
	GreyscaleWithAlpha = 4,
	TruecolorWithAlpha = 6
}
internal interface IColumnLayout
{
	int GetPageCount();

	ColorInfo GetBounds();

	ColorInfo GetOffset();

	ColorInfo GetSize();

	int GetColumnCount();

	Buffer2<CommandEntry> GetEntries();
}
/// <summary>
/// NonzeroWindingNumber, which is 0 and therefore the default, fills a point when the path's
/// winding count around it is nonzero; EvenOdd fills a point when a ray from it crosses the path an
/// odd number of times.
/// </summary>
internal enum FillRule2
{
	NonzeroWindingNumber,
	EvenOdd
}
/// <summary>
/// The fill rule and clip rule are each read and written through a get/set pair. Reset belongs to
/// the contract, but what it restores is left to implementers.
/// </summary>
internal interface IPathProperties
{
	PaintTarget GetPathData();

	FillRule2 GetFillRule();

	void SetFillRule(FillRule2 rule);

	FillRule2 GetClipRule();

	void SetClipRule(FillRule2 rule);

	LineCap2 GetClipGeometry();

	void Reset();
}
/// <summary>
/// Enabled state, target Uri and raw bytes each come as a getter paired with a setter, and the data
/// is exchanged as a byte array.
/// </summary>
internal interface IAttachmentData
{
	bool IsEnabled();

	void SetEnabled(bool enabled);

	Uri GetTarget();

	void SetTarget(Uri target);

	byte[] GetData();

	void SetData(byte[] data);
}
internal enum MediaFileKind
{
	AudioCD,
	WavAudioFile,
	AudioFile,
	VideoFile,
	QuickTimeFile
}
internal interface IBlendSource
{
	IPresentationShape GetBlendOptions();
}
/// <summary>
/// Members take the values 0 to 11 in declaration order, so SrcOver, being 0, is
/// default(CompositeOperator).
/// </summary>
internal enum CompositeOperator
{
	SrcOver,
	Src,
	SrcAtop,
	SrcIn,
	SrcOut,
	Dest,
	DestAtop,
	DestOver,
	DestIn,
	DestOut,
	Clear,
	Xor
}

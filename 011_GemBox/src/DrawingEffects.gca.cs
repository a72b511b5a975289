#pragma warning disable
#nullable disable

using System;
using System.Buffers;
using System.IO;
using System.Xml;

/// <summary>
/// Full 32-bit GDI ternary raster operation values. Bits 16 to 23 hold the operation index, so
/// SRCCOPY 13369376 is 0x00CC0020, and its byte 0xCC is 204, the value of
/// RasterOperationCode.SRCCOPY. BLACKNESS 66 is 0x000042, whose third byte is 0.
/// </summary>
internal enum RasterOperation : uint
{
	BLACKNESS = 66u,
	DPSOON = 66185u,
	DPSONA = 134281u,
	PSON = 196778u,
	SDPONA = 265352u,
	DPON = 327849u,
	PDSXNON = 395365u,
	PDSAON = 459461u,
	SDPNAA = 528136u,
	PDSXON = 590405u,
	DPNA = 656169u,
	SPNA = 787236u,
	PDSNAON = 854821u,
	PDSONON = 919717u,
	PN = 983041u,
	PDSONA = 1051781u,
	NOTSRCERASE = 1114278u,
	SDPXNON = 1181800u,
	SDPAON = 1245896u,
	DPSXNON = 1312873u,
	DPSAON = 1376969u,
	PSDPSANAXX = 1465546u,
	SSPXDSXAXN = 1514836u,
	SPXPDXA = 1576281u,
	SDPSANAXN = 1645768u,
	PDSPAOX = 1705669u,
	SDPSXAXN = 1771368u,
	PSDPAOX = 1836746u,
	DSPDXAXN = 1902438u,
	PDSOX = 1966501u,
	PDSOAN = 2032517u,
	DPSNAA = 2101001u,
	SDPXON = 2163272u,
	DSNA = 2229030u,
	SPDNAON = 2296612u,
	SPXDSXA = 2362709u,
	PDSPANAXN = 2432197u,
	SDPSAOX = 2492104u,
	SDPSXNOX = 2562152u,
	DPSXA = 2622313u,
	PSDPSAOXXN = 2692810u,
	DPSANA = 2755785u,
	SPDSOAX = 2885508u,
	PSDNOX = 2950666u,
	PSDPXOX = 3016266u,
	PSDNOAN = 3083818u,
	PSNA = 3146538u,
	SDPNAON = 3214120u,
	SDPSOOX = 3278472u,
	NOTSRCCOPY = 3342344u,
	SPDSAOX = 3409604u,
	SPDSXNOX = 3479652u,
	SDPOX = 3539368u,
	SDPOAN = 3605384u,
	PSDPOAX = 3671946u,
	SPDNOX = 3737092u,
	SPDSXOX = 3802692u,
	SPDNOAN = 3870244u,
	PSX = 3932234u,
	SPDSONOX = 4004004u,
	SPDSNAOX = 4070180u,
	PSAN = 4129002u,
	PSDNAA = 4198154u,
	DPSXON = 4260425u,
	SDXPDXA = 4328797u,
	SPDSANAXN = 4398276u,
	SRCERASE = 4457256u,
	DPSNAON = 4524841u,
	DSPDAOX = 4589254u,
	PSDPXAXN = 4654954u,
	SDPXA = 4719464u,
	PDSPDAOXXN = 4789957u,
	DPSDOAX = 4851593u,
	SDPANA = 4984008u,
	SSPXDSXOXN = 5052756u,
	PDSPXOX = 5113413u,
	PDSNOAN = 5180965u,
	PDNA = 5243685u,
	DSPNAON = 5311270u,
	DPSDAOX = 5375689u,
	SPDSXAXN = 5441380u,
	DPSONON = 5507241u,
	DSTINVERT = 5570569u,
	DPSOX = 5636521u,
	DPSOAN = 5702537u,
	PDSPOAX = 5769093u,
	DPSNOX = 5834249u,
	PATINVERT = 5898313u,
	DPSDONOX = 5970089u,
	DPSDXOX = 6030921u,
	DPSNOAN = 6098473u,
	DPSDNAOX = 6167337u,
	DPAN = 6226153u,
	PDSXA = 6292325u,
	DSPDSAOXXN = 6362822u,
	DSPDOAX = 6424454u,
	SDPNOX = 6489608u,
	SDPSOAX = 6555528u,
	DSPNOX = 6620678u,
	SRCINVERT = 6684742u,
	SDPSONOX = 6756520u,
	DSPDSONOXXN = 6838438u,
	PDSXXN = 6881605u,
	DPSAX = 6947305u,
	SDPAX = 7078376u,
	PDSPDOAXXN = 7149445u,
	SDPSNOAX = 7216680u,
	PDXNAN = 7277669u,
	PDSANA = 7343301u,
	SSDXPDXAXN = 7413084u,
	SDPSXOX = 7472712u,
	SDPNOAN = 7540264u,
	DSPDXOX = 7603782u,
	DSPNOAN = 7671334u,
	SDPSNAOX = 7740200u,
	DSAN = 7799014u,
	PDSAX = 7864805u,
	DSPDSOAXXN = 7935878u,
	DPSDNOAX = 8003113u,
	SDPXNAN = 8064104u,
	SPDSNOAX = 8134180u,
	DPSXNAN = 8195177u,
	SPXDSXO = 8259925u,
	DPSAAN = 8324041u,
	DPSAA = 8389609u,
	SPXDSXON = 8456565u,
	DPSXNA = 8522825u,
	SPDSNOAXN = 8592900u,
	SDPXNA = 8653896u,
	PDSPNOAXN = 8723973u,
	DSPDSOAXX = 8787878u,
	PDSAXN = 8847813u,
	SRCAND = 8913094u,
	SDPSNAOXN = 8985352u,
	DSPNOA = 9047558u,
	SDPNOA = 9178632u,
	SDPSXOXN = 9242216u,
	SSDXPDXAX = 9313660u,
	PDSANAN = 9374949u,
	PDSXNA = 9440325u,
	SDPSNOAXN = 9510408u,
	DPSDPOAXX = 9574313u,
	SPDAXN = 9634244u,
	PSDPSOAXX = 9705386u,
	DPSAXN = 9765321u,
	DPSXX = 9830761u,
	PSDPSONOXX = 9918602u,
	SDPSONOXN = 9967752u,
	DSXN = 10027110u,
	DPSNAX = 10094345u,
	SDPSOAXN = 10160040u,
	SPDNAX = 10225412u,
	DSPDOAXN = 10291110u,
	DSPDSAOXX = 10360550u,
	PDSXAN = 10421061u,
	DPA = 10485961u,
	PDSPNAOXN = 10558213u,
	DPSNOA = 10620425u,
	DPSDXOXN = 10684009u,
	PDSPONOXN = 10754181u,
	PDXN = 10813541u,
	DSPNAX = 10880774u,
	PDSPOAXN = 10946469u,
	DPSOA = 11010985u,
	DPSOXN = 11075977u,
	D = 11141161u,
	SPDSXAX = 11274052u,
	DPSDAOXN = 11339497u,
	DSPNAO = 11406086u,
	DPNO = 11469353u,
	PDSNOA = 11537925u,
	PDSPXOXN = 11601509u,
	SSPXDSXOX = 11671924u,
	SDPANAN = 11734248u,
	PSDNAX = 11798282u,
	DPSDOAXN = 11863977u,
	DPSDPAOXX = 11933417u,
	SDPXAN = 11993928u,
	PSDPXAX = 12060490u,
	DSPDAOXN = 12125926u,
	DPSNAO = 12192521u,
	MERGEPAINT = 12255782u,
	SPDSANAX = 12328164u,
	SDXPDXAN = 12389757u,
	DPSXO = 12452457u,
	DPSANO = 12519625u,
	MERGECOPY = 12583114u,
	SPDSNAOXN = 12655364u,
	SPDSONOXN = 12720260u,
	PSXN = 12779626u,
	SPDNOA = 12848644u,
	SPDSXOXN = 12912228u,
	SDPNAX = 12977928u,
	PSDPOAXN = 13043626u,
	SDPOA = 13108136u,
	SPDOXN = 13173124u,
	DPSDXAX = 13240137u,
	SRCCOPY = 13369376u,
	SDPONO = 13437064u,
	SDPNAO = 13503240u,
	SPNO = 13566500u,
	PSDPXOXN = 13698666u,
	PDSNAX = 13764357u,
	SPDSOAXN = 13830052u,
	SSPXPDXAX = 13901176u,
	DPSANAN = 13962473u,
	PSDPSAOXX = 14030570u,
	DPSXAN = 14091081u,
	PDSPXAX = 14157637u,
	SDPSAOXN = 14223080u,
	DPSDANAX = 14294249u,
	SPXDSXAN = 14355829u,
	SPDNAO = 14420740u,
	SDNO = 14484008u,
	SDPXO = 14549608u,
	SDPANO = 14616776u,
	PDSOA = 14680997u,
	PDSOXN = 14745989u,
	DSPDXAX = 14812998u,
	PSDPAOXN = 14878442u,
	SDPSXAX = 14944072u,
	PDSPAOXN = 15009509u,
	SDPSANAX = 15080680u,
	SPXPDXAN = 15142265u,
	SSPXDSXAX = 15211892u,
	DSPDSANAXXN = 15293670u,
	DPSAO = 15336169u,
	SDPAO = 15467240u,
	SDPXNO = 15534152u,
	SRCPAINT = 15597702u,
	SDPNOO = 15665672u,
	PATCOPY = 15728673u,
	PDSONO = 15796357u,
	PDSNAO = 15862533u,
	PSNO = 15925802u,
	PSDNAO = 15993610u,
	PDNO = 16056869u,
	PDSXO = 16122469u,
	PDSANO = 16189637u,
	PDSAO = 16253669u,
	PDSXNO = 16320581u,
	DPO = 16384137u,
	PATPAINT = 16452105u,
	PSO = 16515210u,
	PSDNOO = 16583178u,
	DPSOO = 16646825u,
	/// <summary>
	/// 16711778 is 0xFF0062, so its index byte is 255, the same as RasterOperationCode.WHITENESS.
	/// </summary>
	WHITENESS = 16711778u,
}

/// <summary>
/// Stretched is 0, so a field of this type that was never assigned reads as Stretched.
/// </summary>
internal enum ImageFillMode
{
	Stretched = 0,
	Tiled = 1,
	Stacked = 2,
	Bounded = 3,
}

internal enum TextAlignment
{
	Left = 0,
	Right = 1,
	Center = 2,
	Justify = 3,
}

internal interface IMeasurement
{
	float GetScale();
	float Offset(float value);
}

/// <summary>
/// One member for each index from 0 through 255, so any byte value casts to a named member. Each
/// index is the truth table you get by applying the named formula bitwise to P = 0xF0, S = 0xCC and
/// D = 0xAA. For example, SRCAND is S and D, 0xCC &amp; 0xAA = 0x88 = 136, and SRCINVERT is S xor
/// D, 0x66 = 102.
/// </summary>
internal enum RasterOperationCode
{
	BLACKNESS = 0,
	DPSOON = 1,
	DPSONA = 2,
	PSON = 3,
	SDPONA = 4,
	DPON = 5,
	PDSXNON = 6,
	PDSAON = 7,
	SDPNAA = 8,
	PDSXON = 9,
	DPNA = 10,
	PSDNAON = 11,
	SPNA = 12,
	PDSNAON = 13,
	PDSONON = 14,
	PN = 15,
	PDSONA = 16,
	NOTSRCERASE = 17,
	SDPXNON = 18,
	SDPAON = 19,
	DPSXNON = 20,
	DPSAON = 21,
	PSDPSANAXX = 22,
	SSPXDSXAXN = 23,
	SPXPDXA = 24,
	SDPSANAXN = 25,
	PDSPAOX = 26,
	SDPSXAXN = 27,
	PSDPAOX = 28,
	DSPDXAXN = 29,
	PDSOX = 30,
	PDSOAN = 31,
	DPSNAA = 32,
	SDPXON = 33,
	DSNA = 34,
	SPDNAON = 35,
	SPXDSXA = 36,
	PDSPANAXN = 37,
	SDPSAOX = 38,
	SDPSXNOX = 39,
	DPSXA = 40,
	PSDPSAOXXN = 41,
	DPSANA = 42,
	SSPXPDXAXN = 43,
	SPDSOAX = 44,
	PSDNOX = 45,
	PSDPXOX = 46,
	PSDnoan = 47,
	PSNA = 48,
	SDPNAON = 49,
	SDPSOOX = 50,
	NOTSRCCOPY = 51,
	SPDSAOX = 52,
	SPDSXNOX = 53,
	SDPOX = 54,
	SDPOAN = 55,
	PSDPOAX = 56,
	SPDNOX = 57,
	SPDSXOX = 58,
	SPDNOAN = 59,
	PSX = 60,
	SPDSONOX = 61,
	SPDSNAOX = 62,
	PSAN = 63,
	PSDNAA = 64,
	DPSXON = 65,
	SDXPDXA = 66,
	SPDSANAXN = 67,
	SRCERASE = 68,
	DPSNAON = 69,
	DSPDAOX = 70,
	PSDPXAXN = 71,
	SDPXA = 72,
	PDSPDAOXXN = 73,
	DPSDOAX = 74,
	PDSNOX = 75,
	SDPANA = 76,
	SSPXDSXOXN = 77,
	PDSPXOX = 78,
	PDSNOAN = 79,
	PDNA = 80,
	DSPNAON = 81,
	DPSDAOX = 82,
	SPDSXAXN = 83,
	DPSONON = 84,
	DSTINVERT = 85,
	DPSOX = 86,
	DPSOAN = 87,
	PDSPOAX = 88,
	DPSNOX = 89,
	PATINVERT = 90,
	DPSDONOX = 91,
	DPSDXOX = 92,
	DPSNOAN = 93,
	DPSDNAOX = 94,
	DPAN = 95,
	PDSXA = 96,
	DSPDSAOXXN = 97,
	DSPDOAX = 98,
	SDPNOX = 99,
	SDPSOAX = 100,
	DSPNOX = 101,
	SRCINVERT = 102,
	SDPSONOX = 103,
	DSPDSONOXXN = 104,
	PDSXXN = 105,
	DPSAX = 106,
	PSDPSOAXXN = 107,
	SDPAX = 108,
	PDSPDOAXXN = 109,
	SDPSNOAX = 110,
	PDXNAN = 111,
	PDSANA = 112,
	SSDXPDXAXN = 113,
	SDPSXOX = 114,
	SDPNOAN = 115,
	DSPDXOX = 116,
	DSPNOAN = 117,
	SDPSNAOX = 118,
	DSAN = 119,
	PDSAX = 120,
	DSPDSOAXXN = 121,
	DPSDNOAX = 122,
	SDPXNAN = 123,
	SPDSNOAX = 124,
	DPSXNAN = 125,
	SPXDSXO = 126,
	DPSAAN = 127,
	DPSAA = 128,
	SPXDSXON = 129,
	DPSXNA = 130,
	SPDSNOAXN = 131,
	SDPXNA = 132,
	PDSPNOAXN = 133,
	DSPDSOAXX = 134,
	PDSAXN = 135,
	SRCAND = 136,
	SDPSNAOXN = 137,
	DSPNOA = 138,
	DSPDXOXN = 139,
	SDPNOA = 140,
	SDPSXOXN = 141,
	SSDXPDXAX = 142,
	PDSANAN = 143,
	PDSXNA = 144,
	SDPSNOAXN = 145,
	DPSDPOAXX = 146,
	SPDAXN = 147,
	PSDPSOAXX = 148,
	DPSAXN = 149,
	DPSXX = 150,
	PSDPSONOXX = 151,
	SDPSONOXN = 152,
	DSXN = 153,
	DPSNAX = 154,
	SDPSOAXN = 155,
	SPDNAX = 156,
	DSPDOAXN = 157,
	DSPDSAOXX = 158,
	PDSXAN = 159,
	DPA = 160,
	PDSPNAOXN = 161,
	DPSNOA = 162,
	DPSDXOXN = 163,
	PDSPONOXN = 164,
	PDXN = 165,
	DSPNAX = 166,
	PDSPOAXN = 167,
	DPSOA = 168,
	DPSOXN = 169,
	/// <summary>
	/// 170 is 0xAA, the destination's own truth table, so this operation leaves the destination
	/// unchanged.
	/// </summary>
	D = 170,
	DPSONO = 171,
	SPDSXAX = 172,
	DPSDAOXN = 173,
	DSPNAO = 174,
	DPNO = 175,
	PDSNOA = 176,
	PDSPXOXN = 177,
	SSPXDSXOX = 178,
	SDPANAN = 179,
	PSDNAX = 180,
	DPSDOAXN = 181,
	DPSDPAOXX = 182,
	SDPXAN = 183,
	PSDPXAX = 184,
	DSPDAOXN = 185,
	DPSNAO = 186,
	MERGEPAINT = 187,
	SPDSANAX = 188,
	SDXPDXAN = 189,
	DPSXO = 190,
	DPSANO = 191,
	MERGECOPY = 192,
	SPDSNAOXN = 193,
	SPDSONOXN = 194,
	PSXN = 195,
	SPDNOA = 196,
	SPDSXOXN = 197,
	SDPNAX = 198,
	PSDPOAXN = 199,
	SDPOA = 200,
	SPDOXN = 201,
	DPSDXAX = 202,
	SPDSAOXN = 203,
	SRCCOPY = 204,
	SDPONO = 205,
	SDPNAO = 206,
	SPNO = 207,
	PSDNOA = 208,
	PSDPXOXN = 209,
	PDSNAX = 210,
	SPDSOAXN = 211,
	SSPXPDXAX = 212,
	DPSANAN = 213,
	PSDPSAOXX = 214,
	DPSXAN = 215,
	PDSPXAX = 216,
	SDPSAOXN = 217,
	DPSDANAX = 218,
	SPXDSXAN = 219,
	SPDNAO = 220,
	SDNO = 221,
	SDPXO = 222,
	SDPANO = 223,
	PDSOA = 224,
	PDSOXN = 225,
	DSPDXAX = 226,
	PSDPAOXN = 227,
	SDPSXAX = 228,
	PDSPAOXN = 229,
	SDPSANAX = 230,
	SPXPDXAN = 231,
	SSPXDSXAX = 232,
	DSPDSANAXXN = 233,
	DPSAO = 234,
	DPSXNO = 235,
	SDPAO = 236,
	SDPXNO = 237,
	SRCPAINT = 238,
	SDPNOO = 239,
	/// <summary>
	/// 240 is 0xF0, the pattern's truth table, so the pattern is copied as is.
	/// </summary>
	PATCOPY = 240,
	PDSONO = 241,
	PDSNAO = 242,
	PSNO = 243,
	PSDNAO = 244,
	PDNO = 245,
	PDSXO = 246,
	PDSANO = 247,
	PDSAO = 248,
	PDSXNO = 249,
	DPO = 250,
	PATPAINT = 251,
	PSO = 252,
	PSDNOO = 253,
	DPSOO = 254,
	WHITENESS = 255,
}

internal enum LeaderStyle
{
	Spaces = 0,
	Dots = 1,
	Dashes = 2,
	Lines = 3,
	Heavy = 4,
	MiddleDot = 5,
}

/// <summary>
/// GDI escape function numbers. The values have gaps (36, 39 to 41, 257), so casting an arbitrary
/// int can give a value that matches no member.
/// </summary>
internal enum PrinterEscape
{
	NEWFRAME = 1,
	ABORTDOC = 2,
	NEXTBAND = 3,
	SET_COLORTABLE = 4,
	GET_COLORTABLE = 5,
	FLUSHOUT = 6,
	DRAFTMODE = 7,
	QUERY_ESCSUPPORT = 8,
	SET_ABORTPROC = 9,
	STARTDOC = 10,
	ENDDOC = 11,
	GET_PHYSPAGESIZE = 12,
	GET_PRINTINGOFFSET = 13,
	GET_SCALINGFACTOR = 14,
	MFCOMMENT = 15,
	SET_PENWIDTH = 16,
	SET_COPYCOUNT = 17,
	SET_PAPERSOURCE = 18,
	PASSTHROUGH = 19,
	GET_TECHNOLOGY = 20,
	SET_LINECAP = 21,
	SET_LINEJOIN = 22,
	SET_MITERLIMIT = 23,
	BANDINFO = 24,
	DRAWPATTERNRECT = 25,
	GET_VECTORPENSIZE = 26,
	GET_VECTORBRUSHSIZE = 27,
	ENABLEDUPLEX = 28,
	GETSET_PAPERBINS = 29,
	GETSET_PRINTORIENT = 30,
	ENUM_PAPERBINS = 31,
	SET_DIBSCALING = 32,
	EPS_PRINTING = 33,
	ENUM_PAPERMETRICS = 34,
	GETSET_PAPERMETRICS = 35,
	POSTSCRIPT_DATA = 37,
	POSTSCRIPT_IGNORE = 38,
	GET_DEVICEUNITS = 42,
	GET_EXTENDED_TEXTMETRICS = 256,
	GET_PAIRKERNTABLE = 258,
	EXTTEXTOUT = 512,
	GET_FACENAME = 513,
	DOWNLOAD_FACE = 514,
	METAFILE_DRIVER = 2049,
	QUERY_DIBSUPPORT = 3073,
	BEGIN_PATH = 4096,
	CLIP_TO_PATH = 4097,
	END_PATH = 4098,
	POSTSCRIPT_IDENTIFY = 4101,
	POSTSCRIPT_INJECTION = 4102,
	CHECK_JPEGFORMAT = 4103,
	CHECK_PNGFORMAT = 4104,
	GET_PS_FEATURESETTING = 4105,
	TS_QUERYVER = 4106,
	TS_RECORD = 4107,
	OPEN_CHANNEL = 4112,
	DOWNLOAD_HEADER = 4113,
	CLOSE_CHANNEL = 4114,
	POSTSCRIPT_PASSTHROUGH = 4115,
	ENCAPSULATED_POSTSCRIPT = 4116,
	SPCLPASSTHROUGH2 = 4568,
}

internal enum FontProgramType : uint
{
	TrueType = 65536u,
	CFF = 1330926671u,
}

/// <summary>
/// Uses the Try pattern: the selector is applied to a resolved T, and the returned bool tells
/// whether the out result holds a selected value.
/// </summary>
internal interface IValueResolver<T>
{
	bool TryResolve<U>(Func<T, U> selector, out U result);
}

/// <summary>
/// Each kind names the shape of an operand. NumberNumber holds two numbers, and SID_SID_Number
/// holds two SIDs followed by a number.
/// </summary>
internal enum DictValueKind
{
	SID = 0,
	Boolean = 1,
	Number = 2,
	Array = 3,
	Delta = 4,
	NumberNumber = 5,
	SID_SID_Number = 6,
}

/// <summary>
/// Adds raw pointer access to IMemoryOwner. The struct constraint on T lets the elements be
/// addressed through an unmanaged pointer.
/// </summary>
internal interface IUnmanagedMemoryOwner<T> : IMemoryOwner<T>, IDisposable where T : struct
{
	unsafe void* GetPointer();
	int GetLength();
}

/// <summary>
/// Each XEnum attribute gives the XML string for its member. Automatic, with "auto", is the one
/// marked IsFallback.
/// </summary>
internal enum ColorMode
{
	[GemBox.Xml.XEnum("auto", IsFallback = true)]
	Automatic = 0,
	[GemBox.Xml.XEnum("black")]
	Black = 1,
	[GemBox.Xml.XEnum("blackGray")]
	BlackGray = 2,
	[GemBox.Xml.XEnum("blackWhite")]
	BlackWhite = 3,
	[GemBox.Xml.XEnum("clr")]
	Color = 4,
	[GemBox.Xml.XEnum("gray")]
	Gray = 5,
	[GemBox.Xml.XEnum("grayWhite")]
	GrayWhite = 6,
	[GemBox.Xml.XEnum("hidden")]
	Hidden = 7,
	[GemBox.Xml.XEnum("invGray")]
	InverseGray = 8,
	[GemBox.Xml.XEnum("ltGray")]
	LightGray = 9,
	[GemBox.Xml.XEnum("white")]
	White = 10,
}

/// <summary>
/// Each member is a distinct bit, so they combine with bitwise or. For example, Hinted |
/// AntiAliased is 8 | 32 = 40, and None means no bit is set.
/// </summary>
[Flags]
internal enum GlyphFlags2
{
	None = 0,
	RealizedAdvance = 1,
	CmapLookup = 2,
	UseDeviceFonts = 4,
	Hinted = 8,
	Synthesized = 16,
	AntiAliased = 32,
}

/// <summary>
/// Each bit picks one of two alternatives, and the zero-valued name is the state when that bit is
/// clear. Test such a state by checking that the bit is absent: for example, (value &amp;
/// OpacityTransparent) == 0 means OpacityReflective, because any value ORed with 0 is unchanged.
/// </summary>
internal enum MaterialFlags : long
{
	OpacityTransparent = 1L,
	OpacityReflective = 0L,
	ReflectivityMatte = 2L,
	ReflectivityGlossy = 0L,
	PolarityNegative = 4L,
	PolarityPositive = 0L,
	ChromaBlackWhite = 8L,
	ChromaColor = 0L,
}

/// <summary>
/// Pad is 0, so it is the value of an unassigned field.
/// </summary>
internal enum GradientSpread
{
	Pad = 0,
	Reflect = 1,
	Repeat = 2,
}

/// <summary>
/// Inline is 0, the default value. The other members name the sides that text flows around.
/// </summary>
internal enum TextWrapping
{
	Inline = 0,
	BothSides = 1,
	Left = 2,
	Right = 3,
	Largest = 4,
	TopBottom = 5,
	None = 6,
	InFrontOfText = 7,
}

/// <summary>
/// All is -1, which in two's complement has every bit set, so it contains each of the named flags
/// 1, 2 and 4.
/// </summary>
internal enum TransparencyFlags
{
	All = -1,
	None = 0,
	HasRasterizedShading = 1,
	HasZeroStrokeWidth = 2,
	HasNonDefaultBlendMode = 4,
}

/// <summary>
/// Attempts a parse starting at the given character index in the text. The bool result tells
/// whether the out value was filled.
/// </summary>
internal interface ITryParser
{
	bool TryParse(string text, int index, out ParsedValue value);
}

internal enum FormatOptions
{
	None = 0,
	DisableFormatting = 1,
}

/// <summary>
/// The low byte of each value equals the bit count in its name. Rgb24 is 1049368 = 0x100418, and
/// 0x18 is 24; Gray16 is 0x80110, and 0x10 is 16. Default is 0 and carries no bit count.
/// </summary>
internal enum PixelFormat4
{
	Default = 0,
	BlackWhite = 257,
	Gray2 = 258,
	Gray4 = 260,
	Gray8 = 264,
	Gray16 = 524560,
	Indexed1 = 66049,
	Indexed2 = 66050,
	Indexed4 = 66052,
	Indexed8 = 66056,
	Rgb24 = 1049368,
	Bgra32 = 131872,
	Pbgra32 = 394016,
	Rgb48 = 1573680,
	Rgba64 = 1704768,
	Prgba64 = 1966912,
	Cmyk32 = 1056,
}

/// <summary>
/// Lets callers ask whether an object holds no content without knowing its concrete type.
/// </summary>
internal interface IEmptiable
{
	bool IsEmpty { get; }
}

/// <summary>
/// Reading contract modeled on BinaryReader, plus block helpers. Each typed read consumes the bytes
/// of its type from the base stream.
/// </summary>
internal interface IBinaryStream2
{
	Stream GetBaseStream();
	void Close();
	int ReadByteValue();
	int ReadInt();
	int ReadBytes(byte[] buffer, int index, int count);
	int ReadChars(char[] buffer, int index, int count);
	bool ReadBoolean();
	byte ReadByte();
	byte[] ReadByteArray(int count);
	/// <summary>
	/// Takes an absolute position rather than reading from the current one.
	/// </summary>
	byte[] ReadByteArrayAt(long position, int count);
	char ReadChar();
	char[] ReadCharArray(int count);
	decimal ReadDecimal();
	double ReadDouble();
	short ReadInt16();
	int ReadInt32();
	long ReadInt64();
	sbyte ReadSByte();
	float ReadSingle();
	string ReadString();
	ushort ReadUInt16();
	uint ReadUInt32();
	ulong ReadUInt64();
	/// <summary>
	/// Unlike ReadBytes, takes no index, so it fills the buffer from its start.
	/// </summary>
	int ReadBlock(byte[] buffer, int count);
	int ReadAll(byte[] buffer);
}

internal enum SectionBreak2
{
	None = 0,
	Continuous = 1,
	NewPage = 2,
	NewSection = 3,
}

/// <summary>
/// T is covariant (out), so an IProducer&lt;Derived&gt; can be used where an IProducer&lt;Base&gt;
/// is expected. The class constraint keeps T a reference type, because variance applies only to
/// reference conversions.
/// </summary>
internal interface IProducer<out T> : IStringProvider where T : class
{
	T Produce();
}

internal enum VerticalAlignment
{
	Bottom = 0,
	Middle = 1,
	Top = 2,
}

/// <summary>
/// The Hash attribute gives the name string tied to each member, and Unknown carries null. Members
/// without the attribute, such as Butt or Square, have no string given here.
/// </summary>
internal enum LineEndingStyle
{
	[Hash(null, false)]
	Unknown = 0,
	None = 1,
	[Hash("OpenArrow", false)]
	Open = 2,
	[Hash("ClosedArrow", false)]
	Closed = 3,
	[Hash("ROpenArrow", false)]
	OpenReverse = 4,
	[Hash("RClosedArrow", false)]
	ClosedReverse = 5,
	Butt = 6,
	Diamond = 7,
	[Hash("Circle", false)]
	Round = 8,
	Square = 9,
	Slash = 10,
}

/// <summary>
/// Each member with a Hash attribute is tied to a short key string, for example Name to "F" and
/// ModificationDate to "ModDate". Unknown carries null.
/// </summary>
internal enum FileSpecKey
{
	[Hash(null, false)]
	Unknown = 0,
	[Hash("S", false)]
	String = 1,
	[Hash("D", false)]
	Date = 2,
	[Hash("N", false)]
	Number = 3,
	[Hash("F", false)]
	Name = 4,
	[Hash("Desc", false)]
	Description = 5,
	[Hash("ModDate", false)]
	ModificationDate = 6,
	CreationDate = 7,
	Size = 8,
	CompressedSize = 9,
	[Hash("AFRelationship", false)]
	AssociatedRelationship = 10,
}

/// <summary>
/// Bit flags combined with or. All is 15 = 1 | 2 | 4 | 8, and AllExceptDefaultBackground is 7 = 1 |
/// 2 | 4, which drops only RenderDefaultBackground.
/// </summary>
internal enum RenderParts
{
	None = 0,
	RenderHeader = 1,
	RenderFooter = 2,
	RenderContent = 4,
	RenderDefaultBackground = 8,
	All = 15,
	AllExceptDefaultBackground = 7,
}

/// <summary>
/// The suffix is an ordinal, not the value. BI_BITCOUNT_2 is 4 and BI_BITCOUNT_6 is 32, so convert
/// through the enum value, not the name.
/// </summary>
internal enum BitCount
{
	BI_BITCOUNT_0 = 0,
	BI_BITCOUNT_1 = 1,
	BI_BITCOUNT_2 = 4,
	BI_BITCOUNT_3 = 8,
	BI_BITCOUNT_4 = 16,
	BI_BITCOUNT_5 = 24,
	BI_BITCOUNT_6 = 32,
}

/// <summary>
/// The numbering starts at 1, so default(ShadingType), which is 0, matches no member.
/// </summary>
internal enum ShadingType
{
	FunctionBased = 1,
	Axial = 2,
	Radial = 3,
	FreeTriangleMesh = 4,
	LatticeTriangleMesh = 5,
	CoonsPatchMesh = 6,
	TensorPatchMesh = 7,
}

internal enum LineCap2
{
	Butt = 0,
	Round = 1,
	Square = 2,
}

internal interface IXmlPart
{
	bool HasContent();
	string GetName();
	string GetContentType();
	byte[] GetBytes(string name);
	void WriteXml(XmlWriter writer);
}

/// <summary>
/// Receives one text message per call.
/// </summary>
internal delegate void MessageHandler(string message);

/// <summary>
/// NotSet is 0, so a newly created field reads as not yet validated rather than as valid or
/// invalid.
/// </summary>
internal enum ValidationState
{
	NotSet = 0,
	Invalid = 1,
	InvalidEncoding = 2,
	Correct = 3,
}

internal interface ILifecycle
{
	void Start();
	void Stop();
}

/// <summary>
/// Like MaterialFlags, each bit has a zero-valued opposite. NotDefaultScreens and UnitLinesPerCm
/// are both 0 and are the states when their bit is clear.
/// </summary>
internal enum HalftoneOptions
{
	None = 0,
	DefaultScreens = 1,
	NotDefaultScreens = 0,
	UnitLinesPerInch = 2,
	UnitLinesPerCm = 0,
}

/// <summary>
/// NotIdentified is 0, the value of an unassigned field. The other members are raw 32-bit
/// identifiers.
/// </summary>
internal enum VendorId : uint
{
	NotIdentified = 0u,
	AppleComputerInc = 1095782476u,
	MicrosoftCorporation = 1297303124u,
	SiliconGraphicsInc = 1397180704u,
	SunMicrosystemsInc = 1398099543u,
}

/// <summary>
/// None is 0, so uncompressed is the default.
/// </summary>
internal enum CompressionType
{
	None = 0,
	PackBits = 1,
	Deflate = 2,
	Lzw = 3,
	T4 = 4,
	T6 = 5,
	HuffmanRle = 6,
	Jpeg = 7,
}

/// <summary>
/// The values are distinct powers of two even without a Flags attribute, so they can be combined.
/// For example, Scale | Premultiply is 3.
/// </summary>
internal enum AlphaFlags
{
	None = 0,
	Scale = 1,
	Premultiply = 2,
	SRgbCompand = 4,
}

/*
 * Lists JPEG and JPEG 2000 marker codes, each stored as the byte that follows 0xFF in a marker and
 * paired with a Description attribute from System.ComponentModel that gives a readable name. Every
 * code fits the byte underlying type in the range 0 to 255. Because each value is explicit, the
 * declaration order, which is not numeric, has no effect on any member's value. Baseline JPEG,
 * JPEG 2000 and its extensions, the reserved JPEG extension codes and the JPEG-LS codes all share
 * this one type, and their ranges do not overlap.
 */
using System.ComponentModel;

internal enum JpegMarker : byte
{
    /// <summary>
    /// Value 0 names no marker: in the standard, a 0xFF followed by 0x00 inside entropy-coded data
    /// stands for a literal 0xFF byte, so 0 is free to label that data.
    /// </summary>
    [Description("Entropy-coded data segment")]
    EntropyCodedDataSegment = 0,
    /// <summary>
    /// JPEG 2000 codes lie in 0x4F to 0x79 and 0x90 to 0x94, below the baseline range of 0xC0 to
    /// 0xFE; SOC is 79 (0x4F), so the bytes FF 4F open a codestream.
    /// </summary>
    [Description("JPEG 2000 Start of codestream")]
    SOC = 79,
    [Description("JPEG 2000 Start of tile-part")]
    SOT = 144,
    [Description("JPEG 2000 Start of data")]
    SOD = 147,
    [Description("JPEG 2000 Image and tile size")]
    SIZ = 81,
    [Description("JPEG 2000 Coding style default")]
    COD = 82,
    [Description("JPEG 2000 Coding style component")]
    COC = 83,
    [Description("JPEG 2000 Quantization default")]
    QCD = 92,
    [Description("JPEG 2000 Quantization component")]
    QCC = 93,
    [Description("JPEG 2000 Region-of-interest")]
    RGN = 94,
    [Description("JPEG 2000 Progression order change")]
    POC = 95,
    [Description("JPEG 2000 Packed packet headers, tile-part header")]
    TLM = 85,
    [Description("JPEG 2000 Tile-part lengths")]
    PLM = 87,
    [Description("JPEG 2000 Packet length, main header")]
    PLT = 88,
    [Description("JPEG 2000 Packet length, tile-part header")]
    PPM = 96,
    [Description("JPEG 2000 Packed packet headers, main header")]
    PPT = 97,
    [Description("JPEG 2000 Component registration")]
    CRG = 99,
    /// <summary>
    /// COM_JPEG2000 is 100 (0x64), which is separate from the baseline COM at 254 (0xFE), and the
    /// suffix keeps the two member names distinct.
    /// </summary>
    [Description("JPEG 2000 Comment")]
    COM_JPEG2000 = 100,
    [Description("JPEG 2000 Start of packet")]
    SOP = 145,
    [Description("JPEG 2000 End of packet header")]
    EPH = 146,
    /// <summary>
    /// The extension codes occupy 90 to 91 (0x5A to 0x5B) and 112 to 121 (0x70 to 0x79), filling
    /// gaps between the core JPEG 2000 codes.
    /// </summary>
    [Description("JPEG 2000 extension Quantization default, precinct")]
    QPD = 90,
    [Description("JPEG 2000 extension Quantization component, precinct")]
    QPC = 91,
    [Description("JPEG 2000 extension Variable DC offset")]
    DCO = 112,
    [Description("Visual masking")]
    VMS = 113,
    [Description("JPEG 2000 extension Downsampling factor style")]
    DFS = 114,
    [Description("JPEG 2000 extension Arbitrary decomposition style")]
    ADS = 115,
    [Description("JPEG 2000 extension Multiple component transformation definition")]
    MCT = 116,
    [Description("JPEG 2000 extension Multiple component collection")]
    MCC = 117,
    [Description("JPEG 2000 extension Non-linearity point transformation")]
    NLT = 118,
    [Description("JPEG 2000 extension Multiple component transformation ordering")]
    MCO = 119,
    [Description("JPEG 2000 extension Component bit depth")]
    CBD = 120,
    [Description("JPEG 2000 extension Arbitrary transformation kernels")]
    ATK = 121,
    [Description("JPEG 2000 extension Precinct length, tile-part header")]
    RLT = 148,
    /// <summary>
    /// TEM is 1; in the standard it is a standalone marker, with no length field after it.
    /// </summary>
    [Description("For temporary private use in arithmetic coding")]
    TEM = 1,
    /// <summary>
    /// Each SOFn value is 0xC0 + n, so SOF0 is 192 and SOF15 is 207; the slots n = 4, 8 and 12
    /// belong to DHT (0xC4), JPG (0xC8) and DAC (0xCC), which is why SOF4, SOF8 and SOF12 have no
    /// members.
    /// </summary>
    [Description("Baseline DCT")]
    SOF0 = 192,
    [Description("Extended sequential DCT, Huffman coding")]
    SOF1 = 193,
    [Description("Progressive DCT, Huffman coding")]
    SOF2 = 194,
    [Description("Lossless (sequential), Huffman coding")]
    SOF3 = 195,
    [Description("Define Huffman table(s)")]
    DHT = 196,
    [Description("Differential sequential DCT, Huffman coding")]
    SOF5 = 197,
    [Description("Differential progressive DCT, Huffman coding")]
    SOF6 = 198,
    [Description("Differential lossless (sequential), Huffman coding")]
    SOF7 = 199,
    [Description("Reserved for JPEG extensions")]
    JPG = 200,
    [Description("Extended sequential DCT, arithmetic coding")]
    SOF9 = 201,
    [Description("Progressive DCT, arithmetic coding")]
    SOF10 = 202,
    [Description("Lossless (sequential), arithmetic coding")]
    SOF11 = 203,
    [Description("Define arithmetic coding conditioning(s)")]
    DAC = 204,
    [Description("Differential sequential DCT, arithmetic coding")]
    SOF13 = 205,
    [Description("Differential progressive DCT, arithmetic coding")]
    SOF14 = 206,
    [Description("Differential lossless (sequential), arithmetic coding")]
    SOF15 = 207,
    /// <summary>
    /// RST0 to RST7 are 208 to 215 (0xD0 to 0xD7); the restart index counts modulo 8, so the ninth
    /// restart, index 8, uses RST0 again, and in the standard these markers carry no length field.
    /// </summary>
    [Description("Restart with modulo 8 count \"0\"")]
    RST0 = 208,
    [Description("Restart with modulo 8 count \"1\"")]
    RST1 = 209,
    [Description("Restart with modulo 8 count \"2\"")]
    RST2 = 210,
    [Description("Restart with modulo 8 count \"3\"")]
    RST3 = 211,
    [Description("Restart with modulo 8 count \"4\"")]
    RST4 = 212,
    [Description("Restart with modulo 8 count \"5\"")]
    RST5 = 213,
    [Description("Restart with modulo 8 count \"6\"")]
    RST6 = 214,
    [Description("Restart with modulo 8 count \"7\"")]
    RST7 = 215,
    /// <summary>
    /// SOI (216, FF D8) and EOI (217, FF D9) open and close a JPEG image and, like RSTn, have no
    /// length field; SOS (218) is followed by its header and then the entropy-coded data.
    /// </summary>
    [Description("Start of image")]
    SOI = 216,
    [Description("End of image")]
    EOI = 217,
    [Description("Start of scan")]
    SOS = 218,
    [Description("Define quantization table(s)")]
    DQT = 219,
    [Description("Define number of lines")]
    DNL = 220,
    [Description("Define restart interval")]
    DRI = 221,
    [Description("Define hierarchical progression")]
    DHP = 222,
    [Description("Expand reference component(s)")]
    EXP = 223,
    /// <summary>
    /// Each APPn value is 224 + n, so APP0 is 224 (0xE0) and APP15 is 239 (0xEF).
    /// </summary>
    [Description("Reserved for application segments 0")]
    APP0 = 224,
    [Description("Reserved for application segments 1")]
    APP1 = 225,
    [Description("Reserved for application segments 2")]
    APP2 = 226,
    [Description("Reserved for application segments 3")]
    APP3 = 227,
    [Description("Reserved for application segments 4")]
    APP4 = 228,
    [Description("Reserved for application segments 5")]
    APP5 = 229,
    [Description("Reserved for application segments 6")]
    APP6 = 230,
    [Description("Reserved for application segments 7")]
    APP7 = 231,
    [Description("Reserved for application segments 8")]
    APP8 = 232,
    [Description("Reserved for application segments 9")]
    APP9 = 233,
    [Description("Reserved for application segments 10")]
    APP10 = 234,
    [Description("Reserved for application segments 11")]
    APP11 = 235,
    [Description("Reserved for application segments 12")]
    APP12 = 236,
    [Description("Reserved for application segments 13")]
    APP13 = 237,
    [Description("Reserved for application segments 14")]
    APP14 = 238,
    [Description("Reserved for application segments 15")]
    APP15 = 239,
    /// <summary>
    /// JPG9 to JPG13 are 249 to 253 (0xF9 to 0xFD); the lower part of that block, 240 to 248,
    /// belongs to the version 1 extension codes and the JPEG-LS codes declared further down.
    /// </summary>
    [Description("Reserved for JPEG extensions 9")]
    JPG9 = 249,
    [Description("Reserved for JPEG extensions 10")]
    JPG10 = 250,
    [Description("Reserved for JPEG extensions 11")]
    JPG11 = 251,
    [Description("Reserved for JPEG extensions 12")]
    JPG12 = 252,
    [Description("Reserved for JPEG extensions 13")]
    JPG13 = 253,
    /// <summary>
    /// COM at 254 is the highest member; 255 (0xFF) has no member, because in the standard it is
    /// the marker prefix and a fill byte.
    /// </summary>
    [Description("Comment")]
    COM = 254,
    /// <summary>
    /// VER through DQS take 240 to 246 (0xF0 to 0xF6).
    /// </summary>
    [Description("JPEG Version 1 extension Version")]
    VER = 240,
    [Description("JPEG Version 1 extension Define tiled image")]
    DTI = 241,
    [Description("JPEG Version 1 extension Define tile")]
    DTT = 242,
    [Description("JPEG Version 1 extension Selectively refined frame")]
    SRF = 243,
    [Description("JPEG Version 1 extension Selectively refined scan")]
    SRS = 244,
    [Description("JPEG Version 1 extension Define component registration")]
    DCR = 245,
    [Description("JPEG Version 1 extension Define quantizer scale selection")]
    DQS = 246,
    /// <summary>
    /// The JPEG-LS codes are SOF55 at 247 (0xF7) and LSE at 248 (0xF8).
    /// </summary>
    [Description("JPEG-LS Start of Frame")]
    SOF55 = 247,
    [Description("JPEG-LS preset parameters")]
    LSE = 248,
}

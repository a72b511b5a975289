/*
 * PNG chunk types, each stored as the four ASCII bytes of its name read as a big-endian int, with
 * a Description attribute giving readable text. The four with an uppercase first letter (IHDR,
 * PLTE, IDAT, IEND) are critical chunks in PNG, and the rest are ancillary.
 */
using System.ComponentModel;

internal enum ChunkType : int
{
    /// <summary>
    /// Worked example: "IHDR" is bytes 0x49 0x48 0x44 0x52, and 0x49484452 = 73·16777216 + 72·65536
    /// + 68·256 + 82 = 1229472850.
    /// </summary>
    [Description("Image header")]
    IHDR = 1229472850,
    [Description("Palette")]
    PLTE = 1347179589,
    [Description("Image data")]
    IDAT = 1229209940,
    [Description("image trailer")]
    IEND = 1229278788,
    [Description("Transparency")]
    tRNS = 1951551059,
    [Description("Primary chromaticities and white point")]
    cHRM = 1665684045,
    [Description("Image gamma")]
    gAMA = 1732332865,
    [Description("Embedded ICC profile")]
    iCCP = 1766015824,
    [Description("Significant bits")]
    sBIT = 1933723988,
    [Description("Standard RGB colour space")]
    sRGB = 1934772034,
    [Description("International textual data")]
    iTXt = 1767135348,
    [Description("Textual data")]
    tEXt = 1950701684,
    [Description("Compressed textual data")]
    zTXt = 2052348020,
    [Description("Background colour")]
    bKGD = 1649100612,
    [Description("Image histogram")]
    hIST = 1749635924,
    [Description("Physical pixel dimensions")]
    pHYs = 1883789683,
    [Description("Suggested palette")]
    sPLT = 1934642260,
    [Description("Exchangeable Image File (Exif) Profile")]
    eXIf = 1700284774,
    [Description("Image last-modification time")]
    tIME = 1950960965,
}

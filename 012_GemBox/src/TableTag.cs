/*
 * Font table tags as uint values, each packed from its four-character name in big-endian order:
 * the first character is shifted left 24 bits, then 16, 8 and 0. The value therefore equals the
 * tag's four ASCII bytes read as one big-endian 32-bit integer. Each member also carries a
 * Description naming the table.
 */
using System.ComponentModel;

internal enum TableTag: uint
{
    /// <summary>
    /// Worked example: 'c' 0x63, 'm' 0x6D, 'a' 0x61, 'p' 0x70 pack into 0x636D6170.
    /// </summary>
    [Description("Character to glyph mapping")]
    cmap = ((uint)'c' << 24 | (uint)'m' << 16 | (uint)'a' << 8 | (uint)'p'),
    [Description("Font header")]
    head = ((uint)'h' << 24 | (uint)'e' << 16 | (uint)'a' << 8 | (uint)'d'),
    [Description("Horizontal header")]
    hhea = ((uint)'h' << 24 | (uint)'h' << 16 | (uint)'e' << 8 | (uint)'a'),
    [Description("Horizontal metrics")]
    hmtx = ((uint)'h' << 24 | (uint)'m' << 16 | (uint)'t' << 8 | (uint)'x'),
    [Description("Maximum profile")]
    maxp = ((uint)'m' << 24 | (uint)'a' << 16 | (uint)'x' << 8 | (uint)'p'),
    [Description("Naming table")]
    name = ((uint)'n' << 24 | (uint)'a' << 16 | (uint)'m' << 8 | (uint)'e'),
    /// <summary>
    /// The slash is just another byte: 'O','S','/','2' pack like any tag, so the identifier OS2
    /// differs from the packed name.
    /// </summary>
    [Description("OS/2 and Windows specific metrics")]
    OS2 = ((uint)'O' << 24 | (uint)'S' << 16 | (uint)'/' << 8 | (uint)'2'),
    [Description("PostScript information")]
    post = ((uint)'p' << 24 | (uint)'o' << 16 | (uint)'s' << 8 | (uint)'t'),

    /// <summary>
    /// Three-letter names are padded with a trailing space as the fourth byte, so cvt packs to
    /// 0x63767420 and does not end in zero.
    /// </summary>
    [Description("Control Value Table")]
    cvt = ((uint)'c' << 24 | (uint)'v' << 16 | (uint)'t' << 8 | (uint)' '),
    [Description("Font program")]
    fpgm = ((uint)'f' << 24 | (uint)'p' << 16 | (uint)'g' << 8 | (uint)'m'),
    [Description("Glyph data")]
    glyf = ((uint)'g' << 24 | (uint)'l' << 16 | (uint)'y' << 8 | (uint)'f'),
    [Description("Index to location")]
    loca = ((uint)'l' << 24 | (uint)'o' << 16 | (uint)'c' << 8 | (uint)'a'),
    [Description("CVT Program")]
    prep = ((uint)'p' << 24 | (uint)'r' << 16 | (uint)'e' << 8 | (uint)'p'),
    [Description("Grid-fitting/Scan-conversion")]
    gasp = ((uint)'g' << 24 | (uint)'a' << 16 | (uint)'s' << 8 | (uint)'p'),

    /// <summary>
    /// CFF uses the same space padding. Case also matters, since uppercase and lowercase letters
    /// pack to different byte values.
    /// </summary>
    [Description("Compact Font Format 1.0")]
    CFF = ((uint)'C' << 24 | (uint)'F' << 16 | (uint)'F' << 8 | (uint)' '),

    [Description("Embedded bitmap data")]
    EBDT = ((uint)'E' << 24 | (uint)'B' << 16 | (uint)'D' << 8 | (uint)'T'),
    [Description("Color bitmap data")]
    CBDT = ((uint)'C' << 24 | (uint)'B' << 16 | (uint)'D' << 8 | (uint)'T'),
    [Description("Standard bitmap graphics")]
    sbix = ((uint)'s' << 24 | (uint)'b' << 16 | (uint)'i' << 8 | (uint)'x'),
    [Description("Bitmap font header")]
    bhed = ((uint)'b' << 24 | (uint)'h' << 16 | (uint)'e' << 8 | (uint)'d'),

    [Description("Font variations")]
    fvar = ((uint)'f' << 24 | (uint)'v' << 16 | (uint)'a' << 8 | (uint)'r'),

    /// <summary>
    /// Uppercase tags such as DSIG never equal a lowercase tag with the same letters, because every
    /// uppercase byte differs.
    /// </summary>
    [Description("Digital signature")]
    DSIG = ((uint)'D' << 24 | (uint)'S' << 16 | (uint)'I' << 8 | (uint)'G'),
    [Description("Horizontal device metrics")]
    hdmx = ((uint)'h' << 24 | (uint)'d' << 16 | (uint)'m' << 8 | (uint)'x'),
    [Description("Kerning")]
    kern = ((uint)'k' << 24 | (uint)'e' << 16 | (uint)'r' << 8 | (uint)'n'),
    [Description("Linear threshold data")]
    LTSH = ((uint)'L' << 24 | (uint)'T' << 16 | (uint)'S' << 8 | (uint)'H'),
    [Description("PCL 5 data")]
    PCLT = ((uint)'P' << 24 | (uint)'C' << 16 | (uint)'L' << 8 | (uint)'T'),
    [Description("Vertical device metrics")]
    VDMX = ((uint)'V' << 24 | (uint)'D' << 16 | (uint)'M' << 8 | (uint)'X'),
    [Description("Vertical Metrics header")]
    vhea = ((uint)'v' << 24 | (uint)'h' << 16 | (uint)'e' << 8 | (uint)'a'),
    [Description("Vertical Metrics")]
    vmtx = ((uint)'v' << 24 | (uint)'m' << 16 | (uint)'t' << 8 | (uint)'x'),
}

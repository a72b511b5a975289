/*
 * Names OpenType layout features by their four-character tags. Each value packs the tag's ASCII
 * bytes with the first character in the highest byte, so a tag read as a big-endian uint from font
 * data casts straight to the matching member. Each Description attribute carries the feature's
 * readable name, which System.ComponentModel reflection can read back. Members are declared in
 * alphabetical tag order, but values compare as unsigned numbers, so digit bytes can reorder them.
 */
using System;
using System.ComponentModel;

internal enum OpenTypeFeature : uint {
    /// <summary>
    /// Worked packing: a is 0x61, a is 0x61, l is 0x6C and t is 0x74, which give 0x61616C74; every
    /// other member is built the same way.
    /// </summary>
    [Description("Access All Alternates")]
    aalt =          0x61616C74,
    [Description("Above-base Forms")]
    abvf =          0x61627666,
    [Description("Above-base Mark Positioning")]
    abvm =          0x6162766D,
    [Description("Above-base Substitutions")]
    abvs =          0x61627673,
    /// <summary>
    /// Members with the same first byte, such as all tags starting with a at 0x61, are ordered by
    /// their remaining three bytes read as one number.
    /// </summary>
    [Description("Alternative Fractions")]
    afrc =          0x61667263,
    [Description("Akhands")]
    akhn =          0x616B686E,
    [Description("Below-base Forms")]
    blwf =          0x626C7766,
    [Description("Below-base Mark Positioning")]
    blwm =          0x626C776D,
    [Description("Below-base Substitutions")]
    blws =          0x626C7773,
    [Description("Contextual Alternates")]
    calt =          0x63616C74,
    /// <summary>
    /// The @ only lets the C# keyword case serve as an identifier; the member's name, as returned
    /// by ToString or Enum.GetName, is case without it, which matches the tag.
    /// </summary>
    [Description("Case-Sensitive Forms")]
    @case =         0x63617365,
    [Description("Glyph Composition / Decomposition")]
    ccmp =          0x63636D70,
    [Description("Conjunct Form After Ro")]
    cfar =          0x63666172,
    [Description("Conjunct Forms")]
    cjct =          0x636A6374,
    [Description("Contextual Ligatures")]
    clig =          0x636C6967,
    [Description("Centered CJK Punctuation")]
    cpct =          0x63706374,
    [Description("Capital Spacing")]
    cpsp =          0x63707370,
    [Description("Contextual Swash")]
    cswh =          0x63737768,
    [Description("Cursive Positioning")]
    curs =          0x63757273,
    /// <summary>
    /// Digits pack as ASCII characters too: 0 is 0x30 and 1 is 0x31, so cv01 ends in 3031, not
    /// 0001.
    /// </summary>
    [Description("Character Variant 1")]
    cv01 =          0x63763031,
    /// <summary>
    /// Only cv01 and cv99 of the character variant series have members; the packed tag of any other
    /// number still casts to this type, but Enum.IsDefined returns false for it and ToString prints
    /// the number.
    /// </summary>
    [Description("Character Variant 99")]
    cv99 =          0x63763939,
    /// <summary>
    /// Declared after cv99 yet smaller in value, because its second byte, 0x32 for 2, is below 0x76
    /// for v; Enum.GetValues lists members sorted by unsigned value, not in declaration order.
    /// </summary>
    [Description("Petite Capitals From Capitals")]
    c2pc =          0x63327063,
    [Description("Small Capitals From Capitals")]
    c2sc =          0x63327363,
    [Description("Distances")]
    dist =          0x64697374,
    [Description("Discretionary Ligatures")]
    dlig =          0x646C6967,
    [Description("Denominators")]
    dnom =          0x646E6F6D,
    [Description("Dotless Forms")]
    dtls =          0x64746C73,
    [Description("Expert Forms")]
    expt =          0x65787074,
    [Description("Final Glyph on Line Alternates")]
    falt =          0x66616C74,
    /// <summary>
    /// fin2 and fin3 come before fina in value order, because 0x32 and 0x33 are below 0x61 for a;
    /// med2 and medi follow the same rule.
    /// </summary>
    [Description("Terminal Forms #2")]
    fin2 =          0x66696E32,
    [Description("Terminal Forms #3")]
    fin3 =          0x66696E33,
    [Description("Terminal Forms")]
    fina =          0x66696E61,
    [Description("Flattened accent forms")]
    flac =          0x666C6163,
    [Description("Fractions")]
    frac =          0x66726163,
    [Description("Full Widths")]
    fwid =          0x66776964,
    [Description("Half Forms")]
    half =          0x68616C66,
    [Description("Halant Forms")]
    haln =          0x68616C6E,
    [Description("Alternate Half Widths")]
    halt =          0x68616C74,
    [Description("Historical Forms")]
    hist =          0x68697374,
    [Description("Horizontal Kana Alternates")]
    hkna =          0x686B6E61,
    [Description("Historical Ligatures")]
    hlig =          0x686C6967,
    /// <summary>
    /// Obsolete turns any reference to hngl in source into a compiler warning, while casting its
    /// value from font data still works; its Description is read the same way as for any other
    /// member.
    /// </summary>
    [Obsolete("DEPRECATED in 2016"), Description("Hangul")]
    hngl =          0x686E676C,
    [Description("Hojo Kanji Forms (JIS X 0212-1990 Kanji Forms)")]
    hojo =          0x686F6A6F,
    [Description("Half Widths")]
    hwid =          0x68776964,
    [Description("Initial Forms")]
    init =          0x696E6974,
    [Description("Isolated Forms")]
    isol =          0x69736F6C,
    [Description("Italics")]
    ital =          0x6974616C,
    [Description("Justification Alternates")]
    jalt =          0x6A616C74,
    [Description("JIS78 Forms")]
    jp78 =          0x6A703738,
    [Description("JIS83 Forms")]
    jp83 =          0x6A703833,
    [Description("JIS90 Forms")]
    jp90 =          0x6A703930,
    /// <summary>
    /// jp04 is declared after jp90, but it packs to 0x6A703034, which is below jp78 at 0x6A703738,
    /// so it is the lowest of the four JIS members by value.
    /// </summary>
    [Description("JIS2004 Forms")]
    jp04 =          0x6A703034,
    /// <summary>
    /// Matching is on exact bytes: a capital K would be 0x4B instead of 0x6B, so tags that differ
    /// only in case are different values.
    /// </summary>
    [Description("Kerning")]
    kern =          0x6B65726E,
    [Description("Left Bounds")]
    lfbd =          0x6C666264,
    [Description("Standard Ligatures")]
    liga =          0x6C696761,
    [Description("Leading Jamo Forms")]
    ljmo =          0x6C6A6D6F,
    [Description("Lining Figures")]
    lnum =          0x6C6E756D,
    [Description("Localized Forms")]
    locl =          0x6C6F636C,
    [Description("Left-to-right alternates")]
    ltra =          0x6C747261,
    [Description("Left-to-right mirrored forms")]
    ltrm =          0x6C74726D,
    [Description("Mark Positioning")]
    mark =          0x6D61726B,
    [Description("Medial Forms #2")]
    med2 =          0x6D656432,
    [Description("Medial Forms")]
    medi =          0x6D656469,
    [Description("Mathematical Greek")]
    mgrk =          0x6D67726B,
    [Description("Mark to Mark Positioning")]
    mkmk =          0x6D6B6D6B,
    [Description("Mark Positioning via Substitution")]
    mset =          0x6D736574,
    [Description("Alternate Annotation Forms")]
    nalt =          0x6E616C74,
    [Description("NLC Kanji Forms")]
    nlck =          0x6E6C636B,
    [Description("Nukta Forms")]
    nukt =          0x6E756B74,
    [Description("Numerators")]
    numr =          0x6E756D72,
    [Description("Oldstyle Figures")]
    onum =          0x6F6E756D,
    [Description("Optical Bounds")]
    opbd =          0x6F706264,
    [Description("Ordinals")]
    ordn =          0x6F72646E,
    [Description("Ornaments")]
    ornm =          0x6F726E6D,
    [Description("Proportional Alternate Widths")]
    palt =          0x70616C74,
    [Description("Petite Capitals")]
    pcap =          0x70636170,
    [Description("Proportional Kana")]
    pkna =          0x706B6E61,
    [Description("Proportional Figures")]
    pnum =          0x706E756D,
    [Description("Pre-Base Forms")]
    pref =          0x70726566,
    [Description("Pre-base Substitutions")]
    pres =          0x70726573,
    [Description("Post-base Forms")]
    pstf =          0x70737466,
    [Description("Post-base Substitutions")]
    psts =          0x70737473,
    [Description("Proportional Widths")]
    pwid =          0x70776964,
    [Description("Quarter Widths")]
    qwid =          0x71776964,
    [Description("Randomize")]
    rand =          0x72616E64,
    [Description("Required Contextual Alternates")]
    rclt =          0x72636C74,
    [Description("Rakar Forms")]
    rkrf =          0x726B7266,
    [Description("Required Ligatures")]
    rlig =          0x726C6967,
    [Description("Reph Forms")]
    rphf =          0x72706866,
    [Description("Right Bounds")]
    rtbd =          0x72746264,
    [Description("Right-to-left alternates")]
    rtla =          0x72746C61,
    [Description("Right-to-left mirrored forms")]
    rtlm =          0x72746C6D,
    [Description("Ruby Notation Forms")]
    ruby =          0x72756279,
    [Description("Required Variation Alternates")]
    rvrn =          0x7276726E,
    [Description("Stylistic Alternates")]
    salt =          0x73616C74,
    [Description("Scientific Inferiors")]
    sinf =          0x73696E66,
    /// <summary>
    /// Worked again: s is 0x73, i is 0x69, z is 0x7A and e is 0x65, which give 0x73697A65.
    /// </summary>
    [Description("Optical size")]
    size =          0x73697A65,
    [Description("Small Capitals")]
    smcp =          0x736D6370,
    [Description("Simplified Forms")]
    smpl =          0x736D706C,
    [Description("Stylistic Set 1")]
    ss01 =          0x73733031,
    [Description("Stylistic Set 2")]
    ss02 =          0x73733032,
    [Description("Stylistic Set 3")]
    ss03 =          0x73733033,
    [Description("Stylistic Set 4")]
    ss04 =          0x73733034,
    [Description("Stylistic Set 5")]
    ss05 =          0x73733035,
    [Description("Stylistic Set 6")]
    ss06 =          0x73733036,
    [Description("Stylistic Set 7")]
    ss07 =          0x73733037,
    [Description("Stylistic Set 8")]
    ss08 =          0x73733038,
    [Description("Stylistic Set 9")]
    ss09 =          0x73733039,
    /// <summary>
    /// Two-digit set numbers fill the last two bytes: ss10 ends in 0x31 0x30 and ss20 in 0x32 0x30,
    /// so ss01 through ss20 rise in value in declaration order.
    /// </summary>
    [Description("Stylistic Set 10")]
    ss10 =          0x73733130,
    [Description("Stylistic Set 11")]
    ss11 =          0x73733131,
    [Description("Stylistic Set 12")]
    ss12 =          0x73733132,
    [Description("Stylistic Set 13")]
    ss13 =          0x73733133,
    [Description("Stylistic Set 14")]
    ss14 =          0x73733134,
    [Description("Stylistic Set 15")]
    ss15 =          0x73733135,
    [Description("Stylistic Set 16")]
    ss16 =          0x73733136,
    [Description("Stylistic Set 17")]
    ss17 =          0x73733137,
    [Description("Stylistic Set 18")]
    ss18 =          0x73733138,
    [Description("Stylistic Set 19")]
    ss19 =          0x73733139,
    [Description("Stylistic Set 20")]
    ss20 =          0x73733230,
    /// <summary>
    /// ssty follows ss20 in value as well as in order, because its third byte, t at 0x74, is above
    /// every digit byte.
    /// </summary>
    [Description("Math script style alternates")]
    ssty =          0x73737479,
    [Description("Stretching Glyph Decomposition")]
    stch =          0x73746368,
    [Description("Subscript")]
    subs =          0x73756273,
    [Description("Superscript")]
    sups =          0x73757073,
    [Description("Swash")]
    swsh =          0x73777368,
    [Description("Titling")]
    titl =          0x7469746C,
    [Description("Trailing Jamo Forms")]
    tjmo =          0x746A6D6F,
    [Description("Traditional Name Forms")]
    tnam =          0x746E616D,
    [Description("Tabular Figures")]
    tnum =          0x746E756D,
    [Description("Traditional Forms")]
    trad =          0x74726164,
    [Description("Third Widths")]
    twid =          0x74776964,
    [Description("Unicase")]
    unic =          0x756E6963,
    [Description("Alternate Vertical Metrics")]
    valt =          0x76616C74,
    [Description("Vattu Variants")]
    vatu =          0x76617475,
    [Description("Vertical Writing")]
    vert =          0x76657274,
    [Description("Alternate Vertical Half Metrics")]
    vhal =          0x7668616C,
    [Description("Vowel Jamo Forms")]
    vjmo =          0x766A6D6F,
    [Description("Vertical Kana Alternates")]
    vkna =          0x766B6E61,
    [Description("Vertical Kerning")]
    vkrn =          0x766B726E,
    [Description("Proportional Alternate Vertical Metrics")]
    vpal =          0x7670616C,
    /// <summary>
    /// vrt2 comes before vrtr in value because 0x32 is below 0x72, the same digit-before-letter
    /// rule as for fin2 and med2.
    /// </summary>
    [Description("Vertical Alternates and Rotation")]
    vrt2 =          0x76727432,
    [Description("Vertical Alternates for Rotation")]
    vrtr =          0x76727472,
    /// <summary>
    /// zero has the largest value here, because its first byte, 0x7A, is higher than any other
    /// member's.
    /// </summary>
    [Description("Slashed Zero")]
    zero =          0x7A65726F,
}

/*
 * Lists the named colors as an internal enum whose data lives entirely in attributes on each
 * member. Every member carries one or more XEnum token strings plus one ColorDescription holding a
 * display string, a 32-bit unsigned literal and a ColorSpaceKind. Members fall into four
 * contiguous runs by kind: three RgbHex entries, the alphabetical Preset entries, the Scheme
 * entries, and the System entries, which are the only ones that also set SystemName. No member is
 * given an explicit number, so each integer is its position counted from zero, from None = 0 to
 * SystemWindowText = 187.
 */
using GemBox.DrawingML;

/// <summary>
/// The underlying type is the default int and nothing is numbered by hand, so declaration order is
/// the numeric contract. Inserting, removing or moving a member renumbers every member after it.
/// For example, None is 0, Custom 1, Transparent 2 and AliceBlue 3. A new preset placed before
/// AliceBlue would make AliceBlue 4 and push SystemWindowText from 187 to 188, so any integer saved
/// under the old order would then name a different member.
/// </summary>
internal enum NamedColor
{
    /// <summary>
    /// None, Custom and Transparent are the only RgbHex members, and all three carry the same
    /// literal. That literal alone therefore cannot tell them apart; only the member, token or
    /// display string can. None is also value 0, the default of the enum, so an unassigned
    /// NamedColor reads as None. Its display string is Empty, not None.
    /// </summary>
    [GemBox.Xml.XEnum("none")]
    [ColorDescription("Empty", 0x00_00_00_00U, ColorSpaceKind.RgbHex)]
    None,

    [GemBox.Xml.XEnum("custom")]
    [ColorDescription("Custom", 0x00_00_00_00U, ColorSpaceKind.RgbHex)]
    Custom,

    /// <summary>
    /// Transparent ends the RgbHex run at value 2. On these three members the leading byte group of
    /// the literal is 00, while on every Preset, Scheme and System member further down it is FF.
    /// </summary>
    [GemBox.Xml.XEnum("transparent")]
    [ColorDescription("Transparent", 0x00_00_00_00U, ColorSpaceKind.RgbHex)]
    Transparent,

    /// <summary>
    /// The Preset run starts here and runs alphabetically by member name through YellowGreen,
    /// values 3 to 140. For each Preset member the first token is the member name with its first
    /// letter lowered, as AliceBlue to aliceBlue. The display string splits that name into words,
    /// as Alice Blue. A new preset put in alphabetical order shifts every later member, Scheme and
    /// System runs included.
    /// </summary>
    [GemBox.Xml.XEnum("aliceBlue")]
    [ColorDescription("Alice Blue", 0xFF_F0_F8_FFU, ColorSpaceKind.Preset)]
    AliceBlue,

    [GemBox.Xml.XEnum("antiqueWhite")]
    [ColorDescription("Antique White", 0xFF_FA_EB_D7U, ColorSpaceKind.Preset)]
    AntiqueWhite,

    /// <summary>
    /// Aqua carries two XEnum attributes, aqua and cyan, so one member answers to both tokens and
    /// there is no separate Cyan member. Repeating the attribute on one member compiles only if
    /// XEnum allows multiple uses. The display string names Aqua alone. No token string in the
    /// table appears on two members, and a new member reusing cyan would break that.
    /// </summary>
    [GemBox.Xml.XEnum("aqua")]
    [GemBox.Xml.XEnum("cyan")]
    [ColorDescription("Aqua", 0xFF_00_FF_FFU, ColorSpaceKind.Preset)]
    Aqua,

    [GemBox.Xml.XEnum("aquamarine")]
    [ColorDescription("Aquamarine", 0xFF_7F_FF_D4U, ColorSpaceKind.Preset)]
    Aquamarine,

    [GemBox.Xml.XEnum("azure")]
    [ColorDescription("Azure", 0xFF_F0_FF_FFU, ColorSpaceKind.Preset)]
    Azure,

    [GemBox.Xml.XEnum("beige")]
    [ColorDescription("Beige", 0xFF_F5_F5_DCU, ColorSpaceKind.Preset)]
    Beige,

    [GemBox.Xml.XEnum("bisque")]
    [ColorDescription("Bisque", 0xFF_FF_E4_C4U, ColorSpaceKind.Preset)]
    Bisque,

    /// <summary>
    /// Black's literal recurs on ThemeDark1, ThemeText1 and six System members: Background,
    /// ButtonText, CaptionText, InfoText, MenuText and WindowText. That makes nine members with one
    /// literal, the widest sharing in the table. Going from a literal back to a member therefore
    /// needs the kind, and even then Scheme and System each hold more than one candidate.
    /// </summary>
    [GemBox.Xml.XEnum("black")]
    [ColorDescription("Black", 0xFF_00_00_00U, ColorSpaceKind.Preset)]
    Black,

    [GemBox.Xml.XEnum("blanchedAlmond")]
    [ColorDescription("Blanched Almond", 0xFF_FF_EB_CDU, ColorSpaceKind.Preset)]
    BlanchedAlmond,

    /// <summary>
    /// Blue's literal is repeated on ThemeHyperlink, one of several places where a Preset and a
    /// Scheme or System member share a literal while keeping different tokens and kinds.
    /// </summary>
    [GemBox.Xml.XEnum("blue")]
    [ColorDescription("Blue", 0xFF_00_00_FFU, ColorSpaceKind.Preset)]
    Blue,

    [GemBox.Xml.XEnum("blueViolet")]
    [ColorDescription("Blue Violet", 0xFF_8A_2B_E2U, ColorSpaceKind.Preset)]
    BlueViolet,

    [GemBox.Xml.XEnum("brown")]
    [ColorDescription("Brown", 0xFF_A5_2A_2AU, ColorSpaceKind.Preset)]
    Brown,

    [GemBox.Xml.XEnum("burlyWood")]
    [ColorDescription("Burly Wood", 0xFF_DE_B8_87U, ColorSpaceKind.Preset)]
    BurlyWood,

    [GemBox.Xml.XEnum("cadetBlue")]
    [ColorDescription("Cadet Blue", 0xFF_5F_9E_A0U, ColorSpaceKind.Preset)]
    CadetBlue,

    [GemBox.Xml.XEnum("chartreuse")]
    [ColorDescription("Chartreuse", 0xFF_7F_FF_00U, ColorSpaceKind.Preset)]
    Chartreuse,

    [GemBox.Xml.XEnum("chocolate")]
    [ColorDescription("Chocolate", 0xFF_D2_69_1EU, ColorSpaceKind.Preset)]
    Chocolate,

    [GemBox.Xml.XEnum("coral")]
    [ColorDescription("Coral", 0xFF_FF_7F_50U, ColorSpaceKind.Preset)]
    Coral,

    [GemBox.Xml.XEnum("cornflowerBlue")]
    [ColorDescription("Cornflower Blue", 0xFF_64_95_EDU, ColorSpaceKind.Preset)]
    CornflowerBlue,

    [GemBox.Xml.XEnum("cornsilk")]
    [ColorDescription("Cornsilk", 0xFF_FF_F8_DCU, ColorSpaceKind.Preset)]
    Cornsilk,

    [GemBox.Xml.XEnum("crimson")]
    [ColorDescription("Crimson", 0xFF_DC_14_3CU, ColorSpaceKind.Preset)]
    Crimson,

    /// <summary>
    /// From DarkBlue through DarkViolet, every Dark member adds a second token with the short dk
    /// prefix, with the long darkX form listed first. DeepPink, DeepSkyBlue and DimGray fall inside
    /// this stretch by spelling but take no dk token, because their names have no Dark prefix to
    /// shorten.
    /// </summary>
    [GemBox.Xml.XEnum("darkBlue")]
    [GemBox.Xml.XEnum("dkBlue")]
    [ColorDescription("Dark Blue", 0xFF_00_00_8BU, ColorSpaceKind.Preset)]
    DarkBlue,

    [GemBox.Xml.XEnum("darkCyan")]
    [GemBox.Xml.XEnum("dkCyan")]
    [ColorDescription("Dark Cyan", 0xFF_00_8B_8BU, ColorSpaceKind.Preset)]
    DarkCyan,

    [GemBox.Xml.XEnum("darkGoldenrod")]
    [GemBox.Xml.XEnum("dkGoldenrod")]
    [ColorDescription("Dark Goldenrod", 0xFF_B8_86_0BU, ColorSpaceKind.Preset)]
    DarkGoldenrod,

    /// <summary>
    /// DarkGray takes four tokens, covering both the gray and grey spellings with both the dark and
    /// dk prefixes. DarkSlateGray, LightGray and LightSlateGray follow the same four-way pattern.
    /// Gray, DimGray and SlateGray, which have no prefix to shorten, take just the two spellings.
    /// </summary>
    [GemBox.Xml.XEnum("darkGray")]
    [GemBox.Xml.XEnum("darkGrey")]
    [GemBox.Xml.XEnum("dkGray")]
    [GemBox.Xml.XEnum("dkGrey")]
    [ColorDescription("Dark Gray", 0xFF_A9_A9_A9U, ColorSpaceKind.Preset)]
    DarkGray,

    [GemBox.Xml.XEnum("darkGreen")]
    [GemBox.Xml.XEnum("dkGreen")]
    [ColorDescription("Dark Green", 0xFF_00_64_00U, ColorSpaceKind.Preset)]
    DarkGreen,

    [GemBox.Xml.XEnum("darkKhaki")]
    [GemBox.Xml.XEnum("dkKhaki")]
    [ColorDescription("Dark Khaki", 0xFF_BD_B7_6BU, ColorSpaceKind.Preset)]
    DarkKhaki,

    [GemBox.Xml.XEnum("darkMagenta")]
    [GemBox.Xml.XEnum("dkMagenta")]
    [ColorDescription("Dark Magenta", 0xFF_8B_00_8BU, ColorSpaceKind.Preset)]
    DarkMagenta,

    [GemBox.Xml.XEnum("darkOliveGreen")]
    [GemBox.Xml.XEnum("dkOliveGreen")]
    [ColorDescription("Dark Olive Green", 0xFF_55_6B_2FU, ColorSpaceKind.Preset)]
    DarkOliveGreen,

    [GemBox.Xml.XEnum("darkOrange")]
    [GemBox.Xml.XEnum("dkOrange")]
    [ColorDescription("Dark Orange", 0xFF_FF_8C_00U, ColorSpaceKind.Preset)]
    DarkOrange,

    [GemBox.Xml.XEnum("darkOrchid")]
    [GemBox.Xml.XEnum("dkOrchid")]
    [ColorDescription("Dark Orchid", 0xFF_99_32_CCU, ColorSpaceKind.Preset)]
    DarkOrchid,

    [GemBox.Xml.XEnum("darkRed")]
    [GemBox.Xml.XEnum("dkRed")]
    [ColorDescription("Dark Red", 0xFF_8B_00_00U, ColorSpaceKind.Preset)]
    DarkRed,

    [GemBox.Xml.XEnum("darkSalmon")]
    [GemBox.Xml.XEnum("dkSalmon")]
    [ColorDescription("Dark Salmon", 0xFF_E9_96_7AU, ColorSpaceKind.Preset)]
    DarkSalmon,

    [GemBox.Xml.XEnum("darkSeaGreen")]
    [GemBox.Xml.XEnum("dkSeaGreen")]
    [ColorDescription("Dark Sea Green", 0xFF_8F_BC_8FU, ColorSpaceKind.Preset)]
    DarkSeaGreen,

    [GemBox.Xml.XEnum("darkSlateBlue")]
    [GemBox.Xml.XEnum("dkSlateBlue")]
    [ColorDescription("Dark Slate Blue", 0xFF_48_3D_8BU, ColorSpaceKind.Preset)]
    DarkSlateBlue,

    [GemBox.Xml.XEnum("darkSlateGray")]
    [GemBox.Xml.XEnum("darkSlateGrey")]
    [GemBox.Xml.XEnum("dkSlateGray")]
    [GemBox.Xml.XEnum("dkSlateGrey")]
    [ColorDescription("Dark Slate Gray", 0xFF_2F_4F_4FU, ColorSpaceKind.Preset)]
    DarkSlateGray,

    [GemBox.Xml.XEnum("darkTurquoise")]
    [GemBox.Xml.XEnum("dkTurquoise")]
    [ColorDescription("Dark Turquoise", 0xFF_00_CE_D1U, ColorSpaceKind.Preset)]
    DarkTurquoise,

    [GemBox.Xml.XEnum("darkViolet")]
    [GemBox.Xml.XEnum("dkViolet")]
    [ColorDescription("Dark Violet", 0xFF_94_00_D3U, ColorSpaceKind.Preset)]
    DarkViolet,

    [GemBox.Xml.XEnum("deepPink")]
    [ColorDescription("Deep Pink", 0xFF_FF_14_93U, ColorSpaceKind.Preset)]
    DeepPink,

    [GemBox.Xml.XEnum("deepSkyBlue")]
    [ColorDescription("Deep Sky Blue", 0xFF_00_BF_FFU, ColorSpaceKind.Preset)]
    DeepSkyBlue,

    /// <summary>
    /// DimGray shares its literal with System3DDark in the System run, so the two differ only by
    /// token, display string, kind and SystemName, not by the literal.
    /// </summary>
    [GemBox.Xml.XEnum("dimGray")]
    [GemBox.Xml.XEnum("dimGrey")]
    [ColorDescription("Dim Gray", 0xFF_69_69_69U, ColorSpaceKind.Preset)]
    DimGray,

    [GemBox.Xml.XEnum("dodgerBlue")]
    [ColorDescription("Dodger Blue", 0xFF_1E_90_FFU, ColorSpaceKind.Preset)]
    DodgerBlue,

    [GemBox.Xml.XEnum("firebrick")]
    [ColorDescription("Firebrick", 0xFF_B2_22_22U, ColorSpaceKind.Preset)]
    Firebrick,

    [GemBox.Xml.XEnum("floralWhite")]
    [ColorDescription("Floral White", 0xFF_FF_FA_F0U, ColorSpaceKind.Preset)]
    FloralWhite,

    [GemBox.Xml.XEnum("forestGreen")]
    [ColorDescription("Forest Green", 0xFF_22_8B_22U, ColorSpaceKind.Preset)]
    ForestGreen,

    [GemBox.Xml.XEnum("gainsboro")]
    [ColorDescription("Gainsboro", 0xFF_DC_DC_DCU, ColorSpaceKind.Preset)]
    Gainsboro,

    [GemBox.Xml.XEnum("ghostWhite")]
    [ColorDescription("Ghost White", 0xFF_F8_F8_FFU, ColorSpaceKind.Preset)]
    GhostWhite,

    [GemBox.Xml.XEnum("gold")]
    [ColorDescription("Gold", 0xFF_FF_D7_00U, ColorSpaceKind.Preset)]
    Gold,

    [GemBox.Xml.XEnum("goldenrod")]
    [ColorDescription("Goldenrod", 0xFF_DA_A5_20U, ColorSpaceKind.Preset)]
    Goldenrod,

    /// <summary>
    /// Gray lists gray before grey, the same order every gray/grey pair in this table keeps, so the
    /// first token of each member is always the American spelling.
    /// </summary>
    [GemBox.Xml.XEnum("gray")]
    [GemBox.Xml.XEnum("grey")]
    [ColorDescription("Gray", 0xFF_80_80_80U, ColorSpaceKind.Preset)]
    Gray,

    [GemBox.Xml.XEnum("green")]
    [ColorDescription("Green", 0xFF_00_80_00U, ColorSpaceKind.Preset)]
    Green,

    [GemBox.Xml.XEnum("greenYellow")]
    [ColorDescription("Green Yellow", 0xFF_AD_FF_2FU, ColorSpaceKind.Preset)]
    GreenYellow,

    [GemBox.Xml.XEnum("honeydew")]
    [ColorDescription("Honeydew", 0xFF_F0_FF_F0U, ColorSpaceKind.Preset)]
    Honeydew,

    [GemBox.Xml.XEnum("hotPink")]
    [ColorDescription("Hot Pink", 0xFF_FF_69_B4U, ColorSpaceKind.Preset)]
    HotPink,

    [GemBox.Xml.XEnum("indianRed")]
    [ColorDescription("Indian Red", 0xFF_CD_5C_5CU, ColorSpaceKind.Preset)]
    IndianRed,

    [GemBox.Xml.XEnum("indigo")]
    [ColorDescription("Indigo", 0xFF_4B_00_82U, ColorSpaceKind.Preset)]
    Indigo,

    [GemBox.Xml.XEnum("ivory")]
    [ColorDescription("Ivory", 0xFF_FF_FF_F0U, ColorSpaceKind.Preset)]
    Ivory,

    [GemBox.Xml.XEnum("khaki")]
    [ColorDescription("Khaki", 0xFF_F0_E6_8CU, ColorSpaceKind.Preset)]
    Khaki,

    [GemBox.Xml.XEnum("lavender")]
    [ColorDescription("Lavender", 0xFF_E6_E6_FAU, ColorSpaceKind.Preset)]
    Lavender,

    [GemBox.Xml.XEnum("lavenderBlush")]
    [ColorDescription("Lavender Blush", 0xFF_FF_F0_F5U, ColorSpaceKind.Preset)]
    LavenderBlush,

    [GemBox.Xml.XEnum("lawnGreen")]
    [ColorDescription("Lawn Green", 0xFF_7C_FC_00U, ColorSpaceKind.Preset)]
    LawnGreen,

    [GemBox.Xml.XEnum("lemonChiffon")]
    [ColorDescription("Lemon Chiffon", 0xFF_FF_FA_CDU, ColorSpaceKind.Preset)]
    LemonChiffon,

    /// <summary>
    /// The Light run mirrors the Dark run with lt as the short prefix, from LightBlue to
    /// LightYellow. Each member again lists the long lightX token first and the ltX token second.
    /// </summary>
    [GemBox.Xml.XEnum("lightBlue")]
    [GemBox.Xml.XEnum("ltBlue")]
    [ColorDescription("Light Blue", 0xFF_AD_D8_E6U, ColorSpaceKind.Preset)]
    LightBlue,

    [GemBox.Xml.XEnum("lightCoral")]
    [GemBox.Xml.XEnum("ltCoral")]
    [ColorDescription("Light Coral", 0xFF_F0_80_80U, ColorSpaceKind.Preset)]
    LightCoral,

    [GemBox.Xml.XEnum("lightCyan")]
    [GemBox.Xml.XEnum("ltCyan")]
    [ColorDescription("Light Cyan", 0xFF_E0_FF_FFU, ColorSpaceKind.Preset)]
    LightCyan,

    [GemBox.Xml.XEnum("lightGoldenrodYellow")]
    [GemBox.Xml.XEnum("ltGoldenrodYellow")]
    [ColorDescription("Light Goldenrod Yellow", 0xFF_FA_FA_D2U, ColorSpaceKind.Preset)]
    LightGoldenrodYellow,

    [GemBox.Xml.XEnum("lightGray")]
    [GemBox.Xml.XEnum("lightGrey")]
    [GemBox.Xml.XEnum("ltGray")]
    [GemBox.Xml.XEnum("ltGrey")]
    [ColorDescription("Light Gray", 0xFF_D3_D3_D3U, ColorSpaceKind.Preset)]
    LightGray,

    [GemBox.Xml.XEnum("lightGreen")]
    [GemBox.Xml.XEnum("ltGreen")]
    [ColorDescription("Light Green", 0xFF_90_EE_90U, ColorSpaceKind.Preset)]
    LightGreen,

    [GemBox.Xml.XEnum("lightPink")]
    [GemBox.Xml.XEnum("ltPink")]
    [ColorDescription("Light Pink", 0xFF_FF_B6_C1U, ColorSpaceKind.Preset)]
    LightPink,

    [GemBox.Xml.XEnum("lightSalmon")]
    [GemBox.Xml.XEnum("ltSalmon")]
    [ColorDescription("Light Salmon", 0xFF_FF_A0_7AU, ColorSpaceKind.Preset)]
    LightSalmon,

    [GemBox.Xml.XEnum("lightSeaGreen")]
    [GemBox.Xml.XEnum("ltSeaGreen")]
    [ColorDescription("Light Sea Green", 0xFF_20_B2_AAU, ColorSpaceKind.Preset)]
    LightSeaGreen,

    [GemBox.Xml.XEnum("lightSkyBlue")]
    [GemBox.Xml.XEnum("ltSkyBlue")]
    [ColorDescription("Light Sky Blue", 0xFF_87_CE_FAU, ColorSpaceKind.Preset)]
    LightSkyBlue,

    [GemBox.Xml.XEnum("lightSlateGray")]
    [GemBox.Xml.XEnum("lightSlateGrey")]
    [GemBox.Xml.XEnum("ltSlateGray")]
    [GemBox.Xml.XEnum("ltSlateGrey")]
    [ColorDescription("Light Slate Gray", 0xFF_77_88_99U, ColorSpaceKind.Preset)]
    LightSlateGray,

    [GemBox.Xml.XEnum("lightSteelBlue")]
    [GemBox.Xml.XEnum("ltSteelBlue")]
    [ColorDescription("Light Steel Blue", 0xFF_B0_C4_DEU, ColorSpaceKind.Preset)]
    LightSteelBlue,

    [GemBox.Xml.XEnum("lightYellow")]
    [GemBox.Xml.XEnum("ltYellow")]
    [ColorDescription("Light Yellow", 0xFF_FF_FF_E0U, ColorSpaceKind.Preset)]
    LightYellow,

    [GemBox.Xml.XEnum("lime")]
    [ColorDescription("Lime", 0xFF_00_FF_00U, ColorSpaceKind.Preset)]
    Lime,

    [GemBox.Xml.XEnum("limeGreen")]
    [ColorDescription("Lime Green", 0xFF_32_CD_32U, ColorSpaceKind.Preset)]
    LimeGreen,

    [GemBox.Xml.XEnum("linen")]
    [ColorDescription("Linen", 0xFF_FA_F0_E6U, ColorSpaceKind.Preset)]
    Linen,

    /// <summary>
    /// Magenta answers to both magenta and fuchsia, mirroring the aqua/cyan pair above. It is
    /// placed alphabetically by its member name, between Linen and Maroon, and not by the fuchsia
    /// token, which would sort much earlier.
    /// </summary>
    [GemBox.Xml.XEnum("magenta")]
    [GemBox.Xml.XEnum("fuchsia")]
    [ColorDescription("Magenta", 0xFF_FF_00_FFU, ColorSpaceKind.Preset)]
    Magenta,

    [GemBox.Xml.XEnum("maroon")]
    [ColorDescription("Maroon", 0xFF_80_00_00U, ColorSpaceKind.Preset)]
    Maroon,

    /// <summary>
    /// The Medium run uses med as the short prefix, from MediumAquamarine through MediumVioletRed.
    /// MidnightBlue and every later Preset go back to a single token.
    /// </summary>
    [GemBox.Xml.XEnum("mediumAquamarine")]
    [GemBox.Xml.XEnum("medAquamarine")]
    [ColorDescription("Medium Aquamarine", 0xFF_66_CD_AAU, ColorSpaceKind.Preset)]
    MediumAquamarine,

    [GemBox.Xml.XEnum("mediumBlue")]
    [GemBox.Xml.XEnum("medBlue")]
    [ColorDescription("Medium Blue", 0xFF_00_00_CDU, ColorSpaceKind.Preset)]
    MediumBlue,

    [GemBox.Xml.XEnum("mediumOrchid")]
    [GemBox.Xml.XEnum("medOrchid")]
    [ColorDescription("Medium Orchid", 0xFF_BA_55_D3U, ColorSpaceKind.Preset)]
    MediumOrchid,

    [GemBox.Xml.XEnum("mediumPurple")]
    [GemBox.Xml.XEnum("medPurple")]
    [ColorDescription("Medium Purple", 0xFF_93_70_DBU, ColorSpaceKind.Preset)]
    MediumPurple,

    [GemBox.Xml.XEnum("mediumSeaGreen")]
    [GemBox.Xml.XEnum("medSeaGreen")]
    [ColorDescription("Medium Sea Green", 0xFF_3C_B3_71U, ColorSpaceKind.Preset)]
    MediumSeaGreen,

    [GemBox.Xml.XEnum("mediumSlateBlue")]
    [GemBox.Xml.XEnum("medSlateBlue")]
    [ColorDescription("Medium Slate Blue", 0xFF_7B_68_EEU, ColorSpaceKind.Preset)]
    MediumSlateBlue,

    [GemBox.Xml.XEnum("mediumSpringGreen")]
    [GemBox.Xml.XEnum("medSpringGreen")]
    [ColorDescription("Medium Spring Green", 0xFF_00_FA_9AU, ColorSpaceKind.Preset)]
    MediumSpringGreen,

    [GemBox.Xml.XEnum("mediumTurquoise")]
    [GemBox.Xml.XEnum("medTurquoise")]
    [ColorDescription("Medium Turquoise", 0xFF_48_D1_CCU, ColorSpaceKind.Preset)]
    MediumTurquoise,

    [GemBox.Xml.XEnum("mediumVioletRed")]
    [GemBox.Xml.XEnum("medVioletRed")]
    [ColorDescription("Medium Violet Red", 0xFF_C7_15_85U, ColorSpaceKind.Preset)]
    MediumVioletRed,

    [GemBox.Xml.XEnum("midnightBlue")]
    [ColorDescription("Midnight Blue", 0xFF_19_19_70U, ColorSpaceKind.Preset)]
    MidnightBlue,

    [GemBox.Xml.XEnum("mintCream")]
    [ColorDescription("Mint Cream", 0xFF_F5_FF_FAU, ColorSpaceKind.Preset)]
    MintCream,

    [GemBox.Xml.XEnum("mistyRose")]
    [ColorDescription("Misty Rose", 0xFF_FF_E4_E1U, ColorSpaceKind.Preset)]
    MistyRose,

    [GemBox.Xml.XEnum("moccasin")]
    [ColorDescription("Moccasin", 0xFF_FF_E4_B5U, ColorSpaceKind.Preset)]
    Moccasin,

    [GemBox.Xml.XEnum("navajoWhite")]
    [ColorDescription("Navajo White", 0xFF_FF_DE_ADU, ColorSpaceKind.Preset)]
    NavajoWhite,

    [GemBox.Xml.XEnum("navy")]
    [ColorDescription("Navy", 0xFF_00_00_80U, ColorSpaceKind.Preset)]
    Navy,

    [GemBox.Xml.XEnum("oldLace")]
    [ColorDescription("Old Lace", 0xFF_FD_F5_E6U, ColorSpaceKind.Preset)]
    OldLace,

    [GemBox.Xml.XEnum("olive")]
    [ColorDescription("Olive", 0xFF_80_80_00U, ColorSpaceKind.Preset)]
    Olive,

    [GemBox.Xml.XEnum("oliveDrab")]
    [ColorDescription("Olive Drab", 0xFF_6B_8E_23U, ColorSpaceKind.Preset)]
    OliveDrab,

    [GemBox.Xml.XEnum("orange")]
    [ColorDescription("Orange", 0xFF_FF_A5_00U, ColorSpaceKind.Preset)]
    Orange,

    [GemBox.Xml.XEnum("orangeRed")]
    [ColorDescription("Orange Red", 0xFF_FF_45_00U, ColorSpaceKind.Preset)]
    OrangeRed,

    [GemBox.Xml.XEnum("orchid")]
    [ColorDescription("Orchid", 0xFF_DA_70_D6U, ColorSpaceKind.Preset)]
    Orchid,

    [GemBox.Xml.XEnum("paleGoldenrod")]
    [ColorDescription("Pale Goldenrod", 0xFF_EE_E8_AAU, ColorSpaceKind.Preset)]
    PaleGoldenrod,

    [GemBox.Xml.XEnum("paleGreen")]
    [ColorDescription("Pale Green", 0xFF_98_FB_98U, ColorSpaceKind.Preset)]
    PaleGreen,

    [GemBox.Xml.XEnum("paleTurquoise")]
    [ColorDescription("Pale Turquoise", 0xFF_AF_EE_EEU, ColorSpaceKind.Preset)]
    PaleTurquoise,

    [GemBox.Xml.XEnum("paleVioletRed")]
    [ColorDescription("Pale Violet Red", 0xFF_DB_70_93U, ColorSpaceKind.Preset)]
    PaleVioletRed,

    [GemBox.Xml.XEnum("papayaWhip")]
    [ColorDescription("Papaya Whip", 0xFF_FF_EF_D5U, ColorSpaceKind.Preset)]
    PapayaWhip,

    [GemBox.Xml.XEnum("peachPuff")]
    [ColorDescription("Peach Puff", 0xFF_FF_DA_B9U, ColorSpaceKind.Preset)]
    PeachPuff,

    [GemBox.Xml.XEnum("peru")]
    [ColorDescription("Peru", 0xFF_CD_85_3FU, ColorSpaceKind.Preset)]
    Peru,

    [GemBox.Xml.XEnum("pink")]
    [ColorDescription("Pink", 0xFF_FF_C0_CBU, ColorSpaceKind.Preset)]
    Pink,

    [GemBox.Xml.XEnum("plum")]
    [ColorDescription("Plum", 0xFF_DD_A0_DDU, ColorSpaceKind.Preset)]
    Plum,

    [GemBox.Xml.XEnum("powderBlue")]
    [ColorDescription("Powder Blue", 0xFF_B0_E0_E6U, ColorSpaceKind.Preset)]
    PowderBlue,

    /// <summary>
    /// Purple's literal is the same as ThemeFollowedHyperlink's, just as Blue's matches
    /// ThemeHyperlink's. The two hyperlink Scheme members reuse Preset literals rather than
    /// carrying literals of their own.
    /// </summary>
    [GemBox.Xml.XEnum("purple")]
    [ColorDescription("Purple", 0xFF_80_00_80U, ColorSpaceKind.Preset)]
    Purple,

    [GemBox.Xml.XEnum("red")]
    [ColorDescription("Red", 0xFF_FF_00_00U, ColorSpaceKind.Preset)]
    Red,

    [GemBox.Xml.XEnum("rosyBrown")]
    [ColorDescription("Rosy Brown", 0xFF_BC_8F_8FU, ColorSpaceKind.Preset)]
    RosyBrown,

    [GemBox.Xml.XEnum("royalBlue")]
    [ColorDescription("Royal Blue", 0xFF_41_69_E1U, ColorSpaceKind.Preset)]
    RoyalBlue,

    [GemBox.Xml.XEnum("saddleBrown")]
    [ColorDescription("Saddle Brown", 0xFF_8B_45_13U, ColorSpaceKind.Preset)]
    SaddleBrown,

    [GemBox.Xml.XEnum("salmon")]
    [ColorDescription("Salmon", 0xFF_FA_80_72U, ColorSpaceKind.Preset)]
    Salmon,

    [GemBox.Xml.XEnum("sandyBrown")]
    [ColorDescription("Sandy Brown", 0xFF_F4_A4_60U, ColorSpaceKind.Preset)]
    SandyBrown,

    [GemBox.Xml.XEnum("seaGreen")]
    [ColorDescription("Sea Green", 0xFF_2E_8B_57U, ColorSpaceKind.Preset)]
    SeaGreen,

    [GemBox.Xml.XEnum("seaShell")]
    [ColorDescription("Sea Shell", 0xFF_FF_F5_EEU, ColorSpaceKind.Preset)]
    SeaShell,

    [GemBox.Xml.XEnum("sienna")]
    [ColorDescription("Sienna", 0xFF_A0_52_2DU, ColorSpaceKind.Preset)]
    Sienna,

    [GemBox.Xml.XEnum("silver")]
    [ColorDescription("Silver", 0xFF_C0_C0_C0U, ColorSpaceKind.Preset)]
    Silver,

    [GemBox.Xml.XEnum("skyBlue")]
    [ColorDescription("Sky Blue", 0xFF_87_CE_EBU, ColorSpaceKind.Preset)]
    SkyBlue,

    [GemBox.Xml.XEnum("slateBlue")]
    [ColorDescription("Slate Blue", 0xFF_6A_5A_CDU, ColorSpaceKind.Preset)]
    SlateBlue,

    [GemBox.Xml.XEnum("slateGray")]
    [GemBox.Xml.XEnum("slateGrey")]
    [ColorDescription("Slate Gray", 0xFF_70_80_90U, ColorSpaceKind.Preset)]
    SlateGray,

    [GemBox.Xml.XEnum("snow")]
    [ColorDescription("Snow", 0xFF_FF_FA_FAU, ColorSpaceKind.Preset)]
    Snow,

    [GemBox.Xml.XEnum("springGreen")]
    [ColorDescription("Spring Green", 0xFF_00_FF_7FU, ColorSpaceKind.Preset)]
    SpringGreen,

    [GemBox.Xml.XEnum("steelBlue")]
    [ColorDescription("Steel Blue", 0xFF_46_82_B4U, ColorSpaceKind.Preset)]
    SteelBlue,

    [GemBox.Xml.XEnum("tan")]
    [ColorDescription("Tan", 0xFF_D2_B4_8CU, ColorSpaceKind.Preset)]
    Tan,

    [GemBox.Xml.XEnum("teal")]
    [ColorDescription("Teal", 0xFF_00_80_80U, ColorSpaceKind.Preset)]
    Teal,

    [GemBox.Xml.XEnum("thistle")]
    [ColorDescription("Thistle", 0xFF_D8_BF_D8U, ColorSpaceKind.Preset)]
    Thistle,

    [GemBox.Xml.XEnum("tomato")]
    [ColorDescription("Tomato", 0xFF_FF_63_47U, ColorSpaceKind.Preset)]
    Tomato,

    [GemBox.Xml.XEnum("turquoise")]
    [ColorDescription("Turquoise", 0xFF_40_E0_D0U, ColorSpaceKind.Preset)]
    Turquoise,

    [GemBox.Xml.XEnum("violet")]
    [ColorDescription("Violet", 0xFF_EE_82_EEU, ColorSpaceKind.Preset)]
    Violet,

    [GemBox.Xml.XEnum("wheat")]
    [ColorDescription("Wheat", 0xFF_F5_DE_B3U, ColorSpaceKind.Preset)]
    Wheat,

    /// <summary>
    /// White's literal also appears on ThemeLight1, ThemeBackground1, SystemButtonHighlight,
    /// SystemHighlightText and SystemWindow, six members in all across three kinds.
    /// </summary>
    [GemBox.Xml.XEnum("white")]
    [ColorDescription("White", 0xFF_FF_FF_FFU, ColorSpaceKind.Preset)]
    White,

    [GemBox.Xml.XEnum("whiteSmoke")]
    [ColorDescription("White Smoke", 0xFF_F5_F5_F5U, ColorSpaceKind.Preset)]
    WhiteSmoke,

    [GemBox.Xml.XEnum("yellow")]
    [ColorDescription("Yellow", 0xFF_FF_FF_00U, ColorSpaceKind.Preset)]
    Yellow,

    /// <summary>
    /// YellowGreen is the last Preset member at value 140. The Scheme run begins right after it at
    /// 141, so a Preset appended here rather than inserted alphabetically would still renumber all
    /// Scheme and System members.
    /// </summary>
    [GemBox.Xml.XEnum("yellowGreen")]
    [ColorDescription("Yellow Green", 0xFF_9A_CD_32U, ColorSpaceKind.Preset)]
    YellowGreen,

    /// <summary>
    /// ThemeStyle opens the Scheme run, values 141 to 157. Its token phClr shares nothing with its
    /// member name, and its display string is just Style. Its literal appears on no other member in
    /// the table.
    /// </summary>
    [GemBox.Xml.XEnum("phClr")]
    [ColorDescription("Style", 0xFF_12_34_56U, ColorSpaceKind.Scheme)]
    ThemeStyle,

    /// <summary>
    /// Dark 1, Light 1, Dark 2 and Light 2 each share a literal with Text 1, Background 1, Text 2
    /// and Background 2 further down. For example, ThemeDark1 and ThemeText1 both carry
    /// 0xFF_00_00_00, and ThemeLight2 and ThemeBackground2 both carry 0xFF_EE_EC_E1. Each remains a
    /// distinct member with its own token.
    /// </summary>
    [GemBox.Xml.XEnum("dk1")]
    [ColorDescription("Dark 1", 0xFF_00_00_00U, ColorSpaceKind.Scheme)]
    ThemeDark1,

    [GemBox.Xml.XEnum("lt1")]
    [ColorDescription("Light 1", 0xFF_FF_FF_FFU, ColorSpaceKind.Scheme)]
    ThemeLight1,

    [GemBox.Xml.XEnum("dk2")]
    [ColorDescription("Dark 2", 0xFF_1F_49_7DU, ColorSpaceKind.Scheme)]
    ThemeDark2,

    [GemBox.Xml.XEnum("lt2")]
    [ColorDescription("Light 2", 0xFF_EE_EC_E1U, ColorSpaceKind.Scheme)]
    ThemeLight2,

    /// <summary>
    /// Accent1 through Accent6 keep their digit in the member name, the token and the display
    /// string, and occupy values 146 to 151 in order.
    /// </summary>
    [GemBox.Xml.XEnum("accent1")]
    [ColorDescription("Accent 1", 0xFF_4F_81_BDU, ColorSpaceKind.Scheme)]
    ThemeAccent1,

    [GemBox.Xml.XEnum("accent2")]
    [ColorDescription("Accent 2", 0xFF_C0_50_4DU, ColorSpaceKind.Scheme)]
    ThemeAccent2,

    [GemBox.Xml.XEnum("accent3")]
    [ColorDescription("Accent 3", 0xFF_9B_BB_59U, ColorSpaceKind.Scheme)]
    ThemeAccent3,

    [GemBox.Xml.XEnum("accent4")]
    [ColorDescription("Accent 4", 0xFF_80_64_A2U, ColorSpaceKind.Scheme)]
    ThemeAccent4,

    [GemBox.Xml.XEnum("accent5")]
    [ColorDescription("Accent 5", 0xFF_4B_AC_C6U, ColorSpaceKind.Scheme)]
    ThemeAccent5,

    [GemBox.Xml.XEnum("accent6")]
    [ColorDescription("Accent 6", 0xFF_F7_96_46U, ColorSpaceKind.Scheme)]
    ThemeAccent6,

    /// <summary>
    /// ThemeHyperlink and ThemeFollowedHyperlink use the shortened tokens hlink and folHlink, which
    /// cannot be produced by lowering the first letter of the member name as the Preset tokens are.
    /// </summary>
    [GemBox.Xml.XEnum("hlink")]
    [ColorDescription("Hyperlink", 0xFF_00_00_FFU, ColorSpaceKind.Scheme)]
    ThemeHyperlink,

    [GemBox.Xml.XEnum("folHlink")]
    [ColorDescription("Followed Hyperlink", 0xFF_80_00_80U, ColorSpaceKind.Scheme)]
    ThemeFollowedHyperlink,

    /// <summary>
    /// Background1, Text1, Background2 and Text2 interleave background before text. This is the
    /// reverse of the Dark1, Light1, Dark2, Light2 order above, so by literal bg1 pairs with lt1
    /// and tx1 pairs with dk1.
    /// </summary>
    [GemBox.Xml.XEnum("bg1")]
    [ColorDescription("Background 1", 0xFF_FF_FF_FFU, ColorSpaceKind.Scheme)]
    ThemeBackground1,

    [GemBox.Xml.XEnum("tx1")]
    [ColorDescription("Text 1", 0xFF_00_00_00U, ColorSpaceKind.Scheme)]
    ThemeText1,

    [GemBox.Xml.XEnum("bg2")]
    [ColorDescription("Background 2", 0xFF_EE_EC_E1U, ColorSpaceKind.Scheme)]
    ThemeBackground2,

    [GemBox.Xml.XEnum("tx2")]
    [ColorDescription("Text 2", 0xFF_1F_49_7DU, ColorSpaceKind.Scheme)]
    ThemeText2,

    /// <summary>
    /// The System run starts here, values 158 to 187. Its token 3dDkShadow begins with a digit,
    /// which no C# identifier may do, so the token and the member name System3DDark must differ.
    /// SystemName ControlDarkDark is a third, separate name with its own spelling.
    /// </summary>
    [GemBox.Xml.XEnum("3dDkShadow")]
    [ColorDescription("3D Dark", 0xFF_69_69_69U, ColorSpaceKind.System, SystemName = "ControlDarkDark")]
    System3DDark,

    [GemBox.Xml.XEnum("3dLight")]
    [ColorDescription("3D Light", 0xFF_E3_E3_E3U, ColorSpaceKind.System, SystemName = "ControlLight")]
    System3DLight,

    [GemBox.Xml.XEnum("activeBorder")]
    [ColorDescription("Active Border", 0xFF_B4_B4_B4U, ColorSpaceKind.System, SystemName = "ActiveBorder")]
    SystemActiveBorder,

    [GemBox.Xml.XEnum("activeCaption")]
    [ColorDescription("Active Caption", 0xFF_99_B4_D1U, ColorSpaceKind.System, SystemName = "ActiveCaption")]
    SystemActiveCaption,

    [GemBox.Xml.XEnum("appWorkspace")]
    [ColorDescription("Application Workspace", 0xFF_AB_AB_ABU, ColorSpaceKind.System, SystemName = "AppWorkspace")]
    SystemApplicationWorkspace,

    /// <summary>
    /// Three names diverge here: the member SystemBackground, the token background and the
    /// SystemName Desktop. The token background is distinct from the Scheme tokens bg1 and bg2, and
    /// the literal matches Black's.
    /// </summary>
    [GemBox.Xml.XEnum("background")]
    [ColorDescription("Background", 0xFF_00_00_00U, ColorSpaceKind.System, SystemName = "Desktop")]
    SystemBackground,

    [GemBox.Xml.XEnum("btnFace")]
    [ColorDescription("Button Face", 0xFF_F0_F0_F0U, ColorSpaceKind.System, SystemName = "ButtonFace")]
    SystemButtonFace,

    [GemBox.Xml.XEnum("btnHighlight")]
    [ColorDescription("Button Highlight", 0xFF_FF_FF_FFU, ColorSpaceKind.System, SystemName = "ButtonHighlight")]
    SystemButtonHighlight,

    [GemBox.Xml.XEnum("btnShadow")]
    [ColorDescription("Button Shadow", 0xFF_A0_A0_A0U, ColorSpaceKind.System, SystemName = "ButtonShadow")]
    SystemButtonShadow,

    /// <summary>
    /// SystemButtonText has SystemName ControlText rather than a Button-prefixed name. Likewise,
    /// SystemCaptionText uses ActiveCaptionText and SystemHotLight uses HotTrack, so SystemName
    /// cannot be derived from either the member name or the token.
    /// </summary>
    [GemBox.Xml.XEnum("btnText")]
    [ColorDescription("Button Text", 0xFF_00_00_00U, ColorSpaceKind.System, SystemName = "ControlText")]
    SystemButtonText,

    [GemBox.Xml.XEnum("captionText")]
    [ColorDescription("Caption Text", 0xFF_00_00_00U, ColorSpaceKind.System, SystemName = "ActiveCaptionText")]
    SystemCaptionText,

    [GemBox.Xml.XEnum("gradientActiveCaption")]
    [ColorDescription("Gradient Active Caption", 0xFF_B9_D1_EAU, ColorSpaceKind.System, SystemName = "GradientActiveCaption")]
    SystemGradientActiveCaption,

    [GemBox.Xml.XEnum("gradientInactiveCaption")]
    [ColorDescription("Gradient Inactive Caption", 0xFF_D7_E4_F2U, ColorSpaceKind.System, SystemName = "GradientInactiveCaption")]
    SystemGradientInactiveCaption,

    [GemBox.Xml.XEnum("grayText")]
    [ColorDescription("Gray Text", 0xFF_6D_6D_6DU, ColorSpaceKind.System, SystemName = "GrayText")]
    SystemGrayText,

    /// <summary>
    /// SystemHighlight and SystemMenuHighlight carry the same literal, and so do SystemButtonFace,
    /// SystemMenu and SystemMenuBar. Within the System run too, the literal is not unique to a
    /// member.
    /// </summary>
    [GemBox.Xml.XEnum("highlight")]
    [ColorDescription("Highlight", 0xFF_33_99_FFU, ColorSpaceKind.System, SystemName = "Highlight")]
    SystemHighlight,

    [GemBox.Xml.XEnum("highlightText")]
    [ColorDescription("Highlight Text", 0xFF_FF_FF_FFU, ColorSpaceKind.System, SystemName = "HighlightText")]
    SystemHighlightText,

    [GemBox.Xml.XEnum("hotLight")]
    [ColorDescription("Hot Light", 0xFF_00_66_CCU, ColorSpaceKind.System, SystemName = "HotTrack")]
    SystemHotLight,

    [GemBox.Xml.XEnum("inactiveBorder")]
    [ColorDescription("Inactive Border", 0xFF_F4_F7_FCU, ColorSpaceKind.System, SystemName = "InactiveBorder")]
    SystemInactiveBorder,

    [GemBox.Xml.XEnum("inactiveCaption")]
    [ColorDescription("Inactive Caption", 0xFF_BF_CD_DBU, ColorSpaceKind.System, SystemName = "InactiveCaption")]
    SystemInactiveCaption,

    [GemBox.Xml.XEnum("inactiveCaptionText")]
    [ColorDescription("Inactive Caption Text", 0xFF_43_4E_54U, ColorSpaceKind.System, SystemName = "InactiveCaptionText")]
    SystemInactiveCaptionText,

    /// <summary>
    /// SystemInfoBack spells the same idea three ways: the token infoBk, the display string Info
    /// Back and the SystemName Info.
    /// </summary>
    [GemBox.Xml.XEnum("infoBk")]
    [ColorDescription("Info Back", 0xFF_FF_FF_E1U, ColorSpaceKind.System, SystemName = "Info")]
    SystemInfoBack,

    [GemBox.Xml.XEnum("infoText")]
    [ColorDescription("Info Text", 0xFF_00_00_00U, ColorSpaceKind.System, SystemName = "InfoText")]
    SystemInfoText,

    [GemBox.Xml.XEnum("menu")]
    [ColorDescription("Menu", 0xFF_F0_F0_F0U, ColorSpaceKind.System, SystemName = "Menu")]
    SystemMenu,

    [GemBox.Xml.XEnum("menuBar")]
    [ColorDescription("Menu Bar", 0xFF_F0_F0_F0U, ColorSpaceKind.System, SystemName = "MenuBar")]
    SystemMenuBar,

    [GemBox.Xml.XEnum("menuHighlight")]
    [ColorDescription("Menu Highlight", 0xFF_33_99_FFU, ColorSpaceKind.System, SystemName = "MenuHighlight")]
    SystemMenuHighlight,

    [GemBox.Xml.XEnum("menuText")]
    [ColorDescription("Menu Text", 0xFF_00_00_00U, ColorSpaceKind.System, SystemName = "MenuText")]
    SystemMenuText,

    [GemBox.Xml.XEnum("scrollBar")]
    [ColorDescription("Scroll Bar", 0xFF_C8_C8_C8U, ColorSpaceKind.System, SystemName = "ScrollBar")]
    SystemScrollBar,

    [GemBox.Xml.XEnum("window")]
    [ColorDescription("Window", 0xFF_FF_FF_FFU, ColorSpaceKind.System, SystemName = "Window")]
    SystemWindow,

    [GemBox.Xml.XEnum("windowFrame")]
    [ColorDescription("Window Frame", 0xFF_64_64_64U, ColorSpaceKind.System, SystemName = "WindowFrame")]
    SystemWindowFrame,

    /// <summary>
    /// SystemWindowText is the final member at value 187 and has no trailing comma, so appending
    /// after it needs a comma added here. Only appending at the end leaves every existing member's
    /// number unchanged.
    /// </summary>
    [GemBox.Xml.XEnum("windowText")]
    [ColorDescription("Window Text", 0xFF_00_00_00U, ColorSpaceKind.System, SystemName = "WindowText")]
    SystemWindowText
}

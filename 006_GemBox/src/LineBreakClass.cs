/// <summary>
/// Unicode line break classes.
/// </summary>
internal enum LineBreakClass
{
    /// <summary>
    /// Each PropertyAlias holds the long Unicode name of the two-letter class below it, except H2,
    /// H3, JL, JV, JT and ZWJ, which repeat their short names. The numbers do not follow the
    /// listing order: the 49 classes take every value from 0 to 48 exactly once, so the next free
    /// value is 49.
    /// </summary>
    [PropertyAlias("Mandatory_Break")]
    BK = 34,
    [PropertyAlias("Carriage_Return")]
    CR = 36,
    [PropertyAlias("Line_Feed")]
    LF = 37,
    [PropertyAlias("Combining_Mark")]
    CM = 21,
    [PropertyAlias("Next_Line")]
    NL = 38,
    [PropertyAlias("Surrogate")]
    SG = 40,
    [PropertyAlias("Word_Joiner")]
    WJ = 22,
    [PropertyAlias("ZWSpace")]
    ZW = 20,
    [PropertyAlias("Glue")]
    GL = 4,
    [PropertyAlias("Space")]
    SP = 41,
    [PropertyAlias("ZWJ")]
    ZWJ = 31,
    [PropertyAlias("Break_Both")]
    B2 = 19,
    [PropertyAlias("Break_After")]
    BA = 17,
    [PropertyAlias("Break_Before")]
    BB = 18,
    [PropertyAlias("Hyphen")]
    HY = 16,
    [PropertyAlias("Unambiguous_Hyphen")]
    HH = 47,
    [PropertyAlias("Contingent_Break")]
    CB = 32,
    [PropertyAlias("Close_Punctuation")]
    CL = 1,
    [PropertyAlias("Close_Parenthesis")]
    CP = 2,
    [PropertyAlias("Exclamation")]
    EX = 6,
    [PropertyAlias("Inseparable")]
    IN = 15,
    [PropertyAlias("Nonstarter")]
    NS = 5,
    /// <summary>
    /// OP is 0, so a default-initialized LineBreakClass reads as OP, not as XX.
    /// </summary>
    [PropertyAlias("Open_Punctuation")]
    OP = 0,
    [PropertyAlias("Quotation")]
    QU = 3,
    [PropertyAlias("Infix_Numeric")]
    IS = 8,
    [PropertyAlias("Numeric")]
    NU = 11,
    [PropertyAlias("Postfix_Numeric")]
    PO = 10,
    [PropertyAlias("Prefix_Numeric")]
    PR = 9,
    [PropertyAlias("Break_Symbols")]
    SY = 7,
    /// <summary>
    /// From AI onward the values 33 to 48 sit above the block 0 to 32, which runs OP, CL, CP, QU,
    /// GL and so on up to CB.
    /// </summary>
    [PropertyAlias("Ambiguous")]
    AI = 33,
    [PropertyAlias("Aksara")]
    AK = 42,
    [PropertyAlias("Alphabetic")]
    AL = 12,
    [PropertyAlias("Aksara_Prebase")]
    AP = 43,
    [PropertyAlias("Aksara_Start")]
    AS = 44,
    [PropertyAlias("Conditional_Japanese_Starter")]
    CJ = 35,
    [PropertyAlias("E_Base")]
    EB = 29,
    [PropertyAlias("E_Modifier")]
    EM = 30,
    [PropertyAlias("H2")]
    H2 = 23,
    [PropertyAlias("H3")]
    H3 = 24,
    [PropertyAlias("Hebrew_Letter")]
    HL = 13,
    [PropertyAlias("Ideographic")]
    ID = 14,
    [PropertyAlias("JL")]
    JL = 25,
    [PropertyAlias("JV")]
    JV = 26,
    [PropertyAlias("JT")]
    JT = 27,
    [PropertyAlias("Regional_Indicator")]
    RI = 28,
    [PropertyAlias("Complex_Context")]
    SA = 39,
    [PropertyAlias("Virama_Final")]
    VF = 45,
    [PropertyAlias("Virama")]
    VI = 46,
    /// <summary>
    /// XX, the unknown class, has the highest value, 48.
    /// </summary>
    [PropertyAlias("Unknown")]
    XX = 48
}

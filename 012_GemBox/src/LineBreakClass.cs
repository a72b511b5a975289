/// <summary>
/// Line-breaking classes named with the two-letter codes of Unicode line breaking, each carrying a
/// Label attribute with its long name. The numbers do not follow declaration order, but every value
/// from 0 (OP) to 48 (XX) is used exactly once. The values therefore form a contiguous 49-entry
/// range that can index a table directly. Code that relies on these numbers must use the values,
/// not the member order. Reordering or inserting members without keeping that 0 to 48 coverage
/// would shift any table indexed by them.
/// </summary>
internal enum LineBreakClass : int
{
    [Label("Mandatory_Break")]
    BK = 34,
    [Label("Carriage_Return")]
    CR = 36,
    [Label("Line_Feed")]
    LF = 37,
    [Label("Combining_Mark")]
    CM = 21,
    [Label("Next_Line")]
    NL = 38,
    [Label("Surrogate")]
    SG = 40,
    [Label("Word_Joiner")]
    WJ = 22,
    [Label("ZWSpace")]
    ZW = 20,
    [Label("Glue")]
    GL = 4,
    [Label("Space")]
    SP = 41,
    [Label("ZWJ")]
    ZWJ = 31,
    [Label("Break_Both")]
    B2 = 19,
    [Label("Break_After")]
    BA = 17,
    [Label("Break_Before")]
    BB = 18,
    [Label("Hyphen")]
    HY = 16,
    [Label("Unambiguous_Hyphen")]
    HH = 47,
    [Label("Contingent_Break")]
    CB = 32,
    [Label("Close_Punctuation")]
    CL = 1,
    [Label("Close_Parenthesis")]
    CP = 2,
    [Label("Exclamation")]
    EX = 6,
    [Label("Inseparable")]
    IN = 15,
    [Label("Nonstarter")]
    NS = 5,
    [Label("Open_Punctuation")]
    OP = 0,
    [Label("Quotation")]
    QU = 3,
    [Label("Infix_Numeric")]
    IS = 8,
    [Label("Numeric")]
    NU = 11,
    [Label("Postfix_Numeric")]
    PO = 10,
    [Label("Prefix_Numeric")]
    PR = 9,
    [Label("Break_Symbols")]
    SY = 7,
    [Label("Ambiguous")]
    AI = 33,
    [Label("Aksara")]
    AK = 42,
    [Label("Alphabetic")]
    AL = 12,
    [Label("Aksara_Prebase")]
    AP = 43,
    [Label("Aksara_Start")]
    AS = 44,
    [Label("Conditional_Japanese_Starter")]
    CJ = 35,
    [Label("E_Base")]
    EB = 29,
    [Label("E_Modifier")]
    EM = 30,
    [Label("H2")]
    H2 = 23,
    [Label("H3")]
    H3 = 24,
    [Label("Hebrew_Letter")]
    HL = 13,
    [Label("Ideographic")]
    ID = 14,
    [Label("JL")]
    JL = 25,
    [Label("JV")]
    JV = 26,
    [Label("JT")]
    JT = 27,
    [Label("Regional_Indicator")]
    RI = 28,
    [Label("Complex_Context")]
    SA = 39,
    [Label("Virama_Final")]
    VF = 45,
    [Label("Virama")]
    VI = 46,
    [Label("Unknown")]
    XX = 48,
}

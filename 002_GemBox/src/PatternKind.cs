/*
 * Names fill patterns and ties each member to display text through DescriptionAttribute from
 * System.ComponentModel and to an XML token through XEnum. The integer values run without gaps
 * from -1 to 77, so a number is only a position in the list and never the percentage or shape the
 * member stands for. The member name, the description and the token each have a different written
 * form, so the member name alone does not give either text form.
 */
using System.ComponentModel;

internal enum PatternKind : int
{
    /// <summary>
    /// Nil is the only negative value; because a default PatternKind is 0, an unset field reads as
    /// Clear, not Nil.
    /// </summary>
    [Description("Nil")]
    [GemBox.Xml.XEnum("nil")]
    Nil = -1,
    [Description("Clear")]
    [GemBox.Xml.XEnum("clear")]
    Clear = 0,
    [Description("Solid")]
    [GemBox.Xml.XEnum("solid")]
    Solid = 1,
    /// <summary>
    /// The percentage members run from 2 to 24 in rising order, so for example Percent50 has the
    /// value 13, not 50.
    /// </summary>
    [Description("5%")]
    [GemBox.Xml.XEnum("pct5")]
    Percent5 = 2,
    [Description("10%")]
    [GemBox.Xml.XEnum("pct10")]
    Percent10 = 3,
    /// <summary>
    /// The 12, 37, 62 and 87 steps break the five-percent spacing, so no value can be computed from
    /// a percentage by a fixed formula.
    /// </summary>
    [Description("12%")]
    [GemBox.Xml.XEnum("pct12")]
    Percent12 = 4,
    [Description("15%")]
    [GemBox.Xml.XEnum("pct15")]
    Percent15 = 5,
    [Description("20%")]
    [GemBox.Xml.XEnum("pct20")]
    Percent20 = 6,
    [Description("25%")]
    [GemBox.Xml.XEnum("pct25")]
    Percent25 = 7,
    [Description("30%")]
    [GemBox.Xml.XEnum("pct30")]
    Percent30 = 8,
    [Description("35%")]
    [GemBox.Xml.XEnum("pct35")]
    Percent35 = 9,
    [Description("37%")]
    [GemBox.Xml.XEnum("pct37")]
    Percent37 = 10,
    [Description("40%")]
    [GemBox.Xml.XEnum("pct40")]
    Percent40 = 11,
    [Description("45%")]
    [GemBox.Xml.XEnum("pct45")]
    Percent45 = 12,
    [Description("50%")]
    [GemBox.Xml.XEnum("pct50")]
    Percent50 = 13,
    [Description("55%")]
    [GemBox.Xml.XEnum("pct55")]
    Percent55 = 14,
    [Description("60%")]
    [GemBox.Xml.XEnum("pct60")]
    Percent60 = 15,
    [Description("62%")]
    [GemBox.Xml.XEnum("pct62")]
    Percent62 = 16,
    [Description("65%")]
    [GemBox.Xml.XEnum("pct65")]
    Percent65 = 17,
    [Description("70%")]
    [GemBox.Xml.XEnum("pct70")]
    Percent70 = 18,
    [Description("75%")]
    [GemBox.Xml.XEnum("pct75")]
    Percent75 = 19,
    [Description("80%")]
    [GemBox.Xml.XEnum("pct80")]
    Percent80 = 20,
    [Description("85%")]
    [GemBox.Xml.XEnum("pct85")]
    Percent85 = 21,
    [Description("87%")]
    [GemBox.Xml.XEnum("pct87")]
    Percent87 = 22,
    [Description("90%")]
    [GemBox.Xml.XEnum("pct90")]
    Percent90 = 23,
    [Description("95%")]
    [GemBox.Xml.XEnum("pct95")]
    Percent95 = 24,
    /// <summary>
    /// Values 25 to 60 are named designs, each with an abbreviated camel-case token such as dkHorz
    /// for DarkHorizontal.
    /// </summary>
    [Description("Dark Horizontal")]
    [GemBox.Xml.XEnum("dkHorz")]
    DarkHorizontal = 25,
    [Description("Dark Vertical")]
    [GemBox.Xml.XEnum("dkVert")]
    DarkVertical = 26,
    [Description("Dark Downward Diagonal")]
    [GemBox.Xml.XEnum("dkDnDiag")]
    DarkDownwardDiagonal = 27,
    [Description("Dark Upward Diagonal")]
    [GemBox.Xml.XEnum("dkUpDiag")]
    DarkUpwardDiagonal = 28,
    [Description("Small Checker Board")]
    [GemBox.Xml.XEnum("smCheck")]
    SmallCheckerBoard = 29,
    [Description("Trellis")]
    [GemBox.Xml.XEnum("trellis")]
    Trellis = 30,
    [Description("Light Horizontal")]
    [GemBox.Xml.XEnum("ltHorz")]
    LightHorizontal = 31,
    [Description("Light Vertical")]
    [GemBox.Xml.XEnum("ltVert")]
    LightVertical = 32,
    [Description("Light Downward Diagonal")]
    [GemBox.Xml.XEnum("ltDnDiag")]
    LightDownwardDiagonal = 33,
    [Description("Light Upward Diagonal")]
    [GemBox.Xml.XEnum("ltUpDiag")]
    LightUpwardDiagonal = 34,
    [Description("Small Grid")]
    [GemBox.Xml.XEnum("smGrid")]
    SmallGrid = 35,
    [Description("Dotted Diamond")]
    [GemBox.Xml.XEnum("dotDmnd")]
    DottedDiamond = 36,
    [Description("Wide Downward Diagonal")]
    [GemBox.Xml.XEnum("wdDnDiag")]
    WideDownwardDiagonal = 37,
    /// <summary>
    /// The order of the diagonal pairs flips here: WideDownwardDiagonal (37) comes before
    /// WideUpwardDiagonal (38), but DashedUpwardDiagonal (39) comes before DashedDownwardDiagonal
    /// (40).
    /// </summary>
    [Description("Wide Upward Diagonal")]
    [GemBox.Xml.XEnum("wdUpDiag")]
    WideUpwardDiagonal = 38,
    [Description("Dashed Upward Diagonal")]
    [GemBox.Xml.XEnum("dashUpDiag")]
    DashedUpwardDiagonal = 39,
    [Description("Dashed Downward Diagonal")]
    [GemBox.Xml.XEnum("dashDnDiag")]
    DashedDownwardDiagonal = 40,
    /// <summary>
    /// In the same way, NarrowVertical (41) comes before NarrowHorizontal (42), while the dashed
    /// pair runs DashedVertical (43) and then DashedHorizontal (44).
    /// </summary>
    [Description("Narrow Vertical")]
    [GemBox.Xml.XEnum("narVert")]
    NarrowVertical = 41,
    [Description("Narrow Horizontal")]
    [GemBox.Xml.XEnum("narHorz")]
    NarrowHorizontal = 42,
    [Description("Dashed Vertical")]
    [GemBox.Xml.XEnum("dashVert")]
    DashedVertical = 43,
    [Description("Dashed Horizontal")]
    [GemBox.Xml.XEnum("dashHorz")]
    DashedHorizontal = 44,
    [Description("Large Confetti")]
    [GemBox.Xml.XEnum("lgConfetti")]
    LargeConfetti = 45,
    [Description("Large Grid")]
    [GemBox.Xml.XEnum("lgGrid")]
    LargeGrid = 46,
    [Description("Horizontal Brick")]
    [GemBox.Xml.XEnum("horzBrick")]
    HorizontalBrick = 47,
    [Description("Large Checker Board")]
    [GemBox.Xml.XEnum("lgCheck")]
    LargeCheckerBoard = 48,
    [Description("Small Confetti")]
    [GemBox.Xml.XEnum("smConfetti")]
    SmallConfetti = 49,
    [Description("Zig Zag")]
    [GemBox.Xml.XEnum("zigZag")]
    ZigZag = 50,
    [Description("Solid Diamond")]
    [GemBox.Xml.XEnum("solidDmnd")]
    SolidDiamond = 51,
    [Description("Diagonal Brick")]
    [GemBox.Xml.XEnum("diagBrick")]
    DiagonalBrick = 52,
    /// <summary>
    /// The description and the token use different words here: the description says Outlined, while
    /// the token says open.
    /// </summary>
    [Description("Outlined Diamond")]
    [GemBox.Xml.XEnum("openDmnd")]
    OutlinedDiamond = 53,
    [Description("Plaid")]
    [GemBox.Xml.XEnum("plaid")]
    Plaid = 54,
    [Description("Sphere")]
    [GemBox.Xml.XEnum("sphere")]
    Sphere = 55,
    [Description("Weave")]
    [GemBox.Xml.XEnum("weave")]
    Weave = 56,
    [Description("Dotted Grid")]
    [GemBox.Xml.XEnum("dotGrid")]
    DottedGrid = 57,
    [Description("Divot")]
    [GemBox.Xml.XEnum("divot")]
    Divot = 58,
    [Description("Shingle")]
    [GemBox.Xml.XEnum("shingle")]
    Shingle = 59,
    [Description("Wave")]
    [GemBox.Xml.XEnum("wave")]
    Wave = 60,
    /// <summary>
    /// Horizontal, Vertical and the stripe and cross members after them are separate values from
    /// the similarly named ones above; Horizontal at 61 is not LightHorizontal at 31 or
    /// NarrowHorizontal at 42.
    /// </summary>
    [Description("Horizontal")]
    [GemBox.Xml.XEnum("horz")]
    Horizontal = 61,
    [Description("Vertical")]
    [GemBox.Xml.XEnum("vert")]
    Vertical = 62,
    [Description("Cross")]
    [GemBox.Xml.XEnum("cross")]
    Cross = 63,
    [Description("Downward Diagonal")]
    [GemBox.Xml.XEnum("dnDiag")]
    DownwardDiagonal = 64,
    [Description("Upward Diagonal")]
    [GemBox.Xml.XEnum("upDiag")]
    UpwardDiagonal = 65,
    [Description("Diagonal Cross")]
    [GemBox.Xml.XEnum("diagCross")]
    DiagonalCross = 66,
    [Description("Horizontal Cross")]
    [GemBox.Xml.XEnum("horzCross")]
    HorizontalCross = 67,
    [Description("Diagonal Stripe")]
    [GemBox.Xml.XEnum("diagStripe")]
    DiagonalStripe = 68,
    /// <summary>
    /// This token spells out reverse in full, unlike the abbreviated dk, lt and wd prefixes used
    /// above.
    /// </summary>
    [Description("Reverse Diagonal Stripe")]
    [GemBox.Xml.XEnum("reverseDiagStripe")]
    ReverseDiagonalStripe = 69,
    [Description("Horizontal Stripe")]
    [GemBox.Xml.XEnum("horzStripe")]
    HorizontalStripe = 70,
    [Description("Vertical Stripe")]
    [GemBox.Xml.XEnum("vertStripe")]
    VerticalStripe = 71,
    /// <summary>
    /// The thin variants, 72 to 77, close the list, so a new member added after them would take the
    /// value 78.
    /// </summary>
    [Description("Thin Diagonal Cross")]
    [GemBox.Xml.XEnum("thinDiagCross")]
    ThinDiagonalCross = 72,
    [Description("Thin Diagonal Stripe")]
    [GemBox.Xml.XEnum("thinDiagStripe")]
    ThinDiagonalStripe = 73,
    [Description("Thin Reverse Diagonal Stripe")]
    [GemBox.Xml.XEnum("thinReverseDiagStripe")]
    ThinReverseDiagonalStripe = 74,
    [Description("Thin Horizontal Cross")]
    [GemBox.Xml.XEnum("thinHorzCross")]
    ThinHorizontalCross = 75,
    [Description("Thin Horizontal Stripe")]
    [GemBox.Xml.XEnum("thinHorzStripe")]
    ThinHorizontalStripe = 76,
    [Description("Thin Vertical Stripe")]
    [GemBox.Xml.XEnum("thinVertStripe")]
    ThinVerticalStripe = 77,
}

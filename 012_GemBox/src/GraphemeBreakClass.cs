/*
 * Grapheme cluster break classes, most labeled with their Unicode property value name. Values do
 * not follow declaration order: ZWJ is 14 though listed fifth, and XX, declared late, is 0 and the
 * default.
 */
using System;

internal enum GraphemeBreakClass
{
    [Label("CR")]
    CR = 1,

    [Label("LF")]
    LF = 2,

    [Label("Control")]
    CN = 3,

    [Label("Extend")]
    EX = 4,

    [Label("ZWJ")]
    ZWJ = 14,

    [Label("Regional_Indicator")]
    RI = 5,

    [Label("Prepend")]
    PP = 6,

    [Label("SpacingMark")]
    SM = 7,

    [Label("L")]
    L = 8,

    [Label("V")]
    V = 9,

    [Label("T")]
    T = 10,

    [Label("LV")]
    LV = 11,

    [Label("LVT")]
    LVT = 12,

    /// <summary>
    /// Values 18 to 21 are marked Obsolete, so any use of them draws a compiler warning.
    /// </summary>
    [Obsolete("This value is obsolete and unused.")]
    [Label("E_Base")]
    EB = 18,

    [Obsolete("This value is obsolete and unused.")]
    [Label("E_Modifier")]
    EM = 19,

    [Obsolete("This value is obsolete and unused.")]
    [Label("Glue_After_Zwj")]
    GAZ = 20,

    [Obsolete("This value is obsolete and unused.")]
    [Label("E_Base_GAZ")]
    EBG = 21,

    [Label("Other")]
    XX = 0,

    /// <summary>
    /// These last four members (13, 17, 15, 16) carry no Label.
    /// </summary>
    Extended_Pictographic = 13,

    Extended_Pictographic_Extend_star_ZWJ = 17,

    sot = 15,

    eot = 16,
}

/*
 * Sorts characters by grapheme break property and pairs most members with a text label through an
 * attribute; System is imported for the Obsolete marks further down.
 */
using System;

internal enum GraphemeBreakProperty : int
{
    [FieldLabelAttribute2("CR")]
    CR = 1,
    [FieldLabelAttribute2("LF")]
    LF = 2,
    [FieldLabelAttribute2("Control")]
    CN = 3,
    [FieldLabelAttribute2("Extend")]
    EX = 4,
    /// <summary>
    /// It is declared in the middle but holds the value 14, which comes after the run of 0 to 12.
    /// </summary>
    [FieldLabelAttribute2("ZWJ")]
    ZWJ = 14,
    [FieldLabelAttribute2("Regional_Indicator")]
    RI = 5,
    [FieldLabelAttribute2("Prepend")]
    PP = 6,
    [FieldLabelAttribute2("SpacingMark")]
    SM = 7,
    [FieldLabelAttribute2("L")]
    L = 8,
    [FieldLabelAttribute2("V")]
    V = 9,
    [FieldLabelAttribute2("T")]
    T = 10,
    [FieldLabelAttribute2("LV")]
    LV = 11,
    [FieldLabelAttribute2("LVT")]
    LVT = 12,
    [Obsolete("This value is obsolete and unused.")]
    [FieldLabelAttribute2("E_Base")]
    EB = 18,
    [Obsolete("This value is obsolete and unused.")]
    [FieldLabelAttribute2("E_Modifier")]
    EM = 19,
    [Obsolete("This value is obsolete and unused.")]
    [FieldLabelAttribute2("Glue_After_Zwj")]
    GAZ = 20,
    [Obsolete("This value is obsolete and unused.")]
    [FieldLabelAttribute2("E_Base_GAZ")]
    EBG = 21,
    /// <summary>
    /// It is declared last but holds the value 0, so a default-initialized value falls here.
    /// </summary>
    [FieldLabelAttribute2("Other")]
    XX = 0,
    /// <summary>
    /// These four members carry no label attribute.
    /// </summary>
    Extended_Pictographic = 13,
    Extended_Pictographic_Extend_star_ZWJ = 17,
    sot = 15,
    eot = 16,
}

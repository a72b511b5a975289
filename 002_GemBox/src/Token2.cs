using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using GemBox;
using GemBox.Pdf;
using GemBox.Pdf.Objects;
using System.Collections;
using SkiaSharp;
using System.Text.Json;

/// <summary>
/// Categorises the various categories of line breaking characters.
/// Pair actions are defined as :
/// <para>
/// Direct break : Allowed to break normally between a character with this class and a character following.
/// </para>
/// <para>
/// Indirect break : Allowed to break between characters only if there were one or more spaces between them.
/// </para>
/// <para>
/// Combining indirect break : Allowed to break between characters only if there was combining marks between them.
/// </para>
/// <para>
/// Combining prohibited break : Not allowed to break between characters even if there was combining marks between them.
/// </para>
/// <para>
/// Prohibited break : Not allowed to break between a character with this class and a character following.
/// </para>
/// </summary>
internal enum Token2
{
    /// <summary>Mandatory break - direct break.</summary>
    [FieldLabelAttribute2("Mandatory_Break")]
    MandatoryBreak = 34,

    /// <summary>Carriage return - not indirect break.</summary>
    [FieldLabelAttribute2("Carriage_Return")]
    CarriageReturn = 36,

    /// <summary>Line feed - not indirect break.</summary>
    [FieldLabelAttribute2("Line_Feed")]
    LineFeed = 37,

    /// <summary>Attached characters and combining marks.</summary>
    [FieldLabelAttribute2("Combining_Mark")]
    CombiningMark = 21,

    /// <summary>Unicode Next Line(U+0085) - not indirect break.</summary>
    [FieldLabelAttribute2("Next_Line")]
    NextLine = 38,

    /// <summary>Surrogates - these are classed as indirect breaks.</summary>
    [FieldLabelAttribute2("Surrogate")]
    Surrogate = 40,

    /// <summary>Word joiner - not indirect break.</summary>
    [FieldLabelAttribute2("Word_Joiner")]
    WordJoiner = 22,

    /// <summary>Zero Width Space - indirect break.</summary>
    [FieldLabelAttribute2("ZWSpace")]
    ZwSpace = 20,

    /// <summary>Non-breaking(“Glue”) - indirect break.</summary>
    [FieldLabelAttribute2("Glue")]
    Glue = 4,

    /// <summary>Space - not indirect break.</summary>
    [FieldLabelAttribute2("Space")]
    Space = 41,

    /// <summary> Zero Width Joiner </summary>
    [FieldLabelAttribute2("ZWJ")]
    ZWJ = 31,

    /// <summary>Break opportunity before and after.</summary>
    [FieldLabelAttribute2("Break_Both")]
    BreakBoth = 19,

    /// <summary>Break opportunity after - direct break.</summary>
    [FieldLabelAttribute2("Break_After")]
    BreakAfter = 17,

    /// <summary>Break before - direct break.</summary>
    [FieldLabelAttribute2("Break_Before")]
    BreakBefore = 18,

    /// <summary>Break back - indirect break.</summary>
    [FieldLabelAttribute2("Hyphen")]
    Hyphen = 16,

    /// <summary>Non-breaking hyphen.</summary>
    [FieldLabelAttribute2("Unambiguous_Hyphen")]
    UnambiguousHyphen = 47,

    /// <summary>Break Opportunity before and after.</summary>
    [FieldLabelAttribute2("Contingent_Break")]
    ContingentBreak = 32,

    /// <summary>Close punctuation - not indirect break.</summary>
    [FieldLabelAttribute2("Close_Punctuation")]
    ClosePunctuation = 1,

    /// <summary>Close Parenthesis - indirect break.</summary>
    [FieldLabelAttribute2("Close_Parenthesis")]
    CloseParenthesis = 2,

    /// <summary>Exclamation/Interrogation - not indirect break.</summary>
    [FieldLabelAttribute2("Exclamation")]
    Exclamation = 6,

    /// <summary>Inseperable characters - indirect break and combining indirect break.</summary>
    [FieldLabelAttribute2("Inseparable")]
    Inseparable = 15,

    /// <summary>Nonstarters - indirect break.</summary>
    [FieldLabelAttribute2("Nonstarter")]
    Nonstarter = 5,

    /// <summary>Open punctuation - combining prohibited break.</summary>
    [FieldLabelAttribute2("Open_Punctuation")]
    OpenPunctuation = 0,

    /// <summary>Ambiguous quotation - indirect break and combining indirect break.</summary>
    [FieldLabelAttribute2("Quotation")]
    Quotation = 3,

    /// <summary>Infix Numeric : Indirect break - not indirect break.</summary>
    [FieldLabelAttribute2("Infix_Numeric")]
    InfixNumeric = 8,

    /// <summary>Numeric - not indirect break.</summary>
    [FieldLabelAttribute2("Numeric")]
    Numeric = 11,

    /// <summary>Postfix Numeric - indirect break.</summary>
    [FieldLabelAttribute2("Postfix_Numeric")]
    PostfixNumeric = 10,

    /// <summary>Prefix Numeric - indirect break.</summary>
    [FieldLabelAttribute2("Prefix_Numeric")]
    PrefixNumeric = 9,

    /// <summary>Symbols allowing break after : Indirect break - not indirect break.</summary>
    [FieldLabelAttribute2("Break_Symbols")]
    BreakSymbols = 7,

    /// <summary>Ambiguous - indirect break.</summary>
    [FieldLabelAttribute2("Ambiguous")]
    Ambiguous = 33,

    /// <summary>Aksara.</summary>
    [FieldLabelAttribute2("Aksara")]
    Aksara = 42,

    /// <summary>Alphabetic : Indirect break - not indirect break</summary>
    [FieldLabelAttribute2("Alphabetic")]
    Alphabetic = 12,

    /// <summary>Aksara Prebase : Indirect break - not indirect break</summary>
    [FieldLabelAttribute2("Aksara_Prebase")]
    AksaraPrebase = 43,

    /// <summary>Aksara Start : Indirect break - not indirect break</summary>
    [FieldLabelAttribute2("Aksara_Start")]
    AksaraStart = 44,

    /// <summary>Ambiguous East Asian : Indirect break</summary>
    [FieldLabelAttribute2("Conditional_Japanese_Starter")]
    ConditionalJapaneseStarter = 35,

    /// <summary>Emoji Base.</summary>
    [FieldLabelAttribute2("E_Base")]
    EBase = 29,

    /// <summary>Emoji Modifier.</summary>
    [FieldLabelAttribute2("E_Modifier")]
    EModifier = 30,

    /// <summary>Korean syllable block two jamo.</summary>
    [FieldLabelAttribute2("H2")]
    H2 = 23,

    /// <summary>Korean syllable block three jamo.</summary>
    [FieldLabelAttribute2("H3")]
    H3 = 24,

    /// <summary>Hebrew.</summary>
    [FieldLabelAttribute2("Hebrew_Letter")]
    HebrewLetter = 13,

    /// <summary>Ideographic - not indirect break.</summary>
    [FieldLabelAttribute2("Ideographic")]
    Ideographic = 14,

    /// <summary>Korean syllable type L.</summary>
    [FieldLabelAttribute2("JL")]
    JL = 25,

    /// <summary>Korean syllable type V.</summary>
    [FieldLabelAttribute2("JV")]
    JV = 26,

    /// <summary>Korean syllable type T.</summary>
    [FieldLabelAttribute2("JT")]
    JT = 27,

    /// <summary>Regional Indicator - indirect break.</summary>
    [FieldLabelAttribute2("Regional_Indicator")]
    RegionalIndicator = 28,

    /// <summary>Complex context.</summary>
    [FieldLabelAttribute2("Complex_Context")]
    ComplexContext = 39,

    /// <summary>Virama Final.</summary>
    [FieldLabelAttribute2("Virama_Final")]
    ViramaFinal = 45,

    /// <summary>Virama.</summary>
    [FieldLabelAttribute2("Virama")]
    Virama = 46,

    /// <summary>Unknown.</summary>
    [FieldLabelAttribute2("Unknown")]
    Unknown = 48,
}

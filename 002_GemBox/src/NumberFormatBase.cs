/*
 * Holds settings shared by number formats: raw data, digit counts, a pattern and several flags.
 * Three of the flags have getter and setter pairs, and the rest are fields that the constructor
 * assigns.
 */
using System;
using System.Diagnostics;

internal abstract class NumberFormatBase
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal byte[] Data;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal int Digits;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal int MaxDigits;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal string Pattern;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal bool HasLeadingSign;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal bool IsSmall;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal bool IsRounded;
    bool zeroHidden;
    bool negativeHidden;
    bool textVisible;
    internal NumberFormatBase(byte[] data, int digits, bool isZeroHidden, bool isNegativeHidden, bool isTextVisible, bool hasLeadingSign, bool isSmall, bool isRounded)
    {
        Data = data;
        Digits = digits;
        // Appends one '#' per digit to a resolved prefix, so digits 3 adds "###". A negative count
        // makes the string constructor throw ArgumentOutOfRangeException.
        Pattern = ResourceStrings.ResolveString(1898130816) + new string('#', digits);
        SetZeroHidden(isZeroHidden);
        SetNegativeHidden(isNegativeHidden);
        SetTextVisible(isTextVisible);
        HasLeadingSign = hasLeadingSign;
        IsSmall = isSmall;
        IsRounded = isRounded;
        // Computed after IsSmall is assigned: 255 for small formats, otherwise int.MaxValue.
        MaxDigits = IsSmall ? 0xFF : int.MaxValue;
    }
    public bool IsZeroHidden() => zeroHidden;
    public void SetZeroHidden(bool value) => zeroHidden = value;
    public bool IsNegativeHidden() => negativeHidden;
    public void SetNegativeHidden(bool value) => negativeHidden = value;
    public bool IsTextVisible() => textVisible;
    public void SetTextVisible(bool value) => textVisible = value;
}

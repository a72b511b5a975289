/// <summary>
/// Named integer constants, assigned once in the static constructor and hidden from debugger
/// variable views. Several share a value, so together they are not a set of distinct bit flags:
/// LeadingSign, FourBitWidth, Alignment and Stride are all 4.
/// </summary>
internal struct ParseStyles
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public static readonly int LeadingWhite;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public static readonly int TrailingWhite;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public static readonly int LeadingSign;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public static readonly int TrailingSign;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public static readonly int Parentheses;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public static readonly int DecimalPoint;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public static readonly int FourBitWidth;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public static readonly int Exponent;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public static readonly int HexSpecifier;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public static readonly int Alignment;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public static readonly int Multiplier;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public static readonly int Stride;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public static readonly int Offset;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public static readonly int Capacity;

    /// <summary>
    /// Static readonly fields, unlike const, get their values here at type initialization, so they
    /// cannot be used as case labels or attribute arguments.
    /// </summary>
    static ParseStyles()
    {
        // LeadingWhite through DecimalPoint are the powers of two 1 to 32 and can be ORed together
        // without overlap; Exponent and HexSpecifier are 1024 and 4096.
        LeadingWhite = 1;
        TrailingWhite = 2;
        LeadingSign = 4;
        TrailingSign = 8;
        Parentheses = 16;
        DecimalPoint = 32;
        FourBitWidth = 4;
        Exponent = 1024;
        HexSpecifier = 4096;
        Alignment = 4;
        Multiplier = 3;
        Stride = 4;
        Offset = 2;
        // Relies on Multiplier and Stride being assigned first: 3 * 4 - 2 = 10.
        Capacity = Multiplier * Stride - Offset;
    }
}

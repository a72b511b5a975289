/*
 * Holds the output options PdfWriter reads on each write: line-end bytes, number rounding and
 * format, hex digit case, escaping of names and strings, the final hex zero, line-length limit and
 * formatting. The number format string and the maximum line length are derived from the arguments
 * once, in the constructor.
 */
using System.Diagnostics;

namespace GemBox.Pdf.Objects.IO.Serialization;

internal abstract class PdfWriterSettings
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal byte[] endOfLine;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal int numberMaxFractionalDigits;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal int maxLineLength;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal string numberFormat;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal bool writeLastHexadecimalStringZero;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal bool enforceLineLengthLimitation;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal bool formatOutput;

    internal PdfWriterSettings(
        byte[] endOfLine,
        int numberMaxFractionalDigits,
        bool escapeNonPrintableCharactersInNames,
        bool uppercaseHexadecimalDigits,
        bool escapeNonPrintableCharactersInStrings,
        bool writeLastHexadecimalStringZero,
        bool enforceLineLengthLimitation,
        bool formatOutput)
    {
        this.endOfLine = endOfLine;
        this.numberMaxFractionalDigits = numberMaxFractionalDigits;
        // Example: 3 fractional digits give "0.###", so 1.5 prints as "1.5" with no trailing
        // zeros.
        this.numberFormat = "0." + new string('#', numberMaxFractionalDigits);

        EscapeNonPrintableCharactersInNames = escapeNonPrintableCharactersInNames;
        UppercaseHexadecimalDigits = uppercaseHexadecimalDigits;
        EscapeNonPrintableCharactersInStrings = escapeNonPrintableCharactersInStrings;
        this.writeLastHexadecimalStringZero = writeLastHexadecimalStringZero;
        this.enforceLineLengthLimitation = enforceLineLengthLimitation;
        this.formatOutput = formatOutput;

        // 255 when the limit is enforced. Otherwise int.MaxValue.
        this.maxLineLength = enforceLineLengthLimitation ? 255 : int.MaxValue;
    }

    /// <summary>
    /// Settable after construction. PdfWriter reads these three flags on every write, so a change
    /// applies to all later output.
    /// </summary>
    public bool EscapeNonPrintableCharactersInNames { get; set; }

    public bool UppercaseHexadecimalDigits { get; set; }

    public bool EscapeNonPrintableCharactersInStrings { get; set; }
}

/*
 * Classifies bytes by the PDF lexical rules and converts single hex and octal digits. A lookup
 * string built once from WhiteSpaces and Delimiters maps byte values below 255 to a type code. The
 * Is* and GetCharacterType queries index it only after a range check, so negative reader results
 * and larger values never index out of range.
 */
using System.Diagnostics;
using GemBox.Pdf.Objects.IO.Serialization;

namespace GemBox.Pdf.Objects.IO;

internal static partial class PdfCharInfo
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly byte[] Lf = { PdfTokens.LineFeed };

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly byte[] Cr = { PdfTokens.CarriageReturn };

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly byte[] CrLf = { PdfTokens.CarriageReturn, PdfTokens.LineFeed };

    public const string WhiteSpaces = "\0\t\n\f\r ";

    public const string WhiteSpacesAndComment = WhiteSpaces + "%";

    public const string Delimiters = "()<>[]{}/%";

    public const string WhiteSpacesCommentAndStartDelimiters = WhiteSpaces + "%(<[/";

    public const string Digits = "0123456789";

    public const string HexadecimalDigits = "0123456789ABCDEFabcdef";

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly string charSet = CreateCharSet();

    private static string CreateCharSet()
    {
        var c = new char[255];

        for (var i = 0; i < c.Length; i++)
        {
            c[i] = RegularType;
        }

        foreach (var whiteSpace in WhiteSpaces)
        {
            c[whiteSpace] = WhitespaceType;
        }

        // Delimiters are written after whitespaces, but the two sets share no character, so
        // neither overwrites the other.
        foreach (var delimiter in Delimiters)
        {
            c[delimiter] = DelimiterType;
        }

        return new string(c);
    }

    internal static char GetPdfChar(int value) => value < 0 ? '\uFFFF' : (char)value;

    /// <summary>
    /// For example 'c' (99) gives 99 - 97 + 10 = 12; a non-hex byte returns false with value 0.
    /// </summary>
    internal static bool TryFromSingleHex(int hex, out int value)
    {
        switch (hex)
        {
            case >= '0' and <= '9':
                value = hex - '0';
                break;
            case >= 'A' and <= 'F':
                value = hex - 'A' + 10;
                break;
            case >= 'a' and <= 'f':
                value = hex - 'a' + 10;
                break;
            default:
                value = 0;
                return false;
        }

        return true;
    }

    /// <summary>
    /// No range check is made, so the caller must pass 0 to 15; e.g. 11 gives 'B' or 'b'.
    /// </summary>
    internal static byte ToSingleHex(int value, bool uppercase) => (byte) (
        value <= 9 ? value + '0' :
        uppercase ? value - 10 + 'A' : value - 10 + 'a'
    );

    /// <summary>
    /// Accumulates one octal digit into value, e.g. '1' then '7' starting from 0 give 1, then 1 * 8
    /// + 7 = 15; any other byte leaves value unchanged.
    /// </summary>
    internal static bool TryFromOctal(int octal, ref int value)
    {
        if (octal is >= '0' and <= '7')
        {
            value = (value * 8) + (octal - '0');
            return true;
        }

        return false;
    }

    public static char GetCharacterType(int value)
    {
        if (value < 0 || value >= charSet.Length)
        {
            return value < 0 ? '\uFFFF' : UnknownType;
        }

        return charSet[value];
    }

    public static bool IsWhiteSpace(int value)
    {
        if (value < 0 || value >= charSet.Length)
        {
            return false;
        }

        return charSet[value] == WhitespaceType;
    }

    public static bool IsRegular(int value)
    {
        if (value < 0 || value >= charSet.Length)
        {
            return false;
        }

        return charSet[value] == RegularType;
    }

    /// <summary>
    /// Out-of-range values, negatives included, count as non-regular, so a regular token ends at
    /// them.
    /// </summary>
    internal static bool IsNotRegular(int value)
    {
        if (value < 0 || value >= charSet.Length)
        {
            return true;
        }

        return charSet[value] != RegularType;
    }

    internal static bool IsNumberStart(int value) => value switch
    {
        '+' or '-' or '.' or >= '0' and <= '9' => true,
        _ => false,
    };
}

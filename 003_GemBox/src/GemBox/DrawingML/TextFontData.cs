/*
 * Holds a font description: a typeface, an optional script, and charset, pitch-family and panose
 * values that are parsed from hex strings and stored as numbers. The properties format the numbers
 * back to fixed-width uppercase hex. Equality compares the stored numbers, so differences in case
 * or leading zeros in the input strings do not matter. Static checks give the allowed ranges for
 * font size, spacing and kerning.
 */
using System;
using System.Globalization;
using static GemBox.RuntimeHelper;
namespace GemBox.DrawingML;
internal readonly struct TextFontData : IEquatable<TextFontData>
{
    /// <summary>
    /// Font size must lie between these bounds. Spacing may take either sign up to the maximum, and
    /// kerning runs from 0 to the maximum.
    /// </summary>
    private const long MinFontSize = 12700;
    private const long MaxFontSize = 50800000;
    private readonly byte? charset;
    private readonly byte? pitchFamily;
    private readonly ushort? panoseLow;
    /// <summary>
    /// Panose is split into a low part of four hex digits and a high part of up to 16 hex digits.
    /// panoseLow being null means no panose was given.
    /// </summary>
    private readonly ulong panoseHigh;
    public string Typeface { get; }
    public string Script { get; }
    public static void VerifyFontSize(long value)
    {
        if (value is < MinFontSize or > MaxFontSize)
            throw new ArgumentOutOfRangeException(nameof(value), Messages.ArgumentOutOfRange(MinFontSize, MaxFontSize));
    }
    public static void VerifySpacing(long value)
    {
        if (value is < -MaxFontSize or > MaxFontSize)
            throw new ArgumentOutOfRangeException(nameof(value), Messages.ArgumentOutOfRange(-MaxFontSize, MaxFontSize));
    }
    public static void VerifyKerning(long value)
    {
        if (value is < 0 or > MaxFontSize)
            throw new ArgumentOutOfRangeException(nameof(value), Messages.ArgumentOutOfRange(0, MaxFontSize));
    }
    #region Properties
    public TextFontData(string typeface, string panoseString, string pitchFamilyString, string charsetString, string script)
    {
        Typeface = typeface;
        Script = script;
        // A null, empty or invalid hex string leaves the byte null; "1a" and "1A" both store 0x1A.
        charset = byte.TryParse(charsetString, NumberStyles.HexNumber, NumberFormatInfo.InvariantInfo, out var b)
            ? b : (byte?)null;
        pitchFamily = byte.TryParse(pitchFamilyString, NumberStyles.HexNumber, NumberFormatInfo.InvariantInfo, out b)
            ? b : (byte?)null;
        panoseLow = null;
        panoseHigh = 0;
        if (!string.IsNullOrEmpty(panoseString))
        {
            // The last four characters form the low part and the rest form the high part. For
            // "ABCDE", this gives low "BCDE" and high "A".
            var lowPart = panoseString.Length >= 4 ? panoseString.Substring(panoseString.Length - 4, 4) : panoseString;
            var highPart = panoseString.Length > 4 ? panoseString.Substring(0, panoseString.Length - 4) : string.Empty;
            panoseLow = ushort.TryParse(lowPart, NumberStyles.HexNumber, NumberFormatInfo.InvariantInfo, out var s)
                ? s : (ushort?)null;
            // The high part is parsed only when the low part succeeded. A failed or empty high
            // parse sets panoseHigh to 0, as does more than 16 hex digits, which overflow ulong.
            if (panoseLow is not null)
                ulong.TryParse(highPart, NumberStyles.HexNumber,
                    NumberFormatInfo.InvariantInfo, out panoseHigh);
        }
    }
    public TextFontData(string typeface)
    {
        Typeface = typeface;
        Script = null;
        charset = null;
        pitchFamily = null;
        panoseLow = null;
        panoseHigh = 0;
    }
    public string Panose
    {
        get
        {
            // Formats the value as 16 plus 4 uppercase hex digits; "ABCDE" comes back as
            // "000000000000000ABCDE".
            return panoseLow == null ? null : panoseHigh.ToString("X16", NumberFormatInfo.InvariantInfo) +
                panoseLow.Value.ToString("X4", NumberFormatInfo.InvariantInfo);
        }
    }
    public string PitchFamily
    {
        get
        {
            return pitchFamily == null ? null : pitchFamily.Value.ToString("X2", NumberFormatInfo.InvariantInfo);
        }
    }
    public string Charset
    {
        get
        {
            return charset == null ? null : charset.Value.ToString("X2", NumberFormatInfo.InvariantInfo);
        }
    }
    public override bool Equals(object obj)
    {
        return obj is TextFontData other && Equals(other);
    }
    public bool Equals(TextFontData other)
    {
        // All fields are compared exactly; Typeface and Script use ordinal string equality, so
        // case matters for them.
        return Typeface == other.Typeface && charset == other.charset &&
            pitchFamily == other.pitchFamily && panoseLow == other.panoseLow &&
            panoseHigh == other.panoseHigh && Script == other.Script;
    }
    public override int GetHashCode()
    {
        return HashCode.Combine(Typeface?.GetHashCode() ?? 0, charset?.GetHashCode() ?? 0,
            pitchFamily?.GetHashCode() ?? 0, panoseLow?.GetHashCode() ?? 0, panoseHigh.GetHashCode(), Script?.GetHashCode() ?? 0);
    }
    public override string ToString()
    {
        // A non-null Script selects the short form, which leaves out panose, pitch family and
        // charset.
        return Script == null ? string.Format("Typeface = '{0}', Panose = '{1}', PitchFamily = '{2}', Charset = '{3}'",
            Typeface, Panose, PitchFamily, Charset) : string.Format("Typeface = '{0}', Script = '{1}'", Typeface, Script);
    }
    public static bool operator ==(TextFontData first, TextFontData second)
    {
        return first.Equals(second);
    }
    public static bool operator !=(TextFontData first, TextFontData second)
    {
        return !(first == second);
    }
    #endregion
}

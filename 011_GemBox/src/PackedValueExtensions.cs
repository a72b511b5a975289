/// <summary>
/// Flags packed as a count in the low byte and a letter in the next byte, e.g. 2 with 'A' packs to
/// 0x4102.
/// </summary>
internal static class PackedValueExtensions {
    public static bool HasValue(this AccessFlags value) {
        return value != 0;
    }
    public static int LowByte(this AccessFlags value) {
        return (byte)(int)value;
    }
    /// <summary>
    /// Only bits 8 to 15 are kept; anything above is dropped.
    /// </summary>
    public static char HighChar(this AccessFlags value) {
        return (char)(byte)((int)value >> 8);
    }
    public static bool IsTypeA(this AccessFlags value) {
        return HighChar(value) == 'A';
    }
    public static bool IsOne(this AccessFlags value) {
        return LowByte(value) == 1;
    }
    /// <summary>
    /// True for a count above one with letter 'A', e.g. 0x4102 but not 0x4101.
    /// </summary>
    public static bool IsMultipleA(this AccessFlags value) {
        return LowByte(value) > 1 && HighChar(value) == 'A';
    }
    /// <summary>
    /// A zero value has no parts; otherwise the count becomes decimal text and the letter a
    /// one-char string.
    /// </summary>
    public static bool TryGetParts(this AccessFlags value, out string number, out string letter) {
        if (HasValue(value)) {
            number = LowByte(value).ToString(System.Globalization.CultureInfo.InvariantCulture);
            letter = HighChar(value).ToString();
            return true;
        }
        number = null;
        letter = null;
        return false;
    }
    /// <summary>
    /// Accepts only a single digit 1 to 9 and a single character at or above 'A', so "10" or "0"
    /// fail. Null arguments throw rather than returning false.
    /// </summary>
    public static bool TryParse(string number, string letter, out AccessFlags value) {
        if (number.Length == 1 && letter.Length == 1) {
            int digit = number[0] - '0';
            int character = letter[0];
            if (digit >= 1 && character >= 'A') {
                // A character above 0xFF shifts past bit 15 and would not read back through
                // HighChar.
                value = (AccessFlags)(character << 8 | digit);
                return true;
            }
        }
        value = AccessFlags.None;
        return false;
    }
}

using System;
using GemBox.Presentation;

namespace GemBox.Presentation {

static class ColorParser {
    /// <summary>
    /// Parse results are looked up by input text, so a repeated string is parsed at most once while
    /// it stays cached.
    /// </summary>
    static readonly CappedCache<string, Color?> cache = new CappedCache<string, Color?>(50, 0, int.MaxValue, 1024, null, null, null);
    /// <summary>
    /// On failure the out color is Color.FromName(ColorName.None) and the method returns false, so
    /// callers always receive a defined color.
    /// </summary>
    public static bool TryParse(string text, out Color color) { Color? parsed = cache.GetOrAdd(text, Parse); Color? result = parsed; color = result != null ? (Color)result : Color.FromName(ColorName.None); return parsed != null; }
    static Color? Parse(string text) {
        double alpha; string[] rgbaParts; string[] rgbParts;
        int namedValue, red;
        double transparency;
        int green, blue;
        int position = 0; string token;
        // The first value token is kept in token for the final comparison, while the other
        // branches test the whole text.
        if (TokenParser.ReadValueToken(text, ref position, out token) &&
            !text.StartsWith(StringTable.GetString(-1060873861), StringComparison.OrdinalIgnoreCase)) {
            if (text[0] == '#')
                return Color.FromHexString(text);
            else if (text.StartsWith(StringTable.GetString(-1060917600), StringComparison.OrdinalIgnoreCase) &&
                text.EndsWith(')')) {
                // Drops the first four characters and the trailing ')', then splits on commas;
                // exactly three parts are required.
                rgbParts = text.Substring(4, text.Length - 5).Split(',');
                // A part outside 0 to 255 or not an integer makes TryParseByte fail, so the text
                // falls through to null.
                if (rgbParts.Length == 3 && TryParseByte(rgbParts[0], out byte r) && TryParseByte(rgbParts[1], out byte g) && TryParseByte(rgbParts[2], out byte b))
                    return Color.FromRgb(r, g, b);
            }
            else if (text.StartsWith(StringTable.GetString(-1060878764), StringComparison.OrdinalIgnoreCase) &&
                text.EndsWith(')')) {
                rgbaParts = text.Substring(5, text.Length - 6).Split(',');
                if (rgbaParts.Length == 4 && TryParseByte(rgbaParts[0], out byte r) && TryParseByte(rgbaParts[1], out byte g) && TryParseByte(rgbaParts[2], out byte b) &&
                    TokenParser.TryParseDouble(rgbaParts[3], out alpha)) {
                    // Alpha is clamped to 0 to 1 and then inverted into transparency, so alpha
                    // 0.25 gives transparency 0.75.
                    if (alpha < 0d) alpha = 0d;
                    else if (alpha > 1d) alpha = 1d;
                    alpha = 1d - alpha;
                    return Color.FromRgb(r, g, b, alpha);
                }
            }
            else if (HtmlCodec.NamedColors.TryGetValue(text, out namedValue)) {
                // Values up to 0xFFFFFF have no alpha byte and are opaque; otherwise the top byte
                // is alpha, so 0x80 gives 1 - 128/255 ≈ 0.498.
                transparency = (uint)namedValue <= 16777215 ? 0d : 1d - (double)((uint)namedValue >> 24) / 255d;
                red = namedValue >> 16 & 255;
                green = namedValue >> 8 & 255;
                blue = namedValue & 255;
                return Color.FromRgb(red, green, blue, transparency);
            }
            else if (token.Equals(StringTable.GetString(-1060888009), StringComparison.OrdinalIgnoreCase))
                return Color.FromRgb(0, 0, 0, 1);
        }
        // Unrecognised or malformed text returns null, which TryParse reports as false.
        return null;
    }
    /// <summary>
    /// The invariant culture keeps parsing independent of locale; "256" overflows a byte and fails.
    /// </summary>
    static bool TryParseByte(string text, out byte value) => byte.TryParse(text, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out value);
}
}

/*
 * An immutable record of how one glyph was encoded for a basic font. It holds the font, a
 * character code with an optional high byte, the code's width, and whether the glyph came with no
 * source characters.
 */
using GemBox.Collections;
using GemBox.Drawing.Text;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Content.Text.Formatting
{
    internal readonly struct PdfBasicFontCharacterCodeAndWidth
    {
        public PdfBasicFont Font { get; }
        public byte? CharacterCodeHigh { get; }
        public byte CharacterCode { get; }
        public int Width { get; }

        public bool HasEmptyChars { get; }

        public PdfBasicFontCharacterCodeAndWidth(
            PdfBasicFont font, byte? characterCodeHigh, byte characterCode, int width, ArrayListSegment<char> chars)
        {
            this.Font = font;
            this.CharacterCodeHigh = characterCodeHigh;
            this.CharacterCode = characterCode;
            this.Width = width;
            // Only the count of chars is kept here, not the characters themselves.
            this.HasEmptyChars = chars.Count == 0;
        }
    }
}

/*
 * Pairs the number of characters with the number of glyphs in a glyph run, printed as
 * "(chars,glyphs)", for example "(3,2)".
 */
namespace GemBox.Drawing.Text.Formatting
{
    internal readonly struct GlyphRunSize
    {
        public int CharCount { get; }

        public int GlyphCount { get; }

        internal GlyphRunSize(int charCount, int glyphCount)
        {
            this.CharCount = charCount;
            this.GlyphCount = glyphCount;
        }

        public override string ToString()
        {
            return "(" + this.CharCount + "," + this.GlyphCount + ")";
        }
    }
}

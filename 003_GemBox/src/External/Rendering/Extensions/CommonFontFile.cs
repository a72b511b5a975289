using System.Windows.Media;

namespace External.Rendering.Extensions
{
    /// <summary>
    /// Represents the common font file that stores information about the font. 
    /// </summary>
    internal sealed class CommonFontFile : IFontFile
    {
        /// <summary>
        /// Both values are stored exactly as passed; the constructor does no null check, so callers
        /// decide whether a null typeface or glyph typeface is acceptable.
        /// </summary>
        private readonly Typeface typeface;
        private readonly GlyphTypeface glyphTypeface;

        /// <summary>
        /// Initializes the new instance of the <see cref="CommonFontFile"/> class.
        /// </summary>
        internal CommonFontFile(Typeface typeface, GlyphTypeface glyphTypeface)
        {
            this.typeface = typeface;
            this.glyphTypeface = glyphTypeface;
        }

        /// <inheritdoc/>
        public Typeface Typeface => this.typeface;

        /// <inheritdoc/>
        public GlyphTypeface GlyphTypeface => this.glyphTypeface;
    }
}

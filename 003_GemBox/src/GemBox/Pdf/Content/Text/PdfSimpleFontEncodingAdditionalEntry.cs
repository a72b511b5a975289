namespace GemBox.Pdf.Content.Text
{
    /// <summary>
    /// An extra character-to-code mapping an encoding accepts beyond its glyph table; OriginalIndex
    /// is kept alongside the code, e.g. 173 with 45.
    /// </summary>
    internal struct PdfSimpleFontEncodingAdditionalEntry
    {
        public byte Index { get; }


        public char Character { get; }


        public int OriginalIndex { get; }


        public PdfSimpleFontEncodingAdditionalEntry(byte index, char character, int originalIndex)
        {
            this.Index = index;
            this.Character = character;
            this.OriginalIndex = originalIndex;
        }
    }
}

/*
 * Bundles a standard font's parsed widths, font descriptor and encoding. The descriptor's
 * dictionary is made deep read-only since PdfStandardFonts caches and shares each instance.
 * CreateFontDescriptor instead returns a descriptor attached to a clone of that dictionary.
 */
namespace GemBox.Pdf.Content.Text
{
    internal sealed class PdfStandardFontInfo
    {
        public PdfStandardFontInfo(PdfSimpleFontWidths widths, PdfFontDescriptor fontDescriptor, PdfSimpleFontEncoding encoding)
        {
            fontDescriptor.Dictionary.SetDeepReadOnly();
            this.Widths = widths;
            this.FontDescriptor = fontDescriptor;
            this.Encoding = encoding;
        }


        public PdfSimpleFontWidths Widths { get; }


        public PdfFontDescriptor FontDescriptor { get; }


        public PdfSimpleFontEncoding Encoding { get; }


        public PdfFontDescriptor CreateFontDescriptor() => FontDescriptor.Dictionary.Clone(true).GetOrCreateAttachedObject<PdfFontDescriptor>();
    }
}

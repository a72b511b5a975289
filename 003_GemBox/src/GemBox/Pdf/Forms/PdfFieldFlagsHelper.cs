/*
 * Flag helpers: Has is true only when every bit of value is set, and Set returns a copy with the
 * given bits cleared or set.
 */
namespace GemBox.Pdf.Forms
{
    internal static class PdfFieldFlagsHelper
    {
        public static bool Has(this PdfFieldFlags field, PdfFieldFlags value)
        {
            return (field & value) == value;
        }

        public static PdfFieldFlags Set(this PdfFieldFlags field, PdfFieldFlags flags, bool value)
        {
            if (!value)
                return field & ~flags;

            return field | flags;
        }
    }
}

/*
 * Base for per-document resource tables, keeping the owning PdfDocument for subclasses to build
 * resources against.
 */
namespace External.Pdf.Advanced
{
    internal class PdfResourceTable
    {
        protected PdfDocument owner;

        #region Constructors

        protected PdfResourceTable(PdfDocument owner)
        {
            this.owner = owner;
        }

        #endregion
    }
}

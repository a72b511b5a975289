using System.IO;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Filters
{
    /// <summary>
    /// Unknown filter.
    /// </summary>
    public sealed class PdfUnknownFilter : PdfFilter
    {
        internal PdfUnknownFilter(PdfFilterCollection filters, int index)
            : base(filters, index) { }

        /// <summary>
        /// Gets the type of PDF filter.
        /// </summary>
        public override PdfFilterType FilterType
        {
            get { return PdfFilterType.Unknown; }
        }

        /// <summary>
        /// Gets the name of PDF filter.
        /// </summary>
        public string Name
        {
            get { return this.GetName().ToString(); }
        }

        /// <summary>
        /// Gets a dictionary that defines the parameters to be used by the filter in decoding.
        /// </summary>
        public PdfDictionary DecodeParms
        {
            get { return GetDictionary(); }
        }

        /// <summary>
        /// Data under an unrecognised filter can never be read or written, so this always throws.
        /// </summary>
        internal override Stream CreateStream(PdfStreamDataMode mode, Stream stream, PdfStream pdfStream)
        {
            throw CreateModeException(mode);
        }

        internal override bool SupportsDataMode(PdfStreamDataMode mode)
        {
            return false;
        }
    }
}

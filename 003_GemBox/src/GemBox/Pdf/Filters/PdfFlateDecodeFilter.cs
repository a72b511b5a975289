/*
 * Defines the FlateDecode filter. CanOpen accepts every mode, and Open always wraps the base
 * stream in the buffered ReadOnlyStream with a decoder built for the requested mode.
 */
using System;
using System.IO;
using GemBox.Pdf.Objects;
using GemBox.IO;

namespace GemBox.Pdf.Filters {
/// <summary>
/// Represents a FlateDecode PDF filter.
/// </summary>
internal partial class PdfFlateDecodeFilter : PdfFilter {

    #region Methods

    internal override Boolean CanOpen(PdfStreamDataMode mode) {
        return true;
    }

    internal override Stream Open(PdfStreamDataMode mode, Stream baseStream, PdfStream parentStream) {
        return new ReadOnlyStream(baseStream, new FlateDecodeFilterDecodeDecoder(mode));
    }

    #endregion
}

}

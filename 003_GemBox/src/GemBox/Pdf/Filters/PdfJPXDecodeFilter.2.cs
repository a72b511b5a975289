/*
 * Defines the JPXDecode filter as decode-only. Read gets the buffered ReadOnlyStream around a
 * decoder that also receives the parent stream. Every other mode throws NotSupportedException, as
 * CanOpen reports.
 */
using System;
using System.IO;
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;
using GemBox.IO;

namespace GemBox.Pdf.Filters {
/// <summary>
/// Represents a JPXDecode PDF filter.
/// </summary>
internal partial class PdfJPXDecodeFilter : PdfFilter {

    #region Methods

    internal override Boolean CanOpen(PdfStreamDataMode mode) {
        return mode == PdfStreamDataMode.Read;
    }

    internal override Stream Open(PdfStreamDataMode mode, Stream baseStream, PdfStream parentStream) {
        switch (mode) {
            case PdfStreamDataMode.Read: return new ReadOnlyStream(baseStream, new JPXDecodeFilterDecodeDecoder(mode, parentStream));
            default:                     throw this.CreateOpenNotSupportedException(mode);
        }
    }

    #endregion
}

}

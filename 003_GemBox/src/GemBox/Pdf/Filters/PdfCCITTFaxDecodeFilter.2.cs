/*
 * Defines the CCITTFaxDecode filter as decode-only. Read returns the buffered ReadOnlyStream
 * around a decoder built for that mode. Any other mode throws NotSupportedException, and CanOpen
 * reports the same restriction.
 */
using System;
using System.IO;
using GemBox.Pdf.Objects;
using GemBox.IO;

namespace GemBox.Pdf.Filters {
/// <summary>
/// Represents a CCITTFaxDecode PDF filter.
/// </summary>
internal partial class PdfCCITTFaxDecodeFilter : PdfFilter {

    #region Methods

    internal override Boolean CanOpen(PdfStreamDataMode mode) {
        return mode == PdfStreamDataMode.Read;
    }

    internal override Stream Open(PdfStreamDataMode mode, Stream baseStream, PdfStream parentStream) {
        switch (mode) {
            case PdfStreamDataMode.Read: return new ReadOnlyStream(baseStream, new CCITTFaxDecodeFilterDecodeDecoder(mode));
            default:                     throw this.CreateOpenNotSupportedException(mode);
        }
    }

    #endregion
}

}

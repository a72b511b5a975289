/*
 * Defines the JBIG2Decode filter as decode-only. Read gets the buffered ReadOnlyStream around a
 * decoder that also receives the parent stream. Any other mode throws NotSupportedException,
 * matching CanOpen.
 */
using System;
using System.IO;
using GemBox.Pdf.Objects;
using GemBox.IO;

namespace GemBox.Pdf.Filters {
/// <summary>
/// Represents a JBIG2Decode PDF filter.
/// </summary>
internal partial class PdfJBIG2DecodeFilter : PdfFilter {

    #region Methods

    internal override Boolean CanOpen(PdfStreamDataMode mode) {
        return mode == PdfStreamDataMode.Read;
    }

    internal override Stream Open(PdfStreamDataMode mode, Stream baseStream, PdfStream parentStream) {
        switch (mode) {
            case PdfStreamDataMode.Read: return new ReadOnlyStream(baseStream, new JBIG2DecodeFilterDecodeDecoder(mode, parentStream));
            default: throw this.CreateOpenNotSupportedException(mode);
        }
    }

    #endregion
}

}

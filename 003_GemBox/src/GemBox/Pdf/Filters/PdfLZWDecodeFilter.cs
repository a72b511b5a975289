/*
 * Defines the LZWDecode filter as decode-only. Read returns the buffered ReadOnlyStream around a
 * decoder built for that mode, which decodes everything on the first read. Any other mode throws
 * NotSupportedException, and CanOpen agrees.
 */
using System;
using System.IO;
using GemBox.Pdf.Filters;
using GemBox.Pdf.Objects;
using GemBox.IO;

namespace GemBox.Pdf.Filters {
/// <summary>
/// Represents a LZWDecode PDF filter.
/// </summary>
internal partial class PdfLZWDecodeFilter : PdfFilter {
    
    #region Methods

    internal override Boolean CanOpen(PdfStreamDataMode mode) {
        return mode == PdfStreamDataMode.Read;
    }

    internal override Stream Open(PdfStreamDataMode mode, Stream baseStream, PdfStream parentStream) {
        switch (mode) {
            case PdfStreamDataMode.Read: return new ReadOnlyStream(baseStream, new LZWDecodeFilterDecodeDecoder(mode));
            default:                     throw this.CreateOpenNotSupportedException(mode);
        }
    }

    #endregion
}

}

/*
 * Defines the ASCII85Decode filter as decode-only. Read wraps the base stream in the buffered
 * ReadOnlyStream, using a decoder nested inside another decoder. Any other mode throws
 * NotSupportedException.
 */
using System;
using System.IO;
using GemBox.Pdf.Objects;
using GemBox.IO;

namespace GemBox.Pdf.Filters {
internal partial class PdfASCII85DecodeFilter : PdfFilter {

    #region Methods

    internal override Boolean CanOpen(PdfStreamDataMode mode) {
        return mode == PdfStreamDataMode.Read;
    }

    internal override Stream Open(PdfStreamDataMode mode, Stream baseStream, PdfStream parentStream) {
        return mode == PdfStreamDataMode.Read ? new ReadOnlyStream(baseStream,
            new ASCII85DecodeDecoder(new ASCII85DecodeFilterDecodeDecoder(mode))) : throw this.CreateOpenNotSupportedException(mode);
    }

    #endregion
}

}

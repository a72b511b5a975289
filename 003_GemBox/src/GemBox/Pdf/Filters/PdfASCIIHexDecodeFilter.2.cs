/*
 * Defines the ASCIIHexDecode filter as decode-only. CanOpen accepts Read alone. Open wraps the
 * base stream in the buffered ReadOnlyStream, whose decoder converts the whole input on the first
 * read. Write and any other mode throw NotSupportedException.
 */
using System;
using System.IO;
using GemBox.Pdf.Objects;
using GemBox.IO;

#pragma warning disable 1591

namespace GemBox.Pdf.Filters {

/// <summary>
/// Represents an ASCIIHexDecode PDF filter.
/// </summary>
internal class PdfASCIIHexDecodeFilter : PdfFilter {

    #region Constructors

    /// <summary>
    /// The position is fixed at creation, and the base constructor reads the filter name stored at
    /// that index.
    /// </summary>
    internal PdfASCIIHexDecodeFilter(PdfFilterCollection parent, Int32 index) : base(parent, index) {
    }

    #endregion

    #region Properties

    /// <inheritdoc />
    public override PdfFilterType FilterType {
        get { return PdfFilterType.ASCIIHexDecode; }
    }

    #endregion

    #region Methods

    internal override Boolean CanOpen(PdfStreamDataMode mode) {
        return mode == PdfStreamDataMode.Read;
    }

    internal override Stream Open(PdfStreamDataMode mode, Stream baseStream, PdfStream parentStream) {
        switch (mode) {
            case PdfStreamDataMode.Read: return new ReadOnlyStream(baseStream, new ASCIIHexDecodeFilterDecodeDecoder(mode));
            default:                     throw this.CreateOpenNotSupportedException(mode);
        }
    }

    #endregion
}

}

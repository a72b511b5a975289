/*
 * Stands for a filter whose name matches no known filter type. It reports Unknown, refuses every
 * mode in CanOpen, and throws NotSupportedException from Open. The error message and ToString use
 * the filter's raw name, which the collection also copies when this filter is assigned or inserted
 * elsewhere.
 */
using System;
using System.Diagnostics;
using System.IO;
using GemBox.Pdf.Objects;
using GemBox.IO;

#pragma warning disable 1591

namespace GemBox.Pdf.Filters {
/// <summary>
/// Represents an unknown PDF filter.
/// </summary>
[DebuggerDisplay(nameof(PdfFilter))]
internal class PdfUnknownFilter : PdfFilter {

    #region Constructors

    internal PdfUnknownFilter(PdfFilterCollection parent, Int32 index) : base(parent, index) {
    }

    #endregion

    #region Properties

    /// <inheritdoc />
    public override PdfFilterType FilterType {
        get { return PdfFilterType.Unknown; }
    }

    #endregion

    #region Methods

    internal override Boolean CanOpen(PdfStreamDataMode mode) {
        return false;
    }

    internal override Stream Open(PdfStreamDataMode mode, Stream baseStream, PdfStream parentStream) {
        throw this.CreateOpenNotSupportedException(mode);
    }

    #endregion
}

}

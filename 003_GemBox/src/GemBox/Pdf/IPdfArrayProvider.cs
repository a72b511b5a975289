/*
 * Exposes a settable PDF array behind a higher-level object.
 */
using GemBox.Pdf.Objects;
using GemBox.Pdf.Objects.IO.Serialization;

namespace GemBox.Pdf;

internal interface IPdfArrayProvider
{
    PdfArray Array { get; set; }
}

/*
 * Exposes a settable First dictionary through which actions are reached.
 */
using GemBox.Pdf.Objects;
using GemBox.Pdf.Objects.IO.Serialization;

namespace GemBox.Pdf.Actions;

internal interface IPdfActionProvider
{
    PdfDictionary First { get; set; }
}

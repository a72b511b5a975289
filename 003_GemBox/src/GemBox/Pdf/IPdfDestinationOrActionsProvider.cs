/*
 * An object that may link by a destination or by actions, exposing the raw Dest and A entries
 * alongside typed views of them.
 */
using GemBox.Pdf.Actions;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Objects.IO.Serialization;

namespace GemBox.Pdf;

internal interface IPdfDestinationOrActionsProvider
{
    PdfBasicObject? DestEntry { get; set; }

    PdfBasicObject? AEntry { get; set; }

    PdfDestination? Destination { get; set; }

    PdfActionCollection Actions { get; }
}

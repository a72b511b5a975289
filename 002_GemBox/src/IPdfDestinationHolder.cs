/*
 * Holds a PDF destination and a collection of actions, with separate getter and setter pairs for a
 * destination object and a linked object.
 */
using GemBox.Pdf;
using GemBox.Pdf.Actions;
using GemBox.Pdf.Objects;

internal interface IPdfDestinationHolder
{
    PdfBasicObject GetDestinationObject();
    void SetDestinationObject(PdfBasicObject value);
    PdfBasicObject GetLinkedObject();
    void SetLinkedObject(PdfBasicObject value);

    PdfDestination Destination { get; set; }

    PdfActionCollection Actions { get; }
}

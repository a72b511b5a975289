/*
 * Base for content interpreters that tracks the element collection being filled, a current
 * transform and a context state; Push moves into a group's element collection with an identity
 * transform, and Pop returns to the enclosing collection, restoring the transform stored on the
 * group.
 */
using System.Diagnostics;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Content;

internal abstract class PdfContentInterpreter : PdfContentFormatDataProvider
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    protected PdfContentContextState contextState;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    protected PdfMatrix transform;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    protected PdfContentElementCollection elements;

    protected PdfContentInterpreter(PdfDocument document, PdfContentFormatData? formatData, PdfContentElementCollection elements)
        : base(document, formatData)
    {
        this.elements = elements;
    }

    protected void Push(PdfContentGroup group)
    {
        this.elements = group.Elements;
        this.transform = PdfMatrix.Identity;
    }

    /// <summary>
    /// Reads the group from the current collection's parent, so each Pop should match an earlier
    /// Push.
    /// </summary>
    protected PdfContentGroup Pop()
    {
        var group = elements.parent;
        this.elements = group.collection;
        this.transform = group.transform;
        return group;
    }
}

/*
 * Base for optional content wrappers over a PDF dictionary: the constructor links the dictionary
 * back to its wrapper, and AsContentMarkProperties lazily builds one PdfContentMarkProperties,
 * caching it so later calls return that same instance.
 */
using System.Diagnostics;
using GemBox.Pdf.Content.Marked;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Content;

abstract class PdfOptionalContent : PdfObject
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private protected readonly PdfDictionary dictionary;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] private PdfContentMarkProperties? properties;

    internal sealed override PdfDictionary Dictionary => dictionary;

    internal sealed override PdfBasicCollection Source => dictionary;


    private protected PdfOptionalContent(PdfDictionary dictionary)
    {
        this.dictionary = dictionary;
        this.dictionary.AttachedObject = this;
    }

    internal PdfContentMarkProperties AsContentMarkProperties()
    {
        return properties ??= new PdfContentMarkProperties(this);
    }
}

/*
 * Handles the transfer function entry of a graphics state resource. It names the entry's key, sets
 * the transfer on a content stream only when the resource reports no default, and reads and writes
 * the value through the content format's object format. Equality and hashing go to the objects
 * themselves.
 */
using System.Runtime.CompilerServices;
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;

internal sealed class PdfContentOperator : ContentFormatHandler
{
    public PdfContentOperator()
    {
    }

    [SpecialName]
    public PdfEntryDescriptor __n5b30801840457ccaa741f2e0() =>
        GraphicsStateResource.TransferFunctionKey;

    /// <summary>
    /// Returns without any change when TransferFunctionDefault is not null.
    /// </summary>
    public void ProcessOperand(ContentStream a, GraphicsStateResource b)
    {
        if (b.TransferFunctionDefault() is null)
        {
            GraphicsStateExtensions.SetTransfer(a, b.TransferFunction(), true);
        }
    }

    public PdfBasicObject GetContent(PdfContentFormat a)
    {
        return a.GetObjectFormat().bece();
    }

    public void SetContent(PdfContentFormat a, PdfBasicObject b)
    {
        a.GetObjectFormat().becf(b);
    }

    public bool __n7095addb43119fdeef8bcc39(PdfBasicObject a, PdfBasicObject b)
    {
        return a.Equals((object)b);
    }

    public int ContentHash(PdfBasicObject a)
    {
        return a.GetHashCode();
    }
}

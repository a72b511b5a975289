/*
 * Handles the default transfer function entry of a graphics state: it names the entry key, writes
 * the value into a content stream, reads and writes it through the context's object format, and
 * compares values by their own Equals and GetHashCode.
 */
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;

#nullable disable

internal sealed class PdfObjectHandler2 : ContentFormatHandler
{
    public PdfObjectHandler2()
    {
    }

    public PdfEntryDescriptor GetEntryDescriptor()
    {
        return GraphicsStateResource.TransferFunctionDefaultKey;
    }

    public void Render(ContentStream Operands, GraphicsStateResource Value)
    {
        GraphicsStateExtensions.SetTransfer(Operands, Value.TransferFunctionDefault(), true);
    }

    public PdfBasicObject ReadObject(PdfContentFormat Context)
    {
        return Context.GetObjectFormat().bece();
    }

    public void WriteObject(PdfContentFormat Context, PdfBasicObject Value)
    {
        Context.GetObjectFormat().becf(Value);
    }

    public bool AreEqual(PdfBasicObject Left, PdfBasicObject Right)
    {
        return Left.Equals(Right);
    }

    public int HashOf(PdfBasicObject Object)
    {
        return Object.GetHashCode();
    }
}

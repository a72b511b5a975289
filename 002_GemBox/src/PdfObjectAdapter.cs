/// <summary>
/// Format handler for the soft-mask source entry of a graphics state. It reads and stores the value
/// on a content format's DeviceIndependent part and writes it to a content stream as a soft mask.
/// </summary>
internal sealed class PdfObjectAdapter : ContentFormatHandler
{
    [System.Runtime.CompilerServices.SpecialName]
    public PdfEntryDescriptor __n5b30801840457ccaa741f2e0()
    {
        return GraphicsStateResource.SoftMaskSourceKey;
    }

    public void WriteObject(ContentStream stream, GraphicsStateResource state)
    {
        GemBox.Pdf.Objects.PdfBasicObject pdfBasicObject = state.SoftMaskSource();
        // Also updates the form context when the stream is a PageContentBuilder; other streams
        // only get the soft mask set.
        GraphicsStateExtensions.SetSoftMask(stream, pdfBasicObject, true);
        (stream as PageContentBuilder)?.UpdateFormContext(pdfBasicObject);
    }

    public GemBox.Pdf.Objects.PdfBasicObject GetObject(GemBox.Pdf.Content.PdfContentFormat format)
    {
        return format.DeviceIndependent.blxl();
    }

    public void SetObject(GemBox.Pdf.Content.PdfContentFormat format, GemBox.Pdf.Objects.PdfBasicObject value)
    {
        format.DeviceIndependent.blxm(value);
    }

    public bool __n7095addb43119fdeef8bcc39(GemBox.Pdf.Objects.PdfBasicObject first, GemBox.Pdf.Objects.PdfBasicObject second)
    {
        // Both comparison and hashing call instance methods, so a null first argument or a null
        // value throws NullReferenceException.
        return first.Equals(second);
    }

    public int GetObjectHash(GemBox.Pdf.Objects.PdfBasicObject value)
    {
        return value.GetHashCode();
    }
}

/// <summary>
/// Maps the miter limit between a graphics-state resource, a content stream and a content format's
/// stroke. It converts values to and from PdfNumber and compares them through Comparers.Comparer2.
/// </summary>
internal sealed class MiterLimitHandler : ContentFormatHandler {
    public MiterLimitHandler() {
    }
    [System.Runtime.CompilerServices.SpecialName]
    public PdfEntryDescriptor GetKey() {
        return GraphicsStateResource.MiterLimitKey;
    }
    public void ApplyValue(ContentStream stream, GraphicsStateResource resource) {
        // A resource without a miter limit passes the default of its value type.
        GraphicsStateExtensions.SetMiterLimit(stream, resource.MiterLimit().GetValueOrDefault(), true);
    }
    public GemBox.Pdf.Objects.PdfBasicObject CreateObject(GemBox.Pdf.Content.PdfContentFormat format) {
        return GemBox.Pdf.Objects.PdfNumber.Create(format.Stroke.MiterLimit);
    }
    public void SetValue(GemBox.Pdf.Content.PdfContentFormat format, GemBox.Pdf.Objects.PdfBasicObject value) {
        // The cast has no type check, so a value that is not a PdfNumber throws
        // InvalidCastException.
        format.Stroke.MiterLimit = ((GemBox.Pdf.Objects.PdfNumber)value).Value;
    }
    public bool AreEqual(GemBox.Pdf.Objects.PdfBasicObject first, GemBox.Pdf.Objects.PdfBasicObject second) {
        // Equality is by numeric value, so distinct PdfNumber objects holding equal numbers match.
        // GetHash uses the same comparer to stay consistent.
        return Comparers.Comparer2.Equals(((GemBox.Pdf.Objects.PdfNumber)first).Value, ((GemBox.Pdf.Objects.PdfNumber)second).Value);
    }
    public int GetHash(GemBox.Pdf.Objects.PdfBasicObject value) {
        return Comparers.Comparer2.GetHashCode(((GemBox.Pdf.Objects.PdfNumber)value).Value);
    }
}

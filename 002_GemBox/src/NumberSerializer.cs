/// <summary>
/// Handles the graphics-state entry keyed by GraphicsStateResource.SmoothnessKey. It applies the
/// stored value to a content stream and reads and writes the value as a PDF number through the
/// format's object format. Values are compared and hashed by their numeric Value through
/// Comparers.Comparer2.
/// </summary>
internal sealed class NumberSerializer : ContentFormatHandler {
    public NumberSerializer() {
    }
    [System.Runtime.CompilerServices.SpecialName]
    public PdfEntryDescriptor GetDescriptor() {
        return GraphicsStateResource.SmoothnessKey;
    }
    public void ApplyStyle(ContentStream stream, GraphicsStateResource state) {
        // An unset value is applied as the default value of its type.
        GraphicsStateExtensions.SetSmoothness(stream, state.Smoothness().GetValueOrDefault(), true);
    }
    public GemBox.Pdf.Objects.PdfBasicObject ReadNumber(GemBox.Pdf.Content.PdfContentFormat format) {
        double value = format.GetObjectFormat().becm();
        // A NaN result means there is no number, and the method returns null instead of a
        // PdfNumber.
        if (double.IsNaN(value)) {
            return null;
        }
        return GemBox.Pdf.Objects.PdfNumber.Create(value);
    }
    public void WriteNumber(GemBox.Pdf.Content.PdfContentFormat format, GemBox.Pdf.Objects.PdfBasicObject value) {
        format.GetObjectFormat().becn(((GemBox.Pdf.Objects.PdfNumber)(object)value).Value);
    }
    public bool AreEqual(GemBox.Pdf.Objects.PdfBasicObject left, GemBox.Pdf.Objects.PdfBasicObject right) {
        return Comparers.Comparer2.Equals(((GemBox.Pdf.Objects.PdfNumber)(object)left).Value, ((GemBox.Pdf.Objects.PdfNumber)(object)right).Value);
    }
    public int GetNumberHash(GemBox.Pdf.Objects.PdfBasicObject value) {
        return Comparers.Comparer2.GetHashCode(((GemBox.Pdf.Objects.PdfNumber)(object)value).Value);
    }
}

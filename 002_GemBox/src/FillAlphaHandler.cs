/*
 * Links the fill-alpha entry of a graphics state resource to the fill opacity of a content format:
 * it reads and writes the value, applies it to a content stream, and compares and hashes it with
 * Comparers.Comparer2.
 */
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;

internal sealed class FillAlphaHandler : ContentFormatHandler
{
    public PdfEntryDescriptor Key => GraphicsStateResource.FillAlphaKey;

    public void Apply(ContentStream stream, GraphicsStateResource state)
    {
        // A missing alpha becomes 0 through GetValueOrDefault.
        GraphicsStateExtensions.SetFillAlpha(stream, state.FillAlpha().GetValueOrDefault(), true);
    }

    public PdfBasicObject GetValue(PdfContentFormat format)
    {
        return PdfNumber.Create(format.Fill.Opacity);
    }

    /// <summary>
    /// The value must be a PdfNumber; any other object type fails the cast.
    /// </summary>
    public void SetValue(PdfContentFormat format, PdfBasicObject value)
    {
        format.Fill.Opacity = ((PdfNumber)value).Value;
    }

    public bool ValuesEqual(PdfBasicObject first, PdfBasicObject second)
    {
        return Comparers.Comparer2.Equals(((PdfNumber)first).Value, ((PdfNumber)second).Value);
    }

    /// <summary>
    /// Hashes with the same comparer that ValuesEqual uses.
    /// </summary>
    public int GetValueHashCode(PdfBasicObject value)
    {
        return Comparers.Comparer2.GetHashCode(((PdfNumber)value).Value);
    }
}

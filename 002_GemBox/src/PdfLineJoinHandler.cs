/*
 * Maps the line-join entry of a graphics state resource to and from a content format. The join
 * style is stored as a PDF integer, and entries are compared and hashed by that numeric value.
 */
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;

internal sealed class PdfLineJoinHandler : ContentFormatHandler
{
    public PdfLineJoinHandler()
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public PdfEntryDescriptor __n5b30801840457ccaa741f2e0()
    {
        return GraphicsStateResource.LineJoinKey;
    }

    public void ApplyValue(ContentStream stream, GraphicsStateResource value)
    {
        // A missing value falls back to the default of its type before it is written to the
        // stream.
        GraphicsStateExtensions.SetLineJoin(stream, value.sct().GetValueOrDefault(), true);
    }

    public GemBox.Pdf.Objects.PdfBasicObject CreateObject(GemBox.Pdf.Content.PdfContentFormat format)
    {
        // The enum is stored as its underlying integer, which SetValue casts back.
        return GemBox.Pdf.Objects.PdfInteger.Create((int)format.Stroke.LineJoin);
    }

    public void SetValue(GemBox.Pdf.Content.PdfContentFormat format, GemBox.Pdf.Objects.PdfBasicObject value)
    {
        // The value must be a PdfInteger; any other object type makes the cast throw.
        format.Stroke.LineJoin = (GemBox.Pdf.Content.PdfLineJoin)((GemBox.Pdf.Objects.PdfInteger)value).Value;
    }

    public bool __n7095addb43119fdeef8bcc39(GemBox.Pdf.Objects.PdfBasicObject first, GemBox.Pdf.Objects.PdfBasicObject second)
    {
        return ((GemBox.Pdf.Objects.PdfInteger)first).Value == ((GemBox.Pdf.Objects.PdfInteger)second).Value;
    }

    public int GetHash(GemBox.Pdf.Objects.PdfBasicObject value)
    {
        // The integer itself is the hash, so equal join values always hash alike.
        return ((GemBox.Pdf.Objects.PdfInteger)value).Value;
    }
}

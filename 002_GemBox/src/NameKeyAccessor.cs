/*
 * Links the rendering-intent entry of a graphics state resource to the rendering intent of a
 * content format. ReadValue and WriteValue move it as a PdfName, ApplyTo sets a resource's intent
 * on a content stream, and the last two methods compare and hash such names.
 */
#nullable enable

#region Using Directives

using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;

#endregion

internal sealed class NameKeyAccessor : ContentFormatHandler
{
    public NameKeyAccessor()
    {}

    public PdfEntryDescriptor GetDescriptor()
    {
        return GraphicsStateResource.RenderingIntentKey;
    }

    public void ApplyTo(ContentStream stream, GraphicsStateResource resource)
    {
        // A resource without a rendering intent passes the enum's default value.
        GraphicsStateExtensions.SetRenderingIntent(stream, resource.RenderingIntent().GetValueOrDefault(), true);
    }

    public PdfBasicObject ReadValue(PdfContentFormat format)
    {
        return format.DeviceIndependent.GetRenderingIntent().ResolveName();
    }

    public void WriteValue(PdfContentFormat format, PdfBasicObject value)
    {
        format.DeviceIndependent.SetRenderingIntent(new PdfObjectKey((PdfName)value));
    }

    public bool ValuesEqual(PdfBasicObject first, PdfBasicObject second)
    {
        return ((PdfName)first).Equals((PdfName)second);
    }

    public int GetValueHashCode(PdfBasicObject value)
    {
        return value.GetHashCode();
    }
}

/*
 * Holds a PdfDocument with its TextAppearance settings and exposes both through the
 * IDocumentProvider and ContentStream members. A null settings argument becomes
 * TextAppearance.Default, so settings starts non-null.
 */
using GemBox.Pdf;

internal class PdfDocumentSource : ContentStream, IDocumentProvider
{
    protected readonly PdfDocument document;
    protected TextAppearance settings;
    internal PdfDocumentSource(PdfDocument document, TextAppearance settings = null)
    {
        this.document = document;
        this.settings = settings ?? TextAppearance.Default;
    }
    public TextAppearance GetSettings()
    {
        // Passes the field by reference, so the helper can replace the stored settings before they
        // are returned.
        return GraphicsStateExtensions.ResolveStateRef(this, ref settings);
    }
    PdfDocument IDocumentProvider.__ne2956424da387b4027480213()
    {
        return document;
    }
    TextAppearance ContentStream.__n67d2551af3d1e1f1c4023515()
    {
        return settings;
    }
    void ContentStream.__nc4910d039c5def946f30df28(TextAppearance value)
    {
        settings = value;
    }
    void ContentStream.__n2f909b445f37cf5910538e33(TextAppearance value)
    {
        settings = value;
    }
}

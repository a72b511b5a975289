/*
 * Writes drawing output into a PDF page through a `PageContext` that is shared with every nested
 * surface. Nested surfaces are created for content, signature appearances and form XObjects. The
 * context carries the page, the signature field and signer, and caches of forms by tag and of PDF
 * images by decoded image. `Close` ends the document edit, gives the page the context's content
 * stream if the page has no contents, and adds a DeviceRGB transparency group when transparency
 * was used. Several properties forward directly to context getters.
 */
using System.Diagnostics;
using GemBox.Pdf;
using GemBox.Pdf.Annotations;
using GemBox.Pdf.Content;
using GemBox.Pdf.Content.Colors;
using GemBox.Pdf.Forms;

internal sealed partial class PdfPageSurface : PdfContentRenderer
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly PageContext pageContext;

    public override void Close()
    {
        base.Close();

        Document2.EndEdit(false, false);

        PdfPage pdfPage = base.GetPage();

        // Contents are attached only when the page has none, so an existing content stream is
        // never replaced.
        if (pdfPage != null && pdfPage.GetContents() == null)
            pdfPage.SetContents(pageContext.GetContentStream());

        if (HasTransparency())
        {
            PdfPage page = base.GetPage();

            // A group is added only if transparency was drawn and the page has no group yet; an
            // existing group is kept as it is.
            if (page != null && page.GetGroup() == null)
            {
                ColorOptions group = new ColorOptions() { ColorSpace = PdfColorSpace.DeviceRGB };
                group.SetIsolated(false);
                group.SetKnockout(false);
                page.SetGroup(group);
            }
        }
    }

    public override int PageNumber => pageContext.GetNestingLevel();

    public override int LineNumber
    {
        get => pageContext.GetDepth();
        set => pageContext.SetDepth(value);
    }

    private protected override PdfPage GetPage()
    {
        return pageContext.GetPage();
    }

    public override DrawingContext3 CreateContentContext(PdfContent content)
    {
        return new PdfPageSurface(content, pageContext, this);
    }

    public override bool CreateBookmarksUsingHeadings => pageContext.IsFlattened();

    public override bool CreateBookmarksUsingBookmarks => pageContext.IsPreview();

    public override object SignatureDetached => pageContext.GetStyleTag();

    public override bool IsSignatureAnnotation(object nothingDrawn)
    {
        // The `==` here compares object references, so only the exact owner tag instance matches;
        // a null owner tag never matches.
        return pageContext.GetOwnerTag() != null && nothingDrawn == pageContext.GetOwnerTag();
    }

    public override DrawingContext3 CreateSignatureDrawingContext(PreciseRect signaturePageBounds)
    {
        // Only one signature field is made per page context; later calls return null instead of a
        // drawing context.
        if (pageContext.GetSignatureField() != null)
            return null;

        PdfQuad quad = ToQuad(signaturePageBounds);
        double left = quad.Left;
        double bottom = quad.Bottom;
        double right = quad.Right;
        double top = quad.Top;

        // Example: bounds converting to left 100, bottom 50, right 300, top 120 add a field at
        // (100, 50) sized 200 by 70.
        PdfSignatureField signatureField = Document2.PdfDocument.Form.Fields.AddSignature(pageContext.GetPage(), left, bottom, right - left, top - bottom);
        pageContext.SetSignatureField(signatureField);

        PdfSignatureAppearance appearance = signatureField.Appearance;
        appearance.BeginInit();
        appearance.TextPlacement = PdfTextPlacement.IconOnly;
        // Signing happens between `BeginInit` and `EndInit`, with the text placement already set
        // to icon only.
        signatureField.Sign(pageContext.GetSigner());
        appearance.EndInit();

        // Drawing on the returned surface goes into the signature layer's content, not into the
        // page.
        return new PdfPageSurface(appearance.SignatureLayer.Content, pageContext, this);
    }

    public override ImageSource3 GetImageSource(object signaturePageState)
    {
        PdfForm form;
        // Returns null when no form was created under this tag.
        if (pageContext.GetFormCache().TryGetValue(signaturePageState, out form))
            return form;

        return null;
    }

    protected override DrawingContext3 CreateImageSourceCore(object tag, DoubleSize size, out ImageSource3 retvalSource)
    {
        var form = new PdfForm(Document2.PdfDocument, PdfConversionExtensions.ToPdfSize(size));

        // Registering the form under its tag lets `GetImageSource` return it later for the same
        // tag.
        pageContext.GetFormCache().Add(tag, form);

        retvalSource = form;

        return new PdfPageSurface(form.Content, pageContext, this);
    }

    protected override CachedImage DecodeImageData(BitmapImageSource imageSource)
    {
        return pageContext.GetOwnerContext()[imageSource];
    }

    protected override PdfImage CreateImage(CachedImage imageSource)
    {
        // On a cache miss, the base class builds the `PdfImage` and stores it, so each
        // `CachedImage` gives one shared PDF image per page context.
        if (!pageContext.GetImageCache().TryGetValue(imageSource, out var pdfImage))
            pageContext.GetImageCache().Add(imageSource, pdfImage = base.CreateImage(imageSource));

        return pdfImage;
    }
}

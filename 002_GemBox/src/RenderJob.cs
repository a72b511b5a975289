/*
 * Presents one page of fixed size as a document model. Drawing the page creates a context from the
 * supplied surface and hands it to the callback.
 */
using System;

internal sealed class RenderJob : IDocumentModel
{
    readonly ImageMetadataBase pageMetadata;
    readonly DoubleSize pageSize;
    readonly Action<DrawingContext3> drawCallback;

    public RenderJob(DoubleSize size, Action<DrawingContext3> drawCallback)
    {
        this.pageSize = size;
        this.drawCallback = drawCallback;

        // Page metadata is built once from the width and height, and ApplyPageStyle returns it for
        // any page.
        diy metadata = new diy();
        metadata.akhl(size.GetWidth());
        metadata.akhm(size.GetHeight());

        pageMetadata = metadata;
    }

    /// <summary>
    /// Document info is not available; asking for it throws.
    /// </summary>
    IDataHolder IDocumentModel.GetDocumentInfo() => throw new NotSupportedException();

    int IDocumentModel.PageCount => 1;

    MetadataBase IDocumentModel.GetSettings() => EmptyMetadata.GetInstance();
    int IDocumentModel.GetRevision() => 0;
    /// <summary>
    /// Returns this same instance, not a copy.
    /// </summary>
    IDocumentModel IDocumentModel.Clone() => this;

    object IDocumentModel.GetService(Type serviceType)
    {
        return null;
    }

    EdgeThickness IDocumentModel.GetPageObject(int pageIndex, object key) => default;

    ImageMetadataBase IDocumentModel.ApplyPageStyle(int pageIndex, ImageMetadataBase metadata) => pageMetadata;

    DoubleSize IDocumentModel.GetPage(int pageIndex) => this.pageSize;

    void IDocumentModel.SetPageProperty(int pageIndex, object state, object surface)
    {
        // The context is disposed after the callback runs; a null context skips drawing.
        using (DrawingContext3 page = ((DrawingSurfaceBase)surface).CreateDrawingContext(state))
        {
            if (page != null)
                this.drawCallback(page);
        }
    }
}

/*
 * Supplies an SVG document as a CachedResource, with the document either given up front or
 * recorded through a drawing context. Width and height come from the stored size, and the
 * resolution is 72. CreateDrawingContext works only while no document exists. It returns an
 * SvgRecordingContext that draws into a new SvgDocument of the renderer's size, and Close
 * publishes that document as RenderedDocument. The data key, metadata and stream access throw
 * NotSupportedException.
 */
using System;
using System.IO;

#pragma warning disable 1591

internal sealed class SvgDrawingRenderer : CachedResource
{
    private readonly SizeD size;
    private readonly External.Svg.SvgDrawingRendererContext context;
    private External.Svg.SvgDocument renderedDocument;

    public SvgDrawingRenderer(SizeD size, External.Svg.SvgDrawingRendererContext context)
    {
        this.size = size;
        this.context = context;
    }

    /// <summary>
    /// A supplied document is registered as a referenced element under a new id from the context.
    /// Because RenderedDocument is then set, CreateDrawingContext throws for this instance.
    /// </summary>
    public SvgDrawingRenderer(SizeD size, External.Svg.SvgDrawingRendererContext context, External.Svg.SvgDocument document)
        : this(size, context)
    {
        this.RenderedDocument = document;
        context.InitializeReferencedElement(document, context.GetNextSvgDocumentId());
    }

    public External.Svg.SvgDocument RenderedDocument
    {
        get { return this.renderedDocument; }
        private set { this.renderedDocument = value; }
    }

    /// <summary>
    /// Throws InvalidOperationException once a document exists, whether it was passed in or
    /// recorded by a closed context.
    /// </summary>
    public DrawingContextBase CreateDrawingContext()
    {
        if (this.RenderedDocument != null)
            throw new InvalidOperationException();

        return new SvgRecordingContext(this);
    }

    object CachedResource.DataKey
    {
        get { throw new NotSupportedException(); }
    }

    FrameMetadata2 CachedResource.GetMetadata()
    {
        throw new NotSupportedException();
    }

    Stream CachedResource.OpenStream()
    {
        throw new NotSupportedException();
    }

    double CachedResource.GetWidth()
    {
        return this.size.Width;
    }

    double CachedResource.GetHeight()
    {
        return this.size.Height;
    }

    double CachedResource.GetResolution()
    {
        return 72d;
    }

    private sealed class SvgRecordingContext : External.Svg.SvgDrawingContext
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly SvgDrawingRenderer owner;

        /// <summary>
        /// The target document takes the renderer's size, cast through float to SvgUnit, and the
        /// constructor opens it as a referenced element with a new id. Close must be called to end
        /// that element.
        /// </summary>
        public SvgRecordingContext(SvgDrawingRenderer owner)
            : base(new External.Svg.SvgDocument
            {
                Width = (External.Svg.SvgUnit)(float)owner.size.Width,
                Height = (External.Svg.SvgUnit)(float)owner.size.Height
            }, owner.context)
        {
            this.owner = owner;
            rendererContext.BeginReferencedElement(targetSurface, rendererContext.GetNextSvgDocumentId());
        }

        /// <summary>
        /// The order matters: base Close finishes drawing, the referenced element is ended next,
        /// and only then is the document handed to the owner, which refuses new contexts from that
        /// point on.
        /// </summary>
        public override void Close()
        {
            base.Close();
            rendererContext.EndReferencedElement(targetSurface);
            this.owner.RenderedDocument = targetSurface;
        }
    }
}

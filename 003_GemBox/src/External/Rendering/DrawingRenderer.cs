/*
 * Presents a single drawing as a one-page document to the pagination layer. RenderPage casts the
 * renderer context, asks it for a drawing context on the target surface, computes the drawing
 * bounds and hands off to RenderDrawing, which clears to white if requested and calls the subclass
 * Render. The page size is fixed at construction and returned for any page number, while page
 * setup and document properties come from the document renderer's first section and document.
 */
using System;
using GemBox.Drawing;
using GemBox.Pagination;

namespace External.Rendering {
    internal abstract class DrawingRenderer : IDocumentPaginator {
        #region Protected fields

        protected readonly DocumentRenderer documentRenderer;
        /// <summary>
        /// Size of the only page; GetPageSize returns it whatever page number is asked for.
        /// </summary>
        private readonly Size pageSize;

        #endregion

        #region Constructors

        protected DrawingRenderer(DocumentRenderer documentRenderer, Size pageSize) {
            this.documentRenderer = documentRenderer;
            this.pageSize = pageSize;
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Subclasses draw within bounds, which are given in page coordinates.
        /// </summary>
        public abstract void Render(DrawingContext drawingContext, Rect bounds);

        #endregion

        #region Private methods

        private void RenderDrawing(DrawingContext drawingContext, DrawingRendererContext drawingRendererContext, Rect bounds) {
            // Clearing runs before Render so the drawing lands on a white page rather than over
            // prior surface content.
            if (drawingRendererContext.RenderDefaultBackground)
                drawingContext.Clear(Colors.White);

            this.Render(drawingContext, bounds);
        }

        #endregion

        #region IDocumentPaginator

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        IDocumentPaginatorSource IDocumentPaginator.Source {
            // Source is not supported and throws on any access.
            get { throw new NotSupportedException(); }
        }

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        int IDocumentPaginator.PageCount {
            // Always exactly one page.
            get { return 1; }
        }

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        IDocumentPaginatorProperties IDocumentPaginator.Properties {
            get { return this.documentRenderer.Document.DocumentProperties; }
        }

        Size IDocumentPaginator.GetPageSize(int pageNumber) {
            return this.pageSize;
        }

        Thickness IDocumentPaginator.GetPageContentPadding(int pageNumber, object rendererContext) {
            // No padding: the drawing may use the whole page.
            return new Thickness();
        }

        void IDocumentPaginator.RenderPage(int pageNumber, object targetSurface, object rendererContext) {
            // rendererContext must be a DrawingRendererContext; any other type makes this cast
            // throw.
            var drawingRendererContext = (DrawingRendererContext)rendererContext;

            using (var drawingContext = drawingRendererContext.CreateDrawingContext(targetSurface)) {
                // When no drawing context can be created for the surface, the page is skipped
                // without drawing.
                if (drawingContext == null)
                    return;

                var section = this.documentRenderer.Document.Sections.First;
                var sectionPageSetup = section.PageSetup;

                // Centering uses the first section's page size; a 600x800 page with a 200x100
                // drawing gives origin (200, 350). A drawing larger than the page gets a negative
                // offset.
                var bounds = drawingRendererContext.IsDrawingCentered ?
                    new Rect(
                        new Point(
                            (sectionPageSetup.PageWidth - this.pageSize.Width) / 2,
                            (sectionPageSetup.PageHeight - this.pageSize.Height) / 2
                        ),
                        pageSize
                    )
                :
                    new Rect(pageSize);

                this.RenderDrawing(drawingContext, drawingRendererContext, bounds);
            }
        }

        IPageSetup IDocumentPaginator.GetPageSetup(int pageNumber, IPageSetup currentPageSetup) {
            // The current page setup is ignored; the first section's setup is returned for every
            // page.
            return this.documentRenderer.Document.Sections.First.PageSetup;
        }

        object IDocumentPaginator.GetContext(Type contextType) {
            // No context is offered for any requested type.
            return null;
        }

        #endregion
    }
}

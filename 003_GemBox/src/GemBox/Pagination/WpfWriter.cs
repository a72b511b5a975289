/*
 * Exports a GemBox paginated document through WPF. Write first calls WpfDispatcherHandler.Handle,
 * then a subclass wraps the source paginator and creates the output writer; metadata is written
 * before the pages, and the writer is disposed at the end. Page sizes and paddings from the source
 * are in points and are converted to WPF device-independent pixels before the code builds
 * rectangles, visuals and DocumentPage objects. The nested DocumentPaginator serves both WPF and
 * GemBox callers, and VisualHostContainer hosts one rendered page as a sized element.
 */
using GemBox.Drawing;
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace GemBox.Pagination
{
    internal abstract class WpfWriter : IDocumentPaginatorWriter
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private const double ptToDipFactor = 96 / 72.0;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected readonly object rendererContext;

        protected WpfWriter(object rendererContext)
        {
            this.rendererContext = rendererContext;
        }

        public void Write(IDocumentPaginator documentPaginator, string path, Stream stream)
        {
            // Runs before any WPF object below is created.
            WpfDispatcherHandler.Handle();

            // From here on, the subclass's wrapper replaces the argument, so both the metadata and
            // the pages are read through it.
            documentPaginator = CreateDocumentPaginator(documentPaginator);

            using (var documentPaginatorWriter = CreateDocumentPaginatorWriter(path, stream))
            {
                // Metadata goes out before the pages; the using block disposes the writer even if
                // either call throws.
                documentPaginatorWriter.WriteMetadata(documentPaginator.Properties);
                documentPaginatorWriter.Write(documentPaginator);
            }
        }

        protected abstract IDocumentPaginator CreateDocumentPaginator(IDocumentPaginator sourceDocumentPaginator);

        protected abstract DocumentPaginatorWriter CreateDocumentPaginatorWriter(string path, Stream stream);

        protected static double PtToDip(double value) => value * ptToDipFactor;

        protected static System.Windows.Size GetPageSize(IDocumentPaginator documentPaginator, int pageNumber)
        {
            var size = documentPaginator.GetPageSize(pageNumber);
            return new System.Windows.Size(PtToDip(size.Width), PtToDip(size.Height));
        }

        protected static Rect GetPageContentBox(IDocumentPaginator documentPaginator, int pageNumber, object rendererContext)
        {
            var contentPadding = documentPaginator.GetPageContentPadding(pageNumber, rendererContext);
            
            // A NaN padding means the page has no content box, so Rect.Empty is returned instead
            // of a computed rectangle.
            if (contentPadding.IsNaN)
                return Rect.Empty;

            var size = documentPaginator.GetPageSize(pageNumber);

            // Offsets come from the left and top padding; width and height are the page minus both
            // paddings, converted afterwards. For a 612 x 792 pt page with 72 pt padding on every
            // side, the result is Rect(96, 96, 624, 864).
            return new Rect(
                PtToDip(contentPadding.Left),
                PtToDip(contentPadding.Top),
                PtToDip(size.Width - (contentPadding.Left + contentPadding.Right)),
                PtToDip(size.Height - (contentPadding.Top + contentPadding.Bottom)));
        }

        protected static DrawingVisual GetPageVisual(IDocumentPaginator documentPaginator, int pageNumber, object rendererContext)
        {
            var pageVisual = new DrawingVisual();

            using (var drawingContext = pageVisual.RenderOpen())
            {
                // The source paginator draws into the DrawingContext. Returning inside the using
                // block still closes the context before the caller gets the visual, which commits
                // the drawing.
                documentPaginator.RenderPage(pageNumber, drawingContext, rendererContext);
                return pageVisual;
            }
        }

        /// <summary>
        /// The visual and the size come from the same page number, so the element is exactly as
        /// large as the page it shows.
        /// </summary>
        public static FrameworkElement GetPageVisualHostContainer(IDocumentPaginator documentPaginator, int pageNumber, object rendererContext) =>
            new VisualHostContainer(
                visual: GetPageVisual(documentPaginator, pageNumber, rendererContext),
                size: GetPageSize(documentPaginator, pageNumber));

        /// <summary>
        /// Wraps a GemBox paginator as a WPF paginator. WPF members build pages in DIP, while the
        /// explicit GemBox members forward to the source unchanged, in points.
        /// </summary>
        protected sealed class DocumentPaginator : System.Windows.Documents.DocumentPaginator, IDocumentPaginator
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private readonly IDocumentPaginator sourceDocumentPaginator;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private readonly object rendererContext;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private readonly string documentPaginatorName;

            internal DocumentPaginator(
                IDocumentPaginator sourceDocumentPaginator,
                object rendererContext,
                string documentPaginatorName)
            {
                this.sourceDocumentPaginator = sourceDocumentPaginator;
                this.rendererContext = rendererContext;
                this.documentPaginatorName = documentPaginatorName;
            }

            public override System.Windows.Documents.IDocumentPaginatorSource Source =>
                this.sourceDocumentPaginator.Source as System.Windows.Documents.IDocumentPaginatorSource;

            /// <summary>
            /// Always true, because the count is read directly from the source and is never
            /// computed in the background.
            /// </summary>
            public override bool IsPageCountValid => true;

            public override int PageCount => sourceDocumentPaginator.PageCount;

            public override System.Windows.Size PageSize
            {
                // Reports the size of page 0 in DIP. Setting it throws, since sizes come only from
                // the source.
                get => GetPageSize(sourceDocumentPaginator, 0);
                set => throw new NotSupportedException();
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            IDocumentPaginatorSource IDocumentPaginator.Source =>
                sourceDocumentPaginator.Source;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            IDocumentPaginatorProperties IDocumentPaginator.Properties =>
                sourceDocumentPaginator.Properties;

            GemBox.Drawing.Size IDocumentPaginator.GetPageSize(int pageNumber) =>
                sourceDocumentPaginator.GetPageSize(pageNumber);

            GemBox.Drawing.Thickness IDocumentPaginator.GetPageContentPadding(int pageNumber, object rendererContext) =>
                sourceDocumentPaginator.GetPageContentPadding(pageNumber, rendererContext);

            void IDocumentPaginator.RenderPage(int pageNumber, object targetSurface, object rendererContext) =>
                sourceDocumentPaginator.RenderPage(pageNumber, targetSurface, rendererContext);

            IPageSetup IDocumentPaginator.GetPageSetup(int pageNumber, IPageSetup currentPageSetup) =>
                sourceDocumentPaginator.GetPageSetup(pageNumber, currentPageSetup);

            object IDocumentPaginator.GetContext(Type contextType) =>
                sourceDocumentPaginator.GetContext(contextType);

            public override System.Windows.Documents.DocumentPage GetPage(int pageNumber)
            {
                // One page-sized box at the origin serves as the page size, bleed box and content
                // box, so there is no bleed margin and the padding is ignored here.
                var box = new Rect(GetPageSize(sourceDocumentPaginator, pageNumber));
                var documentPage = new System.Windows.Documents.DocumentPage(
                    visual: GetPageVisual(sourceDocumentPaginator, pageNumber, rendererContext),
                    pageSize: box.Size,
                    bleedBox: box,
                    contentBox: box);

                return documentPage;
            }

            /// <summary>
            /// Returns the name supplied at construction.
            /// </summary>
            public sealed override string ToString() => documentPaginatorName;
        }

        /// <summary>
        /// Base class for the output writers. Write(IDocumentPaginator) is called after
        /// WriteMetadata and before Dispose; the two virtual members do nothing unless a subclass
        /// overrides them.
        /// </summary>
        protected abstract class DocumentPaginatorWriter : IDisposable
        {
            public abstract void Write(IDocumentPaginator documentPaginator);

            public virtual void WriteMetadata(IDocumentPaginatorProperties metadata) { }

            public virtual void Dispose() { }
        }

        private sealed class VisualHostContainer : FrameworkElement
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private readonly Visual visual;

            public VisualHostContainer(Visual visual, System.Windows.Size size)
            {
                this.visual = visual;

                this.Width = size.Width;
                this.Height = size.Height;

                // The visual is registered as both a visual child and a logical child, so it
                // renders and takes part in the element tree. VisualChildrenCount and
                // GetVisualChild below expose that single child.
                this.AddVisualChild(this.visual);
                this.AddLogicalChild(this.visual);
            }

            protected override int VisualChildrenCount => 1;

            protected override Visual GetVisualChild(int index)
            {
                // Only index 0 is valid; any other index throws.
                if (index != 0)
                    throw new System.ArgumentOutOfRangeException(nameof(index), index, null);

                return visual;
            }
        }
    }
}

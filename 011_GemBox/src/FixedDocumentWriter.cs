/*
 * Base for writers that output a Document2, plus WPF helpers that turn its pages into visuals.
 * Write trims a shared pool, lets the subclass transform the document, then opens the subclass's
 * PageWriter, calls Begin with the document properties, writes the document and disposes the
 * writer. The static helpers scale page sizes and margins with ToPoints, draw a page into a
 * DrawingVisual, and feed these to a preview element or to PaginatorAdapter, which presents the
 * document to WPF as a DocumentPaginator.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Media;

abstract class FixedDocumentWriter : ContentRenderer
{
    protected readonly object settings;

    protected abstract Document2 Transform(Document2 document);

    protected abstract PageWriter CreateWriter(string fileName, Stream stream);

    protected FixedDocumentWriter(object settings) => this.settings = settings;

    public void Write(Document2 document, string fileName, Stream stream)
    {
        PoolLimiter.Instance.Trim(true, true);
        // Reassigning the parameter makes both Begin and WriteDocument see the subclass's
        // transformed document rather than the one passed in.
        document = Transform(document);

        using (var pdfContext = CreateWriter(fileName, stream))
        {
            pdfContext.Begin(document.GetProperties());

            pdfContext.WriteDocument(document);
        }
    }

    /// <summary>
    /// Scales by 96/72, so 72 becomes 96 and 36 becomes 48.
    /// </summary>
    protected static double ToPoints(double value) => value * (96 / 72d);

    protected static Size GetPageSize(Document2 document, int index)
    {
        var pageSize = document.GetPageSize(index);
        return new Size(ToPoints(pageSize.GetWidth()), ToPoints(pageSize.GetHeight()));
    }

    /// <summary>
    /// Empty margins give Rect.Empty; otherwise the area inside the margins, scaled. Example: a
    /// page 612 wide with left and right margins of 72 gives width 468, scaled to 624.
    /// </summary>
    protected static Rect GetContentRect(Document2 document, int index, object @object)
    {
        var bounds = document.GetMargins(index, @object);
        if (bounds.IsEmpty())
        {
            return Rect.Empty;
        }

        var pageSize = document.GetPageSize(index);
        return new Rect(
            ToPoints(bounds.GetLeft()),
            ToPoints(bounds.GetTop()),
            ToPoints(pageSize.GetWidth() - (bounds.GetLeft() + bounds.GetRight())),
            ToPoints(pageSize.GetHeight() - (bounds.GetTop() + bounds.GetBottom())));
    }

    /// <summary>
    /// The caller's object is passed through as the rendering effect, and the visual the holder
    /// collected is returned.
    /// </summary>
    protected static System.Windows.Media.DrawingVisual RenderPage(Document2 document, int index, object @object)
    {
        var visualHolder = new VisualHolder();

        document.DrawPage(index, visualHolder, @object);
        return visualHolder.GetVisual();
    }

    public static FrameworkElement CreatePreview(Document2 document, int index, object @object)
    {
        return new PageVisualHost(RenderPage(document, index, @object), GetPageSize(document, index));
    }

    /// <summary>
    /// Hosts one visual sized to the page; VisualChildrenCount of 1 and GetVisualChild accepting
    /// only index 0 have to agree for WPF to walk the tree.
    /// </summary>
    sealed class PageVisualHost : FrameworkElement
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        readonly Visual visual;

        public PageVisualHost(Visual visual, Size size)
        {
            this.visual = visual;

            Width = size.Width;
            Height = size.Height;

            AddVisualChild(this.visual);
            AddLogicalChild(this.visual);
        }

        protected override int VisualChildrenCount { get => 1; }

        protected override Visual GetVisualChild(int index)
        {
            if (index != 0)
            {
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
            }

            return visual;
        }
    }

    /// <summary>
    /// Page count comes from the wrapped document, PageSize from page 0 and cannot be set, and each
    /// page is rendered on request with its own size used as size, bleed box and content box. The
    /// explicit Document2 members forward unchanged, and ToString returns the text given at
    /// construction.
    /// </summary>
    protected sealed class PaginatorAdapter : System.Windows.Documents.DocumentPaginator, Document2
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        readonly Document2 document;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        readonly object @object;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        readonly string text;

        internal PaginatorAdapter(Document2 document, object @object, string text)
        {
            this.document = document;
            this.@object = @object;
            this.text = text;
        }

        public override System.Windows.Documents.IDocumentPaginatorSource Source
        {
            get => document.GetOwner() as System.Windows.Documents.IDocumentPaginatorSource;
        }

        public override bool IsPageCountValid { get => true; }
        public override int PageCount => document.PageCount;

        public override Size PageSize
        {
            get => FixedDocumentWriter.GetPageSize(document, index: 0);
            set => throw new NotSupportedException();
        }

        public override System.Windows.Documents.DocumentPage GetPage(int i)
        {
            var documentSize = new Rect(FixedDocumentWriter.GetPageSize(document, i));

            return new System.Windows.Documents.DocumentPage(FixedDocumentWriter.RenderPage(document, i, @object), documentSize.Size, documentSize, documentSize);
        }

        public sealed override string ToString() => text;

        IResourceOwner Document2.GetOwner() => document.GetOwner();
        PropertySource Document2.GetProperties() => document.GetProperties();
        int Document2.GetCount() => document.GetCount();
        Document2 Document2.GetRoot() => document.GetRoot();
        PageSize Document2.GetPageSize(int index) => document.GetPageSize(index);
        Padding Document2.GetMargins(int index, object renderingEffect) => document.GetMargins(index, renderingEffect);
        void Document2.DrawPage(int index, object drawingPage, object renderingEffect) => document.DrawPage(index, drawingPage, renderingEffect);
        RenderCanvas Document2.PreparePage(int index, RenderCanvas drawingPage) => document.PreparePage(index, drawingPage);
        object Document2.GetService(Type type) => document.GetService(type);
    }

    /// <summary>
    /// Write calls Begin with the document properties before WriteDocument, and its using block
    /// disposes the writer afterwards.
    /// </summary>
    protected abstract class PageWriter : IDisposable
    {
        public abstract void WriteDocument(Document2 document);
        protected PageWriter() { }
        public virtual void Begin(PropertySource properties) { }
        public virtual void Dispose() { }
    }
}

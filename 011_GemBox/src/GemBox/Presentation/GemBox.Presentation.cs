/*
 * Exposes one page of a document with a lazily measured size and saving of only that page, and
 * exposes a shape's fill and outline through wrappers that are created on first use. Page size is
 * read from the document once and cached. Assigning Fill or Outline copies the given object's data
 * into the cached wrapper instead of replacing it.
 */
namespace GemBox.Presentation
{
    public sealed class PresentationDocumentPage
    {
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        readonly IDocument document;
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        readonly int pageIndex;
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        global::System.Windows.FrameworkElement element;
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        double width = global::System.Double.NaN, height = global::System.Double.NaN;

        internal PresentationDocumentPage(IDocument document, int pageIndex)
        {
            this.document = document;
            this.pageIndex = pageIndex;
        }

        public double Width
        {
            get
            {
                // Either getter fills both fields from one GetPage call. For example, reading
                // Width first also sets height, so a later Height read finds it not NaN and makes
                // no call.
                if (global::System.Double.IsNaN(width))
                {
                    DoubleSize layout = document.GetPage(pageIndex);

                    width = layout.GetWidth();
                    height = layout.GetHeight();
                }

                return width;
            }
        }

        public double Height
        {
            get
            {
                if (global::System.Double.IsNaN(height))
                {
                    DoubleSize layout = document.GetPage(pageIndex);

                    width = layout.GetWidth();
                    height = layout.GetHeight();
                }

                return height;
            }
        }

        /// <summary>
        /// Options are checked for null before stream, and a one-page range starting at pageIndex
        /// is passed to options.Save.
        /// </summary>
        public void Save(global::System.IO.Stream stream, SaveOptions options)
        {
            (options ?? throw new global::System.ArgumentNullException(LocalizedText.GetString(-1326323859))).Save
            (
                PageExtensions.GetPages(document, pageIndex, 1), stream ?? throw new global::System.ArgumentNullException(LocalizedText.GetString(-1326323824)),
                false
            );

            // A seekable stream is rewound so the caller can read the output from its start. A
            // non-seekable stream is left where writing ended.
            if (stream.CanSeek)
            {
                stream.Position = 0;
            }
        }

        public void Save(global::System.String path, SaveOptions options)
        {
            // File.Create creates or truncates the file, and the using block disposes the stream
            // even if saving throws.
            using (var stream = global::System.IO.File.Create(path))
            {
                Save(stream, options);
            }
        }

        public void Save(global::System.String path) => Save(path, SaveOptions.FromFilePath(path));

    }

    public sealed class ShapeFormat
    {
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        readonly ShapeFormatAccessor accessor;
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        FillFormat? fill;
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        LineFormat? outline;

        internal ShapeFormat(ShapeFormatAccessor accessor) => this.accessor = accessor;

        /// <summary>
        /// Replaces the whole format value in one call by setting it through the accessor as a
        /// PropertyAccessor of ShapeFormatData.
        /// </summary>
        internal void ApplyData(ShapeFormatData data) => ((PropertyAccessor<ShapeFormatData>)accessor).SetValue(data);

        public FillFormat Fill
        {
            // Built once from the accessor and cached, so every read returns the same instance.
            get => fill ?? (fill = new(accessor.GetFill()));
            // The cached wrapper is kept and only receives the value's data. A null value passes
            // null data to ApplyData.
            [param: global::System.Diagnostics.CodeAnalysis.AllowNull]
            set => Fill.ApplyData(value?.GetData());
        }

        public LineFormat Outline
        {
            get => outline ?? (outline = new(accessor.GetOutline()));
            // Works like Fill: the existing Outline wrapper receives the value's data.
            [param: global::System.Diagnostics.CodeAnalysis.AllowNull]
            set => Outline.ApplyData(value?.GetData());
        }
    }
}

internal sealed partial class PdfWriterOptions : AssetLoader, IPageSetup {
    /// <summary>
    /// Defaults are PDF 1.4, batch size 1, object streams, cross-reference streams and content
    /// compression.
    /// </summary>
    public PdfWriterOptions() {
        pdfVersion = new System.Nullable<PdfVersion>(PdfVersion.PDF_1_4);
        batchSize = 1;
        useObjectStreams = true;
        useCrossReferenceStreams = true;
        compressContent = true;
    }
    static PdfWriterOptions() {
        // The shared instance is built once. Setters called on it affect every caller of
        // GetInstance.
        instance = new PdfWriterOptions();
    }
    public static PdfWriterOptions GetInstance() {
        return instance;
    }
    public System.Nullable<PdfVersion> GetPdfVersion() {
        return pdfVersion;
    }
    public void SetPdfVersion(System.Nullable<PdfVersion> value) {
        pdfVersion = value;
    }
    public int GetBatchOffset() {
        return batchOffset;
    }
    public void SetBatchOffset(int value) {
        batchOffset = value;
    }
    public int GetBatchSize() {
        return batchSize;
    }
    public void SetBatchSize(int value) {
        batchSize = value;
    }
    internal bool GetUseObjectStreams() {
        return useObjectStreams;
    }
    internal void SetUseObjectStreams(bool value) {
        useObjectStreams = value;
    }
    internal bool GetUseCrossReferenceStreams() {
        return useCrossReferenceStreams;
    }
    internal void SetUseCrossReferenceStreams(bool value) {
        useCrossReferenceStreams = value;
    }
    internal bool GetEmbedFonts() {
        return embedFonts;
    }
    internal void SetEmbedFonts(bool value) {
        embedFonts = value;
    }
    public bool GetCompressContent() {
        return compressContent;
    }
    public void SetCompressContent(bool value) {
        compressContent = value;
    }
    internal bool SupportsPdf15Streams() {
        // True only when cross-reference streams are enabled and the version is not below 1.5. A
        // 1.4 version gives false even with the option on.
        return GetUseCrossReferenceStreams() && !(NullableComparer.Compare(GetPdfVersion(), new System.Nullable<PdfVersion>(PdfVersion.PDF_1_5)) < 0);
    }
    internal bool SupportsPdf13Streams() {
        // Same rule for object streams with a 1.3 minimum; the next method uses 1.4.
        return GetUseObjectStreams() && !(NullableComparer.Compare(GetPdfVersion(), new System.Nullable<PdfVersion>(PdfVersion.PDF_1_3)) < 0);
    }
    internal bool SupportsPdf14Streams() {
        return GetUseObjectStreams() && !(NullableComparer.Compare(GetPdfVersion(), new System.Nullable<PdfVersion>(PdfVersion.PDF_1_4)) < 0);
    }
    private static ImageFormat2 DetectImageFormat(string path, ref System.IO.Stream stream, ref System.Uri uri, ref bool ownsStream) {
        // With no stream given, the path is opened and ownsStream is set so the caller knows to
        // dispose it. Failure to open throws. The stream is then wrapped using the uri, and the
        // detected MIME type is discarded.
        if (stream == null) {
            stream = DocumentPartCopier.OpenStream(path, false, false, out uri);
            if (stream == null) {
                throw new System.PlatformNotSupportedException(ResourceStrings.GetString(-1864723096));
            }
            ownsStream = true;
        }
        stream = Channel.Wrap(uri, stream);
        string mimeType;
        return ImageReaderBase.DetectFormat(stream, out mimeType);
    }
    private static System.ValueTuple<PdfPage, ContentStream2> CreatePage(PdfDocument2 document, Bounds bounds) {
        // Empty bounds give a tuple of nulls, which the import methods treat as nothing to import.
        if (bounds.IsEmpty()) {
            return default(System.ValueTuple<PdfPage, ContentStream2>);
        }
        PdfPage page = document.GetPages().AddPage();
        page.SetMediaBox(bounds.GetX(), bounds.GetY(), bounds.GetWidth(), bounds.GetHeight());
        return new System.ValueTuple<PdfPage, ContentStream2>(page, page.GetContent());
    }
    private static System.ValueTuple<FormXObject, ContentStream2> CreateFormXObject(PdfDocument2 document, Bounds bounds) {
        // Same as CreatePage, but the content goes into a form XObject sized to the bounds.
        if (bounds.IsEmpty()) {
            return default(System.ValueTuple<FormXObject, ContentStream2>);
        }
        FormXObject form = new FormXObject(document, BoundingBox2.Create(bounds.GetX(), bounds.GetY(), bounds.GetWidth(), bounds.GetHeight()));
        return new System.ValueTuple<FormXObject, ContentStream2>(form, form.Annotations);
    }
    /// <summary>
    /// Generic over the container, so one importer can fill either a page or a form XObject through
    /// createContainer. Returns default when the SVG cannot be opened or the bounds are empty.
    /// </summary>
    private static TContentContainer ImportSvg<TContentContainer>(PdfDocument2 document, System.IO.Stream stream, System.Func<PdfDocument2, Bounds, System.ValueTuple<TContentContainer, ContentStream2>> createContainer) {
        External.Svg.SvgDocument svg = External.Svg.SvgDocument.Open<External.Svg.SvgDocument>(stream);
        if (svg == null) {
            return default(TContentContainer);
        }
        Bounds bounds = new Bounds(svg.GetDimensions());
        System.ValueTuple<TContentContainer, ContentStream2> container = createContainer.Invoke(document, bounds);
        if (container.Item1 == null) {
            return default(TContentContainer);
        }
        RenderContent<External.Svg.SvgDocument>(container.Item2, svg, bounds, stream, args => External.Svg.SvgRenderer.Render(args.Item1, args.Item2, args.Item3, (DrawContext2)null, External.Svg.SvgVersion.Svg11, (object)args.Item4));
        return container.Item1;
    }
    private static TContentContainer ImportEmf<TContentContainer>(PdfDocument2 document, System.IO.Stream stream, System.Func<PdfDocument2, Bounds, System.ValueTuple<TContentContainer, ContentStream2>> createContainer) {
        EmfFile emf = EmfFile.ReadFrom(stream);
        // Bounds come from the EMF header frame.
        Bounds bounds = new Bounds(emf.GetHeader().GetFrame().ToRectangle());
        System.ValueTuple<TContentContainer, ContentStream2> container = createContainer.Invoke(document, bounds);
        if (container.Item1 == null) {
            return default(TContentContainer);
        }
        RenderContent<EmfFile>(container.Item2, emf, bounds, stream, args => EmfValidator.Render(args.Item1, args.Item2, null));
        return container.Item1;
    }
    private static TContentContainer ImportElementDocument<TContentContainer>(PdfDocument2 document, System.IO.Stream stream, System.Func<PdfDocument2, Bounds, System.ValueTuple<TContentContainer, ContentStream2>> createContainer) {
        ElementDocument source = new ElementDocument();
        source.LoadFromStream(stream);
        // Bounds come from the header element of the loaded document.
        Bounds bounds = new Bounds(source.GetHeaderElement().GetBounds());
        System.ValueTuple<TContentContainer, ContentStream2> container = createContainer.Invoke(document, bounds);
        if (container.Item1 == null) {
            return default(TContentContainer);
        }
        RenderContent<ElementDocument>(container.Item2, source, bounds, stream, args => WmfValidator.Render(args.Item1, args.Item2, (DrawContext2)null));
        return container.Item1;
    }
    /// <summary>
    /// Rendering runs between BeginEdit and EndEdit on a fresh drawing context. The context is
    /// disposed even if render throws. EndEdit only runs after render returns normally.
    /// </summary>
    private static void RenderContent<TSource>(ContentStream2 content, TSource source, Bounds bounds, System.IO.Stream stream, System.Action<System.ValueTuple<DrawingContextBase, TSource, Bounds, System.IO.Stream>> render) {
        content.BeginEdit();
        ContentDrawingContext context = new ContentDrawingContext(content, new DrawingSession(false, false, new ImageCache(null, PlatformRenderer.DefaultRenderer), null, null, DocumentSettings2.None, false), null);
        try {
            render.Invoke(new System.ValueTuple<DrawingContextBase, TSource, Bounds, System.IO.Stream>((DrawingContextBase)context, source, bounds, stream));
        } finally {
            ((System.IDisposable)context).Dispose();
        }
        content.EndEdit(false, false);
    }
    private void ImportPages(PdfDocument2 document, System.IO.Stream stream) {
        // Loads one image per batch offset. The batch size is forced to 1, and each pass rewinds
        // the stream and loads at firstOffset + index. With offset 2 and size 3, images at 2, 3
        // and 4 each become a page sized to the image. A null load ends the loop early, and the
        // original size and offset are restored afterwards.
        int count = GetBatchSize();
        if (count != 1) {
            SetBatchSize(1);
        }
        int index = 0;
        int firstOffset = GetBatchOffset();
        for (; index < count; index++) {
            stream.Position = 0L;
            SetBatchOffset(firstOffset + index);
            DecodeParmsKey image = DecodeParmsKey.Load(stream, this);
            if (image == null) {
                break;
            }
            PdfPage page = document.GetPages().AddPage();
            PageDimensions size = image.GetSize();
            page.SetMediaBox(size.Width(), size.Height());
            page.GetContent().DrawObject(image, default(Point2D));
        }
        SetBatchSize(count);
        SetBatchOffset(firstOffset);
    }
    int IPageSetup.GetVersionNumber() {
        // No version reads as int.MaxValue; otherwise the enum's integer value is returned.
        if (!GetPdfVersion().HasValue) {
            return int.MaxValue;
        }
        return (int)GetPdfVersion().GetValueOrDefault();
    }
    int IPageSetup.GetBatchOffset() {
        return GetBatchOffset();
    }
    bool IPageSetup.GetUseObjectStreams() {
        return GetUseObjectStreams();
    }
    System.Nullable<ColorValue2> IPageSetup.GetBackgroundColor() {
        // No background colour is ever supplied.
        return default(System.Nullable<ColorValue2>);
    }
    bool IPageSetup.GetEmbedFonts() {
        return GetEmbedFonts();
    }
    bool IPageSetup.GetCompressContent() {
        return GetCompressContent();
    }
}

internal sealed partial class PageContext : DrawingSurfaceBase
    {
        GemBox.Pdf.Objects.PdfStream contentStream;
        /// <summary>
        /// These flags and tags are fixed at construction and afterwards are only read, through
        /// their getters.
        /// </summary>
        readonly bool isFlattened, isPreview;
        readonly object ownerTag, styleTag;
        readonly PdfALevel signatureOptions;
        readonly bool isLocked;
        GemBox.Pdf.Forms.PdfSigner signer;
        /// <summary>
        /// Created once in the constructor and handed out by reference through GetFormCache, so
        /// every caller shares and fills the same dictionary for the lifetime of this context.
        /// </summary>
        readonly System.Collections.Generic.Dictionary<object, GemBox.Pdf.Content.PdfForm> formCache;

        public PageContext(bool flattened, bool preview, BitmapCache bitmapCache, object owner, object style, PdfALevel options, bool locked = false)
            : base(bitmapCache, false, false)
        {
            // Each context starts with its own empty image and form caches.
            imageCache = new System.Collections.Generic.Dictionary<CachedImage, GemBox.Pdf.Content.PdfImage>();
            formCache = new System.Collections.Generic.Dictionary<object, GemBox.Pdf.Content.PdfForm>();
            isFlattened = flattened;
            isPreview = preview;
            ownerTag = owner;
            styleTag = style;
            signatureOptions = options;
            isLocked = locked;
        }

        public bool IsFlattened() => isFlattened;

        public bool IsPreview() => isPreview;

        public object GetOwnerTag() => ownerTag;

        public object GetStyleTag() => styleTag;

        public PdfALevel GetSignatureOptions() => signatureOptions;

        public bool IsLocked() => isLocked;

        public GemBox.Pdf.PdfPage GetPage() => page;

        /// <summary>
        /// CreateDrawingContextCore calls this for each PdfPage target, so GetPage returns the last
        /// such page unless something else sets it.
        /// </summary>
        void SetPage(GemBox.Pdf.PdfPage value) => page = value;

        public GemBox.Pdf.Forms.PdfSigner GetSigner() => signer;

        internal void SetSigner(GemBox.Pdf.Forms.PdfSigner value) => signer = value;

        public GemBox.Pdf.Forms.PdfSignatureField GetSignatureField() => signatureField;

        internal void SetSignatureField(GemBox.Pdf.Forms.PdfSignatureField value) => signatureField = value;

        public System.Collections.Generic.Dictionary<CachedImage, GemBox.Pdf.Content.PdfImage> GetImageCache() => imageCache;

        public System.Collections.Generic.Dictionary<object, GemBox.Pdf.Content.PdfForm> GetFormCache() => formCache;

        /// <summary>
        /// Created on the first request and cached, so every later call returns the same stream.
        /// </summary>
        public GemBox.Pdf.Objects.PdfStream GetContentStream() => contentStream ?? (contentStream = GemBox.Pdf.Objects.PdfStream.Create());

        protected override DrawingContext3 CreateDrawingContextCore(object target)
        {
            // Any other target yields null and leaves the page unchanged. For a page, the surface
            // writes to that page's Content and receives this context, which gives it access to
            // the caches and settings above.
            if (target is GemBox.Pdf.PdfPage pdfPage)
            {
                SetPage(pdfPage);

                return new PdfPageSurface(pdfPage.Content, this, null);
            }

            return null;
        }
    }

using System;
using System.IO;

namespace GemBox.Document
{
    public sealed partial class ImageSaveOptions : SaveOptions, ExportSettings2, PageSource
    {
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private bool cropFlag;
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private GemBox.Document.ImageSaveFormat format;
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private GemBox.Document.PixelFormat pixelFormat;
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private GemBox.Document.TiffCompression tiffCompression;
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private bool cropToContent;
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private GemBox.Document.FontSettings fontSettings;
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private bool useAdvancedTextFormatting;
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private double metafileScaleFactor;
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private double dpiX = double.NaN;
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private double dpiY = double.NaN;
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private double width = double.NaN;
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private double height = double.NaN;
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private bool dither = true;
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private GemBox.Document.RenderingMode renderingMode = RenderingModeExtensions.FromNative(FormattingSource.Internal);
 
        /// <summary>
        /// Initializes a new instance of the <see cref="ImageSaveOptions"/> class, which specifies options applied when saving a document to an image.
        /// </summary>
        public ImageSaveOptions()
        {
            // A new instance saves one page unless PageCount is changed.
            this.PageCount = 1;
        }
 
        /// <summary>
        /// Initializes a new instance of the <see cref="ImageSaveOptions"/> class with the specified image save format, which specifies options applied when saving a document to an image.
        /// </summary>
        /// <param name="imageFormat">The format of the target image.</param>
        public ImageSaveOptions(ImageSaveFormat imageFormat)
          : this()
        {
            // Chains to the parameterless constructor first, so PageCount is already 1 when the
            // format is set.
            this.Format = imageFormat;
        }
 
        internal bool GetCropFlag() { return this.cropFlag; }
 
        internal void SetCropFlag(bool value) { this.cropFlag = value; }
 
        /// <summary>
        /// Gets or sets the image format.
        /// </summary>
        public ImageSaveFormat Format { get { return this.format; } set { this.format = value; } }
 
        /// <summary>
        /// Gets or sets the explicit width of the rendered image.
        /// The default is NaN.
        /// </summary>
        public double Width { get { return this.width; } set { this.width = value; } }
 
        /// <summary>
        /// Gets or sets the explicit height of the rendered image.
        /// The default is NaN.
        /// </summary>
        public double Height { get { return this.height; } set { this.height = value; } }
 
        /// <summary>
        /// Gets or sets the pixel format of the rendered image.
        /// </summary>
        public PixelFormat PixelFormat { get { return this.pixelFormat; } set { this.pixelFormat = value; } }
 
        /// <summary>
        /// Gets or sets the value indicating whether to apply color dithering.
        /// The default is true.
        /// </summary>
        public bool Dither { get { return this.dither; } set { this.dither = value; } }
 
        /// <summary>
        /// Gets or sets the compression method used when saving images in <see cref="ImageSaveFormat.Tiff"/> format.
        /// </summary>
        public TiffCompression TiffCompression { get { return this.tiffCompression; } set { this.tiffCompression = value; } }
 
        /// <summary>
        /// Gets or sets the number of pages to be saved.
        /// The default is 1.
        /// </summary>
        public new int PageCount { get { return base.PageCount; } set { base.PageCount = value; } }
 
        /// <summary>
        /// Gets or sets the value indicating whether to crop to the minimum content area.
        /// The default is false.
        /// </summary>
        public bool CropToContent { get { return this.cropToContent; } set { this.cropToContent = value; } }
 
        /// <summary>
        /// Gets or sets the font settings to be used when saving a document to an image.
        /// The default is null.
        /// </summary>
        public FontSettings FontSettings { get { return this.fontSettings; } set { this.fontSettings = value; } }
 
        /// <summary>
        /// Event handler to register a callback which will be called to report the progress of saving a document to an image.
        /// </summary>
        public event EventHandler<OperationProgressChangedEventArgs> ProgressChanged;
 
        /// <summary>
        /// Gets or sets an enum value which specifies the rendering mode.
        /// </summary>
        public RenderingMode RenderingMode { get { return this.renderingMode; } set { this.renderingMode = RenderingModeExtensions.ValidateMode(value); } }
 
        /// <summary>
        /// Gets or sets the value indicating whether to use advanced text formatting.
        /// The default is false.
        /// </summary>
        public bool UseAdvancedTextFormatting { get { return this.useAdvancedTextFormatting; } set { this.useAdvancedTextFormatting = value; } }
 
        /// <summary>
        /// Gets or sets the horizontal resolution of the rendered image
        /// at the specified device independent units (1/96-inch) per inch.
        /// The default is NaN.
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException">value is not a positive number.</exception>
        public double DpiX
        {
            get
            {
                return this.dpiX;
            }
 
            set
            {
                // Zero and negative values throw. NaN and positive infinity pass, because NaN
                // compares false with every number.
                if (value <= 0)
                    throw new ArgumentOutOfRangeException(ResourceStrings.GetString(-1865347512), value, MessageFormatter.FormatMessage21(0));
 
                this.dpiX = value;
            }
        }
 
        /// <summary>
        /// Gets or sets the vertical resolution of the rendered image
        /// at the specified device independent units (1/96-inch) per inch.
        /// The default is NaN.
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException">value is not a positive number.</exception>
        public double DpiY
        {
            get
            {
                return this.dpiY;
            }
 
            set
            {
                // Same rule as DpiX: only values <= 0 are rejected.
                if (value <= 0)
                    throw new ArgumentOutOfRangeException(ResourceStrings.GetString(-1865347395), value, MessageFormatter.FormatMessage21(0));
 
                this.dpiY = value;
            }
        }
 
        /// <summary>
        /// Gets the content type (MIME type) of the file format.
        /// </summary>
        public override string ContentType { get { return FormatHelper.GetContentType(FormatHelper.FromImageFormat((int) this.Format)); } }
 
        /// <summary>
        /// Always true for image output, whatever format is set.
        /// </summary>
        internal override bool CopyToMemoryStream { get { return true; } }
 
        internal override void Save(DocumentModel document, Stream stream, string path) { this.WriteWithProgress(document, stream, path, false); }
 
        internal override void WriteWithProgress(DocumentModel document, Stream stream, string path, bool convertFont)
        {
            // The feature check runs before BeginUpdate, so a failure here leaves the document's
            // update state untouched.
            ComponentInfo.EnsureFeature(ComponentFeature.WriteImage);
 
            try
            {
                // BeginUpdate sits inside the try so that EndUpdate always runs, even when mode
                // resolution or rendering throws.
                PageSetup.BeginUpdate(document);
                bool overrideRequired;
                RenderingMode renderingModeReal = RenderingModeExtensions.ResolveMode(this.renderingMode, out overrideRequired);
                this.Save(document, stream, path, convertFont, renderingModeReal);
            }
            finally { PageSetup.EndUpdate(document); }
        }
 
        private void Save(DocumentModel document, Stream stream, string path, bool convertFont, RenderingMode renderingModeReal)
        {
            OperationProgressTracker tracker = this.CreateTracker(document, stream, path);
            // One FormattedText is shared by the paginator for the whole save. It is created
            // before the try so the finally can always dispose it.
            GemBox.Drawing.FormattedText cachedFormattedText = new GemBox.Drawing.FormattedText
             (
              GemBox.Drawing.Text.Formatting.TextFormattingMode.Default,
              RenderingModeExtensions.ToNative(renderingModeReal)
             );
 
            try
            {
                // The rendering mode reaches the paginator only together with FontSettings.
                // Without FontSettings, options stays null.
                var options = this.FontSettings != null ? new PaginatorOptions { FontSettings = this.FontSettings, RenderingMode = renderingModeReal } : null;
                IObjectMap paginator = document.GetPaginator(options, (IProgressTracker) tracker, cachedFormattedText, this.UseAdvancedTextFormatting, false);
                // Only callers passing convertFont get the caching wrapper. Save(document, stream,
                // path) always passes false.
                if (convertFont) paginator = this.WrapForCaching(paginator);
                this.Save(paginator, stream);
                // Tasks are marked complete only after rendering returns without an exception.
                tracker.CompleteAllTasks();
            }
            finally { ((IDisposable) cachedFormattedText).Dispose(); }
        }
 
        internal override void Save(IObjectMap paginator, Stream stream)
        {
            // The mode is resolved again when the action runs. This path can be reached without
            // WriteWithProgress, so it reads the current renderingMode field.
            WriterExtensions.DocumentWriteAction action = (p, s) =>
            {
                bool overrideRequired;
                RenderingMode renderingModeReal = RenderingModeExtensions.ResolveMode(this.renderingMode, out overrideRequired);
                // Emf and Svg are chosen by format alone. Every other format branches on the
                // resolved mode, and an unknown mode throws NotSupportedException.
                switch (this.Format)
                {
                    case ImageSaveFormat.Emf: this.WriteEmf(p, s, renderingModeReal); break;
                    case ImageSaveFormat.Svg: this.WriteSvgInternal(p, s, renderingModeReal); break;
                    default:
                        switch (renderingModeReal) { case RenderingMode.Skia: this.WriteIndependentSkia(p, s); break; case RenderingMode.Internal: this.WriteIndependentInternal(p, s); break; case RenderingMode.WPF: break; default: throw new NotSupportedException(); }
 
                        break;
                }
            };
 
            // CropToContent is handed to the writer here. cropFlag is reached only through
            // PageSource.
            WriterExtensions.WriteWithSuspendedLayout(paginator, action, this.CropToContent, stream);
        }
 
        private OperationProgressTracker CreateTracker(DocumentModel document, Stream stream, string path)
        {
            // Progress is reported against the path when one is given, otherwise against the
            // stream.
            object observer = path;
            if (path == null) observer = stream;
            // Passing the event field hands over the current delegate. Handlers added to
            // ProgressChanged after this point are not seen by this tracker.
            var tracker = new OperationProgressTracker(this.ProgressChanged, document, observer, 1);
            // The counted tasks are added on top of the tracker's initial total.
            int count = TaskCounter.CountTasks(document, 1, 2, 1);
            tracker.IncrementTotalTasks(count);
            return tracker;
        }
 
        bool PageSource.HasAlphaChannel() { return false; }
 
        /// <summary>
        /// Reports Width, or null while Width is still NaN.
        /// </summary>
        double? PageSource.GetGamma() { return !double.IsNaN(this.Width) ? this.Width : (double?) null; }
 
        /// <summary>
        /// Reports Height, or null while Height is still NaN.
        /// </summary>
        double? PageSource.GetContrast() { return !double.IsNaN(this.Height) ? this.Height : (double?) null; }
 
        /// <summary>
        /// The pixel format is resolved together with a flag saying whether the resolved rendering
        /// mode is Skia.
        /// </summary>
        int PageSource.GetCompression() { bool overrideRequired; return DpiInfo.GetPixelFormat(this, (int) this.PixelFormat, RenderingModeExtensions.ResolveMode(this.renderingMode, out overrideRequired) == RenderingMode.Skia); }
 
        /// <summary>
        /// Reports the internal cropFlag, which is separate from CropToContent.
        /// </summary>
        bool PageSource.IsCropRequested() { return this.GetCropFlag(); }
 
        /// <summary>
        /// Returns the ImageSaveFormat value as its integer.
        /// </summary>
        int ExportSettings2.GetRenderWidth() { return (int) this.Format; }
 
        /// <summary>
        /// Returns the TiffCompression value as its integer.
        /// </summary>
        int ExportSettings2.GetRenderHeight() { return (int) this.TiffCompression; }
 
        [Obsolete("Metafiles are now natively supported for rendering without the need for rasterization.")]
        public double MetafileScaleFactor { get { return this.metafileScaleFactor; } set { this.metafileScaleFactor = value; } }
    }
}

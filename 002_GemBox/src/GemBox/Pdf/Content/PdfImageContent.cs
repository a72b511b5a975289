using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Content
{
    /// <summary>
    /// Represents element of a type <see cref="PdfContentElementType.Image"/>.
    /// </summary>
    /// <inheritdoc/>
    public sealed class PdfImageContent : PdfVisualContentElement
    {
        /// <summary>
        /// Replaced only through the Image setter, which stores a detached copy rather than the
        /// caller's instance.
        /// </summary>
        private PdfImage image;
        private bool isInline;

        internal PdfImageContent(PdfContentElementCollection owner, TextAppearance appearance, PdfImage image) : base(owner, appearance)
        {
            this.image = image;
        }

        /// <inheritdoc/>
        public override PdfContentElementType ElementType => PdfContentElementType.Image;

        /// <inheritdoc/>
        public override PdfQuad Bounds
        {
            get
            {
                // The unit square is the image space every image is drawn into, so the content
                // transform maps it onto the page; a scale of 200 by 100 yields a 200 by 100 quad.
                var quad = new PdfQuad(new PdfPoint(0, 0), new PdfPoint(1, 0), new PdfPoint(1, 1), new PdfPoint(0, 1));
                this.TransformMatrix.Transform(ref quad);
                return quad;
            }
        }

        /// <summary>
        /// An image mask is painted with the fill color, so only then does fill state join the clip
        /// context; stroke and clipping path always apply.
        /// </summary>
        internal override ApplyScope GetClipContext() => (this.image.ImageMask ? ApplyScope.Fill : 0) | ApplyScope.Stroke | ApplyScope.ClippingPath;

        /// <summary>
        /// Gets or sets a <see cref="PdfImage"/> that should be drawn with this content element.
        /// </summary>
        /// <exception cref="System.ArgumentNullException">The value is <see langword="null"/>.</exception>
        /// <exception cref="System.ArgumentException">The image cannot be drawn as inline image while <see cref="IsInline"/> is <see langword="true"/>.</exception>
        public PdfImage Image
        {
            get => this.image;
            set
            {
                // Assigning the same instance is a no-op, so the null check and the clone happen
                // only for a new value.
                if (!ReferenceEquals(this.image, value))
                {
                    ArgumentChecks.ThrowIfNull(value, nameof(value));

                    // The element keeps a detached copy so later changes to the caller's image
                    // object do not reach this content.
                    var valueClone = (PdfImage)value.Attach(CopyMode.Detached);

                    // An inline image must carry its filters inside the content stream, so an
                    // image whose filters cannot be copied is rejected while IsInline is true.
                    if (this.isInline)
                    {
                        if (PdfImage.CanCopyFilters(value.ImageObject.AsStream()))
                            valueClone.Lock();
                        else
                            throw new ArgumentException("Cannot set an PdfLab image as Image because PdfImageContent is drawn as inline image. Consider setting the image using DrawImage method.", nameof(value));
                    }

                    this.image = valueClone;
                    this.OnChange();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether <see cref="PdfImageContent.Image"/> should be drawn as inline image.
        /// </summary>
        /// <exception cref="System.ArgumentException">The image cannot be drawn as inline image.</exception>
        public bool IsInline
        {
            get => this.isInline;
            set
            {
                // Toggling to the current value raises no change notification.
                if (this.isInline != value)
                {
                    if (value)
                    {
                        // Switching to inline needs filters that can be copied; the image is
                        // locked before the flag is set, so a failure leaves the element
                        // unchanged.
                        if (PdfImage.CanCopyFilters(this.image.ImageObject.AsStream()))
                            this.image.Lock();
                        else
                            throw new ArgumentException("Cannot set the PdfLab image as inline image. Consider drawing it with DrawImage method.", StringTable.ResolveString(1898136218));
                    }

                    this.isInline = value;
                    this.OnChange();
                }
            }
        }

        /// <summary>
        /// Saves an image content to a stream, in the specified image format.
        /// </summary>
        /// <param name="stream">The stream where the image content will be saved.</param>
        /// <param name="options">The options of the saved image.</param>
        /// <exception cref="System.ArgumentNullException"><paramref name="stream"/> or <paramref name="options"/> is <see langword="null"/>.</exception>
        public void Save(Stream stream, ImageSaveOptions options)
        {
            ArgumentChecks.ThrowIfNull(stream, nameof(stream));
            ArgumentChecks.ThrowIfNull(options, nameof(options));

            PdfMatrix transform;
            // With AutoOrient the page transform is accumulated and the caller's transform applied
            // before it, so the saved image matches its orientation on the page.
            if (options.AutoOrient)
            {
                transform = this.GetAccumulatedTransform();
                transform.Prepend(options.Transform);
            }
            else
            {
                transform = options.Transform;
            }

            this.image.WriteTo(stream, options, null, this.GraphicsState, transform, this, options.RenderingMode, out _);
        }

        /// <summary>
        /// Saves an image content to a file, in the specified image format.
        /// </summary>
        /// <param name="path">The path of the file where the image content will be saved.</param>
        /// <param name="options">The options of the saved image.</param>
        /// <exception cref="System.ArgumentNullException"><paramref name="path"/> or <paramref name="options"/> is <see langword="null"/>.</exception>
        /// <exception cref="System.ArgumentException"><paramref name="path"/> is an empty string, contains only white space, or contains one or more invalid characters.</exception>
        /// <exception cref="System.IO.PathTooLongException"><paramref name="path"/> length exceeds the maximum supported path length of the system.</exception>
        public void Save(string path, ImageSaveOptions options)
        {
            ArgumentChecks.ThrowIfNull(path, nameof(path));
            ArgumentChecks.ThrowIfNull(options, nameof(options));

            // A partly written file is deleted when saving fails, and the original exception is
            // rethrown.
            try
            {
                using (var stream = File.Create(path))
                    this.Save(stream, options);
            }
            catch
            {
                if (File.Exists(path))
                    File.Delete(path);

                throw;
            }
        }

        /// <summary>
        /// Saves an image content to a file, in the format implied by the specified file extension.
        /// </summary>
        /// <param name="path">The path of the file where the image content will be saved.</param>
        /// <exception cref="System.ArgumentNullException"><paramref name="path"/> is <see langword="null"/>.</exception>
        /// <exception cref="System.ArgumentException"><paramref name="path"/> is an empty string, contains only white space, or contains one or more invalid characters.</exception>
        /// <exception cref="System.IO.PathTooLongException"><paramref name="path"/> length exceeds the maximum supported path length of the system.</exception>
        public void Save(string path) => this.Save(path, ImageSaveOptions.ForFileName(path));

        /// <summary>
        /// Writes the image with the element's own transform and graphics state; intersectedArea
        /// reports the area that was actually written.
        /// </summary>
        internal void RenderToStream(Stream stream, ImageFormat3[]? occludedAreas, RenderingMode renderingMode, out ImageFormat3 intersectedArea)
        {
            ArgumentChecks.ThrowIfNull(stream, nameof(stream));

            this.image.WriteTo(stream, null, occludedAreas, this.GraphicsState, this.TransformMatrix,
                    this, renderingMode, out intersectedArea);
        }

        private protected override PdfContentElement CloneElement(PdfContentElementCollection owner, OutlineCopyContext? copier) => this.CloneForCollection(owner, copier);

        internal PdfImageContent CloneForCollection(PdfContentElementCollection owner, OutlineCopyContext? copier)
        {
            // Without a copier the clone shares the same image instance; with one the image is
            // attached to the copier's target.
            var clone = new PdfImageContent(owner, TextAppearance.Default, copier == null ? this.image : (PdfImage)this.image.Attach(copier.GetTarget()))
            {
                IsInline = this.isInline
            };

            // The clone is locked for inline only when a new image was attached; a shared image
            // was locked already by the source.
            if (clone.isInline && copier != null)
                clone.image.Lock();

            clone.CopyAppearance(this, copier);

            return clone;
        }

        /// <summary>
        /// Images with equal keys render once and then share one RenderedImageData, which may be
        /// null when rendering failed.
        /// </summary>
        internal RenderedImageData? RenderCached(ImageFormat3[]? occludedAreas, Dictionary<ImageCacheKey, RenderedImageData?>? cache, RenderingMode renderingMode)
        {
            RenderedImageData? data;
            if (cache != null)
            {
                // The cache is only consulted when a dictionary is passed in.
                var cacheKey = new ImageCacheKey(this);

                // A failed render is cached as null as well, so it is not retried for the same
                // key.
                if (!cache.TryGetValue(cacheKey, out data))
                    cache.Add(cacheKey, data = this.Render(occludedAreas, renderingMode));
            }
            else
            {
                data = this.Render(occludedAreas, renderingMode);
            }

            return data;
        }

        /// <summary>
        /// Returns null instead of throwing when rendering or format detection fails.
        /// </summary>
        internal RenderedImageData? Render(ImageFormat3[]? occludedAreas, RenderingMode renderingMode)
        {
            RenderedImageData? data;
            try
            {
                var memoryStream = new MemoryStream();

                ImageFormat3 intersectedArea;
                this.RenderToStream(memoryStream, occludedAreas, renderingMode, out intersectedArea);

                ImageFormat2 format;
                // An intersected area with no known format code counts as a failed render.
                if (!ImageFormats.TryGetFormatCode(intersectedArea, out format))
                    throw new InvalidOperationException();

                var size = this.image.Size;

                double imageHorizontalResolution, imageVerticalResolution, resolution;

                // Differing horizontal and vertical values use the larger one, so 72 and 96 give
                // 96; without size information 72 is used.
                if (this.image.TryGetSizeInPoints(out imageHorizontalResolution, out imageVerticalResolution))
                {
                    resolution = imageHorizontalResolution == imageVerticalResolution
                        ? imageVerticalResolution
                        : Math.Max(imageHorizontalResolution, imageVerticalResolution);
                }
                else
                {
                    resolution = 72;
                }

                // Don't dispose memory stream.
                data = new RenderedImageData(memoryStream, format, size.Width, size.Height, resolution);
            }
            catch
            {
                data = null;
            }

            return data;
        }

        /// <summary>
        /// Owns the rendered bytes; Dispose closes the memory stream, which also serves as the data
        /// key and the source.
        /// </summary>
        internal sealed class RenderedImageData : BitmapImageSource, ImageSource3, IDisposable
        {
            private readonly MemoryStream imageStream;
            private readonly ImageFormat2 format;
            private readonly double pixelWidth;
            private readonly double pixelHeight;
            private readonly double resolution;

            internal RenderedImageData(MemoryStream imageStream, ImageFormat2 format, double pixelWidth, double pixelHeight, double resolution)
            {
                this.imageStream = imageStream;

                this.format = format;

                this.pixelWidth = pixelWidth;
                this.pixelHeight = pixelHeight;

                this.resolution = resolution;
            }

            public ImageFormat2 GetColorSpace() => this.format;

            public double GetWidth() => this.pixelWidth;

            public double GetHeight() => this.pixelHeight;

            public double GetResolution() => this.resolution;

            public object DataKey => this.imageStream;

            public Stream GetStream() => this.imageStream;

            public object GetSource() => this.imageStream;

            /// <summary>
            /// The rendered stream is never cropped and has no bitmap effects, so defaults are
            /// reported.
            /// </summary>
            public InkOverhang Crop => default(InkOverhang);

            public GemBox.Drawing.Imaging.BitmapEffects GetBitmapEffects() => GemBox.Drawing.Imaging.BitmapEffects.None;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string? PlaceholderText => null;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string? PlaceholderCaption => null;

            public int? GetOptionalIndex() => null;

            public void Dispose() => this.imageStream.Dispose();
        }

        internal readonly struct ImageCacheKey
        {
            private readonly PdfImage image;
            private readonly PdfColor? color;

            /// <summary>
            /// For an image mask the fill color joins the key, so one mask drawn in two colors
            /// gets two cache entries.
            /// </summary>
            internal ImageCacheKey(PdfImageContent imageContent)
            {
                this.image = imageContent.Image;

                this.color = this.image.ImageMask ? imageContent.GetFillColor() : null;
            }

            /// <summary>
            /// Images compare by reference, so equal pixel data in two separate image objects
            /// yields different keys.
            /// </summary>
            public bool Equals(ImageCacheKey other) => ReferenceEquals(this.image, other.image)
                && this.color == other.color;

            public override bool Equals(object? obj) => obj is ImageCacheKey other && this.Equals(other);

            public override int GetHashCode() => HashCode.Combine(this.image.GetHashCode(), this.color.GetHashCode());
        }
    }
}

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;

namespace GemBox.Pdf.Content
{
	/// <summary>
	/// Represents image content.
	/// </summary>
	public sealed class PdfImageContent : PdfVisualContentElement
	{
		/// <summary>
		/// The image.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal PdfImage @image;

		/// <summary>
		/// Indicates whether image should be inlined.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal bool @inline;

		/// <summary>
		/// Initializes new instance of <see cref="PdfImageContent"/> class.
		/// </summary>
		/// <param name="collection">The content element collection to which the element belongs.</param>
		/// <param name="matrix">The transformation.</param>
		/// <param name="image">The image.</param>
		internal PdfImageContent(PdfContentElementCollection collection, ContentTransform matrix, PdfImage image) : base(collection, matrix)
		{
			this.image = image;
		}

		/// <summary>
		/// Gets the type of element.
		/// </summary>
		/// <value>
		/// The type of element.
		/// </value>
		public override PdfContentElementType ElementType => PdfContentElementType.Image;

		/// <summary>
		/// Gets the bounds based on transformation matrix and content bounds.
		/// </summary>
		public override PdfQuad Bounds
		{
			get
			{
				// The image occupies the unit square in image space, so mapping its four corners
				// through the transform gives the placed bounds on the page.
				var bounds = new PdfQuad(new PdfPoint(0, 0), new PdfPoint(1, 0), new PdfPoint(1, 1), new PdfPoint(0, 1));
				this.Transform.Transform(ref bounds);

				return bounds;
			}
		}

		/// <summary>
		/// Gets the content flags.
		/// </summary>
		internal override PdfContentFlags GetFlags()
		{
			// Only an image mask is painted with the current fill color, so only then does the
			// element report a fill dependency.
			return (this.image.ImageMask ? PdfContentFlags.HasFill : PdfContentFlags.None) |
				PdfContentFlags.IsDeviceIndependent |
				PdfContentFlags.SupportsTiling |
				PdfContentFlags.SupportsClip;
		}

		/// <summary>
		/// Gets or sets the image for this <see cref="PdfImageContent"/>.
		/// </summary>
		/// <exception cref="ArgumentException">Setting a value and <see cref="IsInline"/> is <c>true</c>
		/// while the image is not of inline compatible type.</exception>
		public PdfImage Image
		{
			get => this.image;
			set
			{
				if (this.image != value)
				{
					// The null check runs before cloning, so a null value fails here and leaves
					// the current image unchanged.
					value.Notice(nameof(value));

					// The content keeps a clone, so later changes to the caller's image do not
					// reach this element.
					var newValue = (PdfImage)value.ClonedValue(CloneOptions.Default);

					if (this.IsInline)
					{
						// Compatibility is checked on the incoming value, while the clone is the
						// one removed from the document, because inline data must live in the
						// content stream.
						if (PdfImage.IsInlineCompatibleType(value.value.GetImageType()))
							newValue.UnembedFromDocument();
						else
							throw new ArgumentException(Resources.CantBeInline, nameof(value));
					}

					// The field is assigned only after the inline check passes, so a rejected
					// image leaves the old one in place.
					this.image = newValue;
					this.NotifyRenderingConfigurationChanged();
				}
			}
		}

		/// <summary>
		/// Indicates if image content references the (non-external) image object in this document (if <c>false</c>)
		/// or the image content data contained within this <see cref="PdfImageContent"/> (if <c>true</c>).
		/// </summary>
		/// <exception cref="ArgumentException">Setting to <c>true</c> while <see cref="Image"/> is not of inline compatible type.</exception>
		public bool IsInline
		{
			get => this.@inline;
			set
			{
				if (this.@inline != value)
				{
					if (value)
					{
						// Turning inline on moves the current image out of the document; turning
						// it off does no reverse step here.
						if (PdfImage.IsInlineCompatibleType(this.image.value.GetImageType()))
							this.image.UnembedFromDocument();
						else
							throw new ArgumentException(Resources.CantBeInline, nameof(value));
					}

					// The flag is stored only after the check passes, so a rejected image leaves
					// the element not inline.
					this.@inline = value;
					this.NotifyRenderingConfigurationChanged();
				}
			}
		}

		/// <summary>
		/// Saves the image to the specified stream using the specified save options.
		/// </summary>
		/// <param name="stream">The output stream.</param>
		/// <param name="options">The save options. Must not be <c>null</c> or just an instance of base <see cref="ImageSaveOptions"/> class.</param>
		/// <exception cref="ArgumentNullException"><paramref name="stream"/> is <c>null</c>.</exception>
		/// <exception cref="ArgumentNullException">
		///  <paramref name="options"/> is <c>null</c> -or- <paramref name="stream"/> is <c>null</c>.
		/// </exception>
		/// <exception cref="ArgumentException"><paramref name="stream"/> doesn't support the write operation.</exception>
		/// <exception cref="FormatException">
		///  The file pointed by <paramref name="options"/> has invalid image format or includes unsupported format features.
		/// </exception>
		public void Save(Stream stream, ImageSaveOptions options)
		{
			stream.Notice(nameof(stream));
			options.Notice(nameof(options));

			// Public saves pass no clip region and take the rendering mode from the options,
			// dropping the computed bounds.
			this.image.Save(stream, options, null, this.collection,
				this.Transform, this, options?.RenderingMode ?? RenderingMode.Default, out _);
		}

		/// <summary>
		/// Saves the image to the specified file path using the specified save options.
		/// </summary>
		/// <param name="path">The output filename.</param>
		/// <param name="options">The save options. Must not be <c>null</c> or just an instance of base <see cref="ImageSaveOptions"/> class.</param>
		/// <exception cref="ArgumentNullException"><paramref name="path"/> is <c>null</c>.</exception>
		/// <exception cref="ArgumentNullException">
		///  <paramref name="options"/> is <c>null</c> -or- <paramref name="path"/> is <c>null</c>.
		/// </exception>
		/// <exception cref="ArgumentException"><paramref name="path"/> is an empty string ("").</exception>
		/// <exception cref="ArgumentException"><paramref name="path"/> contains one or more of the invalid characters defined in <see cref="Path.GetInvalidPathChars"/>.</exception>
		/// <exception cref="ArgumentException"><paramref name="path"/> is a directory.</exception>
		/// <exception cref="PathTooLongException">
		///  Specified path, file name, or both exceed the system-defined maximum length.
		/// </exception>
		/// <exception cref="DirectoryNotFoundException">The specified path is invalid.</exception>
		/// <exception cref="IOException">An I/O error has occured.</exception>
		/// <exception cref="FormatException">
		///  The file pointed by <paramref name="options"/> has invalid image format or includes unsupported format features.
		/// </exception>
		/// <exception cref="NotSupportedException"><paramref name="path"/> is in an invalid format.</exception>
		/// <security cref="FileIOPermission">
		///  <see cref="SecurityAction.Demand"/> for path information. Associated enumeration: <see cref="FileIOPermissionAccess.Write"/> on the path.
		/// </security>
		public void Save(string path, ImageSaveOptions options)
		{
			path.Notice(nameof(path));
			options.Notice(nameof(options));

			try
			{
				// The stream is disposed before any cleanup, so a file that is still open is never
				// deleted.
				using (var outputStream = File.Create(path))
					this.Save(outputStream, options);
			}
			catch
			{
				// A failed save must not leave a partial file behind; the original exception is
				// rethrown unchanged after cleanup.
				if (File.Exists(path))
					File.Delete(path);

				throw;
			}
		}

		/// <summary>
		/// Saves the image to the specified file path.
		/// </summary>
		/// <param name="path">The output filename. Its extension determines the
		/// image format.</param>
		/// <exception cref="ArgumentNullException"><paramref name="path"/> is <c>null</c>.</exception>
		/// <exception cref="ArgumentException"><paramref name="path"/> is an empty string ("").</exception>
		/// <exception cref="ArgumentException"><paramref name="path"/> contains one or more of the invalid characters defined in <see cref="Path.GetInvalidPathChars"/>.</exception>
		/// <exception cref="ArgumentException"><paramref name="path"/> is a directory.</exception>
		/// <exception cref="PathTooLongException">
		///  Specified path, file name, or both exceed the system-defined maximum length.
		/// </exception>
		/// <exception cref="DirectoryNotFoundException">The specified path is invalid.</exception>
		/// <exception cref="IOException">An I/O error has occured.</exception>
		/// <exception cref="FormatException">
		///  The file extension in <paramref name="path"/> is known image file format, but its contents
		///  has invalid image format or includes unsupported format features.
		/// </exception>
		/// <exception cref="NotSupportedException"><paramref name="path"/> is in an invalid format.</exception>
		/// <exception cref="ArgumentException">
		///  <paramref name="path"/> has unsupported image output file extension.
		/// </exception>
		/// <security cref="FileIOPermission">
		///  <see cref="SecurityAction.Demand"/> for path information. Associated enumeration: <see cref="FileIOPermissionAccess.Write"/> on the path.
		/// </security>
		public void Save(string path)
			=> this.Save(path, ImageSaveOptions.FromPath(path));

		/// <summary>
		/// Saves the image content element to the output stream.
		/// </summary>
		/// <param name="stream">The output stream.</param>
		/// <param name="clip">Clipping regions on which to clip the image.</param>
		/// <param name="renderingMode">The rendering mode.</param>
		/// <param name="bounds">Image region bounding box.</param>
		internal void Save(Stream stream, PdfRegion[] clip, RenderingMode renderingMode, out PdfRegion bounds)
		{
			stream.Notice(nameof(stream));

			this.image.Save(stream, null, clip, this.collection, this.Transform, this, renderingMode, out bounds);
		}

		/// <inheritdoc/>
		private protected override PdfContentElement InternalClone(PdfContentElementCollection collection, CloneContext context)
			=> this.Clone(collection, context);

		/// <inheritdoc/>
		internal new PdfImageContent Clone(PdfContentElementCollection collection, CloneContext context)
		{
			// With no clone context the clone shares this image; with a context it gets its own
			// copy using the context's clone options.
			var clone = new PdfImageContent(collection, ContentTransform.Identity, context == null ? this.image : (PdfImage)this.image.ClonedValue(context.GetCloneOptions()))
			{
				// The setter runs the inline compatibility check and unembeds the image, so a
				// shared image is unembedded too when no context is given.
				IsInline = this.inline
			};

			// A cloned image copied for inline use is unembedded again so it does not stay in the
			// target document.
			if (clone.inline && context != null)
				clone.image.UnembedFromDocument();

			// The transform starts as identity and is replaced by the one copied from the source
			// here.
			clone.CopyFrom(this, context);

			return clone;
		}

		/// <summary>
		/// Tries to retrieve cached image that is cached at the provided cache,
		/// or attempts to create a new one that will be cached at the provided cache.
		/// </summary>
		/// <param name="clip">Clipping regions on which to clip the image.</param>
		/// <param name="cache">The cache provided by the user.</param>
		/// <param name="renderingMode">The rendering mode.</param>
		/// <returns>
		/// The cached or created image, or <c>null</c> if the image couldn't be created.
		/// </returns>
		internal TemporaryImage GetOrCreateImage(
			PdfRegion[] clip, Dictionary<TemporaryImageKey, TemporaryImage> cache, RenderingMode renderingMode)
		{
			if (cache != null)
			{
				var cacheKey = new TemporaryImageKey(this);

				// A failed creation stores null in the cache, so later lookups with the same key
				// also get null without retrying.
				if (!cache.TryGetValue(cacheKey, out var temporaryImage))
					cache.Add(cacheKey, temporaryImage = this.CreateImage(clip, renderingMode));

				return temporaryImage;
			}
			else
			{
				// Without a cache each call builds a new image, and the caller then owns and
				// disposes it.
				return this.CreateImage(clip, renderingMode);
			}
		}

		/// <summary>
		/// Creates new image object for rendering or exporting purposes.
		/// </summary>
		/// <param name="clip">Clipping regions on which to clip the image.</param>
		/// <param name="renderingMode">The rendering mode.</param>
		internal TemporaryImage CreateImage(PdfRegion[] clip, RenderingMode renderingMode)
		{
			try
			{
				// The stream is owned by the returned image; if creation fails it is left to be
				// garbage collected.
				var stream = new MemoryStream();
				this.Save(stream, clip, renderingMode, out var bounds);

				// Bounds that give no usable bitmap size count as a failure and end in a null
				// result.
				if (!PdfGraphicsDecoder.TryGetBitmapSize(bounds, out var bitmapSize))
					throw new InvalidOperationException();

				var imageSize = this.image.Size;
				double dpi;

				// When the two axes differ the larger resolution is used, so for 150 by 300 the
				// DPI is 300; with no resolution it falls back to 72.
				if (this.image.TryGetResolution(out var resolutionX, out var resolutionY))
					dpi = resolutionX == resolutionY ? resolutionX : Math.Max(resolutionX, resolutionY);
				else
					dpi = 72;

				return new TemporaryImage(stream, bitmapSize, imageSize.Width, imageSize.Height, dpi);
			}
			catch
			{
				// Any failure while rendering gives null, so callers must treat null as an image
				// that could not be produced.
				return null;
			}
		}

		/// <summary>
		/// Represents a key that is used to cache a temporary image.
		/// </summary>
		internal readonly struct TemporaryImageKey : IEquatable<TemporaryImageKey>
		{
			/// <summary>
			/// The image.
			/// </summary>
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private readonly PdfImage image;

			/// <summary>
			/// The optional fill color.
			/// </summary>
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private readonly PdfColor? fillColor;

			/// <summary>
			/// Initializes new instance of <see cref="TemporaryImageKey"/> class.
			/// </summary>
			/// <param name="imageContent">The image content.</param>
			internal TemporaryImageKey(PdfImageContent imageContent)
			{
				this.image = imageContent.Image;
				// A mask is painted in the fill color, so the same mask drawn in two colors needs
				// two cache entries; other images ignore the color.
				this.fillColor = this.image.ImageMask ? imageContent.GetFillColor() : null;
			}

			/// <summary>
			/// Images are compared by reference, so equal but separate image objects get separate
			/// cache entries.
			/// </summary>
			public bool Equals(TemporaryImageKey other)
				=> (this.image == other.image) && this.fillColor == other.fillColor;

			public override bool Equals(object obj)
				=> obj is TemporaryImageKey key && this.Equals(key);

			public override int GetHashCode()
				=> HashCode.Combine(this.image.GetHashCode(), this.fillColor.GetHashCode());
		}

		/// <summary>
		/// Represents a temporary image.
		/// </summary>
		/// <remarks>
		/// The image data ownership is transfered to this object,
		/// so it will be disposed as a result of <see cref="Dispose"/> method call.
		/// </remarks>
		internal sealed class TemporaryImage : IImageSource, IBitmapSource, IDisposable
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private readonly MemoryStream data;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private readonly BitmapSize size;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private readonly double contentWidth;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private readonly double contentHeight;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private readonly double dpi;

			/// <summary>
			/// Initializes new instance of <see cref="TemporaryImage"/> class.
			/// </summary>
			/// <param name="data">The image data.</param>
			/// <param name="size">The image size, in pixels.</param>
			/// <param name="contentWidth">The width required to render the image at expected size, in points.</param>
			/// <param name="contentHeight">The height required to render the image at expected size, in points.</param>
			/// <param name="dpi">The DPI.</param>
			internal TemporaryImage(MemoryStream data, BitmapSize size, double contentWidth, double contentHeight, double dpi)
			{
				// The stream is taken over as is, not copied, and is disposed with this object.
				this.data = data;
				this.size = size;
				this.contentWidth = contentWidth;
				this.contentHeight = contentHeight;
				this.dpi = dpi;
			}

			/// <summary>
			/// Disposes underlying image data.
			/// </summary>
			public void Dispose() => this.data.Dispose();
		}
	}
}

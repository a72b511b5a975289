using System;
using System.Diagnostics;
using System.IO;

namespace GemBox.Pdf
{
	/// <summary>
	/// Represents the options that control how to save a <see cref="PdfDocument" /> as an image.
	/// </summary>
	public sealed class ImageSaveOptions : SaveOptions, IIndexRange, IImageSettings
	{
		/// <summary>
		/// Sentinel outside the named modes. For raster formats Save returns without writing
		/// anything. For SVG and EMF it falls back to WPF.
		/// </summary>
		private const RenderingMode UnsupportedRenderingMode = (RenderingMode)(-2);

		/// <summary>
		/// Initializes a new instance of the <see cref="ImageSaveOptions" /> class.
		/// </summary>
		public ImageSaveOptions()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ImageSaveOptions" /> class that is given an image format.
		/// </summary>
		/// <param name="imageFormat">The file format of the image.</param>
		public ImageSaveOptions(ImageSaveFormat imageFormat)
		{
			Format = imageFormat;
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool isReadOnlyFileStream;

		/// <summary>
		/// This flag is surfaced through IImageSettings.IsProgressive.
		/// </summary>
		internal bool GetFlattenTransparency()
		{
			return isReadOnlyFileStream;
		}

		internal void SetFlattenTransparency(bool value)
		{
			isReadOnlyFileStream = value;
		}

		/// <summary>
		/// Gets or sets the format of the saved image.
		/// </summary>
		/// <value>The format of the saved image.</value>
		public ImageSaveFormat Format
		{
			get
			{
				return format;
			}
			set
			{
				format = value;
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ImageSaveFormat format;

		/// <summary>
		/// Gets or sets the one-based number of the first page that will be exported.
		/// </summary>
		/// <value>The number of the first page that will be exported.</value>
		public int PageNumber
		{
			get
			{
				return pageNumber;
			}
			set
			{
				pageNumber = value;
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int pageNumber;

		/// <summary>
		/// Gets or sets the number of pages that will be exported.
		/// </summary>
		/// <value>The number of pages that will be exported (the default value is 1).</value>
		public int PageCount
		{
			get
			{
				return pageCount;
			}
			set
			{
				pageCount = value;
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int pageCount = 1;

		/// <summary>
		/// Gets or sets the width of the image that will be saved.
		/// </summary>
		/// <value>The width of the image that will be saved (the default value is <see cref="Double.NaN" />).</value>
		/// <remarks>If <see cref="Double.NaN" />, the width of the PDF content will be used instead.</remarks>
		public double Width
		{
			get
			{
				return width;
			}
			set
			{
				width = value;
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private double width = double.NaN;

		/// <summary>
		/// Gets or sets the height of the image that will be saved.
		/// </summary>
		/// <value>The height of the image that will be saved (the default value is <see cref="Double.NaN" />).</value>
		/// <remarks>If <see cref="Double.NaN" />, the height of the PDF content will be used instead.</remarks>
		public double Height
		{
			get
			{
				return height;
			}
			set
			{
				height = value;
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private double height = double.NaN;

		/// <summary>
		/// Gets or sets the pixel format of the image that will be saved.
		/// </summary>
		/// <value>The pixel format of the image that will be saved.</value>
		public PixelFormat PixelFormat
		{
			get
			{
				return pixelFormat;
			}
			set
			{
				pixelFormat = value;
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PixelFormat pixelFormat;

		/// <summary>
		/// Gets or sets a value indicating whether color dithering is used.
		/// </summary>
		/// <value><c>true</c> if dithering is used; otherwise, <c>false</c> (the default value is <c>true</c>).</value>
		public bool Dither
		{
			get
			{
				return dither;
			}
			set
			{
				dither = value;
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool dither = true;

		/// <summary>
		/// Gets or sets the compression scheme that will be used if <see cref="Format" /> is <see cref="ImageSaveFormat.Tiff" />.
		/// </summary>
		/// <value>The compression scheme that will be used.</value>
		public TiffCompression TiffCompression
		{
			get
			{
				return compression;
			}
			set
			{
				compression = value;
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private TiffCompression compression;

		/// <summary>
		/// Gets or sets the rendering mode that controls how PDF content is rendered into image.
		/// </summary>
		/// <value>The rendering mode.</value>
		public RenderingMode RenderingMode
		{
			get
			{
				return renderingMode;
			}
			set
			{
				// The value is validated on assignment, so an invalid mode fails at the setter
				// rather than at save time.
				renderingMode = RenderingDefaults.Validate(value);
			}
		}

		/// <summary>
		/// Normalisation may replace the stored mode. forceUIThread tells Save whether WPF
		/// rendering must be marshalled to the UI thread.
		/// </summary>
		private RenderingMode GetValidatedRenderingModeOrFallbackToInternal(out bool forceUIThread)
		{
			return RenderingDefaults.Normalize(renderingMode, out forceUIThread);
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private RenderingMode renderingMode = RenderingDefaults.FromRaw(RenderBackend.Internal);

		/// <summary>
		/// Gets or sets a value indicating whether the saved image should be automatically oriented.
		/// </summary>
		/// <value><c>true</c> if the saved image should be automatically oriented; otherwise, <c>false</c> (the default value is <c>true</c>).</value>
		[Obsolete("Use AutoOrient property instead.")]
		public bool RotateFlip
		{
			get
			{
				return AutoOrient;
			}
			set
			{
				AutoOrient = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the saved image should be automatically oriented.
		/// </summary>
		/// <value><c>true</c> if the saved image should be automatically oriented; otherwise, <c>false</c> (the default value is <c>true</c>).</value>
		public bool AutoOrient
		{
			get
			{
				return autoOrient;
			}
			set
			{
				autoOrient = value;
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool autoOrient = true;

		/// <summary>
		/// Gets or sets the transformation matrix that will be used to orient the page (After the automatic orientation is applied if <see cref="AutoOrient" /> is set to <c>true</c>).
		/// </summary>
		/// <value>The orientation transformation matrix (the default value is <see cref="Content.PdfMatrix.Identity" />).</value>
		public Content.PdfMatrix OrientationTransform
		{
			get
			{
				return orientationTransform;
			}
			set
			{
				orientationTransform = value;
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal Content.PdfMatrix orientationTransform = Content.PdfMatrix.Identity;

		/// <summary>
		/// Gets or sets the horizontal resolution in dots per inch (DPI), which will be saved to the metadata of the EMF and TIFF images.
		/// </summary>
		/// <value>The horizontal resolution in dots per inch (the default value is <see cref="Double.NaN" />).</value>
		/// <remarks>If <see cref="Double.NaN" />, the default value that depends on the image exporting implementation will be used instead.</remarks>
		/// <exception cref="ArgumentOutOfRangeException">Value is not greater than 0 or <see cref="Double.NaN" />.</exception>
		public double DpiX
		{
			get
			{
				return dpiX;
			}
			set
			{
				// NaN compares false with 0, so assigning NaN passes this check and restores the
				// default behaviour.
				if (value <= 0d)
				{
					throw new ArgumentOutOfRangeException(PdfResourceStrings.ResolveString(1898122577), value, PdfFormatter.FormatEntry(0));
				}
				dpiX = value;
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private double dpiX = double.NaN;

		/// <summary>
		/// Gets or sets the vertical resolution in dots per inch (DPI), which will be saved to the metadata of the EMF and TIFF images.
		/// </summary>
		/// <value>The vertical resolution in dots per inch (the default value is <see cref="Double.NaN" />).</value>
		/// <remarks>If <see cref="Double.NaN" />, the default value that depends on the image exporting implementation will be used instead.</remarks>
		/// <exception cref="ArgumentOutOfRangeException">Value is not greater than 0 or <see cref="Double.NaN" />.</exception>
		public double DpiY
		{
			get
			{
				return dpiY;
			}
			set
			{
				// NaN compares false with 0, so assigning NaN passes this check and restores the
				// default behaviour.
				if (value <= 0d)
				{
					throw new ArgumentOutOfRangeException(PdfResourceStrings.ResolveString(1898122564), value, PdfFormatter.FormatEntry(0));
				}
				dpiY = value;
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private double dpiY = double.NaN;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool useFileStreamFlushToDisk;

		/// <summary>
		/// This flag is passed through to LayoutHelpers.SavePages as its final argument.
		/// </summary>
		internal bool GetEmbedFonts()
		{
			return useFileStreamFlushToDisk;
		}

		internal void SetEmbedFonts(bool value)
		{
			useFileStreamFlushToDisk = value;
		}

		internal override void Save(PdfDocument document, Stream stream, string path)
		{
			bool forceUIThread;
			var renderingMode = GetValidatedRenderingModeOrFallbackToInternal(out forceUIThread);

			// The document is prepared before the caching scopes are opened, so they start from
			// the prepared state.
			document.PrepareForSave();

			// These scopes are disposed in reverse order on every exit path, including the early
			// returns below.
			using (var functionCache = new FunctionCache(document))
			using (var shadingOwner = new ShadingOwner(document))
			using (var flagScope = DocumentFlagScope.Create(document))
			{
				// Vector formats are handled first, so they never reach the raster backends below.
				switch (Format)
				{
					case ImageSaveFormat.Svg:
						SaveSvg(document, stream, path, renderingMode == UnsupportedRenderingMode ? RenderingMode.WPF : renderingMode);
						return;
					case ImageSaveFormat.Emf:
						SaveEmf(document, stream, path, renderingMode == UnsupportedRenderingMode ? RenderingMode.WPF : renderingMode);
						return;
				}

				switch (renderingMode)
				{
					case RenderingMode.WPF:
						// WPF rendering must run on the UI thread when normalisation requires it.
						if (forceUIThread)
						{
							ThreadedInvoker.InvokeOnUIThread(SaveWith, document, stream, path, false);
						}
						else
						{
							SaveWith(document, stream, path);
						}
						return;

					case RenderingMode.Skia:
						SaveWithSkiaSharp(document, stream, path);
						return;

					case RenderingMode.Internal:
						SaveDirect(document, stream, path);
						return;

					case UnsupportedRenderingMode:
						return;

					default:
						throw new NotSupportedException();
				}
			}
		}

		private void SaveWith(PdfDocument document, Stream stream, string path)
		{
			using (var renderContext = new IRenderContext(document, this, RenderingMode.WPF, FontTableKind.Kern, PdfViewerUsage.Screen, false, true))
			{
				var surface = new BrushFactory2(new BitmapCache(null, RenderingProfile.Wpf), renderContext, !LayoutHelpers.IsLowQuality(this), false, false, true);
				surface.SetMaximumWidth(0d);
				LayoutHelpers.SavePages(new PageImageSource(this, surface), LayoutHelpers.GetPageRange(document, PageNumber, PageCount), stream, path, GetEmbedFonts());
			}
		}

		private void SaveWithSkiaSharp(PdfDocument document, Stream stream, string path)
		{
			using (var renderContext = new IRenderContext(document, this, RenderingMode.Skia, FontTableKind.Kern, PdfViewerUsage.Screen, Format != ImageSaveFormat.Svg, false))
			{
				var surface = new DrawingSurface(new BitmapCache(null, RenderingProfile.Skia), !LayoutHelpers.IsLowQuality(this), false);
				surface.SetMaximumWidth(0d);

				using (surface)
				{
					PdfWriterBase2 writer;
					if (Format == ImageSaveFormat.Svg)
					{
						writer = new SvgPictureWriter(this, surface);
					}
					else
					{
						writer = new PageImageWriter(this, surface);
					}

					LayoutHelpers.SavePages(writer, LayoutHelpers.GetPageRange(document, PageNumber, PageCount), stream, path, GetEmbedFonts());
				}
			}
		}

		private void SaveDirect(PdfDocument document, Stream stream, string path)
		{
			using (var renderContext = new IRenderContext(document, this, RenderingMode.Internal, FontTableKind.Kern, PdfViewerUsage.Screen, false, false))
			{
				var cache = new RenderCache(new BitmapCache(null, RenderingProfile.Internal), !LayoutHelpers.IsLowQuality(this), false, false);
				cache.SetMaximumWidth(0d);

				using (cache)
				{
					LayoutHelpers.SavePages(new ImageStreamWriter(this, cache), LayoutHelpers.GetPageRange(document, PageNumber, PageCount), stream, path, GetEmbedFonts());
				}
			}
		}

		private void SaveEmf(PdfDocument document, Stream stream, string path, RenderingMode renderingMode)
		{
			using (var renderContext = new IRenderContext(document, this, renderingMode, FontTableKind.Names, PdfViewerUsage.Screen, false, false))
			{
				using (var canvas = new CachingDrawingCanvas(new BitmapCache(null, RenderingProfile.ForRenderingMode(renderingMode)), !LayoutHelpers.IsLowQuality(this), false, false))
				{
					LayoutHelpers.SavePages(new ImageWriter3(this, canvas), LayoutHelpers.GetPageRange(document, PageNumber, PageCount), stream, path, GetEmbedFonts());
				}
			}
		}

		private void SaveSvg(PdfDocument document, Stream stream, string path, RenderingMode renderingMode)
		{
			using (var renderContext = new IRenderContext(document, this, renderingMode, FontTableKind.Names, PdfViewerUsage.Screen, true, false))
			{
				using (var drawingRendererContext = new External.Svg.SvgDrawingRendererContext(new BitmapCache(null, RenderingProfile.ForRenderingMode(renderingMode))))
				{
					LayoutHelpers.SavePages(new External.Svg.SvgWriter(this, drawingRendererContext), LayoutHelpers.GetPageRange(document, PageNumber, PageCount), stream, path, GetEmbedFonts());
				}
			}
		}

		/// <summary>
		/// The extension is matched case-insensitively. Example: "page.Jpg" gives Jpeg. A path with
		/// no extension or an unlisted extension throws.
		/// </summary>
		internal static ImageSaveOptions ForFileName(string path)
		{
			PdfArgumentChecks.ThrowIfNull(path, PdfResourceStrings.ResolveString(1898438979));

			string extension = Path.GetExtension(path);

			if (string.IsNullOrEmpty(extension))
			{
				throw new InvalidOperationException(PdfResourceStrings.ResolveString(1898122623));
			}

			switch (extension.ToUpperInvariant())
			{
				case ".BMP":
					return new ImageSaveOptions() { Format = ImageSaveFormat.Bmp };
				case ".GIF":
					return new ImageSaveOptions() { Format = ImageSaveFormat.Gif };
				case ".JPEG":
				case ".JPG":
					return new ImageSaveOptions() { Format = ImageSaveFormat.Jpeg };
				case ".PNG":
					return new ImageSaveOptions() { Format = ImageSaveFormat.Png };
				case ".TIFF":
				case ".TIF":
					return new ImageSaveOptions() { Format = ImageSaveFormat.Tiff };
				case ".WMP":
					return new ImageSaveOptions() { Format = ImageSaveFormat.Wmp };
				case ".SVG":
					return new ImageSaveOptions() { Format = ImageSaveFormat.Svg };
			}

			throw new InvalidOperationException(PdfResourceStrings.ResolveString(1898119721));
		}

		bool IImageSettings.IsGrayscale()
		{
			return false;
		}

		double? IImageSettings.GetMarginLeft()
		{
			// NaN means unset and is reported as null, so the width of the PDF content is used
			// instead.
			if (!Double.IsNaN(Width))
			{
				return Width;
			}
			return null;
		}

		double? IImageSettings.Height()
		{
			// NaN means unset and is reported as null, so the height of the PDF content is used
			// instead.
			if (!Double.IsNaN(Height))
			{
				return Height;
			}
			return null;
		}

		int IImageSettings.GetQuality()
		{
			bool forceUIThread;
			// The pixel format code depends on whether the normalised backend is Skia.
			return LayoutHelpers.GetPixelFormatCode(this, (int)PixelFormat, GetValidatedRenderingModeOrFallbackToInternal(out forceUIThread) == RenderingMode.Skia);
		}

		bool IImageSettings.IsProgressive()
		{
			return GetFlattenTransparency();
		}

		int IIndexRange.GetFirstIndex()
		{
			// The image format is exposed to IIndexRange as its integer value.
			return (int)Format;
		}

		int IIndexRange.GetLastIndex()
		{
			// The TIFF compression is exposed to IIndexRange as its integer value.
			return (int)TiffCompression;
		}
	}
}

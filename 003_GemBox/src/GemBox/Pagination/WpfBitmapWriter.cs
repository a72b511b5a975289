/*
 * Turns paginated document pages into WPF images and writes them to a stream as encoded bitmap
 * files. WpfBitmapWriter plugs into its WpfWriter base through two factory overrides: one wraps
 * the source paginator in ImageDocumentPaginator, the other returns a
 * BitmapDocumentPaginatorWriter for the output stream. ImageDocumentPaginator takes each page's
 * DrawingVisual, can crop it to the content, and scales it to the requested pixel size. It then
 * returns either a vector DrawingImage or a rasterized BitmapSource. The writer encodes the page
 * bitmaps as frames, and metadata only reaches the first frame if WriteMetadata ran before Write.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using GemBox.Drawing;
using GemBox.Drawing.Imaging;
using GemBox.Drawing.Imaging.Impl;
using Windows = System.Windows;
using WM = System.Windows.Media;

namespace GemBox.Pagination
{
	using Windows.Media.Imaging;
	using WmBitmapFrame = Windows.Media.Imaging.BitmapFrame;
	using WmDrawingGroup = WM.DrawingGroup;
	using WmDrawingVisual = WM.DrawingVisual;
	using WmPixelFormat = WM.PixelFormat;
	using WmSize = Windows.Size;

	/// <summary>
	/// Supplies the image-specific paginator and writer to WpfWriter, and holds the rasterizing
	/// helpers they share.
	/// </summary>
	internal sealed class WpfBitmapWriter : WpfWriter
	{
		/// <summary>
		/// Indexed by IImageSettings.PixelFormat, so the order is fixed; an index outside the array
		/// throws IndexOutOfRangeException. Default and Pbgra32 both mean "keep the rendered
		/// format": GetImage returns vectors for them, and CreateBitmap skips format conversion.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly WmPixelFormat[] pixelFormats = new WmPixelFormat[]
		{
			WM.PixelFormats.Default, // Unknown
			WM.PixelFormats.Bgr101010,
			WM.PixelFormats.Bgr24,
			WM.PixelFormats.Bgr32,
			WM.PixelFormats.Bgr555,
			WM.PixelFormats.Bgr565,
			WM.PixelFormats.Bgra32,
			WM.PixelFormats.BlackWhite,
			WM.PixelFormats.Cmyk32,
			WM.PixelFormats.Gray16,
			WM.PixelFormats.Gray2,
			WM.PixelFormats.Gray32Float,
			WM.PixelFormats.Gray4,
			WM.PixelFormats.Gray8,
			WM.PixelFormats.Pbgra32,
			WM.PixelFormats.Prgba128Float,
			WM.PixelFormats.Prgba64,
			WM.PixelFormats.Rgb128Float,
			WM.PixelFormats.Rgb24,
			WM.PixelFormats.Rgb48,
			WM.PixelFormats.Rgba128Float,
			WM.PixelFormats.Rgba64,
		};

		/// <summary>
		/// Used twice: as the lower bound below which CreateBitmap supersamples, and as the cut-off
		/// between Linear and Fant when downscaling.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private const double MinScaleFactorThreshold = 0.5;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly IBitmapSettings bitmapSettings;

		/// <summary>
		/// The settings are required; rendererContext goes to the base class and later to each
		/// paginator created.
		/// </summary>
		public WpfBitmapWriter(IBitmapSettings bitmapSettings, object rendererContext)
			: base(rendererContext)
		{
			if (bitmapSettings == null) throw new ArgumentNullException("bitmapSettings");
			this.bitmapSettings = bitmapSettings;
		}

		/// <summary>
		/// Renders only the first page (index 0), as vectors or as a bitmap depending on the pixel
		/// format.
		/// </summary>
		public WM.ImageSource Convert(IDocumentPaginator documentPaginator)
		{
			return new ImageDocumentPaginator(documentPaginator, bitmapSettings, rendererContext).GetImage(0);
		}

		protected override IDocumentPaginator CreateDocumentPaginator(IDocumentPaginator sourceDocumentPaginator)
		{
			return new ImageDocumentPaginator(sourceDocumentPaginator, bitmapSettings, rendererContext);
		}

		protected override DocumentPaginatorWriter CreateDocumentPaginatorWriter(string path, Stream stream)
		{
			return new BitmapDocumentPaginatorWriter(bitmapSettings, stream);
		}

		/// <summary>
		/// The visual must already be scaled to contentSize by GetVisual. With dpi d, one DIP
		/// covers d/96 pixels, so content of pixelWidth*96/d DIPs fills exactly pixelWidth pixels.
		/// Supersampling runs when 0 &lt; minScaleFactor &lt; 0.5 or when the smaller dpi is under
		/// 48, because &amp;&amp; binds tighter than ||.
		/// </summary>
		private static BitmapSource CreateBitmap(WmDrawingVisual visual, WmSize contentSize, double minScaleFactor, IImageSettings imageSettings)
		{
			var dpiX = imageSettings.GetResolvedDpiX();
			var dpiY = imageSettings.GetResolvedDpiY();

			int pixelWidth, pixelHeight;
			// Example: content 816x1056 DIPs at 150 dpi with no explicit size gives floor(1275) x
			// floor(1650) = 1275x1650 pixels.
			GetPixelSize(contentSize, imageSettings.PixelWidth, imageSettings.PixelHeight, dpiX, dpiY, out pixelWidth, out pixelHeight);

			// Scale up before rasterizing and scale back down to avoid bad-quality rasterization.
			if (minScaleFactor < MinScaleFactorThreshold && minScaleFactor > 0 || Math.Min(dpiX, dpiY) / 96 < MinScaleFactorThreshold)
				ScaleUpRasterizeAndScaleDown(visual, minScaleFactor);

			var renderTargetBitmap = new RenderTargetBitmap(pixelWidth, pixelHeight, dpiX, dpiY,
				WM.PixelFormats.Default);
			renderTargetBitmap.Render(visual);

			BitmapSource bitmap = renderTargetBitmap;

			// The render target is always built in the default format, so only formats other than
			// Default and Pbgra32 need a FormatConvertedBitmap.
			var pixelFormat = pixelFormats[imageSettings.PixelFormat];
			if (pixelFormat != WM.PixelFormats.Default && pixelFormat != WM.PixelFormats.Pbgra32)
				bitmap = new WM::Imaging.FormatConvertedBitmap(bitmap, pixelFormat, null, 0);

			return bitmap;
		}

		/// <summary>
		/// Replaces the visual's vector content in place with a raster snapshot. The snapshot is
		/// rendered 1/scaleFactor times larger and drawn back into the original bounds, so the
		/// final render downsamples it with a chosen scaling mode instead of rasterizing tiny
		/// vectors directly.
		/// </summary>
		private static void ScaleUpRasterizeAndScaleDown(WmDrawingVisual visual, double scaleFactor,
			WM.BitmapScalingMode bitmapScalingMode = WM.BitmapScalingMode.Unspecified)
		{
			var contentBounds = visual.ContentBounds;
			var drawing = visual.Drawing;

			// Scale up and re-rasterize.
			using (var dc = visual.RenderOpen())
			{
				// Example: scaleFactor 0.25 draws the content 4 times larger.
				var inverseScaleFactor = 1 / scaleFactor;
				dc.PushTransform(new WM::ScaleTransform(inverseScaleFactor, inverseScaleFactor));

				dc.DrawDrawing(drawing);
			}
			// The upscaled bounds are rounded to whole pixels; each dpi is chosen so the bitmap
			// still spans exactly the unrounded DIP size. Example: width 1000.4 gives 1000 pixels
			// at 1000*96/1000.4 ≈ 95.96 dpi.
			var upscaledSize = visual.ContentBounds.Size;
			var upscaledPixelWidth = (int) (upscaledSize.Width + 0.5);
			var upscaledPixelHeight = (int) (upscaledSize.Height + 0.5);
			var bitmap = new RenderTargetBitmap(upscaledPixelWidth, upscaledPixelHeight,
				upscaledPixelWidth * 96 / upscaledSize.Width, upscaledPixelHeight * 96 / upscaledSize.Height,
				WM.PixelFormats.Default);
			bitmap.Render(visual);

			// Scale down with scaling mode to produce better-quality output.
			if (bitmapScalingMode == WM.BitmapScalingMode.Unspecified)
				bitmapScalingMode = scaleFactor > MinScaleFactorThreshold ? WM.BitmapScalingMode.Linear : WM.BitmapScalingMode.Fant;

			// Draw a scaled raster image over rasterized vector content to have better-quality output.
			drawing = new WmDrawingGroup();
			// The mode is set on the group so the DrawImage below resamples with it. A factor of
			// exactly 0.5 or less picks Fant.
			WM.RenderOptions.SetBitmapScalingMode(drawing, bitmapScalingMode);
			using (var dc = drawing.Open())
			{
				// Add a transparent background because drawing with a specified scaling mode can create a little border.
				dc.DrawRectangle(WM.Brushes.Transparent, null, contentBounds);
				// contentBounds was captured before the visual was reopened, so the snapshot lands
				// where the original vectors were.
				dc.DrawImage(bitmap, contentBounds);
			}
			// Reopening the visual discards the upscaled vector drawing, leaving only the scaled
			// raster image.
			using (var dc = visual.RenderOpen())
			{
				dc.DrawDrawing(drawing);
			}
		}

		/// <summary>
		/// Explicit pixel sizes win. A missing dimension is derived from the content size and its
		/// dpi, then floored. Example: 100 DIPs high at 300 dpi gives floor(312.5) = 312.
		/// </summary>
		private static void GetPixelSize(WmSize contentSize, int? pixelWidth, int? pixelHeight, double dpiX, double dpiY,
			out int resolvedPixelWidth, out int resolvedPixelHeight)
		{
			if (pixelWidth != null && pixelHeight != null)
			{
				resolvedPixelWidth = pixelWidth.GetValueOrDefault();
				resolvedPixelHeight = pixelHeight.GetValueOrDefault();
			}
			else if (pixelWidth != null)
			{
				resolvedPixelWidth = pixelWidth.GetValueOrDefault();
				resolvedPixelHeight = (int) Math.Floor(contentSize.Height * dpiY / 96);
			}
			else if (pixelHeight != null)
			{
				resolvedPixelWidth = (int) Math.Floor(contentSize.Width * dpiX / 96);
				resolvedPixelHeight = pixelHeight.GetValueOrDefault();
			}
			else
			{
				resolvedPixelWidth = (int) Math.Floor(contentSize.Width * dpiX / 96);
				resolvedPixelHeight = (int) Math.Floor(contentSize.Height * dpiY / 96);
			}
		}

		/// <summary>
		/// Wraps a source paginator and forwards its page geometry, setup and rendering unchanged,
		/// adding GetImage and GetBitmap, which rasterize or repackage each page per the image
		/// settings.
		/// </summary>
		private sealed class ImageDocumentPaginator : IDocumentPaginator
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private readonly IDocumentPaginator sourceDocumentPaginator;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private readonly IImageSettings imageSettings;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private readonly object rendererContext;

			internal ImageDocumentPaginator(IDocumentPaginator sourceDocumentPaginator, IImageSettings imageSettings,
				object rendererContext)
			{
				this.sourceDocumentPaginator = sourceDocumentPaginator;
				this.imageSettings = imageSettings;
				this.rendererContext = rendererContext;
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			IDocumentPaginatorSource IDocumentPaginator.Source
			{
				get { return sourceDocumentPaginator.Source; }
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			IDocumentPaginatorProperties IDocumentPaginator.Properties
			{
				get { return sourceDocumentPaginator.Properties; }
			}

			public int PageCount
			{
				get { return sourceDocumentPaginator.PageCount; }
			}

			/// <summary>
			/// Default and Pbgra32 formats yield a resolution-independent DrawingImage of
			/// desiredSize; every other format is rasterized through CreateBitmap.
			/// </summary>
			public WM.ImageSource GetImage(int pageNumber)
			{
				WmSize desiredSize;
				double minScaleFactor;
				var visual = GetVisual(pageNumber, out desiredSize, out minScaleFactor);

				var pixelFormat = pixelFormats[imageSettings.PixelFormat];
				if (pixelFormat == WM.PixelFormats.Default || pixelFormat == WM.PixelFormats.Pbgra32)
				{
					// Make content-box explicitly defined to avoid WPF rendering caching bugs if drawing is shared and
					// scaled to multiple drawing visuals in DoubleAnimations.
					var contentBox = new Windows.Rect(desiredSize);
					// A DrawingImage takes its size from its drawing's bounds. The transparent
					// rectangle stretches those bounds to the full box, and the clip trims
					// anything outside it, so the image is exactly desiredSize.
					if (visual.ContentBounds != contentBox)
					{
						// Create separate drawing to prevent property changed notifications from propagating to other visuals.
						var visualDrawing = visual.Drawing;
						using (var dc = visual.RenderOpen())
						{
							dc.PushClip(new WM.RectangleGeometry(contentBox));
							dc.DrawRectangle(WM.Brushes.Transparent, null, contentBox);
							dc.DrawDrawing(visualDrawing);
							dc.Pop();
						}
					}

					return new WM.DrawingImage(visual.Drawing);
				}

				return CreateBitmap(visual, desiredSize, minScaleFactor, imageSettings);
			}

			/// <summary>
			/// Always rasterizes, whatever the pixel format; the bitmap writer uses this for every
			/// frame.
			/// </summary>
			public BitmapSource GetBitmap(int pageNumber)
			{
				WmSize desiredSize;
				double minScaleFactor;
				var visual = GetVisual(pageNumber, out desiredSize, out minScaleFactor);
				return CreateBitmap(visual, desiredSize, minScaleFactor, imageSettings);
			}

			/// <summary>
			/// Rewrites the page visual so its content starts at the origin and has desiredSize,
			/// and reports the smaller axis scale. Transforms are pushed scale first, then
			/// translate, then clip, so content is clipped to contentBox, shifted to the origin,
			/// then scaled. Example: crop box (100,50,400,300) with pixelWidth 800 at 96 dpi gives
			/// desired 800x600, scale 2, translate (-100,-50), minScaleFactor 2.
			/// </summary>
			private WmDrawingVisual GetVisual(int pageNumber, out WmSize desiredSize, out double minScaleFactor)
			{
				// The page rectangle sits at the origin; a crop box at a different location
				// triggers translation below.
				var pageSize = new Windows.Rect(WpfWriter.GetPageSize(sourceDocumentPaginator, pageNumber));
				var visual = WpfWriter.GetPageVisual(sourceDocumentPaginator, pageNumber, rendererContext);

				var contentBox = pageSize;
				if (imageSettings.IsCroppedToContent)
				{
					contentBox = WpfWriter.GetPageContentBox(sourceDocumentPaginator, pageNumber, rendererContext);
					// An empty box from the paginator falls back to analysing the drawing itself.
					if (contentBox.IsEmpty)
						contentBox = GetContentBox(visual.Drawing);
				}

				desiredSize = GetDesiredSize(contentBox.Size, imageSettings.PixelWidth, imageSettings.PixelHeight, imageSettings.GetResolvedDpiX(), imageSettings.GetResolvedDpiY());

				// Each flag adds one transform or clip; when all are false the visual is left
				// untouched and the scale is 1.
				var scaleContent = desiredSize != contentBox.Size;
				var translateContent = contentBox.Location != pageSize.Location;
				var clipContent = contentBox != pageSize;

				if (scaleContent || translateContent || clipContent)
				{
					var visualDrawing = visual.Drawing;
					using (var dc = visual.RenderOpen())
					{
						if (scaleContent)
						{
							var scaleX = desiredSize.Width / contentBox.Width;
							var scaleY = desiredSize.Height / contentBox.Height;
							// The smaller of the two axis scales decides whether CreateBitmap
							// supersamples.
							minScaleFactor = Math.Min(scaleX, scaleY);
							dc.PushTransform(new WM.ScaleTransform(scaleX, scaleY));
						}
						else
						{
							minScaleFactor = 1;
						}

						if (translateContent)
						{
							dc.PushTransform(new WM.TranslateTransform(-contentBox.Left, -contentBox.Top));
						}

						if (clipContent)
						{
							dc.PushClip(new WM.RectangleGeometry(contentBox));
						}

						dc.DrawDrawing(visualDrawing);
					}
				}
				else
				{
					minScaleFactor = 1;
				}

				// With ThrowOnEmptyResult set, a page with nothing visible fails instead of
				// yielding a blank image.
				if (imageSettings.ThrowOnEmptyResult && !HasAnyVisibleDrawing(visual.Drawing.Children))
					throw new InvalidOperationException();

				return visual;
			}

			/// <summary>
			/// Null children count as nothing visible; otherwise one visible child is enough.
			/// </summary>
			private static bool HasAnyVisibleDrawing(IEnumerable<WM.Drawing> drawings)
			{
				if (drawings == null)
					return false;

				return drawings.Any(HasAnyVisibleDrawing);
			}

			/// <summary>
			/// Groups are searched recursively. A geometry counts if filled, or stroked with a
			/// visible brush and nonzero thickness. A glyph run counts only with a visible brush
			/// and at least one non-whitespace character. Any other drawing type counts as visible.
			/// </summary>
			private static bool HasAnyVisibleDrawing(WM.Drawing drawing)
			{
				var groupDrawing = drawing as WmDrawingGroup;
				if (groupDrawing != null)
					return HasAnyVisibleDrawing(groupDrawing.Children);

				var geometryDrawing = drawing as WM.GeometryDrawing;
				if (geometryDrawing != null)
				{
					return IsBrushVisible(geometryDrawing.Brush) ||
						(IsBrushVisible(geometryDrawing.Pen?.Brush) && geometryDrawing.Pen.Thickness != 0);
				}

				var glyphDrawing = drawing as WM.GlyphRunDrawing;
				if (glyphDrawing != null)
				{
					return IsBrushVisible(glyphDrawing.ForegroundBrush) &&
						glyphDrawing.GlyphRun.Characters.Any(c => !char.IsWhiteSpace(c));
				}

				return true;
			}

			/// <summary>
			/// Any non-null brush counts as visible except a solid color with zero alpha; gradient
			/// and other brushes are not inspected.
			/// </summary>
			private static bool IsBrushVisible(WM.Brush brush)
			{
				var solidColorBrush = brush as WM.SolidColorBrush;
				return brush != null && (solidColorBrush == null || solidColorBrush.Color.A != 0);
			}

			/// <summary>
			/// Recognizes one specific layout: an untransformed page group whose single child is a
			/// transformed group of two drawings, the first a rectangle geometry. For that layout
			/// the result is the second drawing's bounds mapped through the child's transform,
			/// leaving out the rectangle; any other layout returns the whole page drawing's bounds.
			/// </summary>
			private static Windows.Rect GetContentBox(WmDrawingGroup pageDrawing)
			{
				// Usual WpfDocumentPaginator output.
				if (pageDrawing.Transform == null && pageDrawing.Children.Count == 1 &&
					pageDrawing.Children[0] is WmDrawingGroup drawing && drawing.Transform != null &&
					drawing.Children.Count == 2 && drawing.Children[0] is WM.GeometryDrawing geometryDrawing &&
					geometryDrawing.Geometry is WM.RectangleGeometry)
				{
					return drawing.Transform.TransformBounds(drawing.Children[1].Bounds);
				}

				return pageDrawing.Bounds;
			}

			/// <summary>
			/// Converts requested pixels to DIPs at the given dpi. When only one side is given, the
			/// other keeps the content's aspect ratio. Example: 400x300 content with pixelWidth 800
			/// at 96 dpi gives 800x600; with neither side given the size is unchanged.
			/// </summary>
			private static WmSize GetDesiredSize(WmSize size, int? pixelWidth, int? pixelHeight, double dpiX, double dpiY)
			{
				if (pixelWidth != null && pixelHeight != null)
				{
					return new WmSize(pixelWidth.Value * 96 / dpiX, pixelHeight.Value * 96 / dpiY);
				}

				if (pixelWidth != null)
				{
					var width = pixelWidth.Value * 96 / dpiX;
					return new WmSize(width, size.Height * width / size.Width);
				}

				if (pixelHeight != null)
				{
					var height = pixelHeight.Value * 96 / dpiY;
					return new WmSize(size.Width * height / size.Height, height);
				}

				return size;
			}

			/// <summary>
			/// Page size, padding and setup come from the source, so they describe the unscaled,
			/// uncropped page.
			/// </summary>
			GemBox.Drawing.Size IDocumentPaginator.GetPageSize(int pageNumber)
			{
				return sourceDocumentPaginator.GetPageSize(pageNumber);
			}

			GemBox.Drawing.Thickness IDocumentPaginator.GetPageContentPadding(int pageNumber, object rendererContext)
			{
				return sourceDocumentPaginator.GetPageContentPadding(pageNumber, rendererContext);
			}

			void IDocumentPaginator.RenderPage(int pageNumber, object targetSurface, object rendererContext)
			{
				sourceDocumentPaginator.RenderPage(pageNumber, targetSurface, rendererContext);
			}

			IPageSetup IDocumentPaginator.GetPageSetup(int pageNumber, IPageSetup currentPageSetup)
			{
				return sourceDocumentPaginator.GetPageSetup(pageNumber, currentPageSetup);
			}

			object IDocumentPaginator.GetContext(Type contextType)
			{
				return sourceDocumentPaginator.GetContext(contextType);
			}
		}

		/// <summary>
		/// Encodes the paginator's page bitmaps into the stream in the format chosen by
		/// IBitmapSettings.Format, with optional metadata on the first frame.
		/// </summary>
		private sealed class BitmapDocumentPaginatorWriter : DocumentPaginatorWriter
		{
			/// <summary>
			/// Indexed by IBitmapSettings.Format, in the same order as the two arrays below. Only
			/// the TIFF factory reads the settings, casting TiffCompression numerically to
			/// TiffCompressOption.
			/// </summary>
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private static readonly Func<IBitmapSettings, Windows.Media.Imaging.BitmapEncoder>[] bitmapEncoderFactories =
				new Func<IBitmapSettings, Windows.Media.Imaging.BitmapEncoder>[]
			{
				_ => new Windows.Media.Imaging.BmpBitmapEncoder(),
				_ => new Windows.Media.Imaging.GifBitmapEncoder(),
				_ => new Windows.Media.Imaging.JpegBitmapEncoder(),
				_ => new Windows.Media.Imaging.PngBitmapEncoder(),
				settings => new Windows.Media.Imaging.TiffBitmapEncoder { Compression = (Windows.Media.Imaging.TiffCompressOption) settings.TiffCompression },
				_ => new Windows.Media.Imaging.WmpBitmapEncoder(),
			};

			/// <summary>
			/// Same index order as the encoder factories, so one Format value selects the same
			/// format on either write path.
			/// </summary>
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private static readonly BitmapEncodingFormat[] bitmapEncodingFormats = new[]
			{
				BitmapEncodingFormat.Bmp, BitmapEncodingFormat.Gif, BitmapEncodingFormat.Jpeg,
				BitmapEncodingFormat.Png, BitmapEncodingFormat.Tiff, BitmapEncodingFormat.Wmp,
			};

			/// <summary>
			/// A null entry means no metadata is written for that format; the non-null strings
			/// create the BitmapMetadata container.
			/// </summary>
			private static readonly string[] bitmapMetadataContainerFormats = new[]
			{
				null, null, // Bmp, Gif
				"jpg", // Jpeg
				null, "tiff", null, // Png, Tiff, Wmp
			};

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private static readonly bool canRunUnmanagedCode = GetCanRunUnmanagedCode();
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private readonly IBitmapSettings bitmapSettings;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private readonly Stream stream;
			/// <summary>
			/// Set by WriteMetadata, null until then; Write attaches it only to the first frame.
			/// </summary>
			private Windows.Media.Imaging.BitmapMetadata bitmapMetadata;

			private static bool GetCanRunUnmanagedCode()
			{
				return true;
			}

			internal BitmapDocumentPaginatorWriter(IBitmapSettings bitmapSettings, Stream stream)
			{
				this.bitmapSettings = bitmapSettings;
				this.stream = stream;
			}

			/// <summary>
			/// Selects one of two encoding paths by canRunUnmanagedCode; both take the first page
			/// and add further pages only for multi-frame formats.
			/// </summary>
			public override void Write(IDocumentPaginator documentPaginator)
			{
				if (canRunUnmanagedCode)
					WriteUsingWpfBitmapEncoder(documentPaginator);
				else
					WriteUsingBitmapProcessor(documentPaginator);
			}

			/// <summary>
			/// An out-of-range format throws before any page is rendered. Pages after the first are
			/// added only when the codec supports multiple frames; otherwise only page 0 is
			/// written.
			/// </summary>
			private void WriteUsingWpfBitmapEncoder(IDocumentPaginator documentPaginator)
			{
				var format = bitmapSettings.Format;
				if (format < 0 || format >= bitmapEncoderFactories.Length)
					throw new InvalidOperationException();

				var bitmapEncoder = bitmapEncoderFactories[format](bitmapSettings);

				// The paginator must be the ImageDocumentPaginator built by
				// CreateDocumentPaginator; any other type throws InvalidCastException.
				var imageDocumentPaginator = (ImageDocumentPaginator) documentPaginator;
				bitmapEncoder.Frames.Add(WmBitmapFrame.Create(imageDocumentPaginator.GetBitmap(0), null, bitmapMetadata, null));

				if (imageDocumentPaginator.PageCount > 1)
				{
					if (bitmapEncoder.CodecInfo.SupportsMultipleFrames)
					{
						for (int pageNumber = 1, pageCount = imageDocumentPaginator.PageCount; pageNumber < pageCount; pageNumber++)
							bitmapEncoder.Frames.Add(WmBitmapFrame.Create(imageDocumentPaginator.GetBitmap(pageNumber)));
					}
				}

				bitmapEncoder.Save(stream);
			}

			/// <summary>
			/// Collects the same frames as the WPF path, but only GIF and TIFF get extra pages. The
			/// frames are then wrapped in a decoder and re-encoded one by one through
			/// BitmapProcessor.
			/// </summary>
			private void WriteUsingBitmapProcessor(IDocumentPaginator documentPaginator)
			{
				var format = bitmapSettings.Format;
				if (format < 0 || format >= bitmapEncodingFormats.Length)
					throw new InvalidOperationException();

				var encodingFormat = bitmapEncodingFormats[format];

				var imageDocumentPaginator = (ImageDocumentPaginator) documentPaginator;

				var frames = new List<WmBitmapFrame>();
				frames.Add(WmBitmapFrame.Create(imageDocumentPaginator.GetBitmap(0), null, bitmapMetadata, null));

				if (imageDocumentPaginator.PageCount > 1)
				{
					if (encodingFormat == BitmapEncodingFormat.Gif || encodingFormat == BitmapEncodingFormat.Tiff)
					{
						for (int pageNumber = 1, pageCount = imageDocumentPaginator.PageCount; pageNumber < pageCount; pageNumber++)
							frames.Add(WmBitmapFrame.Create(imageDocumentPaginator.GetBitmap(pageNumber)));
					}
				}

				// The decoder stays alive for the whole Encode call and is disposed right after
				// it.
				using (var bitmapDecoder = WpfBitmapProcessorImpl.CreateDecoder(frames))
				{
					var bitmapProcessor = new BitmapProcessor(BitmapProcessor.DefaultImpl);
					bitmapProcessor.Encode(stream, encodingFormat, bitmapDecoder, (encoder, decoder) =>
					{
						var frameCollection = decoder.Frames;
						for (int i = 0; i < frameCollection.Count; i++)
							encoder.WriteFrame(frameCollection[i]);
					});
				}
			}

			/// <summary>
			/// Builds one BitmapMetadata lazily, on the first non-empty value among keywords,
			/// subject and title. Keywords split on commas and semicolons with empty entries
			/// dropped: "a;;b,c" gives a, b, c, and spaces after separators are kept. If every
			/// value is empty the stored metadata becomes null; for formats without a container it
			/// is left as it was.
			/// </summary>
			public override void WriteMetadata(IDocumentPaginatorProperties metadata)
			{
				var bitmapMetadataContainerFormat = bitmapMetadataContainerFormats[bitmapSettings.Format];
				if (bitmapMetadataContainerFormat != null)
				{
					Windows.Media.Imaging.BitmapMetadata bitmapMetadataLocal = null;

					var keywords = metadata.GetStringProperty("Keywords");
					if (!string.IsNullOrEmpty(keywords))
					{
						var bitmapMetadata = new Windows.Media.Imaging.BitmapMetadata(bitmapMetadataContainerFormat);
						bitmapMetadata.Keywords = new ReadOnlyCollection<string>(
							keywords.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries));

						bitmapMetadataLocal = bitmapMetadata;
					}

					var subject = metadata.GetStringProperty("Subject");
					if (!string.IsNullOrEmpty(subject))
						(bitmapMetadataLocal ?? (bitmapMetadataLocal = new Windows.Media.Imaging.BitmapMetadata(bitmapMetadataContainerFormat))).Subject = subject;

					var title = metadata.GetStringProperty("Title");
					if (!string.IsNullOrEmpty(title))
						(bitmapMetadataLocal ?? (bitmapMetadataLocal = new Windows.Media.Imaging.BitmapMetadata(bitmapMetadataContainerFormat))).Title = title;

					bitmapMetadata = bitmapMetadataLocal;
				}
			}
		}
	}
}

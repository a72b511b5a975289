/*
 * Renders document pages into WPF image sources and writes them to image files. PageImageSource
 * wraps each document in a RenderedPageSource, which draws a page into a DrawingVisual, crops and
 * rescales it to the size the settings ask for, and then returns either a vector DrawingImage or a
 * bitmap made by Convert. Convert picks the target pixel format by using the settings' GetQuality
 * value as an index into _formatMapping; for the 1, 2 and 4 bit formats it can dither a Gray8 copy
 * before packing it. ImageFileWriter chooses an encoder by GetFirstIndex, attaches optional
 * metadata to the first frame and adds further pages as frames when the codec allows it.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

sealed class PageImageSource : ImageSourceBase2
{
	/// <summary>
	/// Upper bound on total pixels passed to the size helpers; 268435456 is 2^28, for example 16384
	/// x 16384.
	/// </summary>
	const int MaxPixelCount = 268435456;
	/// <summary>
	/// Largest width or height allowed for the intermediate bitmap in RenderWithScaleTransform.
	/// </summary>
	const int MaxPixelDimension = 32768;

	/// <summary>
	/// Positions of BlackWhite, Gray2 and Gray4 in _formatMapping; they must stay in step with that
	/// array's order, since they choose the dithering path in Convert and the TIFF compression rule
	/// in ImageFileWriter.
	/// </summary>
	const int BlackWhiteFormatIndex = 7;
	const int Gray2FormatIndex = 10;
	const int Gray4FormatIndex = 12;

	/// <summary>
	/// Settings shared by every RenderedPageSource and ImageFileWriter this instance creates; the
	/// constructor rejects null.
	/// </summary>
	readonly IIndexRange _proxySettings;

	public PageImageSource(IIndexRange ps, object source)
		: base(source)
	{
		_proxySettings = ps ?? throw new ArgumentNullException(ResourceStrings.ResolveString(1898152843));
	}

	/// <summary>
	/// Maps the settings' GetQuality value to a target pixel format. Default and Pbgra32 keep the
	/// rendered output as it is, and any other entry forces a conversion. A value outside 0..21
	/// throws IndexOutOfRangeException wherever the array is read.
	/// </summary>
	static readonly PixelFormat[] _formatMapping
		= new[]
		  {
			  PixelFormats.Default,
			  PixelFormats.Bgr101010,
			  PixelFormats.Bgr24,
			  PixelFormats.Bgr32,
			  PixelFormats.Bgr555,
			  PixelFormats.Bgr565,
			  PixelFormats.Bgra32,
			  PixelFormats.BlackWhite,
			  PixelFormats.Cmyk32,
			  PixelFormats.Gray16,
			  PixelFormats.Gray2,
			  PixelFormats.Gray32Float,
			  PixelFormats.Gray4,
			  PixelFormats.Gray8,
			  PixelFormats.Pbgra32,
			  PixelFormats.Prgba128Float,
			  PixelFormats.Prgba64,
			  PixelFormats.Rgb128Float,
			  PixelFormats.Rgb24,
			  PixelFormats.Rgb48,
			  PixelFormats.Rgba128Float,
			  PixelFormats.Rgba64
		  };

	/// <summary>
	/// Builds a fresh wrapper and returns page 0 only, as a vector or bitmap image depending on the
	/// mapped pixel format.
	/// </summary>
	public ImageSource CreateImageSource(IDocumentModel document)
	{
		var rp = new RenderedPageSource(document, _proxySettings, Source);

		return rp.GetImageSource(0);
	}

	protected override IDocumentModel WrapPage(IDocumentModel document)
	{
		return new RenderedPageSource(document, _proxySettings, Source);
	}

	/// <summary>
	/// The format argument is not used; the encoder is picked later from the settings'
	/// GetFirstIndex.
	/// </summary>
	protected override ImageSourceBase2.ImageWriterBase CreateWriter(string format, Stream stream)
	{
		return new ImageFileWriter(_proxySettings, stream);
	}

	/// <summary>
	/// Rasterizes the visual at the pixel size and DPI that ComputePixelSize derives from the
	/// settings, within MaxPixelCount, then converts the result to the mapped pixel format.
	/// </summary>
	static BitmapSource Convert(DrawingVisual visual, System.Windows.Size size, double scale, IImageSettings ps)
	{
		LayoutHelpers.ComputePixelSize(
			(DoubleSize)size,
			ps.GetMarginLeft(),
			ps.GetMarginTop(),
			LayoutHelpers.GetDpiX(ps),
			LayoutHelpers.GetDpiY(ps),
			96d,
			MaxPixelCount,
			out int pixelWidth,
			out int pixelHeight,
			out double dpiX,
			out double dpiY);

		// When the page was shrunk below half size, or the effective DPI is under half of 96 (for
		// example 40 dpi gives 0.42), the visual's content is first replaced by a bitmap drawn
		// with a chosen BitmapScalingMode. A scale of 0 or below never passes the first test.
		if ((scale > 0 && scale < 0.5) || Math.Min(dpiX, dpiY) / 96 < 0.5)
			RenderWithScaleTransform(
				visual,
				size,
				scale: scale,
				scalingMode: BitmapScalingMode.Unspecified);

		// RenderTargetBitmap renders in Pbgra32, which is why Default and Pbgra32 need no later
		// conversion.
		var renderBitmap = new RenderTargetBitmap(
			pixelWidth,
			pixelHeight,
			dpiX,
			dpiY,
			PixelFormats.Default);

		renderBitmap.Render(visual);

		var result = BitmapSourceExtensions.ToBitmapSource(renderBitmap);
		int formatIndex = ps.GetQuality();
		var pixelFormat = _formatMapping[formatIndex];

		if (pixelFormat != PixelFormats.Default && pixelFormat != PixelFormats.Pbgra32)
		{
			// Dithering applies only to BlackWhite, Gray2 and Gray4. Every other format, and these
			// three when dithering is disabled, falls through to the plain FormatConvertedBitmap
			// below.
			if (!LayoutHelpers.IsDitheringDisabled(ps))
			{
				int bitsPerPixel;
				PixelConverter2 jitter;

				switch (formatIndex)
				{
					case BlackWhiteFormatIndex:
						bitsPerPixel = 1;
						jitter = PixelConverter2.BlackWhite;
						break;
					case Gray2FormatIndex:
						bitsPerPixel = 2;
						jitter = PixelConverter2.Gray2;
						break;
					case Gray4FormatIndex:
						bitsPerPixel = 4;
						jitter = PixelConverter2.Gray4;
						break;
					default:
						bitsPerPixel = 0;
						jitter = null;
						break;
				}

				if (bitsPerPixel > 0)
				{
					// Dithering works on one byte per pixel, so the image is first reduced to
					// Gray8; this is why the stride given to CopyPixels is simply the width.
					result = new FormatConvertedBitmap(
						result,
						PixelFormats.Gray8,
						destinationPalette: null,
						alphaThreshold: 0);

					int width = result.PixelWidth;
					int height = result.PixelHeight;

					var buffers = ArrayPool<byte>.Shared;
					// Rent may return a larger array; only the first width*height bytes are used,
					// and finally returns the buffer to the pool even if creation throws.
					byte[] buffer = buffers.Rent(width * height);

					try
					{
						result.CopyPixels(buffer, width, 0);
						// After Apply, the buffer is read as packed data with bitsPerPixel per
						// pixel; for example, a width of 100 at 1 bit uses the stride
						// ComputeStride(1, 100).
						jitter.Apply(buffer, 0, width, height);

						result = BitmapSource.Create(
							width,
							height,
							result.DpiX,
							result.DpiY,
							pixelFormat,
							palette: null,
							buffer,
							PixelFormatExtensions.ComputeStride(bitsPerPixel, width));
					}
					finally
					{
						buffers.Return(buffer);
					}
					return result;
				}
			}

			result = new FormatConvertedBitmap(
				result,
				pixelFormat,
				destinationPalette: null,
				alphaThreshold: 0);
		}

		return result;
	}

	/// <summary>
	/// Replaces the visual's content with a bitmap of itself. The content is clipped to the page
	/// rectangle if its bounds differ, drawn enlarged by 1/scale, and rasterized capped by the
	/// pixel limits. The bitmap is then drawn back into the original rectangle, so the visual keeps
	/// its size but now holds pixels. For example, at scale 0.25 a 200 DIP wide page is rasterized
	/// about 800 pixels wide.
	/// </summary>
	static void RenderWithScaleTransform(
		DrawingVisual visual,
		System.Windows.Size size,
		double scale,
		BitmapScalingMode scalingMode)
	{
		var rect = new Rect(size);

		if (visual.ContentBounds != rect)
		{
			var oldDrawing = visual.Drawing;
			using (var dc = visual.RenderOpen())
			{
				dc.PushClip(new RectangleGeometry(rect));
				// The transparent rectangle makes the content bounds span the whole page rectangle
				// even where nothing is drawn.
				dc.DrawRectangle(Brushes.Transparent, default, rect);
				DrawingFlattener.DrawFlattened(dc, oldDrawing, true);
				dc.Pop();
			}
			rect = visual.ContentBounds;
		}

		var drawing = visual.Drawing;
		using (var dc = visual.RenderOpen())
		{
			// Undoes the shrink: with scale 0.25 the content is drawn four times larger, so the
			// bitmap gets more pixels than the final display size.
			var m = (double)1 / scale;
			dc.PushTransform(new ScaleTransform(m, m));
			DrawingFlattener.DrawFlattened(dc, drawing, true);
		}

		var contentSize = visual.ContentBounds.Size;
		int width = (int)(contentSize.Width + 0.5);
		int height = (int)(contentSize.Height + 0.5);

		// If the enlarged content exceeds MaxPixelCount, or MaxPixelDimension on either side, both
		// sides shrink by the ratio the helper returns.
		if (LayoutHelpers.ExceedsPixelLimit(MaxPixelCount, MaxPixelDimension, MaxPixelDimension, width, height, out double scaleRatio))
		{
			width = (int)Math.Floor(width * scaleRatio);
			height = (int)Math.Floor(height * scaleRatio);
		}

		// The DPI makes the bitmap cover exactly contentSize in DIPs; for example, 800 pixels over
		// 800.4 DIPs gives about 95.95 dpi.
		var renderBitmap = new RenderTargetBitmap(
			width,
			height,
			width * 96.0 / contentSize.Width,
			height * 96.0 / contentSize.Height,
			PixelFormats.Default);

		renderBitmap.Render(visual);

		var bitmap = BitmapSourceExtensions.ToBitmapSource(renderBitmap);

		// Linear is used for scale factors above 0.5 and HighQuality otherwise; Convert always
		// passes Unspecified.
		if (scalingMode == BitmapScalingMode.Unspecified)
			scalingMode = scale > 0.5 ? BitmapScalingMode.Linear : BitmapScalingMode.HighQuality;

		drawing = new DrawingGroup();
		RenderOptions.SetBitmapScalingMode(drawing, scalingMode);

		using (var dc = drawing.Open())
		{
			dc.DrawRectangle(Brushes.Transparent, default, rect);
			dc.DrawImage(bitmap, rect);
		}

		// RenderOpen discards the previous content, leaving only the scaled bitmap.
		using (var dc = visual.RenderOpen())
		{
			DrawingFlattener.DrawFlattened(dc, drawing, true);
		}
	}

	/// <summary>
	/// Wraps a document, forwards every IDocumentModel member to it, and adds page rendering with
	/// the shared image settings.
	/// </summary>
	sealed class RenderedPageSource : IDocumentModel
	{
		readonly IDocumentModel _proxy;
		readonly IImageSettings _proxySettings;
		readonly object _source;

		internal RenderedPageSource(IDocumentModel proxy, IImageSettings ps, object source)
		{
			_proxy = proxy;
			_proxySettings = ps;
			_source = source;
		}

		public int PageCount => _proxy.PageCount;

		/// <summary>
		/// Formats that match the rendered output return the vector drawing clipped to the page
		/// size; all other formats are rasterized through Convert.
		/// </summary>
		public ImageSource GetImageSource(int pageIndex)
		{
			var visual = GetDrawingVisual(pageIndex, out var size, out var scale);

			var pixelFormat = _formatMapping[_proxySettings.GetQuality()];

			if (pixelFormat == PixelFormats.Default || pixelFormat == PixelFormats.Pbgra32)
			{
				var rect = new Rect(size);

				// Clipping happens only when the content spills past or falls short of the page
				// rectangle; the transparent fill keeps the DrawingImage at full page size.
				if (visual.ContentBounds != rect)
				{
					var oldDrawing = visual.Drawing;
					using (var dc = visual.RenderOpen())
					{
						dc.PushClip(new RectangleGeometry(rect));
						dc.DrawRectangle(Brushes.Transparent, default, rect);
						DrawingFlattener.DrawFlattened(dc, oldDrawing, true);
						dc.Pop();
					}
				}

				return new DrawingImage(visual.Drawing);
			}
			return Convert(visual, size, scale, _proxySettings);
		}

		public BitmapSource GetBitmapSource(int pageIndex)
		{
			return Convert(GetDrawingVisual(pageIndex, out var size, out var scale), size, scale, _proxySettings);
		}

		/// <summary>
		/// Renders one page, crops it when requested, and rescales it to the size the settings ask
		/// for, reporting the applied scale for Convert.
		/// </summary>
		DrawingVisual GetDrawingVisual(int pageIndex, out System.Windows.Size size, out double scale)
		{
			DoubleSize page = _proxy.GetPage(pageIndex);

			DrawingVisual result;
			// Only for a surface that already has a maximum width: the width and DPI scale are set
			// for the duration of RenderPage, then reset to 0 and default.
			if (_source is DrawingSurfaceBase surface && surface.GetMaximumWidth().HasValue)
			{
				surface.SetMaximumWidth(LayoutHelpers.ComputeMaximumWidth(
					page,
					_proxySettings.GetMarginLeft(),
					_proxySettings.GetMarginTop(),
					LayoutHelpers.GetDpiX(_proxySettings),
					LayoutHelpers.GetDpiY(_proxySettings),
					MaxPixelCount,
					out double dpiX,
					out double dpiY));

				// The double cast requires the surface to also be a BrushFactory2; otherwise it
				// throws InvalidCastException.
				var brushes = (BrushFactory2)(object)surface;
				brushes.SetDpiScale(GetDpiScale(dpiX, dpiY, Matrix.Identity));

				result = ImageSourceBase2.RenderPage(_proxy, pageIndex, _source);

				surface.SetMaximumWidth(0d);
				brushes.SetDpiScale(default(DpiScale));
			}
			else
			{
				result = ImageSourceBase2.RenderPage(_proxy, pageIndex, _source);
			}

			// The full page rectangle in DIPs is the area kept unless IsGrayscale asks for the
			// crop box.
			var bounds = new Rect(0, 0, ImageSourceBase2.ToDips(page.GetWidth()), ImageSourceBase2.ToDips(page.GetHeight()));

			var linearTransform = bounds;
			if (_proxySettings.IsGrayscale())
			{
				linearTransform = ImageSourceBase2.GetCropBox(_proxy, pageIndex, _source);
				// An empty crop box falls back to bounds inferred from the rendered drawing.
				if (linearTransform.IsEmpty)
					linearTransform = InferContentBounds(result.Drawing);
			}

			size = (System.Windows.Size)LayoutHelpers.ComputeSize(
				(DoubleSize)linearTransform.Size,
				_proxySettings.GetMarginLeft(),
				_proxySettings.GetMarginTop(),
				LayoutHelpers.GetDpiX(_proxySettings),
				LayoutHelpers.GetDpiY(_proxySettings),
				96d,
				MaxPixelCount);

			// The page is redrawn only when its size or origin changes. For example, a 400 x 300
			// area at (10, 20) mapped to 800 x 600 is shifted by (-10, -20) and then scaled by 2
			// on both axes, so scale is 2.
			bool needsRescale = size != linearTransform.Size || linearTransform.X != 0 || linearTransform.Y != 0;
			if (needsRescale)
			{
				var oldDrawing = result.Drawing;
				// The context is disposed at the end of this block, which commits the redrawn
				// content before the checks below.
				using var dc = result.RenderOpen();

				double xScale = size.Width / linearTransform.Width;
				double yScale = size.Height / linearTransform.Height;

				// Convert compares this smaller axis factor against 0.5.
				scale = Math.Min(xScale, yScale);

				dc.PushTransform(new ScaleTransform(xScale, yScale));
				dc.PushTransform(new TranslateTransform(-linearTransform.X, -linearTransform.Y));
				DrawingFlattener.DrawFlattened(dc, oldDrawing, true);
			}
			else
			{
				scale = 1;
			}

			// With IsProgressive set, a page with nothing visible throws
			// InvalidOperationException.
			if (_proxySettings.IsProgressive() && !HasContent(result.Drawing.Children))
				throw new InvalidOperationException();

			return result;
		}

		/// <summary>
		/// Converts the effective DPI into a DpiScale by measuring the transformed unit vectors,
		/// after clearing offsets so only the linear part counts; for example, 192 x 192 dpi with
		/// an identity matrix gives DpiScale(2, 2).
		/// </summary>
		static DpiScale GetDpiScale(double xScale, double yScale, Matrix matrix)
		{
			matrix.OffsetX = 0;
			matrix.OffsetY = 0;

			if (xScale == 96 && yScale == 96 && matrix.IsIdentity)
				return new DpiScale(1, 1);

			matrix.Append(new Matrix(xScale / 96, 0, 0, yScale / 96, 0, 0));

			return new DpiScale(
				matrix.Transform(new Vector(1, 0)).Length,
				matrix.Transform(new Vector(0, 1)).Length);
		}

		static bool HasContent(IEnumerable<Drawing> drawings)
		{
			if (drawings == null)
				return false;

			return drawings.Any(HasContent);
		}

		/// <summary>
		/// Groups recurse. A shape counts if its fill is visible, or its stroke is visible with
		/// nonzero thickness. Text counts only with a visible foreground and at least one
		/// non-whitespace character. Any other drawing type counts as content.
		/// </summary>
		static bool HasContent(Drawing d)
		{
			switch (d)
			{
				case DrawingGroup a:
					return HasContent(a.Children);
				case GeometryDrawing drawing:
					if (!HasBrushContent(drawing.Brush))
						return HasBrushContent(drawing.Pen?.Brush) && drawing.Pen.Thickness != 0;
					return true;
				case GlyphRunDrawing r:
					if (HasBrushContent(r.ForegroundBrush))
						return r.GlyphRun.Characters.Any(a => !char.IsWhiteSpace(a));
					return false;
				default:
					return true;
			}
		}

		/// <summary>
		/// Null brushes and fully transparent solid colors count as invisible; any other brush
		/// counts as visible.
		/// </summary>
		static bool HasBrushContent(Brush a) => a is not null
			&& a is not SolidColorBrush { Color.A: 0 };

		/// <summary>
		/// Recognizes an untransformed group holding a single transformed group of two children
		/// whose first child is a rectangle shape. In that case it returns the second child's
		/// bounds mapped through that transform, leaving the rectangle out; any other layout uses
		/// the whole group's bounds.
		/// </summary>
		static Rect InferContentBounds(DrawingGroup g)
		{
			if (g.Transform is null && g.Children.Count == 1
				&& g.Children[0] is DrawingGroup { Transform: not null, Children.Count: 2 } a
				&& a.Children[0] is GeometryDrawing { Geometry: RectangleGeometry })
			{
				var result = a.Transform.TransformBounds(a.Children[1].Bounds);
				return result;
			}
			return g.Bounds;
		}

		DocumentInfo IDocumentModel.GetDocumentInfo() => _proxy.GetDocumentInfo();

		MetadataBase IDocumentModel.GetSettings() => _proxy.GetSettings();

		int IDocumentModel.GetRevision() => _proxy.GetRevision();

		/// <summary>
		/// Clone returns the wrapped document's clone, not a new wrapper.
		/// </summary>
		IDocumentModel IDocumentModel.Clone() => _proxy.Clone();

		DoubleSize IDocumentModel.GetPage(int pageIndex) => _proxy.GetPage(pageIndex);

		EdgeThickness IDocumentModel.GetPageObject(int pageIndex, object key) => _proxy.GetPageObject(pageIndex, key);

		void IDocumentModel.SetPageProperty(int pageIndex, object key, object value) => _proxy.SetPageProperty(pageIndex, key, value);

		ImageMetadataBase IDocumentModel.ApplyPageStyle(int pageIndex, ImageMetadataBase style) => _proxy.ApplyPageStyle(pageIndex, style);

		object IDocumentModel.GetService(Type serviceType) => _proxy.GetService(serviceType);
	}

	/// <summary>
	/// Encodes pages to the stream. ApplyMetadata must run before Save for metadata to be written,
	/// and that metadata goes on the first frame only.
	/// </summary>
	sealed class ImageFileWriter : ImageSourceBase2.ImageWriterBase
	{
		readonly IIndexRange _ps;
		readonly Stream _stream;

		BitmapMetadata _metadata;

		internal ImageFileWriter(IIndexRange ps, Stream stream)
		{
			_ps = ps;
			_stream = stream;
		}

		/// <summary>
		/// The index order must match _metadataQueryFormats. For TIFF, a GetLastIndex of 0 becomes
		/// Zip compression unless the format is BlackWhite; any other value is cast straight to
		/// TiffCompressOption.
		/// </summary>
		static readonly Func<IIndexRange, BitmapEncoder>[] _encoderActivators = new Func<IIndexRange, BitmapEncoder>[]
		{
			a => new BmpBitmapEncoder(),
			a => new GifBitmapEncoder(),
			a => new JpegBitmapEncoder(),
			a => new PngBitmapEncoder(),
			a => new TiffBitmapEncoder { Compression = a.GetLastIndex() == 0 && a.GetQuality() != BlackWhiteFormatIndex ? TiffCompressOption.Zip : (TiffCompressOption)a.GetLastIndex() },
			a => new WmpBitmapEncoder()
		};

		/// <summary>
		/// Only slots 2 (JPEG) and 4 (TIFF) have a metadata query format; the other encoders get no
		/// metadata.
		/// </summary>
		static readonly string[] _metadataQueryFormats = new[]
		{
			null,
			null,
			ResourceStrings.ResolveString(1898423628),
			null,
			ResourceStrings.ResolveString(1898403137),
			null
		};

		public override void ApplyMetadata(MetadataBase source)
		{
			string queryFormat = _metadataQueryFormats[_ps.GetFirstIndex()];

			if (queryFormat is not null)
			{
				// Any failure while building the metadata is swallowed and leaves _metadata
				// unchanged.
				try
				{
					BitmapMetadata metadata = null;

					// The metadata object is created by the first non-empty value, so a source
					// with none of the three values sets _metadata to null. Keywords are split on
					// ListSeparators with empty entries dropped.
					if (source.GetValue(ResourceStrings.ResolveString(1898154124), Array.Empty<string>()) is { Length: > 0 } keywords)
					{
						(metadata = new BitmapMetadata(queryFormat)).Keywords
							= new ReadOnlyCollection<string>(keywords.Split(TextSeparators.ListSeparators, StringSplitOptions.RemoveEmptyEntries));
					}
					if (source.GetValue(ResourceStrings.ResolveString(1898154250), Array.Empty<string>()) is { Length: > 0 } subject)
						(metadata ??= new(queryFormat)).Subject = subject;

					if (source.GetValue(ResourceStrings.ResolveString(1898154296), Array.Empty<string>()) is { Length: > 0 } title)
						(metadata ??= new(queryFormat)).Title = title;

					_metadata = metadata;
				}
				catch
				{
				}
			}
		}

		public override void Save(IDocumentModel document)
		{
			int encoderIndex = _ps.GetFirstIndex();
			// Rejects an encoder index outside the six activators.
			if (encoderIndex < 0 || encoderIndex >= _encoderActivators.Length)
				throw new InvalidOperationException();

			BitmapEncoder encoder = _encoderActivators[encoderIndex](_ps);

			// The document must be a RenderedPageSource; any other type throws
			// InvalidCastException.
			var rp = (RenderedPageSource)document;
			encoder.Frames.Add(BitmapFrame.Create(rp.GetBitmapSource(0), null, _metadata, null));
			// Codecs without multi-frame support, such as BMP or JPEG, store page 0 only; later
			// frames carry no metadata.
			if (rp.PageCount > 1 && encoder.CodecInfo.SupportsMultipleFrames)
			{
				for (int i = 1, n = rp.PageCount; i < n; i += 1)
					encoder.Frames.Add(BitmapFrame.Create(rp.GetBitmapSource(i)));
			}

			encoder.Save(_stream);
		}
	}
}

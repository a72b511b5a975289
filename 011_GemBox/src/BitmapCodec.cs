/*
 * Adapts WPF imaging to the codec interface: it decodes streams with BitmapDecoder, edits a page's
 * ImageFrame by drawing into a RenderTargetBitmap, and encodes raw pixel buffers through a WPF
 * BitmapEncoder. Every page edit goes through TryApply, which takes the page's frame, runs a
 * FrameOperation that builds a new BitmapSource, and stores the result only on success. The
 * drawing-based edits share TryRender, which renders a DrawingVisual at 96 dpi in Pbgra32 and then
 * converts back to the frame's own pixel format. FrameEncoder adds one BitmapFrame per WritePixels
 * call and saves to its output stream only in Dispose. ColorContextStore turns ICC profile bytes
 * into ColorContext objects by writing them into an in-memory package, with one cache entry per
 * distinct byte content.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Numerics;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using WpfPixelFormat = System.Windows.Media.PixelFormat;

internal sealed partial class BitmapCodec : CodecBase {

	/// <summary>
	/// When false, IsSupported is true without the profile check; when true, support depends on
	/// PlatformInfo.ProfileSupport.bbzs().
	/// </summary>
	readonly Boolean _wpfIsAvailable;

	public BitmapCodec(Boolean wpfIsAvailable) {
		_wpfIsAvailable = wpfIsAvailable;
	}

	public override String FormatDescription => StringLookup.ogo(-1326081682);

	public override String FormatExtensions => StringLookup.ogo(-1326081644);

	public override Boolean IsSupported => !_wpfIsAvailable || PlatformInfo.ProfileSupport.bbzs();

	/// <summary>
	/// Returns false and leaves the frame unchanged when the page yields no ImageFrame or when the
	/// operation reports failure. Only a successful operation has its image written back through
	/// asww.
	/// </summary>
	static Boolean TryApply(Page page, FrameOperation operation) {

		if (!page.__n74ff77e85cb1a16544cd5a1c<ImageFrame>(out var frame))
			return false;

		frame.aswv();

		if (!operation(frame, out var image))
			return false;

		frame.asww(image);
		return true;
	}

	/// <summary>
	/// Takes the width and height from the page's own size, so the rendered bitmap keeps the
	/// existing frame dimensions.
	/// </summary>
	static Boolean TryRender(Page page, Boolean drawBackground, RenderCallback painter) {

		var width = page.__nf0b81f545f788e088178b64d().__n016a5e300493dbba09a53738();
		var height = page.__nf0b81f545f788e088178b64d().__ncfd00e9198a1a406478547a0();

		return TryRender(page, drawBackground, width, height, painter);
	}

	/// <summary>
	/// The painter draws on top of the optional background, which is the current frame image
	/// stretched to width x height. Rendering waits until the using block has closed the
	/// DrawingContext, because a DrawingVisual's content is committed only when its context is
	/// closed. If the painter returns false, no bitmap is produced and TryApply keeps the old
	/// frame.
	/// </summary>
	static Boolean TryRender(Page page, Boolean drawBackground, Int32 width, Int32 height, RenderCallback painter) {

		return TryApply(page, (ImageFrame frame, out BitmapSource image) => {

			var visual = new DrawingVisual();

			using (var context = visual.RenderOpen()) {

				var source = frame.aswv();

				if (drawBackground)
					DrawingHelper.bgkj(context, new ImageDrawing { Rect = (Rect) new DoubleRect(0.0, 0.0, width, height), ImageSource = source }, true);

				if (!painter(context, source)) {
					image = null;
					return false;
				}
			}

			var renderTarget = new RenderTargetBitmap(width, height, 96.0, 96.0, PixelFormats.Pbgra32);

			renderTarget.Render(visual);
			var rendered = BitmapConverter.bacx(renderTarget);

			// Rendering always yields Pbgra32, so other frame formats are converted back using the
			// frame's original palette and an alpha threshold of 50. For example, an Indexed8
			// frame is drawn in Pbgra32 and then requantized to its palette.
			image = frame.cgli.wmo != PixelFormats.Pbgra32 ? new FormatConvertedBitmap(rendered, frame.cgli.wmo, frame.aswv().Palette, 50.0) : rendered;
			return true;
		});
	}

	/// <summary>
	/// The first point starts the figure and each later point adds an unstroked straight segment.
	/// The figure is closed, so three points form a triangle. First() needs a non-empty list.
	/// </summary>
	static PathGeometry CreatePathGeometry(IList<Vector2> points) {

		var first = points.First();
		var start = new Point(first.X, first.Y);
		var segments = points.Skip(1).Select(static point => new LineSegment(new Point(point.X, point.Y), false)).ToArray();
		var figure = new PathFigure(start, segments, true);

		return new PathGeometry(new[] { figure });
	}

	/// <summary>
	/// Falls back to Magenta whenever ptv does not supply the four components.
	/// </summary>
	static Color ToColor(ArgbColor color) {

		if (!color.ptv(out var alpha, out var red, out var green, out var blue))
			return Colors.Magenta;

		return Color.FromArgb(alpha, red, green, blue);
	}

	static SolidColorBrush ToBrush(ArgbColor color) => new SolidColorBrush(ToColor(color));

	/// <summary>
	/// When aisa() is 0, GIF is refused. Any other format must have an entry in FormatGuids, and a
	/// non-default layout from tep() must also appear in that format's FormatLayouts map. Example:
	/// Bmp with Gray16 passes, while Jpeg with any non-default layout fails because FormatLayouts
	/// has no Jpeg entry. A nonzero aisa() skips these checks.
	/// </summary>
	public override Boolean __ne66da1c2da76cd9f1ceae37f(DecodeSource source, out DecodedImage? image) {

		if (source.aisa() == 0) {
			image = null;

			if (source.ter() == ImageFormat.Gif)
				return false;

			if (!FrameEncoder.FormatGuids.TryGetValue(source.ter(), out _) || source.tep() != default && (!FrameEncoder.FormatLayouts.TryGetValue(source.ter(), out var layouts) || !layouts.TryGetValue(source.tep(), out _))) {
				image = null;
				return false;
			}
		}

		image = DecodeStream(source.tet());
		return true;
	}

	/// <summary>
	/// Applies the same format and layout checks as decoding when aisa() is 0. Otherwise the layout
	/// from btik() must be listed in the Unknown map. bciy is reached only after the checks pass.
	/// </summary>
	public override Boolean TryConfigureEncoder(EncodeOptions options) {

		if (options.aisa() == 0) {
			if (!FrameEncoder.FormatGuids.TryGetValue(options.btii(), out _) || options.btik() != default && (!FrameEncoder.FormatLayouts.TryGetValue(options.btii(), out var layouts) || !layouts.TryGetValue(options.btik(), out _)))
				return false;

		} else if (!FrameEncoder.FormatLayouts[ImageFormat.Unknown].TryGetValue(options.btik(), out _))
			return false;

		bciy(options);
		return true;
	}

	public override Boolean TryCrop(CropArea area) {

		return TryApply(area.nll(), (ImageFrame frame, out BitmapSource image) => {

			// The crop rectangle is in pixels of the current frame, built from the four values
			// that area supplies.
			var region = new Int32Rect(area.nln(), area.nlp(), area.nlr(), area.nlt());
			image = new CroppedBitmap(frame.aswv(), region);
			return true;
		});
	}

	/// <summary>
	/// No background is drawn, so the output holds only the source image seen through the opacity
	/// mask. The mask starts as the full page rectangle, and each polygon is excluded from it in
	/// turn, so pixels inside any polygon become transparent. Example: a polygon covering the left
	/// half leaves that half transparent and keeps the right half. Only the alpha of the Blue brush
	/// matters to an opacity mask.
	/// </summary>
	public override Boolean TryClipPath(PathSet paths) {

		var size = paths.zir().__nf0b81f545f788e088178b64d();
		var width = size.__n016a5e300493dbba09a53738();
		var height = size.__ncfd00e9198a1a406478547a0();

		return TryRender(paths.zir(), false, (context, source) => {

			CombinedGeometry? mask = null;
			var bounds = new DoubleRect(0.0, 0.0, width, height);

			foreach (IList<Vector2> polygon in paths.zit()) {
				var figure = CreatePathGeometry(polygon);
				Geometry current = mask ?? (Geometry) new RectangleGeometry((Rect) bounds);
				mask = new CombinedGeometry(GeometryCombineMode.Exclude, current, figure);
			}

			var brush = new DrawingBrush(new GeometryDrawing(Brushes.Blue, null, mask));

			context.PushOpacityMask(brush);
			DrawingHelper.bgkj(context, new ImageDrawing { Rect = (Rect) bounds, ImageSource = source }, true);
			context.Pop();

			return true;
		});
	}

	/// <summary>
	/// Each item is drawn at its bfnh/bfni offset and at its own pixel size, on top of the page
	/// background. If any item lacks an ImageFrame, the painter returns false, so the whole call
	/// fails and the page keeps its old frame.
	/// </summary>
	public override Boolean TryDrawImages(ImageList images) {

		return TryRender(images.bfna(), true, (context, source) => {

			foreach (ImageList.ImageItem item in images.bfnc()) {

				if (!item.bfng.__n74ff77e85cb1a16544cd5a1c<ImageFrame>(out var frame))
					return false;

				DrawingHelper.bgkj(context, new ImageDrawing { Rect = (Rect) new DoubleRect(item.bfnh, item.bfni, frame.__n016a5e300493dbba09a53738(), frame.__ncfd00e9198a1a406478547a0()), ImageSource = frame.aswv() }, true);
			}

			return true;
		});
	}

	/// <summary>
	/// The painter adds nothing here, so the stretched background alone becomes the new frame at
	/// the requested size.
	/// </summary>
	public override Boolean TryRasterize(DrawOperation operation) => TryRender(operation.bbgc(), true, operation.bbgg(), operation.bbge(), static (context, source) => true);

	/// <summary>
	/// Starts from the current frame image and wraps it in whatever transform the orientation value
	/// calls for.
	/// </summary>
	public override Boolean TryTransform(OrientationSource source) {

		return TryApply(source.algu(), (ImageFrame frame, out BitmapSource image) => {

			image = frame.aswv();
			ApplyOrientation(ref image, source.algw());
			return true;
		});
	}

	/// <summary>
	/// PreservePixelFormat keeps the stream's native pixel layout. BitmapCacheOption.None serves
	/// pixel requests from the stream itself, so the stream is passed on with the frames and must
	/// stay readable while they are in use.
	/// </summary>
	public override DecodedImage DecodeStream(Stream stream) {

		AppHost.HostServices.atcn(true, true);

		var decoder = BitmapDecoder.Create(stream, BitmapCreateOptions.PreservePixelFormat | BitmapCreateOptions.IgnoreImageCache, BitmapCacheOption.None);
		var format = bcj.wvk(decoder);
		var frames = decoder.Frames;

		return new bcj(stream, format, frames);
	}

	/// <summary>
	/// Builds a decoded image from frames that already exist, with Stream.Null and
	/// ImageFormat.Unknown because no source stream exists.
	/// </summary>
	internal static DecodedImage CreateFromFrames(IList<BitmapFrame> images) => new bcj(Stream.Null, ImageFormat.Unknown, images);

	/// <summary>
	/// When a rotation and a flip are both present, the TransformGroup applies its children in
	/// order, so the image is mirrored first and then rotated. Example: angle 90 with flipX mirrors
	/// horizontally and then turns 90 degrees. If there is neither a rotation nor a flip, image
	/// keeps its original reference.
	/// </summary>
	internal static void ApplyOrientation(ref BitmapSource image, RotateFlipType orientation) {

		(var angle, var flipX, var flipY) = OrientationParser.ajta(orientation);
		Transform? transform;

		if (angle is not 0 && (flipX || flipY)) {
			var group = new TransformGroup();
			group.Children.Add(new ScaleTransform(flipX ? -1 : 1, flipY ? -1 : 1));
			group.Children.Add(new RotateTransform(angle));
			transform = group;
		}

		else if (angle is not 0)
			transform = new RotateTransform(angle);

		else if (flipX || flipY)
			transform = new ScaleTransform(flipX ? -1 : 1, flipY ? -1 : 1);

		else
			transform = null;

		if (transform != null)
			image = new TransformedBitmap(image, transform);
	}

	public override Boolean IsFormatSupported(ImageFormat format) => FrameEncoder.FormatGuids.ContainsKey(format);

	public override IImageEncoder CreateEncoder(EncodeOptions options) => new FrameEncoder(options);

	/// <summary>
	/// Only the first frame is used. When bcix decides to resize, the drawing is sized in
	/// device-independent units as pixels * 96 / dpi. With newWidth 300 at 192 dpi that gives 150
	/// units, which the 192-dpi render target turns back into 300 pixels. The transparent rectangle
	/// anchors the drawing bounds at the origin. A scale above 0.5 uses Linear sampling, and
	/// stronger reduction uses Fant. The encoder type follows the decoder type, with PNG for any
	/// other decoder, and both streams are rewound before the output is returned.
	/// </summary>
	public override Stream __neefe1418bb961c8b079886f5(Stream stream, Double maxWidth, Double maxHeight, Double dpi) {

		AppHost.HostServices.atcn(true, true);

		var decoder = BitmapDecoder.Create(stream, BitmapCreateOptions.PreservePixelFormat | BitmapCreateOptions.IgnoreImageCache, BitmapCacheOption.None);
		var frame = decoder.Frames[0];
		BitmapFrame result;

		if (bcix(frame.PixelWidth, frame.PixelHeight, maxWidth, maxHeight, dpi, out var newWidth, out var newHeight, out var scale)) {

			var drawing = new DrawingGroup();
			RenderOptions.SetBitmapScalingMode(drawing, scale > 0.5 ? BitmapScalingMode.Linear : BitmapScalingMode.Fant);

			using (var context = drawing.Open()) {
				var bounds = new Rect(0.0, 0.0, newWidth * 96 / dpi, newHeight * 96 / dpi);
				context.DrawRectangle(Brushes.Transparent, null, bounds);
				context.DrawImage(frame, bounds);
			}

			var visual = new DrawingVisual();

			using (var context = visual.RenderOpen())
				DrawingHelper.bgkj(context, drawing, true);

			var renderTarget = new RenderTargetBitmap(newWidth, newHeight, dpi, dpi, PixelFormats.Default);
			renderTarget.Render(visual);

			result = BitmapFrame.Create(BitmapConverter.bacx(renderTarget), null, null, frame.ColorContexts);

		} else
			result = frame.Thumbnail is null && frame.Metadata is null ? frame : BitmapFrame.Create(frame, null, null, frame.ColorContexts);

		BitmapEncoder encoder = decoder switch {
			BmpBitmapDecoder => new BmpBitmapEncoder(),
			GifBitmapDecoder => new GifBitmapEncoder(),
			JpegBitmapDecoder => new JpegBitmapEncoder { QualityLevel = 74 },
			PngBitmapDecoder => new PngBitmapEncoder(),
			TiffBitmapDecoder => new TiffBitmapEncoder(),
			WmpBitmapDecoder => new WmpBitmapEncoder(),
			_ => new PngBitmapEncoder(),
		};

		encoder.Frames.Add(result);

		var output = new MemoryStream();
		encoder.Save(output);

		stream.Position = 0;
		output.Position = 0;

		return output;
	}

	/// <summary>
	/// The constructor picks the WPF encoder through FormatGuids, so options.btii() must name one
	/// of the six listed formats or the indexer throws. WMP is set to lossless. For TIFF, a
	/// compression value of 0 selects Zip unless the layout is BlackWhite; any other value is cast
	/// directly to TiffCompressOption.
	/// </summary>
	internal sealed class FrameEncoder : PixelWriterBase2<WpfPixelFormat> {

		internal static readonly Dictionary<ImageFormat, Guid> FormatGuids = new() {
			[ImageFormat.Bmp] = new Guid(StringLookup.ogo(-1326095438)),
			[ImageFormat.Gif] = new Guid(StringLookup.ogo(-1326095399)),
			[ImageFormat.Jpeg] = new Guid(StringLookup.ogo(-1326095821)),
			[ImageFormat.Png] = new Guid(StringLookup.ogo(-1326095802)),
			[ImageFormat.Tiff] = new Guid(StringLookup.ogo(-1326095763)),
			[ImageFormat.Wmp] = new Guid(StringLookup.ogo(-1326095696)),
		};

		/// <summary>
		/// For each format, maps a source PixelFormat4 to the WPF format that is written, in some
		/// cases with a PixelConverters converter. Unknown holds the direct one-to-one pairs, and
		/// Bmp and Wmp list substitutions such as Rgb48 to Rgb24. Formats without an entry have no
		/// layout map.
		/// </summary>
		internal static readonly Dictionary<ImageFormat, LayoutMap<PixelFormat4, WpfPixelFormat>> FormatLayouts;

		/// <summary>
		/// Set to null once Dispose has saved. After that, GetEncoder throws
		/// ObjectDisposedException.
		/// </summary>
		BitmapEncoder? _encoder;
		ColorContextStore? _colorContextBuilder;

		internal FrameEncoder(EncodeOptions options) : base(options) {

			AppHost.HostServices.atcn(true, true);

			_encoder = BitmapEncoder.Create(FormatGuids[options.btii()]);

			if (options.btii() == ImageFormat.Wmp) {
				((WmpBitmapEncoder) _encoder).Lossless = true;
				return;
			}

			if (options.btii() == ImageFormat.Tiff)
				((TiffBitmapEncoder) _encoder).Compression = options.btim() == 0 && options.btik() != PixelFormat4.BlackWhite ? TiffCompressOption.Zip : (TiffCompressOption) options.btim();
		}

		static FrameEncoder() {

			var bmp = new LayoutMap<PixelFormat4, WpfPixelFormat>();
			bmp.blfa(PixelFormat4.Gray16, PixelFormats.Gray8, PixelConverters.byxv);
			bmp.blfa(PixelFormat4.Pbgra32, PixelFormats.Bgra32, PixelConverters.byyq);
			bmp.blfa(PixelFormat4.Rgb48, PixelFormats.Rgb24, PixelConverters.byyr);
			bmp.blfa(PixelFormat4.Rgba64, PixelFormats.Bgra32, PixelConverters.byzx(PixelConverters.byyu, PixelConverters.byzc));
			bmp.blfa(PixelFormat4.Prgba64, PixelFormats.Bgra32, PixelConverters.byzx(PixelConverters.byyz, PixelConverters.byyu, PixelConverters.byzc));

			var wmp = new LayoutMap<PixelFormat4, WpfPixelFormat>();
			wmp.blfa(PixelFormat4.Indexed1, PixelFormats.Bgra32, PixelConverters.byya);
			wmp.blfa(PixelFormat4.Indexed2, PixelFormats.Bgra32, PixelConverters.byyd);
			wmp.blfa(PixelFormat4.Indexed4, PixelFormats.Bgra32, PixelConverters.byyf);
			wmp.blfa(PixelFormat4.Indexed8, PixelFormats.Bgra32, PixelConverters.byyg);

			var unknown = new LayoutMap<PixelFormat4, WpfPixelFormat>();
			unknown.blfa(PixelFormat4.BlackWhite, PixelFormats.BlackWhite);
			unknown.blfa(PixelFormat4.Gray2, PixelFormats.Gray2);
			unknown.blfa(PixelFormat4.Gray4, PixelFormats.Gray4);
			unknown.blfa(PixelFormat4.Gray8, PixelFormats.Gray8);
			unknown.blfa(PixelFormat4.Gray16, PixelFormats.Gray16);
			unknown.blfa(PixelFormat4.Indexed1, PixelFormats.Indexed1);
			unknown.blfa(PixelFormat4.Indexed2, PixelFormats.Indexed2);
			unknown.blfa(PixelFormat4.Indexed4, PixelFormats.Indexed4);
			unknown.blfa(PixelFormat4.Indexed8, PixelFormats.Indexed8);
			unknown.blfa(PixelFormat4.Rgb24, PixelFormats.Rgb24);
			unknown.blfa(PixelFormat4.Bgra32, PixelFormats.Bgra32);
			unknown.blfa(PixelFormat4.Pbgra32, PixelFormats.Pbgra32);
			unknown.blfa(PixelFormat4.Rgb48, PixelFormats.Rgb48);
			unknown.blfa(PixelFormat4.Rgba64, PixelFormats.Rgba64);
			unknown.blfa(PixelFormat4.Prgba64, PixelFormats.Prgba64);
			unknown.blfa(PixelFormat4.Cmyk32, PixelFormats.Cmyk32);

			FormatLayouts = new() {
				[ImageFormat.Bmp] = bmp,
				[ImageFormat.Wmp] = wmp,
				[ImageFormat.Unknown] = unknown,
			};
		}

		BitmapEncoder GetEncoder() => _encoder ?? throw new ObjectDisposedException(StringLookup.ogo(-1326095934));

		protected override IDictionary<ImageFormat, LayoutMap<PixelFormat4, WpfPixelFormat>> SupportedFormats => FormatLayouts;

		protected override Int32 GetBitsPerPixel(WpfPixelFormat format) => format.BitsPerPixel;

		/// <summary>
		/// The stride comes from araq on the source bits per pixel and the width, and the buffer
		/// size is stride * height. A NaN dpi falls back to 96. The pixel array stays pinned only
		/// while BitmapSource.Create runs. isFirstFrame is read before the Add, so only the first
		/// frame receives the control metadata.
		/// </summary>
		protected override void WritePixels(Dimensions dimensions, ArraySegment<Byte> pixels, WpfPixelFormat sourceFormat, WpfPixelFormat targetFormat, PixelFormat4 format) {

			BitmapSource image;
			var pixelWidth = dimensions.__n016a5e300493dbba09a53738();
			var pixelHeight = dimensions.__ncfd00e9198a1a406478547a0();
			var stride = StrideMath.araq(sourceFormat.BitsPerPixel, pixelWidth);
			var pixelArraySize = stride * pixelHeight;
			var dpiX = dimensions.__n87e0b04013bd37f86c984ca8();
			var dpiY = dimensions.__nb1b2119184ba0c9e3240f201();

			using (PinnedBuffer.utl(pixels.Array, pixels.Offset, out var pointer))
				image = BitmapSource.Create(pixelWidth, pixelHeight, Double.IsNaN(dpiX) ? 96.0 : dpiX, Double.IsNaN(dpiY) ? 96.0 : dpiY, sourceFormat, ToPalette(dimensions.__n357f26f726553b726b819588()), pointer, pixelArraySize, stride);

			if (targetFormat != sourceFormat)
				image = new FormatConvertedBitmap(image, targetFormat, null, 0.0);

			var isFirstFrame = GetEncoder().Frames.Count == 0;

			GetEncoder().Frames.Add(BitmapFrame.Create(image, null, DecodeMetadata(dimensions, isFirstFrame), EncodeColorProfiles(dimensions.__na4555c9685ac40272a64cdc5())));
		}

		/// <summary>
		/// Saving happens here exactly once. Nulling _encoder makes a second Dispose skip both the
		/// save and the color store cleanup.
		/// </summary>
		public override void Dispose() {

			if (_encoder is not null) {
				_encoder.Save(vet());
				_encoder = null;

				if (_colorContextBuilder is not null) {
					_colorContextBuilder.Dispose();
					_colorContextBuilder = null;
				}
			}

			base.Dispose();
		}

		/// <summary>
		/// Converts each palette entry with the explicit ArgbColor-to-Color conversion and keeps
		/// the entry order.
		/// </summary>
		static BitmapPalette? ToPalette(ArgbColor[]? palette) => palette is null ? null : new BitmapPalette(Array.ConvertAll(palette, static c => (Color) c));

		/// <summary>
		/// Returns null when ves().btis() is false, when the frame has neither control nor
		/// per-frame data, or when the output format is not GIF. The cglk control data applies only
		/// to the first frame.
		/// </summary>
		BitmapMetadata? DecodeMetadata(Dimensions dimensions, Boolean isFirstFrame) {

			if (!ves().btis())
				return null;

			var control = isFirstFrame ? ves().cglk : null;
			var metadata = dimensions.cfxa;

			if (metadata is null && control is null)
				return null;

			return veu() == ImageFormat.Gif ? DecodeGifMetadata(dimensions, control?.befb(), metadata?.vdd()) : null;
		}

		/// <summary>
		/// The GifFrame part fills the application and screen-level blocks. Its loop count from
		/// autv() is stored little-endian in the last two bytes, so 300 becomes 0x2C then 0x01. The
		/// extension part fills the image and graphic-control blocks. The delay becomes hundredths
		/// of a second, so 250 ms is stored as 25.
		/// </summary>
		static BitmapMetadata DecodeGifMetadata(Dimensions dimensions, GifFrame? id, GifExtension? ext) {

			var root = new BitmapMetadata(StringLookup.ogo(-1326027795));
			BitmapMetadata? imageMetadata, gif87aMetadata;

			if (id is not null) {
				var appMetadata = new BitmapMetadata(StringLookup.ogo(-1326095875));
				gif87aMetadata = new BitmapMetadata(StringLookup.ogo(-1326095890));
				root.SetQuery(StringLookup.ogo(-1326096108), gif87aMetadata);
				root.SetQuery(StringLookup.ogo(-1326095618), appMetadata);

				appMetadata.SetQuery(StringLookup.ogo(-1326096353), new Byte[] { 0x4E, 0x45, 0x54, 0x53, 0x43, 0x41, 0x50, 0x45, 0x32, 0x2E, 0x30 }); // NETSCAPE2.0
				appMetadata.SetQuery(StringLookup.ogo(-1326095648), new Byte[] { 0x03, 0x01, (Byte) id.autv(), (Byte) (id.autv() >> 8) });

				gif87aMetadata.SetQuery(StringLookup.ogo(-1326096374), new Byte[] { 0x47, 0x49, 0x46, 0x38, 0x39, 0x61 }); // GIF89a
				gif87aMetadata.SetQuery(StringLookup.ogo(-1326096126), id.autx() == ScopeKind.Global);
				gif87aMetadata.SetQuery(StringLookup.ogo(-1326096090), id.auub());
				gif87aMetadata.SetQuery(StringLookup.ogo(-1326096325), (UInt16) dimensions.__n016a5e300493dbba09a53738());
				gif87aMetadata.SetQuery(StringLookup.ogo(-1326096340), (UInt16) dimensions.__ncfd00e9198a1a406478547a0());
			}

			if (ext is not null) {
				imageMetadata = new BitmapMetadata(StringLookup.ogo(-1326096290));
				var graphControlMetadata = new BitmapMetadata(StringLookup.ogo(-1326096320));
				root.SetQuery(StringLookup.ogo(-1326096038), imageMetadata);
				root.SetQuery(StringLookup.ogo(-1326096028), graphControlMetadata);

				imageMetadata.SetQuery(StringLookup.ogo(-1326096051), ext.rto());
				imageMetadata.SetQuery(StringLookup.ogo(-1326096015), ext.rtq());
				imageMetadata.SetQuery(StringLookup.ogo(-1326096325), (UInt16) dimensions.__n016a5e300493dbba09a53738());
				imageMetadata.SetQuery(StringLookup.ogo(-1326096340), (UInt16) dimensions.__ncfd00e9198a1a406478547a0());
				imageMetadata.SetQuery(StringLookup.ogo(-1326096269), true);
				imageMetadata.SetQuery(StringLookup.ogo(-1326096234), (Byte) 7);

				graphControlMetadata.SetQuery(StringLookup.ogo(-1326095980), (Byte) ext.rtm());
				graphControlMetadata.SetQuery(StringLookup.ogo(-1326095996), ext.rtg());
				graphControlMetadata.SetQuery(StringLookup.ogo(-1326095940), (UInt16) (ext.rtk().TotalMilliseconds / 10.0));
				graphControlMetadata.SetQuery(StringLookup.ogo(-1326095967), ext.rti());
			}

			return root;
		}

		/// <summary>
		/// The store is created on the first profile. Null is returned when there is no profile or
		/// when no ColorContext could be built from it.
		/// </summary>
		ReadOnlyCollection<ColorContext>? EncodeColorProfiles(Byte[]? iccProfile) {

			if (iccProfile is null)
				return null;

			_colorContextBuilder ??= new ColorContextStore();

			var colorContext = _colorContextBuilder.GetColorContext(iccProfile);

			if (colorContext == null)
				return null;

			return Array.AsReadOnly(new[] { colorContext });
		}
	}

	/// <summary>Caches color contexts for ICC profiles stored as parts of an in-memory package.</summary>
	internal sealed class ColorContextStore : IDisposable {

		/// <summary>
		/// Compares arrays by content, so equal profiles held in different arrays share one cache
		/// entry. The hash covers every byte, and because HashCode is seeded per process, hash
		/// values are not stable across runs.
		/// </summary>
		sealed class ByteArrayComparer : IEqualityComparer<Byte[]> {

			public static readonly ByteArrayComparer Instance = new();

			public Boolean Equals(Byte[]? x, Byte[]? y) {

				if (x!.Length != y!.Length)
					return false;

				for (var i = 0; i < x.Length; ++i)
					if (x[i] != y[i])
						return false;

				return true;
			}

			public Int32 GetHashCode(Byte[] array) {

				HashCode randomHash = default;

				for (var i = 0; i < array.Length; ++i)
					randomHash.Add(array[i]);

				return randomHash.ToHashCode();
			}
		}

		/// <summary>
		/// Incremented with Interlocked so that every store gets its own package URI, even across
		/// threads.
		/// </summary>
		static Int32 s_resourceUriId;

		readonly Uri _packageUri;
		readonly Uri _resourceUri;
		readonly MemoryStream _packageOwnershipStream;
		readonly Package _package;
		Int32 _resourceId;
		readonly Dictionary<Byte[], ColorContext?> _colorContextMap = new(ByteArrayComparer.Instance);

		internal ColorContextStore() {

			var packageName = StringLookup.ogo(-1326096243) + Interlocked.Increment(ref s_resourceUriId).ToString(CultureInfo.InvariantCulture) + StringLookup.ogo(-1325995772);

			_packageUri = new Uri(packageName);
			_resourceUri = PackUriHelper.BuildPackUri(packageName);
			_packageOwnershipStream = new MemoryStream();
			_package = Package.Open(_packageOwnershipStream, FileMode.Create);
			// Registering the package lets the pack URIs built in GetColorContext resolve to it.
			// Dispose removes the registration.
			PackageStore.AddPackage(_packageUri, _package);
		}

		internal Uri GetBaseUri() => _resourceUri;

		/// <summary>
		/// On a cache miss, writes the bytes to a new part named from an incremented _resourceId
		/// and loads a ColorContext through its pack URI. A failed load is cached as null, so the
		/// same bytes are not written or loaded again.
		/// </summary>
		public ColorContext? GetColorContext(Byte[] bytes) {

			if (!_colorContextMap.TryGetValue(bytes, out var colorContext)) {

				var resourceName = StringLookup.ogo(-1326096217) + Interlocked.Increment(ref _resourceId).ToString() + StringLookup.ogo(-1326096173);
				var resourceRelativeUri = new Uri(resourceName, UriKind.Relative);

				if (!_package.PartExists(resourceRelativeUri))
					using (var stream = _package.CreatePart(resourceRelativeUri, StringLookup.ogo(-1326096186)).GetStream())
						StreamHelper.wfs(stream, bytes);

				try {
					colorContext = new ColorContext(new Uri(PackUriHelper.BuildPackUri(GetBaseUri(), resourceName, null)));

				} catch {
					colorContext = null;
				}

				_colorContextMap.Add(bytes, colorContext);
			}

			return colorContext;
		}

		/// <summary>
		/// CanWrite serves as the disposed flag: a closed MemoryStream reports false, so repeated
		/// calls do nothing.
		/// </summary>
		public void Dispose() {
			if (_packageOwnershipStream.CanWrite) {
				PackageStore.RemovePackage(_packageUri);
				_package.Close();
				_packageOwnershipStream.Close();
			}
		}
	}

	/// <summary>
	/// Returning false aborts the render, and TryRender then leaves the page frame unchanged.
	/// </summary>
	delegate Boolean RenderCallback(DrawingContext context, BitmapSource source);
}

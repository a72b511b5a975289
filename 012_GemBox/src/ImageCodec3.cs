/*
 * Connects an image-processing library to the codec base class: it decodes streams into readers,
 * re-encodes resized copies, and applies crop, polygon mask, overlay, resize, orientation and
 * color-matrix operations by drawing on a loaded image. Most of these operations go through
 * RenderPage, which resolves the target and runs one drawing action over a single frame or over
 * all frames. The nested ImageEncoder collects the frames passed to EncodeCore into one image. The
 * first frame fixes size, layout, palette, DPI and profile bytes, and nothing is written until
 * Dispose picks a format-specific encoder from encoderFactories. PixelLayout instances describe
 * pixel types, and formatsByType finds them by CLR type.
 */
using System;
using System.Buffers;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Numerics;

internal sealed partial class ImageCodec3 : CodecBase2 {
	/// <summary>
	/// Built by reflection over every public static PixelLayout field of PixelLayout and keyed by
	/// each layout's GetClrType result, so adding a field registers it here; two layouts that
	/// report the same type would make ToDictionary throw during type initialization.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	static readonly Dictionary<Type, PixelLayout> formatsByType = (from field in typeof(PixelLayout).GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static)
	where field.FieldType == typeof(PixelLayout)
	select (PixelLayout)field.GetValue(null)!).ToDictionary((layout) => layout.GetClrType());
	public override string GetExtension() => StringResources.GetString(1104327859);
	public override string GetMimeType() => StringResources.GetString(1104355125);

	/// <summary>
	/// The detected format is mapped through DecodedImage.LookupFormat, and the reader keeps a
	/// reference to the stream together with the loaded image.
	/// </summary>
	public override ImageReader Decode(Stream stream) {
		var image = Element2.Load(stream, out var format);
		return new DecodedImage(stream, DecodedImage.LookupFormat(format), image);
	}

	/// <summary>
	/// Overload for callers that have already loaded the image and know its format, so the stream
	/// is not parsed a second time.
	/// </summary>
	internal static ImageReader Decode(Stream stream, ImageFormat2 format, Element2 image) =>
		new DecodedImage(stream, format, image);
	/// <summary>
	/// True only for formats that have an entry in encoderFactories: Bmp, Gif, Jpeg, Png and Tiff.
	/// </summary>
	public override bool CanHandle(ImageFormat2 format) =>
		ImageEncoder.encoderFactories.ContainsKey(format);

	public override ImageEncoder2 CreateWriter(EncodeOptions options) =>
		new ImageEncoder(options);
	/// <summary>
	/// Resizes only when ComputeScaledSize reports a change, then always re-encodes into a new
	/// MemoryStream rewound to 0; the input stream is rewound but left open. The capacity is
	/// computed after any resize and allows 4 bytes per pixel, so 100x50 reserves 20000 bytes. A
	/// quality above 0.5 selects the background color preset, and any other value selects the
	/// default preset.
	/// </summary>
	public override Stream Transform(Stream stream, double maxWidth, double maxHeight, double ratio) {
		using var image = Element2.Load(stream, out var format);
		stream.Position = 0;
		if (ComputeScaledSize(image.Width(), image.Height(), maxWidth, maxHeight, ratio, out var width, out var height, out var quality))
			DrawingHelper.Draw(image, (g) => ImageProcessor.Resize(g, width, height, quality > 0.5 ? DefaultColors.GetBackgroundPreset() : DefaultColors.GetDefaultPreset()));
		stream = new MemoryStream(image.Width() * image.Height() * 4);
		// Checked by reference: only the format object returned by ProfileFactory.GetInstance is
		// saved through EncoderOptions with a limit of 74, and every other format is written by
		// ImageUtilities.Write in its detected format.
		if (ReferenceEquals(format, ProfileFactory.GetInstance())) {
			var options = new EncoderOptions();
			options.SetLimit(74);
			image.Save(stream, options);
		}
		else
			ImageUtilities.Write(image, stream, format);
		stream.Position = 0;
		return stream;
	}

	/// <summary>
	/// Reads the first generic type argument of the value's runtime type. A null value, a
	/// non-generic type, or an argument missing from formatsByType each throws instead of returning
	/// null.
	/// </summary>
	internal static PixelLayout GetFormatOf(object? value) => formatsByType[value!.GetType().GetGenericArguments()[0]];
	/// <summary>
	/// Returns null when the format has no entry in DecodedImage.layoutsByFormat; otherwise the
	/// matching layout builds the image from the raw bytes.
	/// </summary>
	internal static Element2? DecodePixels(PixelFormat2 format, ReadOnlySpan<byte> data, int width, int height) =>
		DecodedImage.layoutsByFormat.TryGetValue(format, out var entry) ? entry.Value.LoadImage(data, width, height) : null;

	/// <summary>
	/// ResolveTarget supplies the image handle and whether every frame should be drawn. It always
	/// returns true, so a failure reaches callers only as an exception. Only ApplyColorMatrix
	/// passes preserve as true.
	/// </summary>
	bool RenderPage(FrameHolder frame, bool enabled, bool preserve, Action<Element3> action) {
		ResolveTarget(frame, enabled, preserve, out var handle, out var allFrames);
		if (allFrames)
			DrawingHelper.DrawFrames(handle.OpenImage(), action);
		else
			DrawingHelper.Draw(handle.OpenImage(), action);
		return true;
	}

	/// <summary>
	/// Falls back to opaque black when the entry cannot provide ARGB components.
	/// </summary>
	Color3 ConvertColor(PaletteEntry entry) =>
		entry.TryGetComponents(out var alpha, out var red, out var green, out var blue) ? Color3.FromRgba(red, green, blue, alpha) : Color3.Black;

	Argument[] ToPoints(IList<Vector2> points) =>
		points.Select((point) => new Argument((float)point.X, (float)point.Y)).ToArray();

	public override bool TryDecode(DecodeRequest request, out ImageReader reader) {
		reader = Decode(request.GetStream())!;
		return true;
	}
	/// <summary>
	/// More than one entry is accepted only for GIF, and for TIFF unless GetCounter is 0 and some
	/// entry's pixel format has alpha. A null or single-entry list skips these checks. An accepted
	/// request is written right away through WriteEntries, so a true result means the write has
	/// already happened.
	/// </summary>
	public override bool CanWrite(EncodeOptions options) {
		if (options.Entries?.Count > 1) {
			var format = options.GetSettings();
			switch (format) {
				case ImageFormat2.Gif:
					break;
				case ImageFormat2.Tiff:
					if (options.GetCounter() == 0 && options.Entries.Any((entry) => ImageMath.HasAlpha(entry.GetImage().GetFormat())))
						return false;
					break;
				default:
					return false;
			}
		}
		WriteEntries(options);
		return true;
	}

	/// <summary>
	/// Clips the target to the crop rectangle built from the crop's size and offset.
	/// </summary>
	public override bool SupportsMetadata(CropOperation crop) {
		var placement = new Placement(crop.GetWidth(), crop.GetHeight(), crop.GetXOffset(), crop.GetYOffset());
		return RenderPage(crop.GetContext(), crop.GetEnabled(), false, (g) => ClipExtensions.ClipToRect(g, placement));
	}

	/// <summary>
	/// Returns false when the target holds no ImageHandle. Otherwise it builds a mask the size of
	/// the target image, fills each polygon in black, composes the handle's image into the mask
	/// with SrcOut, and stores ApplyMask's result back on the handle. The opened image is disposed
	/// in the finally block even when a step throws.
	/// </summary>
	public override bool SupportsAnimation(ClipSource source) {
		if (!source.GetTarget().TryGet<ImageHandle>(out var handle))
			return false;
		var width = source.GetTarget().GetImage().Width();
		var height = source.GetTarget().GetImage().Height();
		var image = handle.OpenImage();
		try {
			var mask = new BufferDescriptor<Pixel>(width, height);
			DrawingHelper.Draw(mask, (g) => {
				foreach (var polygon in source.GetPolygons()) {
					var points = ToPoints(polygon);
					InvocationExtensions.InvokeWith(g, Color3.Black, points);
				}
			});
			DebugDraw.Compose(new LayerPlacement(image, Cursor.Default, Point.Normal, BlendMode2.SrcOut, 1, null), RenderContext.GetDefault(), mask, SizeExtensions.ToRect(image));
			handle.SetImage(ImageUtilities.ApplyMask(mask, image));
			return true;
		} finally { image?.Dispose(); }
	}

	/// <summary>
	/// Draws each segment's image at a cursor built from its start and length, at full opacity. The
	/// return leaves the whole loop at the first segment without an ImageHandle, so later segments
	/// are not drawn, and RenderPage still reports true.
	/// </summary>
	public override bool SupportsTransparency(ShapeBuffer shapes) =>
		RenderPage(shapes.Source(), shapes.GetEnabled(), false, (g) => {
			foreach (var segment in shapes.Segments()) {
				if (!segment.typeface.TryGet<ImageHandle>(out var handle))
					return;
				var cursor = new Cursor(segment.start, segment.length);
				EffectExtensions4.ApplyEffect(g, handle.OpenImage(), cursor, 1f, null);
			}
		});

	public override bool SupportsColorProfile(ResizeOperation resize) =>
		RenderPage(resize.GetContext(), resize.GetEnabled(), false, (g) => ImageProcessor.Resize(g, resize.GetSize(), resize.GetMode()));

	/// <summary>
	/// Maps each orientation to a rotation plus an optional flip. For example, RotateNoneFlipXY
	/// becomes Rotate180 with no flip, and Rotate90FlipXY becomes Rotate270. Any other value throws
	/// ArgumentOutOfRangeException inside the drawing action.
	/// </summary>
	public override bool SupportsLayers(OrientationRequest request) =>
		RenderPage(request.GetContext(), request.GetEnabled(), false, (g) => {
			var (range, effect) = request.GetOrientation() switch {
				Orientation.RotateNoneFlipNone => (TextRange.None, EffectOptions.None),
				Orientation.RotateNoneFlipX => (TextRange.None, EffectOptions.Horizontal),
				Orientation.RotateNoneFlipXY => (TextRange.Rotate180, EffectOptions.None),
				Orientation.RotateNoneFlipY => (TextRange.None, EffectOptions.Vertical),
				Orientation.Rotate90FlipX => (TextRange.Rotate90, EffectOptions.Horizontal),
				Orientation.Rotate90FlipNone => (TextRange.Rotate90, EffectOptions.None),
				Orientation.Rotate90FlipY => (TextRange.Rotate90, EffectOptions.Vertical),
				Orientation.Rotate90FlipXY => (TextRange.Rotate270, EffectOptions.None),
				_ => throw new ArgumentOutOfRangeException()
			};
			LayoutExtensions2.ApplyLayout(g, range, effect);
		});

	/// <summary>
	/// The weight grid must have at least 5 rows and 4 columns. Its entries are passed row by row
	/// as the 20 matrix arguments, grid[0,0] first and grid[4,3] last.
	/// </summary>
	public override bool ApplyColorMatrix(ColorMatrixSource source) =>
		RenderPage(source.GetSourceData(), source.GetEnabled(), true, (g) => {
			var grid = source.GetWeightGrid();
			var matrix = new AffineMatrix(grid[0, 0], grid[0, 1], grid[0, 2], grid[0, 3], grid[1, 0], grid[1, 1], grid[1, 2], grid[1, 3], grid[2, 0], grid[2, 1], grid[2, 2], grid[2, 3], grid[3, 0], grid[3, 1], grid[3, 2], grid[3, 3], grid[4, 0], grid[4, 1], grid[4, 2], grid[4, 3]);
			EffectExtensions3.AddFilter(g, matrix);
		});

	/// <summary>
	/// Holds every frame in memory until Dispose, which writes the whole image through the encoder
	/// chosen for the descriptor's format.
	/// </summary>
	sealed class ImageEncoder : TextureEncoderBase<PixelLayout> {
		/// <summary>
		/// Gives the PNG color type and bit depth for each pixel format. Cmyk32 is written as 8-bit
		/// truecolor, and formats not listed leave both values null in GetColorType.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static readonly Dictionary<PixelFormat2, (PixelColorType colorType, PngBitDepth bitDepth)> colorTypeAndDepth = new() {
			[PixelFormat2.BlackWhite] = (PixelColorType.Grayscale, PngBitDepth.Bit1),
			[PixelFormat2.Gray2] = (PixelColorType.Grayscale, PngBitDepth.Bit2),
			[PixelFormat2.Gray4] = (PixelColorType.Grayscale, PngBitDepth.Bit4),
			[PixelFormat2.Gray8] = (PixelColorType.Grayscale, PngBitDepth.Bit8),
			[PixelFormat2.Gray16] = (PixelColorType.Grayscale, PngBitDepth.Bit16),
			[PixelFormat2.Indexed1] = (PixelColorType.IndexedColor, PngBitDepth.Bit1),
			[PixelFormat2.Indexed2] = (PixelColorType.IndexedColor, PngBitDepth.Bit2),
			[PixelFormat2.Indexed4] = (PixelColorType.IndexedColor, PngBitDepth.Bit4),
			[PixelFormat2.Indexed8] = (PixelColorType.IndexedColor, PngBitDepth.Bit8),
			[PixelFormat2.Rgb24] = (PixelColorType.Truecolor, PngBitDepth.Bit8),
			[PixelFormat2.Bgra32] = (PixelColorType.TruecolorWithAlpha, PngBitDepth.Bit8),
			[PixelFormat2.Pbgra32] = (PixelColorType.TruecolorWithAlpha, PngBitDepth.Bit8),
			[PixelFormat2.Rgb48] = (PixelColorType.Truecolor, PngBitDepth.Bit16),
			[PixelFormat2.Rgba64] = (PixelColorType.TruecolorWithAlpha, PngBitDepth.Bit16),
			[PixelFormat2.Prgba64] = (PixelColorType.TruecolorWithAlpha, PngBitDepth.Bit16),
			[PixelFormat2.Cmyk32] = (PixelColorType.Truecolor, PngBitDepth.Bit8),
		};
		/// <summary>
		/// Indexed by options.GetOffset(): index 0 holds null, which lets the TIFF factory choose a
		/// default compression. An offset outside 0 to 6 throws IndexOutOfRangeException.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static readonly AudioFrame?[] colorTypeMap = new AudioFrame?[] { null, AudioFrame.None, AudioFrame.CcittGroup3Fax, AudioFrame.CcittGroup4Fax, AudioFrame.Lzw, AudioFrame.PackBits, AudioFrame.Deflate };
		/// <summary>
		/// Each factory receives the source options, the first frame's pixel format and its
		/// palette. The keys also decide what CanHandle accepts.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly IDictionary<ImageFormat2, Func<EncodeOptions, PixelFormat2, PaletteEntry[]?, EncoderBase>> encoderFactories = new Dictionary<ImageFormat2, Func<EncodeOptions, PixelFormat2, PaletteEntry[]?, EncoderBase>> {
			[ImageFormat2.Bmp] = (EncodeOptions options, PixelFormat2 format, PaletteEntry[]? entries) => {
				var encoder = new BmpEncoder();
				encoder.SetPalette(CreateColorPalette(entries, options.IsLeaveOpen()));
				encoder.SetBitsPerPixel(MapBitsPerPixel(ImageMath.GetBitsPerPixel(format)));
				encoder.SetHasAlpha(ImageMath.HasAlpha(format));
				return encoder;
			},
			[ImageFormat2.Gif] = (EncodeOptions options, PixelFormat2 format, PaletteEntry[]? entries) => {
				var encoder = new ImageEncoder3();
				encoder.SetColorProfile(CreateColorPalette(entries, options.IsLeaveOpen()));
				return encoder;
			},
			[ImageFormat2.Jpeg] = (EncodeOptions options, PixelFormat2 format, PaletteEntry[]? entries) => {
				var encoder = new EncoderOptions();
				encoder.SetFilterMethod(MapColorType(ImageMath.GetBaseColorType(format)));
				return encoder;
			},
			[ImageFormat2.Png] = (EncodeOptions options, PixelFormat2 format, PaletteEntry[]? entries) => {
				var encoder = new AsyncWorker();
				encoder.SetPalette(CreateColorPalette(entries, options.IsLeaveOpen()));
				encoder.SetColorType(GetColorType(format, out var bitDepth));
				encoder.SetBitDepth(bitDepth);
				encoder.SetFilter(PngFilterType.Adaptive);
				encoder.SetCompressionLevel(ITransformInfo.Level6);
				return encoder;
			},
			[ImageFormat2.Tiff] = (EncodeOptions options, PixelFormat2 format, PaletteEntry[]? entries) => {
				var encoder = new TiffEncoder();
				encoder.SetPalette(CreateColorPalette(entries, options.IsLeaveOpen()));
				encoder.SetBitsPerSample(MapCompressedBits(ImageMath.GetBitsPerPixel(format), colorTypeMap[options.GetOffset()]));
				encoder.SetCompression(colorTypeMap[options.GetOffset()] ?? (options.GetLayout() == PixelFormat2.BlackWhite ? AudioFrame.CcittGroup4Fax : AudioFrame.Deflate));
				encoder.SetCompressionLevel(DeflateLevel.Level6);
				return encoder;
			},
		};
		/// <summary>
		/// Filled only with the BMP table by the static constructor, and returned by
		/// GetEncodingTables.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static readonly Dictionary<ImageFormat2, BiMap<PixelFormat2, PixelLayout>> encoderFormats;
		/// <summary>
		/// Collects all frames; it stays null until the first EncodeCore call and again after
		/// Dispose has saved it.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		Element2? currentImage;
		/// <summary>
		/// Layout of the first frame; later frames with a different layout are converted to it
		/// before they are added.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		PixelLayout? firstFormat;
		/// <summary>
		/// Target layout of the first frame; the whole image is converted to it in Dispose when it
		/// differs from firstFormat.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		PixelLayout? lastFormat;
		/// <summary>
		/// This field and the ones below are captured from the first frame only and used when the
		/// encoder is built in Dispose.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		PixelFormat2 pixelFormat;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		PaletteEntry[]? palette;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		double horizontalDpi;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		double verticalDpi;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		byte[]? iccProfile;

		internal ImageEncoder(EncodeOptions options) : base(options) {
		}

		/// <summary>
		/// Maps each source pixel format to the layout used for BMP, with a converter where the
		/// bytes must change. For example, Cmyk32 goes to Rgb24 through color adaptation followed
		/// by Bgra32ToRgb24, while Bgra32 maps to Indexed with no converter.
		/// </summary>
		static ImageEncoder() {
			var bmp = new BiMap<PixelFormat2, PixelLayout>();
			bmp.AddEntry(PixelFormat2.BlackWhite, PixelLayout.Gray8, PixelConverter.BlackWhiteToGray8);
			bmp.AddEntry(PixelFormat2.Gray2, PixelLayout.Gray8, PixelConverter.Gray2ToGray8);
			bmp.AddEntry(PixelFormat2.Gray4, PixelLayout.Gray8, PixelConverter.Gray4ToGray8);
			bmp.AddEntry(PixelFormat2.Gray8, PixelLayout.Gray8);
			bmp.AddEntry(PixelFormat2.Gray16, PixelLayout.Gray16);
			bmp.AddEntry(PixelFormat2.Indexed1, PixelLayout.Indexed, PixelConverter.Indexed1ToBgra32);
			bmp.AddEntry(PixelFormat2.Indexed2, PixelLayout.Indexed, PixelConverter.Indexed2ToBgra32);
			bmp.AddEntry(PixelFormat2.Indexed4, PixelLayout.Indexed, PixelConverter.Indexed4ToBgra32);
			bmp.AddEntry(PixelFormat2.Indexed8, PixelLayout.Indexed, PixelConverter.Indexed8ToBgra32);
			bmp.AddEntry(PixelFormat2.Rgb24, PixelLayout.Rgb24);
			bmp.AddEntry(PixelFormat2.Bgra32, PixelLayout.Indexed);
			bmp.AddEntry(PixelFormat2.Pbgra32, PixelLayout.Indexed, PixelConverter.Pbgra32ToBgra32);
			bmp.AddEntry(PixelFormat2.Rgb48, PixelLayout.Rgb48);
			bmp.AddEntry(PixelFormat2.Rgba64, PixelLayout.Rgba64);
			bmp.AddEntry(PixelFormat2.Prgba64, PixelLayout.Rgba64, PixelConverter.Prgba64Unpremultiply);
			bmp.AddEntry(PixelFormat2.Cmyk32, PixelLayout.Rgb24, PixelConverter.Combine(PixelConverter.Bgra32ColorAdaptation, PixelConverter.Bgra32ToRgb24));
			encoderFormats = new() { [ImageFormat2.Bmp] = bmp };
		}

		/// <summary>
		/// With entries, the palette colors come from them (an unreadable entry becomes a default
		/// color), and the color limit equals the entry count. Without entries, default settings
		/// are used. The quantize flag decides whether a quantizer is attached, and callers pass
		/// options.IsLeaveOpen() for it.
		/// </summary>
		static ParticleSettings CreateColorPalette(PaletteEntry[]? entries, bool quantize) {
			ParticleSettings settings;
			if (entries != null) {
				var colors = (ReadOnlyMemory<Color3>)Array.ConvertAll(entries, (entry) => entry.TryGetComponents(out var alpha, out var red, out var green, out var blue) ? Color3.FromRgba(red, green, blue, alpha) : default);
				var quantizeSettings = new QuantizeSettings();
				quantizeSettings.SetMaxColors(entries.Length);
				settings = new PaletteSettings(colors, quantizeSettings);
			}
			else
				settings = ColorProfileFactory.CreateDefault();
			settings.GetQuantizeSettings().SetQuantizer(quantize ? QuantizerFactory.Create() : null);
			return settings;
		}

		/// <summary>
		/// For example, 64 bits clamps to Pixel32, 2 bits rounds up to Pixel4, and 8 bits is cast
		/// unchanged.
		/// </summary>
		static BitsPerPixel MapBitsPerPixel(int bits) => bits switch {
			> 32 => BitsPerPixel.Pixel32,
			2 => BitsPerPixel.Pixel4,
			_ => (BitsPerPixel)bits,
		};

		static FilterType? MapColorType(ColorSpace colorSpace) => colorSpace switch {
			ColorSpace.Gray => FilterType.Gray,
			ColorSpace.Rgb => FilterType.None,
			ColorSpace.Cmyk => FilterType.Cmyk,
			_ => null,
		};

		static PixelColorType? GetColorType(PixelFormat2 format, out PngBitDepth? bitDepth) {
			if (colorTypeAndDepth.TryGetValue(format, out var entry)) {
				bitDepth = entry.bitDepth;
				return entry.colorType;
			}
			bitDepth = null;
			return null;
		}

		/// <summary>
		/// CCITT, Huffman1D and ThunderScan compression force 1 bit. Otherwise 32 or more bits map
		/// to Bit48 and 2 bits to Bit4, and any other count is cast, so 24 stays 24.
		/// </summary>
		static TiffBitDepth? MapCompressedBits(int bits, AudioFrame? compression) => compression is AudioFrame.Huffman1D or AudioFrame.CcittGroup3Fax or AudioFrame.CcittGroup4Fax or AudioFrame.ThunderScan ? TiffBitDepth.Bit1 : bits >= 32 ? TiffBitDepth.Bit48 : bits == 2 ? TiffBitDepth.Bit4 : (TiffBitDepth)bits;
		protected override IDictionary<ImageFormat2, BiMap<PixelFormat2, PixelLayout>> GetEncodingTables() =>
			encoderFormats;

		protected override int GetEntryLength(PixelLayout layout) =>
			layout.GetCache().BitsPerPixel();

		/// <summary>
		/// Runs once, on the first frame. For GIF with a color profile in the source header, it
		/// copies format, layout, names and entry count into the image metadata, using 256 entries
		/// when Colors is null. Other formats are left unchanged.
		/// </summary>
		void ApplyFrameMetadata() {
			if (GetSource().Header is not { } header)
				return;
			var metadata = currentImage!.GetMetadata();
			switch (GetDescriptor()) {
				case ImageFormat2.Gif when header.ColorProfile() is { } table:
					var record = GifHelper.GetGifData(metadata);
					record.SetFormat(table.GetFormat());
					record.SetLayout((PageLayout)table.GetLayout());
					record.SetEntryCount(table.Colors?.Length ?? 256);
					if (table.GetNames() is { } names)
						record.SetNames(names);
					break;
			}
		}

		/// <summary>
		/// Converts the block's timeout to hundredths of a second for GIF, so 250 ms becomes 25. It
		/// does nothing when Blocks is null or holds null at this index.
		/// </summary>
		void ApplyFrameDelay(int index) {
			if (GetSource().Blocks?[index] is not { } block)
				return;
			var frame = currentImage!.GetFrames()[index].GetOptions();
			switch (GetDescriptor()) {
				case ImageFormat2.Gif when block.GetGifControl() is { } control:
					var cursor = GifHelper.GetGifData(frame);
					cursor.SetMode((FrameDisposal)control.GetPolicy());
					cursor.SetPositionY((int)(control.GetTimeout().TotalMilliseconds / 10));
					break;
			}
		}

		/// <summary>
		/// The first call creates currentImage and records the per-image settings. Each later frame
		/// is padded to the first frame's size if needed, converted to firstFormat when its layout
		/// differs, and moved into currentImage. In both cases the delay is then applied to the
		/// newest frame.
		/// </summary>
		protected override void EncodeCore(RasterImage source, ArraySegment<byte> data, PixelLayout layout, PixelLayout targetLayout, PixelFormat2 format) {
			if (currentImage is null) {
				currentImage = layout.LoadImage(data, source.Width(), source.Height())!;
				firstFormat = layout;
				lastFormat = targetLayout;
				ApplyFrameMetadata();
				pixelFormat = format;
				palette = source.GetPalette();
				horizontalDpi = source.DpiX();
				verticalDpi = source.DpiY();
				iccProfile = source.GetPixelData();
			}
			else
				using (var frame = layout.LoadImage(data, source.Width(), source.Height())!) {
					// Frames of another size are fitted centered with BoxPad on transparent white,
					// so every frame matches the first frame's size.
					if (frame.Width() != currentImage.Width() || frame.Height() != currentImage.Height())
						DrawingHelper.Draw(frame, (g) => {
							var options = new ResizeOptions();
							options.SetSize(new Handle(currentImage.Width(), currentImage.Height()));
							options.SetAnchor(AnchorPosition.Center);
							options.SetMode(ResampleMode.BoxPad);
							options.SetBackground(Color3.FromRgba(255, 255, 255, 0));
							ImageProcessor.Resize(g, options);
						});
					// Layouts are compared by reference, which matches the shared static instances
					// in PixelLayout.
					if (firstFormat != layout)
						using (var converted = firstFormat!.CloneImage(frame))
							currentImage.GetFrames().AddFrame(converted.GetFrames().TakeFrame());
					else
						currentImage.GetFrames().AddFrame(frame.GetFrames().TakeFrame());
				}
			ApplyFrameDelay(currentImage.GetFrames().Count() - 1);
		}

		/// <summary>
		/// Converts to lastFormat, sets DPI in pixels per inch (skipping NaN values), attaches the
		/// profile bytes, saves to OpenStream, then disposes and clears currentImage so a second
		/// Dispose does not save again. base.Dispose runs in every case.
		/// </summary>
		public override void Dispose() {
			if (currentImage is not null) {
				if (!ReferenceEquals(firstFormat, lastFormat))
					using (var image = currentImage) {
						currentImage = lastFormat!.CloneImage(image);
					}
				var metadata = currentImage.GetMetadata();
				metadata.SetUnit(PixelResolutionUnit.PixelsPerInch);
				if (!double.IsNaN(horizontalDpi))
					metadata.SetDpiX(horizontalDpi);
				if (!double.IsNaN(verticalDpi))
					metadata.SetDpiY(verticalDpi);
				// Any exception while attaching the profile bytes is swallowed, so the image is
				// still saved without them.
				if (iccProfile is not null)
					try {
						metadata.SetCompression(new(iccProfile));
					}
					catch { }
				var encoder = encoderFactories[GetDescriptor()](GetSource(), pixelFormat, palette);
				currentImage.Save(OpenStream(), encoder);
				currentImage.Dispose();
				currentImage = null;
			}
			base.Dispose();
		}
	}

	/// <summary>
	/// Every public static instance is registered in formatsByType, and the per-layout format info
	/// is created on first use by GetCache.
	/// </summary>
	internal abstract class PixelLayout {
		public static readonly PixelLayout Bgr24 = new PixelFormatHandler<Bgr24Pixel>();
		public static readonly PixelLayout Layout2 = new PixelFormatHandler<Layout2Pixel>();
		public static readonly PixelLayout Bgr555 = new PixelFormatHandler<Bgr555Pixel>();
		public static readonly PixelLayout Bgr565 = new PixelFormatHandler<Bgr565Pixel>();
		public static readonly PixelLayout Bgr101010 = new PixelFormatHandler<Bgr101010Pixel>();
		public static readonly PixelLayout Indexed = new PixelFormatHandler<Pixel>();
		public static readonly PixelLayout Gray32Float = new PixelFormatHandler<Gray32FloatPixel>();
		public static readonly PixelLayout Rgb128Float = new PixelFormatHandler<Rgb128FloatPixel>();
		public static readonly PixelLayout Rgba128Float = new PixelFormatHandler<Rgba128FloatPixel>();
		public static readonly PixelLayout Cmyk = new PixelFormatHandler<CmykPixel>();
		public static readonly PixelLayout Gray2Float = new PixelFormatHandler<Gray2FloatPixel>();
		public static readonly PixelLayout Gray4Float = new PixelFormatHandler<Gray4FloatPixel>();
		public static readonly PixelLayout Gray16 = new PixelFormatHandler<Gray16Value>();
		public static readonly PixelLayout Gray8 = new PixelFormatHandler<PixelValueB>();
		public static readonly PixelLayout Layout15 = new PixelFormatHandler<Layout15Pixel>();
		public static readonly PixelLayout Gray8Float = new PixelFormatHandler<Gray8FloatPixel>();
		public static readonly PixelLayout Layout17 = new PixelFormatHandler<Layout17Pixel>();
		public static readonly PixelLayout Rgb332 = new PixelFormatHandler<Rgb332Pixel>();
		public static readonly PixelLayout Rgb565 = new PixelFormatHandler<Rgb565Pixel>();
		public static readonly PixelLayout Rgb555 = new PixelFormatHandler<Rgb555Pixel>();
		public static readonly PixelLayout Rgb8 = new PixelFormatHandler<Rgb8Pixel>();
		public static readonly PixelLayout Rgb24 = new PixelFormatHandler<PixelValueA>();
		public static readonly PixelLayout Rgb48 = new PixelFormatHandler<Rgb48Pixel>();
		public static readonly PixelLayout Rgb96Float = new PixelFormatHandler<Rgb96FloatPixel>();
		public static readonly PixelLayout Rgba32 = new PixelFormatHandler<PixelColor2>();
		public static readonly PixelLayout Rgba64 = new PixelFormatHandler<Rgba16Value>();
		public static readonly PixelLayout Rgba16 = new PixelFormatHandler<Rgba16Pixel>();
		public static readonly PixelLayout Layout28 = new PixelFormatHandler<Layout28Pixel>();
		public static readonly PixelLayout Layout29 = new PixelFormatHandler<Layout29Pixel>();
		LazyValue<PixelFormatInfo> cache;
		public abstract Type GetClrType();
		protected abstract PixelFormatInfo CreateCache();
		public abstract void Convert(ImageBase2 image, Span<byte> buffer, BlockLayout layout);
		public abstract void ConvertTo(ImageBase2 image, PixelLayout target, Span<byte> buffer, BlockLayout layout, ArrayPool<byte> pool);
		internal abstract void ToVectors(Span<Vector4> vectors, Span<byte> buffer);
		public abstract Element2 CloneImage(Element2 image);
		public abstract Element2 LoadImage(ReadOnlySpan<byte> data, int width, int height);

		public PixelFormatInfo GetCache() {
			if (!cache.HasValue())
				cache = (LazyValue<PixelFormatInfo>)CreateCache();
			return (PixelFormatInfo)cache;
		}
	}
}

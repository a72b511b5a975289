/*
 * Image decoding, encoding and editing built on WPF imaging. Each edit swaps the BitmapSource held
 * by a WpfBitmapFrame, and leaves it alone when the edit fails. Drawing-based edits render into a
 * Pbgra32 RenderTargetBitmap and then convert back to the frame's own pixel format. The nested
 * decoder and encoder connect native WPF frames to the library's pixel-format maps. The encoder
 * collects frames and writes them to its stream only when disposed. Color profiles are stored as
 * parts of an in-memory package registered in PackageStore, so that a ColorContext can be built
 * from a pack URI.
 */
using GemBox.Drawing.Collections;
using GemBox.Drawing.Imaging.NativeBitmapFrames;
using GemBox.Drawing.Imaging.Options;
using GemBox.IO;
using System;
using System.Buffers;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace GemBox.Drawing.Imaging.Impl
{
	/// <summary>
	/// Editing operations return false rather than throw when the frame is not WPF-backed, which
	/// lets the caller try another processor.
	/// </summary>
	internal sealed class WpfBitmapProcessorImpl : BitmapProcessorImpl
	{
		/// <summary>
		/// Draws onto a context that may already hold the source image; returning false aborts the
		/// operation before anything is rendered.
		/// </summary>
		private delegate bool GraphicOperationDelegate(DrawingContext drawingContext, BitmapSource bitmapSource);
		/// <summary>
		/// Produces the replacement bitmap; returning false means the frame keeps its current
		/// BitmapSource.
		/// </summary>
		private delegate bool TryExecuteDelegate(WpfBitmapFrame wpfBitmapFrame, out BitmapSource outBitmapSource);

		/// <summary>
		/// When true, availability also depends on WpfDispatcherHandler reporting that its
		/// dispatcher can be shut down.
		/// </summary>
		private readonly bool verifyCanShutdownDispatcher;

		/// <summary>
		/// Returns false if the container cannot expose a WpfBitmapFrame or the operation declines.
		/// Only on success is BitmapSource replaced, so a failed operation leaves the frame
		/// untouched.
		/// </summary>
		private bool ExecuteOperation(IBitmapFrameContainer bitmapFrameContainer, TryExecuteDelegate graphicOperation)
		{
			if (!bitmapFrameContainer.TryGetAs(out WpfBitmapFrame wpfBitmapFrame))
				return false;

			if (!graphicOperation(wpfBitmapFrame, out var newBitmap))
				return false;

			wpfBitmapFrame.BitmapSource = newBitmap;

			return true;
		}

		/// <summary>
		/// Keeps the frame's current pixel size, which suits edits that do not change dimensions.
		/// </summary>
		private bool ExecuteGraphicOperation(IBitmapFrameContainer bitmapFrameContainer, bool drawInitialBitmap, GraphicOperationDelegate graphicOperation)
		{
			int targetWidth = bitmapFrameContainer.BitmapFrame.Width;
			int targetHeight = bitmapFrameContainer.BitmapFrame.Height;

			return ExecuteGraphicOperation(bitmapFrameContainer, drawInitialBitmap, targetWidth, targetHeight, graphicOperation);
		}

		/// <summary>
		/// Renders a new bitmap of targetWidth × targetHeight pixels. When drawInitialBitmap is
		/// set, the source is first stretched into the full target rectangle, and that alone is how
		/// resizing works: a 200×100 frame with target 100×50 is drawn into the rect (0,0,100,50)
		/// and rendered into a 100×50 bitmap.
		/// </summary>
		private bool ExecuteGraphicOperation(IBitmapFrameContainer bitmapFrameContainer, bool drawInitialBitmap, int targetWidth, int targetHeight, GraphicOperationDelegate graphicOperation)
		{
			return ExecuteOperation(bitmapFrameContainer, (WpfBitmapFrame wpfBitmapFrame, out BitmapSource outBitmapSource) =>
			{
				var drawingVisual = new DrawingVisual();

				using (DrawingContext drawingContext = drawingVisual.RenderOpen())
				{
					BitmapSource bitmapSource = wpfBitmapFrame.BitmapSource;

					if (drawInitialBitmap)
						drawingContext.DrawDrawing(new ImageDrawing
						{
							Rect = new System.Windows.Rect(0, 0, targetWidth, targetHeight),
							ImageSource = bitmapSource
						});

					// Returning here skips rendering; the using block still closes the drawing
					// context.
					if (!graphicOperation(drawingContext, bitmapSource))
					{
						outBitmapSource = null;
						return false;
					}
				}

				// At 96 DPI one drawing unit equals one pixel, so the rectangles above in units
				// match the bitmap size in pixels.
				var renderTargetBitmap = new RenderTargetBitmap(targetWidth, targetHeight, 96, 96, PixelFormats.Pbgra32);
				renderTargetBitmap.Render(drawingVisual);

				// The render target is always Pbgra32, so a frame in another format is converted
				// back, using the original palette and an alpha threshold of 50.0 for
				// palette-based formats.
				outBitmapSource = (wpfBitmapFrame.BitmapPixelFormatAdjusted.PixelFormat == PixelFormats.Pbgra32) ? renderTargetBitmap
					: new FormatConvertedBitmap(renderTargetBitmap, wpfBitmapFrame.BitmapPixelFormatAdjusted.PixelFormat, wpfBitmapFrame.BitmapSource.Palette, 50.0);
				return true;
			});
		}

		/// <summary>
		/// Builds one closed filled figure from the first point through the rest. Segments are
		/// created unstroked because only the fill area is used. An empty list makes First() throw,
		/// and a single point gives a figure with no segments.
		/// </summary>
		private PathGeometry GetPathGeometry(IList<Point> points)
		{
			var startPoint = points.First();
			var startPointStruct = new System.Windows.Point(startPoint.X, startPoint.Y);

			var pathSegments = points
				.Skip(1)
				.Select(x => new LineSegment(new System.Windows.Point(x.X, x.Y), false))
				.ToArray();

			var pathFigure = new PathFigure(startPointStruct, pathSegments, true);

			return new PathGeometry(new[] { pathFigure });
		}

		/// <summary>
		/// Colors that TryGetArgb cannot express come out as magenta instead of failing the draw.
		/// </summary>
		private System.Windows.Media.Color GetColor(Color color)
		{
			if (!color.TryGetArgb(out byte alpha, out byte red, out byte green, out byte blue))
				return Colors.Magenta;

			return System.Windows.Media.Color.FromArgb(alpha, red, green, blue);
		}

		private SolidColorBrush GetBrush(Color color)
		{
			return new SolidColorBrush(GetColor(color));
		}

		private Pen GetPen(Color color, double thickness)
		{
			return new Pen(GetBrush(color), thickness);
		}

		/// <summary>
		/// When TryCount is 0, the request is accepted only if WpfBitmapEncoder lists the encoding
		/// format and has a pixel-format map for it that contains the requested pixel format; later
		/// tries skip this check and just create the decoder.
		/// </summary>
		public override bool TryDecode(DecodeImageOptions options, out BitmapDecoder result)
		{
			result = null;

			if (options.TryCount == 0)
			{
				// First check for encoding format, then for pixel format.
				if (!WpfBitmapEncoder.encodingFormatMap.TryGetValue(options.BitmapEncodingFormat, out var _)
					|| !WpfBitmapEncoder.toNativePixelFormatMap.TryGetValue(options.BitmapEncodingFormat, out var pixelFormatMap)
					|| !pixelFormatMap.TryGetValue(options.BitmapPixelFormat, out var _))
					return false;
			}

			result = CreateDecoder(options.InputStream);
			return true;
		}

		/// <summary>
		/// On the first try the format-specific map must contain the pixel format. Only Bmp, Tiff
		/// and Unknown have maps, so a Png request returns false there. On any later try only the
		/// generic Unknown map is consulted, so that same Png request with Rgb24 proceeds.
		/// </summary>
		public override bool TryEncode(EncodeImageOptions options)
		{
			var encoder = default(BitmapEncoder);

			if (options.TryCount == 0)
			{
				// First check for encoding format, then for pixel format.
				if (!WpfBitmapEncoder.encodingFormatMap.TryGetValue(options.BitmapEncodingFormat, out var _)
					|| !WpfBitmapEncoder.toNativePixelFormatMap.TryGetValue(options.BitmapEncodingFormat, out var pixelFormatMap)
					|| !pixelFormatMap.TryGetValue(options.BitmapPixelFormat, out var _))
					return false;
			}
			else
			{
				if (!WpfBitmapEncoder.toNativePixelFormatMap[BitmapEncodingFormat.Unknown].TryGetValue(options.BitmapPixelFormat, out var _))
					return false;
			}

			// The native encoder only buffers frames; its Dispose in the finally block is what
			// saves them to OutputStream.
			encoder = CreateEncoder(options.OutputStream, options.BitmapEncodingFormat);

			try
			{
				foreach (var bitmapFrameContainer in options.BitmapFrameContainers)
				{
					encoder.WriteFrame(bitmapFrameContainer.BitmapFrame, null, BitmapPixelFormat.Default, null, null);
				}

				return true;
			}
			finally
			{
				encoder?.Dispose();
			}
		}

		public override bool TryCrop(CropImageOptions options)
		{
			// CroppedBitmap selects the pixel rectangle from the current source; the rectangle is
			// passed through unchecked.
			return ExecuteOperation(options.BitmapFrameContainer, (WpfBitmapFrame wpfBitmapFrame, out BitmapSource outBitmapSource) =>
			{
				var cropRectangle = new System.Windows.Int32Rect(options.TargetX, options.TargetY, options.TargetWidth, options.TargetHeight);
				outBitmapSource = new CroppedBitmap(wpfBitmapFrame.BitmapSource, cropRectangle);
				return true;
			});
		}

		/// <summary>
		/// Makes the pixels inside the polygon given by Points transparent. The image is drawn only
		/// through a mask covering the full frame minus the polygon. Because the initial bitmap is
		/// not drawn first, the masked-out area stays at the render target's transparent start.
		/// </summary>
		public override bool TryRemovePixels(RemovePixelsImageOptions options)
		{
			var bitmapFrame = options.BitmapFrameContainer.BitmapFrame;
			int width = bitmapFrame.Width;
			int height = bitmapFrame.Height;

			return ExecuteGraphicOperation(options.BitmapFrameContainer, false, (DrawingContext drawingContext, BitmapSource bitmapSource) =>
			{
				var pathGeometry = GetPathGeometry(options.Points);

				var drawingRectangle = new System.Windows.Rect(0, 0, width, height);
				var drawingRectangleGeometry = new RectangleGeometry(drawingRectangle);
				var geometryGroup = new CombinedGeometry(GeometryCombineMode.Exclude, drawingRectangleGeometry, pathGeometry);

				// Only the brush's alpha matters to an opacity mask, so the solid color is
				// arbitrary.
				var drawingBrush = new DrawingBrush(new GeometryDrawing(Brushes.Blue, null, geometryGroup));

				// The mask applies only to drawing between Push and Pop; Pop must follow the image
				// draw.
				drawingContext.PushOpacityMask(drawingBrush);
				drawingContext.DrawDrawing(new ImageDrawing { Rect = drawingRectangle, ImageSource = bitmapSource });
				drawingContext.Pop();
				return true;
            });
		}

		/// <summary>
		/// Draws the added frame at the origin at its own pixel size over the base frame; anything
		/// beyond the base frame's size is cut off. It returns false if the added container is not
		/// WPF-backed.
		/// </summary>
		public override bool TryMerge(MergeImageOptions options)
		{
			return ExecuteGraphicOperation(options.BitmapFrameContainer, true, (DrawingContext drawingContext, BitmapSource bitmapSource) =>
			{
				if (!options.BitmapFrameContainerToAdd.TryGetAs(out WpfBitmapFrame wpfBitmapFrame))
					return false;

				drawingContext.DrawDrawing(new ImageDrawing
				{
					Rect = new System.Windows.Rect(0, 0, wpfBitmapFrame.Width, wpfBitmapFrame.Height),
					ImageSource = wpfBitmapFrame.BitmapSource
				});

				return true;
			});
		}

		public override bool TryResize(ResizeImageOptions options)
		{
			// Nothing more is drawn: the scaling comes entirely from drawing the initial bitmap
			// into the target rectangle.
			return ExecuteGraphicOperation(options.BitmapFrameContainer, true, options.TargetWidth, options.TargetHeight, (DrawingContext drawingContext, BitmapSource bitmapSource) =>
			{
				return true;
			});
		}

		public override bool TryRotateFlip(RotateFlipImageOptions options)
		{
			// Each supported RotateFlipType maps to a rotation angle and per-axis mirror factors.
			// Rotation is applied first, so Rotate90FlipX rotates by 90 and then mirrors
			// horizontally. Any value without a case throws NotImplementedException.
			return ExecuteOperation(options.BitmapFrameContainer, (WpfBitmapFrame wpfBitmapFrame, out BitmapSource outBitmapSource) =>
			{
				int angle;
				int scaleTransformScaleX;
				int scaleTransformScaleY;

				switch (options.RotateFlipType)
				{
					case RotateFlipType.RotateNoneFlipNone:
						(angle, scaleTransformScaleX, scaleTransformScaleY) = (0, 1, 1);
						break;
					case RotateFlipType.Rotate90FlipNone:
						(angle, scaleTransformScaleX, scaleTransformScaleY) = (90, 1, 1);
						break;
					case RotateFlipType.Rotate180FlipNone:
						(angle, scaleTransformScaleX, scaleTransformScaleY) = (180, 1, 1);
						break;
					case RotateFlipType.Rotate270FlipNone:
						(angle, scaleTransformScaleX, scaleTransformScaleY) = (270, 1, 1);
						break;
					case RotateFlipType.RotateNoneFlipX:
						(angle, scaleTransformScaleX, scaleTransformScaleY) = (0, -1, 1);
						break;
					case RotateFlipType.Rotate90FlipX:
						(angle, scaleTransformScaleX, scaleTransformScaleY) = (90, -1, 1);
						break;
					case RotateFlipType.RotateNoneFlipY:
						(angle, scaleTransformScaleX, scaleTransformScaleY) = (0, 1, -1);
						break;
					case RotateFlipType.Rotate90FlipY:
						(angle, scaleTransformScaleX, scaleTransformScaleY) = (90, 1, -1);
						break;
					default:
						throw new NotImplementedException();
				}

				outBitmapSource = wpfBitmapFrame.BitmapSource;

				// Identity steps are skipped so RotateNoneFlipNone returns the same BitmapSource
				// without any wrapper.
				if (angle != 0)
					outBitmapSource = new TransformedBitmap(outBitmapSource, new RotateTransform(angle));

				if (scaleTransformScaleX != 1 || scaleTransformScaleY != 1)
					outBitmapSource = new TransformedBitmap(outBitmapSource, new ScaleTransform(scaleTransformScaleX, scaleTransformScaleY));

				return true;
			});
		}

		public WpfBitmapProcessorImpl(bool verifyCanShutdownDispatcher)
		{
			this.verifyCanShutdownDispatcher = verifyCanShutdownDispatcher;
		}

		public override string Name => "WPF";

		public override string Link => "https://docs.microsoft.com/en-us/dotnet/desktop/wpf/";

		/// <summary>
		/// Always available unless the constructor asked for the dispatcher check.
		/// </summary>
		public override bool IsAvailable
		{
			get
			{
				if (!verifyCanShutdownDispatcher)
					return true;

				return WpfDispatcherHandler.CanShutdownIfRequired();
			}
		}

		/// <summary>
		/// PreservePixelFormat keeps the file's native pixel format. BitmapCacheOption.None reads
		/// pixels from the stream on demand, so the stream has to stay open and readable while the
		/// returned decoder is in use.
		/// </summary>
		public override BitmapDecoder CreateDecoder(Stream stream)
		{
			WpfDispatcherHandler.Handle();

			var bitmapDecoder = System.Windows.Media.Imaging.BitmapDecoder.Create(
				stream,
				BitmapCreateOptions.PreservePixelFormat | BitmapCreateOptions.IgnoreImageCache,
				BitmapCacheOption.None);

			return new WpfBitmapDecoder(stream, WpfBitmapDecoder.GetEncodingFormat(bitmapDecoder), bitmapDecoder.Frames);
		}

		/// <summary>
		/// Wraps frames that already exist in memory; there is no source stream or known container
		/// format.
		/// </summary>
		internal static BitmapDecoder CreateDecoder(IList<System.Windows.Media.Imaging.BitmapFrame> nativeFrames)
		{
			return new WpfBitmapDecoder(Stream.Null, BitmapEncodingFormat.Unknown, nativeFrames);
		}

		/// <summary>
		/// Icon is absent from the encoder map, so it can be decoded but not encoded here.
		/// </summary>
		public override bool CanEncodeTo(BitmapEncodingFormat encodingFormat)
		{
			return WpfBitmapEncoder.encodingFormatMap.ContainsKey(encodingFormat);
		}

		public override BitmapEncoder CreateEncoder(Stream stream, BitmapEncodingFormat encodingFormat)
		{
			return new WpfBitmapEncoder(stream, encodingFormat);
		}

		/// <summary>
		/// Decodes only the first frame and asks ShouldShrink whether it exceeds the requested
		/// size. If so, it renders a smaller copy at the given DPI and re-encodes it in a new
		/// MemoryStream; otherwise it returns the input stream itself. Both paths set the input
		/// stream's Position to 0, so the stream must be seekable.
		/// </summary>
		public override Stream Shrink(Stream stream, double width, double height, double dpi)
		{
			WpfDispatcherHandler.Handle();

			var originalDecoder = System.Windows.Media.Imaging.BitmapDecoder.Create(
				stream,
				BitmapCreateOptions.PreservePixelFormat | BitmapCreateOptions.IgnoreImageCache,
				BitmapCacheOption.None);

			var originalBitmap = originalDecoder.Frames[0];

			if (BitmapProcessorImpl.ShouldShrink(originalBitmap.PixelWidth, originalBitmap.PixelHeight, width, height, dpi,
				out int targetPixelWidth, out int targetPixelHeight, out double scalingFactor))
			{
				var drawingGroup = new DrawingGroup();
				// Lower quality is used for mild reductions: a scalingFactor of 0.8 uses
				// LowQuality, while 0.3 uses HighQuality.
				RenderOptions.SetBitmapScalingMode(drawingGroup, (scalingFactor > 0.5) ? BitmapScalingMode.LowQuality : BitmapScalingMode.HighQuality);

				using (var drawingContext = drawingGroup.Open())
				{
					// The rectangle is in 96-DPI units. 300 target pixels at 192 DPI give 150
					// units, which the 192-DPI render target maps back to 300 pixels.
					var rect = new System.Windows.Rect(0, 0, targetPixelWidth * 96 / dpi, targetPixelHeight * 96 / dpi);
					drawingContext.DrawRectangle(System.Windows.Media.Brushes.Transparent, default, rect);
					drawingContext.DrawImage(originalBitmap, rect);
				}

				var drawingVisual = new DrawingVisual();
				using (var drawingContext = drawingVisual.RenderOpen())
				{
					drawingContext.DrawDrawing(drawingGroup);
				}

				var targetBitmap = new RenderTargetBitmap(targetPixelWidth, targetPixelHeight, dpi, dpi, PixelFormats.Default);
				targetBitmap.Render(drawingVisual);

				// Keeps the original container type when a matching encoder exists, with JPEG
				// saved at quality 74. Any other decoder type, such as Icon, is re-encoded as PNG.
				var encoder = (System.Windows.Media.Imaging.BitmapEncoder)(
					(originalDecoder is BmpBitmapDecoder) ? new BmpBitmapEncoder()
					: (originalDecoder is GifBitmapDecoder) ? new GifBitmapEncoder()
					: (originalDecoder is JpegBitmapDecoder) ? new JpegBitmapEncoder() { QualityLevel = 74 }
					: (originalDecoder is PngBitmapDecoder) ? new PngBitmapEncoder()
					: (originalDecoder is TiffBitmapDecoder) ? new TiffBitmapEncoder()
					: (originalDecoder is WmpBitmapDecoder) ? new WmpBitmapEncoder() : new PngBitmapEncoder());

				// The original frame's color contexts are carried over so the shrunk image keeps
				// its color profile.
				encoder.Frames.Add(System.Windows.Media.Imaging.BitmapFrame.Create(targetBitmap, null, null, originalBitmap.ColorContexts));

				var outputStream = new MemoryStream();
				encoder.Save(outputStream);

				// Both streams are rewound so the caller can read the result from the start.
				stream.Position = 0;
				outputStream.Position = 0;

				return outputStream;
			}

			stream.Position = 0;
			return stream;
		}

		/// <summary>
		/// Adapts a list of native WPF frames to the base decoder's per-frame queries. Dispose
		/// clears the list, and any later access throws ObjectDisposedException through
		/// NativeFrames.
		/// </summary>
		private sealed class WpfBitmapDecoder : BitmapDecoder<PixelFormat>
		{
			/// <summary>
			/// Maps a native decoder's container-format GUID to a library format; any GUID not
			/// listed yields Unknown in GetEncodingFormat.
			/// </summary>
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private static readonly Dictionary<Guid, BitmapEncodingFormat> encodingFormatMap =
				new Dictionary<Guid, BitmapEncodingFormat>()
				{
					{ new Guid("0af1d87e-fcfe-4188-bdeb-a7906471cbe3"), BitmapEncodingFormat.Bmp },
					{ new Guid("1f8a5601-7d4d-4cbd-9c82-1bc8d4eeb9a5"), BitmapEncodingFormat.Gif },
					{ new Guid("a3a860c4-338f-4c17-919a-fba4b5628f21"), BitmapEncodingFormat.Icon },
					{ new Guid("19e4a5aa-5662-4fc5-a0c0-1758028e1057"), BitmapEncodingFormat.Jpeg },
					{ new Guid("1b7cfaf4-713f-473c-bbcd-6137425faeaf"), BitmapEncodingFormat.Png },
					{ new Guid("163bcc30-e2e9-4f0b-961d-a3e9fdb788a3"), BitmapEncodingFormat.Tiff },
					{ new Guid("57a37caa-367a-4540-916b-f183c5093a4b"), BitmapEncodingFormat.Wmp },
				};

			/// <summary>
			/// Several native formats collapse to the nearest library format. Bgr555, Bgr565 and
			/// Bgr32 become Rgb24, Gray32Float becomes Gray16, and the 128-bit float formats become
			/// their 16-bit-per-channel counterparts.
			/// </summary>
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private static readonly Dictionary<PixelFormat, BitmapPixelFormat> fromNativePixelFormatMap = new Dictionary<PixelFormat, BitmapPixelFormat>()
				{
					{ PixelFormats.BlackWhite , BitmapPixelFormat.BlackWhite},
					{ PixelFormats.Gray2,       BitmapPixelFormat.Gray2     },
					{ PixelFormats.Gray4,       BitmapPixelFormat.Gray4     },
					{ PixelFormats.Gray8,       BitmapPixelFormat.Gray8     },
					{ PixelFormats.Gray16,      BitmapPixelFormat.Gray16    },
					{ PixelFormats.Gray32Float, BitmapPixelFormat.Gray16    },

					{ PixelFormats.Indexed1,    BitmapPixelFormat.Indexed1  },
					{ PixelFormats.Indexed2,    BitmapPixelFormat.Indexed2  },
					{ PixelFormats.Indexed4,    BitmapPixelFormat.Indexed4  },
					{ PixelFormats.Indexed8,    BitmapPixelFormat.Indexed8  },

					{ PixelFormats.Bgr555,      BitmapPixelFormat.Rgb24 },
					{ PixelFormats.Bgr565,      BitmapPixelFormat.Rgb24 },
					{ PixelFormats.Bgr24,       BitmapPixelFormat.Rgb24 },
					{ PixelFormats.Rgb24,       BitmapPixelFormat.Rgb24 },
					{ PixelFormats.Bgr101010,   BitmapPixelFormat.Rgb48 },
					{ PixelFormats.Bgr32,       BitmapPixelFormat.Rgb24 },
					{ PixelFormats.Bgra32,      BitmapPixelFormat.Bgra32  },
					{ PixelFormats.Pbgra32,     BitmapPixelFormat.Pbgra32 },
					{ PixelFormats.Rgb48,       BitmapPixelFormat.Rgb48   },
					{ PixelFormats.Rgba64,      BitmapPixelFormat.Rgba64  },
					{ PixelFormats.Prgba64,     BitmapPixelFormat.Prgba64 },
					{ PixelFormats.Rgb128Float, BitmapPixelFormat.Rgb48   },
					{ PixelFormats.Rgba128Float,BitmapPixelFormat.Rgba64  },
					{ PixelFormats.Prgba128Float,BitmapPixelFormat.Prgba64},

					{ PixelFormats.Cmyk32,      BitmapPixelFormat.Cmyk32 },
				};

			/// <summary>
			/// One native format per library format. Unlike the reverse map, it holds no lossy
			/// many-to-one entries.
			/// </summary>
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private static readonly BitmapPixelFormatMap<BitmapPixelFormat, PixelFormat> toNativePixelFormatMap = new BitmapPixelFormatMap<BitmapPixelFormat, PixelFormat>()
				{
					{ BitmapPixelFormat.BlackWhite, PixelFormats.BlackWhite },
					{ BitmapPixelFormat.Gray2,      PixelFormats.Gray2 },
					{ BitmapPixelFormat.Gray4,      PixelFormats.Gray4 },
					{ BitmapPixelFormat.Gray8,      PixelFormats.Gray8 },
					{ BitmapPixelFormat.Gray16,     PixelFormats.Gray16 },

					{ BitmapPixelFormat.Indexed1,   PixelFormats.Indexed1 },
					{ BitmapPixelFormat.Indexed2,   PixelFormats.Indexed2 },
					{ BitmapPixelFormat.Indexed4,   PixelFormats.Indexed4 },
					{ BitmapPixelFormat.Indexed8,   PixelFormats.Indexed8 },

					{ BitmapPixelFormat.Rgb24,      PixelFormats.Rgb24 },
					{ BitmapPixelFormat.Bgra32,     PixelFormats.Bgra32  },
					{ BitmapPixelFormat.Pbgra32,    PixelFormats.Pbgra32 },
					{ BitmapPixelFormat.Rgb48,      PixelFormats.Rgb48   },
					{ BitmapPixelFormat.Rgba64,     PixelFormats.Rgba64  },
					{ BitmapPixelFormat.Prgba64,    PixelFormats.Prgba64 },

					{ BitmapPixelFormat.Cmyk32,     PixelFormats.Cmyk32 },
				};

			/// <summary>
			/// Handed to the base class as its BuggyNativePixelFormatConversions set; it starts
			/// empty and nothing here adds to it.
			/// </summary>
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private static readonly HashSet<Mapping> buggyNativePixelFormatConversions = new HashSet<Mapping>();

			/// <summary>
			/// Set to null by Dispose, which NativeFrames treats as the disposed state.
			/// </summary>
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private IList<System.Windows.Media.Imaging.BitmapFrame> nativeFrames;

			internal static BitmapEncodingFormat GetEncodingFormat(System.Windows.Media.Imaging.BitmapDecoder decoder)
			{
				return encodingFormatMap.TryGetValue(decoder.CodecInfo.ContainerFormat, out var encodingFormat)
					? encodingFormat : BitmapEncodingFormat.Unknown;
			}

			/// <summary>
			/// The decoder of the first frame, used as a fallback source of container-level
			/// metadata.
			/// </summary>
			private IList<System.Windows.Media.Imaging.BitmapFrame> NativeFrames => nativeFrames ?? throw new ObjectDisposedException(nameof(WpfBitmapDecoder));
			private System.Windows.Media.Imaging.BitmapDecoder NativeDecoder => NativeFrames[0].Decoder;

			internal WpfBitmapDecoder(Stream stream, BitmapEncodingFormat encodingFormat, IList<System.Windows.Media.Imaging.BitmapFrame> nativeFrames)
				: base(stream, encodingFormat)
			{
				WpfDispatcherHandler.Handle();
				this.nativeFrames = nativeFrames;
			}

			protected override IDictionary<PixelFormat, BitmapPixelFormat> FromNativePixelFormatMap => fromNativePixelFormatMap;
			protected override BitmapPixelFormatMap<BitmapPixelFormat, PixelFormat> ToNativePixelFormatMap => toNativePixelFormatMap;
			protected override HashSet<Mapping> BuggyNativePixelFormatConversions => buggyNativePixelFormatConversions;

			protected override int FrameCount => NativeFrames.Count;

			protected override void GetSize(int frameIndex, out int width, out int height)
			{
				var nativeFrame = NativeFrames[frameIndex];
				width = nativeFrame.PixelWidth;
				height = nativeFrame.PixelHeight;
			}

			protected override void GetResolution(int frameIndex, out double dpiX, out double dpiY)
			{
				var nativeFrame = NativeFrames[frameIndex];

				dpiX = nativeFrame.DpiX;
				dpiY = nativeFrame.DpiY;
			}

			protected override PixelFormat GetNativePixelFormat(int frameIndex)
			{
				return NativeFrames[frameIndex].Format;
			}

			/// <summary>
			/// Returns null when the frame has no palette; otherwise each WPF color is cast into
			/// the library Color type in palette order.
			/// </summary>
			protected override Color[] GetPalette(int frameIndex)
			{
				var nativeBitmapPalette = NativeFrames[frameIndex].Palette;
				if (nativeBitmapPalette == null)
					return default;

				var nativePaletteColors = nativeBitmapPalette.Colors;
				var palette = new Color[nativePaletteColors.Count];

				for (int i = 0; i < palette.Length; i++)
				{
					palette[i] = (Color)nativePaletteColors[i];
				}

				return palette;
			}

			/// <summary>
			/// Only the first color context is read; a frame with none, or an empty collection,
			/// gives null.
			/// </summary>
			protected override byte[] GetColorProfile(int frameIndex)
			{
				var nativeFrame = NativeFrames[frameIndex];

				if (nativeFrame.ColorContexts == null || nativeFrame.ColorContexts.Count == 0)
					return null;

				using (var profileStream = nativeFrame.ColorContexts[0].OpenProfileStream())
				{
					return profileStream.ToArray();
				}
			}

			/// <summary>
			/// Skipped entirely unless ReadMetadata is set. Frame-level metadata is preferred, with
			/// the decoder's metadata as fallback. The result is a flattened array whose keys start
			/// with the metadata format string.
			/// </summary>
			protected override ICollection<KeyValuePair<object, object>> GetMetadata(int frameIndex)
			{
				if (!ReadMetadata)
					return null;

				var nativeFrame = NativeFrames[frameIndex];

				var nativeMetadata = (BitmapMetadata)nativeFrame.Metadata ?? NativeDecoder?.Metadata;

				return (nativeMetadata == null) ? null : EnumerateMetadata(nativeMetadata.Format, nativeMetadata).ToArray();
			}

			/// <summary>
			/// Walks the query tree depth-first. A nested BitmapMetadata block under query Q
			/// continues with prefix + Q as its new prefix, so its leaves get full paths. Each leaf
			/// yields its path with a (value, runtime type) tuple as the value.
			/// </summary>
			private static IEnumerable<KeyValuePair<object, object>> EnumerateMetadata(string keyPrefix, BitmapMetadata metadata)
			{
				foreach (string query in metadata)
				{
					var value = metadata.GetQuery(query);

					if (value is BitmapMetadata bitmapMetadata)
					{
						foreach (var kvp in EnumerateMetadata(keyPrefix + query, bitmapMetadata))
							yield return kvp;
					}
					else
					{
						yield return new KeyValuePair<object, object>(keyPrefix + query, (value, value.GetType()));
					}
				}
			}

			protected override int GetBitsPerPixel(PixelFormat pixelFormat) => pixelFormat.BitsPerPixel;

			/// <summary>
			/// Converts the frame to the requested pixel format when it differs. An empty rect
			/// copies the whole frame with a stride based on the full pixel width; otherwise only
			/// the rect is copied, with a stride based on the rect's width. The buffer must hold
			/// that many rows from buffer.Offset.
			/// </summary>
			protected override bool ReadPixelsNative(int frameIndex, ArraySegment<byte> buffer, PixelFormat pixelFormat, Int32Rect rect, ArrayPool<byte> arrayPool)
			{
				BitmapSource nativeFrame = NativeFrames[frameIndex];

				if (nativeFrame.Format != pixelFormat)
					nativeFrame = new FormatConvertedBitmap(nativeFrame, pixelFormat, null, 0);

				if (rect.IsEmpty)
				{
					nativeFrame.CopyPixels(buffer.Array, BitmapPixelFormatExtensions.GetStride(pixelFormat.BitsPerPixel, nativeFrame.PixelWidth), buffer.Offset);
				}
				else
				{
					nativeFrame.CopyPixels(new System.Windows.Int32Rect(rect.X, rect.Y, rect.Width, rect.Height),
						buffer.Array, BitmapPixelFormatExtensions.GetStride(pixelFormat.BitsPerPixel, rect.Width), buffer.Offset);
				}

				return true;
			}

			/// <summary>
			/// Builds a single-frame decoder holding just the chosen frame in the native form of
			/// pixelFormat. The thumbnail, metadata and color contexts are kept when a conversion
			/// is needed. It shares this decoder's Stream and EncodingFormat, and returns null when
			/// pixelFormat has no native mapping.
			/// </summary>
			internal override BitmapDecoder Clone(int frameIndex, BitmapPixelFormat pixelFormat)
			{
				var nativeFrame = NativeFrames[frameIndex];

				if (toNativePixelFormatMap.TryGetValue(pixelFormat, out var bitmapPixelFormatAdjusted))
				{
					var nativePixelFormat = bitmapPixelFormatAdjusted.PixelFormat;

					if (nativeFrame.Format != nativePixelFormat)
					{
						nativeFrame = System.Windows.Media.Imaging.BitmapFrame.Create(new FormatConvertedBitmap(nativeFrame, nativePixelFormat, null, 0),
							nativeFrame.Thumbnail, (BitmapMetadata)nativeFrame.Metadata, nativeFrame.ColorContexts);
					}

					return new WpfBitmapDecoder(Stream, EncodingFormat, new System.Windows.Media.Imaging.BitmapFrame[] { nativeFrame });
				}

				return null;
			}

			public override void Dispose()
			{
				if (nativeFrames != null)
				{
					nativeFrames = null;
				}

				base.Dispose();
			}
		}

		/// <summary>
		/// Accumulates frames in a native WPF encoder. Nothing reaches the output stream until
		/// Dispose, which saves once and then releases the native encoder.
		/// </summary>
		internal sealed class WpfBitmapEncoder : BitmapEncoder<PixelFormat>
		{
			/// <summary>
			/// The encodable container formats; the constructor's lookup throws
			/// KeyNotFoundException for any other format, including Icon and Unknown.
			/// </summary>
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal static readonly Dictionary<BitmapEncodingFormat, Guid> encodingFormatMap = new Dictionary<BitmapEncodingFormat, Guid>()
			{
				{ BitmapEncodingFormat.Bmp,  new Guid("0af1d87e-fcfe-4188-bdeb-a7906471cbe3") },
				{ BitmapEncodingFormat.Gif,  new Guid("1f8a5601-7d4d-4cbd-9c82-1bc8d4eeb9a5") },
				{ BitmapEncodingFormat.Jpeg, new Guid("19e4a5aa-5662-4fc5-a0c0-1758028e1057") },
				{ BitmapEncodingFormat.Png,  new Guid("1b7cfaf4-713f-473c-bbcd-6137425faeaf") },
				{ BitmapEncodingFormat.Tiff, new Guid("163bcc30-e2e9-4f0b-961d-a3e9fdb788a3") },
				{ BitmapEncodingFormat.Wmp,  new Guid("57a37caa-367a-4540-916b-f183c5093a4b") },
			};

			/// <summary>
			/// Per-format maps from a library pixel format to the native format to write, plus a
			/// converter where the bytes must change. For Bmp, Prgba64 runs through
			/// Prgba64ToRgba64, Rgba64ToRgba32 and Rb32Swap to end as Bgra32. Tiff turns indexed
			/// formats into Bgra32, and Unknown is the generic one-to-one map.
			/// </summary>
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal static readonly Dictionary<BitmapEncodingFormat, BitmapPixelFormatMap<BitmapPixelFormat, PixelFormat>> toNativePixelFormatMap =
				new Dictionary<BitmapEncodingFormat, BitmapPixelFormatMap<BitmapPixelFormat, PixelFormat>>()
				{
					{ BitmapEncodingFormat.Bmp, new BitmapPixelFormatMap<BitmapPixelFormat, PixelFormat>()
						{
							{ BitmapPixelFormat.Gray16,   PixelFormats.Gray8,   BitmapPixelFormatConverter.Gray16ToGray8 },
							{ BitmapPixelFormat.Pbgra32,  PixelFormats.Bgra32,  BitmapPixelFormatConverter.Pbgra32ToBgra32 },
							{ BitmapPixelFormat.Rgb48,    PixelFormats.Rgb24,   BitmapPixelFormatConverter.Rgb48ToRgb24 },
							{ BitmapPixelFormat.Rgba64,   PixelFormats.Bgra32,  BitmapPixelFormatConverter.Compose(BitmapPixelFormatConverter.Rgba64ToRgba32, BitmapPixelFormatConverter.Rb32Swap) },
							{ BitmapPixelFormat.Prgba64,  PixelFormats.Bgra32,  BitmapPixelFormatConverter.Compose(BitmapPixelFormatConverter.Prgba64ToRgba64, BitmapPixelFormatConverter.Rgba64ToRgba32, BitmapPixelFormatConverter.Rb32Swap) },
						} },
					{ BitmapEncodingFormat.Tiff, new BitmapPixelFormatMap<BitmapPixelFormat, PixelFormat>()
						{
							{ BitmapPixelFormat.Indexed1, PixelFormats.Bgra32, BitmapPixelFormatConverter.Indexed1ToBgra32 },
							{ BitmapPixelFormat.Indexed2, PixelFormats.Bgra32, BitmapPixelFormatConverter.Indexed2ToBgra32 },
							{ BitmapPixelFormat.Indexed4, PixelFormats.Bgra32, BitmapPixelFormatConverter.Indexed4ToBgra32 },
							{ BitmapPixelFormat.Indexed8, PixelFormats.Bgra32, BitmapPixelFormatConverter.Indexed8ToBgra32 },
						} },
					{ BitmapEncodingFormat.Unknown, new BitmapPixelFormatMap<BitmapPixelFormat, PixelFormat>()
						{
							{ BitmapPixelFormat.BlackWhite, PixelFormats.BlackWhite },
							{ BitmapPixelFormat.Gray2,      PixelFormats.Gray2 },
							{ BitmapPixelFormat.Gray4,      PixelFormats.Gray4 },
							{ BitmapPixelFormat.Gray8,      PixelFormats.Gray8 },
							{ BitmapPixelFormat.Gray16,     PixelFormats.Gray16 },

							{ BitmapPixelFormat.Indexed1,   PixelFormats.Indexed1 },
							{ BitmapPixelFormat.Indexed2,   PixelFormats.Indexed2 },
							{ BitmapPixelFormat.Indexed4,   PixelFormats.Indexed4 },
							{ BitmapPixelFormat.Indexed8,   PixelFormats.Indexed8 },

							{ BitmapPixelFormat.Rgb24,      PixelFormats.Rgb24 },
							{ BitmapPixelFormat.Bgra32,     PixelFormats.Bgra32  },
							{ BitmapPixelFormat.Pbgra32,    PixelFormats.Pbgra32 },
							{ BitmapPixelFormat.Rgb48,      PixelFormats.Rgb48   },
							{ BitmapPixelFormat.Rgba64,     PixelFormats.Rgba64  },
							{ BitmapPixelFormat.Prgba64,    PixelFormats.Prgba64 },

							{ BitmapPixelFormat.Cmyk32,     PixelFormats.Cmyk32 },
						} },
				};

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private System.Windows.Media.Imaging.BitmapEncoder nativeEncoder;
			/// <summary>
			/// Created on the first frame that carries a color profile and disposed together with
			/// the encoder.
			/// </summary>
			private WpfColorContextPackage colorContextPackage;

			private System.Windows.Media.Imaging.BitmapEncoder NativeEncoder => nativeEncoder ?? throw new ObjectDisposedException(nameof(WpfBitmapEncoder));

			internal WpfBitmapEncoder(Stream stream, BitmapEncodingFormat encodingFormat)
				: base(stream, encodingFormat)
			{
				WpfDispatcherHandler.Handle();

				nativeEncoder = System.Windows.Media.Imaging.BitmapEncoder.Create(encodingFormatMap[encodingFormat]);

				// Wmp output is forced to lossless encoding.
				if (encodingFormat == BitmapEncodingFormat.Wmp)
					((WmpBitmapEncoder)nativeEncoder).Lossless = true;
			}

			protected override IDictionary<BitmapEncodingFormat, BitmapPixelFormatMap<BitmapPixelFormat, PixelFormat>> ToNativePixelFormatMap => toNativePixelFormatMap;
			protected override int GetBitsPerPixel(PixelFormat pixelFormat) => pixelFormat.BitsPerPixel;

			/// <summary>
			/// Wraps the pinned buffer as a BitmapSource, defaulting NaN DPI to 96, and converts it
			/// to destinationPixelFormat when that differs. The frame is added with its metadata
			/// and color profile attached. The value named bufferOffset is passed as the buffer
			/// size, stride × height bytes from buffer.Offset.
			/// </summary>
			protected override void WriteFrameNative(BitmapFrame bitmapFrame, ArraySegment<byte> buffer, PixelFormat sourcePixelFormat, PixelFormat destinationPixelFormat)
			{
				int width = bitmapFrame.Width;
				int height = bitmapFrame.Height;
				int stride = BitmapPixelFormatExtensions.GetStride(sourcePixelFormat.BitsPerPixel, width);
				int bufferOffset = stride * height;

				BitmapSource nativeBitmap;

				using (BitmapProcessorImpl.BufferPinner bufferPinner = BitmapProcessorImpl.PinBuffer(buffer.Array, buffer.Offset, out IntPtr pointer))
				{
					nativeBitmap = BitmapSource.Create(width, height, (double.IsNaN(bitmapFrame.DpiX) ? 96 : bitmapFrame.DpiX), (double.IsNaN(bitmapFrame.DpiY) ? 96 : bitmapFrame.DpiY),
						sourcePixelFormat, GetBitmapPalette(bitmapFrame.Palette), pointer, bufferOffset, stride);
				}

				if (destinationPixelFormat != sourcePixelFormat)
					nativeBitmap = new FormatConvertedBitmap(nativeBitmap, destinationPixelFormat, null, 0);

				NativeEncoder.Frames.Add(System.Windows.Media.Imaging.BitmapFrame.Create(nativeBitmap, null, GetMetadata(bitmapFrame.Metadata), GetColorContext(bitmapFrame.ColorProfile)));
			}

			/// <summary>
			/// Saving happens only while nativeEncoder is non-null, so a second Dispose writes
			/// nothing; the color-profile package is released after the save.
			/// </summary>
			public override void Dispose()
			{
				if (nativeEncoder != null)
				{
					nativeEncoder.Save(Stream);

					nativeEncoder = null;

					if (colorContextPackage != null)
					{
						((IDisposable)colorContextPackage).Dispose();
						colorContextPackage = null;
					}
				}

				base.Dispose();
			}

			/// <summary>
			/// A null palette yields no BitmapPalette.
			/// </summary>
			private static BitmapPalette GetBitmapPalette(Color[] palette)
			{
				return (palette == null) ? default : new BitmapPalette(Array.ConvertAll(palette, color => (System.Windows.Media.Color)color));
			}

			/// <summary>
			/// Metadata is written only when WriteMetadata is set, a collection was given and the
			/// target is Png or Tiff. Every other format returns null, so frames are saved without
			/// metadata. Keys are used through ToString as query paths.
			/// </summary>
			private BitmapMetadata GetMetadata(ICollection<KeyValuePair<object, object>> bitmapMetadata)
			{
				if (!WriteMetadata || bitmapMetadata == null)
					return null;

				string containerFormat = null;

				switch (EncodingFormat)
				{
					case BitmapEncodingFormat.Png: containerFormat = "png"; break;
					case BitmapEncodingFormat.Tiff: containerFormat = "tiff"; break;
				}

				if (containerFormat == null)
					return null;

				var metadata = new BitmapMetadata(containerFormat);

				foreach (var kvp in bitmapMetadata)
				{
					metadata.SetQuery(kvp.Key.ToString(), kvp.Value);
				}

				return metadata;
			}

			/// <summary>
			/// A profile that the package could not turn into a ColorContext yields null, so the
			/// frame is written without one.
			/// </summary>
			private ReadOnlyCollection<ColorContext> GetColorContext(byte[] colorProfile)
			{
				if (colorProfile == null)
					return null;

				if (colorContextPackage == null)
					colorContextPackage = new WpfColorContextPackage();

				var colorContext = colorContextPackage.GetColorContext(colorProfile);
				return (colorContext != null) ? Array.AsReadOnly(new[] { colorContext }) : null;
			}
		}

		/// <summary>
		/// Lets encoded frames carry ICC profiles by storing them as parts of an in-memory package
		/// registered in PackageStore, so a pack URI can address them. Identical profile bytes
		/// reuse one part and one ColorContext.
		/// </summary>
		private sealed class WpfColorContextPackage : IDisposable
		{
			/// <summary>
			/// Compares arrays by content and hashes every byte, so lookup cost grows with profile
			/// size.
			/// </summary>
			private sealed class ByteArrayEqualityComparer : IEqualityComparer<byte[]>
			{
				public static readonly ByteArrayEqualityComparer Instance = new ByteArrayEqualityComparer();

				public bool Equals(byte[] x, byte[] y)
				{
					if (x.Length != y.Length)
						return false;

					for (int i = 0; i < x.Length; i++)
					{
						if (x[i] != y[i])
							return false;
					}

					return true;
				}

				public int GetHashCode(byte[] obj)
				{
					var hashCode = new HashCode();

					for (int i = 0; i < obj.Length; i++)
					{
						hashCode.Add(obj[i]);
					}

					return hashCode.ToHashCode();
				}
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private static int idCounter;
			/// <summary>
			/// Keyed by profile content; null values record profiles whose ColorContext failed, so
			/// they are not retried.
			/// </summary>
			private readonly Dictionary<byte[], ColorContext> colorContexts = new Dictionary<byte[], ColorContext>(ByteArrayEqualityComparer.Instance);
			private readonly Uri uri;
			private readonly MemoryStream packageStream;
			private readonly Package package;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private int embeddedColorProfileIdCounter;

			internal Uri PackUri { get; }

			internal WpfColorContextPackage()
			{
				var packageString = "color://package" + Interlocked.Increment(ref idCounter) + "/";
				uri = new Uri(packageString);
				PackUri = FontUriHelper.CreatePackUri(packageString);

				packageStream = new MemoryStream();
				package = Package.Open(packageStream, FileMode.Create);
				PackageStore.AddPackage(uri, package);
			}

			/// <summary>
			/// On a cache miss it writes the bytes to a new part /colorProfileN.icc and builds a
			/// ColorContext from its pack URI. Two frames with the same profile share
			/// /colorProfile1.icc, while a different profile gets /colorProfile2.icc. Construction
			/// failures are swallowed and cached as null.
			/// </summary>
			public ColorContext GetColorContext(byte[] profileBytes)
			{
				if (!colorContexts.TryGetValue(profileBytes, out var result))
				{
					string id = "/colorProfile" + Interlocked.Increment(ref embeddedColorProfileIdCounter) + ".icc";
					var relativeId = new Uri(id, UriKind.Relative);

					if (!package.PartExists(relativeId))
					{
						using (var stream = package.CreatePart(relativeId, "application/octet-stream").GetStream())
						{
							stream.WriteByteArray(profileBytes);
						}
					}

					try
					{
						result = new ColorContext(new Uri(FontUriHelper.CreatePackUri(PackUri, id, null)));
					}
					catch
					{
						result = null;
					}

					colorContexts.Add(profileBytes, result);
				}

				return result;
			}

			/// <summary>
			/// Closing packageStream makes CanWrite false, so a repeated Dispose does nothing; the
			/// package is unregistered before it is closed.
			/// </summary>
			public void Dispose()
			{
				if (packageStream.CanWrite)
				{
					PackageStore.RemovePackage(uri);
					package.Close();
					packageStream.Close();
				}
			}
		}
	}
}

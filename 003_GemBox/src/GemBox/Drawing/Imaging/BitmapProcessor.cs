/*
 * Runs imaging operations against an ordered list of back ends and returns the first success. Each
 * back end is either a working implementation or a placeholder that reports itself unavailable.
 * The Execute overloads loop over that list, skip unavailable entries, record each failure by
 * index and finally throw a single combined exception. Options-based operations get two full
 * passes, with the pass number kept on the options object. Stream-based helpers rewind the shared
 * input stream, or rewind and truncate the output stream, before every attempt, because an earlier
 * back end may have read from or written to it. Adjust and Convert build on Decode and Encode by
 * decoding, transforming the first frame and re-encoding.
 */
using System;
using System.Buffers;
using System.IO;
using System.Runtime.ExceptionServices;
using GemBox.Drawing.Imaging.Impl;
using GemBox.Drawing.Imaging.Options;
using GemBox.Drawing.Imaging.PixelConverters;

namespace GemBox.Drawing.Imaging
{
	internal class BitmapProcessor
	{
		internal static readonly BitmapProcessorImpl WpfImpl = WpfInterop.HasWpf ? CreateWpfImpl(true) : new NotAvailableBitmapProcessorImpl("WPF", "https://docs.microsoft.com/en-us/dotnet/desktop/wpf/");
		internal static readonly BitmapProcessorImpl WpfUnsafeImpl = WpfInterop.HasWpf ? CreateWpfImpl(false) : new NotAvailableBitmapProcessorImpl("WPF", "https://docs.microsoft.com/en-us/dotnet/desktop/wpf/");
		internal static readonly BitmapProcessorImpl GdiPlusImpl = GdiPlusInterop.CanUseGdiPlus ? CreateGdiPlusImpl() : new NotAvailableBitmapProcessorImpl("System.Drawing", "https://docs.microsoft.com/en-us/dotnet/api/system.drawing");
		internal static readonly BitmapProcessorImpl SkiaImpl = SkiaInterop.HasSkia ? CreateSkiaImpl() : new NotAvailableBitmapProcessorImpl("SkiaSharp", "https://www.nuget.org/packages/SkiaSharp/");
		internal static readonly BitmapProcessorImpl ImageSharpImpl = new NotAvailableBitmapProcessorImpl("ImageSharp", "https://github.com/SixLabors/ImageSharp/");
		internal static readonly BitmapProcessorImpl DefaultImpl = new DefaultBitmapProcessorImpl();
		/// <summary>
		/// The order here is the order of attempts, so earlier back ends take priority; DefaultImpl
		/// comes last as the fallback. ImageSharpImpl is always the unavailable placeholder.
		/// </summary>
		internal static readonly BitmapProcessorImpl[] DefaultImpls = new[] { WpfImpl, GdiPlusImpl, SkiaImpl, ImageSharpImpl, DefaultImpl };
		internal static readonly BitmapProcessor Default = new BitmapProcessor();

		private readonly BitmapProcessorImpl[] bitmapProcessorImpls;

		internal BitmapProcessor() : this(DefaultImpls)
		{
			Info.Out.WriteLine("Bitmap processors are initializing...");

			foreach (var processorImpl in DefaultImpls)
				Info.Out.WriteLine("{0}: {1}", processorImpl.Name, processorImpl.IsAvailable ? "Available" : "Unavailable");
		}

		internal BitmapProcessor(BitmapProcessorImpl[] bitmapProcessorImpls)
		{
			this.bitmapProcessorImpls = bitmapProcessorImpls;
		}

		private static BitmapProcessorImpl CreateWpfImpl(bool verifyCanShutdownDispatcher) => new WpfBitmapProcessorImpl(verifyCanShutdownDispatcher);

		private static BitmapProcessorImpl CreateGdiPlusImpl() => new GdiPlusBitmapProcessorImpl();

		private static BitmapProcessorImpl CreateSkiaImpl() => new SkiaBitmapProcessorImpl();

		public TOutput Decode<TParam, TOutput>(Stream stream, TParam parameter, Func<BitmapDecoder, TParam, TOutput> func)
		{
			return Execute<TOutput>(processorImpl =>
			{
				// Each attempt rewinds the stream so a back end starts at the beginning even if a
				// previous one read part of it.
				stream.Position = 0;

				using (var decoder = processorImpl.CreateDecoder(stream))
					return new Result<TOutput>(func(decoder, parameter));
			}, "Bitmap decoding");
		}

		public BitmapDecoder LoadImage(Stream stream)
		{
			var encodingFormat = BitmapDecoder.GetEncodingFormat(stream, out _);
			var options = new DecodeImageOptions() { BitmapEncodingFormat = encodingFormat, InputStream = stream };
			return Decode(options);
		}

		public void Encode<TInput>(Stream stream, BitmapEncodingFormat encodingFormat, TInput input, Action<BitmapEncoder, TInput> action)
		{
			Execute<object>(processorImpl =>
			{
				stream.Position = 0;
				// Truncating removes partial output left by a back end that failed halfway.
				stream.SetLength(0);

				if (!processorImpl.CanEncodeTo(encodingFormat))
					return new Result<object>(new NotSupportedException("Bitmap encoding format '" + encodingFormat.ToString() + "' is not supported."));

				using (var encoder = processorImpl.CreateEncoder(stream, encodingFormat))
				{
					action(encoder, input);
					return new Result<object>((object)null);
				}
			}, "Bitmap encoding");
		}

		public Stream Shrink(Stream stream, double width, double height, double dpi)
		{
			return Execute<Stream>(processorImpl =>
			{
				stream.Position = 0;
				return new Result<Stream>(processorImpl.Shrink(stream, width, height, dpi));
			}, "Bitmap shrinking");
		}

		public Stream RasterizeMetafile(Stream stream, double scaleFactor)
		{
			// Unlike the other operations, this loop does not check IsAvailable and does not
			// collect errors; it returns null when no back end rasterizes the metafile.
			for (int i = 0; i < bitmapProcessorImpls.Length; i++)
			{
				if (bitmapProcessorImpls[i].TryRasterizeMetafile(stream, scaleFactor, out var result))
					return result;
			}

			return null;
		}

		public Stream Adjust(Stream stream, double cropLeft, double cropTop, double cropRight, double cropBottom, double brightness, double contrast, double opacity, int? transparentColorArgb, ArrayPool<byte> arrayPool = null)
		{
			var crop = new Thickness(cropLeft, cropTop, cropRight, cropBottom);

			// Crop values are fractions of the image size, and negative values (which extend the
			// image) count as zero here. If opposite sides together remove the whole width or
			// height, for example left 0.6 plus right 0.5 = 1.1, nothing is left and null is
			// returned.
			if (Math.Max(crop.Left, 0) + Math.Max(crop.Right, 0) >= 1 || Math.Max(crop.Top, 0) + Math.Max(crop.Bottom, 0) >= 1)
				return null;

			// With no crop and neutral settings, the input stream is returned unchanged without
			// decoding it.
			if (crop == default(Thickness) && brightness == 0 && contrast == 0 && opacity == 1 && !transparentColorArgb.HasValue)
				return stream;

			// Only the adjustments that were requested get a converter; the others are passed as
			// null into Compose.
			var converter = BitmapPixelFormatConverter.Compose(
				contrast != 0 || brightness != 0 ? new Bgra32ContrastBrightnessConverter(contrast, brightness) : null,
				opacity != 1 ? new Bgra32OpacityConverter(opacity) : null,
				transparentColorArgb.HasValue ? CreateTransparentColorConverter(transparentColorArgb.GetValueOrDefault()) : null);

			arrayPool ??= ArrayPool<byte>.Shared;

			return Decode<(Thickness, BitmapPixelFormatConverter, ArrayPool<byte>, BitmapProcessor), Stream>(stream, (crop, converter, arrayPool, this), Adjust);
		}

		public Stream Convert(Stream stream, BitmapEncodingFormat encodingFormat)
		{
			// The lambda returns null when the image is already in the requested format, and the
			// ?? then falls back to the original stream.
			Stream result = Decode<BitmapEncodingFormat, MemoryStream>(stream, encodingFormat, (decoder, format) =>
			{
				if (decoder.EncodingFormat == format)
					return null;

				var output = new MemoryStream();
				Encode<BitmapDecoder>(output, format, decoder, (encoder, d) => encoder.WriteFrame(d.Frames[0], null, BitmapPixelFormat.Default, null, null));
				return output;
			}) ?? stream;

			if (result.CanSeek)
				result.Position = 0;

			return result;
		}

		public BitmapDecoder Decode(DecodeImageOptions options) => Execute<DecodeImageOptions, BitmapDecoder>(options, x => x.TryDecode, "Bitmap decoding");

		public void Encode(EncodeImageOptions options) => Execute<EncodeImageOptions>(options, x => x.TryEncode, "Bitmap encoding");

		public void Crop(CropImageOptions options) => Execute<CropImageOptions>(options, x => x.TryCrop, "Bitmap cropping");

		public void RemovePixels(RemovePixelsImageOptions options) => Execute<RemovePixelsImageOptions>(options, x => x.TryRemovePixels, "Bitmap removing pixels");

		public void Merge(MergeImageOptions options) => Execute<MergeImageOptions>(options, x => x.TryMerge, "Bitmap merging");

		public void Resize(ResizeImageOptions options) => Execute<ResizeImageOptions>(options, x => x.TryResize, "Bitmap resizing");

		public void RotateFlip(RotateFlipImageOptions options) => Execute<RotateFlipImageOptions>(options, x => x.TryRotateFlip, "Bitmap rotate & flipping");

		/// <summary>
		/// Decodes the first frame into Bgra32 pixels, cropped to rect and run through the composed
		/// converter, adds transparent padding for negative crop values, and re-encodes the result
		/// as PNG into a new MemoryStream.
		/// </summary>
		private static Stream Adjust(BitmapDecoder decoder, (Thickness Crop, BitmapPixelFormatConverter Converter, ArrayPool<byte> ArrayPool, BitmapProcessor Processor) parameters)
		{
			var stream = new MemoryStream();
			var frame = decoder.Frames[0];
			var frameWidth = frame.Width;
			var frameHeight = frame.Height;
			var isCropExtending = IsCropExtending(frameWidth, frameHeight, parameters.Crop, out var width, out var height, out var rect, out var left, out var top, out var right, out var bottom);
			var arrayPool = parameters.ArrayPool;

			frame.ReadPixels(buffer =>
			{
				var pixels = ResizeableArray<byte>.Create(buffer, (ArrayPool<byte>)null, false);

				try
				{
					if (isCropExtending)
					{
						// Bgra32 uses 4 bytes per pixel, so the padded buffer needs 4 × width ×
						// height bytes for the final extended size.
						var length = 4 * width * height;
						var extended = arrayPool.Rent(length);

						// A non-empty rect means ReadPixels delivered only the cropped area, so
						// the source dimensions become the rect's size. When rect was reset to
						// default, the full frame was read.
						if (!rect.IsEmpty)
						{
							frameWidth = rect.Width;
							frameHeight = rect.Height;
						}

						BitmapCropper.ExtendBgra32(buffer.Array, buffer.Offset, extended, 0, frameWidth, frameHeight, top, left, right, bottom);
						buffer = new ArraySegment<byte>(extended, 0, length);
						pixels = ResizeableArray<byte>.Create(buffer, (ArrayPool<byte>)null, true);
					}

					// The color profile is kept only when the underlying color space is RGB
					// (indexed counts as RGB), because the pixels written here are always Bgra32.
					var adjustedFrame = BitmapFrame.Create(width, height, BitmapPixelFormat.Bgra32, pixels.Value, null, frame.PixelFormat.GetUnderlyingColorSpaceType() == ColorSpaceType.Rgb ? frame.ColorProfile : null, frame.DpiX, frame.DpiY, null);

					parameters.Processor.Encode<BitmapFrame>(stream, BitmapEncodingFormat.Png, adjustedFrame, (encoder, f) => encoder.WriteFrame(f, null, BitmapPixelFormat.Default, null, null));
				}
				finally
				{
					pixels.Dispose();
				}
			}, BitmapPixelFormat.Bgra32, parameters.Converter, rect, arrayPool);

			stream.Position = 0;
			return stream;
		}

		/// <summary>
		/// Maps pixels that exactly match the given ARGB color to the same RGB with alpha 0. For
		/// example, 0xFFFF0000 maps opaque (255, 0, 0) to (255, 0, 0) with alpha 0.
		/// </summary>
		private static Bgra32ColorConverter CreateTransparentColorConverter(int argb)
		{
			var alpha = (byte)(argb >> 24);
			var red = (byte)(argb >> 16);
			var green = (byte)(argb >> 8);
			var blue = (byte)argb;

			return new Bgra32ColorConverter(new ColorRgba(red, green, blue, alpha), new ColorRgba(red, green, blue, 0));
		}

		/// <summary>
		/// Turns fractional crop values into a pixel rectangle to read, plus padding for each
		/// negative side. Example: width 100, left 0.1 and right −0.2 give rectLeft = 10 and
		/// rectRight = (int)(−19.5) = −19. That becomes a padding of 19 with rectRight 0, so rect
		/// is (10, 0, 90, 50) for height 50 and outWidth = 90 + 19 = 109.
		/// </summary>
		private static bool IsCropExtending(int width, int height, Thickness crop, out int outWidth, out int outHeight, out Int32Rect rect, out int left, out int top, out int right, out int bottom)
		{
			if (crop == default(Thickness))
			{
				outWidth = width;
				outHeight = height;
				rect = default;
				left = 0;
				top = 0;
				right = 0;
				bottom = 0;
				return false;
			}

			var rectLeft = (int)(crop.Left * width + 0.5);
			var rectTop = (int)(crop.Top * height + 0.5);
			var rectRight = (int)(crop.Right * width + 0.5);
			var rectBottom = (int)(crop.Bottom * height + 0.5);

			// The non-short-circuit | is required so that every side is clamped and its padding
			// assigned.
			var isExtending = IsCropExtending(ref rectLeft, out left) | IsCropExtending(ref rectTop, out top) | IsCropExtending(ref rectRight, out right) | IsCropExtending(ref rectBottom, out bottom);

			rect = new Int32Rect(rectLeft, rectTop, width - rectLeft - rectRight, height - rectTop - rectBottom);
			outWidth = rect.Width;
			outHeight = rect.Height;

			// A rect covering the whole frame is reset to default so the pixel read takes the full
			// frame with no crop.
			if (rect == new Int32Rect(0, 0, width, height))
				rect = default;

			if (isExtending)
			{
				outWidth += left + right;
				outHeight += top + bottom;
			}

			return isExtending;
		}

		/// <summary>
		/// Clamps a negative edge offset to zero and returns its magnitude as padding; non-negative
		/// offsets pass through with zero padding.
		/// </summary>
		private static bool IsCropExtending(ref int rectValue, out int extendValue)
		{
			if (rectValue < 0)
			{
				extendValue = -rectValue;
				rectValue = 0;
				return true;
			}

			extendValue = 0;
			return false;
		}

		/// <summary>
		/// Tries each available back end once. A result carrying an Error and a thrown exception
		/// are handled the same way: both are stored at the back end's index and the loop
		/// continues. The first result without an error is returned.
		/// </summary>
		private TResult Execute<TResult>(Func<BitmapProcessorImpl, Result<TResult>> tryFunc, string operationName)
		{
			Info.Out.WriteLine("{0} is starting...", operationName);

			Exception[] errors = null;

			for (int i = 0; i < bitmapProcessorImpls.Length; i++)
			{
				var processorImpl = bitmapProcessorImpls[i];

				if (!processorImpl.IsAvailable)
					continue;

				Info.Out.Write("Trying for {0}.", processorImpl.Name);

				try
				{
					var result = tryFunc(processorImpl);

					if (result.Error != null)
					{
						Info.Out.Write("Execution failed. Reason:{0}", result.Error.Message);
						// The errors array is allocated only on the first failure, and its size
						// matches the back-end list so that indexes line up in FillAndThrowErrors.
						errors ??= new Exception[bitmapProcessorImpls.Length];
						errors[i] = result.Error;
					}
					else
					{
						Info.Out.WriteLine("Execution succeeded");
						return result.Value;
					}
				}
				catch (Exception ex)
				{
					Info.Out.WriteLine("Execution failed. Reason:{0}", ex.Message);
					errors ??= new Exception[bitmapProcessorImpls.Length];
					errors[i] = ex;
				}
			}

			return FillAndThrowErrors<TResult>(errors, operationName);
		}

		/// <summary>
		/// Makes up to two passes over all back ends. A false return moves on to the next back end;
		/// after a full pass, IncreaseTryCount is called, and the options carry the current pass
		/// into every later try.
		/// </summary>
		private void Execute<TOptions>(TOptions options, Func<BitmapProcessorImpl, TryDelegate<TOptions>> tryFunc, string operationName) where TOptions : ImageOptionsBase
		{
			Info.Out.WriteLine("{0} is starting...", operationName);

			Exception[] errors = null;

			options.ResetTryCount();

			while (options.TryCount < 2)
			{
				for (int i = 0; i < bitmapProcessorImpls.Length; i++)
				{
					var processorImpl = bitmapProcessorImpls[i];

					try
					{
						if (!processorImpl.IsAvailable)
							continue;

						Info.Out.Write("{0}. try for {1}.", options.TryCount + 1, processorImpl.Name);

						if (tryFunc(processorImpl)(options))
						{
							Info.Out.WriteLine(" Succeeded.");
							return;
						}

						Info.Out.WriteLine(" Not successful.");
					}
					catch (ImagingExceptionContainer ex)
					{
						Info.Out.WriteLine(" Failed. Reason:{0}", ex.InnerException.Message);
						// An ImagingExceptionContainer stops every further attempt; its inner
						// exception is rethrown with its original stack trace preserved.
						ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
					}
					catch (Exception ex)
					{
						Info.Out.WriteLine(" Failed. Reason:{0}", ex.Message);
						errors ??= new Exception[bitmapProcessorImpls.Length];
						errors[i] = ex;
					}
				}

				options.IncreaseTryCount();
			}

			FillAndThrowErrors(errors, operationName);
		}

		/// <summary>
		/// Same two-pass loop as above, but returns the decoded value, and every exception,
		/// including ImagingExceptionContainer, is collected rather than rethrown.
		/// </summary>
		private TResult Execute<TOptions, TResult>(TOptions options, Func<BitmapProcessorImpl, TryDelegate<TOptions, TResult>> tryFunc, string operationName) where TOptions : ImageOptionsBase
		{
			Info.Out.WriteLine("{0} is starting...", operationName);

			Exception[] errors = null;

			options.ResetTryCount();

			while (options.TryCount < 2)
			{
				for (int i = 0; i < bitmapProcessorImpls.Length; i++)
				{
					var processorImpl = bitmapProcessorImpls[i];

					try
					{
						if (!processorImpl.IsAvailable)
							continue;

						Info.Out.Write("{0}. try for {1}.", options.TryCount + 1, processorImpl.Name);

						if (tryFunc(processorImpl)(options, out var result))
						{
							Info.Out.WriteLine(" Succeeded.");
							return result;
						}

						Info.Out.WriteLine(" Not successful.");
					}
					catch (Exception ex)
					{
						Info.Out.WriteLine(" Failed. Reason:{0}", ex.Message);
						errors ??= new Exception[bitmapProcessorImpls.Length];
						errors[i] = ex;
					}
				}

				options.IncreaseTryCount();
			}

			return FillAndThrowErrors<TResult>(errors, operationName);
		}

		private void FillAndThrowErrors(Exception[] errors, string operationName)
		{
			FillAndThrowErrors<bool>(errors, operationName);
		}

		/// <summary>
		/// Always throws an InvalidOperationException and never returns; T exists only so callers
		/// can write return. Any back end without a recorded exception, including every one when
		/// errors is null, gets the not-found sentence. The first recorded exception becomes the
		/// inner exception.
		/// </summary>
		private T FillAndThrowErrors<T>(Exception[] errors, string operationName)
		{
			errors ??= new Exception[bitmapProcessorImpls.Length];

			Exception innerException = null;
			var sb = StringBuilderCache.Acquire(16);

			sb.Append(operationName).Append(" failed. ");

			for (int i = 0; i < errors.Length; i++)
			{
				var error = errors[i];
				var processorImpl = bitmapProcessorImpls[i];

				if (error != null)
				{
					sb.AppendFormat("'{0}' threw an exception of type '{1}' and with message '{2}'. ", processorImpl.Name, error.GetType(), error.Message);

					if (innerException == null)
					{
						innerException = error;
						sb.Append("For more details about the exception, see the inner exception. ");
					}
				}
				else
				{
					sb.AppendFormat("'{0}' ({1}) was not found on the system. If the platform on which the application is running supports '{0}', make sure that your project uses it. ", processorImpl.Name, processorImpl.Link);
				}
			}

			// Removes the trailing space left by the last appended sentence.
			if (sb.Length > 0)
				sb.Length--;

			throw new InvalidOperationException(StringBuilderCache.ReleaseAndToString(sb), innerException);
		}

		/// <summary>
		/// Holds either a value or an error; a null Error means success, even when Value is null.
		/// </summary>
		private readonly struct Result<TResult>
		{
			public readonly TResult Value;
			public readonly Exception Error;

			public Result(TResult value)
			{
				Value = value;
				Error = null;
			}

			public Result(Exception error)
			{
				Value = default;
				Error = error;
			}
		}

		private readonly struct TryResult<TResult>
		{
			public readonly bool Success;
			public readonly TResult Result;

			public TryResult(bool success)
			{
				Success = success;
				Result = default;
			}

			public TryResult(bool success, TResult result) : this(success)
			{
				Result = result;
			}
		}

		private delegate bool TryDelegate<TOptions>(TOptions options);

		/// <summary>
		/// Returns false when this back end could not handle the options, which lets the caller try
		/// the next one.
		/// </summary>
		private delegate bool TryDelegate<TOptions, TResult>(TOptions options, out TResult nativeBitmap);
	}
}

/*
 * Turns an encoded image stream into a BitmapDecoder backed by SkiaSharp. CreateDecoder reads the
 * stream into native data, opens a codec over it and hands both to SkiaBitmapDecoder, which owns
 * them until Dispose. The decoder answers the base class's per-frame queries (size, native pixel
 * format, ICC profile) from the codec's Info. ReadPixelsNative decodes pixels straight into a
 * caller buffer and crops by hand when the codec cannot decode a subset. Clone re-decodes a frame
 * into another pixel format and wraps the result, re-encoded as PNG, in a fresh decoder.
 */
using SkiaSharp;
using System;
using System.IO;
using System.Diagnostics;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Buffers;

namespace GemBox.Drawing.Imaging.Impl
{
	partial class SkiaBitmapProcessorImpl
	{
		#region Methods

		/// <summary>
		/// The data must outlive the codec, so on success both pass to the decoder; when no codec
		/// recognizes the bytes, the data is disposed here and NotSupportedException is thrown.
		/// </summary>
		public override BitmapDecoder CreateDecoder(Stream stream)
		{
			var data = SKData.Create(stream);
			var codec = SKCodec.Create(data);

			if (codec is null)
			{
				data.Dispose();
				throw new NotSupportedException(this.Name + " encountered an unknown bitmap decoding error.");
			}

			return new SkiaBitmapDecoder(stream, SkiaBitmapDecoder.GetEncodingFormat(codec), data, codec);
		}
		#endregion Methods

		#region Classes

		#region SkiaBitmapDecoder

		private sealed class SkiaBitmapDecoder : BitmapDecoder<SKPixelFormat>
		{
			#region Fields

			/// <summary>
			/// Maps Skia's detected container format to the library's; any format not listed, such
			/// as WebP, comes out of GetEncodingFormat as Unknown.
			/// </summary>
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private static readonly Dictionary<SKEncodedImageFormat, BitmapEncodingFormat> encodingFormatMap = new Dictionary<SKEncodedImageFormat, BitmapEncodingFormat>
			{
				{ SKEncodedImageFormat.Bmp, BitmapEncodingFormat.Bmp },
				{ SKEncodedImageFormat.Gif, BitmapEncodingFormat.Gif },
				{ SKEncodedImageFormat.Ico, BitmapEncodingFormat.Icon },
				{ SKEncodedImageFormat.Jpeg, BitmapEncodingFormat.Jpeg },
				{ SKEncodedImageFormat.Png, BitmapEncodingFormat.Png }
			};

			/// <summary>
			/// Empty set handed to the base through BuggyNativePixelFormatConversions, so no
			/// conversions are listed for this decoder.
			/// </summary>
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private static readonly HashSet<Mapping> buggyNativePixelFormatConversions = new HashSet<Mapping>();
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private SKData nativeData;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private SKCodec nativeCodec;
			#endregion Fields

			#region Methods

			internal static new BitmapEncodingFormat GetEncodingFormat(SKCodec codec) => encodingFormatMap.TryGetValue(codec.EncodedFormat, out var bitmapEncondingFormat) ? bitmapEncondingFormat : BitmapEncodingFormat.Unknown;

			#endregion Methods

			#region Properties

			/// <summary>
			/// The field is null after Dispose, which turns every codec-based query into
			/// ObjectDisposedException.
			/// </summary>
			private SKCodec NativeCodec => this.nativeCodec ?? throw new ObjectDisposedException("SkiaBitmapDecoder");
			#endregion Properties

			#region Constructors

			internal SkiaBitmapDecoder(Stream stream, BitmapEncodingFormat encodingFormat, SKData nativeData, SKCodec nativeCodec) : base(stream, encodingFormat)
			{
				this.nativeData = nativeData;
				this.nativeCodec = nativeCodec;
			}
			#endregion Constructors

			#region BitmapDecoder Members

			/// <summary>
			/// A reported count of 0 becomes 1, so the image is always seen as having at least one
			/// frame.
			/// </summary>
			protected override int FrameCount => Math.Max(this.NativeCodec.FrameCount, 1);

			protected override IDictionary<SKPixelFormat, BitmapPixelFormat> FromNativePixelFormatMap => fromNativePixelFormatMap;
			protected override BitmapPixelFormatMap<BitmapPixelFormat, SKPixelFormat> ToNativePixelFormatMap => toNativePixelFormatMap;
			protected override HashSet<Mapping> BuggyNativePixelFormatConversions => buggyNativePixelFormatConversions;

			/// <summary>
			/// frameIndex is not used: every frame reports the size from the codec's Info.
			/// </summary>
			protected override void GetSize(int frameIndex, out int width, out int height)
			{
				var info = this.NativeCodec.Info;
				width = info.Width;
				height = info.Height;
			}

			/// <summary>
			/// Resolution is not read from the file; both axes report NaN.
			/// </summary>
			protected override void GetResolution(int frameIndex, out double dpiX, out double dpiY)
			{
				dpiX = dpiY = double.NaN;
			}

			protected override SKPixelFormat GetNativePixelFormat(int frameIndex)
			{
				var info = this.NativeCodec.Info;
				return new SKPixelFormat(info.ColorType, info.AlphaType);
			}

			protected override Color[] GetPalette(int frameIndex) => null;

			/// <summary>
			/// Returns ICC bytes only for a non-sRGB color space; a missing color space, sRGB or an
			/// empty profile gives null. The bytes are copied out of native memory before the using
			/// block disposes the profile.
			/// </summary>
			protected override byte[] GetColorProfile(int frameIndex)
			{
				var info = this.NativeCodec.Info;
				var colorSpace = info.ColorSpace;

				if (colorSpace != null && !colorSpace.IsSrgb)
				{
					using (var colorProfile = colorSpace.ToProfile())
					{
						var colorProfileSize = colorProfile.Size;

						if (colorProfileSize > 0)
						{
							var bitmapProfile = new byte[colorProfileSize];
							Marshal.Copy(colorProfile.Buffer, bitmapProfile, 0, bitmapProfile.Length);

							return bitmapProfile;
						}
					}
				}

				return null;
			}

			protected override ICollection<KeyValuePair<object, object>> GetMetadata(int frameIndex) => null;

			/// <summary>
			/// Bytes per pixel times 8; for example, Bgra8888 at 4 bytes gives 32.
			/// </summary>
			protected override int GetBitsPerPixel(SKPixelFormat pixelFormat) => pixelFormat.ColorType.GetBytesPerPixel() << 3;

			/// <summary>
			/// Decodes into the caller's pinned buffer in the requested color and alpha type,
			/// optionally limited to rect and to a non-zero frame; returns true only on
			/// SKCodecResult.Success.
			/// </summary>
			protected override bool ReadPixelsNative(int frameIndex, ArraySegment<byte> buffer, SKPixelFormat pixelFormat, Int32Rect rect, ArrayPool<byte> arrayPool)
			{
				var nativeCodec = this.NativeCodec;
				var info = nativeCodec.Info;

				SKCodecResult result;

				using (BitmapProcessorImpl.PinBuffer(buffer.Array, buffer.Offset, out var ptr))
				{
					info = info
						.WithColorType(pixelFormat.ColorType)
						.WithAlphaType(pixelFormat.AlphaType);

					var options = new SKCodecOptions(SKZeroInitialized.No);

					// Skia's subset is left/top/right/bottom, so a rect at (10,20) with size 30x40
					// becomes (10,20,40,60).
					if (!rect.IsEmpty)
						options.Subset = new SKRectI(rect.X, rect.Y, rect.X + rect.Width, rect.Y + rect.Height);

					if (frameIndex != 0)
						options.FrameIndex = frameIndex;

					result = nativeCodec.GetPixels(info, ptr, options);

					// Fallback for codecs that cannot decode a subset: the whole image is decoded
					// into a pooled buffer, and BitmapCropper copies the rect out into the
					// caller's buffer.
					if (result == SKCodecResult.Unimplemented && options.HasSubset)
					{
						var bitsPerPixel = pixelFormat.ColorType.GetBytesPerPixel() << 3;
						var width = info.Width;
						var bufferLength = BitmapPixelFormatExtensions.GetStride(bitsPerPixel, width) * info.Height;

						// Rent may hand back a larger array; only the first bufferLength bytes are
						// written.
						var tempBuffer = arrayPool.Rent(bufferLength);

						try
						{
							using (BitmapProcessorImpl.PinBuffer(tempBuffer, 0, out ptr))
							{
								options.Subset = null;
								result = nativeCodec.GetPixels(info, ptr, options);

								if (result == SKCodecResult.Success)
									BitmapCropper.Crop(tempBuffer, 0, buffer.Array, buffer.Offset, width, rect, bitsPerPixel);
							}
						}
						finally
						{
							// The buffer goes back to the pool without clearing, whether or not
							// decoding succeeded.
							arrayPool.Return(tempBuffer, false);
						}
					}
				}

				return result == SKCodecResult.Success;
			}

			/// <summary>
			/// Only pixel formats in toNativePixelFormatMap can be cloned. The frame is decoded
			/// into an SKBitmap of that native format, encoded as PNG and reopened as a new decoder
			/// that shares this stream and encoding format. Returns null if the format is not
			/// mapped, decoding fails or the PNG cannot be reopened.
			/// </summary>
			internal override BitmapDecoder Clone(int frameIndex, BitmapPixelFormat pixelFormat)
			{
				if (toNativePixelFormatMap.TryGetValue(pixelFormat, out var bitmapPixelFormatMapValue))
				{
					var skPixelFormat = bitmapPixelFormatMapValue.PixelFormat;

					var nativeCodec = this.NativeCodec;

					var bitmap = new SKBitmap(nativeCodec.Info.WithColorType(skPixelFormat.ColorType).WithAlphaType(skPixelFormat.AlphaType));

					try
					{
						if (nativeCodec.GetPixels(bitmap.Info, bitmap.GetPixels(), new SKCodecOptions(frameIndex)) != SKCodecResult.Success)
							return null;

						using (var peekedPixels = bitmap.PeekPixels())
						{
							var data = peekedPixels.Encode(default(SKPngEncoderOptions));
							nativeCodec = SKCodec.Create(data);

							if (nativeCodec is null)
							{
								data.Dispose();
								return null;
							}

							// The new decoder takes ownership of the PNG data and codec; only the
							// temporary bitmap is disposed below.
							return new SkiaBitmapDecoder(this.Stream, this.EncodingFormat, data, nativeCodec);
						}
					}
					finally
					{
						bitmap.Dispose();
					}
				}

				return null;
			}

			/// <summary>
			/// The null check makes a second Dispose skip the native objects and go straight to the
			/// base.
			/// </summary>
			public override void Dispose()
			{
				if (this.nativeCodec != null)
				{
					// Dispose in reverse order of creation.
					this.nativeCodec.Dispose();
					this.nativeCodec = null;
					this.nativeData.Dispose();
					this.nativeData = null;
				}

				base.Dispose();
			}
			#endregion BitmapDecoder Members
		}
		#endregion SkiaBitmapDecoder
		#endregion Classes
	}
}

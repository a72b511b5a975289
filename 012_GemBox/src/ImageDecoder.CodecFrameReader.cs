/*
 * Adapts a SkiaSharp codec to the frame-reader base class. The base class calls the overridden
 * hooks to get the frame count, size, pixel format, ICC profile bytes and GIF timing, then calls
 * TryDecodeInto to fill buffers the caller supplies. The pixel format is a ColorKey, which pairs a
 * colour type with an alpha type and is translated through the shared ColorKey tables. The reader
 * owns its SKCodec and SKData. After Dispose, any hook that goes through GetCodec throws
 * ObjectDisposedException. CreatePngFrame re-encodes one frame as PNG and returns a new reader
 * that owns the new data.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using SkiaSharp;

internal sealed partial class ImageDecoder : CodecBase2
{
	private sealed class CodecFrameReader : CodecFrameBase<ColorKey>
	{
		internal CodecFrameReader(Stream stream, ImageFormat2 imageFormat, SKData encodedData, SKCodec codec)
			: base(stream, imageFormat)
		{
			this.encodedData = encodedData;
			this.codec = codec;
		}

		/// <summary>
		/// Only these five Skia encodings are mapped, so FormatOf returns ImageFormat2.Unknown for
		/// any other encoding.
		/// </summary>
		private static readonly Dictionary<SKEncodedImageFormat, ImageFormat2> FormatMap = new()
		{
			{ SKEncodedImageFormat.Bmp, ImageFormat2.Bmp },
			{ SKEncodedImageFormat.Gif, ImageFormat2.Gif },
			{ SKEncodedImageFormat.Ico, ImageFormat2.Icon },
			{ SKEncodedImageFormat.Jpeg, ImageFormat2.Jpeg },
			{ SKEncodedImageFormat.Png, ImageFormat2.Png },
		};

		/// <summary>
		/// This set is static, so every reader instance shares the same set through Entries.
		/// </summary>
		private static readonly HashSet<CodecFrameBase<ColorKey>.Entry> activeEntries = new();

		/// <summary>
		/// Dispose releases this data together with the codec, and it only does so when the codec
		/// is still non-null.
		/// </summary>
		private SKData? encodedData;
		private SKCodec? codec;

		internal static ImageFormat2 FormatOf(SKCodec codec)
		{
			if (!FormatMap.TryGetValue(codec.EncodedFormat, out ImageFormat2 result))
				return ImageFormat2.Unknown;

			return result;
		}

		private SKCodec GetCodec() =>
			this.codec ?? throw new ObjectDisposedException(StringResources.GetString(1104355151));

		/// <summary>
		/// At least one frame is reported even if the codec reports zero frames.
		/// </summary>
		protected override int GetFrameCount() =>
			Math.Max(this.GetCodec().FrameCount, 1);

		protected override IDictionary<ColorKey, PixelFormat2> GetFormatMap() =>
			FormatByColorKey;

		protected override BiMap<PixelFormat2, ColorKey> GetEncodingTables() =>
			ColorKeyByFormat;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		protected override HashSet<CodecFrameBase<ColorKey>.Entry> Entries =>
			activeEntries;

		/// <summary>
		/// frameIndex is not used, so every frame reports the codec's full image size.
		/// </summary>
		protected override void GetDimensions(int frameIndex, out int defaultWidth, out int defaultHeight)
		{
			SKImageInfo imageInfo = this.GetCodec().Info;
			defaultWidth = imageInfo.Width;
			defaultHeight = imageInfo.Height;
		}

		/// <summary>
		/// Resolution is not read from the codec, so both axes are reported as NaN.
		/// </summary>
		protected override void GetResolution(int frameIndex, out double dpiX, out double dpiY)
		{
			dpiX = double.NaN;
			dpiY = double.NaN;
		}

		/// <summary>
		/// Every frame reports the codec's own colour type and alpha type, whatever frameIndex is.
		/// </summary>
		protected override ColorKey GetPixelFormat(int frameIndex)
		{
			SKImageInfo imageInfo = this.GetCodec().Info;
			return new ColorKey(imageInfo.ColorType, imageInfo.AlphaType);
		}

		protected override PaletteEntry[]? GetPalette(int frameIndex) => null;

		/// <summary>
		/// This returns ICC profile bytes. For JPEG and PNG they are read again from the underlying
		/// stream by dedicated decoders; for other formats they come from the codec's colour space.
		/// </summary>
		protected override byte[]? GetEncodedData(int frameIndex)
		{
			ImageFormat2 imageFormat = this.GetFormat();

			if (imageFormat == ImageFormat2.Jpeg)
			{
				using JpegDecoder jpegDecoder = new(this.GetStream());
				return jpegDecoder.GetIccProfile();
			}

			if (imageFormat == ImageFormat2.Png)
			{
				using PngDecoder pngDecoder = new(this.GetStream());
				return pngDecoder.GetIccProfile();
			}

			return this.GetIccProfile();
		}

		private byte[]? GetIccProfile()
		{
			SKColorSpace? colorSpace = this.GetCodec().Info.ColorSpace;

			// A missing colour space or an sRGB colour space yields null, so no profile is
			// produced for sRGB.
			if (colorSpace is { IsSrgb: false })
			{
				using SKColorSpaceIccProfile iccProfile = colorSpace.ToProfile();
				long iccProfileSize = iccProfile.Size;

				// A zero-length profile also yields null, not an empty array.
				if (iccProfileSize > 0)
				{
					byte[] result = new byte[iccProfileSize];
					Marshal.Copy(iccProfile.Buffer, result, 0, result.Length);
					return result;
				}
			}

			return null;
		}

		internal override ResolutionSettings GetMetadata()
		{
			SKCodec codec = this.GetCodec();
			ResolutionSettings data = new();

			if (this.GetFormat() == ImageFormat2.Gif)
			{
				ColorTable colorTable = new();
				// The repetition count becomes a loop count: 2 repetitions give a loop count of 3,
				// and Skia's infinite value of -1 gives 0.
				colorTable.SetLoopCount((ushort)(codec.RepetitionCount + 1));
				data.SetColorProfile(colorTable);
			}

			return data;
		}

		internal override FrameMetadata? GetMetadata(int frameIndex)
		{
			SKCodec codec = this.GetCodec();

			// An index at or beyond the codec's frame count returns null. This includes frame 0
			// when the codec reports no frames, even though GetFrameCount reports 1.
			if (codec.FrameCount <= frameIndex)
				return null;

			SKCodecFrameInfo frameInfo = codec.FrameInfo[frameIndex];
			FrameMetadata data = new();

			if (this.GetFormat() == ImageFormat2.Gif)
			{
				GifFrameControl frameControl = new();
				frameControl.SetPolicy(frameInfo.DisposalMethod);
				// Skia gives the frame duration in milliseconds.
				frameControl.SetTimeout(TimeSpan.FromMilliseconds(frameInfo.Duration));
				data.SetGifControl(frameControl);
			}

			return data;
		}

		/// <summary>
		/// Bytes per pixel times 8, so a 4-byte colour type gives 32.
		/// </summary>
		protected override int GetBitsPerPixel(ColorKey pixelFormatSource) => pixelFormatSource.ColorType.GetBytesPerPixel() * 8;

		/// <summary>
		/// Decodes straight into the caller's segment using the requested colour type and alpha
		/// type. A non-empty box limits decoding to that region. If the codec returns Unimplemented
		/// for subset decoding, the whole frame is decoded into a pooled buffer and the box region
		/// is copied out of it.
		/// </summary>
		protected override bool TryDecodeInto(int frameIndex, ArraySegment<byte> arraySegment, ColorKey pixelFormatSource, BlockLayout box, ArrayPool<byte>? arrayPool)
		{
			SKCodec codec = this.GetCodec();
			SKImageInfo imageInfo = codec.Info;
			using PinnedBuffer pinnedBuffer = PinnedBuffer.PinArray(arraySegment.Array!, arraySegment.Offset, out nint dataPointer);

			imageInfo = imageInfo.WithColorType(pixelFormatSource.ColorType).WithAlphaType(pixelFormatSource.AlphaType);

			// Skia is told that the destination is not zero-filled.
			SKCodecOptions codecOptions = new(SKZeroInitialized.No);

			// SKRectI takes left, top, right and bottom, so a box at (10,20) of size 30×40 becomes
			// (10,20,40,60).
			if (!box.IsEmpty())
				codecOptions.Subset = new SKRectI(box.GetX(), box.GetY(), box.GetX() + box.GetWidth(), box.GetY() + box.GetHeight());

			// Frame 0 keeps the default frame index.
			if (frameIndex is not 0)
				codecOptions.FrameIndex = frameIndex;

			SKCodecResult codecResult = codec.GetPixels(imageInfo, dataPointer, codecOptions);

			if (codecResult == SKCodecResult.Unimplemented && codecOptions.HasSubset)
			{
				int bitsPerPixel = pixelFormatSource.ColorType.GetBytesPerPixel() * 8;
				int originalWidth = imageInfo.Width;
				// The buffer holds the full frame, stride times the full height, not just the box.
				int length = ImageMath.GetStride(bitsPerPixel, originalWidth) * imageInfo.Height;
				// arrayPool must be non-null once this fallback is reached. The rented array may
				// be larger than length.
				byte[] originalData = arrayPool!.Rent(length);

				try
				{
					using PinnedBuffer originalPinnedBuffer = PinnedBuffer.PinArray(originalData, 0, out dataPointer);
					// Clearing the subset makes the second call decode the whole frame.
					codecOptions.Subset = null;
					codecResult = codec.GetPixels(imageInfo, dataPointer, codecOptions);

					if (codecResult == SKCodecResult.Success)
						BitUnpacker2.Unpack(originalData, 0, arraySegment.Array!, arraySegment.Offset, originalWidth, box, bitsPerPixel);
				}
				finally
				{
					// The buffer goes back to the pool even if decoding or copying throws.
					arrayPool!.Return(originalData, false);
				}
			}

			return codecResult == SKCodecResult.Success;
		}

		/// <summary>
		/// Decodes the given frame into the requested colour layout, re-encodes it as PNG and wraps
		/// the result in a new reader that owns the new data and codec.
		/// </summary>
		internal override ImageReader? CreatePngFrame(int frameIndex, PixelFormat2 pixelFormat)
		{
			// A pixel format with no ColorKey entry cannot be produced, so the method returns
			// null.
			if (!ColorKeyByFormat.TryGetValue(pixelFormat, out EncodedPayload<ColorKey> payload))
				return null;

			ColorKey colorKey = payload.Value;
			SKCodec codec = this.GetCodec();

			SKImageInfo codecInfo = codec.Info;
			codecInfo = codecInfo.WithColorType(colorKey.ColorType);
			using SKBitmap recolorSourceBitmap = new(codecInfo.WithAlphaType(colorKey.AlphaType));
			// Decodes the whole frame into a bitmap that uses the requested colour type and alpha
			// type. If decoding fails, no frame is returned.
			if (codec.GetPixels(recolorSourceBitmap.Info, recolorSourceBitmap.GetPixels(), new SKCodecOptions(frameIndex)) != SKCodecResult.Success)
				return null;

			using SKPixmap recolorSourcePixmap = recolorSourceBitmap.PeekPixels();
			SKData recolorTargetData = recolorSourcePixmap.Encode(default(SKPngEncoderOptions));
			// If no codec can be created, no reader will own the encoded data, so it is disposed
			// here.
			SKCodec? recolorTargetCodec = SKCodec.Create(recolorTargetData);
			if (recolorTargetCodec is null)
			{
				recolorTargetData.Dispose();
				return null;
			}

			// The new reader shares this reader's stream and is given this reader's format, not
			// ImageFormat2.Png. It owns the new data and codec, so the caller must dispose it.
			return new CodecFrameReader(this.GetStream(), this.GetFormat(), recolorTargetData, recolorTargetCodec);
		}

		public override void Dispose()
		{
			// Setting codec to null makes a second Dispose skip this block. encodedData is
			// released only together with the codec.
			if (this.codec is not null)
			{
				this.codec.Dispose();
				this.codec = null;

				this.encodedData!.Dispose();
				this.encodedData = null;
			}

			base.Dispose();
		}
	}
}

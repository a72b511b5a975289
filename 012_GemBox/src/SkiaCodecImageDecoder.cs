/*
 * Wraps a SkiaSharp codec as a frame source that reports size, pixel format, ICC profile and GIF
 * timing, and decodes frames into caller buffers. Every query goes through GetCodec, which throws
 * once Dispose has released the codec and its encoded data. Decoding pins the target array and
 * asks Skia for the requested color and alpha type. When a subset decode is unimplemented, it
 * decodes the whole frame into a pooled buffer and copies the region out. Format conversion yields
 * a new source owning a PNG copy of the converted frame, while the lookup tables and cache set are
 * static and shared.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using SkiaSharp;

internal sealed partial class SkiaCodecImageDecoder : BitmapSourceBase
{
	private sealed partial class SkiaCodecFrameSource : PixelFormatSourceBase< PixelFormatKey >
	{
		/// <summary>
		/// Takes ownership of both data and codec; Dispose releases them together.
		/// </summary>
		internal SkiaCodecFrameSource(System.IO.Stream stream, ImageFileFormat fileFormat, SKData data, SKCodec skiaCodec) : base(stream, fileFormat)
		{
			encodedData = data;
			codec = skiaCodec;
		}

		static SkiaCodecFrameSource ()
		{
			// Only these five Skia formats map to a file format; DetectFormat reports any other as
			// Unknown.
			formatMap = new System.Collections.Generic.Dictionary< SKEncodedImageFormat, ImageFileFormat >() {{ SKEncodedImageFormat.Bmp, ImageFileFormat.Bmp }, { SKEncodedImageFormat.Gif, ImageFileFormat.Gif }, { SKEncodedImageFormat.Ico, ImageFileFormat.Icon }, { SKEncodedImageFormat.Jpeg, ImageFileFormat.Jpeg }, { SKEncodedImageFormat.Png, ImageFileFormat.Png }}; cacheEntries = new System.Collections.Generic.HashSet< PixelFormatPair >();
		}

		internal static ImageFileFormat DetectFormat(SKCodec skiaCodec)
		{
			ImageFileFormat format; if (!formatMap.TryGetValue(skiaCodec.EncodedFormat, out format)) return ImageFileFormat.Unknown; return format;
		}

		private SKCodec GetCodec()
		{
			// A null codec means Dispose has already run.
			return codec ?? throw new System.ObjectDisposedException(ResourceLookup.GetString(-59174254));
		}

		protected override int GetFrameCount()
		{
			// A codec reporting 0 frames still counts as one frame, so frame 0 is always
			// requested.
			return System.Math.Max(GetCodec().FrameCount, 1);
		}

		protected override System.Collections.Generic.IDictionary< PixelFormatKey, PixelFormatKind > GetFormatMap()
		{
			return SkiaCodecImageDecoder.KindsByFormat;
		}

		protected override BiDirectionalMap< PixelFormatKind, PixelFormatKey > GetReverseMap()
		{
			return SkiaCodecImageDecoder.FormatsByKind;
		}

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		protected override System.Collections.Generic.HashSet< PixelFormatPair > CacheEntries
		{
			get
			{
				return cacheEntries;
			}
		}

		protected override void GetImageSize(int frameIndex, out int width, out int height)
		{
			// Every frame reports the codec's overall dimensions; frameIndex is ignored.
			var info = GetCodec().Info; width = info.Width; height = info.Height;
		}

		protected override void GetScale(int frameIndex, out double horizontal, out double vertical)
		{
			// Scale is not read from the codec; both axes are reported as NaN.
			horizontal = double.NaN; vertical = double.NaN;
		}

		protected override PixelFormatKey GetPixelFormat(int frameIndex)
		{
			// The key is the codec's native color and alpha type, the same for every frame.
			var info = GetCodec().Info; return new(info.ColorType, info.AlphaType);
		}

		protected override Color32[] GetAnnotations(int frameIndex)
		{
			return null;
		}

		protected override byte[] GetIccProfile(int frameIndex)
		{
			// Only a non-sRGB color space yields a profile; sRGB, no color space or an empty
			// profile gives null.
			var colorSpace = GetCodec().Info.ColorSpace; if (colorSpace != null && colorSpace.IsSrgb == false)
			using (var profile = colorSpace.ToProfile())
			{
				var size = profile.Size; if (size > 0)
				{
					// Copies the unmanaged profile into a managed array so the bytes outlive the
					// disposed profile.
					var bytes = new byte[size]; System.Runtime.InteropServices.Marshal.Copy(profile.Buffer, bytes, 0, bytes.Length); return bytes;
				}
			}

			return null;
		}

		internal override AnimationMetadata GetAnimationMetadata()
		{
			var skiaCodec = GetCodec(); var metadata = new AnimationMetadata(); if (GetFileFormat() == ImageFileFormat.Gif)
			{
				// Adds one to the repeat count, so 2 becomes 3 and Skia's -1 for endless
				// repetition becomes 0.
				var screen = new GifLogicalScreen(); screen.SetLoopCount((ushort) (skiaCodec.RepetitionCount + 1)); metadata.SetGifLogicalScreen(screen);
			}

			return metadata;
		}

		internal override FrameMetadata GetFrameMetadata(int frameIndex)
		{
			// An index at or past FrameCount returns null, so a still image with 0 frames has no
			// metadata even for frame 0.
			var skiaCodec = GetCodec(); if (skiaCodec.FrameCount <= frameIndex) return null; var frameInfo = skiaCodec.FrameInfo[frameIndex]; var metadata = new FrameMetadata(); if (GetFileFormat() == ImageFileFormat.Gif)
			{
				var timing = new GifFrameTiming(); timing.SetDisposalMethod(frameInfo.DisposalMethod); timing.SetDelay(System.TimeSpan.FromMilliseconds(frameInfo.Duration)); metadata.SetGifTiming(timing);
			}

			return metadata;
		}

		protected override int GetBitsPerPixel(PixelFormatKey format)
		{
			// A 4-byte color type gives 32 bits per pixel.
			return format.ColorType.GetBytesPerPixel() * 8;
		}

		protected override bool DecodeFrameInto(int frameIndex, System.ArraySegment< byte > target, PixelFormatKey format, DecodeRegion region, System.Buffers.ArrayPool< byte > pool)
		{
			var skiaCodec = GetCodec();
			var info = skiaCodec.Info;
			SKCodecResult result;
			// Pinning keeps the array fixed while Skia writes through the raw pointer; the finally
			// block unpins it.
			var targetHandle = PinnedArrayHandle.Pin(target.Array, target.Offset, out var targetPointer);
			try
			{
				// Only color and alpha type change; dimensions stay those of the full image.
				info = info.WithColorType(format.ColorType).WithAlphaType(format.AlphaType);
				// Tells Skia the target is not pre-zeroed.
				var options = new SKCodecOptions(SKZeroInitialized.No);
				if (region.IsFullImage() == false)
				{
					// SKRectI takes right and bottom edges, so width and height are converted to
					// exclusive coordinates; a 10x5 region at (2,3) gives (2,3,12,8).
					options.Subset = new SKRectI(region.GetLeft(), region.GetTop(), region.GetLeft() + region.GetWidth(), region.GetTop() + region.GetHeight());
				}

				// Frame 0 is the default, so the index is set only for later frames.
				if (frameIndex != 0)
				{
					options.FrameIndex = frameIndex;
				}

				result = skiaCodec.GetPixels(info, targetPointer, options);
				if (result == SKCodecResult.Unimplemented && options.HasSubset)
				{
					var bitsPerPixel = format.ColorType.GetBytesPerPixel() * 8;
					var width = info.Width;
					// Sized for the full frame using the row stride; the rented buffer may be
					// larger.
					var size = StrideCalculator.GetStride(bitsPerPixel, width) * info.Height;
					var buffer = pool.Rent(size);
					try
					{
						using (PinnedArrayHandle.Pin(buffer, 0, out var bufferPointer))
						{
							// Clearing the subset makes the second decode produce the whole frame.
							options.Subset = null;
							result = skiaCodec.GetPixels(info, bufferPointer, options);
							// If this decode fails, the target stays untouched and result carries
							// the failure.
							if (result == SKCodecResult.Success) PixelBufferCopier.CopyRegion(buffer, 0, target.Array, target.Offset, width, region, bitsPerPixel);
						}
					}
					finally
					{
						// Returned to the pool even when decoding or copying throws.
						pool.Return(buffer);
					}
				}
			}
			finally
			{
				targetHandle.Dispose();
			}

			return result == SKCodecResult.Success;
		}

		/// <summary>
		/// Converts by decoding the given frame into the requested format and re-encoding as PNG; the new
		/// source owns that PNG data and codec.
		/// </summary>
		internal override ImageFrameSource CreateFrameFromKey(int frameIndex, PixelFormatKind kind)
		{
			// Kinds without a mapping produce no new source.
			if (SkiaCodecImageDecoder.FormatsByKind.TryGetValue(kind, out var entry))
			{
				var format = entry.Value; var skiaCodec = GetCodec();
				var info = skiaCodec.Info; info = info.WithColorType(format.ColorType);
				var bitmap = new SKBitmap(info.WithAlphaType(format.AlphaType));
				try
				{
					// On a failed decode the method returns null, and the finally block still
					// disposes the bitmap.
					if (skiaCodec.GetPixels(bitmap.Info, bitmap.GetPixels(), new SKCodecOptions(frameIndex)) != SKCodecResult.Success) return null; using (var pixmap = bitmap.PeekPixels())
					{
						// The PNG data is disposed here only if no codec can be made from it;
						// otherwise the new source owns it.
						var data = pixmap.Encode(default(SKPngEncoderOptions)); skiaCodec = SKCodec.Create(data); if (skiaCodec == null) { data.Dispose(); return null; }
						// The new source shares the stream and keeps the original file format, not
						// PNG.
						return new SkiaCodecFrameSource(GetSourceStream(), GetFileFormat(), data, skiaCodec);
					}
				}
				finally
				{
					bitmap.Dispose();
				}
			}

			return null;
		}

		public override void Dispose()
		{
			// Nulling both fields makes repeated Dispose calls harmless and makes later GetCodec
			// calls throw.
			if (codec != null)
			{
				codec.Dispose(); codec = null; encodedData.Dispose(); encodedData = null;
			}

			base.Dispose();
		}
	}
}

/*
 * Adapts an already decoded in-memory image to the pixel format decoder base. StreamFrameSource
 * reports frame count, sizes, native pixel formats, ICC profiles and GIF metadata, and decodes a
 * frame into a caller's buffer. It can also create a new source that holds a copy converted to one
 * of six target formats. Static tables, built once, map MIME types to image formats, each native
 * format to a target and each target back to one native format. PixelConverter ties a pixel type
 * to a format and turns vectors into raw bytes.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Numerics;
using System.Runtime.InteropServices;

internal sealed partial class ImageCodec : ImageCodecBase {
	private sealed partial class StreamFrameSource : PixelFormatDecoder<ImageCodec.PixelFormat2> {
		internal StreamFrameSource(Stream stream, ImageFormat3 format, ImageCore image) : base(stream, format) {
			this.image = image;
		}
		static StreamFrameSource() {
			// The lookup is ordinal, so a MIME type must match exactly, case included; anything
			// else makes ResolveFormat return Unknown.
			mimeFormats = new Dictionary<string, ImageFormat3>(StringComparer.Ordinal) { { "image/bmp", ImageFormat3.Bmp }, { "image/gif", ImageFormat3.Gif }, { "image/jpeg", ImageFormat3.Jpeg }, { "image/png", ImageFormat3.Png }, { "image/tiff", ImageFormat3.Tiff } };
			// Each native format maps to one of six targets. For example, Bgr565 and Bgr24 go to
			// Rgb24, Rgba32 and La16 go to Bgra32, and the half-float and short formats go to
			// Rgba64.
			conversionTable = new Dictionary<PixelFormat2, PixelFormat3> {
				{ PixelFormat2.A8, PixelFormat3.Bgra32 },
				{ PixelFormat2.Abgr32, PixelFormat3.Bgra32 },
				{ PixelFormat2.Argb32, PixelFormat3.Bgra32 },
				{ PixelFormat2.Bgr24, PixelFormat3.Rgb24 },
				{ PixelFormat2.Bgr565, PixelFormat3.Rgb24 },
				{ PixelFormat2.Bgra32, PixelFormat3.Bgra32 },
				{ PixelFormat2.Bgra4444, PixelFormat3.Bgra32 },
				{ PixelFormat2.Bgra5551, PixelFormat3.Bgra32 },
				{ PixelFormat2.Byte4, PixelFormat3.Bgra32 },
				{ PixelFormat2.HalfSingle, PixelFormat3.Rgba64 },
				{ PixelFormat2.HalfVector2, PixelFormat3.Rgba64 },
				{ PixelFormat2.HalfVector4, PixelFormat3.Rgba64 },
				{ PixelFormat2.L16, PixelFormat3.Gray16 },
				{ PixelFormat2.L8, PixelFormat3.Gray8 },
				{ PixelFormat2.La16, PixelFormat3.Bgra32 },
				{ PixelFormat2.La32, PixelFormat3.Rgba64 },
				{ PixelFormat2.NormalizedByte2, PixelFormat3.Bgra32 },
				{ PixelFormat2.NormalizedByte4, PixelFormat3.Bgra32 },
				{ PixelFormat2.NormalizedShort2, PixelFormat3.Rgba64 },
				{ PixelFormat2.NormalizedShort4, PixelFormat3.Rgba64 },
				{ PixelFormat2.Rg32, PixelFormat3.Rgba64 },
				{ PixelFormat2.Rgb24, PixelFormat3.Rgb24 },
				{ PixelFormat2.Rgb48, PixelFormat3.Rgb48 },
				{ PixelFormat2.Rgba1010102, PixelFormat3.Rgba64 },
				{ PixelFormat2.Rgba32, PixelFormat3.Bgra32 },
				{ PixelFormat2.Rgba64, PixelFormat3.Rgba64 },
				{ PixelFormat2.RgbaVector, PixelFormat3.Rgba64 },
				{ PixelFormat2.Short2, PixelFormat3.Rgba64 },
				{ PixelFormat2.Short4, PixelFormat3.Rgba64 }
			};
			// The reverse table holds one native format per target, and CreateConvertedFrame
			// converts to that one; for example, Bgra32 maps back to Bgra32, not to Rgba32.
			ResourceMap<PixelFormat3, PixelFormat2> reverse = new ResourceMap<PixelFormat3, PixelFormat2>();
			reverse.AddEntry(PixelFormat3.Gray8, PixelFormat2.L8);
			reverse.AddEntry(PixelFormat3.Gray16, PixelFormat2.L16);
			reverse.AddEntry(PixelFormat3.Rgb24, PixelFormat2.Rgb24);
			reverse.AddEntry(PixelFormat3.Bgra32, PixelFormat2.Bgra32);
			reverse.AddEntry(PixelFormat3.Rgb48, PixelFormat2.Rgb48);
			reverse.AddEntry(PixelFormat3.Rgba64, PixelFormat2.Rgba64);
			reverseConversionTable = reverse;
			// Because it is assigned in the static constructor, every StreamFrameSource shares
			// this one set.
			activeItems = new HashSet<PixelFormatDecoder<PixelFormat2>.ConversionKey>();
		}
		internal static ImageFormat3 ResolveFormat(INamedResource resource) {
			ImageFormat3 format;
			if (!mimeFormats.TryGetValue(resource.GetMimeType(), out format)) {
				return ImageFormat3.Unknown;
			}
			return format;
		}
		protected override IDictionary<PixelFormat2, PixelFormat3> ConversionTable() {
			return conversionTable;
		}
		protected override ResourceMap<PixelFormat3, PixelFormat2> ReverseConversionTable() {
			return reverseConversionTable;
		}
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		protected override HashSet<PixelFormatDecoder<PixelFormat2>.ConversionKey> ActiveItems {
			get {
				return activeItems;
			}
		}
		protected override int GetFrameCount() {
			return image.GetFrames().GetCount();
		}
		internal override bool PassThrough(bool value) {
			return value;
		}
		protected override void GetFrameSize(int frameIndex, out int width, out int height) {
			ImageInfo info = image.GetFrames()[frameIndex];
			width = info.GetWidth();
			height = info.GetHeight();
		}
		/// <summary>
		/// Gives the factor that turns a resolution into pixels per inch: 100 per centimetre times
		/// 2.54 is 254, and 3937 per metre times 0.0254 is about 100. Unknown units give -1.
		/// </summary>
		static double GetUnitScale(ResolutionUnit unit) {
			double scale;
			switch (unit) {
				case ResolutionUnit.AspectRatio:
					scale = 1;
					break;
				case ResolutionUnit.PixelsPerInch:
					scale = 1;
					break;
				case ResolutionUnit.PixelsPerCentimeter:
					scale = 2.54;
					break;
				case ResolutionUnit.PixelsPerMeter:
					scale = 0.0254;
					break;
				default:
					scale = -1;
					break;
			}
			return scale;
		}
		protected override PixelFormat2 GetNativeFormat(int frameIndex) {
			return ImageCodec.GetPixelFormatOf(image.GetFrames()[frameIndex]);
		}
		protected override Brush4[] GetFrameBrushes(int frameIndex) {
			return null;
		}
		protected override byte[] GetIccProfile(int frameIndex) {
			// A frame's own profile wins and the image-level one is the fallback; a missing or
			// invalid profile yields null.
			LicenseBlock profile = image.GetFrames()[frameIndex].GetDetails().GetColorProfile() ?? image.GetPalette().GetColorProfile();
			if (profile == null || !profile.IsValid()) {
				return null;
			}
			return profile.ToBytes();
		}
		internal override DocumentProperties GetImageMetadata() {
			HuffmanTableSet metadata = image.GetPalette();
			// Resolutions come from the image-level metadata; GIF images also carry a version, an
			// encoding and names in a settings object.
			DocumentProperties properties = new DocumentProperties();
			properties.SetHorizontalResolution(metadata.GetHorizontalResolution());
			properties.SetVerticalResolution(metadata.GetVerticalResolution());
			if (GetFormat() == ImageFormat3.Gif) {
				MetadataRecord2 gifMetadata = TableWriter.GetFormatMetadata(metadata);
				FontSettings settings = new FontSettings();
				settings.SetFormatVersion(gifMetadata.Version());
				settings.SetEncoding((ScopeKind)gifMetadata.Owner());
				settings.SetNames(gifMetadata.Names());
				properties.SetFormatSettings(settings);
			}
			return properties;
		}
		internal override ResourceHolder2 GetFrameMetadata(int frameIndex) {
			PendingFrame frame = image.GetFrames()[frameIndex].GetDetails();
			ResourceHolder2 holder = new ResourceHolder2();
			if (GetFormat() == ImageFormat3.Gif) {
				Snapshot gifMetadata = TableWriter.GetFormatMetadata(frame);
				ImageDecodeSettings settings = new ImageDecodeSettings();
				settings.SetTransform((FrameDisposalMethod)gifMetadata.GetTag());
				// The stored value is multiplied by 10 to give milliseconds, so 5 becomes 50 ms.
				settings.SetTimeout(TimeSpan.FromMilliseconds(gifMetadata.GetDepth() * 10));
				holder.SetResource(settings);
			}
			return holder;
		}
		protected override int GetPixelSize(PixelFormat2 format) {
			return format.GetConverter().GetBytesPerPixel();
		}
		protected override bool TryDecodeInto(int frameIndex, ArraySegment<byte> buffer, PixelFormat2 format, DecodeOptions options, ArrayPool<byte> pool) {
			ImageInfo info = image.GetFrames()[frameIndex];
			PixelFormat2 nativeFormat = ImageCodec.GetPixelFormatOf(info);
			// A frame already in the requested format is converted directly; otherwise its native
			// format converts it, and the pool is passed along. Success is reported in every case.
			if (nativeFormat == format) {
				format.Convert(info, buffer.AsSpan(), options);
			} else {
				nativeFormat.ConvertTo(info, format, buffer.AsSpan(), options, pool);
			}
			return true;
		}
		internal override ImageDecoder3 CreateConvertedFrame(int frameIndex, PixelFormat3 format) {
			CacheEntry2<PixelFormat2> entry;
			// Only target formats found in the reverse table are supported; any other format
			// returns null.
			if (reverseConversionTable.TryGetValue(format, out entry)) {
				PixelFormat2 targetFormat = entry.Value;
				ImageCore frame;
				// With several frames, the requested frame is cloned and transformed if needed,
				// and the clone is disposed once the transformed copy exists. A single-frame image
				// is transformed whole, so frameIndex is not used there.
				if (image.GetFrames().GetCount() > 1) {
					frame = image.GetFrames().CloneFrame(frameIndex);
					if (ImageCodec.GetPixelFormatOf(frame) != targetFormat) {
						using (ImageCore original = frame) {
							frame = targetFormat.Transform(original);
						}
					}
				} else {
					frame = targetFormat.Transform(image);
				}
				// The new source shares this source's stream and format, but owns the new frame
				// and disposes it.
				return new StreamFrameSource(GetStream(), GetFormat(), frame);
			}
			return null;
		}
		public override void Dispose() {
			// Nulling the field makes a second Dispose skip the image.
			if (image != null) {
				image.Dispose();
				image = null;
			}
			base.Dispose();
		}
	}
	private sealed class PixelConverter<TPixel> : PixelFormat2 where TPixel : unmanaged, IPixel<TPixel> {
		public PixelConverter() {
		}
		public override Type PixelType {
			get {
				return typeof(TPixel);
			}
		}
		protected override RawDataSource CreateConverter() {
			// A 1×1 frame is created only to read its format, and it is disposed before returning.
			using (ImageFrame<TPixel> frame = new ImageFrame<TPixel>(1, 1)) {
				return frame.GetFormat();
			}
		}
		internal override void ToColorBytes(Span<Vector4> source, Span<byte> destination) {
			// The byte span is reinterpreted as TPixel values, so any trailing bytes short of a
			// whole pixel are left untouched.
			IValueInfo<TPixel>.Instance.FromVector4(ImageCache.GetDefault(), source, MemoryMarshal.Cast<byte, TPixel>(destination), FilterOptions.Scale);
		}
	}
}

/*
 * Adapts an in-memory bfl image to a frame decoder. ImageDecoder answers frame count, sizes, pixel
 * kinds, profile bytes and metadata from that image. It also copies frame pixels into a caller's
 * buffer, cropping or converting through temporary images that it disposes. Pixel kinds map
 * many-to-one onto public pixel formats, and a six-entry reverse map picks the kind used when a
 * caller asks for a given public format. GenericPixelWriter ties a pixel type to its kind and
 * writes an Image of that type into bytes.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

internal sealed partial class ImageFormatCodec : ImageCodec
{
	/// <summary>
	/// CreateBuffer gets its result from a throwaway 1x1 buffer, which is disposed once
	/// __n7f0bb0ec35969c98fc271477 returns.
	/// </summary>
	private sealed class GenericPixelWriter<T> : PixelFormatKind
		where T : unmanaged, IPixel<T>
	{
		public override Type ElementType => typeof(T);


		protected override dyu CreateBuffer()
		{
			using (var buffer = new PixelBuffer<T>(1, 1))
				return buffer.__n7f0bb0ec35969c98fc271477();
		}


		/// <summary>
		/// The frame must really be an Image&lt;T&gt;; any other dlc makes this cast throw
		/// InvalidCastException.
		/// </summary>
		public override void __nf2f2daadab81a94a5e0ef62e(dlc frame, Span<byte> destination) =>
			((Image<T>)frame).mfe(destination);
	}


	private sealed class ImageDecoder : FrameDecoder<PixelFormatKind>
	{
		/// <summary>
		/// Ordinal comparison makes lookups case-sensitive. Any key not listed here yields Unknown
		/// in DetectFormat.
		/// </summary>
		private static readonly Dictionary<string, dcj> extensionFormats = new Dictionary<string, dcj>(StringComparer.Ordinal)
		{
			{ ChunkTypeName.agwg(-1925807961), dcj.Bmp },
			{ ChunkTypeName.agwg(-1925807368), dcj.Gif },
			{ ChunkTypeName.agwg(-1925793589), dcj.Jpeg },
			{ ChunkTypeName.agwg(-1925794013), dcj.Png },
			{ ChunkTypeName.agwg(-1925798024), dcj.Tiff },
		};

		/// <summary>
		/// Several kinds share one public format, so this map cannot simply be inverted. The static
		/// constructor registers one chosen kind per format instead.
		/// </summary>
		private static readonly Dictionary<PixelFormatKind, PixelFormat> pixelFormatMap = new Dictionary<PixelFormatKind, PixelFormat>
		{
			{ PixelFormatKind.qbj, PixelFormat.Bgra32 },
			{ PixelFormatKind.qbk, PixelFormat.Bgra32 },
			{ PixelFormatKind.qbl, PixelFormat.Bgra32 },
			{ PixelFormatKind.qbm, PixelFormat.Rgb24 },
			{ PixelFormatKind.qbn, PixelFormat.Rgb24 },
			{ PixelFormatKind.qbo, PixelFormat.Bgra32 },
			{ PixelFormatKind.qbp, PixelFormat.Bgra32 },
			{ PixelFormatKind.qbq, PixelFormat.Bgra32 },
			{ PixelFormatKind.qbr, PixelFormat.Bgra32 },
			{ PixelFormatKind.qbs, PixelFormat.Rgba64 },
			{ PixelFormatKind.qbt, PixelFormat.Rgba64 },
			{ PixelFormatKind.qbu, PixelFormat.Rgba64 },
			{ PixelFormatKind.qbv, PixelFormat.Gray16 },
			{ PixelFormatKind.qbw, PixelFormat.Gray8 },
			{ PixelFormatKind.qbx, PixelFormat.Bgra32 },
			{ PixelFormatKind.qby, PixelFormat.Rgba64 },
			{ PixelFormatKind.qbz, PixelFormat.Bgra32 },
			{ PixelFormatKind.qca, PixelFormat.Bgra32 },
			{ PixelFormatKind.qcb, PixelFormat.Rgba64 },
			{ PixelFormatKind.qcc, PixelFormat.Rgba64 },
			{ PixelFormatKind.qcd, PixelFormat.Rgba64 },
			{ PixelFormatKind.qce, PixelFormat.Rgb24 },
			{ PixelFormatKind.qcf, PixelFormat.Rgb48 },
			{ PixelFormatKind.qcg, PixelFormat.Rgba64 },
			{ PixelFormatKind.qch, PixelFormat.Bgra32 },
			{ PixelFormatKind.qci, PixelFormat.Rgba64 },
			{ PixelFormatKind.qcj, PixelFormat.Rgba64 },
			{ PixelFormatKind.qck, PixelFormat.Rgba64 },
			{ PixelFormatKind.qcl, PixelFormat.Rgba64 },
		};

		private static readonly BidirectionalMap<PixelFormat, PixelFormatKind> pixelFormatReverse;

		/// <summary>
		/// Because this set is static, every ImageDecoder instance returns the same set from
		/// ProcessedKeys.
		/// </summary>
		private static readonly HashSet<FrameDecoder<PixelFormatKind>.edx> seenKeys = new HashSet<FrameDecoder<PixelFormatKind>.edx>();

		/// <summary>
		/// The decoder owns this image: Dispose releases it, and the read paths never dispose it
		/// themselves.
		/// </summary>
		private bfl image;


		static ImageDecoder()
		{
			var reverse = new BidirectionalMap<PixelFormat, PixelFormatKind>();
			reverse.vgu(PixelFormat.Gray8, PixelFormatKind.qbw);
			reverse.vgu(PixelFormat.Gray16, PixelFormatKind.qbv);
			reverse.vgu(PixelFormat.Rgb24, PixelFormatKind.qce);
			reverse.vgu(PixelFormat.Bgra32, PixelFormatKind.qbo);
			reverse.vgu(PixelFormat.Rgb48, PixelFormatKind.qcf);
			reverse.vgu(PixelFormat.Rgba64, PixelFormatKind.qci);
			pixelFormatReverse = reverse;
		}


		internal ImageDecoder(Stream stream, dcj format, bfl image)
			: base(stream, format) =>
			this.image = image;


		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		protected override HashSet<FrameDecoder<PixelFormatKind>.edx> ProcessedKeys => seenKeys;


		internal static dcj DetectFormat(bzp source)
		{
			if (!extensionFormats.TryGetValue(source.__nc7fdd34c3367ebb0b06cec0c(), out dcj format))
				return dcj.Unknown;

			return format;
		}


		protected override IDictionary<PixelFormatKind, PixelFormat> __n42df10d1265feadfc3eaae86() =>
			pixelFormatMap;


		protected override BidirectionalMap<PixelFormat, PixelFormatKind> GetReverseMap() =>
			pixelFormatReverse;


		/// <summary>
		/// Reads the frame-collection value that the read paths compare with 1 to choose between
		/// single-frame and multi-frame handling.
		/// </summary>
		protected override int __ncabb5c1ec2791da1a4ed240a() =>
			this.image.uyc().__n51fea17ff1a651d09b90a9ba();


		internal override bool PassThrough(bool value) =>
			value;


		protected override void GetFrameSize(int index, out int width, out int height)
		{
			dlc frame = this.image.uyc()[index];
			width = frame.agbc();
			height = frame.agbe();
		}


		protected override PixelFormatKind GetPixelFormat(int index) =>
			ImageFormatCodec.qam(this.image.uyc()[index]);


		/// <summary>
		/// No frame carries a palette here.
		/// </summary>
		protected override PaletteColor[] GetPalette(int index) =>
			null;


		protected override byte[] __nb7ac402d9d650abbc2465dfd(int index)
		{
			aqh profile = this.image.uyc()[index].agbg().afiy();

			// Both a missing profile and one whose qhp() is false give null.
			if (profile == null || !profile.qhp())
				return null;

			return profile.qhq();
		}


		internal override Metadata BuildMetadata()
		{
			var source = this.image.__n353644133b1ff6991449968f();
			var metadata = new Metadata();
			metadata.nto(source.ajba());
			metadata.ntq(source.ajbc());

			// Only GIF input adds animation metadata; other formats return just the two copied
			// values.
			if (this.nef() == dcj.Gif)
			{
				var gifInfo = aeb.nvb(source);
				var animation = new abb();
				animation.ngn(gifInfo.afph());
				animation.ngp((dxy)gifInfo.afpj());
				animation.ngv(gifInfo.afpn());
				metadata.nts(animation);
			}

			return metadata;
		}


		internal override Thumbnail BuildFrameMetadata(int index)
		{
			var frameInfo = this.image.uyc()[index].agbg();
			var thumbnail = new Thumbnail();

			if (this.nef() == dcj.Gif)
			{
				var gifFrame = aeb.nvb(frameInfo);
				var frameTiming = new drs();
				frameTiming.ahuy((alz)gifFrame.rzp());
				// GIF delays count hundredths of a second, so a value of 5 becomes 50 ms.
				frameTiming.ahuw(TimeSpan.FromMilliseconds(gifFrame.rzn() * 10));
				thumbnail.ahzd(frameTiming);
			}

			return thumbnail;
		}


		protected override int GetFrameLength(PixelFormatKind format) =>
			format.qcn().ajwy();


		protected override bool __n28de45d899a2653fadd8d7fa(int index, ArraySegment<byte> buffer, PixelFormatKind format, FrameFlags flags, ArrayPool<byte> pool)
		{
			dlc frame = this.image.uyc()[index];
			var frameFormat = ImageFormatCodec.qam(frame);

			// In the fast path, the same kind with akif() true means the frame's pixels are
			// written as they are, with no temporary image.
			if (frameFormat == format && flags.akif())
			{
				format.__nf2f2daadab81a94a5e0ef62e(frame, buffer);
				return true;
			}

			bfl source = null;

			try
			{
				// With more than one frame, the requested frame is taken out as its own image, and
				// the region stage is applied to it when akif() is false. A single frame instead
				// gets a new region image from blf.wem, or is used directly when no region is
				// asked for.
				if (this.image.uyc().__n51fea17ff1a651d09b90a9ba() > 1)
				{
					source = this.image.uyc().xwr(index);

					if (!flags.akif())
						blf.wel(source, region => czc.addt(region, new PassOptions(flags.akhr(), flags.akht(), flags.akhz(), flags.akib())));
				}
				else if (!flags.akif())
					source = blf.wem(this.image, region => czc.addt(region, new PassOptions(flags.akhr(), flags.akht(), flags.akhz(), flags.akib())));
				else
					source = this.image;

				if (frameFormat != format)
				{
					// The converted image lives only for this write.
					using (var converted = format.__n325fec53a27052ecc65d5117(source))
						format.__nf2f2daadab81a94a5e0ef62e(converted.uyc().xwm(), buffer);
				}
				else
					format.__nf2f2daadab81a94a5e0ef62e(source.uyc().xwm(), buffer);
			}
			finally
			{
				// Only temporaries made here are disposed; this.image stays owned by the decoder.
				if (source != null && source != this.image)
					source.Dispose();
			}

			// Returns true on every path that does not throw.
			return true;
		}


		internal override ImageFrame CreateFrameReader(int index, PixelFormat pixelFormat)
		{
			// Only the six public formats registered in the static constructor are supported; any
			// other format yields null.
			if (!pixelFormatReverse.TryGetValue(pixelFormat, out var entry))
				return null;

			PixelFormatKind format = entry.vuy;
			bfl source;

			// A single-frame image is always converted, even when its kind already matches, so the
			// new decoder never holds this.image itself.
			if (this.image.uyc().__n51fea17ff1a651d09b90a9ba() > 1)
			{
				source = this.image.uyc().xwr(index);

				if (ImageFormatCodec.qam(source) != format)
				{
					// The extracted frame is disposed once conversion has produced its
					// replacement.
					using (bfl frame = source)
						source = format.__n325fec53a27052ecc65d5117(frame);
				}
			}
			else
				source = format.__n325fec53a27052ecc65d5117(this.image);

			// The new decoder shares the stream and format and owns source, which its Dispose
			// releases.
			return new ImageDecoder(this.nee(), this.nef(), source);
		}


		public override void Dispose()
		{
			if (this.image != null)
			{
				// Setting the field to null makes a second Dispose skip this block.
				this.image.Dispose();
				this.image = null;
			}

			base.Dispose();
		}
	}
}

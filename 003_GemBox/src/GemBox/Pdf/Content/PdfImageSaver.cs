/*
 * Writes a PDF image to a stream as a bitmap file. Save picks the output format from the options,
 * or from the image's last filter when no options are given. It then either copies the stored JPEG
 * or PNG-compatible Flate data almost unchanged, or decodes the image into a PdfBitmapFrame and
 * re-encodes it through a BitmapProcessor. The copy paths temporarily set DecodedFilterCount on
 * the image stream so that every filter but the last is decoded, and they reset it in a finally
 * block. GetEncodingFormat and the Is* checks decide when the stored data already meets the target
 * format's rules.
 */
using GemBox.Drawing;
using GemBox.Drawing.Imaging;
using GemBox.Drawing.Imaging.Jpeg;
using GemBox.Drawing.Imaging.Jpx;
using GemBox.Drawing.Imaging.Png;
using GemBox.Drawing.Imaging.Options;
using GemBox.IO;
using GemBox.Pdf.Content.Colors;
using GemBox.Pdf.Filters;
using GemBox.Pdf.Objects;
using System;
using System.Buffers;
using System.Collections.Generic;
using System.IO;

namespace GemBox.Pdf.Content
{
	internal static class PdfImageSaver
	{
		#region Methods

		/// <summary>
		/// A null bitmapProcessor or arrayPool falls back to PdfBitmapProcessor.Default or the
		/// shared pool. Any rotation or flip forces re-encoding, because the copy paths write the
		/// stored bytes unrotated.
		/// </summary>
		public static void Save(PdfImage image, Stream stream, ImageSaveOptions options, PdfContentFormatData contentFormatData, RotateFlipType rotateFlipType, BitmapProcessor bitmapProcessor, ArrayPool<byte> arrayPool = null)
		{
			if (bitmapProcessor == null)
				bitmapProcessor = PdfBitmapProcessor.Default;

			if (arrayPool == null)
				arrayPool = ArrayPool<byte>.Shared;

			BitmapEncodingFormat encodingFormatInsideContainer;
			BitmapEncodingFormat encodingFormat;
			// With options, the requested format wins, and the stored format only matters for JPEG
			// or PNG, where a match allows a copy. Without options, stored JPEG stays JPEG and
			// everything else becomes PNG. For example, a JPXDecode image yields Jpeg2000 inside
			// and PNG outside, so it is re-encoded.
			if (options != null)
			{
				encodingFormat = ToBitmapEncodingFormat(options.Format);

				if (encodingFormat is BitmapEncodingFormat.Jpeg or BitmapEncodingFormat.Png)
				{
					encodingFormatInsideContainer = GetEncodingFormat(image);
				}
				else
				{
					encodingFormatInsideContainer = BitmapEncodingFormat.Unknown;
				}
			}
			else
			{
				encodingFormatInsideContainer = GetEncodingFormat(image);
				encodingFormat = encodingFormatInsideContainer == BitmapEncodingFormat.Jpeg ? encodingFormatInsideContainer : BitmapEncodingFormat.Png;
			}

			switch (encodingFormat)
			{
				case BitmapEncodingFormat.Jpeg:
					#region Save to JPEG

					if (encodingFormatInsideContainer == BitmapEncodingFormat.Jpeg && rotateFlipType == RotateFlipType.None)
						SaveToJpeg(image, stream);
					else
						Save(image, stream, encodingFormat, contentFormatData, rotateFlipType, bitmapProcessor, arrayPool);

					#endregion
					break;
				case BitmapEncodingFormat.Png:
					#region Save to PNG

					if (encodingFormatInsideContainer == BitmapEncodingFormat.Png && rotateFlipType == RotateFlipType.None)
						SaveToPng(image, stream);
					else
						SaveToPng(image, stream, contentFormatData, rotateFlipType, bitmapProcessor, arrayPool);

					#endregion
					break;
				default:
					Save(image, stream, encodingFormat, contentFormatData, rotateFlipType, bitmapProcessor, arrayPool);
					break;
			}
		}

		/// <summary>
		/// Classifies the stored data by its last filter only, and no filter gives Unknown. A
		/// missing BitsPerComponent is treated as 0, so it fails every bit-depth test.
		/// </summary>
		private static BitmapEncodingFormat GetEncodingFormat(PdfImage image)
		{
			var filter = image.Dictionary.Stream.Filters.GetLast(out _);

			if (filter == null)
				return BitmapEncodingFormat.Unknown;

			var colorSpace = image.ColorSpace;
			var bitsPerComponent = image.BitsPerComponent ?? 0;

			switch (filter.FilterType)
			{
				case PdfFilterType.DCTDecode:
					var dctDecodeFilter = (PdfDCTDecodeFilter)filter;

					// Stored JPEG is kept only for 8-bit gray, RGB or CMYK images (device, or ICC
					// with 1, 3 or 4 colorants). The image must have no stencil, explicit or soft
					// mask, and a decode array the JPEG decoder treats as default.
					if (IsJpegColorSpace(colorSpace, out var colorantCount)
						&& bitsPerComponent == 8
						&& !image.ImageMask && image.MaskEntry == null && IsJpegDecode(image.Decode, colorantCount)
						&& image.SMaskEntry == null)
					{
						var isRgb = colorantCount == 3;
						// The color transform comes from an embedded Adobe APP14 marker first,
						// then the filter's ColorTransform, and otherwise defaults to true for
						// RGB. It must be on exactly when there are 3 colorants, so a CMYK image
						// with an Adobe transform of 1 is re-encoded.
						var isColorTransform = GetEmbeddedAdobeColorTransform(image) ?? dctDecodeFilter.ColorTransform ?? isRgb;

						if (isRgb == isColorTransform)
							return BitmapEncodingFormat.Jpeg;
					}

					break;
				case PdfFilterType.FlateDecode:
					var flateDecodeFilter = (PdfFlateDecodeFilter)filter;

					// Predictor 10 or higher selects PNG row predictors, and with matching Colors,
					// BitsPerComponent and Columns the Flate data has PNG's image data layout.
					// MaskEntry may still be a color-key array, which PNG keeps as a transparent
					// color, but it may not be a mask stream.
					if (flateDecodeFilter.Predictor >= 10
						&& IsPngColorSpace(colorSpace, out colorantCount)
						&& flateDecodeFilter.Colors == colorantCount
						&& flateDecodeFilter.BitsPerComponent == bitsPerComponent
						&& flateDecodeFilter.Columns == image.Width
						&& IsPngBitsPerComponent(bitsPerComponent, colorSpace.Family, colorantCount)
						&& !image.ImageMask && image.MaskEntry is not PdfStream
						&& IsPngColorKeyMask(image.ColorKeyMask, colorSpace.Family, colorantCount)
						&& IsPngDecode(image.Decode, colorSpace.Family, colorantCount, bitsPerComponent)
						&& image.SMaskEntry == null)
					{
						return BitmapEncodingFormat.Png;
					}

					break;
				case PdfFilterType.JPXDecode:
					// JPXDecode is reported as JPEG 2000 without further checks, and Save never
					// copies it directly.
					return BitmapEncodingFormat.Jpeg2000;
			}

			return BitmapEncodingFormat.Unknown;
		}

		/// <summary>
		/// Accepts device gray, RGB and CMYK, and ICC spaces with 1, 3 or 4 colorants. Every
		/// rejected case sets colorantCount to 0.
		/// </summary>
		private static bool IsJpegColorSpace(PdfColorSpace colorSpace, out int colorantCount)
		{
			if (colorSpace != null)
			{
				switch (colorSpace.Family)
				{
					case PdfColorSpaceFamily.DeviceGray:
					case PdfColorSpaceFamily.DeviceRGB:
					case PdfColorSpaceFamily.DeviceCMYK:
						colorantCount = colorSpace.ColorantCount;
						return true;
					case PdfColorSpaceFamily.ICCBased:
						var pdfICCBasedColorSpace = (PdfICCBasedColorSpace)colorSpace;
						colorantCount = pdfICCBasedColorSpace.ColorantCount;

						switch (colorantCount)
						{
							case 1:
							case 3 or 4:
								return true;
							default:
								colorantCount = 0;
								return false;
						}
				}
			}

			colorantCount = 0;
			return false;
		}

		/// <summary>
		/// Four-colorant images need a decode array equal, entry by entry, to
		/// JpegBitmapDecoder.CmykDecode, and a null array fails. For other counts a null array
		/// passes; otherwise each of the colorantCount entries must be exactly [0, 1].
		/// </summary>
		private static bool IsJpegDecode(DoubleInterval[] decode, int colorantCount)
		{
			if (colorantCount == 4)
			{
				if (decode == null)
					return false;

				var jpegBitmapDecoder = JpegBitmapDecoder.CmykDecode;

				if (decode.Length != jpegBitmapDecoder.Length)
					return false;

				for (int i = 0; i < decode.Length; i++)
				{
					if (decode[i] != jpegBitmapDecoder[i])
						return false;
				}
			}
			else
			{
				if (decode == null)
					return true;

				if (decode.Length != colorantCount)
					return false;

				for (int i = 0; i < decode.Length; i++)
				{
					var decodeValues = decode[i];

					if (decodeValues.Min != 0 || decodeValues.Max != 1)
						return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Returns the transform flag of an Adobe APP14 segment found before the first
		/// start-of-frame marker. It returns null when a frame header comes first or no such
		/// segment exists.
		/// </summary>
		private static bool? GetEmbeddedAdobeColorTransform(PdfImage image)
		{
			// Ignore the last JPEG filter.
			var dictionary = image.Dictionary;
			var imageStream = dictionary.Stream;
			// Decoding every filter but the last leaves the raw JPEG bytes of the DCTDecode
			// filter. The finally block restores full decoding even if reading throws.
			imageStream.DecodedFilterCount = imageStream.Filters.Count - 1;
			try
			{
				using (var imageDataStream = imageStream.Open(PdfStreamDataMode.Read, PdfStreamDataState.Decoded).AsSeekable())
				{
					foreach (var segment in JpegBitmapDecoder.EnumerateSegments(imageDataStream, 0, imageDataStream.Length))
					{
						switch (segment.Code)
						{
							case JpegMarkerCode.APP14:
								if (imageDataStream.ReadByteString("Adobe", false))
								{
									// Skips the version and two flag words (6 bytes) after the
									// signature to reach the transform byte. Any nonzero value
									// counts as true.
									imageDataStream.Position += 6;
									return imageDataStream.ReadByte() != 0;
								}

								break;
							case JpegMarkerCode.SOF0 or JpegMarkerCode.SOF1 or JpegMarkerCode.SOF2 or
								JpegMarkerCode.SOF3 or JpegMarkerCode.SOF5 or JpegMarkerCode.SOF6 or
								JpegMarkerCode.SOF7 or JpegMarkerCode.SOF9 or JpegMarkerCode.SOF10 or
								JpegMarkerCode.SOF11 or JpegMarkerCode.SOF13 or JpegMarkerCode.SOF14 or
								JpegMarkerCode.SOF15:
								return default;
						}
					}
				}
			}
			finally
			{
				imageStream.DecodedFilterCount = null;
			}

			return default;
		}

		/// <summary>
		/// Accepts gray and RGB, ICC spaces with 1 or 3 colorants, and Indexed spaces over such
		/// bases. For an Indexed space over a device base the count comes from the Indexed space
		/// itself; over an ICC base it comes from the base. Anything else, including CMYK, returns
		/// false with 0.
		/// </summary>
		private static bool IsPngColorSpace(PdfColorSpace colorSpace, out int colorantCount)
		{
			if (colorSpace != null)
			{
				switch (colorSpace.Family)
				{
					case PdfColorSpaceFamily.DeviceGray:
					case PdfColorSpaceFamily.DeviceRGB:
						colorantCount = colorSpace.ColorantCount;
						return true;
					case PdfColorSpaceFamily.ICCBased:
						return IsPngICCBasedColorSpace((PdfICCBasedColorSpace)colorSpace, out colorantCount);
					case PdfColorSpaceFamily.Indexed:
						var baseColorSpace = ((PdfIndexedColorSpace)colorSpace).Base;

						switch (baseColorSpace.Family)
						{
							case PdfColorSpaceFamily.DeviceGray:
							case PdfColorSpaceFamily.DeviceRGB:
								colorantCount = colorSpace.ColorantCount;
								return true;
							case PdfColorSpaceFamily.ICCBased:
								return IsPngICCBasedColorSpace((PdfICCBasedColorSpace)baseColorSpace, out colorantCount);
						}

						break;
				}
			}

			colorantCount = 0;
			return false;
		}

		private static bool IsPngICCBasedColorSpace(PdfICCBasedColorSpace colorSpace, out int colorantCount)
		{
			colorantCount = colorSpace.ColorantCount;

			switch (colorantCount)
			{
				case 1:
				case 3:
					return true;
				default:
					colorantCount = 0;
					return false;
			}
		}

		/// <summary>
		/// Allows the bit depths PNG permits for each color type: gray takes 1, 2, 4, 8 or 16, and
		/// the remaining families take 8 or 16.
		/// </summary>
		private static bool IsPngBitsPerComponent(int bitsPerComponent, PdfColorSpaceFamily colorSpaceFamily, int colorantCount)
		{
			// Indexed image must have 1, 2, 4, or 8 bits per component.
			if (colorSpaceFamily == PdfColorSpaceFamily.DeviceGray || (colorSpaceFamily == PdfColorSpaceFamily.ICCBased && colorantCount == 1))
			{
				switch (bitsPerComponent)
				{
					case 1 or 2 or 4 or 8 or 16:
						return true;
				}
			}
			else if (colorSpaceFamily == PdfColorSpaceFamily.Indexed)
			{
				if (bitsPerComponent is 1 or 2 or 4 or 8)
					return true;
			}
			else if (bitsPerComponent == 8 || bitsPerComponent == 16)
				return true;

			return false;
		}

		/// <summary>
		/// A PNG transparent color is a single value, so there must be one key interval per
		/// colorant, each with Min equal to Max. Indexed images accept no key mask here, and a null
		/// mask passes.
		/// </summary>
		private static bool IsPngColorKeyMask(Int32Interval[] colorKeyMask, PdfColorSpaceFamily colorSpaceFamily, int colorantCount)
		{
			if (colorSpaceFamily == PdfColorSpaceFamily.Indexed)
			{
				return colorKeyMask == null;
			}
			else
			{
				if (colorKeyMask == null)
					return true;

				if (colorKeyMask.Length != colorantCount)
					return false;

				for (int i = 0; i < colorantCount; i++)
				{
					var interval = colorKeyMask[i];
					if (interval.Max != interval.Min)
						return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Only default decode arrays pass, and a null array counts as default. For Indexed this is
		/// [0, 2^bpc − 1], e.g. [0, 15] at 4 bits; otherwise it is [0, 1] for every colorant.
		/// </summary>
		private static bool IsPngDecode(DoubleInterval[] decode, PdfColorSpaceFamily colorSpaceFamily, int colorantCount, int bitsPerComponent)
		{
			if (decode != null)
			{
				if (colorSpaceFamily == PdfColorSpaceFamily.Indexed)
				{
					if (decode.Length != 1)
						return false;

					var decodeValues = decode[0];

					if (decodeValues.Min != 0 || decodeValues.Max != ((1 << bitsPerComponent) - 1))
						return false;
				}
				else
				{
					if (decode.Length != colorantCount)
						return false;

					for (int i = 0; i < decode.Length; i++)
					{
						var decodeValues = decode[i];

						if (decodeValues.Min != 0 || decodeValues.Max != 1)
							return false;
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Copies the stored JPEG segment by segment, making sure a JFIF or Exif segment follows
		/// SOI. When the color space has an ICC profile, any embedded ICC_PROFILE APP2 segments are
		/// replaced with that profile. currentOffset marks how far the source has been copied, and
		/// every range not skipped is copied in order.
		/// </summary>
		private static void SaveToJpeg(PdfImage image, Stream stream)
		{
			image.TryGetDpi(out var dpiX, out var dpiY);

			// Ignore the last JPEG filter.
			var dictionary = image.Dictionary;
			var imageStream = dictionary.Stream;
			imageStream.DecodedFilterCount = imageStream.Filters.Count - 1;
			try
			{
				using (var imageDataStream = imageStream.Open(PdfStreamDataMode.Read, PdfStreamDataState.Decoded).AsSeekable())
				{
					long currentOffset = 0;
					using (var enumerator = JpegBitmapDecoder.EnumerateSegments(imageDataStream, 0, imageDataStream.Length).GetEnumerator())
					{
						// Skip SOI segment.
						enumerator.MoveNext();
						// The second MoveNext lands on the first segment after SOI. SOI itself is
						// still written by the first copy, since copying starts at offset 0.
						enumerator.MoveNext();
						var segment = enumerator.Current;

						// Add JFIF APP0 segment if missing.
						switch (segment.Code)
						{
							case JpegMarkerCode.APP0:
								// An APP0 without the JFIF signature, an APP1 without the Exif
								// signature, or any other segment gets a new JFIF APP0 inserted
								// before it.
								if (!imageDataStream.ReadByteString("JFIF", true))
								{
									CopyStreamUntilSegment(imageDataStream, stream, ref currentOffset, segment.Offset);
									WriteAPP0JFIF(stream, dpiX, dpiY);
								}
								break;
							case JpegMarkerCode.APP1:
								if (!imageDataStream.ReadByteString("Exif", true))
								{
									CopyStreamUntilSegment(imageDataStream, stream, ref currentOffset, segment.Offset);
									WriteAPP0JFIF(stream, dpiX, dpiY);
								}
								break;
							default:
								CopyStreamUntilSegment(imageDataStream, stream, ref currentOffset, segment.Offset);
								WriteAPP0JFIF(stream, dpiX, dpiY);
								break;
						}

						// Get ICC profile.
						byte[] pdfColorProfile = GetColorProfile(image.ColorSpace, false, out _);
						// Without an ICC profile the rest of the data is copied untouched.
						if (pdfColorProfile != null)
						{
							// Skip all the APP0 and APP1 segments.
							do
							{
								segment = enumerator.Current;

								// APP0 and APP1 segments are kept: this copies only up to their
								// start, and the segment itself goes out with the next copy.
								if (segment.Code is JpegMarkerCode.APP0 or JpegMarkerCode.APP1)
								{
									CopyStreamUntilSegment(imageDataStream, stream, ref currentOffset, segment.Offset);
								}
								else if (segment.Code == JpegMarkerCode.APP2)
								{
									// Existing ICC_PROFILE segments are dropped by moving
									// currentOffset past them, while other APP2 segments stay.
									if (imageDataStream.ReadByteString("ICC_PROFILE", true))
									{
										CopyStreamUntilSegment(imageDataStream, stream, ref currentOffset, segment.Offset, segment.Length + 2);
									}
								}
								else
								{
									// The first segment that is not APP0, APP1 or APP2 ends the
									// loop, so the new profile lands after the leading application
									// segments and before that segment.
									break;
								}
							} while (enumerator.MoveNext());

							// Write ICC profile.
							const string ICCSignature = "ICC_PROFILE\0";
							int pdfColorProfileOffset = 0;
							int pdfColorProfileLength = pdfColorProfile.Length;
							const int ICCChunkCapacity = 65535 - 12 - 2 - 2;
							// Ceiling division: a 140000-byte profile needs (140000 + 65518) /
							// 65519 = 3 chunks of 65519, 65519 and 8962 bytes.
							int iccChunkCount = (pdfColorProfileLength + ICCChunkCapacity - 1) / ICCChunkCapacity;
							int iccChunkNumber = 0;
							while (pdfColorProfileLength > 0)
							{
								stream.WriteByte(0xFF);
								stream.WriteByte(0xE2);
								// One APP2 segment holds at most 65535 - 12 - 2 - 2 = 65519 profile
								// bytes, because the 16-bit length covers itself, the
								// signature and the chunk sequence number and count bytes.
								int segmentLength = Math.Min(pdfColorProfileLength, ICCChunkCapacity);
								// The length holds the length field, the signature, the chunk
								// sequence number and count bytes, and the data.
								stream.WriteUInt16BE((ushort) (2 + ICCSignature.Length + 2 + segmentLength));
								stream.WriteByteString(ICCSignature);
								// Chunk numbers start at 1, and every chunk repeats the total
								// chunk count.
								stream.WriteByte((byte)++iccChunkNumber);
								stream.WriteByte((byte)iccChunkCount);
								stream.Write(pdfColorProfile, pdfColorProfileOffset, segmentLength);
								pdfColorProfileOffset += segmentLength;
								pdfColorProfileLength -= segmentLength;
							}

							// Skip the rest of the APP2 segments.
							while (enumerator.MoveNext())
							{
								segment = enumerator.Current;
								if (segment.Code == JpegMarkerCode.APP2 && imageDataStream.ReadByteString("ICC_PROFILE", true))
								{
									CopyStreamUntilSegment(imageDataStream, stream, ref currentOffset, segment.Offset, segment.Length + 2);
								}
							}
						}
					}

					// Copy the rest of the stream.
					CopyStreamUntilSegment(imageDataStream, stream, ref currentOffset, imageDataStream.Length);
				}
			}
			finally
			{
				imageStream.DecodedFilterCount = null;
			}
		}

		/// <summary>
		/// Writes the stored Flate data as PNG image data. Decoding every filter but the last
		/// leaves the bytes zlib-compressed with PNG row filters, whose layout GetEncodingFormat
		/// has checked against PNG's.
		/// </summary>
		private static void SaveToPng(PdfImage image, Stream stream)
		{
			var dictionary = image.Dictionary;
			var imageStream = dictionary.Stream;
			imageStream.DecodedFilterCount = imageStream.Filters.Count - 1;
			try
			{
				var colorSpace = image.ColorSpace;
				// PNG stores profiles compressed, so a compressed copy is preferred. The flag
				// tells the encoder whether the returned bytes are already zlib-compressed.
				byte[] pdfColorProfile = GetColorProfile(colorSpace, true, out bool isColorProfileZlibCompressed);

				image.TryGetDpi(out var dpiX, out var dpiY);

				using (var imageDataStream = imageStream.Open(PdfStreamDataMode.Read, PdfStreamDataState.Decoded))
				{
					using (var encoder = new PngBitmapEncoder(stream))
					{
						// A rendering intent is passed only when no profile is written. Indexed
						// images pass their palette colors, and a color-key mask becomes the
						// transparent color.
						encoder.Write(image.Width, image.Height, new PngPixelFormat(GetPngColorType(colorSpace), image.BitsPerComponent ?? 0),
							dpiX, dpiY,
							pdfColorProfile, isColorProfileZlibCompressed, pdfColorProfile == null ? GetRenderingIntent(image.Intent) : null,
							colorSpace.Family == PdfColorSpaceFamily.Indexed ? ((PdfIndexedColorSpace)colorSpace).GetColors() : null,
							GetMaskColor(image.ColorKeyMask), default, imageDataStream);
					}
				}
			}
			finally
			{
				imageStream.DecodedFilterCount = null;
			}
		}

		/// <summary>
		/// Decodes the image into a PdfBitmapFrame, applies the rotation or flip, and lets the
		/// frame write PNG itself. When that returns false, the BitmapProcessor encodes the frame
		/// instead. The frame is disposed after either path.
		/// </summary>
		private static void SaveToPng(PdfImage image, Stream stream, PdfContentFormatData contentFormatData, RotateFlipType rotateFlipType, BitmapProcessor bitmapProcessor, ArrayPool<byte> arrayPool)
		{
			using (var frame = new PdfBitmapFrame(image, contentFormatData.Fill.Color, arrayPool))
			{
				frame.RotateFlip(rotateFlipType);

				if (!frame.SaveToPng(stream))
					bitmapProcessor.Encode(stream, BitmapEncodingFormat.Png, (frame, arrayPool),
						static (bitmapEncoder, tuple) => { bitmapEncoder.WriteFrame(tuple.Item1, null, BitmapPixelFormat.Default, null, tuple.Item2); });
            }
		}

		/// <summary>
		/// Follows the same decode-and-encode route as the PNG overload, but for any format and
		/// without the frame's own PNG attempt.
		/// </summary>
		private static void Save(PdfImage image, Stream stream, BitmapEncodingFormat encodingFormat, PdfContentFormatData contentFormatData, RotateFlipType rotateFlipType, BitmapProcessor bitmapProcessor, ArrayPool<byte> arrayPool)
		{
			using (var frame = new PdfBitmapFrame(image, contentFormatData.Fill.Color, arrayPool))
			{
				frame.RotateFlip(rotateFlipType);
				bitmapProcessor.Encode(stream, encodingFormat, (frame, arrayPool),
					static (bitmapEncoder, tuple) => { bitmapEncoder.WriteFrame(tuple.Item1, null, BitmapPixelFormat.Default, null, tuple.Item2); });
			}
		}

        /// <summary>
        /// Unlisted save formats fall back to PNG.
        /// </summary>
        private static BitmapEncodingFormat ToBitmapEncodingFormat(ImageSaveFormat value)
        {
            switch (value)
            {
                case ImageSaveFormat.Bmp:
                    return BitmapEncodingFormat.Bmp;
                case ImageSaveFormat.Gif:
                    return BitmapEncodingFormat.Gif;
                case ImageSaveFormat.Jpeg:
                    return BitmapEncodingFormat.Jpeg;
                case ImageSaveFormat.Png:
                    return BitmapEncodingFormat.Png;
                case ImageSaveFormat.Tiff:
                    return BitmapEncodingFormat.Tiff;
                case ImageSaveFormat.Wmp:
                    return BitmapEncodingFormat.Wmp;
                default:
                    return BitmapEncodingFormat.Png;
            }
        }

		/// <summary>
		/// Returns the ICC profile bytes of an ICC-based color space, or null with the flag false
		/// for a null or any other space. preferCompressed asks for zlib-compressed data, which the
		/// PNG path uses, while the JPEG path asks for uncompressed bytes.
		/// </summary>
		internal static byte[] GetColorProfile(PdfColorSpace colorSpace, bool preferCompressed, out bool isColorProfileZlibCompressed)
		{
			if (colorSpace == null || colorSpace.Family != PdfColorSpaceFamily.ICCBased)
			{
				isColorProfileZlibCompressed = false;
				return null;
			}

			switch (colorSpace.Family)
			{
				case PdfColorSpaceFamily.ICCBased:
					return ((PdfICCBasedColorSpace)colorSpace).GetData(preferCompressed, out isColorProfileZlibCompressed);
				case PdfColorSpaceFamily.Indexed:
					var baseColorSpace = ((PdfIndexedColorSpace)colorSpace).Base;
					if (baseColorSpace.Family == PdfColorSpaceFamily.ICCBased)
						return ((PdfICCBasedColorSpace)baseColorSpace).GetData(preferCompressed, out isColorProfileZlibCompressed);
					break;
			}

			isColorProfileZlibCompressed = false;
			return null;
		}

		/// <summary>
		/// Copies source bytes from currentOffset up to segmentOffset. It then moves currentOffset
		/// to segmentOffset, so the segment is copied later, or past segmentLength bytes, so it is
		/// dropped. For example, currentOffset 2, segmentOffset 20 and length 10 copy 18 bytes and
		/// leave currentOffset at 30. Nothing is copied when currentOffset is already at or past
		/// segmentOffset.
		/// </summary>
		private static void CopyStreamUntilSegment(Stream sourceStream, Stream destinationStream, ref long currentOffset, long segmentOffset, int segmentLength = -1)
		{
			if (currentOffset < segmentOffset)
			{
				sourceStream.Position = currentOffset;
				sourceStream.CopyToCount(destinationStream, (int) (segmentOffset - currentOffset));
			}

			if (segmentLength >= 0) // skip segment
				currentOffset = segmentOffset + segmentLength;
			else // do not skip segment
				currentOffset = segmentOffset;
		}

		/// <summary>
		/// Writes a JFIF APP0 segment whose length of 16 covers the length field, JFIF\0, version,
		/// units, two densities and the empty thumbnail size.
		/// </summary>
		private static void WriteAPP0JFIF(Stream stream, double dpiX, double dpiY)
		{
			stream.WriteByte(0xFF);
			stream.WriteByte(0xE0);
			stream.WriteUInt16BE(16);
			stream.WriteByteString("JFIF\0");
			stream.WriteUInt16BE(0x0102); // version 1.2
			// A value of 1 means the densities are in dots per inch.
			stream.WriteByte(1); // Resolution units
			// Densities are rounded to whole DPI, e.g. 95.6 becomes 96, and NaN falls back to 72.
			stream.WriteUInt16BE(double.IsNaN(dpiX) ? (ushort)72 : (ushort)(dpiX + 0.5));
			stream.WriteUInt16BE(double.IsNaN(dpiY) ? (ushort)72 : (ushort)(dpiY + 0.5));
			stream.WriteByte(0); // thumbnail width
			stream.WriteByte(0); // thumbnail height
		}

		/// <summary>
		/// Maps a color space to a PNG color type, adding alpha when hasAlpha is set. ICC spaces
		/// with a colorant count other than 1 or 3 map to Truecolor without alpha. Other families,
		/// including RGB and CMYK, map to Truecolor.
		/// </summary>
		internal static PngColorType GetPngColorType(PdfColorSpace colorSpace, bool hasAlpha = false)
		{
			switch (colorSpace.Family)
			{
				case PdfColorSpaceFamily.DeviceGray:
					return hasAlpha ? PngColorType.GreyscaleWithAlpha : PngColorType.Greyscale;
				case PdfColorSpaceFamily.Indexed:
					return PngColorType.Indexed;
				case PdfColorSpaceFamily.ICCBased:
					switch (((PdfICCBasedColorSpace)colorSpace).ColorantCount)
					{
						case 1:
							return hasAlpha ? PngColorType.GreyscaleWithAlpha : PngColorType.Greyscale;
						case 3:
							return hasAlpha ? PngColorType.TruecolorWithAlpha : PngColorType.Truecolor;
						default:
							return PngColorType.Truecolor;
					}
				default:
					return hasAlpha ? PngColorType.TruecolorWithAlpha : PngColorType.Truecolor;
			}
		}

		/// <summary>
		/// A null or unlisted intent type gives null, so no intent is written.
		/// </summary>
		internal static ColorRenderingIntent? GetRenderingIntent(PdfColorRenderingIntent? value)
		{
			switch (value?.IntentType)
			{
				case PdfColorRenderingIntentType.AbsoluteColorimetric: return ColorRenderingIntent.AbsoluteColorimetric;
				case PdfColorRenderingIntentType.RelativeColorimetric: return ColorRenderingIntent.RelativeColorimetric;
				case PdfColorRenderingIntentType.Saturation: return ColorRenderingIntent.Saturation;
				case PdfColorRenderingIntentType.Perceptual: return ColorRenderingIntent.Perceptual;
				default: return default;
            }
		}

		/// <summary>
		/// Uses each interval's Min as the transparent color component. On the copy path,
		/// IsPngColorKeyMask has already required Min to equal Max.
		/// </summary>
		private static int[] GetMaskColor(Int32Interval[] colorKeyMask)
		{
			if (colorKeyMask != null)
			{
				return Array.ConvertAll(colorKeyMask, static i => i.Min);
			}

			return null;
		}

		#endregion
	}
}

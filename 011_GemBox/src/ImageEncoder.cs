/*
 * Writes the image of a PdfImage to a stream as JPEG, TIFF, PNG or another format. When the stored
 * filtered data already fits the target format it is copied through, and otherwise a decoder is
 * handed to the exporter for re-encoding. Save picks the target format and compression, and
 * GetNativeFormat checks whether the stream's filter and image properties let the data pass
 * unchanged. Save then sends control to a matching Write method or to SavePng or SaveConverted.
 * The copy paths set DecodedLength on the image's PdfStream before opening it and reset it to null
 * in a finally block, so the setting lasts only for that read.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Holds no state of its own; only the nested CallbackCache keeps static fields, which cache
/// delegates.
/// </summary>
internal static class ImageEncoder {

	/// <summary>
	/// With options, the format comes from options.GetFormat(), and the native format is computed
	/// only for JPEG, PNG and TIFF targets. Without options, the format is derived from the native
	/// format and allowedFormats. Copying is tried only when the chosen format equals the native
	/// one; every other case decodes and re-encodes. The chosen format is returned through the out
	/// parameter.
	/// </summary>
	public static void Save(PdfImage image, Stream outputStream, EncodeOptions options, ImageFormat2[] allowedFormats, ColorSpace3 settings, RotateFlipType rotateFlipType, ImageElement imageElement, ExporterRegistry exporter, ArrayPool<byte> arrayPool, ObjectSource2 source, out ImageFormat2 format) {
		ImageFormat2 nativeFormat;
		int compression;
		bool isEncoded;
		// invert is set only by GetNativeFormat and read only by the TIFF copy path.
		bool invert = false;

		if (options != null) {
			int nativeCompression = 0;
			format = ToImageFormat(options.GetFormat());
			switch (format) {
			case ImageFormat2.Jpeg:
			case ImageFormat2.Png:
			case ImageFormat2.Tiff:
				nativeFormat = GetNativeFormat(image, out nativeCompression, out invert);
				break;
			default:
				nativeFormat = ImageFormat2.Unknown;
				break;
			}

			compression = (int)options.GetCompression();
			// The native compression is non-zero only for CCITT data (2 or 3). A requested 0
			// adopts it, while a different non-zero request, say 2 against a native 3, marks the
			// native format Unknown, so the data is re-encoded instead of copied.
			if (nativeCompression != 0) {
				if (compression == 0) {
					compression = nativeCompression;
				} else if (compression != nativeCompression) {
					nativeFormat = ImageFormat2.Unknown;
				}
			}

			isEncoded = ExportHelper.aevf(options);
		} else {
			nativeFormat = GetNativeFormat(image, out compression, out invert);
			// Without allowedFormats the native format is kept when known, else PNG when the color
			// space has a PNG component count, else TIFF. With allowedFormats the native format is
			// kept only if listed, otherwise the first entry is used, so an empty array throws
			// IndexOutOfRangeException. A native Jpeg2000 reaches the default re-encoding case
			// below.
			format = allowedFormats == null ? nativeFormat != ImageFormat2.Unknown ? nativeFormat : TryGetPngComponentCount(image.cfaf, out _) ? ImageFormat2.Png : ImageFormat2.Tiff : Array.IndexOf(allowedFormats, nativeFormat) >= 0 ? nativeFormat : allowedFormats[0];

			isEncoded = false;
		}

		switch (format) {
		case ImageFormat2.Jpeg:
			MemoryStream jpegMemoryStream;
			// CanCopyJpeg fills jpegMemoryStream with the decoded data, which becomes WriteJpeg's
			// input; thanks to short-circuiting it runs only when the native format is JPEG.
			if (nativeFormat == ImageFormat2.Jpeg && CanCopyJpeg(options, rotateFlipType, image, out jpegMemoryStream)) {
				WriteJpeg(image, jpegMemoryStream, outputStream);
			} else {
				SaveConverted(image, outputStream, format, compression, isEncoded, settings, rotateFlipType, imageElement, exporter, arrayPool, source);
			}
			break;

		case ImageFormat2.Tiff:
			// CCITT data is copied only without rotation or flip and, when options exist, only if
			// their quality is the default value or BlackWhite.
			bool canCopyTiff = nativeFormat == ImageFormat2.Tiff && rotateFlipType == RotateFlipType.RotateNoneFlipNone;
			if (canCopyTiff && options != null) {
				BitonalMode bitonalMode = options.GetQuality();
				canCopyTiff = bitonalMode == default(BitonalMode) || bitonalMode == BitonalMode.BlackWhite;
			}

			if (canCopyTiff) {
				WriteTiff(image, outputStream, compression, invert, arrayPool);
			} else {
				SaveConverted(image, outputStream, format, compression, isEncoded, settings, rotateFlipType, imageElement, exporter, arrayPool, source);
			}
			break;

		case ImageFormat2.Png:
			// A PNG copy also needs isEncoded to be false, which always holds when options are
			// null.
			if (nativeFormat == ImageFormat2.Png && rotateFlipType == RotateFlipType.RotateNoneFlipNone && !isEncoded) {
				WritePng(image, outputStream);
			} else {
				SavePng(image, outputStream, isEncoded, settings, rotateFlipType, imageElement, exporter, arrayPool, source);
			}
			break;

		default:
			SaveConverted(image, outputStream, format, compression, isEncoded, settings, rotateFlipType, imageElement, exporter, arrayPool, source);
			break;
		}
	}

	/// <summary>
	/// Returns the format that can carry the stream's filtered data unchanged, or Unknown. Each
	/// filter type has its own checks on color space, bit depth, decode array and other image
	/// properties. JPXDecode always reports Jpeg2000. compression is set only for CCITT data.
	/// invert toggles once for each of the color space and decode array that map samples in
	/// reverse, so two reversals cancel.
	/// </summary>
	static ImageFormat2 GetNativeFormat(PdfImage image, out int compression, out bool invert) {
		compression = 0;
		invert = false;

		int numberOfComponents;
		StreamFilter filter = image.__n134d211ec1f5141df25a11ca().cfsb.GetPrimaryAccessor().akfw(out _);
		if (filter == null) {
			return ImageFormat2.Unknown;
		}

		ColorSpace colorSpace = image.cfaf;
		int bitsPerComponent = image.mil().GetValueOrDefault(0);
		switch (filter.FilterType) {
		case FilterName.DCTDecode:
			DctImageFilter dctFilter = (DctImageFilter)filter;
			// Accepted only for 1, 3 or 4 components at 8 bits, with the other properties passing
			// their null or false checks and a decode array that IsDefaultJpegDecode accepts.
			if (TryGetJpegComponentCount(colorSpace, out numberOfComponents) && bitsPerComponent == 8 && !image.mip() && image.mir() == null && IsDefaultJpegDecode(image.mjf(), numberOfComponents) && image.miw() == null) {
				bool value = numberOfComponents == 3;
				bool? exeptedJpegIsInverted = ReadAdobeTransform(image);
				// The flag comes from an APP14 segment when ReadAdobeTransform finds one, else
				// from dctFilter.acdj(), falling back to true for three components. The data is
				// copyable only if the flag equals whether there are three components. For
				// example, a 3-component image whose APP14 byte is 0 gives false against true and
				// is rejected.
				bool actualJpegIsInverted = !exeptedJpegIsInverted.HasValue ? dctFilter.acdj().GetValueOrDefault(value) : exeptedJpegIsInverted.GetValueOrDefault();
				if (value == actualJpegIsInverted) {
					return ImageFormat2.Jpeg;
				}
			}
			break;

		case FilterName.CCITTFaxDecode:
			CcittFilter ccittFilter = (CcittFilter)filter;
			// Width from image.mif() must equal the filter's value, and a non-zero row count from
			// the filter must equal image.mih(); 0 rows is accepted.
			if (image.mif() != ccittFilter.bwlw()) { return ImageFormat2.Unknown; }

			int rows = ccittFilter.bwly();
			if (rows != 0 && rows != image.mih()) { return ImageFormat2.Unknown; }

			if (image.mil().GetValueOrDefault() == 1 && !image.mip() && image.mir() == null && image.miw() == null && IsBitonalColorSpace(image.cfaf, ref invert) && IsBitonalDecode(image.mjf(), ref invert)) {
				// A non-negative bwlq() gives compression 2 and a negative one gives 3; Save
				// reconciles this with any requested compression.
				compression = ccittFilter.bwlq() >= 0 ? 2 : 3;
				return ImageFormat2.Tiff;
			}
			break;

		case FilterName.FlateDecode:
			FlateFilter flateDecodeFilter = (FlateFilter)filter;
			// Needs afqu() of at least 10 and filter values for component count, bit depth and
			// width that match the image, plus a PNG bit depth, a default range and a default
			// decode array. A PdfStream from image.mir() blocks copying, while another non-null
			// value does not.
			if (flateDecodeFilter.afqu() >= 10 && TryGetPngComponentCount(colorSpace, out numberOfComponents) && flateDecodeFilter.afqy() == numberOfComponents && flateDecodeFilter.afra() == bitsPerComponent && flateDecodeFilter.afrd() == image.mif() && IsSupportedPngBitDepth(bitsPerComponent, colorSpace.GetValue(), numberOfComponents) && !image.mip() && !(image.mir() is PdfStream) && IsDefaultRange(image.miv(), colorSpace.GetValue(), numberOfComponents) && IsDefaultPngDecode(image.mjf(), colorSpace.GetValue(), numberOfComponents, bitsPerComponent) && image.miw() == null) {
				return ImageFormat2.Png;
			}
			break;

		case FilterName.JPXDecode:
			return ImageFormat2.Jpeg2000;
		}

		return ImageFormat2.Unknown;
	}

	/// <summary>
	/// Accepts DeviceGray, DeviceRGB and DeviceCMYK with their own counts, and ICCBased spaces with
	/// 1, 3 or 4 components; any failure leaves numberOfComponents at 0.
	/// </summary>
	static bool TryGetJpegComponentCount(ColorSpace colorSpace, out int numberOfComponents) {
		if (colorSpace == null) {
			numberOfComponents = 0;
			return false;
		}

		switch (colorSpace.GetValue()) {
		case ColorSpaceKind.DeviceGray:
		case ColorSpaceKind.DeviceRGB:
		case ColorSpaceKind.DeviceCMYK:
			numberOfComponents = colorSpace.GetComponentCount();
			return true;

		case ColorSpaceKind.ICCBased:
			IccBasedColorSpace iccColorSpace = (IccBasedColorSpace)colorSpace;
			numberOfComponents = iccColorSpace.GetComponentCount();
			switch (numberOfComponents) {
			case 1:
			case 3:
			case 4:
				return true;
			default:
				numberOfComponents = 0;
				return false;
			}

		default:
			numberOfComponents = 0;
			return false;
		}
	}

	/// <summary>
	/// Below four components a null array passes; otherwise there must be one entry per component,
	/// each exactly 0 to 1. Four components need a non-null array equal entry for entry to
	/// JpegReader.bgfm.
	/// </summary>
	static bool IsDefaultJpegDecode(DecodeRange[] decodeArray, int numberOfComponents) {
		int i;
		DecodeRange item;
		if (numberOfComponents != 4) {
			if (decodeArray == null) {
				return true;
			}

			if (decodeArray.Length != numberOfComponents) {
				return false;
			}

			for (i = 0; i < decodeArray.Length; i++) {
				item = decodeArray[i];
				if (item.bmey != 0d || item.bmez != 1d) {
					return false;
				}
			}
			return true;
		}

		if (decodeArray == null) {
			return false;
		}

		DecodeRange[] dctInvertedDecodeArray = JpegReader.bgfm;
		if (decodeArray.Length != dctInvertedDecodeArray.Length) {
			return false;
		}

		for (int j = 0; j < decodeArray.Length; j++) {
			if (decodeArray[j] != dctInvertedDecodeArray[j]) {
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Scans decoded JPEG segments up to the first start-of-frame marker. If an APP14 segment
	/// passes the bijb check first, the method skips 6 bytes and returns whether the next byte is
	/// non-zero. Reaching a SOF marker or the end without that gives null.
	/// </summary>
	static bool? ReadAdobeTransform(PdfImage image) {
		PdfStream imageStream = image.__n134d211ec1f5141df25a11ca().cfsb;
		// Reset to null in the finally block even when parsing throws.
		imageStream.DecodedLength = imageStream.GetPrimaryAccessor().Count - 1;

		try {
			using (Stream stream = StreamHelper.rvd(imageStream.OpenStream(StreamAccess.Read, DecodeMode.Decoded, ImageLoadOptions.Default))) {
				foreach (JpegSegment jpegSegment in JpegReader.bgge(stream, 0, stream.Length)) {
					switch (jpegSegment.amqx()) {
					case JpegMarker.APP14:
						if (BinaryIO.bijb(stream, StringTable.bvwc(-1060793967), false)) {
							stream.Position = 6 + stream.Position;
							return stream.ReadByte() != 0;
						}
						break;

					case JpegMarker.SOF0:
					case JpegMarker.SOF1:
					case JpegMarker.SOF2:
					case JpegMarker.SOF3:
					case JpegMarker.SOF5:
					case JpegMarker.SOF6:
					case JpegMarker.SOF7:
					case JpegMarker.SOF9:
					case JpegMarker.SOF10:
					case JpegMarker.SOF11:
					case JpegMarker.SOF13:
					case JpegMarker.SOF14:
					case JpegMarker.SOF15:
						return null;
					}
				}
			}
			return null;
		} finally {
			imageStream.DecodedLength = null;
		}
	}

	/// <summary>
	/// Only single-component spaces qualify. If IsBlackOrWhite gives true for ColorDefaults.ammk
	/// and false for GrayColor.aexo, the order is kept, and the reverse pair toggles invert. A null
	/// result on either side, or two equal results, rejects the space.
	/// </summary>
	static bool IsBitonalColorSpace(ColorSpace colorSpace, ref bool invert) {
		if (colorSpace == null) {
			return false;
		}

		if (colorSpace.GetComponentCount() != 1) {
			return false;
		}

		bool? blackResult = colorSpace.IsBlackOrWhite(ColorDefaults.ammk);
		bool? whiteResult = colorSpace.IsBlackOrWhite(GrayColor.aexo);
		if (blackResult.GetValueOrDefault() && whiteResult.GetValueOrDefault() == false && whiteResult.HasValue) {
			return true;
		}

		if (blackResult.GetValueOrDefault() == false && blackResult.HasValue && whiteResult.GetValueOrDefault()) {
			invert = !invert;
			return true;
		}

		return false;
	}

	/// <summary>
	/// A null array or a single entry equal to DecodeRange.bmev keeps the order, and a single entry
	/// equal to DecodeRange.bmew toggles invert. Any other length or value rejects the array.
	/// </summary>
	static bool IsBitonalDecode(DecodeRange[] decodeArray, ref bool invert) {
		if (decodeArray == null) {
			return true;
		}

		if (decodeArray.Length != 1) {
			return false;
		}

		DecodeRange item = decodeArray[0];
		if (item == DecodeRange.bmev) {
			return true;
		}

		if (item == DecodeRange.bmew) {
			invert = !invert;
			return true;
		}

		return false;
	}

	/// <summary>
	/// Accepts DeviceGray and DeviceRGB, ICCBased with 1 or 3 components, and Indexed spaces with
	/// one of those as base. For a Device base the count is the Indexed space's own, and for an ICC
	/// base it is the base's.
	/// </summary>
	static bool TryGetPngComponentCount(ColorSpace colorSpace, out int numberOfComponents) {
		if (colorSpace == null) {
			numberOfComponents = 0;
			return false;
		}

		switch (colorSpace.GetValue()) {
		case ColorSpaceKind.DeviceGray:
		case ColorSpaceKind.DeviceRGB:
			numberOfComponents = colorSpace.GetComponentCount();
			return true;

		case ColorSpaceKind.ICCBased:
			IccBasedColorSpace iccBasedColorSpace = (IccBasedColorSpace)colorSpace;
			return TryGetIccPngComponentCount(iccBasedColorSpace, out numberOfComponents);

		case ColorSpaceKind.Indexed:
			IndexedColorSpace indexedColorSpace = (IndexedColorSpace)colorSpace;
			ColorSpace baseColorSpace = indexedColorSpace.GetBaseSpace();

			switch (baseColorSpace.GetValue()) {
			case ColorSpaceKind.DeviceGray:
			case ColorSpaceKind.DeviceRGB:
				numberOfComponents = colorSpace.GetComponentCount();
				return true;
			case ColorSpaceKind.ICCBased:
				return TryGetIccPngComponentCount((IccBasedColorSpace)baseColorSpace, out numberOfComponents);
			default:
				numberOfComponents = 0;
				return false;
			}

		default:
			numberOfComponents = 0;
			return false;
		}
	}

	/// <summary>
	/// Only 1 or 3 components pass; other counts, such as 4, give false with numberOfComponents 0.
	/// </summary>
	static bool TryGetIccPngComponentCount(IccBasedColorSpace iccColorSpace, out int numberOfComponents) {
		numberOfComponents = iccColorSpace.GetComponentCount();
		switch (numberOfComponents) {
		case 1:
		case 3:
			return true;
		default:
			numberOfComponents = 0;
			return false;
		}
	}

	/// <summary>
	/// components receives the bit depth at its call site. Grey spaces, including 1-component ICC,
	/// allow 1, 2, 4, 8 and 16; Indexed allows 1, 2, 4 and 8; any other space allows only 8 and 16.
	/// </summary>
	static bool IsSupportedPngBitDepth(int components, ColorSpaceKind colorSpace, int numberOfComponents) {
		if (colorSpace == ColorSpaceKind.DeviceGray || colorSpace == ColorSpaceKind.ICCBased && numberOfComponents == 1) {
			switch (components) {
			case 1:
			case 2:
			case 4:
			case 8:
			case 16:
				return true;
			default:
				return false;
			}
		}

		if (colorSpace == ColorSpaceKind.Indexed) {
			if (components == 1 || components == 2 || components == 4 || components == 8) {
				return true;
			}
			return false;
		}

		if (components == 8 || components == 16) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Indexed images must have no range array at all. For other spaces a null array passes;
	/// otherwise there must be one entry per component, with aqqg equal to aqqf in each.
	/// </summary>
	static bool IsDefaultRange(SampleRange[] rangeArray, ColorSpaceKind colorSpace, int numberOfComponents) {
		if (colorSpace == ColorSpaceKind.Indexed) {
			return rangeArray == null;
		} else {
			if (rangeArray == null) {
				return true;
			}

			if (rangeArray.Length != numberOfComponents) {
				return false;
			}

			for (int j = 0; j < numberOfComponents; j++) {
				SampleRange range = rangeArray[j];
				if (range.aqqg != range.aqqf) { return false; }
			}

			return true;
		}
	}

	static bool IsDefaultPngDecode(DecodeRange[] decodeArray, ColorSpaceKind colorSpace, int numberOfComponents, int components) {
		if (decodeArray == null) {
			return true;
		}

		if (colorSpace == ColorSpaceKind.Indexed) {
			// The single pair must be 0 to 2^bits - 1, for example 0 to 15 at 4 bits.
			return decodeArray.Length == 1 && decodeArray[0].bmey == 0 && decodeArray[0].bmez == (1 << components) - 1;
		}

		if (decodeArray.Length != numberOfComponents) {
			return false;
		}

		for (int i = 0; i < decodeArray.Length; i++) {
			DecodeRange item = decodeArray[i];
			if (item.bmey != 0 || item.bmez != 1) { return false; }
		}

		return true;
	}

	/// <summary>
	/// Rebuilds a JPEG from the decoded data in inputStream by copying it through CopyUpTo with a
	/// running position and splicing in new segments. A JFIF header goes before the second segment
	/// unless that segment passes its APP0 or APP1 bijb check. With an ICC profile, the stored ICC
	/// APP2 segments matching the check are dropped, and the new profile chunks are written after
	/// the leading APP0 and APP1 segments.
	/// </summary>
	static void WriteJpeg(PdfImage image, Stream inputStream, Stream outputStream) {
		IEnumerator<JpegSegment> segments;
		int bytesLeftToWrite, bytesToWrite;
		byte[] iccProfile;
		string iccProfileIdentifier;
		int iccProfileOffset;
		double jpegHorizontalResolution, jpegVerticalResolution;

		image.mie(out jpegHorizontalResolution, out jpegVerticalResolution);

		JpegMarker marker;
		JpegSegment segment;
		long position = 0;
		segments = JpegReader.bgge(inputStream, 0, inputStream.Length).GetEnumerator();
		try {
			// Two MoveNext calls leave Current on the second segment yielded; their results are
			// not checked.
			segments.MoveNext();
			segments.MoveNext();
			segment = segments.Current;
			marker = segment.amqx();
			switch (marker) {
			case JpegMarker.APP0:
				if (!BinaryIO.bijb(inputStream, StringTable.bvwc(-1060794276), true)) {
					CopyUpTo(inputStream, outputStream, ref position, segment.amqw(), -1);
					WriteJfifHeader(outputStream, jpegHorizontalResolution, jpegVerticalResolution);
				}

				break;

			case JpegMarker.APP1:
				if (!BinaryIO.bijb(inputStream, StringTable.bvwc(-1061106581), true)) {
					CopyUpTo(inputStream, outputStream, ref position, segment.amqw(), -1);
					WriteJfifHeader(outputStream, jpegHorizontalResolution, jpegVerticalResolution);
				}

				break;

			default:
				CopyUpTo(inputStream, outputStream, ref position, segment.amqw(), -1);
				WriteJfifHeader(outputStream, jpegHorizontalResolution, jpegVerticalResolution);
				break;
			}

			iccProfile = GetIccProfileBytes(image.cfaf, false, out _);
			if (iccProfile != null) {
				// position is 0 or the start of the second segment, so copies resume there. The
				// loop stops on the first segment that is not APP0, APP1 or APP2, leaving it
				// uncopied so the new chunks land in front of it.
				while (true) {
					segment = segments.Current;
					if (segment.amqx() != JpegMarker.APP0 && segment.amqx() != JpegMarker.APP1) {
						if (segment.amqx() != JpegMarker.APP2) {
							break;
						}

						if (BinaryIO.bijb(inputStream, StringTable.bvwc(-1060793977), true)) {
							// Copies up to the segment, then moves position amqy() + 2 bytes past
							// its start, which leaves those bytes out.
							CopyUpTo(inputStream, outputStream, ref position, segment.amqw(), segment.amqy() + 2);
						}
					} else {
						CopyUpTo(inputStream, outputStream, ref position, segment.amqw(), -1);
					}

					if (!segments.MoveNext()) {
						break;
					}
				}

				bytesLeftToWrite = iccProfile.Length;
				iccProfileIdentifier = StringTable.bvwc(-1061106562);
				iccProfileOffset = 0;
				// Ceiling division by the per-chunk capacity C = 65531 - L, where L is the
				// identifier length: n bytes need (n + C - 1) / C chunks. For example n = C gives
				// 1 and n = C + 1 gives 2.
				int iccChunkCount = (bytesLeftToWrite + 65535 - iccProfileIdentifier.Length - 4 - 1) / (65535 - iccProfileIdentifier.Length - 4);
				int iccChunkNumber = 0;
				while (bytesLeftToWrite > 0) {
					// With the largest payload of 65531 - L bytes, the length written below is 2 +
					// L + 2 + 65531 - L = 65535.
					outputStream.WriteByte((byte)0xFF);
					outputStream.WriteByte((byte)0xE2); // APP2 segment.

					// Each APP2 chunk is capped so the 16-bit length field, which counts itself (2
					// bytes) plus the identifier, the chunk number and count bytes and payload,
					// never exceeds 65535; a profile larger than one chunk is split across
					// several consecutive APP2 segments.
					bytesToWrite = Math.Min(bytesLeftToWrite, 65535 - iccProfileIdentifier.Length - 4);

					// 2 number of bytes for profile length.
					BinaryIO.biii(outputStream, (ushort)(2 + iccProfileIdentifier.Length + 2 + bytesToWrite));

					BinaryIO.bijd(outputStream, iccProfileIdentifier);
					outputStream.WriteByte((byte)++iccChunkNumber);
					outputStream.WriteByte((byte)iccChunkCount);
					outputStream.Write(iccProfile, iccProfileOffset, bytesToWrite);

					iccProfileOffset += bytesToWrite;
					bytesLeftToWrite -= bytesToWrite;
				}
				// The rest is scanned only to drop later matching APP2 segments; everything else
				// is copied by the final CopyUpTo.
				while (segments.MoveNext()) {
					JpegSegment nextSegment = segments.Current;
					if (nextSegment.amqx() == JpegMarker.APP2 && BinaryIO.bijb(inputStream, StringTable.bvwc(-1060793977), true)) {
						CopyUpTo(inputStream, outputStream, ref position, nextSegment.amqw(), nextSegment.amqy() + 2);
					}
				}
			}
		} finally {
			if (segments != null) {
				segments.Dispose();
			}
		}

		CopyUpTo(inputStream, outputStream, ref position, inputStream.Length, -1);
	}

	/// <summary>
	/// Wraps the stream data in a TIFF through TiffEncoder, using the compression chosen in Save.
	/// invert is XORed with the filter's bwmc(), and bwme() is passed only when bwls() is true,
	/// else 0.
	/// </summary>
	static void WriteTiff(PdfImage image, Stream outputStream, int compression, bool invert, ArrayPool<byte> arrayPool) {
		PdfStream streamObject = image.__n134d211ec1f5141df25a11ca().cfsb;
		streamObject.DecodedLength = streamObject.GetPrimaryAccessor().Count - 1;
		try {
			using (Stream inputStream = StreamHelper.rvd(streamObject.OpenStream(StreamAccess.Read, DecodeMode.Decoded, ImageLoadOptions.Default))) {
				TiffEncoder writer = new TiffEncoder(outputStream, compression);
				try {
					CcittFilter ccittFilter = (CcittFilter)image.__n134d211ec1f5141df25a11ca().cfsb.GetPrimaryAccessor().akfw(out _);
					double x, y;
					// C# evaluates arguments left to right, so image.mie fills x and y before they
					// are passed after it.
					writer.WriteImage(ccittFilter.bwlq() > 0, ccittFilter.bwlu(), image.mif(), image.mih(), invert ^ ccittFilter.bwmc(), ccittFilter.bwls() ? ccittFilter.bwme() : 0, inputStream, image.mie(out x, out y), x, y, arrayPool);
				} finally {
					((IDisposable)writer).Dispose();
				}
			}
		} finally {
			streamObject.DecodedLength = null;
		}
	}

	/// <summary>
	/// Sends the stream data to ImageWriter with size, color type, bit depth, resolution, an ICC
	/// profile for ICC-based spaces, a palette for Indexed spaces and bit depths from image.miv().
	/// </summary>
	static void WritePng(PdfImage image, Stream outputStream) {
		PdfStream streamObject = image.__n134d211ec1f5141df25a11ca().cfsb;
		streamObject.DecodedLength = streamObject.GetPrimaryAccessor().Count - 1;
		try {
			ColorSpace colorSpace = image.cfaf;
			bool isExternal;
			byte[] iccProfile = GetIccProfileBytes(colorSpace, true, out isExternal);
			double horizontalResolution, verticalResolution;
			image.mie(out horizontalResolution, out verticalResolution);
			using (Stream imageDataStream = streamObject.OpenStream(StreamAccess.Read, DecodeMode.Decoded, ImageLoadOptions.Default)) {
				ImageWriter converter = new ImageWriter(outputStream);
				try {
					EncodingSettings encodingSettings = new EncodingSettings(GetPngColorType(colorSpace, false), image.mil().GetValueOrDefault());
					// A rendering intent from image.min() is passed only when there is no ICC
					// profile.
					RenderingIntent? renderingIntent = iccProfile != null ? default(RenderingIntent?) : TypeConversionExtensions.ToRenderingIntent(image.min());
					converter.afoq(image.mif(), image.mih(), encodingSettings, horizontalResolution, verticalResolution, iccProfile, isExternal, renderingIntent, colorSpace.GetValue() == ColorSpaceKind.Indexed ? ((IndexedColorSpace)colorSpace).ToPalette() : null, GetBitDepths(image.miv()), default(ArraySegment<byte>), imageDataStream, null);
				} finally {
					((IDisposable)converter).Dispose();
				}
			}
		} finally {
			streamObject.DecodedLength = null;
		}
	}

	/// <summary>
	/// After the rotation or flip is applied, EncodeToStream is tried first. Only if it returns
	/// false is the exporter called, with a PNG context and compression 0.
	/// </summary>
	static void SavePng(PdfImage image, Stream outputStream, bool isEncoded, ColorSpace3 settings, RotateFlipType rotateFlipType, ImageElement imageElement, ExporterRegistry exporter, ArrayPool<byte> arrayPool, ObjectSource2 source) {
		PdfImageDecoder writer = new PdfImageDecoder(image, settings.bdah().asql(), imageElement, arrayPool, source);
		try {
			writer.ApplyOrientation(rotateFlipType);
			if (!writer.EncodeToStream(outputStream)) {
				// The delegate is created on first use and kept in a static field, so later calls
				// reuse it.
				exporter.SaveWithImageOptions(new DrawContext2(outputStream, ImageFormat2.Png, 0, isEncoded), ValueTuple.Create(writer, arrayPool), CallbackCache.PngCallback ?? (CallbackCache.PngCallback = new Action<ExportContext, ValueTuple<PdfImageDecoder, ArrayPool<byte>>>(CallbackCache.Instance.ApplyPngOptions)));
			}
		} finally {
			((IDisposable)writer).Dispose();
		}
	}

	/// <summary>
	/// Always re-encodes through a PdfImageDecoder in the requested format and compression. The
	/// decoder is disposed even when encoding throws.
	/// </summary>
	static void SaveConverted(PdfImage image, Stream outputStream, ImageFormat2 imageFormat, int compression, bool isEncoded, ColorSpace3 settings, RotateFlipType rotateFlipType, ImageElement imageElement, ExporterRegistry exporter, ArrayPool<byte> arrayPool, ObjectSource2 source) {
		PdfImageDecoder writer = new PdfImageDecoder(image, settings.bdah().asql(), imageElement, arrayPool, source);
		try {
			writer.ApplyOrientation(rotateFlipType);
			exporter.SaveWithImageOptions(new DrawContext2(outputStream, imageFormat, compression, isEncoded), ValueTuple.Create(writer, arrayPool), CallbackCache.ImageCallback ?? (CallbackCache.ImageCallback = new Action<ExportContext, ValueTuple<PdfImageDecoder, ArrayPool<byte>>>(CallbackCache.Instance.ApplyImageOptions)));
		} finally {
			((IDisposable)writer).Dispose();
		}
	}

	static ImageFormat2 ToImageFormat(ImageFormat imageFileFormat) {
		switch (imageFileFormat) {
		case ImageFormat.Bmp: return ImageFormat2.Bmp;
		case ImageFormat.Gif: return ImageFormat2.Gif;
		case ImageFormat.Jpeg: return ImageFormat2.Jpeg;
		case ImageFormat.Png: return ImageFormat2.Png;
		case ImageFormat.Tiff: return ImageFormat2.Tiff;
		case ImageFormat.Wmp: return ImageFormat2.Wmp;
		// Any unlisted value falls back to Png.
		default: return ImageFormat2.Png;
		}
	}

	/// <summary>
	/// Returns profile bytes only for ICCBased spaces; null or any other space gives null with
	/// isExternal false.
	/// </summary>
	internal static byte[] GetIccProfileBytes(ColorSpace colorSpace, bool forPng, out bool isExternal) {
		if (colorSpace == null || colorSpace.GetValue() != ColorSpaceKind.ICCBased) {
			isExternal = false;
			return null;
		}

		switch (colorSpace.GetValue()) {
		case ColorSpaceKind.ICCBased:
			return ((IccBasedColorSpace)colorSpace).ReadDecodedBytes(forPng, out isExternal);

		case ColorSpaceKind.Indexed:
			ColorSpace baseColorSpace = ((IndexedColorSpace)colorSpace).GetBaseSpace();
			if (baseColorSpace.GetValue() == ColorSpaceKind.ICCBased) {
				IccBasedColorSpace iccBasedColorSpace = (IccBasedColorSpace)baseColorSpace;
				return iccBasedColorSpace.ReadDecodedBytes(forPng, out isExternal);
			}

			break;
		}

		isExternal = false;
		return null;
	}

	/// <summary>
	/// Copies input bytes from position up to newPosition, then advances position. A skipLength of
	/// -1 leaves position at newPosition, while a non-negative skip moves it to newPosition +
	/// skipLength and drops those bytes. For example, position 0, newPosition 20 and skip 102 copy
	/// bytes 0 to 19 and resume at 122.
	/// </summary>
	static void CopyUpTo(Stream inputStream, Stream outputStream, ref long position, long newPosition, int skipLength) {
		if (position < newPosition) {
			inputStream.Position = position;
			StreamHelper.rva(inputStream, outputStream, (int)(newPosition - position));
		}

		if (skipLength >= 0) {
			position = newPosition + skipLength;
			return;
		}

		position = newPosition;
	}

	/// <summary>
	/// A NaN resolution falls back to 72, and other values round to nearest, for example 299.6 to
	/// 300.
	/// </summary>
	static void WriteJfifHeader(Stream outputStream, double horizontalResolution, double verticalResolution) {
		outputStream.WriteByte((byte)0xFF);
		outputStream.WriteByte((byte)0xE0); // APP0 segment.

		BinaryIO.biii(outputStream, 16); // 2 number of bytes for APP0 segment length (excluding marker).

		BinaryIO.bijd(outputStream, StringTable.bvwc(-1061106615));

		BinaryIO.biii(outputStream, 258); // 2 JFIF version.
		outputStream.WriteByte(0x01); // 1 density unit - dots/inch.

		BinaryIO.biii(outputStream, double.IsNaN(horizontalResolution) ? (ushort)72 : (ushort)(horizontalResolution + 0.5)); // 2 X density.
		BinaryIO.biii(outputStream, double.IsNaN(verticalResolution) ? (ushort)72 : (ushort)(verticalResolution + 0.5)); // 2 Y density.

		outputStream.WriteByte(0x00); // 1 Thumbnail width.
		outputStream.WriteByte(0x00); // 1 Thumbnail height.
	}

	/// <summary>
	/// Indexed always maps to Indexed. ICC spaces with a count other than 1 or 3 map to Truecolor
	/// even with alpha, and unlisted spaces follow hasAlpha.
	/// </summary>
	internal static PngColorType GetPngColorType(ColorSpace colorSpace, bool hasAlpha) {
		switch (colorSpace.GetValue()) {
		case ColorSpaceKind.DeviceGray:
			if (!hasAlpha) {
				return PngColorType.Greyscale;
			}
			return PngColorType.GreyscaleWithAlpha;

		case ColorSpaceKind.DeviceRGB:
			if (!hasAlpha) {
				return PngColorType.Truecolor;
			}
			return PngColorType.TruecolorWithAlpha;

		case ColorSpaceKind.Indexed:
			return PngColorType.Indexed;

		case ColorSpaceKind.ICCBased:
			switch (((IccBasedColorSpace)colorSpace).GetComponentCount()) {
			case 1:
				if (!hasAlpha) {
					return PngColorType.Greyscale;
				}
				return PngColorType.GreyscaleWithAlpha;

			case 3:
				if (!hasAlpha) {
					return PngColorType.Truecolor;
				}
				return PngColorType.TruecolorWithAlpha;

			default:
				return PngColorType.Truecolor;
			}

		default:
			if (!hasAlpha) {
				return PngColorType.Truecolor;
			}
			return PngColorType.TruecolorWithAlpha;
		}
	}

	static int[] GetBitDepths(SampleRange[] rangeArray) {
		if (rangeArray != null) {
			// Maps each entry to its aqqf value; a null array gives null.
			return Array.ConvertAll(rangeArray, ImageEncoder.CallbackCache.BitDepthConverter ?? (ImageEncoder.CallbackCache.BitDepthConverter = new Converter<SampleRange, int>(ImageEncoder.CallbackCache.Instance.GetBitDepth)));
		}
		return null;
	}

	/// <summary>
	/// The decoded data is always read first. Null options accept the copy; otherwise only an
	/// explicit false from AlphaDetector.xcy rejects it.
	/// </summary>
	static bool CanCopyJpeg(EncodeOptions imageXObject, RotateFlipType rotateFlipType, PdfImage imageStreamObject, out MemoryStream jpegMemoryStream) {
		jpegMemoryStream = ReadDecodedStream(imageStreamObject);
		if (imageXObject == null) {
			return true;
		}

		bool? isJpegApplicable = AlphaDetector.xcy(jpegMemoryStream, out _, rotateFlipType, true);
		return !(!isJpegApplicable.GetValueOrDefault() && isJpegApplicable.HasValue);
	}

	static MemoryStream ReadDecodedStream(PdfImage imageStreamObject) {
		PdfStream outputFilters = imageStreamObject.__n134d211ec1f5141df25a11ca().cfsb;
		// Reset in finally so the setting lasts only for this read.
		outputFilters.DecodedLength = outputFilters.GetPrimaryAccessor().Count - 1;
		try {
			using (Stream imageStream = outputFilters.OpenStream(StreamAccess.Read, DecodeMode.Decoded, ImageLoadOptions.Default)) {
				return StreamHelper.rvc(imageStream, true);
			}
		} finally {
			outputFilters.DecodedLength = null;
		}
	}

	/// <summary>
	/// Its static fields cache each delegate after first creation; Instance is the shared delegate
	/// target.
	/// </summary>
	[Serializable]
	sealed class CallbackCache {
		public static Action<ExportContext, ValueTuple<PdfImageDecoder, ArrayPool<byte>>> PngCallback;
		public static Action<ExportContext, ValueTuple<PdfImageDecoder, ArrayPool<byte>>> ImageCallback;
		public static Converter<SampleRange, int> BitDepthConverter;
		public static readonly ImageEncoder.CallbackCache Instance = new ImageEncoder.CallbackCache();

		/// <summary>
		/// Both callbacks pass the tuple's decoder and pool to context.Encode with
		/// PixelFormat2.Default.
		/// </summary>
		internal void ApplyPngOptions(ExportContext context, ValueTuple<PdfImageDecoder, ArrayPool<byte>> imageWriterTuple) {
			context.Encode(imageWriterTuple.Item1, null, PixelFormat2.Default, null, imageWriterTuple.Item2);
		}
		internal void ApplyImageOptions(ExportContext context, ValueTuple<PdfImageDecoder, ArrayPool<byte>> imageWriterTuple) {
			context.Encode(imageWriterTuple.Item1, null, PixelFormat2.Default, null, imageWriterTuple.Item2);
		}
		/// <summary>
		/// aqqf is the field IsDefaultRange compares with aqqg.
		/// </summary>
		internal int GetBitDepth(SampleRange sampleRange) {
			return sampleRange.aqqf;
		}
	}
}

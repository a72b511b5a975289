/*
 * Turns a PDF image XObject, or a stencil mask painted with a fill color, into one pooled byte
 * buffer that bitmap consumers can read. Color samples sit at the start of the buffer, and a
 * separate alpha plane sits at maskOffset. The constructor reads the decoded stream and any mask,
 * then Normalize runs a fixed pipeline: decode arrays, bit-depth unpacking, indexed, special and
 * CIE color-space conversion, resampling image and mask to one size, matte unpremultiplication,
 * and finally interleaving the alpha plane. PixelFormat, ReadPixels, SaveToPng and RotateFlip all
 * read the normalized fields, so they rely on the constructor having finished. Dispose returns the
 * buffer to the pool, and the frame must not be used after that.
 */
using GemBox.Drawing;
using GemBox.Drawing.Imaging;
using GemBox.Drawing.Imaging.Options;
using GemBox.Drawing.Imaging.Pixels;
using GemBox.Drawing.Imaging.Png;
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
	/// <summary>
	/// Owns exactly one rented buffer, data, plus short-lived scratch buffers from the same pool;
	/// every step mutates data in place and updates the fields that describe its layout.
	/// </summary>
	internal sealed class PdfBitmapFrame : BitmapFrame, IDisposable
	{
		/// <summary>
		/// Pool that data is rented from and returned to in Dispose; Resample and RotateFlip also
		/// rent temporary copies from it.
		/// </summary>
		private readonly ArrayPool<byte> arrayPool;
		/// <summary>
		/// Color samples start at index 0 with rows packed at bitsPerComponent; mask samples start
		/// at maskOffset until NormalizePixelFormat interleaves them. Because it is rented, the
		/// array may be longer than the pixels it holds.
		/// </summary>
		private byte[] data;
		/// <summary>
		/// Current size of the color samples; Resample may enlarge it to the mask size and a
		/// 90-degree RotateFlip swaps it with height.
		/// </summary>
		private int width;
		private int height;
		/// <summary>
		/// Current depth of the color samples; each step that rewrites them updates it, ending at
		/// 1, 2 or 4 only for gray or indexed images, otherwise 8 or 16.
		/// </summary>
		private int bitsPerComponent;
		private int maskWidth;
		private int maskHeight;
		/// <summary>
		/// Zero means the frame has no alpha; otherwise this is the depth of the alpha samples at
		/// maskOffset, raised to 8 or 16 by Normalize.
		/// </summary>
		private int maskBitsPerComponent;
		/// <summary>
		/// Byte index in data where the alpha plane begins; NormalizePixelFormat may move the plane
		/// and update this value.
		/// </summary>
		private int maskOffset;
		private PdfColorSpace colorSpace;
		/// <summary>
		/// Decode array still to be applied to color samples; Decode sets it to null once it has
		/// been applied, so it never runs twice.
		/// </summary>
		private DoubleInterval[] decode;
		private DoubleInterval[] maskDecode;
		/// <summary>
		/// One integer range per colorant; a pixel whose every component falls in its range gets
		/// alpha 0. Normalize turns it into a real alpha plane and then clears it.
		/// </summary>
		private Int32Interval[] colorKeyMask;
		/// <summary>
		/// True while the mask plane still holds 1-bit stencil data that needs NormalizeMask before
		/// it can be used as alpha.
		/// </summary>
		private bool isExplicitMask;
		/// <summary>
		/// Matte color against which the color samples were premultiplied; Normalize
		/// unpremultiplies once and then clears it.
		/// </summary>
		private double[] matte;
		private double dpiX;
		private double dpiY;
		/// <summary>
		/// Rendering intent passed to the PNG encoder only when no color profile is written.
		/// </summary>
		private PdfColorRenderingIntent? intent;
		/// <summary>
		/// No decoder backs this frame; its pixels come from PDF stream data that the constructor
		/// has already decoded.
		/// </summary>
		public override BitmapDecoder Decoder
		{
			get { return null; }
		}
		public override int Width
		{
			get { return width; }
		}
		public override int Height
		{
			get { return height; }
		}
		public override double DpiX
		{
			get { return dpiX; }
		}
		public override double DpiY
		{
			get { return dpiY; }
		}
		/// <summary>
		/// Maps the normalized color space and depths to the layout that ReadPixelsCore can
		/// produce; Default marks combinations that ReadPixelsCore answers with null.
		/// </summary>
		public override BitmapPixelFormat PixelFormat
		{
			get
			{
				switch (colorSpace.Family)
				{
					case PdfColorSpaceFamily.DeviceGray:
					// An ICC-based space with one colorant is stored exactly like DeviceGray, so
					// both share this branch.
					case PdfColorSpaceFamily.ICCBased when colorSpace.ColorantCount == 1:
						{
							// PdfColorSpaceFamily.ICCBased (with one Colorant).
							switch (bitsPerComponent)
							{
								case 1:
									return BitmapPixelFormat.BlackWhite;

								case 2:
									return BitmapPixelFormat.Gray2;

								case 4:
									return BitmapPixelFormat.Gray4;

								case 8:
									// Gray with alpha is stored as two bytes per pixel, a layout
									// that is not reported; ReadPixelsCore widens it to Bgra32 on
									// each read.
									return maskBitsPerComponent == 0 ? BitmapPixelFormat.Gray8 : BitmapPixelFormat.Bgra32;

								case 16:
									// No special 16-bit BGR format.
									return maskBitsPerComponent == 0 ? BitmapPixelFormat.Gray16 : BitmapPixelFormat.Rgba64;

								// Only gray keeps sub-byte depths after Normalize, so any other
								// depth here has no matching pixel format.
								default: // 3.
									return BitmapPixelFormat.Default;
							}
						}

					case PdfColorSpaceFamily.DeviceRGB:
					case PdfColorSpaceFamily.ICCBased when colorSpace.ColorantCount == 3:
						{
							// PdfColorSpaceFamily.ICCBased (with three Colorants).
							switch (bitsPerComponent)
							{
								case 8:
									// RGB with alpha is stored as RGBA but reported as Bgra32;
									// ReadPixelsCore swaps red and blue in its copy.
									return maskBitsPerComponent == 0 ? BitmapPixelFormat.Rgb24 : BitmapPixelFormat.Bgra32;

								case 16:
									// No special 16-bit BGR format.
									return maskBitsPerComponent == 0 ? BitmapPixelFormat.Rgb48 : BitmapPixelFormat.Rgba64;

								default: // 1, 2, 3, 4.
									return BitmapPixelFormat.Default;
							}
						}

					// NormalizeImageBaseColorSpace reduces 16-bit CMYK to 8 bits, and device CMYK
					// with alpha becomes RGB in NormalizePixelFormat, so a single format remains
					// here.
					case PdfColorSpaceFamily.DeviceCMYK:
					case PdfColorSpaceFamily.ICCBased when colorSpace.ColorantCount == 4:
						{
							// PdfColorSpaceFamily.ICCBased (with four Colorants).
							return BitmapPixelFormat.Cmyk32;
						}

					// Indexed data keeps one index per sample at its packed depth, and the Palette
					// property supplies the colors.
					case PdfColorSpaceFamily.Indexed:
						{
							switch (bitsPerComponent)
							{
								case 1:
									return BitmapPixelFormat.Indexed1;

								case 2:
									return BitmapPixelFormat.Indexed2;

								case 4:
									return BitmapPixelFormat.Indexed4;

								case 8:
									return BitmapPixelFormat.Indexed8;

								default: // 3, 16.
									return BitmapPixelFormat.Default;
							}
						}

					default:
						return BitmapPixelFormat.Default;
				}
			}
		}
		public override Color[] Palette
		{
			// Colors come from the indexed space, so they reflect any lookup table that
			// normalization rebuilt.
			get { return colorSpace.Family == PdfColorSpaceFamily.Indexed ? ((PdfIndexedColorSpace)colorSpace).GetColors() : null; }
		}
		public override byte[] ColorProfile
		{
			get
			{
				// The profile comes from an ICC-based space itself or from the ICC-based base of
				// an indexed space; any other space yields null.
				var iccProfileSpace = colorSpace.Family == PdfColorSpaceFamily.ICCBased ? (PdfICCBasedColorSpace)colorSpace :
					colorSpace.Family == PdfColorSpaceFamily.Indexed ? ((PdfIndexedColorSpace)colorSpace).Base as PdfICCBasedColorSpace : null;

				if (iccProfileSpace == null)
					return null;

				bool ignored;
				return iccProfileSpace.GetData(false, out ignored);
			}
		}
		public override ICollection<KeyValuePair<object, object>> Metadata
		{
			get { return null; }
		}
		/// <summary>
		/// Reports pixels in the requested format, or in PixelFormat when the request is Default. A
		/// conversion from the stored format is composed with the caller's converter. The buffer
		/// handed to readAction may be rented and is returned to the pool when readAction returns,
		/// so readAction must not keep the segment.
		/// </summary>
		public override void ReadPixels(Action<ArraySegment<byte>> readAction, BitmapPixelFormat pixelFormat = BitmapPixelFormat.Default, BitmapPixelFormatConverter pixelFormatConverter = null, Int32Rect rect = default, ArrayPool<byte> arrayPool = null)
		{
			var ownPixelFormat = PixelFormat;

			if (pixelFormat == BitmapPixelFormat.Default)
				pixelFormat = ownPixelFormat;

			if (arrayPool == null)
				arrayPool = ArrayPool<byte>.Shared;

			// A null result means no conversion is needed; then minSize is 0 and ReadPixelsCore
			// can hand out data itself without copying.
			pixelFormatConverter = BitmapPixelFormatConverter.Compose(BitmapPixelFormatConverter.Get(ownPixelFormat, pixelFormat), pixelFormatConverter);

			if (pixelFormatConverter != null)
				pixelFormatConverter.InstallPalette(Palette);

			var isBufferRented = false;
			byte[] pixels = null;

			try
			{
				// The copy must be large enough for the converted output, because Convert works in
				// place and can grow each pixel, for example from three bytes to four.
				pixels = ReadPixelsCore(arrayPool, pixelFormatConverter != null ? pixelFormatConverter.GetStride(width) * height : 0, out isBufferRented);

				if (pixelFormatConverter != null)
					pixelFormatConverter.Convert(pixels, 0, width, height);

				// The segment length comes from the requested format's stride, never from the
				// array length, because a rented array can be longer than the pixels.
				readAction(new ArraySegment<byte>(pixels, 0, pixelFormat.GetStride(width) * height));
			}
			finally
			{
				// Only rented copies go back to the pool; when data itself was handed out, the
				// frame still owns it.
				if (isBufferRented && pixels != null)
					arrayPool.Return(pixels);
			}
		}
		/// <summary>
		/// Produces bytes in the layout PixelFormat reports. When no conversion is requested and
		/// the stored layout already matches, data is returned directly and isBufferRented is
		/// false. Otherwise the stored bytes are copied into a rented buffer of at least minSize
		/// and fixed up in place: Gray8A is widened to Bgra32, red and blue are swapped, or 16-bit
		/// big-endian samples are byte-swapped. Unsupported depths return null and isBufferRented
		/// is false.
		/// </summary>
		private byte[] ReadPixelsCore(ArrayPool<byte> arrayPool, int minSize, out bool isBufferRented)
		{
			switch (colorSpace.Family)
			{
				case PdfColorSpaceFamily.DeviceGray:
				case PdfColorSpaceFamily.ICCBased when colorSpace.ColorantCount == 1:
					{
						// PdfColorSpaceFamily.ICCBased (with one Colorant).
						switch (bitsPerComponent)
						{
							case 1:
							case 2:
							case 4:
								if (minSize == 0)
								{
									isBufferRented = false;
									return data;
								}

								// Packed sub-byte rows are copied whole, padding included, so the
								// converter sees the stride it expects.
								return GetDataCopy(bitsPerComponent.GetStride(width) * height, arrayPool, minSize, out isBufferRented);

							case 8:
								if (maskBitsPerComponent == 0)
								{
									if (minSize == 0)
									{
										isBufferRented = false;
										return data;
									}

									return GetDataCopy(width * height, arrayPool, minSize, out isBufferRented);
								}
								else
								{
									var converter = BitmapPixelFormatConverter.Gray8AToBgra32;
									// Stored gray with alpha takes two bytes per pixel, but the
									// Bgra32 result needs four, so the rental covers the larger of
									// minSize and the converted size.
									var result = GetDataCopy(2 * width * height, arrayPool, Math.Max(minSize, converter.GetStride(width) * height), out isBufferRented);
									converter.Convert(result, 0, width, height);
									return result;
								}

							case 16:
								if (maskBitsPerComponent == 0)
								{
									var result = GetDataCopy(2 * width * height, arrayPool, minSize, out isBufferRented);
									// Samples are kept big-endian, as read from the PDF stream, so
									// each 16-bit value has its byte order swapped in the copy.
									BitmapPixelFormatConverter.EndiannessSwap16.Convert(result, 0, width, height);
									return result;
								}
								else
								{
									// Gray plus alpha at 16 bits is widened to RGBA at 16 bits,
									// and then every sample is byte-swapped.
									var converter = BitmapPixelFormatConverter.Compose(BitmapPixelFormatConverter.Gray16AToRgba64, BitmapPixelFormatConverter.EndiannessSwap64);
									var result = GetDataCopy(4 * width * height, arrayPool, Math.Max(minSize, converter.GetStride(width) * height), out isBufferRented);
									converter.Convert(result, 0, width, height);
									return result;
								}

							default: // 3.
								isBufferRented = false;
								return null;
						}
					}

				case PdfColorSpaceFamily.DeviceRGB:
				case PdfColorSpaceFamily.ICCBased when colorSpace.ColorantCount == 3:
					{
						// PdfColorSpaceFamily.ICCBased (with three Colorants).
						switch (bitsPerComponent)
						{
							case 8:
								if (maskBitsPerComponent == 0)
								{
									if (minSize == 0)
									{
										isBufferRented = false;
										return data;
									}

									return GetDataCopy(3 * width * height, arrayPool, minSize, out isBufferRented);
								}
								else
								{
									var result = GetDataCopy(4 * width * height, arrayPool, minSize, out isBufferRented);
									// The stored layout is RGBA from NormalizePixelFormat, while
									// PixelFormat reports Bgra32, so the copy swaps the first and
									// third byte of each pixel.
									BitmapPixelFormatConverter.Rb32Swap.Convert(result, 0, width, height);
									return result;
								}

							case 16:
								if (maskBitsPerComponent == 0)
								{
									var result = GetDataCopy(6 * width * height, arrayPool, minSize, out isBufferRented);
									// Three big-endian 16-bit samples per pixel are byte-swapped.
									BitmapPixelFormatConverter.EndiannessSwap48.Convert(result, 0, width, height);
									return result;
								}
								else
								{
									var result = GetDataCopy(8 * width * height, arrayPool, minSize, out isBufferRented);
									BitmapPixelFormatConverter.EndiannessSwap64.Convert(result, 0, width, height);
									return result;
								}

							default: // 1, 2, 4.
								isBufferRented = false;
								return null;
						}
					}

				case PdfColorSpaceFamily.DeviceCMYK:
				case PdfColorSpaceFamily.ICCBased when colorSpace.ColorantCount == 4:
					{
						// DeviceCMYK.
						// PdfColorSpaceFamily.ICCBased (with four Colorants).
						if (minSize == 0)
						{
							isBufferRented = false;
							return data;
						}

						// After normalization CMYK is always four 8-bit samples per pixel.
						return GetDataCopy(4 * width * height, arrayPool, minSize, out isBufferRented);
					}

				case PdfColorSpaceFamily.Indexed:
					{
						switch (bitsPerComponent)
						{
							case 1:
							case 2:
							case 4:
							case 8:
								if (minSize == 0)
								{
									isBufferRented = false;
									return data;
								}

								return GetDataCopy(bitsPerComponent.GetStride(width) * height, arrayPool, minSize, out isBufferRented);

							default: // 3, 5, 6, 7, 9, 10, 11, 12, 13, 14, 15, 16.
								// Not supported for ReadPixels.
								isBufferRented = false;
								return null;
						}
					}

				default:
					//Not supported for ReadPixels.
					isBufferRented = false;
					return null;
			}
		}
		/// <summary>
		/// Rents a buffer of at least minSize but copies only dataSize bytes; the tail holds
		/// leftover pool contents that in-place converters overwrite. It always reports the buffer
		/// as rented.
		/// </summary>
		private byte[] GetDataCopy(int dataSize, ArrayPool<byte> arrayPool, int minSize, out bool isBufferRented)
		{
			var result = arrayPool.Rent(Math.Max(dataSize, minSize));
			isBufferRented = true;
			Buffer.BlockCopy(data, 0, result, 0, dataSize);
			return result;
		}
		/// <summary>
		/// Follows one of two paths. A stencil mask paints the fill color into the color planes and
		/// reads its own bits as an explicit mask. Any other image reads its decoded samples, may
		/// split embedded JPX alpha, and then attaches a soft mask, an explicit mask or a color key
		/// mask, in that order of priority. Normalize then brings everything into final form.
		/// </summary>
		public PdfBitmapFrame(PdfImage image, PdfColor? fillColor = null, ArrayPool<byte> arrayPool = null)
		{
			this.arrayPool = arrayPool ?? ArrayPool<byte>.Shared;
			width = image.Width;
			height = image.Height;
			// The success result is ignored; whatever TryGetDpi writes stays in the dpi fields.
			image.TryGetDpi(out dpiX, out dpiY);
			intent = image.Intent;

			if (image.ImageMask)
			{
				// The fill color is turned into 8-bit bytes, and colorSpace becomes the space
				// those bytes ended up in, which may differ from the fill color's own space.
				var colorValueBytes = GetStencilColor(fillColor.GetValueOrDefault(), out colorSpace);
				bitsPerComponent = 8;
				decode = null;

				// Checked arithmetic makes oversized dimensions throw an OverflowException instead
				// of renting a buffer that is too small.
				var imageSize = checked(width * height);
				// Reserves MaxColorantCount + 1 planes so the alpha plane can later be moved to
				// the end of an interleaved layout. For example, a DeviceRGB fill at 10×10 gives
				// maskOffset 400 and a rental of 500 bytes.
				maskOffset = checked((colorSpace.MaxColorantCount + 1) * imageSize);
				data = this.arrayPool.Rent(checked(maskOffset + imageSize));

				// Every pixel receives the same color; the stencil bits, read from this same image
				// with its own Decode, then decide where that color shows.
				SetStencilColor(data, 0, width, height, colorValueBytes, colorSpace.ColorantCount);
				SetExplicitMask(image);
			}
			else
			{
				// Only the last filter is checked; JPX output is taken as 8-bit samples with no
				// Decode array.
				var isJPX = image.Dictionary.ParentStream.Filters.GetLast(out _)?.FilterType == PdfFilterType.JPXDecode;
				var softMaskInData = 0;

				colorSpace = image.ColorSpace;

				if (isJPX)
				{
					bitsPerComponent = 8;
					decode = null;
					// Zero ignores any embedded alpha, 1 keeps it as alpha, and 2 keeps it as
					// alpha premultiplied against a zero matte (see below).
					softMaskInData = image.SoftMaskInData;
				}
				else
				{
					bitsPerComponent = image.BitsPerComponent.Value;
					decode = image.Decode;
				}

				var softMask = image.SoftMask;
				var explicitMask = image.ExplicitMask;
				var colorKeyMask = image.ColorKeyMask;

				// The buffer is sized for the larger of image and mask, because Resample later
				// enlarges the smaller one in place.
				int maxWidth = Math.Max(width, (softMask ?? explicitMask)?.Width ?? 0);
				int maxHeight = Math.Max(height, (softMask ?? explicitMask)?.Height ?? 0);

				var maxImageSize = checked(maxWidth * maxHeight);
				// A soft mask brings its own depth, defaulting to 8; an explicit or color key mask
				// ends up as 8-bit alpha; with no mask no alpha plane is reserved.
				var maxBitsPerComponent = softMask != null
					? softMask.BitsPerComponent ?? 8
					: explicitMask != null || colorKeyMask != null ? 8 : 0;

				// colorSpace can be null only for JPX data without a ColorSpace entry, so four
				// colorants are assumed; one extra plane is kept for alpha whenever a mask exists.
				var maxColorantCount = (colorSpace?.MaxColorantCount ?? 4) + (maxBitsPerComponent > 0 ? 1 : 0);

				// Bytes per sample, rounded up from bits: depths 1 to 8 give 1 and 16 gives 2.
				var offsetMultiplier = (Math.Max(bitsPerComponent, maxBitsPerComponent) + 7) / 8;
				// Example: an 8-bit 100×50 image with an 8-bit 200×100 soft mask gives
				// maxImageSize 20000. With MaxColorantCount 3 plus one alpha plane, maskOffset is
				// 80000 and 100000 bytes are rented.
				maskOffset = checked(maxColorantCount * offsetMultiplier * maxImageSize);

				data = this.arrayPool.Rent(checked(maskOffset + (offsetMultiplier * maxImageSize)));

				int size;
				using (var source = image.Dictionary.Stream.Open(PdfStreamDataMode.Read, PdfStreamDataState.Decoded))
				{
					// The byte count read matters only for JPX, where it reveals how many samples
					// each pixel has.
					size = source.ReadByteArray(data);
				}

				if (isJPX)
				{
					// The sample count is inferred from the decoded size; for example, 400 bytes
					// for a 10×10 image means 4 samples per pixel.
					var colorantCount = size / (width * height);

					if (colorSpace == null)
					{
						colorSpace = colorantCount == 1
							? PdfColorSpace.DeviceGray :
							colorantCount == 3 || colorantCount == 4
							? PdfColorSpace.DeviceRGB : PdfColorSpace.DeviceRGB;
					}

					// Four samples per pixel are treated as RGB plus an extra channel that is
					// either dropped or split off as alpha, depending on SMaskInData.
					if (colorantCount == 4)
					{
						if (softMaskInData == 0)
						{
							BitmapPixelFormatConverter.Rgb32ToRgb24.Convert(data, 0, width, height);
						}
						else if (softMaskInData == 1 || softMaskInData == 2)
						{
							// The forward copy cannot overwrite unread input, since the write
							// position 3i never passes the read position 4i, and the alpha plane
							// lies past the color data.
							ConvertRgba32ToRgb24AndA8(data, 0, width, height, maskOffset);
							maskWidth = width;
							maskHeight = height;
							maskBitsPerComponent = 8;
							maskDecode = null;
							isExplicitMask = false;
							this.colorKeyMask = null;
							// A matte of three zeros is what makes Normalize unpremultiply the
							// embedded alpha.
							matte = softMaskInData == 2 ? new double[3] : null;
							// Clearing the locals skips the dictionary-level masks below, so
							// embedded alpha takes their place.
							softMask = null;
							explicitMask = null;
							colorKeyMask = null;
						}
						else
						{
							BitmapPixelFormatConverter.Rgb32ToRgb24.Convert(data, 0, width, height);
						}
					}
				}

				if (softMask != null)
					SetSoftMask(softMask);
				else if (explicitMask != null)
					SetExplicitMask(explicitMask);
				else if (colorKeyMask != null)
					SetColorKeyMask(colorKeyMask);
			}

			Normalize();
		}
		/// <summary>
		/// Reads the 1-bit mask bits into the alpha plane, one padded row of stride bytes at a
		/// time. Its Decode is kept for ConvertExplicitMaskToSoftMask, which decides which bit
		/// value is opaque.
		/// </summary>
		private void SetExplicitMask(PdfImage image)
		{
			maskWidth = image.Width;
			maskHeight = image.Height;
			maskBitsPerComponent = 1;
			maskDecode = image.Decode;
			isExplicitMask = true;
			colorKeyMask = null;
			matte = null;

			using (var source = image.Dictionary.Stream.Open(PdfStreamDataMode.Read, PdfStreamDataState.Decoded))
			{
				var size = maskBitsPerComponent.GetStride(maskWidth) * maskHeight;
				source.ReadByteArray(data, maskOffset, size);
			}
		}
		/// <summary>
		/// Reads the soft mask samples into the alpha plane at their native depth; Normalize later
		/// expands, decodes and resizes them.
		/// </summary>
		private void SetSoftMask(PdfImage image)
		{
			maskWidth = image.Width;
			maskHeight = image.Height;

			var isJPX = image.Dictionary.ParentStream.Filters.GetLast(out _)?.FilterType == PdfFilterType.JPXDecode;

			if (isJPX)
			{
				maskBitsPerComponent = 8;
				maskDecode = null;
			}
			else
			{
				maskBitsPerComponent = image.BitsPerComponent.Value;
				maskDecode = image.Decode;
			}

			isExplicitMask = false;
			colorKeyMask = null;
			// A non-null Matte means the color samples are premultiplied against it, and Normalize
			// undoes that once both planes share one size and depth.
			matte = image.Matte;

			using (var source = image.Dictionary.Stream.Open(PdfStreamDataMode.Read, PdfStreamDataState.Decoded))
			{
				var size = maskBitsPerComponent.GetStride(maskWidth) * maskHeight;
				source.ReadByteArray(data, maskOffset, size);
			}
		}
		/// <summary>
		/// Reads no data: the alpha plane is computed later in Normalize by comparing each pixel
		/// with the key ranges, so maskBitsPerComponent stays 0 until then.
		/// </summary>
		private void SetColorKeyMask(Int32Interval[] value)
		{
			maskWidth = width;
			maskHeight = height;
			maskBitsPerComponent = 0;
			maskDecode = null;
			isExplicitMask = false;
			colorKeyMask = value;
			matte = null;
		}
		/// <summary>
		/// The order of steps matters. With a mask, the mask becomes soft alpha, the image becomes
		/// non-indexed samples of at least 8 bits, and the smaller plane is resampled, which needs
		/// whole-byte samples. Depths are then matched and matte is undone. With a color key, raw
		/// samples are compared before any scaling. Both paths then convert the color space, align
		/// the mask depth, and interleave alpha.
		/// </summary>
		private void Normalize()
		{
			if (maskBitsPerComponent > 0)
			{
				// Explicit and 1-bit masks keep hard edges by resampling with nearest neighbor;
				// this is captured before NormalizeMask clears isExplicitMask and raises the
				// depth.
				var maskSizeUnchanged = isExplicitMask || maskBitsPerComponent == 1;
				NormalizeMask(data, maskOffset, maskWidth, maskHeight, ref maskBitsPerComponent, ref maskDecode, ref isExplicitMask);

				// Indices and packed bits cannot be blended, so the image is resolved to real
				// 8-bit or 16-bit samples before bilinear resampling.
				NormalizeImageWithMask(data, 0, width, height, ref colorSpace, ref bitsPerComponent, ref decode);

				var largerWidth = Math.Max(width, maskWidth);
				var largerHeight = Math.Max(height, maskHeight);

				if (largerWidth > width || largerHeight > height)
					Resample(data, 0, ref width, ref height, largerWidth, largerHeight, colorSpace.ColorantCount, ref bitsPerComponent, arrayPool);

				if (largerWidth > maskWidth || largerHeight > maskHeight)
					Resample(data, maskOffset, ref maskWidth, ref maskHeight, largerWidth, largerHeight, 1, ref maskBitsPerComponent, arrayPool, maskSizeUnchanged);

				// After resampling the two depths may differ, for example a 16-bit image with an
				// 8-bit mask; the smaller one is widened to 16 bits.
				NormalizeImageWithMaskBitsPerComponent(data, 0, width, height, colorSpace, ref bitsPerComponent, maskWidth, maskHeight, ref maskBitsPerComponent, maskOffset);

				if (matte != null)
				{
					Matte(data, 0, width, height, colorSpace, bitsPerComponent, maskBitsPerComponent, matte, maskOffset);
					// Cleared so the unpremultiplication cannot run a second time.
					matte = null;
				}
			}
			else if (colorKeyMask != null)
			{
				// Key ranges refer to raw sample values, so samples are unpacked to one byte each
				// but not yet scaled; a 4-bit sample 9 is compared as 9 and becomes 153 only after
				// scaling.
				if (bitsPerComponent < 8)
					ExtendBitsPerComponentTo8(data, 0, width, height, colorSpace.ColorantCount, bitsPerComponent);

				if (bitsPerComponent == 16)
				{
					// At 16 bits each mask sample is two bytes, either 0x0000 or 0xFFFF.
					SetColorKeyMask16(data, 0, width * height, colorKeyMask, maskOffset);
					maskBitsPerComponent = 16;
				}
				else
				{
					SetColorKeyMask8(data, 0, width * height, colorKeyMask, maskOffset);
					maskBitsPerComponent = 8;
				}

				colorKeyMask = null;

				if (bitsPerComponent < 8)
				{
					// Indexed samples are palette indices, so they are unpacked but never scaled.
					if (colorSpace.Family != PdfColorSpaceFamily.Indexed)
						ConvertExtendedBitsPerComponentTo8(data, 0, width * height, colorSpace.ColorantCount, bitsPerComponent);

					bitsPerComponent = 8;
				}

				NormalizeImageWithMask(data, 0, width, height, ref colorSpace, ref bitsPerComponent, ref decode);
				NormalizeImageWithMaskBitsPerComponent(data, 0, width, height, colorSpace, ref bitsPerComponent, maskWidth, maskHeight, ref maskBitsPerComponent, maskOffset);
			}

			// On the mask paths Decode has already run and cleared decode, so this call only
			// affects images without alpha.
			Decode(data, 0, width, height, colorSpace, ref bitsPerComponent, ref decode);
			NormalizeImageColorSpace(data, 0, width, height, ref colorSpace, ref bitsPerComponent);

			// NormalizeImageColorSpace can drop the image to 8 bits while the mask stays at 16;
			// the mask is reduced so both can be interleaved.
			if (bitsPerComponent == 8 && maskBitsPerComponent == 16)
			{
				ConvertBitsPerComponent16To8(data, maskOffset, maskWidth * maskHeight, 1);
				maskBitsPerComponent = 8;
			}

			NormalizePixelFormat(width, height, ref colorSpace, bitsPerComponent, maskBitsPerComponent, ref maskOffset, data);
		}
		/// <summary>
		/// Safe to call twice: data is set to null after it is returned.
		/// </summary>
		public void Dispose()
		{
			if (data != null)
			{
				arrayPool.Return(data);
				data = null;
			}
		}
		/// <summary>
		/// Produces an alpha plane of at least 8 bits with a unit range. An explicit mask first
		/// becomes 8-bit alpha, and any remaining Decode is then applied to soft-mask samples.
		/// </summary>
		private static void NormalizeMask(byte[] p, int offset, int maskWidth, int maskHeight, ref int maskBitsPerComponent, ref DoubleInterval[] maskDecode, ref bool isExplicitMask)
		{
			if (isExplicitMask)
			{
				ConvertExplicitMaskToSoftMask(p, offset, maskWidth, maskHeight, maskDecode);
				maskBitsPerComponent = 8;
				maskDecode = null;
				isExplicitMask = false;
			}

			NormalizeSoftMask(p, offset, maskWidth, maskHeight, ref maskBitsPerComponent, maskDecode);
			maskDecode = null;
		}
		/// <summary>
		/// Unpacks the 1-bit mask in place, then maps bits to alpha. Under a null or unit Decode, a
		/// 0 bit becomes 255 (opaque) and a 1 bit becomes 0; any other Decode reverses that.
		/// </summary>
		private static void ConvertExplicitMaskToSoftMask(byte[] p, int offset, int width, int height, DoubleInterval[] decode)
		{
			ExtendBitsPerComponent1To8(p, offset, width, height, 1);

			// Only the first Decode interval is compared, since a mask has a single component.
			if (decode == null || decode[0] == DoubleInterval.Unit)
			{
				for (int i = 0, size = width * height; i < size; i++, offset++)
				{
					ref var value = ref p[offset];
					value = value == 0 ? (byte)255 : (byte)0;
				}
			}
			else
			{
				for (int i = 0, size = width * height; i < size; i++, offset++)
				{
					ref var value = ref p[offset];
					value = value == 0 ? (byte)0 : (byte)255;
				}
			}
		}
		/// <summary>
		/// Unpacks and scales sub-byte alpha to 8 bits, so a 2-bit value 2 becomes 170. A non-unit
		/// Decode is then remapped onto 0 to 255 or 0 to 65535.
		/// </summary>
		private static void NormalizeSoftMask(byte[] p, int offset, int width, int height, ref int bitsPerComponent, DoubleInterval[] decode)
		{
			if (bitsPerComponent < 8)
			{
				ExtendBitsPerComponentTo8(p, offset, width, height, 1, bitsPerComponent);
				ConvertExtendedBitsPerComponentTo8(p, offset, width * height, 1, bitsPerComponent);
				bitsPerComponent = 8;
			}

			if (decode != null && decode[0] != DoubleInterval.Unit)
			{
				switch (bitsPerComponent)
				{
					case 8:
						Decode8(p, offset, width * height, bitsPerComponent, decode, new[] { DoubleInterval.Unit }, 255);
						break;

					case 16:
						Decode16(p, offset, width * height, decode, new[] { DoubleInterval.Unit }, 65535);
						break;
				}
			}
		}
		/// <summary>
		/// Decoding runs first, while samples still have their raw depth. Packed samples are then
		/// unpacked and scaled, except for indices, and indexed images are expanded to base-space
		/// colors so later resampling blends colors rather than indices.
		/// </summary>
		private static void NormalizeImageWithMask(byte[] p, int offset, int width, int height, ref PdfColorSpace colorSpace, ref int bitsPerComponent, ref DoubleInterval[] decode)
		{
			Decode(p, offset, width, height, colorSpace, ref bitsPerComponent, ref decode);

			if (bitsPerComponent < 8)
			{
				ExtendBitsPerComponentTo8(p, offset, width, height, colorSpace.ColorantCount, bitsPerComponent);

				if (colorSpace.Family != PdfColorSpaceFamily.Indexed)
					ConvertExtendedBitsPerComponentTo8(p, offset, width * height, colorSpace.ColorantCount, bitsPerComponent);

				bitsPerComponent = 8;
			}

			if (colorSpace.Family == PdfColorSpaceFamily.Indexed)
				ConvertFromIndexedColorSpace(p, offset, width, height, ref colorSpace, ref bitsPerComponent);
		}
		/// <summary>
		/// Both resamplers work on 8-bit samples, so 16-bit data is reduced first. The current
		/// samples are copied to a rented scratch buffer, and the enlarged image is written back at
		/// the same offset in p. The caller must ensure p can hold largerWidth × largerHeight ×
		/// colorantCount bytes there, which is why the constructor sized data by the larger
		/// dimensions.
		/// </summary>
		private static void Resample(byte[] p, int offset, ref int width, ref int height, int largerWidth, int largerHeight, int colorantCount, ref int bitsPerComponent, ArrayPool<byte> arrayPool, bool useNearestNeighbor = false)
		{
			int pixelCount = width * height;

			if (bitsPerComponent == 16)
			{
				ConvertBitsPerComponent16To8(p, offset, pixelCount, colorantCount);
				bitsPerComponent = 8;
			}

			var size = pixelCount * colorantCount;
			var data = arrayPool.Rent(size);

			try
			{
				Buffer.BlockCopy(p, offset, data, 0, size);

				if (useNearestNeighbor)
					PrimitiveBitmapResampler.ResampleNearestNeighbor8(colorantCount, data, 0, width, height, p, offset, largerWidth, largerHeight);
				else
					PrimitiveBitmapResampler.ResampleBilinear8(colorantCount, data, 0, width, height, p, offset, largerWidth, largerHeight);
			}
			finally
			{
				arrayPool.Return(data);
			}

			width = largerWidth;
			height = largerHeight;
		}
		/// <summary>
		/// Both planes must share one depth before interleaving; the 8-bit side is widened in place
		/// to match the 16-bit side.
		/// </summary>
		private static void NormalizeImageWithMaskBitsPerComponent(byte[] p, int offset, int width, int height, PdfColorSpace colorSpace, ref int bitsPerComponent, int maskWidth, int maskHeight, ref int maskBitsPerComponent, int maskOffset)
		{
			if (bitsPerComponent < maskBitsPerComponent)
			{
				ConvertBitsPerComponent8To16(p, offset, width * height, colorSpace.ColorantCount);
				bitsPerComponent = maskBitsPerComponent;
			}
			else if (maskBitsPerComponent < bitsPerComponent)
			{
				ConvertBitsPerComponent8To16(p, maskOffset, maskWidth * maskHeight, 1);
				maskBitsPerComponent = bitsPerComponent;
			}
		}
		/// <summary>
		/// Dispatches on the family. NormalizeImageIndexedColorSpace calls back into this method
		/// for its lookup table, so a palette in a Separation or CIE space is converted too.
		/// </summary>
		private static void NormalizeImageColorSpace(byte[] p, int offset, int width, int height, ref PdfColorSpace colorSpace, ref int bitsPerComponent)
		{
			switch (colorSpace.Family)
			{
				case PdfColorSpaceFamily.Indexed:
					{
						NormalizeImageIndexedColorSpace(p, offset, width, height, ref colorSpace, ref bitsPerComponent);
						break;
					}

				case PdfColorSpaceFamily.Separation:
				case PdfColorSpaceFamily.DeviceN:
					{
						ConvertFromSpecialColorSpace(p, offset, width, height, ref colorSpace, ref bitsPerComponent);
						break;
					}

				case PdfColorSpaceFamily.CalGray:
				case PdfColorSpaceFamily.CalRGB:
				case PdfColorSpaceFamily.Lab:
					{
						ConvertFromCIEBasedColorSpace(p, offset, width, height, ref colorSpace, ref bitsPerComponent);
						break;
					}

				default:
					{
						NormalizeImageBaseColorSpace(p, offset, width, height, colorSpace, ref bitsPerComponent);
						break;
					}
			}
		}
		/// <summary>
		/// Keeps the indices but converts the palette itself, treated as a one-row image of hiVal
		/// pixels, into a device space. If the result has four colorants, the indices are expanded
		/// to full pixels; otherwise a new indexed space wraps the converted table when its base
		/// changed.
		/// </summary>
		private static void NormalizeImageIndexedColorSpace(byte[] p, int offset, int width, int height, ref PdfColorSpace colorSpace, ref int bitsPerComponent)
		{
			var indexedColorSpace = (PdfIndexedColorSpace)colorSpace;

			// Explicitly get lookup before accessing PdfIndexedColorSpace.Base property.
			var lookup = indexedColorSpace.GetLookup(out var hiVal, out var colorSpaceBase);
			// Here hiVal is the entry count; for example, 16 entries over a three-colorant base
			// need 48 bytes, and a shorter table is padded with zeros so conversion never reads
			// past it.
			var lookupNumberOfColorants = colorSpaceBase.MaxColorantCount * hiVal;

			if (lookup.Length < lookupNumberOfColorants)
				Array.Resize(ref lookup, lookupNumberOfColorants);

			// We need to draw the decoded separation images correctly at the later stage, where Resample can't find the right format.
			// Therefore, we convert it to some basic colorant count (e.g. 3 or 4) and pixel format (Rgba or Cmyk32).
			var fallbackBitsPerComponent = 8;
			NormalizeImageColorSpace(lookup, 0, hiVal, 1, ref colorSpaceBase, ref fallbackBitsPerComponent);

			// Convert to the current colorant count. In reality, this means Cmyk32.
			if (colorSpaceBase.ColorantCount == 4)
			{
				ConvertFromIndexedColorSpace(p, offset, width, height, ref colorSpace, ref bitsPerComponent);
			}
			else
			{
				if (colorSpaceBase != indexedColorSpace.Base)
					colorSpace = PdfIndexedColorSpace.Create(colorSpaceBase, hiVal - 1, lookup, colorSpaceBase.ColorantCount * hiVal);
			}
		}
		/// <summary>
		/// Leaves gray and ICC gray untouched, so they may stay at 1, 2 or 4 bits, matching
		/// BlackWhite, Gray2 and Gray4 in PixelFormat. RGB and CMYK below 8 bits are unpacked and
		/// scaled, 16-bit CMYK is reduced to 8 bits, and 16-bit indices become single bytes.
		/// </summary>
		private static void NormalizeImageBaseColorSpace(byte[] p, int offset, int width, int height, PdfColorSpace colorSpace, ref int bitsPerComponent)
		{
			switch (colorSpace.Family)
			{
				case PdfColorSpaceFamily.Indexed:
					{
						if (bitsPerComponent == 16)
						{
							var hiVal = ((PdfIndexedColorSpace)colorSpace).HiVal;
							// Each 16-bit index is clamped to hiVal while being narrowed, so index
							// 300 with hiVal 255 becomes 255.
							ExtendBitsPerComponent16To8(p, 0, width * height, 1, (byte)hiVal);
							bitsPerComponent = 8;
						}

						break;
					}

				case PdfColorSpaceFamily.DeviceRGB:
				case PdfColorSpaceFamily.DeviceCMYK:
				case PdfColorSpaceFamily.ICCBased when colorSpace.ColorantCount == 3:
				case PdfColorSpaceFamily.ICCBased when colorSpace.ColorantCount == 4:
					{
						// PdfColorSpaceFamily.DeviceCMYK
						// PdfColorSpaceFamily.ICCBased (with three or four Colorants).
						if (bitsPerComponent < 8)
						{
							ExtendBitsPerComponentTo8(p, offset, width, height, colorSpace.ColorantCount, bitsPerComponent);
							ConvertExtendedBitsPerComponentTo8(p, offset, width * height, colorSpace.ColorantCount, bitsPerComponent);
							bitsPerComponent = 8;
						}
						else if (colorSpace.ColorantCount == 4 && bitsPerComponent == 16)
						{
							// No special Cmyk64 format.
							ConvertBitsPerComponent16To8(p, offset, width * height, 4);
							bitsPerComponent = 8;
						}

						break;
					}

				case PdfColorSpaceFamily.DeviceGray:
				case PdfColorSpaceFamily.CalGray:
				case PdfColorSpaceFamily.ICCBased when colorSpace.ColorantCount == 1:
					{
						// PdfColorSpaceFamily.ICCBased (with one Colorant).
						break;
					}
			}
		}
		/// <summary>
		/// Moves the alpha plane to where the matching converter expects it, then interleaves it
		/// with the color samples. Each converter receives only offset 0 and the dimensions, so it
		/// finds alpha at the end of the interleaved output area, for example 4 × size for Rgba32.
		/// Device CMYK with alpha is converted to RGBA and colorSpace becomes DeviceRGB; ICC-based
		/// CMYK keeps its alpha plane separate.
		/// </summary>
		private static void NormalizePixelFormat(int width, int height, ref PdfColorSpace colorSpace, int bitsPerComponent, int maskBitsPerComponent, ref int maskOffset, byte[] p)
		{
			switch (colorSpace.Family)
			{
				case PdfColorSpaceFamily.DeviceGray:
				case PdfColorSpaceFamily.ICCBased when colorSpace.ColorantCount == 1:
					{
						// PdfColorSpaceFamily.ICCBased (with one Colorant).
						switch (bitsPerComponent)
						{
							case 8:
								if (maskBitsPerComponent != 0)
								{
									var size = width * height;
									// Example: gray with alpha at 10×10 moves alpha from wherever
									// it sits to byte 200, right after the 200-byte Gray8A result
									// area.
									var maskOffsetNormalized = 2 * size;

									if (maskOffsetNormalized != maskOffset)
									{
										Buffer.BlockCopy(p, maskOffset, p, maskOffsetNormalized, size);
										maskOffset = maskOffsetNormalized;
									}

									BitmapPixelFormatConverter.Gray8AndA8ToGray8A.Convert(p, 0, width, height);
								}

								break;

							case 16:
								if (maskBitsPerComponent != 0)
								{
									var size = 2 * width * height;
									// The 16-bit alpha plane occupies 2 × width × height bytes and
									// is moved past the 4-byte-per-pixel Gray16A area.
									var maskOffsetFixed = 2 * size;

									if (maskOffsetFixed != maskOffset)
									{
										Buffer.BlockCopy(p, maskOffset, p, maskOffsetFixed, size);
										maskOffset = maskOffsetFixed;
									}

									BitmapPixelFormatConverter.Gray16AndA16ToGray16A.Convert(p, 0, width, height);
								}

								break;
						}

						break;
					}

				case PdfColorSpaceFamily.DeviceRGB:
				case PdfColorSpaceFamily.ICCBased when colorSpace.ColorantCount == 3:
					{
						// PdfColorSpaceFamily.ICCBased (with three Colorants).
						switch (bitsPerComponent)
						{
							case 8:
								if (maskBitsPerComponent != 0)
								{
									var size = width * height;
									// With the stencil layout for a 10×10 RGB image, maskOffset is
									// already 400, so no copy happens before RGB and alpha are
									// merged into RGBA.
									var maskOffsetNormalized = 4 * size;

									if (maskOffsetNormalized != maskOffset)
									{
										Buffer.BlockCopy(p, maskOffset, p, maskOffsetNormalized, size);
										maskOffset = maskOffsetNormalized;
									}

									BitmapPixelFormatConverter.Rgb24AndA8ToRgba32.Convert(p, 0, width, height);
								}

								break;

							case 16:
								if (maskBitsPerComponent != 0)
								{
									var size = 2 * width * height;
									var maskOffsetFixed = 4 * size;

									if (maskOffsetFixed != maskOffset)
									{
										Buffer.BlockCopy(p, maskOffset, p, maskOffsetFixed, size);
										maskOffset = maskOffsetFixed;
									}

									BitmapPixelFormatConverter.Rgb48AndA16ToRgba64.Convert(p, 0, width, height);
								}

								break;
						}

						break;
					}

				case PdfColorSpaceFamily.DeviceCMYK:
				case PdfColorSpaceFamily.ICCBased when colorSpace.ColorantCount == 4:
					{
						// PdfColorSpaceFamily.ICCBased (with four Colorants).
						if (maskBitsPerComponent != 0 && colorSpace.Family != PdfColorSpaceFamily.ICCBased)
						{
							var size = width * height;
							var maskOffsetNormalized = 4 * size;

							if (maskOffsetNormalized != maskOffset)
							{
								Buffer.BlockCopy(p, maskOffset, p, maskOffsetNormalized, size);
								maskOffset = maskOffsetNormalized;
							}

							// CMYK is converted to padded RGB, the padding is dropped, and alpha
							// is merged, all within the same buffer.
							var converter = BitmapPixelFormatConverter.Compose(
								BitmapPixelFormatConverter.Cmyk32ToRgb32,
								BitmapPixelFormatConverter.Rgb32ToRgb24,
								BitmapPixelFormatConverter.Rgb24AndA8ToRgba32);

							converter.Convert(p, 0, width, height);
							colorSpace = PdfColorSpace.DeviceRGB;
						}

						break;
					}
			}
		}
		/// <summary>
		/// PNG cannot hold four colorants, so false is returned without writing anything. Otherwise
		/// data is written as it stands, sized by the PNG pixel format's bits per pixel, with a
		/// rendering intent only when no color profile is included.
		/// </summary>
		public bool SaveToPng(Stream stream)
		{
			if (colorSpace.ColorantCount == 4)
				return false;

			var pixelFormat = new PngPixelFormat(PdfImageSaver.GetPngColorType(colorSpace, maskBitsPerComponent != 0), bitsPerComponent);

			var colorProfile = PdfImageSaver.GetColorProfile(colorSpace, true, out var hasColorProfileChanged);

			using (var encoder = new PngBitmapEncoder(stream))
				encoder.Write(width, height, pixelFormat, dpiX, dpiY, colorProfile, hasColorProfileChanged, colorProfile != null ? null : PdfImageSaver.GetRenderingIntent(intent), colorSpace.Family == PdfColorSpaceFamily.Indexed ? ((PdfIndexedColorSpace)colorSpace).GetColors() : null, null, new ArraySegment<byte>(data, 0, pixelFormat.BitsPerPixel.GetStride(width) * height));

			return true;
		}
		/// <summary>
		/// Scales each fill component from its color-space range to 0..255 with rounding; for a
		/// range of 0 to 1, the value 0.5 gives 128. The array has MaxColorantCount bytes so that
		/// NormalizeImageColorSpace can convert the single pixel into a space with more colorants
		/// in place, and colorSpace receives the resulting space.
		/// </summary>
		private static byte[] GetStencilColor(PdfColor fillColor, out PdfColorSpace colorSpace)
		{
			colorSpace = fillColor.Space;
			var colorValue = fillColor.Value;
			var colorValueBytes = new byte[colorSpace.MaxColorantCount];

			var inRange = colorSpace.Range;

			for (int i = 0; i < colorValue.ColorantCount; i++)
			{
				var range = inRange[i];
				colorValueBytes[i] = (byte)((colorValue[i] - range.Min) / range.Delta * 255 + 0.5);
			}

			// Normalize for Cmyk 100% values.
			var bitsPerComponent = 8;
			NormalizeImageColorSpace(colorValueBytes, 0, 1, 1, ref colorSpace, ref bitsPerComponent);
			return colorValueBytes;
		}
		/// <summary>
		/// Repeats the stencil color bytes across every pixel at colorantCount bytes per pixel,
		/// starting from offset.
		/// </summary>
		private static void SetStencilColor(byte[] p, int offset, int width, int height, byte[] colorValueBytes, int colorantCount)
		{
			for (int i = 0, size = width * height; i < size; i++)
			{
				for (int j = 0; j < colorantCount; j++)
					p[offset + j] = colorValueBytes[j];

				offset += colorantCount;
			}
		}
		/// <summary>
		/// Depths of 8 and 16 are left untouched, since they already use whole bytes.
		/// </summary>
		private static void ExtendBitsPerComponentTo8(byte[] p, int offset, int width, int height, int colorantCount, int bitsPerComponent)
		{
			switch (bitsPerComponent)
			{
				case 1:
					ExtendBitsPerComponent1To8(p, offset, width, height, colorantCount);
					break;

				case 2:
					ExtendBitsPerComponent2To8(p, offset, width, height, colorantCount);
					break;

				case 4:
					ExtendBitsPerComponent4To8(p, offset, width, height, colorantCount);
					break;
			}
		}
		/// <summary>
		/// Unpacks 1-bit samples into one byte each, holding raw 0 or 1, working from the last
		/// sample backwards. Each packed bit grows to a whole byte, so a forward pass would
		/// overwrite bits not yet read. Source rows are padded to the stride while output rows are
		/// dense, so the source cursor jumps back one stride per row.
		/// </summary>
		private static void ExtendBitsPerComponent1To8(byte[] p, int offset, int width, int height, int colorantCount)
		{
			var stride = colorantCount.GetStride(width);
			var colorantOffset = offset + (stride * (height - 1)) + BitmapPixelFormatConverter.GetByteAndBitOffsetInStride(colorantCount, width - 1, out var bitOffset);

			var valuesPerRow = colorantCount * width;
			var valueOffset = offset + (valuesPerRow * height) - 1;

			for (int i = 0; i < height; i++)
			{
				var pixels = new Pixel1(p, colorantOffset, bitOffset);

				for (int j = 0; j < valuesPerRow; j++)
				{
					p[valueOffset] = (byte)pixels.Channel;
					pixels.MovePrevious();
					valueOffset--;
				}

				colorantOffset -= stride;
			}
		}
		private static void ExtendBitsPerComponent2To8(byte[] p, int offset, int width, int height, int colorantCount)
		{
			// Bits per pixel for 2-bit samples, used both for the padded stride and to find the
			// last pixel's byte and bit position.
			var actualColorantCount = colorantCount << 1;
			var stride = actualColorantCount.GetStride(width);
			var colorantOffset = offset + (stride * (height - 1)) + BitmapPixelFormatConverter.GetByteAndBitOffsetInStride(actualColorantCount, width - 1, out var bitOffset);

			var valuesPerRow = colorantCount * width;
			var valueOffset = (offset + (valuesPerRow * height)) - 1;

			for (int i = 0; i < height; i++)
			{
				var pixels = new Pixel2(p, colorantOffset, bitOffset);

				for (int j = 0; j < valuesPerRow; j++)
				{
					p[valueOffset] = (byte)pixels.Channel;
					pixels.MovePrevious();
					valueOffset--;
				}

				colorantOffset -= stride;
			}
		}
		private static void ExtendBitsPerComponent4To8(byte[] p, int offset, int width, int height, int colorantCount)
		{
			// Bits per pixel for 4-bit samples; otherwise it works like the 2-bit version,
			// yielding raw values 0 to 15.
			var actualColorantCount = colorantCount << 2;
			var stride = actualColorantCount.GetStride(width);
			var colorantOffset = offset + (stride * (height - 1)) + BitmapPixelFormatConverter.GetByteAndBitOffsetInStride(actualColorantCount, width - 1, out var bitOffset);

			var valuesPerRow = colorantCount * width;
			var valueOffset = (offset + (valuesPerRow * height)) - 1;

			for (int i = 0; i < height; i++)
			{
				var pixels = new Pixel4(p, colorantOffset, bitOffset);

				for (int j = 0; j < valuesPerRow; j++)
				{
					p[valueOffset] = (byte)pixels.Channel;
					pixels.MovePrevious();
					valueOffset--;
				}

				colorantOffset -= stride;
			}
		}
		/// <summary>
		/// Reads each big-endian 16-bit index, clamps it to hiVal and writes one byte moving
		/// forward; the write position never passes the read position.
		/// </summary>
		private static void ExtendBitsPerComponent16To8(byte[] p, int offset, int pixelCount, int colorantCount, byte hiVal)
		{
			for (int i = 0, size = pixelCount * colorantCount, offsetNormalized = offset, offsetFixed = offset; i < size; i++, offsetNormalized += 2, offsetFixed += 1)
				p[offsetFixed] = (byte)Math.Min(p[offsetNormalized] << 8 | p[offsetNormalized + 1], hiVal);
		}
		/// <summary>
		/// Scales unpacked raw values so that the top value maps to 255: 1 × 255, 3 × 85 and 15 ×
		/// 17 all give 255. Any other depth is left unchanged.
		/// </summary>
		private static void ConvertExtendedBitsPerComponentTo8(byte[] p, int offset, int pixelCount, int colorantCount, int bitsPerComponent)
		{
			int max;

			switch (bitsPerComponent)
			{
				case 1:
					max = 255;
					break;

				case 2:
					max = 85;
					break;

				case 4:
					max = 17;
					break;

				default:
					return;
			}

			for (int i = offset + pixelCount * colorantCount; offset < i; offset++)
			{
				ref var value = ref p[offset];
				value = (byte)(value * max);
			}
		}
		/// <summary>
		/// Works backwards because each byte grows to two. Multiplying by 257 copies the byte into
		/// both halves, so 0xAB becomes 0xABAB and 255 becomes 65535.
		/// </summary>
		private static void ConvertBitsPerComponent8To16(byte[] p, int offset, int pixelCount, int colorantCount)
		{
			for (int i = 0, size = pixelCount * colorantCount, source = offset + size - 1, target = offset + 2 * (size - 1); i < size; i++, source--, target -= 2)
			{
				var value = p[source] * 257;
				p[target] = (byte)(value >> 8);
				p[target + 1] = (byte)value;
			}
		}
		/// <summary>
		/// Works forwards because each output byte lands at or before its source; a big-endian
		/// value is divided by 257 and rounded, so 0xABAB gives 171, which is 0xAB.
		/// </summary>
		private static void ConvertBitsPerComponent16To8(byte[] p, int offset, int pixelCount, int colorantCount)
		{
			for (int i = 0, size = pixelCount * colorantCount, source = offset, target = offset; i < size; i++, source += 2, target++)
				p[target] = (byte)(((p[source] << 8) | p[source + 1]) / 257d + 0.5);
		}
		/// <summary>
		/// Each pixel spans colorKeyMask.Length bytes, one per colorant. The alpha plane gets 0 for
		/// keyed pixels and 255 for all others.
		/// </summary>
		private static void SetColorKeyMask8(byte[] p, int offset, int pixelCount, Int32Interval[] colorKeyMask, int maskOffset)
		{
			var colorKeyMaskLength = colorKeyMask.Length;

			for (int i = 0; i < pixelCount; i++)
			{
				p[maskOffset] = IsColorKeyMasked8(p, offset, colorKeyMask) ? (byte)0 : (byte)255;
				offset += colorKeyMaskLength;
				maskOffset++;
			}
		}
		/// <summary>
		/// A pixel is keyed only when every component lies inside its range; the first component
		/// outside its range ends the check.
		/// </summary>
		private static bool IsColorKeyMasked8(byte[] p, int offset, Int32Interval[] colorKeyMask)
		{
			for (int i = 0; i < colorKeyMask.Length; i++)
			{
				if (!colorKeyMask[i].Contains(p[offset + i]))
					return false;
			}

			return true;
		}
		/// <summary>
		/// Samples are read as big-endian 16-bit values; the alpha written is 0x0000 for keyed
		/// pixels and 0xFFFF otherwise.
		/// </summary>
		private static void SetColorKeyMask16(byte[] p, int offset, int pixelCount, Int32Interval[] colorKeyMask, int maskOffset)
		{
			// Byte size.
			var colorKeyMaskLength = colorKeyMask.Length << 1;

			for (int i = 0; i < pixelCount; i++)
			{
				if (IsColorKeyMasked16(p, offset, colorKeyMask))
				{
					p[maskOffset + 0] = 0;
					p[maskOffset + 1] = 0;
				}
				else
				{
					p[maskOffset + 0] = 255;
					p[maskOffset + 1] = 255;
				}

				offset += colorKeyMaskLength;
				maskOffset += 2;
			}
		}
		private static bool IsColorKeyMasked16(byte[] p, int offset, Int32Interval[] colorKeyMask)
		{
			var pixels = new Pixel16BE(p, offset);

			for (int i = 0; i < colorKeyMask.Length; i++)
			{
				if (!colorKeyMask[i].Contains(pixels.Channel))
					return false;

				pixels.MoveNext();
			}

			return true;
		}
		/// <summary>
		/// Does nothing when the Decode array matches the default. Otherwise sub-byte samples are
		/// unpacked raw so that Decode8 sees values from 0 to 2^bpc − 1, and results are written on
		/// a 0..255 scale, 0..65535 at 16 bits, or 0..hiVal for indices. decode is always cleared
		/// afterwards.
		/// </summary>
		private static void Decode(byte[] p, int offset, int width, int height, PdfColorSpace colorSpace, ref int bitsPerComponent, ref DoubleInterval[] decode)
		{
			if (!IsDecodeDefault(decode, colorSpace, bitsPerComponent, out var range))
			{
				switch (bitsPerComponent)
				{
					case 1:
					case 2:
					case 4:
						{
							ExtendBitsPerComponentTo8(p, offset, width, height, colorSpace.ColorantCount, bitsPerComponent);
							Decode8(p, offset, width * height, bitsPerComponent, decode, range, colorSpace.Family != PdfColorSpaceFamily.Indexed ? 255 : ((PdfIndexedColorSpace)colorSpace).HiVal);
							bitsPerComponent = 8;
							break;
						}

					case 8:
						Decode8(p, offset, width * height, bitsPerComponent, decode, range, colorSpace.Family != PdfColorSpaceFamily.Indexed ? 255 : ((PdfIndexedColorSpace)colorSpace).HiVal);
						break;

					case 16:
						Decode16(p, offset, width * height, decode, range, colorSpace.Family != PdfColorSpaceFamily.Indexed ? 65535 : ((PdfIndexedColorSpace)colorSpace).HiVal);
						break;
				}
			}

			decode = null;
		}
		/// <summary>
		/// For indexed spaces the default is 0 to 2^bpc − 1 and only the first interval is
		/// compared; otherwise each interval is compared with the color space's Range. The range is
		/// returned as the target that decoded values are clamped to.
		/// </summary>
		private static bool IsDecodeDefault(DoubleInterval[] decode, PdfColorSpace colorSpace, int bitsPerComponent, out DoubleInterval[] range)
		{
			// Also decode is [0.0 (2 ^ bitsPerComponent) - 1.0] for Indexed color space.
			if (decode == null)
			{
				range = null;
				return true;
			}

			if (colorSpace.Family == PdfColorSpaceFamily.Indexed)
			{
				range = new[] { new DoubleInterval(0, (1 << bitsPerComponent) - 1, true) };
				return decode[0] == range[0];
			}
			else
			{
				range = colorSpace.Range;

				for (int i = 0; i < decode.Length; i++)
				{
					if (decode[i] != range[i])
						return false;
				}

				return true;
			}
		}
		/// <summary>
		/// Uses one DecodeInfo per Decode interval, so the pixel stride equals decode.Length bytes.
		/// Example: 8-bit gray with Decode 0 to 0.5 maps 255 to 0.5, which encodes to 128.
		/// </summary>
		private static void Decode8(byte[] p, int offset, int pixelCount, int inBitsPerComponent, DoubleInterval[] decode, DoubleInterval[] range, int outHiVal)
		{
			var decodeInfoList = CreateDecodeInfo(inBitsPerComponent, decode, range, outHiVal);

			for (int i = 0, j, pixelOffset = offset, decodeInfoListLength = decodeInfoList.Length; i < pixelCount; i++)
			{
				for (j = 0; j < decodeInfoListLength; j++)
					decodeInfoList[j].Decode(ref p[pixelOffset + j]);

				pixelOffset += decodeInfoListLength;
			}
		}
		/// <summary>
		/// The same remapping as Decode8, but for big-endian 16-bit samples read and written
		/// through Pixel16BE.
		/// </summary>
		private static void Decode16(byte[] p, int offset, int pixelCount, DoubleInterval[] decode, DoubleInterval[] range, int outHiVal)
		{
			var decodeInfoList = CreateDecodeInfo(16, decode, range, outHiVal);
			var pixels = new Pixel16BE(p, offset);

			for (int i = 0; i < pixelCount; i++)
			{
				for (int j = 0; j < decodeInfoList.Length; j++)
				{
					pixels.Channel = decodeInfoList[j].Decode(pixels.Channel);
					pixels.MoveNext();
				}
			}
		}
		/// <summary>
		/// Maps an integer sample onto its Decode interval, clamps the result to the color space
		/// range, then rescales it to the output integer range with rounding and a final clamp.
		/// </summary>
		private readonly struct DecodeInfo
		{
			private readonly Int32Interval inRange;
			private readonly Int32Interval outRange;
			private readonly DoubleInterval range;
			private readonly InterpolationInfo decodeInterpolation;
			private readonly InterpolationInfo encodeInterpolation;
			public DecodeInfo(Int32Interval inRange, DoubleInterval decode, DoubleInterval range, Int32Interval outRange)
			{
				this.inRange = inRange;
				this.range = range;
				this.outRange = outRange;
				this.decodeInterpolation = new InterpolationInfo(decode.Min, decode.Delta / inRange.Delta);
				this.encodeInterpolation = new InterpolationInfo(outRange.Min, outRange.Delta / range.Delta);
			}
			public int Decode(int value)
			{
				return outRange.Coerce((int)(encodeInterpolation.Interpolate(range.Coerce(decodeInterpolation.Interpolate(inRange.Verify(value)))) + 0.5));
			}
			public void Decode(ref byte value)
			{
				value = (byte)Decode(value);
			}
		}
		/// <summary>
		/// All colorants share one input range from the sample depth and one output range from
		/// outHiVal; the intervals differ per colorant.
		/// </summary>
		private static DecodeInfo[] CreateDecodeInfo(int inBitsPerComponent, DoubleInterval[] decode, DoubleInterval[] range, int outHiVal)
		{
			var inRange = new Int32Interval(0, (1 << inBitsPerComponent) - 1, true);
			var outRange = new Int32Interval(0, outHiVal, true);
			var result = new DecodeInfo[decode.Length];

			for (int i = 0; i < result.Length; i++)
				result[i] = new DecodeInfo(inRange, decode[i], range[i], outRange);

			return result;
		}
		/// <summary>
		/// A linear map, min + x × factor, shared by decoding, matte and range conversion.
		/// </summary>
		private readonly struct InterpolationInfo
		{
			private readonly double min;
			private readonly double factor;
			public InterpolationInfo(double min, double factor)
			{
				this.min = min;
				this.factor = factor;
			}
			public double Interpolate(double x)
			{
				return min + x * factor;
			}
		}
		/// <summary>
		/// Picks the 8-bit or 16-bit pass; component ranges come from the color space, one per
		/// matte value.
		/// </summary>
		private static void Matte(byte[] p, int offset, int width, int height, PdfColorSpace colorSpace, int bitsPerComponent, int maskBitsPerComponent, double[] matte, int maskOffset)
		{
			switch (bitsPerComponent)
			{
				case 8:
					Matte8(p, 0, width * height, matte, colorSpace.Range, maskOffset);
					break;

				case 16:
					Matte16(p, 0, width * height, matte, colorSpace.Range, maskOffset);
					break;
			}
		}
		/// <summary>
		/// Alpha is the mask sample divided by 255, and fully opaque pixels are skipped. Otherwise
		/// each component c becomes (c − m) / alpha + m, clamped to its range. Example: matte 0,
		/// mask 51 (alpha 0.2) and sample 51 give 1.0, stored as 255.
		/// </summary>
		private static void Matte8(byte[] p, int offset, int pixelCount, double[] matte, DoubleInterval[] range, int maskOffset)
		{
			CreateMatteInfo(0xff, matte, range, out var matteInfoList, out var alphaInterpolation);
			var matteInfoListLength = matteInfoList.Length;

			for (int i = 0; i < pixelCount; i++)
			{
				var alpha = alphaInterpolation.Interpolate(p[maskOffset]);

				if (alpha != 1)
				{
					for (int j = 0; j < matteInfoListLength; j++)
						matteInfoList[j].Unpremul(ref p[offset + j], alpha);
				}

				offset += matteInfoListLength;
				maskOffset++;
			}
		}
		/// <summary>
		/// Same as Matte8 at 16 bits; the cursor still steps over each component of opaque pixels
		/// so it stays aligned with the mask cursor.
		/// </summary>
		private static void Matte16(byte[] p, int offset, int pixelCount, double[] matte, DoubleInterval[] range, int maskOffset)
		{
			CreateMatteInfo(0xffff, matte, range, out var matteInfoList, out var alphaInterpolation);
			var matteInfoListLength = matteInfoList.Length;

			var pixels = new Pixel16BE(p, offset);
			var maskPixels = new Pixel16BE(p, maskOffset);

			for (int i = 0; i < pixelCount; i++)
			{
				var alpha = alphaInterpolation.Interpolate(maskPixels.Channel);

				if (alpha != 1)
				{
					for (int j = 0; j < matteInfoListLength; j++)
					{
						pixels.Channel = matteInfoList[j].Unpremul(pixels.Channel, alpha);
						pixels.MoveNext();
					}
				}
				else
				{
					for (int j = 0; j < matteInfoListLength; j++)
						pixels.MoveNext();
				}

				maskPixels.MoveNext();
			}
		}
		/// <summary>
		/// The factor maps the encoded range onto the component range and its inverse maps back. A
		/// fully transparent pixel gets the range minimum, since dividing by zero alpha has no
		/// result.
		/// </summary>
		private readonly struct MatteInfo
		{
			private readonly Int32Interval encodedRange;
			private readonly DoubleInterval range;
			private readonly double matte;
			private readonly InterpolationInfo decodeInterpolation;
			private readonly InterpolationInfo encodeInterpolation;
			public MatteInfo(Int32Interval encodedRange, double matte, DoubleInterval range)
			{
				this.encodedRange = encodedRange;
				this.matte = matte;
				this.range = range;
				var factor = range.Delta / encodedRange.Delta;
				this.decodeInterpolation = new InterpolationInfo(range.Min, factor);
				this.encodeInterpolation = new InterpolationInfo(encodedRange.Min, 1 / factor);
			}
			public int Unpremul(int value, double alpha)
			{
				return encodedRange.Coerce((int)(encodeInterpolation.Interpolate(alpha == 0 ? range.Min : range.Coerce((range.Verify(decodeInterpolation.Interpolate(encodedRange.Verify(value))) - matte) / alpha + matte)) + 0.5));
			}
			public void Unpremul(ref byte value, double alpha)
			{
				value = (byte)Unpremul(value, alpha);
			}
		}
		/// <summary>
		/// One entry per matte component, so the length of matte sets the number of bytes per pixel
		/// in Matte8 and Matte16.
		/// </summary>
		private static void CreateMatteInfo(int encodedRangeMax, double[] matte, DoubleInterval[] range, out MatteInfo[] matteInfo, out InterpolationInfo alphaInterpolation)
		{
			var encodedRange = new Int32Interval(0, encodedRangeMax, true);

			matteInfo = new MatteInfo[matte.Length];

			for (int i = 0; i < matteInfo.Length; i++)
				matteInfo[i] = new MatteInfo(encodedRange, matte[i], range[i]);

			alphaInterpolation = new InterpolationInfo(0, 1d / encodedRangeMax);
		}
		/// <summary>
		/// Brings indices to one byte each, narrowing 16-bit indices with a clamp to hiVal, and
		/// makes colorSpace the base space. It then expands backwards, because each 1-byte index
		/// becomes colorantCount bytes. An index whose entry runs past the lookup table becomes all
		/// zero samples.
		/// </summary>
		private static void ConvertFromIndexedColorSpace(byte[] p, int offset, int width, int height, ref PdfColorSpace colorSpace, ref int bitsPerComponent)
		{
			var indexedColorSpace = (PdfIndexedColorSpace)colorSpace;

			if (bitsPerComponent < 8)
			{
				ExtendBitsPerComponentTo8(p, offset, width, height, 1, bitsPerComponent);
				bitsPerComponent = 8;
			}
			else if (bitsPerComponent == 16)
			{
				ExtendBitsPerComponent16To8(p, offset, width * height, 1, (byte)indexedColorSpace.HiVal);
				bitsPerComponent = 8;
			}

			var lookup = indexedColorSpace.GetLookup(out _, out colorSpace);

			int pixelCount = width * height;
			int sourceOffset = offset + pixelCount - 1;
			int colorantCount = colorSpace.ColorantCount;
			int targetOffset = offset + ((pixelCount - 1) * colorantCount);

			for (int i = 0; i < pixelCount; i++, sourceOffset--, targetOffset -= colorantCount)
			{
				var index = p[sourceOffset] * colorantCount;

				if (index + colorantCount <= lookup.Length)
				{
					for (int j = 0; j < colorantCount; j++)
						p[targetOffset + j] = lookup[index + j];
				}
				else
				{
					for (int j = 0; j < colorantCount; j++)
						p[targetOffset + j] = 0;
				}
			}
		}
		/// <summary>
		/// Compiles the tint transform into a delegate, brings samples to whole bytes, and maps
		/// each pixel through it into the alternate space, which becomes the new colorSpace. If the
		/// family has no alternate, nothing changes.
		/// </summary>
		private static void ConvertFromSpecialColorSpace(byte[] p, int offset, int width, int height, ref PdfColorSpace colorSpace, ref int bitsPerComponent)
		{
			PdfColorSpace alternateColorSpace = null;
			Action<double[], double[]> converter = null;

			switch (colorSpace.Family)
			{
				case PdfColorSpaceFamily.Separation:
					{
						var separationColorSpace = (PdfSeparationColorSpace)colorSpace;
						alternateColorSpace = separationColorSpace.Alternate;
						converter = separationColorSpace.TintTransformationFunction.Compile();
						break;
					}

				case PdfColorSpaceFamily.DeviceN:
					{
						var deviceNColorSpace = (PdfDeviceNColorSpace)colorSpace;
						alternateColorSpace = deviceNColorSpace.Alternate;
						converter = deviceNColorSpace.TintTransformationFunction.Compile();
						break;
					}
			}

			if (alternateColorSpace != null)
			{
				if (bitsPerComponent < 8)
				{
					ExtendBitsPerComponentTo8(p, offset, width, height, colorSpace.ColorantCount, bitsPerComponent);
					ConvertExtendedBitsPerComponentTo8(p, offset, width * height, colorSpace.ColorantCount, bitsPerComponent);
					bitsPerComponent = 8;
				}

				if (bitsPerComponent == 16)
					Convert16(p, offset, width * height, colorSpace.Range, alternateColorSpace.Range, converter);
				else
					Convert8(p, offset, width * height, colorSpace.Range, alternateColorSpace.Range, converter);

				colorSpace = alternateColorSpace;
			}
		}
		/// <summary>
		/// CalGray maps to DeviceGray, while CalRGB and Lab map to DeviceRGB through each space's
		/// converter. Sub-byte unpacking uses the target's colorant count, 1 or 3, which equals the
		/// source's count for these families.
		/// </summary>
		private static void ConvertFromCIEBasedColorSpace(byte[] p, int offset, int width, int height, ref PdfColorSpace colorSpace, ref int bitsPerComponent)
		{
			PdfColorSpace alternateColorSpace = null;
			Action<double[], double[]> converter = null;

			switch (colorSpace.Family)
			{
				case PdfColorSpaceFamily.CalGray:
					{
						alternateColorSpace = PdfColorSpace.DeviceGray;
						converter = ((PdfCalGrayColorSpace)colorSpace).Converter.Convert;
						break;
					}

				case PdfColorSpaceFamily.CalRGB:
					{
						alternateColorSpace = PdfColorSpace.DeviceRGB;
						converter = ((PdfCalRGBColorSpace)colorSpace).Converter.Convert;
						break;
					}

				case PdfColorSpaceFamily.Lab:
					{
						alternateColorSpace = PdfColorSpace.DeviceRGB;
						converter = ((PdfLabColorSpace)colorSpace).Converter.Convert;
						break;
					}
			}

			if (alternateColorSpace != null)
			{
				if (bitsPerComponent < 8)
				{
					int colorantCount = alternateColorSpace.Family == PdfColorSpaceFamily.DeviceGray ? 1 : 3;
					ExtendBitsPerComponentTo8(p, offset, width, height, colorantCount, bitsPerComponent);
					ConvertExtendedBitsPerComponentTo8(p, offset, width * height, colorantCount, bitsPerComponent);
					bitsPerComponent = 8;
				}

				if (bitsPerComponent == 16)
					Convert16(p, offset, width * height, colorSpace.Range, alternateColorSpace.Range, converter);
				else
					Convert8(p, offset, width * height, colorSpace.Range, alternateColorSpace.Range, converter);

				colorSpace = alternateColorSpace;
			}
		}
		/// <summary>
		/// Splits interleaved RGBA into packed RGB at offset and a separate alpha plane at
		/// maskOffset.
		/// </summary>
		private static void ConvertRgba32ToRgb24AndA8(byte[] p, int offset, int width, int height, int maskOffset)
		{
			for (int i = 0, size = width * height, offsetSource = offset, offsetTarget = offset, offsetMask = maskOffset; i < size; i++, offsetSource += 4, offsetTarget += 3, offsetMask++)
			{
				p[offsetTarget] = p[offsetSource];
				p[offsetTarget + 1] = p[offsetSource + 1];
				p[offsetTarget + 2] = p[offsetSource + 2];
				p[offsetMask] = p[offsetSource + 3];
			}
		}
		/// <summary>
		/// Each pixel's bytes are decoded into the input ranges, passed to the converter and
		/// encoded into the output ranges. When the output has more components than the input,
		/// pixels are processed from the last one backwards so writes cannot overwrite unread
		/// input. The buffer must hold pixelCount × outNumber bytes, which the
		/// MaxColorantCount-based sizing provides.
		/// </summary>
		private static void Convert8(byte[] p, int offset, int pixelCount, DoubleInterval[] inRange, DoubleInterval[] outRange, Action<double[], double[]> converter)
		{
			CreateConvertInfo(255, inRange, outRange, out var inConvertInfo, out var outConvertInfo);

			var inValues = new double[inRange.Length];
			var outValues = new double[outRange.Length];

			int inNumber = inRange.Length;
			int outNumber = outRange.Length;

			// To support converting without a temporary buffer.
			bool reverse = inNumber < outNumber;
			int sourceStart, targetStart;

			if (reverse)
			{
				sourceStart = offset + ((pixelCount - 1) * inNumber);
				targetStart = offset + ((pixelCount - 1) * outNumber);
			}
			else
			{
				sourceStart = offset;
				targetStart = offset;
			}
			for (int i = 0; i < pixelCount; i++)
			{
				for (int j = 0; j < inConvertInfo.Length; j++)
					inValues[j] = inConvertInfo[j].Decode(p[sourceStart + j]);

				converter(inValues, outValues);

				for (int j = 0; j < outConvertInfo.Length; j++)
					p[targetStart + j] = (byte)outConvertInfo[j].Encode(outValues[j]);

				if (reverse)
				{
					sourceStart -= inNumber;
					targetStart -= outNumber;
				}
				else
				{
					sourceStart += inNumber;
					targetStart += outNumber;
				}
			}
		}
		/// <summary>
		/// The same as Convert8 with 16-bit big-endian samples, so the strides here are counted in
		/// bytes, two per component.
		/// </summary>
		private static void Convert16(byte[] p, int offset, int pixelCount, DoubleInterval[] inRange, DoubleInterval[] outRange, Action<double[], double[]> converter)
		{
			CreateConvertInfo(ushort.MaxValue, inRange, outRange, out var inConvertInfo, out var outConvertInfo);

			var inValues = new double[inRange.Length];
			var outValues = new double[outRange.Length];

			int inNumber = inRange.Length * 2;
			int outNumber = outRange.Length * 2;

			// To support converting without a temporary buffer.
			bool reverse = inNumber < outNumber;
			int sourceStart, targetStart;

			if (reverse)
			{
				sourceStart = offset + ((pixelCount - 1) * inNumber);
				targetStart = offset + ((pixelCount - 1) * outNumber);
			}
			else
			{
				sourceStart = offset;
				targetStart = offset;
			}

			for (int i = 0; i < pixelCount; i++)
			{
				var pixels = new Pixel16BE(p, sourceStart);

				for (int j = 0; j < inConvertInfo.Length; j++)
				{
					inValues[j] = inConvertInfo[j].Decode(pixels.Channel);
					pixels.MoveNext();
				}

				converter(inValues, outValues);

				pixels = new Pixel16BE(p, targetStart);

				for (int j = 0; j < outConvertInfo.Length; j++)
				{
					pixels.Channel = outConvertInfo[j].Encode(outValues[j]);
					pixels.MoveNext();
				}

				if (reverse)
				{
					sourceStart -= inNumber;
					targetStart -= outNumber;
				}
				else
				{
					sourceStart += inNumber;
					targetStart += outNumber;
				}
			}
		}
		/// <summary>
		/// Maps an encoded integer linearly onto the component range; for example, 255 over a range
		/// of 0 to 1 gives 1.0.
		/// </summary>
		private readonly struct ConvertInInfo
		{
			private readonly InterpolationInfo interpolation;
			public ConvertInInfo(Int32Interval encodedRange, DoubleInterval range)
			{
				interpolation = new InterpolationInfo(range.Min, range.Delta / encodedRange.Delta);
			}
			public double Decode(int value)
			{
				return interpolation.Interpolate(value);
			}
		}
		/// <summary>
		/// Clamps a converter result to its range before scaling and rounding, so values the
		/// converter pushes out of range still encode within 0..encodedRangeMax.
		/// </summary>
		private readonly struct ConvertOutInfo
		{
			private readonly DoubleInterval range;
			private readonly InterpolationInfo interpolation;
			private readonly Int32Interval encodedRange;
			public ConvertOutInfo(DoubleInterval range, Int32Interval encodedRange)
			{
				this.range = range;
				this.interpolation = new InterpolationInfo(encodedRange.Min, encodedRange.Delta / range.Delta);
				this.encodedRange = encodedRange;
			}
			public int Encode(double value)
			{
				return encodedRange.Coerce((int)(interpolation.Interpolate(range.Coerce(value)) + 0.5));
			}
		}
		/// <summary>
		/// Input and output share one encoded range, 0..255 or 0..65535, with one entry per
		/// component on each side.
		/// </summary>
		private static void CreateConvertInfo(int encodedRangeMax, DoubleInterval[] inRange, DoubleInterval[] outRange, out ConvertInInfo[] inConvertInfo, out ConvertOutInfo[] outConvertInfo)
		{
			var encodedRange = new Int32Interval(0, encodedRangeMax, true);

			inConvertInfo = new ConvertInInfo[inRange.Length];

			for (int i = 0; i < inConvertInfo.Length; i++)
				inConvertInfo[i] = new ConvertInInfo(encodedRange, inRange[i]);

			outConvertInfo = new ConvertOutInfo[outRange.Length];

			for (int i = 0; i < outConvertInfo.Length; i++)
				outConvertInfo[i] = new ConvertOutInfo(outRange[i], encodedRange);
		}
		/// <summary>
		/// Rotates or flips the whole interleaved pixel data in place. Sub-byte samples are first
		/// unpacked to bytes, since the rotator moves whole bytes per pixel. A 90-degree rotation
		/// needs a rented copy, which is returned even if the rotator throws.
		/// </summary>
		internal void RotateFlip(RotateFlipType rotateFlipType)
		{
			if (rotateFlipType == RotateFlipType.RotateNoneFlipNone)
				return;

			if (bitsPerComponent < 8)
			{
				ExtendBitsPerComponentTo8(data, 0, width, height, colorSpace.ColorantCount, bitsPerComponent);

				if (colorSpace.Family != PdfColorSpaceFamily.Indexed)
					ConvertExtendedBitsPerComponentTo8(data, 0, width * height, colorSpace.ColorantCount, bitsPerComponent);

				bitsPerComponent = 8;
			}

			byte[] buffer = null;

			try
			{
				// Bytes per pixel include one alpha sample when a mask exists and there are fewer
				// than four colorants, the case where alpha is interleaved. For example, RGB at 8
				// bits with alpha gives 4, and gray at 16 bits with alpha gives (1 + 1) × 16 / 8 =
				// 4.
				RotateFlip(rotateFlipType, data, 0, ref width, ref height, (colorSpace.ColorantCount + (maskBitsPerComponent > 0 && colorSpace.ColorantCount < 4 ? 1 : 0)) * bitsPerComponent / 8, arrayPool, ref buffer);
			}
			finally
			{
				if (buffer != null)
					arrayPool.Return(buffer);
			}
		}
		private static void RotateFlip(RotateFlipType rotateFlipType, byte[] p, int offset, ref int width, ref int height, int bytesPerPixel, ArrayPool<byte> arrayPool, ref byte[] buffer)
		{
			switch (rotateFlipType)
			{
				case RotateFlipType.Rotate90FlipNone:
					// Rotating by 90 degrees writes the pixels in a new order from a source copy
					// and then swaps width and height; 180-degree rotation and flips work in place
					// without a copy.
					buffer = GetDataCopy(p, offset, arrayPool, width * height * bytesPerPixel);
					BitmapRotatorFlipper.Rotate90(buffer, 0, p, offset, bytesPerPixel, width, height);
					Util.Swap(ref width, ref height);
					break;

				case RotateFlipType.Rotate180FlipNone:
					BitmapRotatorFlipper.Rotate180(p, offset, width, height, bytesPerPixel);
					break;

				case RotateFlipType.Rotate270FlipNone:
					buffer = GetDataCopy(p, offset, arrayPool, width * height * bytesPerPixel);
					BitmapRotatorFlipper.Rotate270(buffer, 0, p, offset, bytesPerPixel, width, height);
					Util.Swap(ref width, ref height);
					break;

				case RotateFlipType.RotateNoneFlipX:
					BitmapRotatorFlipper.FlipHorizontal(p, offset, width, height, bytesPerPixel);
					break;

				case RotateFlipType.Rotate90FlipX:
					buffer = GetDataCopy(p, offset, arrayPool, width * height * bytesPerPixel);
					BitmapRotatorFlipper.Rotate90FlipHorizontal(buffer, 0, p, offset, bytesPerPixel, width, height);
					Util.Swap(ref width, ref height);
					break;

				case RotateFlipType.RotateNoneFlipY:
					BitmapRotatorFlipper.FlipVertical(p, offset, width, height, bytesPerPixel);
					break;

				case RotateFlipType.Rotate90FlipY:
					buffer = GetDataCopy(p, offset, arrayPool, width * height * bytesPerPixel);
					BitmapRotatorFlipper.Rotate90FlipVertical(buffer, 0, p, offset, bytesPerPixel, width, height);
					Util.Swap(ref width, ref height);
					break;
			}
		}
		/// <summary>
		/// Copies exactly size bytes into a rented array; the caller must return it to the same
		/// pool.
		/// </summary>
		private static byte[] GetDataCopy(byte[] data, int offset, ArrayPool<byte> arrayPool, int size)
		{
			var result = arrayPool.Rent(size);
			Buffer.BlockCopy(data, offset, result, 0, size);
			return result;
		}
	}
}

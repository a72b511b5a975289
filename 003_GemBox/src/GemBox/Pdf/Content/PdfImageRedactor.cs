/*
 * Redacts image pixels that fall under page regions. Redact(page, ...) groups intersecting image
 * placements by image, and RedactImage maps each region into the image's pixel grid and builds a
 * per-pixel opacity mask: 255 keeps a pixel, 0 removes it fully, and values between mark partial
 * coverage. JPEG-encoded images are instead decoded, cleared inside the polygons and reloaded as
 * PNG. Other images have fully covered pixels overwritten with a fill color; the soft or explicit
 * mask is then scaled by the opacity mask, or a new mask is created, unless the image is itself a
 * mask or uses a color key mask.
 */
namespace GemBox.Pdf.Content
{
	using System;
	using System.Buffers;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;

	using GemBox.Drawing;
	using GemBox.Drawing.Imaging;
	using GemBox.Drawing.Imaging.NativeBitmapFrames;
	using GemBox.Drawing.Imaging.Options;
	using GemBox.Drawing.Imaging.Pdf;
	using GemBox.IO;
	using GemBox.Pdf.Filters;
	using GemBox.Pdf.Objects;

	internal static class PdfImageRedactor
	{
		/// <summary>
		/// Yields one polygon per intersecting region, in image pixel coordinates with y growing
		/// downward. Each region goes back through the inverted placement transform and the
		/// inverted image content transform, then is scaled from the unit image square to width by
		/// height. The image bounds take the same last two steps so the region can be clipped to
		/// them.
		/// </summary>
		private static IEnumerable<IList<Point>> TransformRegions(IList<PdfContentUtilities.PdfIntersectingContentElementContainer<PdfImageContent>> imageContentsToRedact)
		{
			foreach (var imageContentToRedact in imageContentsToRedact)
			{
				var imageContent = imageContentToRedact.Element;
				var transform = imageContentToRedact.Transform;
				transform.Invert();

				var image = imageContent.Image;
				var imageTransform = new PdfMatrix(image.Width, 0, 0, image.Height, 0, 0);

				var contentBounds = imageContent.RenderBounds;
				var contentTransform = imageContent.Transform;
				contentTransform.Invert();

				contentTransform.Transform(ref contentBounds);
				imageTransform.Transform(ref contentBounds);

				foreach (var intersectingRegion in imageContentToRedact.IntersectingRegions)
				{
					var region = intersectingRegion;
					transform.Transform(ref region);
					contentTransform.Transform(ref region);
					imageTransform.Transform(ref region);

					var intersections = contentBounds.GetIntersections(region);
					// Rows run top-down while image space grows upward, so y is flipped: with
					// height 100, y 10 becomes row 90.
					yield return intersections.Select(x => new Point(x.X, image.Height - x.Y)).ToList();
				}
			}
		}

		/// <summary>
		/// Counts how many of pixel (x, y)'s four corners are set in the corner mask; the mask must
		/// be one larger than the image in both dimensions, as RedactImage builds it.
		/// </summary>
		private static int ContainingCount(Boolean[,] redactionMask, int x, int y)
		{
			var count = 0;

			if (redactionMask[y, x])
				count++;

			if (redactionMask[y, x + 1])
				count++;

			if (redactionMask[y + 1, x])
				count++;

			if (redactionMask[y + 1, x + 1])
				count++;

			return count;
		}

		/// <summary>
		/// Returns the opacity of a partly covered pixel: each polygon is clipped to the pixel's
		/// unit square and its area (0 to 1) is turned into coverage out of 256, e.g. area 0.25
		/// gives 255 - 64 = 191. The lowest value over all polygons wins, so overlapping polygons
		/// are not added together.
		/// </summary>
		private static Byte CalculateOpacity(IList<IList<Point>> pointsArr, Int32 x, Int32 y)
		{
			Byte result = 255;

			var points = new Point[4];

			points[0] = new Point(x, y);
			points[1] = new Point(x + 1, y);
			points[2] = new Point(x + 1, y + 1);
			points[3] = new Point(x, y + 1);

			foreach (var polygon in pointsArr)
			{
				var intersection = Point.GetIntersection(polygon, points);
				var area = Point.PolygonArea(intersection);

				var intersectAmount = 256 * area;
				var opacity = (Byte)(255 - intersectAmount);

				if (result > opacity)
					result = opacity;
			}

			return result;
		}

		private static void RedactImage(PdfImage image, IList<PdfContentUtilities.PdfIntersectingContentElementContainer<PdfImageContent>> imageContentsToRedact)
		{
			if (imageContentsToRedact.Count == 0)
				return;

			var pointsArr = TransformRegions(imageContentsToRedact).ToArray();

			var width = image.Width;
			var height = image.Height;

			// Holds grid corners, not pixels, hence one extra row and column; a corner is set when
			// it lies inside any polygon.
			var redactionMask = new Boolean[height + 1, width + 1];

			for (var m = 0; m < height + 1; m++)
			{
				for (var n = 0; n < width + 1; n++)
				{
					var point = new Point(n, m);

					if (pointsArr.Any(points => Point.IsPointInsidePoly(points, point, true)))
						redactionMask[m, n] = true;
				}
			}

			var opacityMask = new Byte[height, width];

			for (var y = 0; y < height; y++)
			{
				for (var x = 0; x < width; x++)
				{
					var count = ContainingCount(redactionMask, x, y);

					// A pixel with no covered corners stays opaque and one with four is fully
					// redacted; only mixed pixels get the area computation.
					opacityMask[y, x] = count switch
					{
						0 => 255,
						4 => 0,
						_ => CalculateOpacity(pointsArr, x, y),
					};
				}
			}

			var arrayPool = ArrayPool<Byte>.Shared;
			var isDCTDecode = image.Dictionary.Stream.Filters.Any(x => x.FilterType == PdfFilterType.DCTDecode);

			// DCTDecode data is not rewritten in place; the image is rebuilt from the polygons, so
			// the opacity mask is not used on this path.
			if (isDCTDecode)
			{
				RedactWithBitmapProcessor(image, pointsArr, arrayPool);
				return;
			}

			var color = GetColor(image);
			// Only fully covered pixels (mask 0) are repainted in the color data; partial coverage
			// is expressed through the masks below.
			Redact(image, opacityMask, false, color);

			// An image mask is itself the mask data, so there is no separate mask to adjust.
			if (image.ImageMask)
				return;

			// A soft mask takes precedence over an explicit mask; the existing mask is scaled by
			// the opacity mask rather than replaced.
			if (image.SoftMask is PdfImage softMask)
			{
				Redact(softMask, opacityMask, true);
				return;
			}

			if (image.ExplicitMask is PdfImage explicitMask)
			{
				Redact(explicitMask, opacityMask, true);
				return;
			}

			// With a color key mask, the fill from GetColor already puts repainted pixels inside
			// the key range, so no new mask is created.
			if (image.ColorKeyMask is null)
				CreateRedactedMask(image, opacityMask, arrayPool);
		}

		/// <summary>
		/// Chooses the fill written over fully redacted pixels. With a soft or explicit mask, or
		/// with no color key mask, it is zero bytes, one per colorant per whole byte of component
		/// depth: 8-bit RGB gives three zeros. With only a color key mask it is the midpoint of
		/// each Min..Max range, e.g. 10..20 gives 15, so painted pixels are masked out; 16-bit
		/// values are stored big-endian, e.g. 300 as 0x01, 0x2C.
		/// </summary>
		private static Byte[] GetColor(PdfImage image)
		{
			var softMask = image.SoftMask;
			var explicitMask = image.ExplicitMask;
			var colorKeyMask = image.ColorKeyMask;

			// JPX data is handled as 8 bits per component whatever BitsPerComponent says.
			var imageDataBitsPerComponent = image.Dictionary.ParentStream.Filters.GetLast(out _)?.FilterType == PdfFilterType.JPXDecode ? 8 : image.BitsPerComponent.Value;

			if (softMask != null || explicitMask != null || colorKeyMask is null)
			{
				var length = (imageDataBitsPerComponent + 7) / 8 * (image.ColorSpace?.ColorantCount ?? 1);
				return Enumerable.Repeat<Byte>(0, length).ToArray();
			}
			else
			{
				var array = colorKeyMask.Select(x => (x.Min + x.Max) / 2).ToArray();

				switch (imageDataBitsPerComponent)
				{
					case 1:
					case 2:
					case 4:
					case 8:
						return array.Select(x => (Byte)x).ToArray();

					case 16:
						var result = new Byte[array.Length * 2];
						for (var i = 0; i < array.Length; i++)
						{
							var value = array[i];
							result[i * 2] = (Byte)(value >> 8);
							result[i * 2 + 1] = (Byte)(value & 255);
						}

						return result;

					default:
						throw new NotImplementedException();
				}
			}
		}

		/// <summary>
		/// Adds a new mask to an image that had none, filled with 255 (fully opaque) and scaled by
		/// the opacity mask, so redacted pixels become transparent and partly covered ones
		/// translucent. The rented buffer can be longer than arraySize, so only its first arraySize
		/// bytes are filled and written.
		/// </summary>
		private static PdfImage CreateRedactedMask(PdfImage image, Byte[,] redactionMask, ArrayPool<Byte> arrayPool)
		{
			var imageVersion = (PdfVersion?)image.Document.Version;
			// Soft masks are used when the document version is 1.4 or above or unknown; otherwise a
			// plain mask is used.
			var isSoftMaskSupported = imageVersion is null || imageVersion >= PdfVersion.Version1_4;
			var imageWidth = image.Width;
			var imageHeight = image.Height;

			IPdfImage pdfImage = image;
			var bitsPerComponent = 8;

			var redactedMask = (PdfImage)(isSoftMaskSupported ? pdfImage.SetSoftMask(bitsPerComponent) : pdfImage.SetMask());
			var arraySize = bitsPerComponent.GetStride(imageWidth) * imageHeight;
			var data = arrayPool.Rent(arraySize);

			try
			{
				for (var i = 0; i < arraySize; i++)
					data[i] = 255;

				Redact(data, redactionMask, imageWidth, imageHeight, bitsPerComponent, true);

				using var stream = redactedMask.Dictionary.Stream.Open(PdfStreamDataMode.Write, PdfStreamDataState.Decoded, PdfStreamDataOptions.Default);
				stream.Write(data, 0, arraySize);
			}
			finally
			{
				arrayPool.Return(data);
			}

			return redactedMask;
		}

		/// <summary>
		/// Decodes the image into a bitmap frame, removes the pixels inside each polygon, encodes
		/// the result as PNG and reloads the image from it after clearing its dictionary, so the
		/// old filters and entries are dropped.
		/// </summary>
		private static void RedactWithBitmapProcessor(PdfImage image, IList<IList<Point>> pointsArr, ArrayPool<Byte> arrayPool)
		{
			var container = new BitmapFrameContainer(new PdfBitmapFrame(image, null, arrayPool), arrayPool);

			foreach (var points in pointsArr)
			{
				BitmapProcessor.Default.RemovePixels(new RemovePixelsImageOptions()
				{
					Points = points,
					BitmapFrameContainer = container,
				});
			}

			using var stream = new MemoryStream();

			BitmapProcessor.Default.Encode(new EncodeImageOptions()
			{
				OutputStream = stream,

				BitmapFrameContainers = new BitmapFrameContainer[] { container },
				BitmapEncodingFormat = BitmapEncodingFormat.Png,
				BitmapPixelFormat = BitmapPixelFormat.Default,
			});

			// Encoding leaves the stream at its end; rewinding lets the loader read the PNG from
			// the start.
			stream.Position = 0;

			image.Dictionary.Clear();
			image.Initialize();

			PdfImageLoader.Load(image, stream, ImageLoadOptions.Default, PdfBitmapProcessor.Default, arrayPool);
		}

		/// <summary>
		/// Applies an opacity mask to decoded rows. In mask mode each pixel's bytes are scaled by
		/// mask/255 wherever the mask is below 255, e.g. 255 with mask 191 becomes 191; in color
		/// mode only pixels with mask 0 are overwritten with color. Byte-aligned depths index
		/// pixels as (y * width + x) * bytesPerPixel, while 1, 2 and 4 bits per pixel pack several
		/// pixels into a byte, most significant bits first.
		/// </summary>
		private static void Redact(Byte[] data, Byte[,] redactionMask, Int32 width, Int32 height, Int32 bitsPerPixel, Boolean isMask, Byte[] color = null)
		{
			// A soft or explicit mask may differ in size from its base image, so the opacity mask
			// is first resized to this buffer's dimensions.
			ResampleIfNeeded(ref redactionMask, width, height);

			if (bitsPerPixel % 8 == 0)
			{
				var bytesPerPixel = bitsPerPixel / 8;

				if (isMask)
				{
					for (var y = 0; y < height; y++)
					{
						for (var x = 0; x < width; x++)
						{
							if (redactionMask[y, x] != 255)
							{
								var offset = (y * width + x) * bytesPerPixel;

								var factor = redactionMask[y, x];
								for (var i = 0; i < bytesPerPixel; i++)
									data[offset + i] = (Byte)(data[offset + i] * factor / 255);
							}
						}
					}
				}
				else
				{
					color ??= Enumerable.Repeat<Byte>(0, bytesPerPixel).ToArray();

					for (var y = 0; y < height; y++)
					{
						for (var x = 0; x < width; x++)
						{
							if (redactionMask[y, x] == 0)
							{
								var offset = (y * width + x) * bytesPerPixel;

								for (var i = 0; i < bytesPerPixel; i++)
									data[offset + i] = color[i];
							}
						}
					}
				}
			}
			else // 1, 2, 4
			{
				var stride = bitsPerPixel.GetStride(width);

				var pixelsPerByte = 8 / bitsPerPixel;
				var bitMask = bitsPerPixel switch { 1 => 128, 2 => 192, 4 => 240, _ => throw new NotSupportedException() };
				var colorMaxFactor = bitsPerPixel switch { 1 => 256.0, 2 => 64.0, 4 => 16.0, _ => throw new NotSupportedException() };

				if (isMask)
				{
					for (var y = 0; y < height; y++)
					{
						for (var x = 0; x < width; x++)
						{
							if (redactionMask[y, x] != 255)
							{
								var offset = y * stride + x / pixelsPerByte;
								var bitok = x % pixelsPerByte * bitsPerPixel;

								// Scales the mask value to the pixel's bit depth, rounds it and
								// shifts it into the pixel's slot. With 4 bits, mask 191 gives
								// 191/16 + 0.5 = 12.44, so 12; for odd x the slot is the low
								// nibble, the AND mask becomes 0xF0 | 12 = 0xFC, and the old
								// nibble is ANDed with 12 while the other pixel's bits are kept.
								var ind = (Int32)((redactionMask[y, x] / colorMaxFactor) + .5) << (8 - bitsPerPixel - bitok);

								var bit = (Byte)~(bitMask >> bitok);
								bit |= (Byte)ind;

								data[offset] &= bit;
							}
						}
					}
				}
				else
				{
					var tiledColor = GetTiledColor(color, bitsPerPixel);

					for (var y = 0; y < height; y++)
					{
						for (var x = 0; x < width; x++)
						{
							if (redactionMask[y, x] == 0)
							{
								var offset = y * stride + x / pixelsPerByte;
								var bitok = x % pixelsPerByte * bitsPerPixel;

								// andBit selects this pixel's bits, so the tiled color supplies
								// the value for that slot and the rest of the byte stays as it
								// was.
								var andBit = bitMask >> bitok;
								var notBit = (Byte)~andBit;

								var andColor = (Byte)(andBit & tiledColor);

								data[offset] = (Byte)((data[offset] & notBit) | andColor);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Repeats the first color byte's low bits in every pixel slot of a byte, so the caller can
		/// pick any slot with a bit mask; a 2-bit value of 2 gives 0b10101010, and null gives 0.
		/// </summary>
		private static Byte GetTiledColor(Byte[] color, Int32 bitsPerPixel)
		{
			if (color is null)
				return 0;

			var result = (Int32)color[0];

			switch (bitsPerPixel)
			{
				case 1:
					result &= 1;
					return (Byte)(result == 0 ? 0 : 255);
				case 2:
					result &= 3;
					return (Byte)((result << 6) | (result << 4) | (result << 2) | result);
				case 4:
					result &= 0b1111;
					return (Byte)((result << 4) | result);
				default:
					throw new NotSupportedException();
			}
		}

		/// <summary>
		/// When sizes differ, flattens the mask into a rented buffer, resizes it bilinearly to
		/// width by height, and copies it into a new 2D array that replaces redactionMask; equal
		/// sizes leave it unchanged.
		/// </summary>
		private static void ResampleIfNeeded(ref Byte[,] redactionMask, Int32 width, Int32 height)
		{
			var redactionHeight = redactionMask.GetLength(0);
			var redactionWidth = redactionMask.GetLength(1);

			if (redactionHeight != height || redactionWidth != width)
			{
				var shared = ArrayPool<Byte>.Shared;

				var rented = shared.Rent(redactionWidth * redactionHeight);
				Byte[] rented2;

				var index = 0;
				for (var y = 0; y < redactionHeight; y++)
				{
					for (var x = 0; x < redactionWidth; x++)
					{
						rented[index] = redactionMask[y, x];
						index++;
					}
				}

				rented2 = shared.Rent(width * height);

				PrimitiveBitmapResampler.ResampleBilinear8(1, rented, 0, redactionWidth, redactionHeight, rented2, 0, width, height);
				shared.Return(rented);

				redactionMask = new Byte[height, width];

				var index2 = 0;
				for (var y = 0; y < height; y++)
				{
					for (var x = 0; x < width; x++)
					{
						redactionMask[y, x] = rented2[index2];
						index2++;
					}
				}

				shared.Return(rented2);
			}
		}

		/// <summary>
		/// Reads the image's decoded data, applies the opacity mask through the buffer overload of
		/// Redact, and writes the result back as decoded data. Bits per pixel is bits per component
		/// times the colorant count (one without a color space), with JPX data taken as 8 bits per
		/// component.
		/// </summary>
		private static void Redact(PdfImage image, Byte[,] redactionMask, Boolean isMask, Byte[] color = null)
		{
			var arrayPool = ArrayPool<Byte>.Shared;
			Byte[] dataArray = null;

			try
			{
				var imageDataBitsPerComponent = image.Dictionary.ParentStream.Filters.GetLast(out _)?.FilterType == PdfFilterType.JPXDecode ? 8 : image.BitsPerComponent.Value;

				imageDataBitsPerComponent *= image.ColorSpace?.ColorantCount ?? 1;

				var width = image.Width;
				var height = image.Height;
				var dataSize = imageDataBitsPerComponent.GetStride(width) * height;

				dataArray = arrayPool.Rent(dataSize);

				using (var stream = image.Dictionary.Stream.Open(PdfStreamDataMode.Read, PdfStreamDataState.Decoded, PdfStreamDataOptions.Default))
					stream.ReadByteArray(dataArray, 0, dataSize);

				Redact(dataArray, redactionMask, width, height, imageDataBitsPerComponent, isMask, color);

				using var outputStream = image.Dictionary.Stream.Open(PdfStreamDataMode.Write, PdfStreamDataState.Decoded, PdfStreamDataOptions.Default);
				outputStream.Write(dataArray, 0, dataSize);
			}
			catch (NotSupportedException)
			{
				throw;
			}
			finally
			{
				if (dataArray is { })
					arrayPool.Return(dataArray);
			}
		}

		/// <summary>
		/// Groups intersecting image placements by their image, so an image drawn more than once is
		/// redacted once with the regions of all its placements.
		/// </summary>
		private static Dictionary<PdfImage, List<PdfContentUtilities.PdfIntersectingContentElementContainer<PdfImageContent>>> GetImagesToRedact(PdfPage page, IList<PdfQuad> regions)
		{
			var imagesContentToRedact = new Dictionary<PdfImage, List<PdfContentUtilities.PdfIntersectingContentElementContainer<PdfImageContent>>>();

			foreach (var imageContentToRedact in PdfContentUtilities.GetContents<PdfImageContent>(page, PdfContentElementType.Image, regions))
			{
				List<PdfContentUtilities.PdfIntersectingContentElementContainer<PdfImageContent>> intersectingRegions = null;
				var image = imageContentToRedact.Element.Image;

				if (intersectingRegions is null && !imagesContentToRedact.TryGetValue(image, out intersectingRegions))
					imagesContentToRedact.Add(image, intersectingRegions = new List<PdfContentUtilities.PdfIntersectingContentElementContainer<PdfImageContent>>());

				intersectingRegions.Add(imageContentToRedact);
			}

			return imagesContentToRedact;
		}

		/// <summary>
		/// Image data is rewritten in place, so the change shows in every placement of an affected
		/// image.
		/// </summary>
		public static void Redact(PdfPage page, IList<PdfQuad> regions)
		{
			var imagesToRedact = GetImagesToRedact(page, regions);

			foreach (var imageToRedact in imagesToRedact)
				RedactImage(imageToRedact.Key, imageToRedact.Value);
		}
	}
}

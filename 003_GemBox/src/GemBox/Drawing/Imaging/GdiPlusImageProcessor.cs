/*
 * Performs image work through System.Drawing (GDI+): detecting a stream's format, resampling to a
 * size and dpi, converting between formats with metafiles rasterized first, and cropping with
 * color adjustment. GemBox's ImageFormat enum is tied to the ImageFormats table only by position,
 * so methods cast the enum to an index to pick the System.Drawing format, and cast an index back
 * to report one. Results are a new MemoryStream at position 0, or, in the cases noted on each
 * method, the caller's own stream or null.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

namespace GemBox.Drawing.Imaging
{
	internal sealed class GdiPlusImageProcessor : ImageProcessor
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static System.Drawing.Imaging.ImageFormat[] imageFormats;

		/// <summary>
		/// Lazily built table whose positions are read as GemBox ImageFormat values: index 0 means
		/// Jpeg, 1 means Png and so on. Reordering the entries changes the meaning of every cast in
		/// this class.
		/// </summary>
		private static System.Drawing.Imaging.ImageFormat[] ImageFormats
		{
			get
			{
				if (imageFormats == null)
					imageFormats = new System.Drawing.Imaging.ImageFormat[]
					{
						System.Drawing.Imaging.ImageFormat.Jpeg,
						System.Drawing.Imaging.ImageFormat.Png,
						System.Drawing.Imaging.ImageFormat.Tiff,
						System.Drawing.Imaging.ImageFormat.Gif,
						System.Drawing.Imaging.ImageFormat.Emf,
						System.Drawing.Imaging.ImageFormat.Wmf,
						System.Drawing.Imaging.ImageFormat.Bmp,
						System.Drawing.Imaging.ImageFormat.Exif,
						System.Drawing.Imaging.ImageFormat.Icon,
					};

				return imageFormats;
			}
		}

		/// <summary>
		/// Decodes the stream with Image.FromStream and looks up RawFormat in the table;
		/// Array.IndexOf relies on ImageFormat.Equals, which compares the format GUID. A format
		/// missing from the table, or any decoding exception, gives false and -1, which is an index
		/// outside the table.
		/// </summary>
		public override bool TryGetFormat(Stream stream, out GemBox.Drawing.Imaging.ImageFormat dataFormat)
		{
			try
			{
				using (Image image = Image.FromStream(stream))
				{
					int index = Array.IndexOf(ImageFormats, image.RawFormat);
					if (index >= 0)
					{
						dataFormat = (GemBox.Drawing.Imaging.ImageFormat) index;
						return true;
					}
					else
					{
						dataFormat = (GemBox.Drawing.Imaging.ImageFormat) (-1);
						return false;
					}
				}
			}
			catch
			{
				dataFormat = (GemBox.Drawing.Imaging.ImageFormat) (-1);
				return false;
			}
		}

		/// <summary>
		/// The range check also rejects the -1 that TryGetFormat reports for unknown data.
		/// </summary>
		public override bool CanResample(GemBox.Drawing.Imaging.ImageFormat dataFormat)
		{
			var format = (int) dataFormat;
			return format >= 0 && format < ImageFormats.Length &&
				// https://github.com/dotnet/runtime/issues/6170
				dataFormat != GemBox.Drawing.Imaging.ImageFormat.Emf &&
				dataFormat != GemBox.Drawing.Imaging.ImageFormat.Wmf;
		}

		/// <summary>
		/// Width and height are in 1/72 inch and are turned into target pixels at dpi, with
		/// fractions truncated: 144 x 72 at 96 dpi targets 192 x 96 pixels.
		/// </summary>
		public override Stream Resample(Stream dataStream, double width, double height, double dpi, GemBox.Drawing.Imaging.ImageFormat dataFormat)
		{
			using (Image image = Image.FromStream(dataStream))
			{
				// Rewinds the input, which must therefore be seekable, so every early return below
				// hands it back at its start.
				dataStream.Position = 0;

				var resampledSize = new Size((int) (width / 72.0 * dpi), (int) (height / 72.0 * dpi));

				// May happen when width or height is 0.000xxx.
				if (resampledSize.Width == 0 || resampledSize.Height == 0)
				{
					return dataStream;
				}

				// Both ratios are source pixels per target pixel. If either is below 1, the image
				// is never enlarged; it is redrawn at its own size only to change its dpi. If the
				// ratios differ by more than 0.1, the target grows on one axis to keep the image's
				// proportions: 1000 x 500 aimed at 200 x 200 gives ratios 5 and 2.5, so the width
				// becomes 1000 / 2.5 = 400 and the result is 400 x 200.
				var aspectRatioWidth = (double) image.Width / resampledSize.Width;
				var aspectRatioHeight = (double) image.Height / resampledSize.Height;

				// Image size is smaller than resampled size.
				if (aspectRatioWidth < 1 || aspectRatioHeight < 1)
				{
					// If resolution and size are different, just update image DPI.
					if (image.HorizontalResolution != dpi || image.VerticalResolution != dpi)
						resampledSize = image.Size;
					else
						return dataStream;
				}
				// Resample image if the difference in aspect ratio is more than 10%.
				else if (Math.Abs(aspectRatioWidth - aspectRatioHeight) > .1)
				{
					// Resample image.
					if (aspectRatioWidth < aspectRatioHeight)
						resampledSize = new Size(resampledSize.Width, (int) (image.Height / aspectRatioWidth));
					else
						resampledSize = new Size((int) (image.Width / aspectRatioHeight), resampledSize.Height);

					// No need to resample an image when its size is the same and resolution is the same or exact.
					if (resampledSize.Width == image.Width && resampledSize.Height == image.Height &&
						 (image.HorizontalResolution == dpi && image.VerticalResolution == dpi))
						return dataStream;
				}

				using (Bitmap resampledImage = new Bitmap(resampledSize.Width, resampledSize.Height, PixelFormat.Format32bppArgb))
				{
					var resolution = (float) dpi;
					resampledImage.SetResolution(resolution, resolution);

					using (Graphics graphics = Graphics.FromImage(resampledImage))
					{
						graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Bilinear;
						graphics.Clear(Color.Transparent);
						graphics.DrawImage(image, 0, 0, resampledSize.Width, resampledSize.Height);

						var resampledImageStream = new MemoryStream();
						// Saves in the input's own format. The new MemoryStream is not disposed
						// here, so the caller owns it.
						resampledImage.Save(resampledImageStream, ImageFormats[(int) dataFormat]);

						resampledImageStream.Position = 0;
						return resampledImageStream;
					}
				}
			}
		}

		/// <summary>
		/// Returns null on any failure instead of throwing. The finally block disposes the bitmap
		/// on every path, by which point its bytes are already saved into the MemoryStream.
		/// </summary>
		public override Stream Convert(Stream dataStream, GemBox.Drawing.Imaging.ImageFormat dataFormat, GemBox.Drawing.Imaging.ImageFormat outputDataFormat, double metafileScaleFactor)
		{
			if (dataStream.CanSeek)
				dataStream.Seek(0, SeekOrigin.Begin);
			
			Bitmap bitmap = null;

			try
			{
				if (dataFormat == GemBox.Drawing.Imaging.ImageFormat.Emf || dataFormat == GemBox.Drawing.Imaging.ImageFormat.Wmf)
				{
					using (var image = Image.FromStream(dataStream))
					{
						int width, height;
						float resolutionX, resolutionY;

						// Use image dimensions at 100% scale.
						if (metafileScaleFactor == 1)
						{
							width = image.Width;
							height = image.Height;
							resolutionX = image.HorizontalResolution;
							resolutionY = image.VerticalResolution;
						}
						else
						{
							// For other factors, the metafile's size in inches is taken at 96 dpi,
							// multiplied by the factor and rounded: 200 pixels at 72 dpi with
							// factor 2 gives 200 / 72 * 96 * 2 + 0.5 = 533.8, so 533.
							resolutionX = 96;
							resolutionY = 96;
							width = (int) (image.Width / image.HorizontalResolution * resolutionX * metafileScaleFactor + 0.5);
							height = (int) (image.Height / image.VerticalResolution * resolutionY * metafileScaleFactor + 0.5);
						}

						// We need to create Bitmap object from metafile image because Image.Save can throw exception
						// if it has an image wrapped inside which is the case some times.
						bitmap = new Bitmap(width, height);
						bitmap.SetResolution(image.HorizontalResolution, image.VerticalResolution);

						using (var graphics = Graphics.FromImage(bitmap))
						{
							graphics.DrawImage(image, new Rectangle(0, 0, width, height));
						}
					}
				}
				else
				{
					bitmap = new Bitmap(dataStream);
				}

				var imageStream = new MemoryStream();
				bitmap.Save(imageStream, ImageFormats[(int) outputDataFormat]);

				imageStream.Position = 0;
				return imageStream;
			}
			catch
			{
				return null;
			}
			finally
			{
				if (bitmap != null)
					bitmap.Dispose();
			}
		}

		/// <summary>
		/// Returns the input untouched when no crop, color change or transparent color is asked
		/// for, or when GDI+ throws one of the caught exceptions. Returns null when the crop leaves
		/// no pixels, and a new stream otherwise.
		/// </summary>
		public override Stream Adjust(Stream dataStream, double cropLeft, double cropTop, double cropRight, double cropBottom, double brightness, double contrast, double opacity, int? transparentColorArgb)
		{
			try
			{
				using (var inputImage = new Bitmap(dataStream))
				{
					var attributes = default(System.Drawing.Imaging.ImageAttributes);

					if (brightness != 0 || contrast != 0 || opacity != 1)
					{
						// Contrast is stored as an offset from 1, so 0 leaves colors alone. The
						// diagonal scales red, green and blue, the fourth row scales alpha by
						// opacity, and the last row adds brightness. Brightness 0.1 with contrast
						// 0.5 maps a channel value of 0.4 to 0.4 * 1.5 + 0.1 = 0.7.
						contrast += 1;
						float b = (float) brightness, c = (float) contrast;
						float[][] colorMatrixElements = new float[][] 
						{
							new float[] {c,0,0,0,0},
							new float[] {0,c,0,0,0},
							new float[] {0,0,c,0,0},
							new float[] {0, 0, 0, (float) opacity,0},
							new float[] {b,b,b,0,1}
						};

						attributes = new System.Drawing.Imaging.ImageAttributes();
						attributes.SetColorMatrix(new System.Drawing.Imaging.ColorMatrix(colorMatrixElements), System.Drawing.Imaging.ColorMatrixFlag.Default, System.Drawing.Imaging.ColorAdjustType.Bitmap);
					}

					var cropRectangle = GetCropRectangle(inputImage.Width, inputImage.Height, cropLeft, cropTop, cropRight, cropBottom);
					if (cropRectangle == Rectangle.Empty)
					{
						if (attributes == null && transparentColorArgb == null)
							return dataStream;
						
						cropRectangle = new Rectangle(0, 0, inputImage.Width, inputImage.Height);
					}

					// May happen when cropLeft + cropRight == 1 or cropTop + cropBottom == 1.
					if (cropRectangle.Width == 0 || cropRectangle.Height == 0)
					{
						return null;
					}

					// A negative crop pads the image with a transparent margin. Here srcX and srcY
					// offset the drawing inside the output, while dstX and dstY offset the read
					// inside the input. For width 200, cropLeft 0.1 gives X 20 and an output 180
					// wide, read from column 20; cropLeft -0.1 gives X -20 and an output 220 wide,
					// with the image placed at column 20.
					int srcX, dstX, srcY, dstY;

					if (cropRectangle.X < 0)
					{
						srcX = Math.Abs(cropRectangle.X);
						dstX = 0;
					}
					else
					{
						srcX = 0;
						dstX = cropRectangle.X;
					}

					if (cropRectangle.Y < 0)
					{
						srcY = Math.Abs(cropRectangle.Y);
						dstY = 0;
					}
					else
					{
						srcY = 0;
						dstY = cropRectangle.Y;
					}

					using (var outputImage = new Bitmap(cropRectangle.Width, cropRectangle.Height))
					using (var graphics = Graphics.FromImage(outputImage))
					{
						graphics.Clear(Color.Transparent);

						graphics.DrawImage(inputImage,
							new Rectangle(srcX, srcY, outputImage.Width - srcX, outputImage.Height - srcY),
							dstX, dstY, cropRectangle.Width - srcX, cropRectangle.Height - srcY,
							GraphicsUnit.Pixel, attributes);

						// Starts from the input's own format; below, PNG replaces it when alpha
						// has to be stored.
						var imageFormat = inputImage.RawFormat;

						// MakeTransparent runs after drawing, so it matches colors as already
						// changed by the color matrix.
						if (transparentColorArgb != null)
							outputImage.MakeTransparent(Color.FromArgb(transparentColorArgb.Value));

						// File(s) cropped to EMF do not have all transparent pixels black.
						if (opacity != 1 || transparentColorArgb != null)
							imageFormat = System.Drawing.Imaging.ImageFormat.Png;

						var imageStream = new MemoryStream();
						outputImage.Save(imageStream, imageFormat);

						imageStream.Position = 0;
						return imageStream;
					}
				}
			}
			catch (Exception ex) when (ex is OutOfMemoryException || ex is ExternalException || ex is ArgumentException)
			{
				// https://docs.microsoft.com/en-us/dotnet/api/system.drawing.bitmap.maketransparent#System_Drawing_Bitmap_MakeTransparent
				// ArgumentException: The point (X, Y) is outside the boundaries of the Bitmap. 

				return dataStream;
			}
		}

		/// <summary>
		/// Fractions become pixels by truncation, and width and height are what remains after both
		/// sides are removed. All zeros returns Rectangle.Empty to mean no crop. A 100 x 50 image
		/// with cropRight 0.25 and cropBottom 0.1 gives (0, 0, 75, 45).
		/// </summary>
		private static Rectangle GetCropRectangle(int width, int height, double cropLeft, double cropTop, double cropRight, double cropBottom)
		{
			if (cropLeft == 0 && cropTop == 0 && cropRight == 0 && cropBottom == 0)
				return Rectangle.Empty;

			int cropX = (int) (width * cropLeft);
			int cropY = (int) (height * cropTop);
			
			return new Rectangle(cropX, cropY, width - cropX - (int)(width * cropRight), height - cropY - (int)(height * cropBottom));
		}
	}
}

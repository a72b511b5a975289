/*
 * Decodes, adjusts and re-encodes images with System.Drawing. Adjust applies a brightness/contrast
 * color matrix and a fractional crop to a bitmap. Its stream overload chains that with
 * ExportBitmapForVector, which turns EMF, WMF and EXIF targets into PNG and can rescale metafile
 * sources. CheckStreamFormat performs only that conversion step, Resize shrinks a bitmap or
 * changes its resolution, and Convert maps the document model's image format enum to the GDI+
 * ImageFormat. Methods taking a ref ImageFormat update it to the format actually written, so
 * callers must use the returned value.
 */
using System;
using System.IO;

using System.Drawing;
using System.Drawing.Imaging;

namespace External.Rendering
{
    internal static class ImageProcessor
    {
        /// <summary>
        /// Crop values are fractions of the intrinsic size, e.g. width 200 with left 0.1 and right
        /// 0.2 gives x 20 and width 140; all zero returns Rectangle.Empty, meaning no crop.
        /// Negative fractions give a negative origin or a larger size.
        /// </summary>
        static Rectangle GetCrop(int intrinsicWidth, int intrinsicHeight, double cropLeft, double cropTop, double cropRight, double cropBottom)
        {
            if (cropLeft == 0 && cropTop == 0 && cropRight == 0 && cropBottom == 0)
                return Rectangle.Empty;

            int x = (int)(intrinsicWidth * cropLeft);
            int y = (int)(intrinsicHeight * cropTop);

            return new Rectangle(x, y, intrinsicWidth - x - (int)(intrinsicWidth * cropRight), intrinsicHeight - y - (int)(intrinsicHeight * cropBottom));
        }

        /// <summary>
        /// Returns either the same bitmap or a new one; in the second case the input is disposed,
        /// so callers must use only the returned bitmap.
        /// </summary>
        static Bitmap ExportBitmapForVector(Bitmap bitmap, ref ImageFormat imageFormat, double scaleFactor)
        {
            if (imageFormat.Equals(ImageFormat.Emf) || imageFormat.Equals(ImageFormat.Wmf))
            {
                imageFormat = ImageFormat.Png;

                if (scaleFactor != 1)
                {
                    // Pixels divided by DPI times 100 is the size in hundredths of an inch, e.g.
                    // 960 px at 96 DPI gives 1000, and scaleFactor 2 makes a 2000 px bitmap.
                    double width = bitmap.Width / bitmap.HorizontalResolution * 100;
                    double height = bitmap.Height / bitmap.VerticalResolution * 100;

                    var newBitmap = new Bitmap(bitmap, (int)(width * scaleFactor), (int)(height * scaleFactor));
                    bitmap.Dispose();
                    return newBitmap;
                }
            }
            else if (imageFormat.Equals(ImageFormat.Exif))
                imageFormat = ImageFormat.Png;

            return bitmap;
        }

        public static Bitmap Resize(Bitmap originalBitmap, int width, int height, int resolution)
        {
            Size imageSize = new Size(width, height);

            double ratioX = (double)originalBitmap.Width / (double)imageSize.Width;
            double ratioY = (double)originalBitmap.Height / (double)imageSize.Height;

            // Both ratios at least 1 means the target is no larger than the source on either side.
            if (!(ratioX < 1) && ratioY >= 1)
            {
                // Example: source 1000x500, target 500x100 gives ratios 2 and 5; ratioX is
                // smaller, so the height becomes 500/2 = 250 and the size 500x250.
                if (Math.Abs(ratioX - ratioY) > 0.1)
                {
                    if (ratioX < ratioY)
                        imageSize = new Size(imageSize.Width, (int)(originalBitmap.Height / ratioX));
                    else
                        imageSize = new Size((int)(originalBitmap.Width / ratioY), imageSize.Height);
                }
            }
            else
            {
                // Any side of the target larger than the source means no upscaling: the original
                // is returned when its resolution already matches, otherwise it is redrawn at its
                // own size.
                if (originalBitmap.HorizontalResolution == resolution && originalBitmap.VerticalResolution == resolution)
                    return originalBitmap;

                imageSize = originalBitmap.Size;
            }

            // The original bitmap is never disposed here; the caller keeps ownership of it.
            var newBitmap = new Bitmap(imageSize.Width, imageSize.Height, PixelFormat.Format32bppArgb);
            newBitmap.SetResolution(resolution, resolution);

            using (var graphics = Graphics.FromImage(newBitmap))
            {
                graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Bilinear;
                graphics.Clear(Color.Transparent);
                graphics.DrawImage(originalBitmap, 0, 0, imageSize.Width, imageSize.Height);
            }

            return newBitmap;
        }

        /// <summary>
        /// With no color change and no crop the input is returned as is; otherwise a new bitmap is
        /// returned and the input is disposed, also when drawing fails.
        /// </summary>
        public static Bitmap Adjust(Bitmap bitmap, float brightness, float contrast, double cropLeft, double cropTop, double cropRight, double cropBottom)
        {
            ImageAttributes imageAttributes = null;
            int sourceX = 0, destinationX = 0;
            int sourceY = 0, destinationY = 0;

            if (brightness != 0 || contrast != 0)
            {
                // The matrix scales R, G and B by contrast+1, so contrast 0.5 gives factor 1.5,
                // and the last row adds brightness to each color channel while alpha is unchanged.
                contrast += 1;
                float[][] colorMatrixElements = new float[][]
                {
                    new float[]{contrast,0,0,0,0},
                    new float[]{0,contrast,0,0,0},
                    new float[]{0,0,contrast,0,0},
                    new float[]{0,0,0,1,0},
                    new float[]{brightness,brightness,brightness,0,1}
                };

                imageAttributes = new ImageAttributes();
                imageAttributes.SetColorMatrix(new ColorMatrix(colorMatrixElements), ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
            }

            var rectangle = GetCrop(bitmap.Width, bitmap.Height, cropLeft, cropTop, cropRight, cropBottom);

            if (rectangle == Rectangle.Empty)
            {
                if (imageAttributes == null)
                    return bitmap;

                // Without a crop but with a color change, the whole image is redrawn so the matrix
                // is applied.
                rectangle = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
            }

            // A positive offset sets where the source is read from; a negative one places the
            // picture that far into the new bitmap, leaving a margin.
            if (rectangle.X < 0)
                sourceX = Math.Abs(rectangle.X);
            else
                destinationX = rectangle.X;

            if (rectangle.Y < 0)
                sourceY = Math.Abs(rectangle.Y);
            else
                destinationY = rectangle.Y;

            var newBitmap = new Bitmap(rectangle.Width, rectangle.Height);

            var graphics = Graphics.FromImage(newBitmap);

            try
            {
                // The white fill shows through transparent pixels and any margin left by a
                // negative crop.
                graphics.Clear(Color.White);
                graphics.DrawImage(bitmap, new Rectangle(sourceX, sourceY, newBitmap.Width - sourceX, newBitmap.Height - sourceY), destinationX, destinationY, rectangle.Width - sourceX, rectangle.Height - sourceY, GraphicsUnit.Pixel, imageAttributes);
            }
            catch
            {
                // Only the new bitmap is released here; the finally block always disposes the
                // graphics and the input bitmap.
                newBitmap.Dispose();
                throw;
            }
            finally
            {
                graphics.Dispose();
                bitmap.Dispose();
            }

            return newBitmap;
        }

        public static MemoryStream Adjust(MemoryStream memoryStream, ref ImageFormat imageFormat, float brightness, float contrast, double cropLeft, double cropTop, double cropRight, double cropBottom, double scaleFactor)
        {
            // Rewound because the stream may have been written to just before, and decoding reads
            // from the current position.
            memoryStream.Position = 0;

            // Both bitmaps are disposed on return; the returned stream is new, positioned at 0 and
            // owned by the caller, while the input stream is left open.
            using (var newBitmap = Adjust(new Bitmap(memoryStream), brightness, contrast, cropLeft, cropTop, cropRight, cropBottom))
            using (var newBitmap2 = ExportBitmapForVector(newBitmap, ref imageFormat, scaleFactor))
            {
                var imageStream = new MemoryStream();
                newBitmap2.Save(imageStream, imageFormat);
                imageStream.Position = 0;
                return imageStream;
            }
        }

        public static MemoryStream CheckStreamFormat(MemoryStream memoryStream, ref ImageFormat imageFormat, double scaleFactor)
        {
            // Any other format is returned as the same stream instance, not copied or rewound.
            if (imageFormat.Equals(ImageFormat.Emf) || imageFormat.Equals(ImageFormat.Wmf) || imageFormat.Equals(ImageFormat.Exif))
            {
                if (memoryStream.CanSeek)
                    memoryStream.Seek(0, SeekOrigin.Begin);

                try
                {
                    using (var newBitmap = ExportBitmapForVector(new Bitmap(memoryStream), ref imageFormat, scaleFactor))
                    {
                        var imageStream = new MemoryStream();
                        newBitmap.Save(imageStream, imageFormat);
                        imageStream.Position = 0;
                        return imageStream;
                    }
                }
                catch (OutOfMemoryException)
                {
                    // GDI+ reports unreadable image data as OutOfMemoryException; null tells the
                    // caller that no converted stream exists.
                    return null;
                }
            }

            return memoryStream;
        }

        /// <summary>
        /// Ico maps to Icon; any value not listed throws NotSupportedException.
        /// </summary>
        public static ImageFormat Convert(DocumentObjectModel.Shapes.ImageFormat imageFormat)
        {
            switch (imageFormat)
            {
                case DocumentObjectModel.Shapes.ImageFormat.Bmp:
                    return ImageFormat.Bmp;
                case DocumentObjectModel.Shapes.ImageFormat.Exif:
                    return ImageFormat.Exif;
                case DocumentObjectModel.Shapes.ImageFormat.Ico:
                    return ImageFormat.Icon;
                case DocumentObjectModel.Shapes.ImageFormat.Jpeg:
                    return ImageFormat.Jpeg;
                case DocumentObjectModel.Shapes.ImageFormat.Gif:
                    return ImageFormat.Gif;
                case DocumentObjectModel.Shapes.ImageFormat.Png:
                    return ImageFormat.Png;
                case DocumentObjectModel.Shapes.ImageFormat.Tiff:
                    return ImageFormat.Tiff;
                case DocumentObjectModel.Shapes.ImageFormat.Emf:
                    return ImageFormat.Emf;
                case DocumentObjectModel.Shapes.ImageFormat.Wmf:
                    return ImageFormat.Wmf;
                default:
                    throw new NotSupportedException("ImageFormat " + imageFormat.ToString() + " is not supported.");
            }
        }
    }
}

/*
 * Abstract contract for detecting, resampling, converting and adjusting image streams. The
 * protected constructor leaves creation to subclasses.
 */
using System;
using System.IO;

namespace GemBox.Drawing.Imaging
{
	internal abstract class ImageProcessor
	{
		public abstract bool TryGetFormat(Stream stream, out ImageFormat dataFormat);

		public abstract bool CanResample(ImageFormat dataFormat);

		public abstract Stream Resample(Stream dataStream, double width, double height, double dpi, ImageFormat dataFormat);

		public abstract Stream Convert(Stream dataStream, ImageFormat dataFormat,
			ImageFormat outputDataFormat, double metafileScaleFactor);

		public abstract Stream Adjust(Stream dataStream, double cropLeft, double cropTop, double cropRight, double cropBottom, double brightness, double contrast, double opacity, int? transparentColorArgb);

		protected ImageProcessor()
		{
		}

		/// <summary>
		/// One shared GDI+-backed instance, created during static initialization, serves all
		/// callers.
		/// </summary>
		public static readonly ImageProcessor Default = new GdiPlusImageProcessor();
	}
}

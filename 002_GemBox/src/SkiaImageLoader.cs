/*
 * Holds a SkiaSharp encoded-data buffer and codec for one image stream and releases them together
 * on disposal. A static map relates five SkiaSharp encoded formats to the library's ImageFormat
 * values, and a shared static set tracks pending decode handles.
 */
using GemBox.Pdf;
using GemBox.Pdf.Content;
using GemBox.Pdf.Content.Colors;
using GemBox.Pdf.Content.Operations;
using GemBox.Pdf.Font;
using GemBox.Pdf.Objects;
using SkiaSharp;
using System.Collections.Generic;
using System.IO;

internal sealed partial class SkiaImageLoader : ImageLoaderBase
{
	private sealed partial class SkiaImageSource : ImageSourceBase<SkiaImageState>
	{
		internal SkiaImageSource(Stream stream, ImageFormat format, SKData data, SKCodec codec)
			: base(stream, format)
		{
			xhu = data;
			xhv = codec;
		}

		public override void Dispose()
		{
			// The codec reference guards both disposals, so a second Dispose call only reaches
			// base.Dispose.
			if (xhv != null)
			{
				xhv.Dispose();
				xhv = null;
				xhu.Dispose();
				xhu = null;
			}
			base.Dispose();
		}

		static SkiaImageSource()
		{
			// Formats absent from this map have no ImageFormat entry.
			FormatMap = new Dictionary<SKEncodedImageFormat, ImageFormat>
			{
				{
					SKEncodedImageFormat.Bmp,
					ImageFormat.Bmp
				},
				{
					SKEncodedImageFormat.Gif,
					ImageFormat.Gif
				},
				{
					SKEncodedImageFormat.Ico,
					ImageFormat.Icon
				},
				{
					SKEncodedImageFormat.Jpeg,
					ImageFormat.Jpeg
				},
				{
					SKEncodedImageFormat.Png,
					ImageFormat.Png
				}
			};
			PendingDecodes = new HashSet<ImageSourceBase<SkiaImageState>.ImageSourceHandle>();
		}
	}
}

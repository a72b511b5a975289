/*
 * Renders document pages to a single image stream. WriteImage picks an encoder format from the
 * options and renders page 0. For formats that implement IValidatable, it appends later pages as
 * extra frames, then saves. RenderPage may temporarily rescale a drawing surface, renders one
 * page, and reports the page size in points. ScalePageSize and ComputePixelSize convert between
 * points and pixels with the same downscale rule.
 */
using System;
using System.Diagnostics;
using System.IO;

internal sealed class ImageWriter : BoundingBoxWriter
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly IImageOptionsExtended options;

	public ImageWriter(IImageOptionsExtended options, WriterContext context)
		: base(context)
	{
		this.options = options ?? throw new ArgumentNullException(StringTable.GetLabel(-535459851));
	}

	public override void Write(DocumentContext document, string path, Stream stream)
	{
		WriteImage(document, stream);
	}

	private void WriteImage(DocumentContext document, Stream stream)
	{
		IStringList format;
		// Only codes 0 to 4 are supported; any other value throws before any page is rendered.
		switch (options.Width())
		{
		case 0:
			format = ImageFormat0.GetInstance();
			break;
		case 1:
			format = ImageFormat1.GetInstance();
			break;
		case 2:
			format = ImageFormat2.GetInstance();
			break;
		case 3:
			format = ImageFormat3.GetInstance();
			break;
		case 4:
			format = FormatProvider.GetInstance();
			break;
		default:
			throw new NotSupportedException(StringTable.GetLabel(-535459950));
		}
		// The first page's image owns the output. Each later page is disposed right after its
		// first frame has been appended.
		using (ImageFrame<PageImage> image = RenderPageAt(document, 0))
		{
			// Frames are appended only for multi-frame-capable formats; other formats save the
			// first page alone.
			if (document.GetPageCount() != 1 && (object)format is IValidatable)
			{
				for (int i = 1; i < document.GetPageCount(); i++)
				{
					using (ImageFrame<PageImage> page = RenderPageAt(document, i))
					{
						image.Frames.Append(page.Frames[0]);
					}
				}
			}
			image.Save(stream, EncoderOptions.Create(options, image));
		}
	}

	private ImageFrame<PageImage> RenderPageAt(DocumentContext document, int pageIndex)
	{
		FloatPoint2 size;
		return RenderPage(document, pageIndex, options, Context, out size);
	}

	internal static ImageFrame<PageImage> RenderPage(DocumentContext document, int pageIndex, IImageOptions options, object context, out FloatPoint2 size)
	{
		ImageSize pageSize = document.GetPageSize(pageIndex);
		ImageFrame<PageImage> image;
		DrawingSurfaceBase surface = context as DrawingSurfaceBase;
		// A surface with a scale set gets one computed from the page size, pixel options and
		// resolution. After rendering, the scale is set to 0.
		if (surface != null && surface.GetScale().HasValue)
		{
			double scaleX;
			double scaleY;
			surface.SetScale(PageMetrics.ComputeScale(pageSize, options.GetPixelWidth(), options.GetPixelHeight(), PageMetrics.GetHorizontalResolution(options), PageMetrics.GetVerticalResolution(options), 268435456, out scaleX, out scaleY));
			image = BoundingBoxWriter.RenderImage(document, pageIndex, options, context);
			surface.SetScale(0d);
		}
		else
		{
			image = BoundingBoxWriter.RenderImage(document, pageIndex, options, context);
		}
		FloatRect bounds = new FloatRect(0f, 0f, (float)pageSize.GetWidth(), (float)pageSize.GetHeight());
		// By default the bounds are the whole page; with CropToContent they shrink to the drawn
		// content.
		if (options.CropToContent())
		{
			bounds = BoundingBoxWriter.GetBounds(document, pageIndex, context);
		}
		size = ScalePageSize(bounds.ToSize(), image.GetWidth(), image.GetHeight(), (float)PageMetrics.GetHorizontalResolution(options), (float)PageMetrics.GetVerticalResolution(options));
		return image;
	}

	private static FloatPoint2 ScalePageSize(FloatPoint2 size, int? width, int? height, float horizontalResolution, float verticalResolution)
	{
		bool scaled = true;
		double factor;
		if (width.HasValue && height.HasValue)
		{
			// Pixels are turned into points as pixels * 72 / dpi. For example, 960 px at 96 dpi
			// gives 720 pt. With width alone, a 612x792 page becomes 720 x 931.76.
			size = new FloatPoint2(width.Value * 72 / horizontalResolution, height.Value * 72 / verticalResolution);
		}
		else if (width.HasValue)
		{
			float scaledWidth = width.Value * 72 / horizontalResolution;
			size = new FloatPoint2(scaledWidth, size.GetY() * scaledWidth / size.GetX());
		}
		else if (height.HasValue)
		{
			float scaledHeight = height.Value * 72 / verticalResolution;
			size = new FloatPoint2(size.GetX() * scaledHeight / size.GetY(), scaledHeight);
		}
		else
		{
			scaled = false;
		}
		// Only explicitly requested sizes are checked. The size is converted back to pixels, and
		// both axes are shrunk by one factor if PageMetrics asks for it.
		if (scaled && PageMetrics.TryGetDownscale(268435456, int.MaxValue, int.MaxValue, (int)(size.GetX() * horizontalResolution / 72f), (int)(size.GetY() * verticalResolution / 72f), out factor))
		{
			size = new FloatPoint2((float)(size.GetX() * factor), (float)(size.GetY() * factor));
		}
		return size;
	}

	/// <summary>
	/// Requested dimensions are used as given. With only one given, the other keeps the aspect ratio
	/// of size; with none, both come from size, in points, times dpi divided by 72, rounded down.
	/// The pair is then shrunk by the same factor if PageMetrics reports it is too large.
	/// </summary>
	internal static void ComputePixelSize(FloatPoint2 size, int? width, int? height, double horizontalResolution, double verticalResolution, out int pixelWidth, out int pixelHeight)
	{
		if (width.HasValue && height.HasValue)
		{
			pixelWidth = width.Value;
			pixelHeight = height.Value;
		}
		else if (width.HasValue)
		{
			pixelWidth = width.Value;
			// The dpi ratio corrects for non-square pixels. For example, size 612x792, width 800
			// and 96/96 dpi give floor(792*800/612) = 1035.
			pixelHeight = (int)Math.Floor(size.GetY() * width.Value / size.GetX() * verticalResolution / horizontalResolution);
		}
		else if (height.HasValue)
		{
			pixelWidth = (int)Math.Floor(size.GetX() * height.Value / size.GetY() * horizontalResolution / verticalResolution);
			pixelHeight = height.Value;
		}
		else
		{
			// For example, 612 points at 150 dpi gives floor(612*150/72) = 1275 pixels.
			pixelWidth = (int)Math.Floor(size.GetX() * horizontalResolution / 72d);
			pixelHeight = (int)Math.Floor(size.GetY() * verticalResolution / 72d);
		}
		double factor;
		if (PageMetrics.TryGetDownscale(268435456, int.MaxValue, int.MaxValue, pixelWidth, pixelHeight, out factor))
		{
			pixelWidth = (int)Math.Floor(pixelWidth * factor);
			pixelHeight = (int)Math.Floor(pixelHeight * factor);
		}
	}
}

/*
 * Creates WpfDrawingContext instances for WPF DrawingContext targets and returns null for other
 * targets. It also caches the WPF objects those contexts draw with: one brush per color, one WPF
 * pen per pen and one ImageSource per bitmap. The caches last as long as this object and are never
 * cleared.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using GemBox.Drawing.Imaging;

namespace GemBox.Drawing
{
	internal sealed class WpfDrawingRendererContext : DrawingRendererContext
	{
		public WpfDrawingRendererContext(BitmapCache bitmapCache, bool renderContentOnly = false, bool renderDefaultBackground = false, bool isDrawingCentered = false) : base(bitmapCache, renderContentOnly, renderDefaultBackground, isDrawingCentered)
		{ }

		public override DrawingContext CreateDrawingContext(object targetSurface) =>
			targetSurface is System.Windows.Media.DrawingContext dc ? new WpfDrawingContext(dc, this) : null;

		private readonly Dictionary<Color, Brush> brushCache = new Dictionary<Color, Brush>();
		private readonly Dictionary<Pen, System.Windows.Media.Pen> penCache = new Dictionary<Pen, System.Windows.Media.Pen>();
		private readonly Dictionary<Bitmap, ImageSource> imageCache = new Dictionary<Bitmap, ImageSource>();

		public Brush GetBrush(Color value)
		{
			// An empty color gives a null brush, so the shape is drawn without fill.
			if (value.IsEmpty)
				return null;

			if (!this.brushCache.TryGetValue(value, out var brush))
				this.brushCache.Add(value, brush = value);

			return brush;
		}

		public System.Windows.Media.Pen GetPen(Pen value)
		{
			if (value.IsEmpty)
				return null;

			// The pen's brush comes from GetBrush, so pens of the same color share one brush.
			if (!this.penCache.TryGetValue(value, out var pen))
				this.penCache.Add(value, pen = value.ToWpf(this.GetBrush(value.Color)));

			return pen;
		}

		public ImageSource GetImageSource(IImageSource value)
		{
			// Only bitmap sources found in BitmapCache yield an image; anything else returns null.
			if (value is IBitmapSource bitmapSource && this.BitmapCache[bitmapSource] is Bitmap bitmap)
			{
				if (!this.imageCache.TryGetValue(bitmap, out var imageSource))
					this.imageCache.Add(bitmap, imageSource = bitmap.GetWpf());

				return imageSource;
			}

			return null;
		}
	}
}

/*
 * Formats and draws an image shape. Format first loads the natural size into the image's format
 * info. It then lets the shape base class test the fit and lay out the content area from that
 * size. Finally it moves the area to the image's own coordinates when the image is positioned
 * against the page. Render draws the whole source bitmap scaled into that area, clipped to the
 * area's height, and adds a hyperlink annotation when one is set.
 */
using External.Drawing;
using External.Rendering.DocumentObjectModel;
using External.Rendering.DocumentObjectModel.Shapes;

namespace External.Rendering
{
	/// <summary>
	/// Renders an image.
	/// </summary>
	internal sealed class ImageRenderer : ShapeRenderer
	{
		readonly External.Rendering.DocumentObjectModel.Shapes.Image _image;

		/// <summary>
		/// Initializes a new instance with the specified XGraphics.
		/// </summary>
		internal ImageRenderer(XGraphics gfx, External.Rendering.DocumentObjectModel.Shapes.Image image, FieldInfos fieldInfos)
			: base(gfx, image, fieldInfos)
		{
			_image = image;
			// Creates a fresh render info tied to the shape; the other constructor keeps an
			// existing render info instead.
			renderInfo = new ImageRenderInfo { shape = shape };
		}

        internal ImageRenderer(XGraphics gfx, RenderInfo renderInfo, FieldInfos fieldInfos)
            : base(gfx, renderInfo, fieldInfos)
        {
            this._image = (External.Rendering.DocumentObjectModel.Shapes.Image)renderInfo.DocumentObject;
        }

		/// <summary>
		/// Formats the shape.
		/// </summary>
		internal override void Format(Area area, FormatInfo previousFormatInfo)
		{
			ImageFormatInfo formatInfo = (ImageFormatInfo)renderInfo.FormatInfo;

			// Must come before base.Format, which reads ShapeWidth and ShapeHeight from this
			// format info.
			InitNaturalSize();
			base.Format(area, previousFormatInfo);
			// Runs after base.Format because that call replaces ContentArea, which would drop
			// these page coordinates.
			UpdateRelativePosition();
		}

		void UpdateRelativePosition()
		{
			if (_image.RelativeHorizontal == RelativeHorizontal.Page)
				this.renderInfo.LayoutInfo.ContentArea.X = _image.Left.Position.Point;

			if (_image.RelativeVertical == RelativeVertical.Page)
				this.renderInfo.LayoutInfo.ContentArea.Y = _image.Top.Position.Point;
		}

		protected override XUnit ShapeHeight
		{
			get
			{
				ImageFormatInfo formatInfo = (ImageFormatInfo)renderInfo.FormatInfo;

                return formatInfo.Height;
			}
		}
        
        protected override XUnit ShapeWidth
		{
			get
			{
				ImageFormatInfo formatInfo = (ImageFormatInfo)renderInfo.FormatInfo;

				return formatInfo.Width;
			}
		}

		/// <summary>
		/// Renders the shape.
		/// </summary>
		internal override void Render()
		{
			ImageFormatInfo formatInfo = (ImageFormatInfo)renderInfo.FormatInfo;

			Area area = renderInfo.LayoutInfo.ContentArea;
			XRect destRect = new XRect(
				area.X,
				area.Y,
				formatInfo.Width,
				formatInfo.Height
			);

			XImage image = _image.XImage;

			// Source rectangle in pixels covering the whole bitmap, as set by InitNaturalSize.
			XRect cropRect = new XRect(0, 0,
				formatInfo.CropWidth,
				formatInfo.CropHeight
			);

			// Clip the image
			XGraphicsState state = null;
			// When the area is shorter than the image, only the top area.Height points are shown;
			// the graphics state is saved so the clip is undone after drawing.
			if (area.Height < formatInfo.Height)
			{
				state = this.gfx.Save();
				this.gfx.IntersectClip(new XRect(destRect.X, destRect.Y, destRect.Width, area.Height));
			}

            gfx.DrawImage(image, destRect, cropRect, XGraphicsUnit.Point);

			if (state != null)
				this.gfx.Restore();

			// Are we under a hyperlink?
			if (_image.Hyperlink != null)
				ParagraphRenderer.AddHyperlinkAnnotation(_image.Hyperlink, destRect, gfx, fieldInfos);
		}

		void InitNaturalSize()
		{
			ImageFormatInfo formatInfo = (ImageFormatInfo)renderInfo.FormatInfo;

			XImage xImage = _image.XImage;
			formatInfo.CropWidth = xImage.PixelWidth;
			formatInfo.CropHeight = xImage.PixelHeight;

			formatInfo.Width = _image.Width.Point;
            formatInfo.Height = _image.Height.Point;
		}
	}

	/// <summary>
	/// Represents the information of an image object after formatting.
	/// </summary>
	internal sealed class ImageRenderInfo : ShapeRenderInfo
	{
		/// <summary>
		/// Created on first access, so FormatInfo is never null.
		/// </summary>
		ImageFormatInfo _imageFormatInfo;

		/// <summary>
		/// Initializes a new instance of ImageRenderInfo.
		/// </summary>
		public ImageRenderInfo()
		{ }

		internal override FormatInfo FormatInfo
		{
			get
			{
				if (_imageFormatInfo == null)
					_imageFormatInfo = new ImageFormatInfo();
				return _imageFormatInfo;
			}
		}
	}
}

using System;
using External.Drawing;
using External.Rendering.DocumentObjectModel;
using External.Rendering.DocumentObjectModel.Shapes;

namespace External.Rendering
{
	/// <summary>
	/// Renders Shape containing objects such as images and textboxes.
	/// </summary>
	internal abstract class ShapeRenderer : Renderer
	{
		/// <summary>
		/// Initializes a new instance with the specified XGraphics.
		/// </summary>
		internal ShapeRenderer(XGraphics gfx, Shape shape, FieldInfos fieldInfos)
			: base(gfx, shape, fieldInfos)
		{
			this.shape = shape;
		}

		internal ShapeRenderer(XGraphics gfx, RenderInfo renderInfo, FieldInfos fieldInfos)
            : base(gfx, renderInfo, fieldInfos)
        {
            this.shape = (Shape)renderInfo.DocumentObject;
        }


		protected Shape shape;

		internal override LayoutInfo InitialLayoutInfo
		{
			get
			{
				LayoutInfo layoutInfo = new LayoutInfo();
                
                layoutInfo.KeepTogether = true;
				layoutInfo.KeepWithNext = false;
                layoutInfo.PageColumnBreak = BlockBreakType.None;
                layoutInfo.Floating = GetFloating();

                // Only top/bottom wrapping turns the shape's top offset into a minimum top margin.
                // The larger of that offset and the existing margin is kept.
                if (layoutInfo.Floating == Floating.TopBottomTextWrapping)
                {
                    // INFO Following rule seems to be correct only for Floating.TopBottomTextWrapping floating.
                    // INFO MarginTop is used for calculation of first formated rectangle available height
                    // INFO and MarginBottom for available width, as well as placing for a subsequent content.
                    if (!shape.Top.Position.IsEmpty)
                        layoutInfo.MarginTop = Math.Max(layoutInfo.MarginTop, shape.Top.Position);
                }


				return layoutInfo;
			}
		}

        protected virtual XUnit ShapeWidth
        {
            get
            {
                return shape.Width.Point;
            }
        }

        protected virtual XUnit ShapeHeight
        {
            get
            {
                return shape.Height.Point;
            }
        }

		internal override void Format(Area area, FormatInfo previousFormatInfo)
		{
			Floating floating = GetFloating();

            // Behind-text shapes always fit, since no text flows around them. Other shapes fit
            // only when their full height fits in the area.
            Boolean fits = floating == Floating.BehindText || ShapeHeight <= area.Height;

			((ShapeFormatInfo)renderInfo.FormatInfo).fits = fits;

			FormatLayoutInfo(area);
		}

		void FormatLayoutInfo(Area area)
		{
			LayoutInfo layoutInfo = this.renderInfo.LayoutInfo;

            layoutInfo.ContentArea = new Rectangle(area.X, area.Y, ShapeWidth, ShapeHeight);
			layoutInfo.KeepTogether = true;
			layoutInfo.KeepWithNext = false;
			layoutInfo.PageColumnBreak = BlockBreakType.None;
			layoutInfo.MinWidth = ShapeWidth;

			TopPosition top = shape.Top;
			// An explicit offset is used only when no alignment keyword positions the shape.
			if (top.ShapePosition == ShapePosition.Undefined)
				layoutInfo.Top = shape.Top.Position.Point;

			LeftPosition left = shape.Left;
			if (left.ShapePosition == ShapePosition.Undefined)
				layoutInfo.Left = shape.Left.Position.Point;
            
			layoutInfo.Floating = GetFloating();
		}

		/// <summary>
		/// Maps the wrap settings to a floating mode. Any combination not listed here throws.
		/// </summary>
		Floating GetFloating()
		{
			switch (shape.WrapStyle)
			{
				case WrapStyle.None:
					return Floating.InFrontOfText;
				case WrapStyle.Through:
					return Floating.BehindText;
				case WrapStyle.Square:
					switch (shape.WrapText)
					{
						case WrapTextType.Both:
							return Floating.AroundTextWrappingType;
						case WrapTextType.Left:
							return Floating.RightTextWrapping;
						case WrapTextType.Largest:
							return Floating.LeftTextWrapping;
						case WrapTextType.Right:
							return Floating.BestFit;
					}

					throw new InvalidOperationException();
				case WrapStyle.TopAndBottom:
					return Floating.TopBottomTextWrapping;
			}

			throw new InvalidOperationException();
		}
	}

	/// <summary>
	/// Represents the information of a shape object after formatting.
	/// </summary>
	internal abstract class ShapeRenderInfo : RenderInfo
	{
		/// <summary>
		/// Initializes a new instance of ShapeRenderInfo.
		/// </summary>
		internal ShapeRenderInfo()
		{ }

		internal Shape shape;

		internal override DocumentObject DocumentObject
		{
			get { return shape; }
		}
	}
}

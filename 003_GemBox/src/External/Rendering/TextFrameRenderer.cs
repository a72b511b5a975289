/*
 * Lays out and draws a text frame, a shape that holds its own content. Format first formats the
 * frame's elements with a ContentRenderer into child render infos stored in the frame's format
 * info. Only then does it call the shape base class, because ShapeWidth and ShapeHeight derive
 * from the total size of those children plus the internal margins. Render paints the fill and
 * outline over the content area, then renders the children in a rectangle derived from that area
 * and the internal margins.
 */
using System;
using External.Drawing;
using External.Rendering.DocumentObjectModel;
using External.Rendering.DocumentObjectModel.Shapes;

namespace External.Rendering
{
	/// <summary>
	/// Renders TextFrame objects.
	/// </summary>
	/// <remarks>It can contain text as well as images.</remarks>
	internal sealed class TextFrameRenderer : ShapeRenderer
	{
		internal External.Rendering.DocumentObjectModel.Shapes.TextFrame textframe;
		
		/// <summary>
		/// Initializes a new instance with the specified XGraphics.
		/// </summary>
		internal TextFrameRenderer(XGraphics gfx, External.Rendering.DocumentObjectModel.Shapes.TextFrame textframe, FieldInfos fieldInfos)
			: base(gfx, textframe, fieldInfos)
		{
			this.textframe = textframe;
			// Creates a fresh render info whose format info exists from the start; the other
			// constructor reuses a given render info and requires its document object to be a
			// TextFrame.
			renderInfo = new TextFrameRenderInfo { shape = shape };
		}

        internal TextFrameRenderer(XGraphics gfx, RenderInfo renderInfo, FieldInfos fieldInfos)
            : base(gfx, renderInfo, fieldInfos)
        {
            this.textframe = (External.Rendering.DocumentObjectModel.Shapes.TextFrame)renderInfo.DocumentObject;
        }

        
		internal override LayoutInfo InitialLayoutInfo
		{
			get
			{
				return base.InitialLayoutInfo;
			}
		}

		/// <summary>
		/// Content width plus the left and right internal margins; only meaningful after Format has
		/// stored the child render infos.
		/// </summary>
		private XUnit MinShapeWidth()
		{
			double shapeWidth = ((TextFrameFormatInfo)renderInfo.FormatInfo).Width;

			return shapeWidth + textframe.InternalMargin.Left + textframe.InternalMargin.Right;
		}

        protected override XUnit ShapeWidth
        {
            get
            {
                // XUnit.MaxValue marks an unset width, so the frame takes its content's size.
                if (base.ShapeWidth == XUnit.MaxValue)
                    return MinShapeWidth();

                // Fixed TextFrame area
                if (!textframe.Wrap)
                    return Math.Max(base.ShapeWidth, MinShapeWidth());

                return base.ShapeWidth;
            }
        }

		private XUnit MinShapeHeight()
		{
			double shapeHeight = ((TextFrameFormatInfo)renderInfo.FormatInfo).Height;
			
			return shapeHeight + textframe.InternalMargin.Top + textframe.InternalMargin.Bottom;
		}

        protected override XUnit ShapeHeight
        {
            get
            {
                if (base.ShapeHeight == XUnit.MaxValue)
                    return MinShapeHeight();

                // Fixed TextFrame area
                if (!textframe.Wrap)
                    return Math.Max(base.ShapeHeight, MinShapeHeight());

                return base.ShapeHeight;
            }
        }

		internal override void Format(Area area, FormatInfo previousFormatInfo)
		{
			ContentRenderer cr = new ContentRenderer(fieldInfos, documentRenderer, gfx);

			Double formatWidth;

            // Fixed TextFrame area
            if (!textframe.Wrap)
            {
                Double minWidth, maxWidth;
                cr.FormatMinMaxWidth(textframe.Elements, out minWidth, out maxWidth);

                // Without wrapping, content is laid out at the larger width reported by
                // FormatMinMaxWidth.
                formatWidth = maxWidth;
            }
            else
            {
                // Wrapped text follows the text direction. Left-to-right text wraps to the width
                // less the horizontal margins, for example 144 − 7.2 − 7.2 = 129.6. Other
                // directions wrap to the height less the vertical margins.
                formatWidth = (textframe.TextDirection == TextDirection.LeftToRight) ?
                    textframe.Width - textframe.InternalMargin.Left - textframe.InternalMargin.Right :
                    textframe.Height - textframe.InternalMargin.Top - textframe.InternalMargin.Bottom;
            }
            // Margins larger than the frame would give a negative width, so 0 is used instead.
            formatWidth = Math.Max(formatWidth, 0);

			((TextFrameFormatInfo)renderInfo.FormatInfo).RenderInfos =
				new ContentRenderer(fieldInfos, documentRenderer, gfx).Format(textframe.Elements, formatWidth);

			// Called last, so the base fit test and layout see sizes computed from the new render
			// infos.
			base.Format(area, previousFormatInfo);
		}

		internal override void Render()
		{
			XRect rect = renderInfo.LayoutInfo.ContentArea.ToXRect();
            // Fill and outline are drawn even when there is no content, since this comes before
            // the early return.
            RenderOutline(gfx, textframe.Outline, textframe.Fill, rect);

			TextFrameFormatInfo formatInfo = (TextFrameFormatInfo)renderInfo.FormatInfo;
			if (formatInfo.IsEmpty)
				return;

			Padding margin = textframe.InternalMargin;
			new ContentRenderer(fieldInfos, documentRenderer, gfx).Render(
				formatInfo.RenderInfos,
				new XSize(formatInfo.Width, formatInfo.Height),
				ContentRenderer.GetRectFromPadding(rect, margin.Negate()),
				Padding.None,
				textframe.VerticalAlignment,
                textframe.TextDirection,
                false
			);
		}

		/// <summary>
		/// The fill goes first so the outline strokes over it; its rectangle is derived from rect
		/// and half the pen width. The outline is skipped when it is missing, has zero width or has
		/// an empty color.
		/// </summary>
		private static void RenderOutline(XGraphics gfx, XPen outline, XBrush brush, XRect rect)
		{
			if (brush != null)
				gfx.DrawRectangle(brush, ContentRenderer.GetRectFromPadding(rect,
					new Padding(outline != null ? outline.Width / 2 : 0).Negate()));

			if (outline != null && outline.Width > 0 && !outline.Color.IsEmpty)
				gfx.DrawRectangle(outline, rect);
		}
	}

    /// <summary>
    /// Represents the information of a TextFrame object after formatting.
    /// </summary>
    internal sealed class TextFrameRenderInfo : ShapeRenderInfo
    {
        TextFrameFormatInfo _formatInfo;

        /// <summary>
        /// The format info is created here, so FormatInfo is never null.
        /// </summary>
        public TextFrameRenderInfo()
        {
            SetTextFrameFormatInfo(new TextFrameFormatInfo());
        }

        /// <summary>
        /// Gets the TextFrame format information.
        /// </summary>
        public TextFrameFormatInfo TextFrameFormatInfo
        {
            get { return _formatInfo; }
        }

        private void SetTextFrameFormatInfo(TextFrameFormatInfo value)
        {
            _formatInfo = value;
        }

        internal override FormatInfo FormatInfo
        {
            get { return TextFrameFormatInfo; }
        }
    }
}

/*
 * Draws a border shape by filling its path twice, first with a solid brush in StrokeColor and then
 * with a LabeledBrush in FillColor, before the base stencil drawing adds its own borders over
 * both.
 */
namespace GemBox.Document
{
	internal sealed class DataDrawing<TPixel> : StencilDrawing<TPixel> where TPixel : unmanaged, IPixel<TPixel>
	{
		private static readonly RgbaColor FillColor = ColorFactory.FromBytes(255, 153, 102, 128);
		private static readonly RgbaColor StrokeColor = ColorFactory.FromBytes(102, 34, 0);

		private readonly BorderFormat borderFormat;

		public DataDrawing(Configuration configuration, BorderFormat borderFormat, PixelCanvas<TPixel> canvas, PageRenderingData renderingData)
			: base(configuration, borderFormat, canvas, renderingData)
		{
			this.borderFormat = borderFormat;
		}

		protected override void DrawBorders()
		{
			FillHelper.FillPath(new SolidColorBrush(this.borderFormat.GetSettings(), StrokeColor), this.target, this.shape, this.GetDrawingOptions());
			// The labeled brush's line width is a quarter of the stroke width, so a stroke width
			// of 8 gives 2.
			FillHelper.FillPath(new LabeledBrush(this.borderFormat.GetSettings(), FillColor, (LineWidth)(this.shape.GetStrokeWidth() / 4f)), this.target, this.shape, this.GetDrawingOptions());

			base.DrawBorders();
		}
	}
}

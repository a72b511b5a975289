/*
 * Formats and renders a chart drawing. Formatting does nothing, and rendering builds a chart
 * renderer for the chart at the drawing's size and draws it into the render bounds.
 */
namespace External.Rendering.Shapes
{
    using GemBox.Drawing;

    using External.Rendering.DocumentObjectModel.Shapes;
    using External.Rendering.DocumentObjectModel.Shapes.GeometryProviders;

    internal sealed class FormattedChartDrawing : FormattedDrawingObject<ChartDrawing>
    {
        #region Constructors & Destructors

        public FormattedChartDrawing(ChartDrawing chartDrawing) : base(chartDrawing, new GeometryProvider())
        {
        }

        #endregion

        #region Overridden methods

        protected override void FormatDrawing(DocumentRenderer documentRenderer, FieldInfos fieldInfos,
            RenderInfo prevRenderInfo, Rect area, bool isMinMaxMode)
        {
        }

        protected override void RenderDrawing(DrawingContext drawingContext, DocumentRenderer documentRenderer,
            FieldInfos fieldInfos)
        {
            // A new chart renderer is built on each render call, and none is kept between calls.
            new DrawingChartRenderer(Drawing.Chart, documentRenderer, Drawing.Size).Render(drawingContext,
                RenderBounds);
        }

        #endregion
    }
}

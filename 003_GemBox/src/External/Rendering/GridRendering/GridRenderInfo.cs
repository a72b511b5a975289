/*
 * Holds one formatted grid page: the content area is copied from the grid's available area, and
 * rendering asks the grid to draw the page whose index the format info carries.
 */
namespace External.Rendering.GridRendering
{
    using GemBox.Drawing;

    using External.Rendering;
    using External.Rendering.DocumentObjectModel.TablesOld;

    internal sealed class GridRenderInfo : RenderInfo<Table, GridFormatInfo>
    {
        #region Constructors & Destructors

        public GridRenderInfo(GridFormatInfo formatInfo) : base(formatInfo.Grid.Table, formatInfo)
        {
            var availableArea = formatInfo.Grid.AvailableArea;
            LayoutInfo.ContentArea = new Rectangle(availableArea.X, availableArea.Y, availableArea.Width, availableArea.Height);
        }

        #endregion

        #region Public methods

        public void Render(DrawingContext drawingContext, DocumentRenderer documentRenderer, FieldInfos fieldInfos)
        {
            FormatInfo.Grid.Render(drawingContext, FormatInfo.PageIndex, documentRenderer, fieldInfos);
        }
        #endregion
    }
}

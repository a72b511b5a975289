/*
 * Adapts a table shape to the grid's drawing model and widens its render bounds to cover the
 * outline.
 */
namespace External.Rendering.GridRendering
{
    using GemBox.Drawing;
    using External.Rendering.DocumentObjectModel.TablesOld;

    internal sealed class GridShape : GridDrawing
    {
        private readonly TableShape tableShape;

        public GridShape(TableShape tableShape)
        {
            this.tableShape = tableShape;
        }

        public override TableDrawing Drawing => tableShape;

        /// <summary>
        /// Half of a stroke lies outside the edge, so a 2-unit outline grows each side by 1.
        /// </summary>
        public override Rect GetRenderBoundsOnPage(Rect boundsOnPage)
        {
            var pen = tableShape.Outline;
            if (!pen.IsEmpty)
                return Rect.Inflate(boundsOnPage, pen.Width / 2);

            return boundsOnPage;
        }
    }
}

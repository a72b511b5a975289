/*
 * Lays out a table as a grid, one page per Format call. The first call builds and formats a Grid
 * for the table, and each later call reuses that Grid with the next page index. The layout has no
 * margins or keep rules, and the formatter and renderer setup steps do nothing.
 */
namespace External.Rendering.GridRendering
{
    using GemBox.Drawing;

    using External.Rendering;
    using External.Rendering.DocumentObjectModel.TablesOld;
    using External.Rendering.Shapes;

    internal sealed class GridRenderer : Renderer<Table, GridRenderInfo, GridFormatInfo>
    {
        #region Overridden methods

        public override LayoutInfo InitialLayoutInfo => new LayoutInfo() { KeepTogether = false, KeepWithNext = false, MarginTop = 0, MarginBottom = 0 };

        protected override void InitializeFormatter(IFloatingDrawingsContainer floatingDrawingsContainer)
        {
        }

        public override void Format(Area area, GridFormatInfo previousFormatInfo)
        {
            // Formatting happens once per table; later calls only advance the page index, so pages
            // 0, 1 and 2 share the Grid built on the first call.
            if (previousFormatInfo == null)
            {
                var grid = new Grid(DocumentElement);
                grid.Format(FieldInfos, DocumentRenderer);

                RenderInfo = new GridRenderInfo(new GridFormatInfo(grid, 0));
            }
            else
            {
                RenderInfo = new GridRenderInfo(new GridFormatInfo(previousFormatInfo.Grid, previousFormatInfo.PageIndex + 1));
            }
        }

        protected override void InitializeRenderer(IFloatingDrawingsContainer floatingDrawingsContainer, IFloatingDrawingsContainer rootFloatingDrawingsContainer)
        {
        }

        public override void Render(DrawingContext drawingContext) => RenderInfo.Render(drawingContext, DocumentRenderer, FieldInfos);

        #endregion
    }
}

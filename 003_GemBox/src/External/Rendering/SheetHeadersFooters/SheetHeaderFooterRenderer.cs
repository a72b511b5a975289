/*
 * Lays out and draws a sheet header or footer whose content is split into left, center and right
 * paragraphs. Format only records the target rectangle with zero height. The first Render formats
 * the content, shifts each part into its third of the width, sets the height to the tallest part
 * and caches the formatted content on the render info. Each Render then paints the background,
 * each part, and finally the borders.
 */
using System;

using GemBox.Drawing;

using External.Rendering.DocumentObjectModel;
using External.Rendering.Shapes;

namespace External.Rendering.SheetHeadersFooters
{
    internal sealed class SheetHeaderFooterRenderer : Renderer<SheetHeaderFooter, SheetHeaderFooterRenderInfo, SheetHeaderFooterFormatInfo>
    {
        public override LayoutInfo InitialLayoutInfo => new LayoutInfo() { KeepTogether = false, KeepWithNext = false, MarginBottom = 0, MarginTop = 0 };

        /// <summary>
        /// Height is zero here because the content is not measured until Render.
        /// </summary>
        public override void Format(Area area, SheetHeaderFooterFormatInfo previousFormatInfo)
        {
            RenderInfo = new SheetHeaderFooterRenderInfo(DocumentElement)
            {
                LayoutInfo = { ContentArea = new Rectangle(area.X, area.Y, area.Width, 0) }
            };
        }

        public override void Render(DrawingContext drawingContext)
        {
            ContentRenderer contentRenderer = new ContentRenderer(fieldInfos: FieldInfos, documentRenderer: DocumentRenderer);

            var headerFooterRenderInfo = RenderInfo;
            var layoutArea = headerFooterRenderInfo.LayoutInfo.ContentArea;

            bool scale = DocumentElement.Scale;
            var renderInfos = headerFooterRenderInfo.ContentRenderInfos;

            // Layout happens only while no formatted content is cached; later calls reuse
            // ContentRenderInfos and skip measuring, height and footer shift.
            if (renderInfos == null)
            {
                // When scaling, content is formatted at the width divided by the page scale factor
                // and the height is multiplied back. Example: width 600 and factor 0.5 give 1200
                // available width, each third 400, and a part 40 high makes the area 20 high.
                double scaleFactor = scale ? DocumentElement.GetAncestor<Section>().PageSetup.ScaleFactor : 1;
                double availableWidth = layoutArea.Width / scaleFactor;

                renderInfos = headerFooterRenderInfo.ContentRenderInfos = contentRenderer.Format(
                    documentElements: DocumentElement.Elements, availableWidth, floatingDrawingsContainer: null);

                // Sections are left, center and right thirds of the available width.
                double headerFooterSectionWidth = availableWidth / 3;

                // Update section ContentArea positions and calculate total height.
                double totalHeight = 0;
                foreach (var renderInfo in renderInfos)
                {
                    UpdateAlignedRenderInfo(renderInfo, headerFooterSectionWidth);

                    var renderArea = renderInfo.LayoutInfo.ContentArea;
                    // Each part's Y is reset to 0 so every part starts at the top of the shared
                    // area.
                    renderArea.Y = 0;

                    // Parts sit side by side, so the area height is the tallest part, not the sum.
                    totalHeight = Math.Max(totalHeight, renderArea.Height);
                }
                layoutArea.Height = totalHeight * scaleFactor;

                // For a footer the given Y is treated as the bottom edge, so the area is moved up
                // by its height.
                if (DocumentElement.IsFooter)
                    layoutArea.Y -= layoutArea.Height;
            }

            var layoutSize = new Rect(layoutArea.X, layoutArea.Y, layoutArea.Width, layoutArea.Height);

            RenderBackground(drawingContext, layoutArea);

            foreach (var renderInfo in renderInfos)
            {
                var renderArea = renderInfo.LayoutInfo.ContentArea;
                var renderAreaSize = new GemBox.Drawing.Size(renderArea.Width, renderArea.Height);

                // Each part is rendered on its own; footers align to the bottom and headers to the
                // top, so shorter parts line up with the shared outer edge.
                contentRenderer.Render(
                    drawingContext,
                    new RenderInfo[] { renderInfo },
                    renderAreaSize,
                    layoutSize,
                    contentPadding: null,
                    verticalAlignment: DocumentElement.IsFooter ? VerticalAlignment.Bottom : VerticalAlignment.Top,
                    textDirection: TextDirection.LeftToRight,
                    scaleImages: scale,
                    checkListItemNoText: false,
                    floatingDrawingsContainer: null);
            }

            RenderBorders(drawingContext, layoutArea);
        }

        /// <summary>
        /// Content is formatted across the full width, so the offset combines the part's slot (left
        /// -1, center 0, right +1) with its paragraph alignment (left +1, right -1). Example: a
        /// left-aligned right part moves two thirds right, starting the right third; a centered
        /// left part moves one third left, centering it in the left third. Other alignments add
        /// nothing, and an element matching no slot starts at 0.
        /// </summary>
        private void UpdateAlignedRenderInfo(RenderInfo renderInfo, double headerFooterSectionWidth)
        {
            int direction = 0;

            if (renderInfo.DocumentElement == DocumentElement.Left) direction = -1;
            else if (renderInfo.DocumentElement == DocumentElement.Center) direction = 0;
            else if (renderInfo.DocumentElement == DocumentElement.Right) direction = 1;

            // Each content element must be a Paragraph; any other type makes this cast throw.
            var para = (Paragraph)renderInfo.DocumentElement;

            switch (para.Format.Alignment)
            {
                case ParagraphAlignment.Left:
                    direction += 1;
                    break;
                case ParagraphAlignment.Center:
                    direction += 0;
                    break;
                case ParagraphAlignment.Right:
                    direction -= 1;
                    break;
            }

            renderInfo.LayoutInfo.ContentArea.X += direction * headerFooterSectionWidth;
        }

        private void RenderBackground(DrawingContext drawingContext, Area area)
        {
            var bgColor = DocumentElement.BackgroundColor;

            // An empty background color draws nothing.
            if (bgColor.IsEmpty)
                return;

            var rectangle = new GemBox.Drawing.Rect(area.X, area.Y, area.Width, area.Height);
            drawingContext.DrawRectangle(bgColor, Pen.Empty, rectangle);
        }

        /// <summary>
        /// Borders are drawn outside the area. Side borders are handled first because they widen
        /// leftX and rightX, which the top and bottom borders then span. Example: X 10, width 100,
        /// left width 2, right width 3 puts the left border at x 8 and makes the top border 105
        /// wide.
        /// </summary>
        private void RenderBorders(DrawingContext drawingContext, Area shadingArea)
        {
            if (!DocumentElement.HasBorders)
                return;

            double leftX = shadingArea.X;
            double topY = shadingArea.Y;
            double bottomY = shadingArea.Y + shadingArea.Height;
            double rightX = shadingArea.X + shadingArea.Width;

            var borders = DocumentElement.Borders;
            var bordersRenderer = new BordersRenderer(borders);

            double leftBorderSize = bordersRenderer.GetWidth(BorderType.Left);
            double rightBorderSize = bordersRenderer.GetWidth(BorderType.Right);
            double topBorderSize = bordersRenderer.GetWidth(BorderType.Top);
            double bottomBorderSize = bordersRenderer.GetWidth(BorderType.Bottom);

            if (leftBorderSize > 0)
            {
                leftX -= leftBorderSize;

                // Vertical borders are lengthened by the top and bottom border widths so the
                // corners are covered.
                bordersRenderer.RenderVertically(drawingContext,
                    type: BorderType.Left, x: leftX, y: topY - topBorderSize, height: (bottomY - topY) + topBorderSize + bottomBorderSize);
            }
            if (rightBorderSize > 0)
            {
                bordersRenderer.RenderVertically(drawingContext,
                    type: BorderType.Right, x: rightX, y: topY - topBorderSize, height: (bottomY - topY) + topBorderSize + bottomBorderSize);
                rightX += rightBorderSize;
            }
            if (topBorderSize > 0)
            {
                topY -= topBorderSize;

                bordersRenderer.RenderHorizontally(drawingContext,
                    type: BorderType.Top, x: leftX, y: topY, width: rightX - leftX);
            }
            // The bottom border starts at the area's bottom edge, below the content.
            if (bottomBorderSize > 0)
            {
                bordersRenderer.RenderHorizontally(drawingContext,
                    type: BorderType.Bottom, x: leftX, y: bottomY, width: rightX - leftX);
            }
        }
    }
}

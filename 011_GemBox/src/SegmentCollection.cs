/// <summary>
/// Presents a LayoutBox as a TableGrid. The constructor copies its owner, id and row heights, and
/// host, layout info, default size, border transforms, side sizes and margins are forwarded to it,
/// except the bottom side of a fixed-size grid. The static drawing methods paint any TableGrid:
/// DrawStackedBars draws the background inside the outer borders, then every column as a band of
/// cells placed side by side, then the outer borders. DrawCell lays out a cell's content and
/// borders, and cells of a fixed grid also get DrawGridBorders, which centers each border on the
/// cell edge and adjusts line ends at corners.
/// </summary>
internal sealed class SegmentCollection : TableGrid {
    private readonly LayoutBox inner;
    public SegmentCollection(LayoutBox box) {
        inner = box;
        SetOwner(box.GetOwner());
        SetId(inner.GetId());
        for (int row = 0; row < inner.Rows().Count; row++) {
            GetRow(row).SetHeight(inner.Rows()[row].GetHeight());
        }
    }
    public override Host GetHost() {
        return inner.GetHost();
    }
    public override RenderStyle GetLayoutInfo() {
        return inner.GetLayoutInfo();
    }
    public override void SetLayoutInfo(RenderStyle style) {
        inner.SetLayoutInfo(style);
    }
    public override double GetDefaultSize() {
        return inner.GetDefaultSize();
    }
    public override CellBorder Transform(CellBorder border) {
        return inner.Transform(border);
    }
    public override double GetSideSize(Side side, bool includeBorders = true) {
        // For a fixed-size grid the bottom side is the last column's bottom spacing, or the bottom
        // fill width when there are no columns; everything else comes from the inner box.
        if (HasFixedSize() && side == Side.Bottom) {
            if (Columns().Count != 0) {
                return System.Linq.Enumerable.Last(Columns()).GetBottomSpacing();
            }
            return GetLayoutInfo().GetFill()[side].GetWidth();
        }
        return inner.GetSideSize(side, includeBorders);
    }
    public override double GetSideMargin(Side side) {
        return inner.GetSideMargin(side);
    }
    public static void DrawStackedBars(RenderTarget target, TableGrid table, double x, double y, double width, ColumnLayouter layouter) {
        CellBorders borders = table.GetLayoutInfo().GetFill();
        Bounds3 outerBounds = new Bounds3(x, y, table.GetWidth(), table.GetHeight());
        Padding borderWidths = new Padding(borders.GetLeft().GetWidth(), borders.GetTop().GetWidth(), borders.GetRight().GetWidth(), borders.GetBottom().GetWidth());
        // innerBounds is the outer rectangle shrunk by the four fill border widths, and the
        // background is drawn into it.
        Bounds3 innerBounds = Bounds3.Deflate(outerBounds, borderWidths);
        DrawBackground(target, table, innerBounds);
        // GetLocked() is treated as right-to-left: cells then start at the right edge minus the
        // left side size and advance leftward.
        double startX = table.GetLayoutInfo().GetLocked() ? x + width - table.GetSideSize(Side.Left, true) : x + table.GetSideSize(Side.Left, true);
        y += table.GetSideSize(Side.Top, true);
        // Each Column is a horizontal band: x restarts at startX and moves by each cell's sheet
        // width, and y then advances by the column's height.
        foreach (Column column in table.Columns()) {
            x = startX;
            foreach (GridCell cell in column.GetCells()) {
                DrawCell(target, cell, x, y, layouter);
                if (table.GetLayoutInfo().GetLocked()) {
                    x -= cell.GetSheet().GetWidth();
                } else {
                    x += cell.GetSheet().GetWidth();
                }
            }
            y += column.GetHeight();
        }
        DrawOuterBorders(target, table, outerBounds, innerBounds);
    }
    /// <summary>
    /// Paints one cell's background, content, borders and diagonals when it has a non-empty
    /// alignment and is not offset; fixed-grid cells then also get their grid borders.
    /// </summary>
    private static void DrawCell(RenderTarget target, GridCell cell, double x, double y, ColumnLayouter layouter) {
        BorderPainter painter = new BorderPainter(cell.GetRouteMap());
        painter.SetCell(cell.IsFixedGrid() ? cell : null);
        if (!ReferenceEquals(cell.GetAlignment(), Alignment2.Empty) && !cell.IsOffset()) {
            bool rightToLeft = cell.GetGrid().GetLayoutInfo().GetLocked();
            Padding outerInset, borderInset, contentPadding, backgroundInset;
            cell.GetInsets(out outerInset, out borderInset, out contentPadding, out backgroundInset, rightToLeft);
            // In right-to-left mode x is the cell's right edge, so the rectangle starts one extent
            // to its left.
            Bounds3 cellBounds = new Bounds3(rightToLeft ? x - cell.GetTotalHeight() : x, y, cell.GetTotalHeight(), cell.GetTotalWidth());
            // Deflating by the negated outer inset grows the rectangle outward.
            cellBounds.Deflate(-outerInset);
            Bounds3 backgroundBounds = Bounds3.Deflate(cellBounds, backgroundInset);
            BackgroundType background = cell.GetPen().GetBackground();
            if (!background.IsEmpty()) {
                target.DrawRectangle(background, default(Bounds), backgroundBounds);
            }
            Measurer measurer = (Measurer)cell.GetAlignment();
            // The layout size is the measurer's minimum width by the larger of its minimum height
            // and, when rotated, the height the rotation needs for this cell.
            PageSize size = new PageSize(measurer.GetMinWidth(), System.Math.Max(measurer.GetMinHeight(), measurer.IsRotated() ? GeometryOps.GetRotatedHeight(measurer.GetAngle(), cellBounds.GetHeight()) : 0d));
            layouter.Layout(target, measurer.GetContent(), size, size, cellBounds, contentPadding, cell.GetPen().GetFill(), cell.GetPen().GetEffect(), cell.GetPen().IsLocked(), false, false, measurer.GetAngle());
            Bounds3 borderBounds = Bounds3.Deflate(cellBounds, borderInset);
            // Non-fixed-grid cells leave a gap on each side without a border: one grid line wide,
            // or two on the outermost row or sheet. Example: a grid line of 0.5 on a first-row
            // cell with no top border gives a top gap of 1.0.
            if (!cell.IsFixedGrid()) {
                double gridLine = cell.GetGrid().GetFixedSize();
                Padding gaps = default(Padding);
                if (!painter.HasBorder(BorderLine.Top)) {
                    gaps.SetTop(cell.GetPosition().IsFirst() ? gridLine * 2d : gridLine);
                }
                if (!painter.HasBorder(BorderLine.Bottom)) {
                    gaps.SetBottom(cell.GetPosition().IsLast() ? gridLine * 2d : gridLine);
                }
                if (!painter.HasBorder(BorderLine.Left)) {
                    gaps.SetLeft(cell.GetSheet().IsFirst() ? gridLine * 2d : gridLine);
                }
                if (!painter.HasBorder(BorderLine.Right)) {
                    gaps.SetRight(cell.GetSheet().IsLast() ? gridLine * 2d : gridLine);
                }
                Bounds3 gapBounds = Bounds3.Deflate(borderBounds, gaps);
                Padding lineWidths = new Padding(painter.GetBorderWidth(BorderLine.Left), painter.GetBorderWidth(BorderLine.Top), painter.GetBorderWidth(BorderLine.Right), painter.GetBorderWidth(BorderLine.Bottom));
                // Vertical borders span the gap area and reach by their own line width into each
                // end that has a gap.
                painter.DrawVertical(target, BorderLine.Left, rightToLeft ? borderBounds.GetRight() : borderBounds.GetLeft(), gapBounds.GetTop() - (gaps.GetTop() > 0d ? lineWidths.GetLeft() : 0d), gapBounds.GetHeight() + (gaps.GetTop() > 0d ? lineWidths.GetLeft() : 0d) + (gaps.GetBottom() > 0d ? lineWidths.GetLeft() : 0d));
                painter.DrawVertical(target, BorderLine.Right, rightToLeft ? borderBounds.GetLeft() : backgroundBounds.GetRight(), gapBounds.GetTop() - (gaps.GetTop() > 0d ? lineWidths.GetRight() : 0d), gapBounds.GetHeight() + (gaps.GetTop() > 0d ? lineWidths.GetRight() : 0d) + (gaps.GetBottom() > 0d ? lineWidths.GetRight() : 0d));
                painter.DrawHorizontal(target, BorderLine.Top, gapBounds.GetLeft(), borderBounds.GetTop(), gapBounds.GetWidth());
                painter.DrawHorizontal(target, BorderLine.Bottom, gapBounds.GetLeft(), backgroundBounds.GetBottom(), gapBounds.GetWidth());
            }
            // Diagonals span the whole border rectangle and are requested for every painted cell,
            // with or without a fixed grid.
            painter.DrawDiagonal(target, BorderLine.DiagonalDown, borderBounds.GetLeft(), borderBounds.GetTop(), borderBounds.GetWidth(), borderBounds.GetHeight());
            painter.DrawDiagonal(target, BorderLine.DiagonalUp, borderBounds.GetLeft(), borderBounds.GetTop(), borderBounds.GetWidth(), borderBounds.GetHeight());
        }
        if (cell.IsFixedGrid()) {
            DrawGridBorders(target, cell, x, y, painter);
        }
    }
    /// <summary>
    /// Draws a fixed-grid cell's borders centered on its edges, each only if visible: left only for
    /// the first sheet, right and top always, and bottom only for the last position.
    /// </summary>
    private static void DrawGridBorders(RenderTarget target, GridCell cell, double x, double y, BorderPainter painter) {
        bool rightToLeft = cell.GetGrid().GetLayoutInfo().GetLocked();
        // Shifts x from the right edge to the left edge so the rest of the method can use
        // left-edge coordinates.
        if (rightToLeft) {
            x -= cell.GetSheet().GetWidth();
        }
        if (cell.GetSheet().IsFirst()) {
            if (cell.GetRouteMap().GetLeft().IsVisible()) {
                // Vertical lines extend past the cell's bottom by GetBottomOverhang.
                painter.DrawVertical(target, BorderLine.Left, rightToLeft ? x + cell.GetSheet().GetWidth() - cell.GetRouteMap().GetLeft().GetWidth() / 2d : x - cell.GetRouteMap().GetLeft().GetWidth() / 2d, y, cell.GetPosition().GetHeight() + GetBottomOverhang(cell, Side.Left));
            }
        }
        if (cell.GetRouteMap().GetRight().IsVisible()) {
            painter.DrawVertical(target, BorderLine.Right, rightToLeft ? x - cell.GetRouteMap().GetRight().GetWidth() / 2d : x + cell.GetSheet().GetWidth() - cell.GetRouteMap().GetRight().GetWidth() / 2d, y, cell.GetPosition().GetHeight() + GetBottomOverhang(cell, Side.Right));
        }
        double startOffset, endOffset;
        if (cell.GetRouteMap().GetTop().IsVisible()) {
            startOffset = GetCornerOffset(cell, Side.Top, rightToLeft ? Side.Right : Side.Left);
            endOffset = GetCornerOffset(cell, Side.Top, rightToLeft ? Side.Left : Side.Right);
            // The top line starts startOffset before the cell and ends endOffset after it; a
            // negative offset shortens it.
            painter.DrawHorizontal(target, BorderLine.Top, x - startOffset, y, cell.GetSheet().GetWidth() + startOffset + endOffset);
        }
        if (cell.GetPosition().IsLast()) {
            if (cell.GetRouteMap().GetBottom().IsVisible()) {
                startOffset = GetCornerOffset(cell, Side.Bottom, Side.Left);
                endOffset = GetCornerOffset(cell, Side.Bottom, Side.Right);
                painter.DrawHorizontal(target, BorderLine.Bottom, x - startOffset, y + cell.GetPosition().GetHeight(), cell.GetSheet().GetWidth() + startOffset + endOffset);
            }
        }
    }
    private static double GetBottomOverhang(GridCell cell, Side side) {
        // The larger of this cell's bottom border width and the adjacent bottom border on the
        // given side.
        return System.Math.Max(cell.GetRouteMap()[Side.Bottom].GetWidth(), cell.GetAdjacentBorder(side, Side.Bottom).GetWidth());
    }
    /// <summary>
    /// Decides how far a horizontal line reaches past a corner. The line's border is compared with
    /// the adjacent border meeting it; a tie gives -1 at the left corner and 1 elsewhere, and
    /// otherwise the comparison result is used.
    /// </summary>
    private static double GetCornerOffset(GridCell cell, Side side, Side corner) {
        Border border = cell.GetRouteMap()[side];
        int comparison = border.CompareTo(cell.GetAdjacentBorder(corner, side));
        int direction = comparison == 0 ? corner == Side.Left ? -1 : 1 : comparison;
        // An undefined border that would extend is shortened instead when the cell's defined
        // corner border equals the adjacent one.
        if (direction > 0 && !border.IsDefined()) {
            if (cell.GetRouteMap()[corner].IsDefined()) {
                if (cell.GetRouteMap()[corner].Equals(cell.GetAdjacentBorder(side, corner))) {
                    direction = -1;
                }
            }
        }
        // The magnitude is half the wider of the two corner borders. Example: widths 1 and 2 with
        // direction 1 extend the line by 1; with -1 it is shortened by 1.
        return direction * System.Math.Max(cell.GetRouteMap()[corner].GetWidth(), cell.GetAdjacentBorder(side, corner).GetWidth()) / 2d;
    }
    private static void DrawBackground(RenderTarget target, TableGrid table, Bounds3 bounds) {
        // The table background comes from GetWrap and is painted only when the host allows it.
        if (table.GetHost().ShouldPaint(table)) {
            BackgroundType background = table.GetLayoutInfo().GetWrap();
            if (!background.IsEmpty()) {
                target.DrawRectangle(background, default(Bounds), bounds);
            }
        }
    }
    private static void DrawOuterBorders(RenderTarget target, TableGrid table, Bounds3 outerBounds, Bounds3 innerBounds) {
        // Fixed-size grids get no outer frame here. Left and top lines sit on the outer edges,
        // right and bottom lines on the inner edges.
        if (!table.HasFixedSize()) {
            BorderPainter painter = new BorderPainter(table.GetLayoutInfo().GetFill());
            painter.DrawVertical(target, BorderLine.Left, outerBounds.GetLeft(), outerBounds.GetTop(), outerBounds.GetHeight());
            painter.DrawVertical(target, BorderLine.Right, innerBounds.GetRight(), outerBounds.GetTop(), outerBounds.GetHeight());
            painter.DrawHorizontal(target, BorderLine.Top, outerBounds.GetLeft(), outerBounds.GetTop(), outerBounds.GetWidth());
            painter.DrawHorizontal(target, BorderLine.Bottom, outerBounds.GetLeft(), innerBounds.GetBottom(), outerBounds.GetWidth());
        }
    }
    /// <summary>
    /// Throws NotSupportedException on every call.
    /// </summary>
    public override ClipRenderer CreateLegendEntries() {
        throw new System.NotSupportedException();
    }
}

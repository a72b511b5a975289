/*
 * Fits a sheet picture to the grid of its sheet. GetPictureExtent picks a target size in pixels,
 * walks columns right and rows down from the anchor's start cell until that size is covered, and
 * writes the end cell and end offsets back into the picture's client anchor. GetAnchorSize goes
 * the other way, adding up the span between the anchor's current start and end. HSSF anchors hold
 * offsets as fractions of a cell (1/1024 of column width, 1/256 of row height); other anchors hold
 * them in EMU.
 */
using System;

internal sealed partial class PictureAnchorCalculator
{
    private static readonly LoggerBase Log = ProviderRegistry.Resolve(typeof(PictureAnchorCalculator));

    public static int DefaultDpi = 96;

    public static ImageSize GetPictureExtent(ISheetImage pictureShape, double outputWidthInInches, double outputHeightInInches)
    {
        var clientAnchor = pictureShape.ClientAnchor;
        var isHssf = clientAnchor is External.NPOI.HSSF.UserModel.HSSFClientAnchor;

        var pictureBytes = pictureShape.PictureData;
        var sheet = pictureShape.Sheet;

        var pictureSize = GetPictureSize(new System.IO.MemoryStream(pictureBytes.Data), pictureBytes.PictureType);
        var availableSpaceSize = GetAnchorSize(pictureShape);

        // double.MaxValue takes pictureSize.bqpj(); any other value multiplies the anchor's
        // current width in pixels, so 1.0 keeps the present span.
        var outputWidth = outputWidthInInches == double.MaxValue
            ? pictureSize.bqpj()
            : (availableSpaceSize.bqpj() / UnitConverter.EmuPerPixel) * outputWidthInInches;

        var outputHeight = outputHeightInInches == double.MaxValue
            ? pictureSize.bqpl()
            : (availableSpaceSize.bqpl() / UnitConverter.EmuPerPixel) * outputHeightInInches;

        double columnWidth = 0;
        int col = clientAnchor.Col1;
        int dx = 0;

        // The first column counts only the part after the start offset: a 64-pixel column with
        // HSSF Dx1 of 256 leaves 48 pixels.
        columnWidth = sheet.GetColumnWidthInPixels(col++);
        if (isHssf)
            columnWidth *= 1 - (clientAnchor.Dx1 / 1024.0);
        else
            columnWidth -= clientAnchor.Dx1 / UnitConverter.EmuPerPixel;

        // Adds whole columns until the target is reached; col then points one past the last column
        // added.
        while (columnWidth < outputWidth)
            columnWidth += sheet.GetColumnWidthInPixels(col++);

        // On overshoot col steps back to the last column and the end offset is the part of it
        // still needed: a 100-pixel target over two 64-pixel columns overshoots by 28, so HSSF Dx2
        // = (64 - 28) / 64 * 1024 = 576 in column Col1 + 1. An exact fit leaves col on the next
        // column with offset 0.
        if (columnWidth > outputWidth)
        {
            double tmpWP = sheet.GetColumnWidthInPixels(--col);
            double tmpWL = columnWidth - outputWidth;
            if (isHssf)
                dx = (int)(((tmpWP - tmpWL) / tmpWP) * 1024);
            else
                dx = (int)((tmpWP - tmpWL) * UnitConverter.EmuPerPixel);
            if (dx < 0)
                dx = 0;
        }
        clientAnchor.Col2 = col;
        clientAnchor.Dx2 = dx;

        double rowHeight = 0;
        int row = clientAnchor.Row1;
        int dy = 0;

        // Rows repeat the column walk, with HSSF offsets in 1/256 of the row height.
        rowHeight = GetRowHeightInPixels(sheet, row++);
        if (isHssf)
            rowHeight *= 1.0 - (clientAnchor.Dy1 / 256.0);
        else
            rowHeight -= clientAnchor.Dy1 / UnitConverter.EmuPerPixel;

        while (rowHeight < outputHeight)
            rowHeight += GetRowHeightInPixels(sheet, row++);
        if (rowHeight > outputHeight)
        {
            double tmpHP = GetRowHeightInPixels(sheet, --row);
            double tmpHL = rowHeight - outputHeight;
            if (isHssf)
                dy = (int)(((tmpHP - tmpHL) / tmpHP) * 256);
            else
                dy = (int)((tmpHP - tmpHL) * UnitConverter.EmuPerPixel);
            if (dy < 0)
                dy = 0;
        }
        clientAnchor.Row2 = row;
        clientAnchor.Dy2 = dy;

        // Returns the target size in EMU, rounded; the anchor's end has already been changed in
        // place.
        return new ImageSize((int)Math.Round(outputWidth * UnitConverter.EmuPerPixel), (int)Math.Round(outputHeight * UnitConverter.EmuPerPixel));
    }

    public static DataRecord GetAnchorSize(ISheetImage pictureShape)
    {
        var clientAnchor = pictureShape.ClientAnchor;
        var isHssf = clientAnchor is External.NPOI.HSSF.UserModel.HSSFClientAnchor;

        double width = 0;
        double height = 0;

        var sheet = pictureShape.Sheet;

        double columnWidth = 0;
        int col = clientAnchor.Col1;
        columnWidth = sheet.GetColumnWidthInPixels(col++);
        if (isHssf)
            columnWidth *= 1 - (clientAnchor.Dx1 / 1024.0);
        else
            columnWidth -= clientAnchor.Dx1 / UnitConverter.EmuPerPixel;

        // Columns between start and end count in full; the end column adds only its Dx2 part.
        while (col < clientAnchor.Col2)
            columnWidth += sheet.GetColumnWidthInPixels(col++);
        if (isHssf)
            columnWidth += sheet.GetColumnWidthInPixels(col) * (clientAnchor.Dx2 / 1024.0);
        else
            columnWidth += clientAnchor.Dx2 / UnitConverter.EmuPerPixel;
        width = columnWidth;

        double rowHeight = 0;
        int row = clientAnchor.Row1;
        rowHeight = GetRowHeightInPixels(sheet, row++);
        if (isHssf)
            rowHeight *= 1 - (clientAnchor.Dy1 / 256.0);
        else
            rowHeight -= clientAnchor.Dy1 / UnitConverter.EmuPerPixel;

        while (row < clientAnchor.Row2)
            rowHeight += GetRowHeightInPixels(sheet, row++);
        if (isHssf)
            rowHeight += GetRowHeightInPixels(sheet, row) * (clientAnchor.Dy2 / 256.0);
        else
            rowHeight += clientAnchor.Dy2 / UnitConverter.EmuPerPixel;
        height = rowHeight;

        // The casts apply before the multiplication, so width and height are truncated to whole
        // pixels before conversion to EMU.
        return new DataRecord((int)width * UnitConverter.EmuPerPixel, (int)height * UnitConverter.EmuPerPixel);
    }

    private static double GetRowHeightInPixels(RowSource sheet, int rowIndex)
    {
        var row = sheet.GetRow(rowIndex);
        // A missing row takes the sheet's default height; points go to EMU, then to pixels.
        return UnitConverter.PointsToEmu(row == null ? sheet.DefaultRowHeightInPoints : row.HeightInPoints) / UnitConverter.EmuPerPixel;
    }
}

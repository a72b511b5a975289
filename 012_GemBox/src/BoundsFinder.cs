/*
 * Rows are scanned inward from the top and bottom with RowDiffers, then ColumnDiffers scans
 * columns inward from left and right, checking only the row band those two scans found. Each
 * output is the loop counter at the first differing line, so an all-background buffer leaves all
 * four at zero. buf is indexed row-major and must hold width*height values.
 */
using System;

/// <summary>
/// Measures how many rows and columns of a uniform background value surround
/// the content of a pixel buffer on each side.
/// </summary>
internal static class BoundsFinder
{
    public static void FindBounds<T>(
        T[] buf,
        T bgColor,
        int width,
        int height,
        out int outLeft,
        out int outTop,
        out int outRight,
        out int outBottom) where T : IEquatable<T>
    {
        int xStart = 0;
        int xEnd = width - 1;

        // Locate top edge
        outTop = 0;
        int rowIdx = 0;
        int rowOffset = 0;
        while (rowIdx < height)
        {
            if (BoundsFinder.RowDiffers(buf, xStart, xEnd, rowOffset, bgColor))
            {
                outTop = rowIdx;
                break;
            }
            rowIdx++;
            rowOffset += width;
        }

        // Locate bottom edge
        outBottom = 0;
        int botIdx = 0;
        // Starts at the last row and steps up by width, so botIdx counts background rows from the
        // bottom rather than giving a row index.
        int botRowOffset = (height - 1) * width;
        while (botIdx < height)
        {
            if (BoundsFinder.RowDiffers(buf, xStart, xEnd, botRowOffset, bgColor))
            {
                outBottom = botIdx;
                break;
            }
            botIdx++;
            botRowOffset -= width;
        }

        int bandStart = outTop;
        // bandHeight is the index of the last non-background row, not a height: with height 4,
        // outTop 1 and outBottom 1, columns are checked on rows 1 to 2.
        int bandHeight = height - 1 - outBottom;

        // Locate left edge
        outLeft = 0;
        int leftIdx = 0;
        int leftOffset = bandStart * width;
        while (leftIdx < width)
        {
            if (BoundsFinder.ColumnDiffers(buf, bandStart, bandHeight, leftOffset, width, bgColor))
            {
                outLeft = leftIdx;
                break;
            }
            leftIdx++;
            leftOffset++;
        }

        // Locate right edge
        outRight = 0;
        int rightIdx = 0;
        // Last element of the first band row; each step back moves one column left, so outRight
        // counts background columns from the right.
        int rightOffset = (bandStart + 1) * width - 1;
        while (rightIdx < width)
        {
            if (BoundsFinder.ColumnDiffers(buf, bandStart, bandHeight, rightOffset, width, bgColor))
            {
                outRight = rightIdx;
                return;
            }
            rightIdx++;
            rightOffset--;
        }
    }

    private static bool RowDiffers<T>(T[] array, int xStart, int xEnd, int rowOffset, T val) where T : IEquatable<T>
    {
        for (int col = xStart; col <= xEnd; col++)
        {
            if (!array[rowOffset + col].Equals(val))
            {
                return true;
            }
        }
        return false;
    }

    private static bool ColumnDiffers<T>(T[] array, int bandStart, int bandHeight, int colOffset, int stride, T val) where T : IEquatable<T>
    {
        int row = bandStart;
        // Inclusive bound: row runs from bandStart to the last band row while colOffset walks down
        // the column by stride.
        while (row <= bandHeight)
        {
            if (!array[colOffset].Equals(val))
            {
                return true;
            }
            row++;
            colOffset += stride;
        }
        return false;
    }
}

/*
 * Describes table-cell formatting: a fill plus six line formats, one for each of the four borders
 * and both diagonals, each exposed as ILineFormat.
 */
using GemBox.Presentation;

internal interface ITableCellStyle : FillFormatHandle<TableCellFormatData>, IFormatSource<TableCellFormatData>
{
    IFillFormatCollection GetFill();

    ILineFormat GetTopBorder();

    ILineFormat GetBottomBorder();

    ILineFormat GetLeftBorder();

    ILineFormat GetRightBorder();

    ILineFormat GetDiagonalDown();

    ILineFormat GetDiagonalUp();
}

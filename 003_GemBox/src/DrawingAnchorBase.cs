/*
 * Keeps the start and end anchor cells of a drawing object and converts between those cells and
 * point coordinates on one worksheet. To go from a cell to points, the anchor's EMU offset is
 * added to the value crxr gives for the row or column index, and the total is converted to points.
 * To go from points to a cell, the code walks the rows or columns and subtracts visible extents
 * until the remainder no longer covers one, which leaves an index and an EMU offset. The worksheet
 * given at construction is used to build new anchors, and supplied anchors must belong to it.
 */
using System;
using GemBox.Spreadsheet;

/// <summary>
/// Specifies position of an object.
/// </summary>
internal abstract class DrawingAnchorBase
{
    #region Constructors

    /// <summary>
    /// When the second constructor gets a null worksheet, it takes this from the copied anchor
    /// data, so that data must then be non-null.
    /// </summary>
    private readonly ExcelWorksheet worksheet;
    private AnchorCell fromAnchor;
    private AnchorCell toAnchor;

    protected DrawingAnchorBase(ExcelWorksheet excelWorksheet)
    {
        worksheet = excelWorksheet;
    }

    /// <exclude/>
    protected DrawingAnchorBase(ExcelWorksheet excelWorksheet, DrawingAnchorBase positionData)
        : this(excelWorksheet ?? positionData.worksheet)
    { }

    #endregion

    #region Public members

    /// <summary>
    /// Gets or sets the starting location of an Excel object in the drawing layer.
    /// </summary>
    public GemBox.Spreadsheet.AnchorCell FromAnchor
    {
        get { return fromAnchor; }
        set { fromAnchor = value; }
    }

    /// <summary>
    /// Gets or sets the ending location of an Excel object in the drawing layer.
    /// </summary>
    public GemBox.Spreadsheet.AnchorCell ToAnchor
    {
        get { return toAnchor; }
        set { toAnchor = value; }
    }

    #endregion

    #region Protected static members

    protected static double GetLeftPoints(GemBox.Spreadsheet.AnchorCell anchorCell)
    {
        return GetValueInLengthUnitFromEmu(anchorCell.Column.Index, anchorCell.ColumnOffset, anchorCell.Column.__nfc973c6611810485a411b4cd());
    }

    protected static double GetTopPoints(GemBox.Spreadsheet.AnchorCell anchorCell)
    {
        return GetValueInLengthUnitFromEmu(anchorCell.Row.Index, anchorCell.RowOffset, anchorCell.Row.__nfc973c6611810485a411b4cd());
    }

    protected GemBox.Spreadsheet.AnchorCell CreateAnchor(double xCoord, double yCoord)
    {
        return CreateAnchor(xCoord, yCoord, worksheet);
    }

    /// <summary>
    /// GetLeftPoints and GetTopPoints pass in the column side or the row side of an anchor,
    /// together with the collection that side's __nfc973c6611810485a411b4cd() returns.
    /// </summary>
    private static double GetValueInLengthUnitFromEmu(int anchorIndex, long anchorOffset, GemBox.Spreadsheet.ExcelRowColumnCollectionBase collection)
    {
        return GemBox.Spreadsheet.LengthUnitConverter.Convert(collection.crxr(anchorIndex) + anchorOffset,
                                    GemBox.Spreadsheet.LengthUnit.Emu, GemBox.Spreadsheet.LengthUnit.Point);
    }

    private static GemBox.Spreadsheet.AnchorCell CreateAnchor(double xCoord, double yCoord, GemBox.Spreadsheet.ExcelWorksheet excelWorksheet)
    {
        // Calculating column index and column offset.
        int columnIndex;
        long columnOffset;
        // X maps to columns and Y maps to rows; both offsets come back in EMU, measured inside the
        // column or row that was found.
        CalculateValueAndOffsetInLengthUnit(xCoord, excelWorksheet.Columns, out columnIndex, out columnOffset);

        // Calculating row index and row offset.
        int rowIndex;
        long rowOffset;
        CalculateValueAndOffsetInLengthUnit(yCoord, excelWorksheet.Rows, out rowIndex, out rowOffset);

        return new GemBox.Spreadsheet.AnchorCell(excelWorksheet.Columns[columnIndex], excelWorksheet.Rows[rowIndex],
                                                 columnOffset, rowOffset);
    }

    private static void CalculateValueAndOffsetInLengthUnit(double value, GemBox.Spreadsheet.ExcelRowColumnCollectionBase collection, out int index, out long offset)
    {
        // Worked example with extents of 100, 200 and 300 EMU and a value of 250 EMU: 100 is
        // subtracted, leaving 150; 200 does not fit, so index is 1 and offset is 150.
        long valueInEmu = GemBox.Spreadsheet.LengthUnitConverter.ToBaseUnitsExact(value, GemBox.Spreadsheet.LengthUnit.Point);

        index = 0;
        var i = 0;
        for (; i < collection.__n8470dd7ae3a24cee6cadaf0e() - 1; i++)
        {
            long newIndexLength = collection.__ne071ac979366b27ae0ad0875(i).ExtentEmuVisible;

            // If the coordinate is within elements bounds, increment the indexes.
            if (valueInEmu - newIndexLength >= 0)
            {
                valueInEmu -= newIndexLength;
            }
            else
            {
                index = i;
                break;
            }
        }

        // Index 0 with i above 0 means the loop ran out without a break. Index then becomes the
        // __n8470dd7ae3a24cee6cadaf0e() value minus 2, and offset keeps the whole unconsumed
        // remainder; a break at i 0 leaves index at 0.
        if (index == 0 && i != 0)
            index = collection.__n8470dd7ae3a24cee6cadaf0e() - 2;

        offset = valueInEmu;
    }

    protected static double ValidateNonNegative(double dimension, string paramName)
    {
        // Zero passes; a negative value raises ArgumentOutOfRangeException carrying the parameter
        // name and the value.
        if (dimension < 0)
            throw new ArgumentOutOfRangeException(paramName, dimension, StringTable.GetLabel(-535513960));

        return dimension;
    }

    protected GemBox.Spreadsheet.AnchorCell ValidateAnchor(GemBox.Spreadsheet.AnchorCell anchor, string paramName)
    {
        if (anchor == null)
            throw new ArgumentNullException(paramName);
        // The check compares by reference, so an anchor whose coek() returns any other worksheet
        // instance is rejected, even one that looks alike.
        if (!ReferenceEquals(anchor.coek(), worksheet))
            throw new ArgumentException(StringTable.GetLabel(-535513928), paramName);

        return anchor;
    }

    #endregion

    #region Abstract members

    public abstract GemBox.Spreadsheet.PositioningMode GetPositioningMode();
    public abstract GemBox.Spreadsheet.AnchorCell GetAnchor();
    public abstract void SetAnchor(GemBox.Spreadsheet.AnchorCell anchor);
    public abstract GemBox.Spreadsheet.AnchorCell GetEndAnchor();
    public abstract void SetEndAnchor(GemBox.Spreadsheet.AnchorCell anchor);
    public abstract double GetOffsetX();
    public abstract void SetOffsetX(double value);
    public abstract double GetOffsetY();
    public abstract void SetOffsetY(double value);
    public abstract double GetWidth();
    public abstract void SetWidth(double value);
    public abstract double GetHeight();
    public abstract void SetHeight(double value);

    #endregion

    #region Internal members

    /// <exclude/>
    public abstract DrawingAnchorBase CloneForWorksheet(GemBox.Spreadsheet.ExcelWorksheet excelWorksheet);

    #endregion
}

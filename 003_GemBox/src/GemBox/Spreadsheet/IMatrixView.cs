using GemBox.Xml;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Numerics;

namespace GemBox.Spreadsheet
{

    internal interface IMatrixView : CellValueSource,
                             IEnumerable<object>
    {
        int RowCount();
        int ColumnCount();
        /// <summary>
        /// row and column index into a grid of RowCount() by ColumnCount() cells.
        /// </summary>
        object this[int row, int column] { get; }
        IMatrixView GetSubgridAt(int row, int column);
        IMatrixView GetRowGrid(int row);
        IMatrixView GetColumnGrid(int column);
        Argument GetArgument(int row, int column);
    }
}

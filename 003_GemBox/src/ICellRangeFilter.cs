/*
 * Test of whether a range contains the cell at two integer coordinates.
 */
using System;

internal interface ICellRangeFilter : Comparer2
{
    #region Methods

    Boolean ContainsCell(IRange p0, Int32 p1, Int32 p2);

    #endregion
}

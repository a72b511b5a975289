using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Numerics;
using System.Text;


/// <summary>
/// Each setter feeds a getter with a different name: set_Left feeds ColumnWidth, set_Top feeds
/// RowHeight, set_Right feeds LeftInset, set_Bottom feeds TopInset, set_Width feeds RightInset, and
/// set_Height feeds BottomInset.
/// </summary>
internal sealed class MetricsBlock : IShortMetrics
{
    private short columnWidth;
    private short rowHeight;
    private short leftInset;
    private short topInset;
    private short rightInset;
    private short bottomInset;

    private bool flagged;

    public MetricsBlock()
    {
    }

    public short ColumnWidth()
    {
        return columnWidth;
    }

    internal void set_Left(short value)
    {
        columnWidth = value;
    }

    public short RowHeight()
    {
        return rowHeight;
    }

    internal void set_Top(short value)
    {
        rowHeight = value;
    }

    public short LeftInset()
    {
        return leftInset;
    }

    internal void set_Right(short value)
    {
        leftInset = value;
    }

    public short TopInset()
    {
        return topInset;
    }

    internal void set_Bottom(short value)
    {
        topInset = value;
    }

    public short RightInset()
    {
        return rightInset;
    }

    internal void set_Width(short value)
    {
        rightInset = value;
    }

    public short BottomInset()
    {
        return bottomInset;
    }

    internal void set_Height(short value)
    {
        bottomInset = value;
    }

    internal bool IsFlagged()
    {
        return flagged;
    }

    internal void SetFlagged(bool value)
    {
        flagged = value;
    }
}

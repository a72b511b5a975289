using GemBox.Xml;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Numerics;

namespace GemBox.Spreadsheet
{

    internal interface IStorageSheet : IBoundsCheck,
                             ICounterSet,
                             ICellReference
    {
        ConvolutionFilterBase[] GetRowFilters(int row, int column);
        ConvolutionFilterBase[] GetColumnFilters(int row, int column);
        int GetRowOffset(int row, int column);
        int GetColumnOffset(int row, int column);
    }
}

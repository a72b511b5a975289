using GemBox.Xml;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Numerics;

namespace GemBox.Spreadsheet
{

    internal interface ICellStyle
    {
        BreakOpportunity GetBreakBefore();
        BreakOpportunity GetBreakAfter();
        bool IsWrapped();
        ImageSize Measure(double width, out double height);
        ClipRegion GetClipRegion(bool inflate);
    }
}

using GemBox.Xml;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Numerics;

namespace GemBox.Spreadsheet
{

    internal interface IPrintSettings2
    {
        igf GetPen();
        FillRule2 GetFillRule();
        void SetFillRule(FillRule2 rule);
        FillRule2 GetClipRule();
        void SetClipRule(FillRule2 rule);
        LineCap2 GetLineCap();
        void Reset();
    }
}

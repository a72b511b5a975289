using GemBox.Xml;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Numerics;

namespace GemBox.Spreadsheet
{

    internal interface IConditionalFormat
    {
        inc CreateBorderFormatting();
        inc GetBorderFormatting();
        anu CreateFontFormatting();
        anu GetFontFormatting();
        lcc CreatePatternFormatting();
        lcc GetPatternFormatting();
        ConditionalRuleType ConditionType { get; }
        ConditionOperator ComparisonOperation { get; }
        string Formula1 { get; }
        string Formula2 { get; }
    }
}

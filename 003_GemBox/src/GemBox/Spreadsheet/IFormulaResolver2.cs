using GemBox.Xml;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Numerics;

namespace GemBox.Spreadsheet
{

    internal interface IFormulaResolver2
    {
        ExternalRef GetSheetReference(int externSheetIndex);
        string GetSheetFirstNameByExternSheet(int externSheetIndex);
        string GetSheetLastNameByExternSheet(int externSheetIndex);
        string GetExternNameText(External.NPOI.SS.Formula.PTG.NameXPtg ptg);
        string GetNameText(External.NPOI.SS.Formula.PTG.NamePtg ptg);
        WorkbookFormat PtgFormat { get; }
    }
}

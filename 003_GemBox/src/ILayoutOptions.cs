using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Numerics;
using GemBox.Spreadsheet.Charts;


internal interface ILayoutOptions
{
	bool IsEnabled();
	PrintRange GetPrintRange();
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using GemBox.Spreadsheet;
using GemBox.Spreadsheet.CalculationEngine;
using GemBox.Spreadsheet.NumberFormatParser;
using GemBox.Spreadsheet.PivotTables;


internal sealed class LimitedSizeRecord : RawPayloadRecord
{
	public LimitedSizeRecord(BinaryRecordReader reader) : base(reader)
	{
	}

	[SpecialName]
	public override int GetRecordId()
	{
		return 500;
	}
}

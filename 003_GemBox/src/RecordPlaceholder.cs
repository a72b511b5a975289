using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Text;
using GemBox.Spreadsheet;


internal sealed class RecordPlaceholder : RecordBase4
{
	public RecordPlaceholder(BinaryRecordReader reader)
	{
	}

	public RecordPlaceholder()
	{
	}

	[SpecialName]
	public override int GetRecordId()
	{
		return 166;
	}

	protected override void ProcessRecord(BinaryBitWriter writer)
	{
	}
}

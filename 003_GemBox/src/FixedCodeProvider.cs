using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

internal sealed class FixedCodeProvider : RecordBase4 {
	[System.Runtime.CompilerServices.SpecialName]
	public override int GetRecordId()
	{
		return 509;
	}

	public FixedCodeProvider(BinaryRecordReader reader)
	{
	}

	public FixedCodeProvider()
	{
	}
}

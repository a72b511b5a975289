using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Numerics;
using System.Text;
using System.Threading;


internal sealed class DefaultLimits : RecordBase4
{
	public DefaultLimits(BinaryRecordReader reader)
	{
	}
	
	public DefaultLimits()
	{
	}
	
	public override int GetRecordId()
	{
		return 160;
	}
}

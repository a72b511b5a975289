using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Text;
using GemBox.Spreadsheet;


internal sealed class UintPair
{
	private uint first;

	private uint second;

	public uint GetFirst()
	{
		return first;
	}

	public void SetFirst(uint value)
	{
		first = value;
	}

	public uint GetSecond()
	{
		return second;
	}

	public void SetSecond(uint value)
	{
		second = value;
	}
}

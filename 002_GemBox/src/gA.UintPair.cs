using System;
using System.Collections.Generic;
using System.IO;

internal sealed class UintPair
{
	private uint first;
	private uint second;

	public UintPair()
	{
	}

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

/*
 * Splits a flags value into two fields stored in akso under keys from ResourceStrings: bit 0, and
 * bits 1 and 2 as a value from 0 to 3. For example, flags 6 gives 0 and 3.
 */
using System;

internal sealed class ModeBits : KeyedIndexBase
{
	public ModeBits()
	{
	}

	public override void SetPosition(int flags)
	{
		this.aksn = flags;
		base.akso[ResourceStrings.ResolveString(1898385423)] = flags & 1;
		base.akso[ResourceStrings.ResolveString(1898385468)] = flags >> 1 & 3;
		if (Jbig2SegmentReader.DebugEnabled)
		{
			Console.WriteLine((object)base.akso);
		}
	}
}

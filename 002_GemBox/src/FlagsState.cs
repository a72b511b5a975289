/*
 * Stores a packed integer in aksn and splits it into three keyed entries of akso: bit 0, bits 1–2,
 * and bit 3. For example, 13 (binary 1101) gives 1, 2 and 1.
 */
using System;

internal sealed class FlagsState : KeyedIndexBase
{
	public FlagsState() { }

	public override void SetPosition(int value)
	{
		this.aksn = value;
		this.akso[ResourceStrings.ResolveString(1898389431)] = value & 1;
		this.akso[ResourceStrings.ResolveString(1898389417)] = value >> 1 & 3;
		this.akso[ResourceStrings.ResolveString(1898389467)] = value >> 3 & 1;

		if (Jbig2SegmentReader.DebugEnabled)
		{
			Console.WriteLine(this.akso);
		}
	}			
}

/*
 * An immutable pair that ties an integer index to a FontDescriptor2.
 */
using System;

internal readonly struct IndexedEntry
{
	public readonly int Index;
	public readonly FontDescriptor2 Descriptor;

	public IndexedEntry(int index, FontDescriptor2 descriptor)
	{
		this.Index = index;
		this.Descriptor = descriptor;
	}
}

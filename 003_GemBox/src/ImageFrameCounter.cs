/*
 * Counts the added items whose context is not an EmptyValue, and lets separate counts be combined
 * through Merge. Variance returns the same count boxed as an object.
 */
using System;

internal sealed class ImageFrameCounter : INodeLink {
	private uint count;

	public ImageFrameCounter()
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	public object Variance()
	{
		return count;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public uint Count()
	{
		return count;
	}

	public void Add(WorksheetItem item)
	{
		if (item.GetContext() is EmptyValue)
		{
			return;
		}
		count++;
	}

	public void Merge(INodeLink other)
	{
		// Only another ImageFrameCounter can be merged; anything else throws ArgumentException.
		if (other is not ImageFrameCounter counter)
		{
			throw new ArgumentException(StringTable.GetLabel(-535045466), StringTable.GetLabel(-535045388));
		}
		count += counter.count;
	}
}

/*
 * Holds a default height and width plus optional per-item overrides selected by a state byte per
 * item.
 */
using System;

internal sealed class SegmentTable
{
	/// <summary>
	/// One state per item: 0 uses the defaults and 1 uses the override arrays.
	/// </summary>
	private byte[] itemcondType;
	private int itemHeight;
	private int itemWidth;
	/// <summary>
	/// Created lazily by SetValues, sized to the item count.
	/// </summary>
	private int[] condHeightArray;
	private int[] condWidthArray;

	public SegmentTable(int grCount, int height, int width)
	{
		itemHeight = height;
		itemWidth = width;
		itemcondType = new byte[grCount];
	}

	public int GetDefaultFirst()
	{
		return itemHeight;
	}

	public int GetDefaultSecond()
	{
		return itemWidth;
	}

	public void SetValues(int item, int height, int width)
	{
		// Only one of the two values may be negative; the negative one falls back to the default,
		// e.g. SetValues(2, -1, 40) records the default height and width 40 for item 2.
		if (height < 0 && width < 0)
			throw new ArgumentException();

		itemcondType[item] = 1;

		if (condHeightArray == null)
		{
			condHeightArray = new int[itemcondType.Length];
			condWidthArray = new int[itemcondType.Length];
		}

		condHeightArray[item] = (height >= 0) ? height : itemHeight;
		condWidthArray[item] = (width >= 0) ? width : itemWidth;

		throw new NotImplementedException(StringTable.GetLabel(-535653308));
	}

	public byte GetState(int item)
	{
		return itemcondType[item];
	}

	public int GetFirst(int item)
	{
		// State 0 returns the default and state 1 the override; any other state throws, and an
		// item at or beyond the constructor count throws IndexOutOfRangeException.
		switch (itemcondType[item])
		{
			case 0: return itemHeight;
			case 1: return condHeightArray[item];
			case 2: throw new NotImplementedException();
			case 3: throw new NotImplementedException();
			default: throw new InvalidOperationException(StringTable.GetLabel(-535679509));
		}
	}

	public int GetSecond(int item)
	{
		switch (itemcondType[item])
		{
			case 0: return itemWidth;
			case 1: return condWidthArray[item];
			case 2: throw new NotImplementedException();
			case 3: throw new NotImplementedException();
			default: throw new InvalidOperationException(StringTable.GetLabel(-535679509));
		}
	}
}

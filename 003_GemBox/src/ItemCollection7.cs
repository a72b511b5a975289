/*
 * List of CalcValue items belonging to a ChartContext owner. Items can only be appended or all
 * cleared at once, and they are read by position or enumerated in insertion order.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

internal sealed class ItemCollection7 : IEnumerable<CalcValue>, IEnumerable {
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ChartContext owner;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly List<CalcValue> items = new List<CalcValue>();

	internal ItemCollection7(ChartContext owner)
	{
		this.owner = owner;
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public CalcValue this[int index]
	{
		get
		{
			return this.items[index];
		}
	}

	internal ChartContext GetOwner()
	{
		return this.owner;
	}

	public int GetCount()
	{
		return this.items.Count;
	}

	public int IndexOf(CalcValue item)
	{
		return this.items.IndexOf(item);
	}

	/// <summary>
	/// Duplicates are accepted; IndexOf then finds the first match, or returns -1 when the item is
	/// absent.
	/// </summary>
	public void Add(CalcValue item)
	{
		this.items.Add(item);
	}

	public void Clear()
	{
		this.items.Clear();
	}

	public IEnumerator<CalcValue> GetEnumerator()
	{
		return (IEnumerator<CalcValue>)this.items.GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}
}

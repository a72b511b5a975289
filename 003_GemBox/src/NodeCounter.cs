/*
 * Counts worksheet items whose evaluated value is not empty, not a character token and not an
 * error, and lets counters from separate passes be added together.
 */
using System;

internal sealed class NodeCounter : INodeLink
{
	private uint count;

	public object Variance
	{
		get { return this.count; }
	}

	public uint Count
	{
		get { return this.count; }
	}

	public void Add(WorksheetItem item)
	{
		CalcValue value = item.GetContext();
		if (!(value is EmptyValue) && !(value is CharacterToken) && !(value is ErrorValue3))
			this.count++;
	}

	/// <summary>
	/// Only another NodeCounter can be merged; any other link type throws ArgumentException.
	/// </summary>
	public void Merge(INodeLink other)
	{
		var counter = other as NodeCounter;
		if (counter == null)
			throw new ArgumentException(StringTable.GetLabel(-535045466), StringTable.GetLabel(-535045393));

		this.count += counter.count;
	}
}

/*
 * A BrushValue list with a space-joined ToString.
 */
using System.Collections.Generic;

#pragma warning disable MA0048

internal sealed class ItemList : List<BrushValue>
{
	#region Constructors

	private ItemList() : base()
	{
	}

	public ItemList(int capacity = 0) : base(capacity)
	{
	}

	public ItemList(IEnumerable<BrushValue> collection) : base(collection)
	{
	}

	#endregion

	#region Methods

	/// <summary>
	/// Each item is followed by a space, so the result ends in one; an empty list gives an empty
	/// string.
	/// </summary>
	public override string ToString()
	{
		string result = string.Empty;
		foreach (var item in this)
			result += item.ToString() + " ";
		return result;
	}

	#endregion
}

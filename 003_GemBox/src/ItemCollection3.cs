using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Holds a list of property bags. Cloning copies every item into a new list.
/// </summary>
internal sealed class ItemCollection3
{
	private IList<PropertyBag3> items = new List<PropertyBag3>();

	public ItemCollection3()
	{
	}

	public IList<PropertyBag3> GetItems()
	{
		return items;
	}

	/// <summary>
	/// Stores the list itself, not a copy.
	/// </summary>
	public void SetItems(IList<PropertyBag3> rulesPerAngle)
	{
		items = rulesPerAngle;
	}

	/// <summary>
	/// Creates a new object that is a copy of the current instance.
	/// </summary>
	/// <returns>A new object that is a copy of this instance.</returns>
	public ItemCollection3 Clone()
	{
		ItemCollection3 clone = new ItemCollection3();
		clone.SetItems(GetItems().Select(item => item.Clone()).ToList());
		return clone;
	}
}

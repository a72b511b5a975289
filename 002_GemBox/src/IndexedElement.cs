/*
 * A component holding plain get/set properties and two content collections. Elements is created in
 * the constructor with this element as owner and is never replaced. The second collection is set
 * only through SetElements, and it is what GetElements and the GetCollection override return, so
 * both give null until SetElements is called.
 */
using System.Collections.Generic;

internal sealed class IndexedElement : Component, ElementGroup
{
	public IndexedElement()
	{
		elements = new ContentCollection(this);
	}

	public ContentCollection Elements { get { return elements; } }

	public IList<int> GetIndices()
	{
		return indices;
	}

	public void SetIndices(IList<int> value)
	{
		// Stores the caller's list itself, so later changes to that list show through GetIndices.
		indices = value;
	}

	public string GetLabel()
	{
		return label;
	}

	public void SetLabel(string value)
	{
		label = value;
	}

	public int GetCount()
	{
		return count;
	}

	public void SetCount(int value)
	{
		count = value;
	}

	public TextAlignment2 GetCategory()
	{
		return category;
	}

	public void SetCategory(TextAlignment2 value)
	{
		category = value;
	}

	public bool GetVisible()
	{
		return visible;
	}

	public void SetVisible(bool value)
	{
		visible = value;
	}

	public double GetWeight()
	{
		return weight;
	}

	public void SetWeight(double value)
	{
		weight = value;
	}

	public bool GetLocked()
	{
		return locked;
	}

	public void SetLocked(bool value)
	{
		locked = value;
	}

	public object GetTag()
	{
		return tag;
	}

	public void SetTag(object value)
	{
		tag = value;
	}

	public ContentCollection GetElements()
	{
		return assignedElements;
	}

	[System.Runtime.CompilerServices.SpecialName]
	private protected override WrappedCollection GetCollection()
	{
		return assignedElements;
	}

	internal void SetElements(ContentCollection value)
	{
		assignedElements = value;
	}

	private readonly ContentCollection elements;
	private ContentCollection assignedElements;

	private IList<int> indices;
	private string label;
	private int count;
	private TextAlignment2 category;
	private bool visible;
	private double weight;
	private bool locked;
	private object tag;
}

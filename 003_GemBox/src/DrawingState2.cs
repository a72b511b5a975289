/*
 * Mutable holder for a drawing scope, a target, a label and a list of entries. Callers fill and
 * edit the entry list through GetEntries. IsEmpty looks only at that list, never at scope, target
 * or label.
 */
using System.Collections.Generic;

internal sealed class DrawingState2
{
	private DrawingScope scope;
	private DrawingTarget target;
	/// <summary>
	/// Never reassigned; GetEntries always hands out this same list.
	/// </summary>
	private readonly List<DrawingEntry> entries = new List<DrawingEntry>();
	private string label;

	public DrawingState2()
	{
	}

	public bool IsEmpty()
	{
		return this.GetEntries().Count == 0;
	}

	public DrawingScope GetScope()
	{
		return this.scope;
	}

	public void SetScope(DrawingScope value)
	{
		this.scope = value;
	}

	public DrawingTarget GetTarget()
	{
		return this.target;
	}

	public void SetTarget(DrawingTarget value)
	{
		this.target = value;
	}

	public List<DrawingEntry> GetEntries()
	{
		return this.entries;
	}

	public string GetLabel()
	{
		return this.label;
	}

	public void SetLabel(string value)
	{
		this.label = value;
	}
}

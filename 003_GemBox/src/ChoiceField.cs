/*
 * A text style whose variations are exposed as a read-only list of Choice values, plus a
 * separately held Canvas reached through GetItems and SetItems.
 */
using System.Collections.Generic;

internal sealed class ChoiceField : TextStyle2
{
	private Canvas items;

	public ChoiceField(FontFace _creator)
		: base(_creator)
	{
	}

	public ChoiceField(ChoiceField _source)
		: base((TextStyle2)_source)
	{
		// The copy holds the same Canvas instance as the source, because SetItems only stores the
		// reference that GetItems returns.
		SetItems(_source.GetItems());
	}

	public IReadOnlyList<Choice> GetChoices()
	{
		return (IReadOnlyList<Choice>)GetVariations();
	}

	public void SetChoices(IReadOnlyList<Choice> value)
	{
		SetVariations(value);
	}

	public Canvas GetItems()
	{
		return items;
	}

	public void SetItems(Canvas value)
	{
		items = value;
	}
}

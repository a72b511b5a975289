/*
 * Holds a container node, a style definition and a name collection bound to this workbook.
 * CloneWith builds a new workbook from the given node and a cloned definition. It then rebuilds
 * the names by cloning each item against both workbooks, so the new collection belongs to the
 * clone.
 */
using System.Collections.Generic;
using System.Linq;

internal sealed class Workbook
{
	private ContainerNode _value;

	private readonly DocumentStyle _definition;

	private NameCollection _children;

	public DocumentStyle GetDefinition()
	{
		return _definition;
	}

	internal Workbook(DocumentStyle definition)
	{
		_definition = definition;
		SetChildren(new NameCollection(this));
	}

	internal Workbook(ContainerNode value, DocumentStyle definition)
		: this(definition)
	{
		SetValue(value);
	}

	public ContainerNode GetValue()
	{
		return _value;
	}

	public void SetValue(ContainerNode value)
	{
		_value = value;
	}

	public NameCollection GetChildren()
	{
		return _children;
	}

	public void SetChildren(NameCollection children)
	{
		_children = children;
	}

	public Workbook CloneWith(ContainerNode value)
	{
		Workbook clone = new Workbook(value, GetDefinition().Clone());
		// ToList runs every CloneRange call immediately, before the collection is attached to the
		// clone.
		clone.SetChildren(new NameCollection(clone, (IList<NamedItem>)GetChildren().Select(item => item.CloneRange(this, clone)).ToList()));
		return clone;
	}
}

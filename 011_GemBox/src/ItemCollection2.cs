/*
 * Keeps a list of Element3 items owned by a Workbook, each linked to a DocumentReference whose
 * name is its lookup key. Adding links the reference through tkm and registers its resource,
 * selection, context and project in collections reached from the owner. Removing takes each of
 * those parts back out and unlinks the element with tkm(null). Name lookups call tkl().GetName()
 * on every item, so each stored element needs a linked reference.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;

internal sealed class ItemCollection2 : IEnumerable<Element3>, IEnumerable
{
	/// <summary>
	/// The given list is stored as is, so changes made through this collection show in the caller's
	/// list.
	/// </summary>
	internal ItemCollection2(Workbook owner, IList<Element3> items)
	{
		this.owner = owner;
		this.items = items;
	}

	internal ItemCollection2(Workbook owner)
	: this(owner, new List<Element3>())
	{
	}

	internal Workbook GetOwner()
	{
		return this.owner;
	}

	internal IList<Element3> GetItems()
	{
		return this.items;
	}

	public int CountItems()
	{
		return this.GetItems().Count;
	}

	[IndexerName("Item")]
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public Element3 this[int index]
	{
		get
		{
			return this.GetItems()[index];
		}
	}

	[IndexerName("Item")]
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public Element3 this[string name]
	{
		get
		{
			// Throws InvalidOperationException when no name matches; TryGet returns false instead.
			return this.GetItems().First(item => item.tkl().GetName() == name);
		}
	}

	internal void Add6(Element3 element, DocumentReference reference)
	{
		// Refuses an element that already has a reference linked.
		if (element.tkl() != null)
		{
			throw new ArgumentException();
		}
		// Names must be unique; the == comparison is ordinal and case-sensitive.
		if (this.Contains(reference.GetName()))
		{
			throw new ArgumentException(StringTable.bvwc(-1061029351) + reference.GetName() + StringTable.bvwc(-1061029250));
		}
		element.tkm(reference);
		Workbook v = this.GetOwner();
		ViewContext v2 = v.alcs();
		v2.GetTheme().aiyb().Add(reference.GetResource());
		v2.GetOptions().aekj().Add(reference.GetSelection());
		v2.GetOptions().aelh().Add(reference.GetContext());
		v.alcu().pib().awnr().Add(reference.GetProject());
		// The element joins the list only after its reference's parts are registered with the
		// owner.
		this.GetItems().Add(element);
	}

	public Element3 Create(string name)
	{
		return this.Create(name, ComponentKind.Procedural);
	}

	public Element3 Create(string name, ComponentKind kind)
	{
		Element3 v = new Element3();
		this.Add5(v, name, kind);
		return v;
	}

	public void Add5(Element3 element, string name, ComponentKind kind)
	{
		this.Add6(element, new DocumentReference(name, null, kind));
	}

	public void Clear3()
	{
		// Loops over a copy because Remove4 takes items out of the live list, which would break
		// its enumeration.
		foreach (Element3 item in this.GetItems().ToList())
		{
			this.Remove4(item);
		}
		this.GetItems().Clear();
	}

	public bool Contains(string name)
	{
		return this.GetItems().Any(item => item.tkl().GetName() == name);
	}

	public IEnumerator<Element3> GetEnumerator()
	{
		return this.GetItems().GetEnumerator();
	}

	public void Remove3(string name)
	{
		// An unknown name yields null, which Remove4 ignores, so nothing happens.
		this.Remove4(this.GetItems().FirstOrDefault(item => item.tkl().GetName() == name));
	}

	public void Remove4(Element3 element)
	{
		if (element == null)
		{
			return;
		}
		this.GetItems().Remove(element);
		DocumentReference v = element.tkl();
		Workbook v2 = this.GetOwner();
		ViewContext v3 = v2.alcs();
		v3.GetTheme().aiyb().Remove(v.GetResource());
		v3.GetOptions().aekj().Remove(v.GetSelection());
		v3.GetOptions().aelh().Remove(v.GetContext());
		v2.alcu().pib().awnr().Remove(v.GetProject());
		// Unlinking last lets the element pass Add6's check if it is added again.
		element.tkm(null);
	}

	public void RemoveAt2(int index)
	{
		// An index out of range throws here, before anything is unregistered.
		this.Remove4(this.GetItems()[index]);
	}

	public bool TryGet(string name, out Element3 element)
	{
		foreach (Element3 item in this.GetItems())
		{
			if (item.tkl().GetName() == name)
			{
				element = item;
				return true;
			}
		}
		element = null;
		return false;
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return this.GetEnumerator();
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Workbook owner;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly IList<Element3> items;
}

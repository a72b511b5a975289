/*
 * Presents a NameCollection of NamedItem entries as a collection of T0 by converting on every
 * read: the adev() result of each stored item is passed to the subclass's WrapNode, and Remove
 * goes the other way through UnwrapItem and ybj(). Nothing is cached, so lookups, indexers,
 * TryGetItem and enumeration each call WrapNode again. Count, Clear, ContainsKey and the removal
 * methods delegate straight to the inner collection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;

internal abstract class WrappedCollection<T0, T1> : IEnumerable<T0>, IEnumerable
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Workbook owner;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly NameCollection inner;

	private protected WrappedCollection(NameCollection height)
	{
		this.inner = height;
	}

	internal Workbook GetOwner()
	{
		return this.owner;
	}

	internal NameCollection GetInner()
	{
		return this.inner;
	}

	public int Count()
	{
		return this.GetInner().GetCount();
	}

	public T0 AddItem(NamedItem obj, string path, SourceKind parameter)
	{
		this.GetInner().Add4(obj, path, parameter);
		// The item is stored first and wrapped only afterwards, so if Add4 throws, no wrapper is
		// made.
		return this.WrapNode(obj.adev());
	}

	protected abstract T0 WrapNode(NameDefinition axn);

	[IndexerName("ddvv")]
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public T0 this[int index]
	{
		get
		{
			return this.WrapNode(this.GetInner()[index].adev());
		}
	}

	[IndexerName("ddvv")]
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public T0 this[string id]
	{
		get
		{
			return this.WrapNode(this.GetInner()[id].adev());
		}
	}

	public void Clear()
	{
		this.GetInner().Clear2();
	}

	public bool ContainsKey(string id)
	{
		return this.GetInner().Contains(id);
	}

	public IEnumerator<T0> GetEnumerator()
	{
		// Deferred LINQ select: wrapping happens item by item as the caller enumerates, not when
		// GetEnumerator returns.
		return (from obj in (IEnumerable<NamedItem>) this.GetInner()
		        select this.WrapItem(obj)).GetEnumerator();
	}

	public void RemoveByName(string id)
	{
		this.GetInner().Remove2(id);
	}

	public void Remove(T0 _)
	{
		this.GetInner().Remove3(this.UnwrapItem(_).ybj());
	}

	protected abstract NameDefinition UnwrapItem(T0 _);

	public void RemoveAt(int _)
	{
		this.GetInner().RemoveAt2(_);
	}

	public bool TryGetItem(string id, out T0 obj)
	{
		NamedItem content;
		// On a miss, obj is default(T0), which is null for reference types, and WrapNode is not
		// called.
		if (!this.GetInner().TryGetItem(id, out content))
		{
			obj = default(T0);
			return false;
		}
		obj = this.WrapNode(content.adev());
		return true;
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return ((IEnumerable<T0>) this).GetEnumerator();
	}

	private T0 WrapItem(NamedItem obj)
	{
		return this.WrapNode(obj.adev());
	}
}

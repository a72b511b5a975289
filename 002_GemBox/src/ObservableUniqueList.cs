using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

/// <summary>
/// Represents a collection of unique, non-null objects that can be individually accessed by index
/// and that notifies when its items change.
/// </summary>
/// <typeparam name="T0">
/// The type of elements in the list.
/// </typeparam>
internal sealed class ObservableUniqueList<T0>: IList<T0>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly IEqualityComparer<T0> comparer;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private EventHandler listChanged;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private List<T0> items = [];

	/// <summary>
	/// Initializes a new instance of the <see cref="ObservableUniqueList{T0}"/> class
	/// with specified element equality comparer.
	/// </summary>
	/// <param name="comparer">The element equality comparer.</param>
	internal ObservableUniqueList(IEqualityComparer<T0> comparer)
	{
		// A null comparer falls back to the default equality for the element type.
		this.comparer = comparer ?? EqualityComparer<T0>.Default;
	}

	/// <summary>
	/// Occurs when the items value changes.
	/// </summary>
	internal void AddListChanged(EventHandler handler)
	{
		// Lock-free subscribe: retry the combine until no other thread changed the handler in
		// between.
		EventHandler current = listChanged;
		EventHandler comparand;

		do
		{
			comparand = current;
			EventHandler combined = (EventHandler)Delegate.Combine(comparand, handler);
			current = Interlocked.CompareExchange(ref listChanged, combined, comparand);
		} while (current != comparand);
	}

	/// <summary>
	/// Occurs when the items value changes.
	/// </summary>
	internal void RemoveListChanged(EventHandler handler)
	{
		// Same compare-and-swap loop as subscribing, with removal.
		EventHandler current = listChanged;
		EventHandler comparand;

		do
		{
			comparand = current;
			EventHandler removed = (EventHandler)Delegate.Remove(comparand, handler);
			current = Interlocked.CompareExchange(ref listChanged, removed, comparand);
		} while (current != comparand);
	}

	#region IList Members

	bool ICollection<T0>.IsReadOnly => false;

	/// <summary>Gets the number of items in the list.</summary>
	/// <returns>
	/// The number of items in the list. 
	/// </returns>
	public int Count => items.Count;

	/// <summary>
	/// Gets or sets the item at the specified index. An <see cref="InvalidOperationException"/> 
	/// is thrown if the list already contains the specified <paramref name="value"/>.
	/// </summary>
	/// <param name="index">The zero-based index of the item to get or set.</param>
	/// <value>The item to get or set.</value>
	/// <returns>
	/// The item at the specified index.
	/// </returns>
	public T0 this[int index]
	{
		get
		{
			return items[index];
		}
		set
		{
			// Null is rejected here as in Insert, so the list never holds null.
			if (value == null)
			{
				throw new ArgumentNullException(ResourceStrings.ResolveString(1898331262), ResourceStrings.ResolveString(1898331249));
			}

			// Uniqueness is checked against every slot, including the one being replaced, so
			// writing an equal value back to its own index throws.
			if (Contains(value))
			{
				throw new InvalidOperationException(ResourceStrings.ResolveString(1898331280) + value?.ToString() + ResourceStrings.ResolveString(1898424778));
			}

			items[index] = value;
			OnListChanged();
		}
	}

	#endregion

	#region IEnumerable Members

	IEnumerator<T0> IEnumerable<T0>.GetEnumerator()
	{
		return items.GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return items.GetEnumerator();
	}
	#endregion

	/// <summary>
	/// Raised after every change; a handler added later misses earlier changes.
	/// </summary>
	private void OnListChanged()
	{
		if (listChanged != null)
		{
			listChanged(this, EventArgs.Empty);
		}
	}

	/// <summary>
	/// Replaces the contents without checking nulls or duplicates and without raising the change
	/// event.
	/// </summary>
	public void SetItems(IEnumerable<T0> collection)
	{
		items = new(collection);
	}

	#region IList<T> Members

	/// <summary>
	/// Determines the index of the specified value in the list using the constructor provided comparer.
	/// </summary>
	public int IndexOf(T0 value)
	{
		// Linear search with the constructor comparer, so lookups cost O(n).
		for (int i = 0; i < items.Count; i++)
		{
			if (comparer.Equals(value, items[i]))
			{
				return i;
			}
		}

		return -1;
	}

	/// <summary>
	/// Determines whether the list contains the specified value using the comparer provided in constructor.
	/// </summary>
	public bool Contains(T0 value)
	{
		return IndexOf(value) >= 0;
	}

	/// <summary>
	/// Adds the specified value to the list. If the list already contains the specified value 
	/// an <see cref="InvalidOperationException"/> is thrown.
	/// </summary>
	/// <param name="value">The value to add to the list.</param>
	public void Add(T0 value)
	{
		// Appending goes through Insert to get the same null and duplicate checks.
		Insert(Count, value);
	}

	/// <summary>
	/// Inserts the specified value at the specified index in the list. If the list already 
	/// contains the specified value an <see cref="InvalidOperationException"/> is thrown.
	/// </summary>
	/// <param name="index">The zero-based index at which value should be inserted.</param>
	/// <param name="value">The value to insert into the list.</param>
	public void Insert(int index, T0 value)
	{
		if (value == null)
		{
			throw new ArgumentNullException(ResourceStrings.ResolveString(1898331308), ResourceStrings.ResolveString(1898331249));
		}

		if (Contains(value))
		{
			throw new InvalidOperationException(ResourceStrings.ResolveString(1898331280) + value?.ToString() + ResourceStrings.ResolveString(1898424778));
		}

		items.Insert(index, value);
		OnListChanged();
	}

	/// <summary>Removes the first occurrence of the specified value from the list.</summary>
	/// <param name="value">The value to remove from the list.</param>
	public bool Remove(T0 value)
	{
		int index = IndexOf(value);
		if (index >= 0)
		{
			RemoveAt(index);
			return true;
		}

		return false;
	}

	/// <summary>
	/// Removes the element at the specified index in the list.
	/// </summary>
	/// <param name="index">The zero-based index of the element to remove.</param>
	public void RemoveAt(int index)
	{
		// An out-of-range index throws before the event fires, so no change is reported.
		items.RemoveAt(index);
		OnListChanged();
	}

	/// <summary>
	/// Removes all elements from the list.
	/// </summary>
	public void Clear()
	{
		// Fires even when the list was already empty.
		items.Clear();
		OnListChanged();
	}

	/// <summary>
	/// Copies the elements of the list to an `System.Array`,
	/// starting at a particular <see cref="Array"/> index.
	/// </summary>
	/// <param name="array">
	/// The one-dimensional System.Array that is the destination of the elements copied
	/// from the list.
	/// The <see cref="Array"/> must have zero-based indexing.
	/// </param>
	/// <param name="arrayIndex">The zero-based index in <paramref name="array"/> at which
	/// copying begins.</param>
	public void CopyTo(T0[] array, int arrayIndex)
	{
		items.CopyTo(array, arrayIndex);
	}

	#endregion
}

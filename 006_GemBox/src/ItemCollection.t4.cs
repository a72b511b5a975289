/*
 * Stores the items in a PdfArray held by the adapter and treats a null state as an empty list.
 * Each mutation calls the virtual hooks before the array changes, so a hook that throws leaves the
 * array as it was. Removing the last item or clearing calls OnCleared, which by default sets the
 * adapter state to null.
 */
using System;
using System.Diagnostics;

internal abstract class ItemCollection<T0> : EntryCollectionBase<T0>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]

	private readonly ListAdapterBase adapter;
	private protected ItemCollection(ListAdapterBase adapter, RequirementWrapper requirement) : base(requirement)
	{
		this.adapter = adapter;
	}

	internal sealed override ListAdapterBase GetAdapter()
	{
		return adapter;
	}

	internal sealed override DataSource2 Source
	{
		get
		{
			// Reads go through GetItemList and GetAdapter, since this property always throws.
			throw new NotSupportedException();
		}
	}

	internal override PdfArray GetItemList()
	{
		return adapter.GetState();
	}

	private protected override int GetCount()
	{
		return adapter.GetState()?.Count ?? 0;
	}

	private protected sealed override int GetPlaceholderCount()
	{
		return adapter.GetState()?.CountPlaceholders() ?? 0;
	}

	private protected override T0 GetItemAt(int index)
	{
		if (index < 0 || index >= GetCount())
		{
			// The valid range is 0..Count−1, so on an empty collection every index throws.
			throw new ArgumentOutOfRangeException(ResourceStrings.GetString(-1864737526), index, StringFormatter.FormatRange(0, GetCount() - 1));
		}

		return UnwrapValue(adapter.GetState()?.GetItem(index, ItemType));
	}

	private protected override void SetItemAt(int index, T0 item)
	{
		if (index < 0 || index >= GetCount())
		{
			throw new ArgumentOutOfRangeException(ResourceStrings.GetString(-1864737409), index, StringFormatter.FormatRange(0, GetCount() - 1));
		}

		// The order is: OnSettingItem, then OnItemRemoving with the old item read through the
		// indexer, then OnItemAdding with the new item, and only then the write.
		this.OnSettingItem(index, item, true);

		this.OnItemRemoving(this[index]);

		this.OnItemAdding(item);

		AnnotationExtensions.FindOrCreateArray(this)[index, ItemType] = ToOperand(item);
	}

	private protected override void InsertItemAt(int index, T0 item)
	{
		// An index equal to Count is allowed and appends the item.
		if (index < 0 || index > GetCount())
		{
			throw new ArgumentOutOfRangeException(ResourceStrings.GetString(-1864737436), index, StringFormatter.FormatRange(0, GetCount()));
		}

		this.OnSettingItem(index, item, false);

		this.OnItemAdding(item);

		AnnotationExtensions.FindOrCreateArray(this).Insert(index, ItemType, ToOperand(item));
	}

	private protected override void RemoveItemAt(int index)
	{
		PdfArray list = adapter.GetState();

		// With no backing array, nothing happens and no hook runs.
		if (list != null)
		{
			this.OnItemRemoving(this[index]);

			list.RemoveAt(index);

			// Emptying the list calls OnCleared, so by default an empty collection keeps no array.
			if (list.Count == 0)
			{
				this.OnCleared();
			}
		}
	}

	private protected override void ClearItems()
	{
		PdfArray list = adapter.GetState();

		if (list != null)
		{
			// Each current item goes to OnItemRemoving before the array is cleared.
			using (EntryCollectionBase<T0>.SequenceEnumerator enumerator = this.GetSequenceEnumerator())
			{
				while (enumerator.MoveNext())
				{
					T0 item = enumerator.Current;
					this.OnItemRemoving(item);
				}
			}

			list.Clear();

			this.OnCleared();
		}
	}

	private protected override int IndexOfItem(T0 item)
	{
		// Returns −1 when there is no backing array.
		return adapter.GetState()?.IndexOf(ToOperand(item)) ?? -1;
	}

	private protected virtual void OnSettingItem(int index, T0 item, bool isReplacing)
	{
	}

	private protected virtual void OnItemAdding(T0 item)
	{
	}

	private protected virtual void OnItemRemoving(T0 item)
	{
	}

	/// <summary>
	/// An override that skips this base call leaves the emptied array attached to the adapter.
	/// </summary>
	private protected virtual void OnCleared()
	{
		adapter.SetState(null);
	}

}

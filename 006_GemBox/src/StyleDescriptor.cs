/// <summary>
/// Deduplicates equal style values into canonical instances. Holders that are touched are queued.
/// Once more than 100 are waiting, the oldest holder is taken and its item swapped for the
/// canonical equal instance, unless the item is already completed. Intern keeps the first instance
/// it sees for each value and marks it complete.
/// </summary>
internal sealed class StyleDescriptor<T> where T : EquatableBase<T>
{
	private System.Collections.Generic.Dictionary<T, T> cache = new System.Collections.Generic.Dictionary<T, T>();

	private System.Collections.Generic.Queue<IFormatHolder<T>> pending = new System.Collections.Generic.Queue<IFormatHolder<T>>();

	public void Touch(IFormatHolder<T> holder)
	{
		System.Collections.Generic.Queue<IFormatHolder<T>> queue = pending;
		// A holder is skipped only when it is the one at the front of the queue.
		if (queue.Count == 0 || queue.Peek() != holder)
		{
			queue.Enqueue(holder);
			if (queue.Count > 100)
			{
				InternOldest();
			}
		}
	}

	private void InternOldest()
	{
		IFormatHolder<T> holder = pending.Dequeue();
		// Items that are already completed are left as they are.
		if (!holder.GetItem().IsCompleted())
		{
			holder.SetItem(Intern(holder));
		}
	}

	public T Intern(T item)
	{
		System.Collections.Generic.Dictionary<T, T> dictionary = cache;
		if (dictionary.TryGetValue(item, out var value))
		{
			return value;
		}
		// The first instance seen becomes canonical and is completed once. Later equal items
		// receive that instance instead of themselves.
		dictionary.Add(item, item);
		item.Complete();
		return item;
	}

	private T Intern(IFormatHolder<T> holder)
	{
		return Intern(holder.GetItem());
	}
}

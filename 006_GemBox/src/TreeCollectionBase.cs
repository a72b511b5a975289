using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

internal abstract class TreeCollectionBase<T> : Collection<T>
{
	#region EnumerateChildren
	
	internal IEnumerable<T2> EnumerateChildren<T2>(Func<T, TreeCollectionBase<T>> selector,
		Func<T, bool> predicate = null) where T2 : class, T
	{
		foreach (T item in this)
		{
			var typedItem = item as T2;

			// A matching item is yielded before its children, so the output is depth-first
			// pre-order; the predicate only filters what is yielded, never stops descent.
			if (typedItem is object && (predicate is null || predicate.Invoke(typedItem)))
				yield return typedItem;

			if (selector is null)
				continue;

			var childItems = selector.Invoke(item);

			if (childItems is null)
				continue;

			// Nested iterators recurse lazily, so a tree N levels deep adds N iterator frames per
			// element returned.
			foreach (var childItem in childItems.EnumerateChildren<T2>(selector, predicate))
				yield return childItem;
		}
	}

	#endregion
}

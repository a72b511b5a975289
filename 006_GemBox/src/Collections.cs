/*
 * Lazily walks elements depth-first, yielding each one of the requested type before descending
 * into a composite element's children.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

internal sealed class TreeCollection<T> : Collection<T> where T : Element2
{
	#region EnumerateChildren

	internal static IEnumerable<T2> EnumerateChildren<T2>(IEnumerable<T> sourceItems) where T2 : Element2
	{
		foreach (T item in sourceItems)
		{
			var typedItem = item as T2;

			if (typedItem is object)
				yield return typedItem;

			var container = item as CompositeElement;

			if (container is null)
				continue;

			// Recursion goes through TreeCollection<Element2> because child elements are typed as
			// Element2, not T, and a matching composite is still descended into.
			foreach (var childItem in TreeCollection<Element2>.EnumerateChildren<T2>(container.GetChildElements()))
				yield return childItem;
		}
	}

	#endregion
}

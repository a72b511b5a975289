/*
 * Maps elements to markers over a Dictionary: the indexer gives null for an absent key rather than
 * throwing, Add throws ArgumentException on a duplicate key, and enumeration yields the stored
 * pairs.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using GemBox;
using GemBox.Document;

#nullable restore

[DebuggerTypeProxy(typeof(GemBox.Collections.CollectionDebugView))]
internal sealed class ElementPropertyMap : IEnumerable<KeyValuePair<Element, ElementMarker>>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly IDictionary<Element, ElementMarker> items = new Dictionary<Element, ElementMarker>();

	public ElementPropertyMap() { }

	public int Count() => items.Count;

	[IndexerName("Item")]
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public ElementMarker? this[Element? key]
	{
		get
		{
			// A null key still makes TryGetValue throw ArgumentNullException, despite the nullable
			// parameter.
			if (!items.TryGetValue(key!, out ElementMarker? value))
				return null;

			return value;
		}
	}

	public void Add(Element key, ElementMarker value)
	{
		items.Add(key, value);
	}

	public IEnumerator<KeyValuePair<Element, ElementMarker>> GetEnumerator() => items.GetEnumerator();

	IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}

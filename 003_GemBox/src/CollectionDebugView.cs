// Debugger views that the collections name in [DebuggerTypeProxy]: they show a collection's items as a flat array.
using System.Collections;
using System.Diagnostics;

internal sealed class CollectionDebugView
{
	private readonly IEnumerable collection;

	public CollectionDebugView(IEnumerable collection)
	{
		this.collection = collection;
	}

	[DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
	public object[] Items => collection.Cast<object>().ToArray();
}

internal sealed class CollectionDebugView<T>
{
	private readonly IEnumerable<T> collection;

	public CollectionDebugView(IEnumerable<T> collection)
	{
		this.collection = collection;
	}

	[DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
	public T[] Items => collection.ToArray();
}

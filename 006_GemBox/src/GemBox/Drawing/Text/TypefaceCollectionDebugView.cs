/*
 * Supplies a debugger display of a typeface collection: the constructor rejects null and keeps the
 * collection, and each read of Items copies its current contents into a new array.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace GemBox.Drawing.Text;

internal sealed class TypefaceCollectionDebugView<TFontFamily, TTypeface>
{
	private readonly ICollection<TTypeface> collection;

	/// <summary>
	/// RootHidden makes the debugger list the array's elements directly, without an Items node
	/// above them.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
	public TTypeface[] Items
	{
		get
		{
			TTypeface[] array = new TTypeface[collection.Count];
			collection.CopyTo(array, 0);
			return array;
		}
	}

	public TypefaceCollectionDebugView(ICollection<TTypeface> collection)
	{
		this.collection = collection ?? throw new ArgumentNullException("collection");
	}
}

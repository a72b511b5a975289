/*
 * Debugger proxy for a typeface collection. It rejects a null collection, copies the items into a
 * new array on each Items read, and RootHidden shows the elements without an Items node.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace GemBox.Drawing.Text
{
	internal sealed class TypefaceCollectionDebugView<TFontFamily, TTypeface>
	{
		private readonly ICollection<TTypeface> collection;

		public TypefaceCollectionDebugView(ICollection<TTypeface> collection)
		{
			this.collection = collection ?? throw new ArgumentNullException(nameof(collection));
		}

		[DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
		public TTypeface[] Items
		{
			get
			{
				var items = new TTypeface[this.collection.Count];
				this.collection.CopyTo(items, 0);
				return items;
			}
		}
	}
}

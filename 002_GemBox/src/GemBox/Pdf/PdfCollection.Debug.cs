/*
 * Shows the debugger a PdfCollection as a flat array of its items, copied again each time the view
 * is read.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace GemBox.Pdf
{
	internal sealed class PdfCollectionDebugView<T>
	{
		private readonly PdfCollection<T> collection;

		public PdfCollectionDebugView(PdfCollection<T> collection)
		{
			this.collection = collection;
		}

		[DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
		public T[] Items
		{
			get
			{
				var array = new T[collection.Count];
				collection.CopyTo(array, 0);
				return array;
			}
		}
	}
}

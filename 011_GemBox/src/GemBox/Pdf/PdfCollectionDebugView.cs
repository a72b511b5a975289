/*
 * Provides a debugger display proxy for PdfCollection<T> that copies the current elements into a
 * fresh array on every read, so they appear directly under the collection.
 */
using System.Diagnostics;

namespace GemBox.Pdf;

internal sealed class PdfCollectionDebugView<T>
{
	private readonly PdfCollection<T> collection;

	public PdfCollectionDebugView(PdfCollection<T> collection) => this.collection = collection;

	[DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
	public T[] Items
	{
		get
		{
			var items = new T[this.collection.Count];
			this.collection.CopyTo(items, 0);
			return items;
		}
	}
}

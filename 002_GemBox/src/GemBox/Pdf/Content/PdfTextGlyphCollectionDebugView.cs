/*
 * Exposes a GlyphCollection for debugger display by copying its spans into a new array each time
 * Items is read.
 */
using System.Diagnostics;

namespace GemBox.Pdf.Content;

internal sealed class PdfTextGlyphCollectionDebugView
{
	private readonly GlyphCollection collection;

	/// <summary>
	/// RootHidden makes the debugger list the array's elements directly, without an Items node.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
	public PdfTextSpan[] Items
	{
		get
		{
			PdfTextSpan[] array = new PdfTextSpan[collection.Count];
			collection.CopyTo(array, 0);
			return array;
		}
	}

	public PdfTextGlyphCollectionDebugView(GlyphCollection collection)
	{
		this.collection = collection;
	}
}

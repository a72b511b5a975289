/*
 * Lets the debugger show a content string's items directly, via RootHidden on an array copy.
 */
using System.Diagnostics;

namespace GemBox.Pdf.Content
{
	sealed class PdfContentStringDebugView
	{
		public PdfContentStringDebugView(ContentString str)
		{
			this.str = str;
		}

		[DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
		public ContentStringItem[] Items => str.ToArray();

		readonly ContentString str;
	}
}

/*
 * Shows a PdfArray in the debugger as a flat array: each read of Items copies the Count live items
 * into a new array.
 */
using System.Diagnostics;

namespace GemBox.Pdf.Objects
{
	internal sealed class PdfArrayDebugView
	{
		private readonly PdfArray array;

		public PdfArrayDebugView(PdfArray array)
		{
			this.array = array;
		}

		[DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
		public PdfBasicObject[] Items
		{
			get
			{
				PdfBasicObject[] items = new PdfBasicObject[this.array.Count];
				this.array.CopyTo(items, 0);

				return items;
			}
		}
	}
}

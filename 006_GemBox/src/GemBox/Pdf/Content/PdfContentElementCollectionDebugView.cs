/*
 * Shows a content container's elements in the debugger as an array that is copied again on each
 * read of Items.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace GemBox.Pdf.Content
{
	sealed class PdfContentElementCollectionDebugView
	{
		public PdfContentElementCollectionDebugView(ContentContainer collection)
		{
			this.collection = collection;
		}

		[DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
		public IPdfContentElement[] Items
		{
			get
			{
				// The array is sized from Count, so CopyTo from index 0 fills every slot.
				var array = new IPdfContentElement[collection.Count];
				collection.CopyTo(array, 0);

				return array;
			}
		}

		readonly ContentContainer collection;
	}
}

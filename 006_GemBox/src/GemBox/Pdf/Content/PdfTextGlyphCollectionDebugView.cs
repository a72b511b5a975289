/*
 * Shows a glyph collection's layout runs in the debugger as an array that is copied again on each
 * read.
 */
using System;
using System.Diagnostics;

namespace GemBox.Pdf.Content
{
	sealed class PdfTextGlyphCollectionDebugView
	{
		public PdfTextGlyphCollectionDebugView(TextGlyphCollection collection)
		{
			this.collection = collection;
		}

		[DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
		public TextLayoutRun[] Items
		{
			get
			{
				// The length matches Count, so CopyTo fills the array exactly.
				var array = new TextLayoutRun[collection.Count];
				collection.CopyTo(array, 0);

				return array;
			}
		}

		readonly TextGlyphCollection collection;
	}
}

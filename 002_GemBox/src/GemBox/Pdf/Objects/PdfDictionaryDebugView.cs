/*
 * Gives the debugger a view of a PDF dictionary as a flat array of key/value entries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

namespace GemBox.Pdf.Objects;

internal sealed partial class PdfDictionaryDebugView
{
	public PdfDictionaryDebugView(PdfDictionary dictionary)
	{
		this.dictionary = dictionary;
	}

	[DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
	public PdfDictionaryEntry[] Items
	{
		get
		{
			// Sized from Count and refilled through ICollection.CopyTo on every read.
			var items = new PdfDictionaryEntry[dictionary.Count];
			((ICollection)dictionary).CopyTo((Array)items, 0);
			return items;
		}
	}
}

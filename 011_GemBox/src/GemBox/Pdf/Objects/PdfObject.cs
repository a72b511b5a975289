/*
 * Provides debugger display proxies for PdfArray and PdfDictionary. Each read of Items copies the
 * current entries into a new array, and RootHidden shows those entries directly under the
 * inspected object instead of under an Items node.
 */
using System;
using System.Collections;
using System.Diagnostics;

namespace GemBox.Pdf.Objects;

internal sealed class PdfArrayDebugView
{
	private readonly PdfArray array;

	public PdfArrayDebugView(PdfArray array) => this.array = array;

	[DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
	public PdfObject[] Items
	{
		get
		{
			var items = new PdfObject[this.array.Count];
			this.array.CopyTo(items, 0);
			return items;
		}
	}
}

internal sealed partial class PdfDictionaryDebugView
{
	public PdfDictionaryDebugView(PdfDictionary dictionary) => this.dictionary = dictionary;

	[DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
	public PdfDictionaryEntry[] Items
	{
		get
		{
			var items = new PdfDictionaryEntry[this.dictionary.Count];
			((ICollection)this.dictionary).CopyTo(items, 0);
			return items;
		}
	}
}

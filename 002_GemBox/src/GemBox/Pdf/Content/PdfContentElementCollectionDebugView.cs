/*
 * Gives the debugger a flat view of a PdfContentElementCollection by copying its current elements
 * into a fresh array each time Items is read.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace GemBox.Pdf.Content;

internal sealed class PdfContentElementCollectionDebugView
{
    private readonly PdfContentElementCollection collection;

    public PdfContentElementCollectionDebugView(PdfContentElementCollection collection)
    {
        this.collection = collection;
    }

    [DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
    public PdfContentElement[] Items
    {
        get
        {
            // Sized from Count at the moment of reading, so the debugger sees a snapshot of the
            // collection.
            PdfContentElement[] items = new PdfContentElement[collection.Count];
            collection.CopyTo(items, 0);

            return items;
        }
    }
}

// Contains debug view for `PdfContentElementCollection`.

using System;
using System.Collections.Generic;
using System.Diagnostics;

#nullable enable

namespace GemBox.Pdf.Content;

internal sealed class PdfContentElementCollectionDebugView
{
  private readonly PdfContentElementCollection collection;

  public PdfContentElementCollectionDebugView(PdfContentElementCollection collection)
  {
    this.collection = collection;
  }

  /// <summary>
  /// RootHidden makes the debugger show the elements directly, without an Items node.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
  public PdfContentElement[] Items
  {
    get
    {
      // The array is sized from Count and filled by CopyTo from index zero, so each read of Items
      // yields a fresh snapshot.
      var items = new PdfContentElement[this.collection.Count];
      this.collection.CopyTo(items, 0);

      return items;
    }
  }
}

// Contains debug view for `PdfTextGlyphCollection`.

using System.Collections.Generic;
using System.Diagnostics;

#nullable enable

namespace GemBox.Pdf.Content;

internal sealed class PdfTextGlyphCollectionDebugView
{
  private readonly PdfTextGlyphCollection collection;

  public PdfTextGlyphCollectionDebugView(PdfTextGlyphCollection collection)
  {
    this.collection = collection;
  }

  /// <summary>
  /// RootHidden makes the debugger show the glyphs directly, without an Items node.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
  public PdfTextGlyph[] Items
  {
    get
    {
      // The array is sized from Count and filled by CopyTo from index zero, so each read yields a
      // new snapshot array.
      var items = new PdfTextGlyph[this.collection.Count];
      this.collection.CopyTo(items, 0);

      return items;
    }
  }
}

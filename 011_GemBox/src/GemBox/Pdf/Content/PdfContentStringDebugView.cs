// Contains debug view for `PdfContentString`.

using System.Diagnostics;

#nullable enable

namespace GemBox.Pdf.Content;

internal sealed class PdfContentStringDebugView
{
  private readonly PdfContentString str;

  public PdfContentStringDebugView(PdfContentString str)
  {
    this.str = str;
  }

  /// <summary>
  /// RootHidden lists each character returned by GetChars directly under the inspected string in
  /// the debugger, rather than under an Items node.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
  public PdfCharacter[] Items => this.str.GetChars();
}

// Contains debug view for `PdfBasicContentOperandList`.

using System.Diagnostics;

#nullable enable

namespace GemBox.Pdf.Content;

internal sealed class PdfBasicContentOperandListDebugView
{
  private readonly PdfBasicContentOperandList operands;

  public PdfBasicContentOperandListDebugView(PdfBasicContentOperandList operands)
  {
    this.operands = operands;
  }

  /// <summary>
  /// RootHidden makes the debugger list the array's elements directly under the inspected object,
  /// without an Items node; ToArray runs on each evaluation.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
  public PdfObject[] Items => this.operands.ToArray();
}

/*
 * Shows an operand list in the debugger as an array of its operands.
 */
using System.Diagnostics;

namespace GemBox.Pdf.Content
{
	sealed class PdfBasicContentOperandListDebugView
	{
		public PdfBasicContentOperandListDebugView(OperandList operands)
		{
			this.operands = operands;
		}

		/// <summary>
		/// RootHidden lists the array's elements directly instead of an Items node.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
		public Operand[] Items => operands.ToArray();

		readonly OperandList operands;
	}
}

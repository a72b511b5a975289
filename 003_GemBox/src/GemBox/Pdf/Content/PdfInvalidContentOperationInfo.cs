/*
 * Holds the code, message and operand index of an invalid content operation, plus a page value
 * used only to build the help link through Messages.GetHelpLink.
 */
using System.Diagnostics;

namespace GemBox.Pdf.Content
{
	internal sealed class PdfInvalidContentOperationInfo
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly int page;

		internal PdfInvalidContentOperationInfo(PdfInvalidContentOperationCode code, string message, int operandIndex, int page)
		{
			Code = code;
			Message = message;
			OperandIndex = operandIndex;
			this.page = page;
		}

		/// <summary>
		/// Passes -1 as the operand index when no operand is given.
		/// </summary>
		internal PdfInvalidContentOperationInfo(PdfInvalidContentOperationCode code, string message, int page)
			: this(code, message, -1, page)
		{
		}

		public PdfInvalidContentOperationCode Code { get; }

		public string Message { get; }

		public int OperandIndex { get; }

		public string HelpLink => Messages.GetHelpLink(page, false);
	}
}

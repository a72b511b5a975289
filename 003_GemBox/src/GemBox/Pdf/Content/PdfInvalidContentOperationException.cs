/*
 * Exception carrying the failing content operation and its details, taking its message and help
 * link from those details; the help link cannot be set.
 */
using System;

namespace GemBox.Pdf.Content
{
	internal sealed class PdfInvalidContentOperationException : PdfException
	{
		public PdfInvalidContentOperationException(PdfBasicContentOperation operation, PdfInvalidContentOperationInfo details)
			: base(details.Message)
		{
			Operation = operation;
			Details = details;
		}

		public PdfBasicContentOperation Operation { get; }

		public PdfInvalidContentOperationInfo Details { get; }

		public override string HelpLink
		{
			get => Details.HelpLink;
			set => throw new NotSupportedException();
		}
	}
}

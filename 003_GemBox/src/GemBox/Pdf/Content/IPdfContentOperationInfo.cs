/*
 * Describes one content operator with its category and page, and can validate operands and execute
 * them against a basic context.
 */
namespace GemBox.Pdf.Content
{
	internal interface IPdfContentOperationInfo
	{
		PdfContentOperator Operator { get; }

		PdfContentOperatorCategory Category { get; }

		int Page { get; }

		PdfInvalidContentOperationInfo Validate(PdfBasicContentOperandList operands);

		void Execute(PdfBasicContentOperandList operands, IPdfBasicContentContext context);
	}
}

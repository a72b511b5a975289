/*
 * Reasons a content operation is invalid, including a missing operator.
 */
namespace GemBox.Pdf.Content
{
	internal enum PdfInvalidContentOperationCode
	{
		InvalidNumberOfOperands,
		InvalidOperandType,
		InvalidOperation,
		InvalidOperandValue,
		MissingOperator
	}
}

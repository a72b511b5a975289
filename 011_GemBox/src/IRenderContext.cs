/*
 * Reports an operator category, a group and an int code, and parses or writes operands through a
 * dnf.
 */
#nullable disable

interface IRenderContext
{
	PdfOperator GetCategory();

	bla GetGroup();

	int GetCode();

	iaq ParseOperand(dnf p0);

	void WriteOperands(dnf p0, IGraphicsContext p1);
}

/*
 * Visitor over PostScript calculator operations: Unknown, Number and Expression receive the
 * operation object, and every other method is a parameterless callback, one for each operator.
 */
using GemBox.Pdf.Functions;

internal interface IOperationVisitor
{
	void Unknown(PdfPostScriptCalculatorOperation operation);
	void Number(PdfPostScriptCalculatorOperation operation);
	void Expression(PdfPostScriptCalculatorOperation operation);
	void @add();
	void sub();
	void mul();
	void div();
	void idiv();
	void mod();
	void neg();
	void abs();
	void ceiling();
	void floor();
	void round();
	void truncate();
	void sqrt();
	void sin();
	void cos();
	void atan();
	void exp();
	void ln();
	void log();
	void cvi();
	void cvr();
	void eq();
	void ne();
	void gt();
	void ge();
	void lt();
	void le();
	void @and();
	void @or();
	void xor();
	void @not();
	void bitshift();
	/// <summary>
	/// The @ prefix is needed because true, false and if are reserved C# keywords.
	/// </summary>
	void @true();
	void @false();
	void @if();
	void ifelse();
	void pop();
	void exch();
	void dup();
	void copy();
	void index();
	void roll();
}

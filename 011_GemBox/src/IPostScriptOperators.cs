/// <summary>
/// Represents a type PostScript interpreter.
/// </summary>
/// <remarks>
/// 3.8.2 - (PDF 32000-1:2008) Type 4 PostScript Interpreter.
/// 4.8 - (PS 3011-039-07270) PostScript Language Reference.
/// </remarks>
internal interface IPostScriptOperators
{
	void Unknown(Operand operand);
	void Number(Operand operand);
	void Expression(Operand operand);
	/// <summary>
	/// Method names match the PostScript operator names exactly, which is why they are lower case.
	/// </summary>
	void add();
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
	void and();
	void or();
	void xor();
	void not();
	void bitshift();
	/// <summary>
	/// The @ prefix lets the C# keywords true, false and if serve as method names.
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

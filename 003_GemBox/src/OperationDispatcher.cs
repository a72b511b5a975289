/*
 * Routes an expression array by its length: three arguments go to the abstract Apply, four go to
 * Format, and any other count yields ErrorValue.umv. The values b and c pass through unchanged.
 */
using System.Runtime.CompilerServices;


internal abstract class OperationDispatcher : IFunctionArity, CalcFunctionBase, IRangeFormatter
{
	protected OperationDispatcher() 
	{
	}
	public Expression Apply(Expression[] a, int b, int c) 
	{
		return a.Length is  3
			? Apply(b, c, a[0], a[1], a[2])
			: a.Length is  4
			? Format(b, c, a[0], a[1], a[2], a[3])
			: ErrorValue.umv;
	}
	public abstract Expression Apply(int p0, int p1, Expression p2, Expression p3, Expression p4);
	public abstract Expression Format(int p0, int p1, Expression p2, Expression p3, Expression p4, Expression p5);
}

/// <summary>
/// Base for operators taking two or three operands. The array overload dispatches on argument count
/// to the matching abstract Evaluate, passing row and column through, and returns ErrorValue.umv
/// for any other count.
/// </summary>
internal abstract class OperatorBase : IFunctionOverloads, CalcFunctionBase, IFunctionArity {
    public abstract Expression Evaluate(int row, int column, Expression first, Expression second);

    public abstract Expression Evaluate(int row, int column, Expression first, Expression second, Expression third);

    protected OperatorBase() {
    }

    public Expression Evaluate(Expression[] arguments, int row, int column) {
        switch (arguments.Length) {
        case 2:
            return Evaluate(row, column, arguments[0], arguments[1]);
        case 3:
            return Evaluate(row, column, arguments[0], arguments[1], arguments[2]);
        default:
            return ErrorValue.umv;
        }
    }
}

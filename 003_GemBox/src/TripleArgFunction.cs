/// <summary>
/// Base for three-argument formula functions: the array overload returns ErrorValue.umv unless
/// exactly three parameters arrive, then calls the abstract overload with them in order.
/// </summary>
internal abstract class TripleArgFunction : IFunctionArity, CalcFunctionBase
{
    public abstract Expression Evaluate(int srcRowIndex, int srcColumnIndex, Expression arg0, Expression arg1, Expression arg2);

    public Expression Evaluate(Expression[] param, int srcRowIndex, int srcColumnIndex)
    {
        if (param.Length != 3)
        {
            return ErrorValue.umv;
        }

        return Evaluate(srcRowIndex, srcColumnIndex, param[0], param[1], param[2]);
    }
}

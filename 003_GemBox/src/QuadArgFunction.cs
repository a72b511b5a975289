/// <summary>
/// Base for four-argument formula functions: Evaluate returns ErrorValue.umv unless exactly four
/// parameters are given, then passes them in order to Format along with the source cell's row and
/// column.
/// </summary>
internal abstract class QuadArgFunction : IRangeFormatter, CalcFunctionBase
{
    public abstract Expression Format(int srcRowIndex, int srcColumnIndex, Expression arg0, Expression arg1, Expression arg2, Expression arg3);

    public Expression Evaluate(Expression[] param, int srcRowIndex, int srcColumnIndex)
    {
        if (param.Length != 4)
        {
            return ErrorValue.umv;
        }

        return Format(srcRowIndex, srcColumnIndex, param[0], param[1], param[2], param[3]);
    }
}

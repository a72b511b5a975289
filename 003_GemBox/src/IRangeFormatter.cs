
internal interface IRangeFormatter : CalcFunctionBase
{
    Expression Format(int row, int column, Expression first, Expression second, Expression third, Expression fourth);
}

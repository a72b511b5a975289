/*
 * Calculation function that maps a row, a column and three expressions to one resulting
 * Expression.
 */
using System.Runtime.CompilerServices;

internal interface IFunctionArity : CalcFunctionBase
{
    Expression MapBlock(
        int row,
        int column,
        Expression first,
        Expression second,
        Expression third
    );
}

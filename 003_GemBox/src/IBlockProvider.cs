/*
 * Calculation function that returns an Expression for a given row and column.
 */
using System.Runtime.CompilerServices;

internal interface IBlockProvider : CalcFunctionBase
{
    Expression GetBlock(
        int row,
        int column
    );
}

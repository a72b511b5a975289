/*
 * Supplies decode and encode functions, each mapping one double to another.
 */
using System;

internal interface ITransferFunctions
{
    Func<double, double> GetDecodeFunction();
    Func<double, double> GetEncodeFunction();
}

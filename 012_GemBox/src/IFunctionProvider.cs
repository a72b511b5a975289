/*
 * Supplies paired forward and inverse functions that map a double to a double.
 */
using System;

internal interface IFunctionProvider
{
    Func<double, double> GetForward();

    Func<double, double> GetInverse();
}

/*
 * Abstract operation on two doubles that writes into a span and reports success. Default is one
 * shared DefaultInterpolator instance.
 */
using System;
using System.Diagnostics.CodeAnalysis;

internal abstract class ComparisonState
{
    public static readonly ComparisonState Default = new DefaultInterpolator();

    public abstract bool __n9dffe95083a0a9854ea91e2b(double first, double second, Span<double> destination);
}

/*
 * This attribute applies to parameters only and carries two untyped values, PrimaryValue and
 * SecondaryValue, for code that reads the attribute. Both are hidden from the debugger, and the
 * class is excluded from coverage.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

[ExcludeFromCodeCoverage]
[DebuggerNonUserCode]
[AttributeUsage(AttributeTargets.Parameter, Inherited = false)]
internal sealed class ParameterMetadataAttribute : Attribute
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private object primaryValue;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private object secondaryValue;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public object PrimaryValue
    {
        get { return primaryValue; }
        set { primaryValue = value; }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public object SecondaryValue
    {
        get { return secondaryValue; }
        set { secondaryValue = value; }
    }
}

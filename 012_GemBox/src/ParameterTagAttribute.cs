/*
 * Defines an attribute for parameters only that carries an arbitrary key object and an optional
 * value object, both set as named properties. It is not inherited and is hidden from coverage and
 * debugger views.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

[ExcludeFromCodeCoverage, DebuggerNonUserCode, AttributeUsage(AttributeTargets.Parameter, Inherited = false)]
internal sealed class ParameterTagAttribute : Attribute
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private object start;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private object? end;

    public ParameterTagAttribute()
    {
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public object Key
    {
        get => start;
        set => start = value;
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public object? Value
    {
        get => end;
        set => end = value;
    }
}

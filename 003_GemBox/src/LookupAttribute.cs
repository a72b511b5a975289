/*
 * Attribute that can be placed on many kinds of code element, is not inherited by derived types,
 * and carries a required name fixed at construction plus an optional settable Comment. It is
 * excluded from code coverage and marked as non-user code for the debugger.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;

[AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class | AttributeTargets.Constructor | AttributeTargets.Delegate | AttributeTargets.Enum | AttributeTargets.Event | AttributeTargets.Field | AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Module | AttributeTargets.Property | AttributeTargets.Struct, Inherited = false)]
[ExcludeFromCodeCoverage]
[DebuggerNonUserCode]
internal sealed class LookupAttribute
    : Attribute
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly string name;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string comment;

    public LookupAttribute(string name)
    {
        this.name = name;
    }

    public string GetName()
    {
        return this.name;
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public string Comment
    {
        get { return this.comment; }
        set { this.comment = value; }
    }
}

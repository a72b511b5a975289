/*
 * Attribute for properties that stores a name given at construction and returns it through
 * GetName; overriding properties do not inherit it.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

[ExcludeFromCodeCoverage]
[DebuggerNonUserCode]
[AttributeUsage(AttributeTargets.Property, Inherited = false)]
internal sealed class PropertyTagAttribute : Attribute
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly string name;

    public PropertyTagAttribute(string name)
    {
        this.name = name;
    }

    public string GetName()
    {
        return name;
    }
}

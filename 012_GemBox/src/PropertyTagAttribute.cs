/*
 * A property attribute, not inherited and by default allowed once per property, that only keeps
 * the name passed to its constructor and returns it from GetName.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

[AttributeUsage(AttributeTargets.Property, Inherited = false)]
[ExcludeFromCodeCoverage]
[DebuggerNonUserCode]
sealed class PropertyTagAttribute : Attribute
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly string name;

    public PropertyTagAttribute(string name)
    {
        this.name = name;
    }

    public string GetName() => name;
}

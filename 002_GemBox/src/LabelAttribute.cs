/*
 * Abstract attribute base that keeps the name string given to its constructor, null included, and
 * returns it from GetDescription.
 */
using System;
using System.Diagnostics.CodeAnalysis;

[ExcludeFromCodeCoverage]
[global::System.Diagnostics.DebuggerNonUserCode]
internal abstract class LabelAttribute : Attribute
{
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly string description;

    protected LabelAttribute(string name)
    {
        description = name;
    }

    public string GetDescription()
    {
        return description;
    }
}

/*
 * Field attribute that records a name and whether the field is optional; optional defaults to
 * false.
 */
using System;
using System.Diagnostics;

[AttributeUsage(AttributeTargets.Field)]
internal sealed class FieldNameAttribute : Attribute
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly string name;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly bool optional;

    public FieldNameAttribute(string name, bool optional = false)
    {
        this.name = name;
        this.optional = optional;
    }

    public string GetName()
    {
        return name;
    }

    /// <summary>
    /// True only for a null name; an empty string counts as present.
    /// </summary>
    public bool IsNameMissing()
    {
        return GetName() == null;
    }

    public bool GetOptional()
    {
        return optional;
    }
}

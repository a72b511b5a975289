/*
 * Attribute that carries text passed to its base plus an optional key fixed at construction, with
 * a label that stays settable afterwards. It can go on most code elements, several times on one
 * target, and is not inherited by derived types.
 */
using System;
using System.Diagnostics.CodeAnalysis;

[ExcludeFromCodeCoverage]
[System.Diagnostics.DebuggerNonUserCode]
[AttributeUsage(
    AttributeTargets.Assembly |
    AttributeTargets.Class |
    AttributeTargets.Constructor |
    AttributeTargets.Enum |
    AttributeTargets.Event |
    AttributeTargets.Field |
    AttributeTargets.Interface |
    AttributeTargets.Method |
    AttributeTargets.Module |
    AttributeTargets.Property |
    AttributeTargets.Struct,
    AllowMultiple = true, Inherited = false)]
internal sealed class KeyedLabelAttribute : AttributeBase
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    readonly string key;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    string label;

    public KeyedLabelAttribute(string text)
        : base(text)
    {
    }

    /// <summary>
    /// The single-argument constructor leaves key null.
    /// </summary>
    public KeyedLabelAttribute(string text, string key)
        : base(text)
    {
        this.key = key;
    }

    public string GetKey()
    {
        return key;
    }

    public string GetLabel()
    {
        return label;
    }

    public void SetLabel(string value)
    {
        label = value;
    }
}

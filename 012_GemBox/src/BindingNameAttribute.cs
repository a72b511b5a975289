/*
 * Attribute that is not inherited and can be placed on almost any target. It stores one string
 * from its constructor and an optional settable Tag.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

[AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Module | AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Interface | AttributeTargets.Delegate, Inherited = false)]
[DebuggerNonUserCode]
[ExcludeFromCodeCoverage]
internal sealed class BindingNameAttribute : Attribute
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly string name;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    string tag;


    /// <summary>
    /// The constructor argument is what GetName returns. Tag is independent and stays null until it
    /// is set.
    /// </summary>
    public BindingNameAttribute(string reason) => name = reason;

    public string GetName() => name;


    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public string Tag
    {
        get => tag;
        set => tag = value;
    }
}

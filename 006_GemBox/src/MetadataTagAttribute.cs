/*
 * An attribute that carries an optional string value fixed at construction and a detail string
 * that can be changed later. Derived types do not inherit it.
 */
using System;
using System.Diagnostics;
using System.Numerics;
using System.Runtime.CompilerServices;

/// <summary>
/// Assemblies, modules, types and members are listed as targets; parameters, return values and
/// generic parameters are not.
/// </summary>
[AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class | AttributeTargets.Constructor | AttributeTargets.Delegate | AttributeTargets.Enum | AttributeTargets.Event | AttributeTargets.Field | AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Module | AttributeTargets.Property | AttributeTargets.Struct, Inherited = false)]
[global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
[global::System.Diagnostics.DebuggerNonUserCode]
internal sealed class MetadataTagAttribute : Attribute
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly string value;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string detail;


    /// <summary>
    /// After this constructor, GetValue returns null.
    /// </summary>
    public MetadataTagAttribute()
    {
    }

    public MetadataTagAttribute(string value)
    {
        this.value = value;
    }

    public string GetValue()
    {
        return value;
    }

    public string GetDetail()
    {
        return detail;
    }

    public void SetDetail(string value)
    {
        detail = value;
    }
}

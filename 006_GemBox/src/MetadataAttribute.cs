/*
 * Attribute that stores one MetadataKind passed to its constructor and returns it from GetTarget.
 * It may be placed on types, members, parameters, return values and generic parameters, and is not
 * inherited by derived types.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

[ExcludeFromCodeCoverage]
[DebuggerNonUserCode]
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Field | AttributeTargets.GenericParameter | AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.ReturnValue | AttributeTargets.Struct, Inherited = false)]
internal sealed class MetadataAttribute : Attribute
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly MetadataKind _target;

    public MetadataAttribute(MetadataKind target)
    {
        _target = target;
    }

    public MetadataKind GetTarget()
    {
        return _target;
    }
}

/*
 * This attribute stores one TypeBindingMode given at construction and returns it from GetMode. It
 * can be placed on types, members, parameters, return values and generic parameters, and is not
 * inherited.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

[ExcludeFromCodeCoverage]
[DebuggerNonUserCode]
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Interface | AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.GenericParameter, Inherited = false)]
internal sealed class TypeBindingAttribute : Attribute
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly TypeBindingMode mode;

    public TypeBindingAttribute(TypeBindingMode mode)
    {
        this.mode = mode;
    }

    public TypeBindingMode GetMode()
    {
        return mode;
    }
}

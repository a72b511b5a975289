/*
 * Attribute that tags a property, possibly several times, with a Type given at construction;
 * GetTargetType returns that Type, and derived properties don't inherit it.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

[DebuggerNonUserCode, ExcludeFromCodeCoverage]
[AttributeUsage(AttributeTargets.Property, AllowMultiple = true, Inherited = false)]
internal sealed class ObjectTypeAttribute : Attribute
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly Type targetType;

    public ObjectTypeAttribute(Type type)
    {
        this.targetType = type;
    }

    public Type GetTargetType()
    {
        return targetType;
    }
}

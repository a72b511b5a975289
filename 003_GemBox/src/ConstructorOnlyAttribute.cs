/*
 * Marker attribute with no data that can be applied only to constructors.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

[ExcludeFromCodeCoverage, DebuggerNonUserCode]
[AttributeUsage(AttributeTargets.Constructor)]
internal sealed class ConstructorOnlyAttribute : Attribute
{
    public ConstructorOnlyAttribute()
    {
    }
}

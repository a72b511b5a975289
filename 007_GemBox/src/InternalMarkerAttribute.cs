/*
 * Attribute with no data that can mark classes, structs, constructors and methods; derived types
 * do not inherit it.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

[ExcludeFromCodeCoverage]
[DebuggerNonUserCode]
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Constructor | AttributeTargets.Method, Inherited = false)]
internal sealed class InternalMarkerAttribute : Attribute
{
    public InternalMarkerAttribute()
    {
    }
}

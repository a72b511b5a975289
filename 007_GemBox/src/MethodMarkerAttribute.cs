/*
 * Declares an empty, non-inherited attribute that can only mark methods.
 */
using System;
using System.Diagnostics.CodeAnalysis;

[ExcludeFromCodeCoverage]
[System.Diagnostics.DebuggerNonUserCode]
[AttributeUsage(AttributeTargets.Method, Inherited = false)]
internal sealed class MethodMarkerAttribute : Attribute
{
}
